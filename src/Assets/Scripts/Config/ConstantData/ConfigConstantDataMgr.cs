/*
 * Stores constant rows by string key, loaded on first use. It reads their string values as an int,
 * as an int list, or as a per-weekday hour window. The typed readers call Get and use .value
 * directly, so the key must exist.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CodeTitans.JSon;

public class ConfigConstantDataMgr
{
    private static Dictionary<string, ConfigConstantData> _constantDataDict = null;

    public static void Add(ConfigConstantData data)
    {
        if (_constantDataDict == null)
        {
            _constantDataDict = new Dictionary<string, ConfigConstantData>();
        }
        if (_constantDataDict.ContainsKey(data.key))
        {
            _constantDataDict[data.key] = data;
        }
        else
        {
            _constantDataDict.Add(data.key, data);
        }
    }

    public static ConfigConstantData Get(string key)
    {
        if (_constantDataDict == null)
        {
            Load();
        }
        // Load leaves the dictionary null when the table is empty, so this check lets Get return
        // null instead of failing.
        if (_constantDataDict != null && _constantDataDict.ContainsKey(key))
        {
            return _constantDataDict[key];
        }
        return null;
    }

    public static int GetInt(string key)
    {
        return int.Parse(Get(key).value);
    }

    public static List<int> GetInts(string key)
    {
        // The value is a comma-separated list of integers; for example, "1,5,9" gives [1, 5, 9].
        string[] tmp = Get(key).value.Split(",".ToCharArray());
        List<int> result = new List<int>();
        for (int i = 0; i < tmp.Length; i++)
        {
            result.Add(int.Parse(tmp[i]));
        }
        return result;
    }

    //在招募购买的可购买时间段内
    public static bool IsInPurchaseBindTime(int timestamp)
    {
        // The timestamp is turned into a DateTime by Clock.Instance.GetTime before the weekday and
        // hour are read.
        DateTime dateTime = Clock.Instance.GetTime(timestamp);
        int week = (int)dateTime.DayOfWeek;
        // DayOfWeek counts 0 for Sunday to 6 for Saturday, so the keys run from purchase_day_0 to
        // purchase_day_6.
        string timeStr = Get("purchase_day_" + week % 7).value;

        string[] delta = timeStr.Split(",".ToCharArray());
        int start = int.Parse(delta[0]);
        int end = int.Parse(delta[1]);

        // Both bounds are inclusive hours: with "10,22", any time from 10:00 to 22:59 counts as
        // inside.
        if (dateTime.Hour >= start && dateTime.Hour <= end)
        {
            return true;
        }
        return false;
    }

    public static void Load()
    {
        if (_constantDataDict == null)
        {
            ConfigConstantData[] datas = ConfigManager.Instance.GetAllConfig<ConfigConstantData>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("关于表为null。");
            }
        }
    }
}
