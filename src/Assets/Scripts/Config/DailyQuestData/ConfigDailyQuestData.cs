/*
 * Describes one daily quest row and works out its target count. Init turns the trigger_args JSON
 * array into trigger_args_list. GetMax then picks the list entry that holds the goal, chosen by
 * the trigger string, using the constants declared in ConfigDailyQuestDataMgr. Load in that
 * manager calls Init before storing the row, so GetMax can rely on the list being filled.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeTitans.JSon;

public class ConfigDailyQuestData : ConfigBase
{
    public int id;                            //id
    public string desc;                     //每日任务描述
    public int type;                        //每日任务类型：1、日常任务，2、试炼任务
    public string trigger;                      //每日任务触发字段
    public string trigger_args;                 //每日任务触发字段的参数Id
    public int reward_baseid;                    //每日任务达成后的奖励物品Id
    public int reward_num;                        //每日任务达成后的奖励物品数量
    public int open_limit;                      //开放任务的玩家等级
    public int open;                            //是否开放 1开放 2关闭
    public int sort_key;                        //任务排序关键字
    public int which_ui;                        //任务显示的UI层级
    public int score;                         //任务积分

    /// <summary>
    /// Filled only by Init, which appends; running Init twice on one row would double the entries.
    /// </summary>
    public List<int> trigger_args_list = new List<int>();

    public void Init() 
    {
        // trigger_args is read as a JSON array of integers; for example, "[2,30]" gives [2, 30]. A
        // null result leaves the list empty.
        IJSonObject ijo = new JSonReader().ReadAsJSonObject(trigger_args);
        
        if (ijo != null)
        {
            for (int i = 0; i < ijo.Count; i++)
            {
                trigger_args_list.Add(ijo[i].Int32Value);
            }
        }
    }

    public int GetMax()
    {
        // Triggers that carry a parameter (an item type, a weapon coefficient or a monster type)
        // keep it first and the goal second, so they read index 1; the rest read index 0. For
        // example, total_kill_x_monster with [2,30] gives 30.
        switch (trigger)
        { 
            case ConfigDailyQuestDataMgr.total_jump:
                return trigger_args_list[0];
            case ConfigDailyQuestDataMgr.total_roll:
                return trigger_args_list[0];
            case ConfigDailyQuestDataMgr.total_pickup_item:
                return trigger_args_list[1];
            case ConfigDailyQuestDataMgr.total_coins:
                return trigger_args_list[0];
            case ConfigDailyQuestDataMgr.total_kill_monster:
                return trigger_args_list[0];
            case ConfigDailyQuestDataMgr.total_use_gold:
                return trigger_args_list[0];
            case ConfigDailyQuestDataMgr.total_use_diamond:
                return trigger_args_list[0];
            case ConfigDailyQuestDataMgr.total_use_tili:
                return trigger_args_list[0];
            case ConfigDailyQuestDataMgr.single_pick_up_item:
                return trigger_args_list[1];
            case ConfigDailyQuestDataMgr.single_level_get_score:
                return trigger_args_list[0];
            case ConfigDailyQuestDataMgr.single_change_body:
                return trigger_args_list[0];
            case ConfigDailyQuestDataMgr.single_infinite_get_score:
                return trigger_args_list[0];
            case ConfigDailyQuestDataMgr.total_infinite_times:
                return trigger_args_list[0];
            case ConfigDailyQuestDataMgr.total_skill_times:
                return trigger_args_list[0];
            case ConfigDailyQuestDataMgr.total_change_x_hero:
                return trigger_args_list[1];
            case ConfigDailyQuestDataMgr.total_change_x_hero_kill_monster:
                return trigger_args_list[1];
            case ConfigDailyQuestDataMgr.total_open_baoxiang:
                return trigger_args_list[0];
            case ConfigDailyQuestDataMgr.single_combo:
                return trigger_args_list[0];
            case ConfigDailyQuestDataMgr.total_kill_x_monster:
                return trigger_args_list[1];
            case ConfigDailyQuestDataMgr.total_share_game:
                return trigger_args_list[0];
        }
        // Any trigger not listed above gets a goal of 0.
        return 0;
    }
}
