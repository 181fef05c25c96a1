/*
 * Fills the pass panel and grants its rewards. The simple setters write the score, gold, bonuses,
 * best score and exp. RefreshFirstPassReward grants first-clear rewards through RewardWindow and
 * then continues to LevelResultWindow.ShowAfterFirstPassReward. RefreshRewardLists grants
 * objective rewards and a clear reward into three slots. Each reward is both added with
 * GameData.AddItem and reported through PluginRequest.Instance.GetItem.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class LevelResultPassPanel
{
    private GameObject m_panel;
    private GameObject m_reward;
    private UILabel lb_score;
    private UILabel lb_scoreAdd;
    private UILabel lb_goldAdd;
    private GameObject sp_scoreAdd;
    private UILabel lb_gold;
    private UILabel lb_History;
    private UILabel lb_exp;
    /// <summary>
    /// Three reward slots, reward/icon_1 to icon_3, each with a Num child label.
    /// </summary>
    private UISprite[] reward_icons;
    private UILabel[] reward_nums;

    public LevelResultPassPanel(GameObject panel)
    {
        m_panel = panel;
        Init();
    }

    void Init()
    {
        lb_score = m_panel.Find<UILabel>("LB_Score");
        lb_scoreAdd = m_panel.Find<UILabel>("LB_ScoreAdd/LB_AwardDes");
        lb_goldAdd = m_panel.Find<UILabel>("LB_GoldAdd/LB_GoldAddNum");
        lb_gold = m_panel.Find<UILabel>("LB_GoldAdd/LB_AwardDes");
        sp_scoreAdd = m_panel.Find("LB_ScoreAdd");
        lb_History = m_panel.Find<UILabel>("BG_History/LB_Content");
        lb_exp = m_panel.Find<UILabel>("LB_exp/num");
        reward_icons = new UISprite[3];
        reward_nums = new UILabel[3];
        for (int i = 0; i < 3; i++)
        {
            reward_icons[i] = m_panel.Find<UISprite>(string.Format("reward/icon_{0}", i + 1));
            reward_nums[i] = m_panel.Find<UILabel>(string.Format("reward/icon_{0}/Num", i + 1));
        }
        m_reward = m_panel.Find("reward");
    }

    public void RefreshExp(int exp)
    {
        lb_exp.text = string.Format("{0}", exp);
    }

    public void RefreshScore(string score)
    {
        lb_score.text = score;
    }

    public void RefreshGoldNum(string gold)
    {
        lb_gold.text = gold;
    }

    /// <summary>
    /// Only the container is hidden when the bonus is 0 or less; the text is still written, so 15
    /// becomes "15%".
    /// </summary>
    public void RefreshScoreAdd(float scoreAdd)
    {
        sp_scoreAdd.SetActive(scoreAdd > 0);
        lb_scoreAdd.text = string.Format("{0}%", scoreAdd);
    }

    public void RefreshGoldAdd(float goldAdd)
    {
        // This hides only the number label's own object, not its parent.
        lb_goldAdd.gameObject.SetActive(goldAdd > 0);
        lb_goldAdd.text = string.Format("{0}%", goldAdd);
    }

    ///刷新历史最佳
    public void RefreshLastHighScore(int score)
    {
        ///更新本关卡历史最佳
        if (GameData.resultData.LastLevelHighScore <= score)
        {
            GameData.resultData.LastLevelHighScore = score;
        }
        lb_History.text = string.Format("历史最佳：{0}",GameData.resultData.LastLevelHighScore);
    }

    public void RefreshFirstPassReward()
    {
        ///第一次通关的奖励
        Logger.Debug("dungeonData.id == " + GameData.GetDungeonTotalStar(KupaoModeMgr.Instance.To<KupaoModeTask>().dungeonData.id) + " CurDungeonStar = " + LevelResultWindow.Instance.CurDungeonStar);
        // A first clear means the dungeon had 0 total stars before and this run earned at least
        // one.
        if (GameData.GetDungeonTotalStar(KupaoModeMgr.Instance.To<KupaoModeTask>().dungeonData.id) == 0 && LevelResultWindow.Instance.CurDungeonStar > 0)
        {
            // Only the FirstSuccess rewards tied to star 1 are granted here; they are added to
            // inventory before the window opens.
            List<ConfigDungeonData.Reward> reward = KupaoModeMgr.Instance.To<KupaoModeTask>().dungeonData.GetReward(1, ConfigDungeonData.RewardType.FirstSuccess);
            Logger.Debug("rewardDatas = "+reward.Count);
            List<ItemData> items = new List<ItemData>();
            for (int i = 0; i < reward.Count; i++)
            {
                ItemData itemData = new ItemData();
                itemData.id = reward[i].item_id;
                itemData.num = reward[i].count;
                items.Add(itemData);
                GameData.AddItem(itemData.id, itemData.num);
                ConfigItemData cfg = ConfigItemDataMgr.Get(itemData.id);
                PluginRequest.Instance.GetItem(itemData.id.ToString(), cfg.name, itemData.num, "关卡首通奖励");
            }
            RewardWindow.Instance.OpenByType(0, items, ConfigMultilingualDataMgr.Get(22).value, string.Empty);
            //点击关闭领取奖励的界面后弹出结果界面
            RewardWindow.Instance.AddCloseHandle(() =>
            {
                Logger.Debug("ShowAfterFirstPassReward");
                LevelResultWindow.Instance.ShowAfterFirstPassReward();
            });

            LevelResultWindow.Instance.isFirstPass = true;
        }

        ///不是第一次通关
        else
        {
            LevelResultWindow.Instance.ShowAfterFirstPassReward();
        }
    }

    /// <summary>
    /// The loop covers objectives 1 and 2, reading the FirstSuccess rewards for stars 2 and 3, and
    /// uses only the first entry of each list. iNum counts the slots that were granted.
    /// </summary>
    public void RefreshRewardLists()
    {
        int iNum = 0;
        for (int i = 1; i < 3; i++)
        {
            List<ConfigDungeonData.Reward> rewardList = KupaoModeMgr.Instance.To<KupaoModeTask>().dungeonData.GetReward(i + 1, ConfigDungeonData.RewardType.FirstSuccess);
            //检查哪些目标已经完成
            ///如果星星数大于1，如果星星数是3个，那么就可以弹出2个星星对应的道具
            if (KupaoModeMgr.Instance.To<KupaoModeTask>().CheckObjectiveStatus(i) && rewardList != null && rewardList.Count >= 1)
            {
                reward_icons[iNum].spriteName = ConfigItemDataMgr.Get(rewardList[0].item_id).icon;
                reward_nums[iNum].text = string.Format("{0}", rewardList[0].count);
                ///显示通关任务奖励的部分
                reward_icons[iNum].gameObject.SetActive(true);

                Logger.Debug("rewardList[i].item_id = " + rewardList[0].item_id + " rewardList[0].count = " + rewardList[0].count);
                var rewardData = GameData.GetDungeonRewardDataById(KupaoModeMgr.Instance.To<KupaoModeTask>().dungeonData.id, i);
                // A nonzero reward_num means the reward was already claimed; otherwise the reward
                // is granted and recorded with SetDungeonRewardData(..., i, 1), so later runs skip
                // it.
                if (rewardData != null && rewardData.reward_num != 0)
                {
                    reward_icons[i].gameObject.SetActive(false);
                }
                else
                {
                    ///显示这个关卡获得的星星数对应的奖励
                    reward_icons[iNum].gameObject.SetActive(true);
                    GameData.AddItem(rewardList[0].item_id, rewardList[0].count);
                    PluginRequest.Instance.GetItem(rewardList[0].item_id.ToString(), ConfigItemDataMgr.Get(rewardList[0].item_id).name, rewardList[0].count, "首次达到目标获得");
                    GameData.SetDungeonRewardData(KupaoModeMgr.Instance.To<KupaoModeTask>().dungeonData.id, i, 1);
                    iNum++;
                }
            }
            else
            {
                reward_icons[i].gameObject.SetActive(false);
            }
        }

        //通关奖励
        List<ConfigResultBoxData> boxDatas = ConfigResultBoxDataMgr.GetTreasureBoxByType(1);
        Logger.Debug("通关奖励选取的角色id为 " + boxDatas[0].hero_id);
        List<ConfigResultRewardBoxData> resultDatas = ConfigResultRewardBoxDataMgr.GetResultRewardBoxByHeroId(boxDatas[0].hero_id);
        Logger.Debug("通关奖励选取的item id为 " + resultDatas[0].hero_id + " num = " + resultDatas[0].GetItemNumByLv(ConfigDungeonDataMgr.Get(MapWindow.curDungeonId).title));
        int item_id = resultDatas[0].item_id;
        int num = resultDatas[0].GetItemNumByLv(ConfigDungeonDataMgr.Get(MapWindow.curDungeonId).title);
        // It takes the next free slot; with both objective rewards granted, iNum is 2 and it fills
        // the third slot.
        reward_icons[iNum].spriteName = ConfigItemDataMgr.Get(item_id).icon;
        reward_nums[iNum].text = string.Format("{0}", num);
        reward_icons[iNum].gameObject.SetActive(true);
        GameData.AddItem(item_id, num);
        PluginRequest.Instance.GetItem(item_id.ToString(), ConfigItemDataMgr.Get(item_id).name, num, "通关获得");
        //让其他的不显示
        for (int j = iNum + 1; j < 3; j++)
        {
            reward_icons[j].gameObject.SetActive(false);
        }
        m_reward.SetActive(true);
    }
}
