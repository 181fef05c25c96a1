/*
 * Caches reward rows by id and, for a given hero, returns all matching rows in weighted-random
 * order. Load runs once and is started on demand by the query.
 */
using System.Collections.Generic;

public static class ConfigResultRewardBoxDataMgr
{
    private static Dictionary<int, ConfigResultRewardBoxData> _resultRewardBoxDataDict = null;

    public static void Add(ConfigResultRewardBoxData data)
    {
        if (_resultRewardBoxDataDict == null)
        {
            _resultRewardBoxDataDict = new Dictionary<int, ConfigResultRewardBoxData>();
        }
        // A repeated id overwrites the earlier row.
        _resultRewardBoxDataDict[data.id] = data;
    }

    //按权重随机排序，第一个即抽中的
    public static List<ConfigResultRewardBoxData> GetResultRewardBoxByHeroId(int heroId)
    {
        if (_resultRewardBoxDataDict == null)
        {
            Load();
        }
        List<ConfigResultRewardBoxData> list = new List<ConfigResultRewardBoxData>();
        foreach (ConfigResultRewardBoxData data in _resultRewardBoxDataDict.Values)
        {
            if (data.hero_id == heroId)
            {
                list.Add(data);
            }
        }
        // Each call reshuffles, so two calls for the same hero can pick different first rows; an
        // unknown hero gets an empty list.
        return WeightedOrder.Sort(list, d => d.weight);
    }

    public static void Load()
    {
        if (_resultRewardBoxDataDict == null)
        {
            _resultRewardBoxDataDict = new Dictionary<int, ConfigResultRewardBoxData>();
            ConfigResultRewardBoxData[] datas = ConfigManager.Instance.GetAllConfig<ConfigResultRewardBoxData>();
            // If the table is empty, the dictionary stays empty rather than null, so Load is not
            // retried.
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("通关奖励表为null。");
            }
        }
    }
}
