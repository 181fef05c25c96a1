/*
 * Caches the about-table rows in a static dictionary keyed by id. The dictionary is filled from
 * ConfigManager the first time Get or GetAboutData finds it null. Load inserts each row through
 * Add, so a repeated id keeps the later row. An empty or null table only logs a debug message and
 * leaves the dictionary null.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeTitans.JSon;

public class ConfigAboutDataMgr
{
    /// <summary>
    /// Null means not loaded yet; both Load and Add create it on demand.
    /// </summary>
    private static Dictionary<int, ConfigAboutData> _aboutDataDict = null;

    public static void Add(ConfigAboutData data)
    {
        if (_aboutDataDict == null)
        {
            _aboutDataDict = new Dictionary<int, ConfigAboutData>();
        }
        // A duplicate id overwrites the stored row instead of throwing, so the last row read for
        // an id wins.
        if (_aboutDataDict.ContainsKey(data.id))
        {
            _aboutDataDict[data.id] = data;
        }
        else
        {
            _aboutDataDict.Add(data.id, data);
        }
    }

    public static ConfigAboutData Get(int id)
    {
        if (_aboutDataDict == null)
        {
            Load();
        }
        if (_aboutDataDict.ContainsKey(id))
        {
            return _aboutDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// 获得对应平台的关于配置
    /// </summary>
    /// <param name="ChannelId"></param>
    /// <returns></returns>
    public static ConfigAboutData GetAboutData(string ChannelId)
    {
        if (_aboutDataDict == null)
        {
            Load();
        }

        ConfigAboutData result = null;
        var enumerator = _aboutDataDict.GetEnumerator();
        // The loop does not stop at a match, so if several rows share a platform, the one
        // enumerated last is returned; no match gives null.
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.platform == ChannelId)
            {
                result = enumerator.Current.Value;
            }
        }
        enumerator.Dispose();

        return result;
    }

    public static void Load()
    {
        if (_aboutDataDict == null)
        {
            ConfigAboutData[] datas = ConfigManager.Instance.GetAllConfig<ConfigAboutData>();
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
