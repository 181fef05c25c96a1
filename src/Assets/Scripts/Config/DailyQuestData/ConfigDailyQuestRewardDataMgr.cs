/*
 * Caches daily quest reward stages by id and finds the highest stage that a total score has
 * reached. The table is loaded through Add on first use.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeTitans.JSon;

public static class ConfigDailyQuestRewardDataMgr
{
    private static Dictionary<int, ConfigDailyQuestRewardData> _dailyQuestRewardDataDict = null;

    public static void Add(ConfigDailyQuestRewardData data)
    {
        if (_dailyQuestRewardDataDict == null)
        {
            _dailyQuestRewardDataDict = new Dictionary<int, ConfigDailyQuestRewardData>();
        }
        if (_dailyQuestRewardDataDict.ContainsKey(data.id))
        {
            _dailyQuestRewardDataDict[data.id] = data;
        }
        else
        {
            _dailyQuestRewardDataDict.Add(data.id, data);
        }
    }

    public static ConfigDailyQuestRewardData Get(int id)
    {
        if (_dailyQuestRewardDataDict == null)
        {
            Load();
        }
        if (_dailyQuestRewardDataDict.ContainsKey(id))
        {
            return _dailyQuestRewardDataDict[id];
        }
        return null;
    }

    public static ConfigDailyQuestRewardData GetByTotalScore(int score)
    {
        if (_dailyQuestRewardDataDict == null)
        {
            Load();
        }

        // Walks stage ids from the row count down to 2 and returns the first stage whose score
        // threshold is met. With ids 1 to 3 and thresholds 20, 50 and 100, a score of 60 fails
        // 100, meets 50 and returns stage 2.
        for (int i = _dailyQuestRewardDataDict.Count; i >= 2; i--)
        {
            if (score >= _dailyQuestRewardDataDict[i].score)
            {
                return _dailyQuestRewardDataDict[i];
            }
        }
        // Any score below every checked threshold falls back to stage 1, even when it is under
        // stage 1's own threshold; for example, a score of 10 returns stage 1.
        return _dailyQuestRewardDataDict[1];
    }

    public static void Load()
    {
        if (_dailyQuestRewardDataDict == null)
        {
            ConfigDailyQuestRewardData[] datas = ConfigManager.Instance.GetAllConfig<ConfigDailyQuestRewardData>();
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
