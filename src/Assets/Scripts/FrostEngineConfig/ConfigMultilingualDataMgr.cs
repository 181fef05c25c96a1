/*
 * Stores multilingual rows in a static dictionary keyed by id, loaded lazily from ConfigManager on
 * the first lookup; rows can also be found by their key text.
 */
using System.Collections.Generic;

public static class ConfigMultilingualDataMgr
{
    private static Dictionary<int, ConfigMultilingualData> _multilingualDataDict;

    public static void Add(ConfigMultilingualData data)
    {
        if (_multilingualDataDict == null)
        {
            _multilingualDataDict = new Dictionary<int, ConfigMultilingualData>();
        }
        if (_multilingualDataDict.ContainsKey(data.id))
        {
            // For duplicate ids, the last row loaded wins.
            _multilingualDataDict[data.id] = data;
        }
        else
        {
            _multilingualDataDict.Add(data.id, data);
        }
    }

    public static ConfigMultilingualData Get(int id)
    {
        if (_multilingualDataDict == null)
        {
            Load();
        }
        if (_multilingualDataDict.ContainsKey(id))
        {
            return _multilingualDataDict[id];
        }
        return null;
    }

    public static ConfigMultilingualData GetByKey(string key)
    {
        if (_multilingualDataDict == null)
        {
            Load();
        }

        // Copies all rows into a list and scans it, so each call costs one full pass over the
        // table. The comparison is exact and case-sensitive, and the first match in dictionary
        // order is returned, or null if none matches.
        List<ConfigMultilingualData> list = new List<ConfigMultilingualData>(_multilingualDataDict.Values);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].key == key)
            {
                return list[i];
            }
        }
        return null;
    }

    public static void Load()
    {
        if (_multilingualDataDict == null)
        {
            ConfigMultilingualData[] arr = ConfigManager.Instance.GetAllConfig<ConfigMultilingualData>();
            if (arr != null && arr.Length > 0)
            {
                for (int i = 0; i < arr.Length; i++)
                {
                    Add(arr[i]);
                }
            }
            else
            {
                Logger.Debug("多语言表为null。");
            }
        }
    }
}
