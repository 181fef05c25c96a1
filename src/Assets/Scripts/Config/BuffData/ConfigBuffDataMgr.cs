/*
 * Keeps every buff row in a static id-keyed dictionary that Load builds on first use. It offers
 * lookup by id plus Loop for scanning all rows. Load inserts through Add, so a repeated id
 * replaces the earlier row.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CodeTitans.JSon;

public static class ConfigBuffDataMgr
{
    private static Dictionary<int, ConfigBuffData> _buffDataDict = null;

    public static void Add(ConfigBuffData data)
    {
        if (_buffDataDict == null)
        {
            _buffDataDict = new Dictionary<int, ConfigBuffData>();
        }

        if (_buffDataDict.ContainsKey(data.id))
        {
            _buffDataDict[data.id] = data;
        }
        else
        {
            _buffDataDict.Add(data.id, data);
        }
    }

    public static ConfigBuffData Get(int id)
    {
        if (_buffDataDict == null)
        {
            Load();
        }
        if (_buffDataDict.ContainsKey(id))
        {
            return _buffDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// Calls func on each row in dictionary order and stops as soon as it returns true, so a caller
    /// returns true to end a search early.
    /// </summary>
    public static void Loop(Predicate<ConfigBuffData> func)
    {
        if (_buffDataDict == null)
        {
            Load();
        }
        var enumerator = _buffDataDict.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (func(enumerator.Current.Value))
            {
                break;
            }
        }
        // The enumerator is driven by hand instead of through foreach, so it is disposed here
        // explicitly.
        enumerator.Dispose();
    }

    public static void Load()
    {
        if (_buffDataDict == null)
        {
            ConfigBuffData[] datas = ConfigManager.Instance.GetAllConfig<ConfigBuffData>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    Add(datas[i]);
                }
            }
            else {
                Logger.Debug("BUFF信息配置表数据为null。");
            }
        }
    }
}
