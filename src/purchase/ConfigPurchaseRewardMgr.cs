/*
 * Groups the reward table by group_id on first use. For each request it returns a copy of one
 * group, reordered by WeightedOrder using each row's weight.
 */
using System.Collections.Generic;

public static class ConfigPurchaseRewardMgr
{
    private static Dictionary<int, List<ConfigPurchaseReward>> _groupDict = null;

    public static void Add(ConfigPurchaseReward data)
    {
        if (_groupDict == null)
        {
            _groupDict = new Dictionary<int, List<ConfigPurchaseReward>>();
        }
        if (!_groupDict.ContainsKey(data.group_id))
        {
            // Rows keep table order within their group.
            _groupDict.Add(data.group_id, new List<ConfigPurchaseReward>());
        }
        _groupDict[data.group_id].Add(data);
    }

    //按权重随机排序的奖励组，第一个即抽中的奖励
    public static List<ConfigPurchaseReward> GetPurchaseRewardDatas(int groupId)
    {
        if (_groupDict == null)
        {
            Load();
        }
        if (!_groupDict.ContainsKey(groupId))
        {
            // An unknown group gives null rather than an empty list, so callers have to check.
            return null;
        }
        // Sorting a new list leaves the cached group in table order for later draws.
        return WeightedOrder.Sort(new List<ConfigPurchaseReward>(_groupDict[groupId]), d => d.weight);
    }

    public static void Load()
    {
        if (_groupDict == null)
        {
            _groupDict = new Dictionary<int, List<ConfigPurchaseReward>>();
            ConfigPurchaseReward[] datas = ConfigManager.Instance.GetAllConfig<ConfigPurchaseReward>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("宝箱奖励表为null。");
            }
        }
    }
}
