/*
 * Caches result-box rows by id and draws among the rows of one type. Load fills the cache once
 * from ConfigManager. GetTreasureBoxByType loads on demand, filters by type and returns a fresh
 * weighted-random order whose first element is the pick.
 */
using System.Collections.Generic;

public static class ConfigResultBoxDataMgr
{
    private static Dictionary<int, ConfigResultBoxData> _resultBoxDataDict = null;

    public static void Add(ConfigResultBoxData data)
    {
        if (_resultBoxDataDict == null)
        {
            _resultBoxDataDict = new Dictionary<int, ConfigResultBoxData>();
        }
        // Indexer assignment means a later row with a duplicate id replaces the earlier one.
        _resultBoxDataDict[data.id] = data;
    }

    //按权重随机排序，第一个即抽中的
    public static List<ConfigResultBoxData> GetTreasureBoxByType(int type)
    {
        if (_resultBoxDataDict == null)
        {
            Load();
        }
        List<ConfigResultBoxData> list = new List<ConfigResultBoxData>();
        foreach (ConfigResultBoxData data in _resultBoxDataDict.Values)
        {
            if (data.type == type)
            {
                list.Add(data);
            }
        }
        // A type with no rows yields an empty list, so callers must check it before taking [0].
        return WeightedOrder.Sort(list, d => d.weight);
    }

    public static void Load()
    {
        if (_resultBoxDataDict == null)
        {
            _resultBoxDataDict = new Dictionary<int, ConfigResultBoxData>();
            ConfigResultBoxData[] datas = ConfigManager.Instance.GetAllConfig<ConfigResultBoxData>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("通关奖励角色表为null。");
            }
        }
    }
}
