/*
 * Reward stage row: reaching score grants the items listed in item, with their counts in num.
 */
using UnityEngine;
using CodeTitans.JSon;

public class ConfigDailyQuestRewardData : ConfigBase
{
    public int id;              //达成积分达成几阶段
    public int[] item;          //奖励物品在物品表中对应Id
    public int[] num;           //奖励物品数量
    public int score;           //达成条件分数
    public string icon;         //资源名
}
