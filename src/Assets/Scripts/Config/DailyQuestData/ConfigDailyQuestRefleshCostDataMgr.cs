/*
 * Caches refresh cost rows by id, loaded on first use. It maps the number of refreshes already
 * made to the cost row that applies.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeTitans.JSon;

public static class ConfigDailyQuestRefleshCostDataMgr
{
    private static Dictionary<int, ConfigDailyQuestRefleshCostData> _dailyQuestRefleshCostDataDict = null;

    public static void Add(ConfigDailyQuestRefleshCostData data)
    {
        if (_dailyQuestRefleshCostDataDict == null)
        {
            _dailyQuestRefleshCostDataDict = new Dictionary<int, ConfigDailyQuestRefleshCostData>();
        }
        if (_dailyQuestRefleshCostDataDict.ContainsKey(data.id))
        {
            _dailyQuestRefleshCostDataDict[data.id] = data;
        }
        else
        {
            _dailyQuestRefleshCostDataDict.Add(data.id, data);
        }
    }

    public static ConfigDailyQuestRefleshCostData Get(int id)
    {
        if (_dailyQuestRefleshCostDataDict == null)
        {
            Load();
        }
        if (_dailyQuestRefleshCostDataDict.ContainsKey(id))
        {
            return _dailyQuestRefleshCostDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// Looks up id refleshTimes + 1. When that id is absent, it falls back to the row whose id
    /// equals the row count, which is the last row when ids run from 1 to N. For example, with ids
    /// 1 to 3 and refleshTimes 5, id 6 is missing, so row 3 is returned.
    /// </summary>
    public static ConfigDailyQuestRefleshCostData GetByRefleshTimes(int refleshTimes)
    {
        // Calling Get first also makes sure the table is loaded before the fallback reads the
        // dictionary directly.
        ConfigDailyQuestRefleshCostData configDailyQuestRefleshCostData = Get(refleshTimes + 1);
        if (configDailyQuestRefleshCostData != null)
            return configDailyQuestRefleshCostData;
        else
            return _dailyQuestRefleshCostDataDict[_dailyQuestRefleshCostDataDict.Count];
    }

    public static void Load()
    {
        if (_dailyQuestRefleshCostDataDict == null)
        {
            ConfigDailyQuestRefleshCostData[] datas = ConfigManager.Instance.GetAllConfig<ConfigDailyQuestRefleshCostData>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("转换表数据为null");
            }
        }
    }
}
