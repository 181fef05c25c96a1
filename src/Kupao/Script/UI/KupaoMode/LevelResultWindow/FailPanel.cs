/*
 * Fills the failure panel with the gold earned and the remaining progress on the dungeon's main
 * objective, index 0. The objective's type chooses the text template. The remaining amount is
 * target minus current; for example, a target of 500 with 320 reached puts 180 into the template.
 */
using UnityEngine;

public class LevelResultFailPanel
{
    private GameObject m_panel;
    private UILabel lb_task_name;
    private UILabel lb_fail_GoldNum;
    private UILabel lb_task_num;

    public LevelResultFailPanel(GameObject panel)
    {
        m_panel = panel;
        Init();
    }

    void Init()
    {
        lb_task_name = m_panel.Find<UILabel>("lb_name");
        lb_task_num = m_panel.Find<UILabel>("lb_task");
        lb_fail_GoldNum = m_panel.Find<UILabel>("LB_GoldNum");
    }

    /// <summary>
    /// Objective types outside the five handled below leave lb_task_num with its previous text.
    /// </summary>
    public void RefreshTaskData(int EndGoldNum)
    {
        ///失败面板(前往挑战按钮)
        lb_fail_GoldNum.text = string.Format("{0}", EndGoldNum);
        lb_task_name.text = KupaoModeMgr.Instance.To<KupaoModeTask>().dungeonData.GetDescription(0);
        int curNum = KupaoModeMgr.Instance.To<KupaoModeTask>().GetObjectiveNum(0);
        int totalNum = KupaoModeMgr.Instance.To<KupaoModeTask>().dungeonData.GetTargetNum(0);
        ObjectiveTypes objectiveTypes = KupaoModeMgr.Instance.To<KupaoModeTask>().dungeonData.GetConditionByStar(0).type;
        //判断任务的类型
        if (objectiveTypes == ObjectiveTypes.Fly_distance)//飞行距离
        {
            ConfigTipsData tip = ConfigTipsDataMgr.Get(10053);
            this.lb_task_num.text = string.Format(tip.content, totalNum - curNum);
        }
        else if (objectiveTypes == ObjectiveTypes.Score)//获取一定的分数
        {
            ConfigTipsData tip = ConfigTipsDataMgr.Get(10054);
            this.lb_task_num.text = string.Format(tip.content, totalNum - curNum);
        }
        else if (objectiveTypes == ObjectiveTypes.Pickup_item)//收集指定道具
        {
            ConfigTipsData tip = ConfigTipsDataMgr.Get(10055);
            this.lb_task_num.text = string.Format(tip.content, KupaoModeMgr.Instance.To<KupaoModeTask>().dungeonData.GetConditionByStar(0), totalNum - curNum);
        }
        else if (objectiveTypes == ObjectiveTypes.Kill_monster || objectiveTypes == ObjectiveTypes.Kill_x_monster)//击杀狗仔与藏宝箱
        {
            KupaoModeTask task = KupaoModeMgr.Instance.To<KupaoModeTask>();
            this.lb_task_num.text = string.Format(task.dungeonData.levelfail_desc, totalNum - curNum);
        }
        else if (objectiveTypes == ObjectiveTypes.Beat_boss_time)//击杀BOSS
        {
            KupaoModeTask task = KupaoModeMgr.Instance.To<KupaoModeTask>();
            // The boss objective shows levelfail_desc as-is, with no number inserted.
            this.lb_task_num.text = task.dungeonData.levelfail_desc;
        }
    }
}
