/*
 * Keeps fog config rows in a static dictionary keyed by id, filled lazily from ConfigManager on
 * the first Get. Add overwrites an existing id, so a later duplicate row wins.
 */
using UnityEngine;
using System.Collections.Generic;

//雾效配置表
public static class ConfigFogDataMgr
{
    static Dictionary<int, ConfigFogData> _fogDataDict = null;

    public static void Add(ConfigFogData data)
    {
        // Add creates the dictionary itself. Once any Add has run, Load sees a non-null dictionary
        // and skips ConfigManager.
        if (_fogDataDict == null)
        {
            _fogDataDict = new Dictionary<int, ConfigFogData>();
        }
        if (_fogDataDict.ContainsKey(data.id))
        {
            _fogDataDict[data.id] = data;
        }
        else
        {
            _fogDataDict.Add(data.id, data);
        }
    }

    public static ConfigFogData Get(int id)
    {
        if (_fogDataDict == null)
            Load();
        if (_fogDataDict.ContainsKey(id))
        {
            return _fogDataDict[id];
        }
        return null;
    }

    public static void Load()
    {
        if (_fogDataDict == null)
        {
            ConfigFogData[] cfts = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigFogData>();
            // An empty or null result only logs and leaves the dictionary null, so a later Get
            // tries to load again.
            if (cfts != null && cfts.Length > 0)
            {
                for (int i = 0; i < cfts.Length; i++)
                {
                    Add(cfts[i]);
                }
            }
            else
            {
                Logger.Debug("雾效配置表数据为null");
            }
        }
    }
}
