/*
 * Holds bless rows keyed by id, loaded on first use from ConfigManager. It picks a buff for an
 * item by a weighted random draw across all rows that share that item_id.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CodeTitans.JSon;

public static class ConfigBlessDataMgr
{
    private static Dictionary<int, ConfigBlessData> _blessDataDict = null;

    public static void Add(ConfigBlessData data)
    {
        if (_blessDataDict == null)
        {
            _blessDataDict = new Dictionary<int, ConfigBlessData>();
        }
        if (_blessDataDict.ContainsKey(data.id))
        {
            _blessDataDict[data.id] = data;
        }
        else
        {
            _blessDataDict.Add(data.id, data);
        }
    }

    public static ConfigBlessData Get(int id)
    {
        if (_blessDataDict == null)
        {
            Load();
        }
        if (_blessDataDict.ContainsKey(id))
        {
            return _blessDataDict[id];
        }
        return null;
    }

    public static int GetRandomBuffIdByItemId(int itemId)
    {
        if (_blessDataDict == null)
        {
            Load();
        }

        // Copies the values so rows for other items can be removed without touching the cache;
        // walking backwards keeps the indexes valid during RemoveAt.
        List<ConfigBlessData> bcdList = new List<ConfigBlessData>(_blessDataDict.Values);
        int totalWeight = 0;
        for (int i = bcdList.Count - 1; i >= 0; i--)
        {
            if (bcdList[i].item_id != itemId)
            {
                bcdList.RemoveAt(i);
                continue;
            }
            totalWeight += bcdList[i].weight;
        }
        // The int overload of Random.Range excludes the upper bound, so the draw runs from 0 to
        // totalWeight - 1.
        int random = UnityEngine.Random.Range(0, totalWeight);

        // Subtracts each weight until the draw falls inside one. For example, with weights 3 and 7
        // and a draw of 5: 5 is not below 3, so it becomes 2, which is below 7, and the second
        // buff is returned.
        for (int i = 0; i < bcdList.Count; i++)
        {
            if (random < bcdList[i].weight)
            {
                return bcdList[i].buffId;
            }
            random -= bcdList[i].weight;
        }

        // Reached when no row has this item_id, since the list is then empty.
        return 0;
    }

    public static void Load()
    {
        if (_blessDataDict == null)
        {
            ConfigBlessData[] datas = ConfigManager.Instance.GetAllConfig<ConfigBlessData>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("提示表为null。");
            }
        }
    }
}
