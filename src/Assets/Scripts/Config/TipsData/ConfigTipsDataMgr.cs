/*
 * Loads tip text rows once into an id lookup and serves them by id, returning null for ids that
 * are not in the table. An empty table leaves the lookup empty, so it is not reloaded.
 */
using System.Collections.Generic;

public static class ConfigTipsDataMgr
{
    private static Dictionary<int, ConfigTipsData> _tipsDataDict = null;

    public static void Add(ConfigTipsData data)
    {
        if (_tipsDataDict == null)
        {
            _tipsDataDict = new Dictionary<int, ConfigTipsData>();
        }
        // A repeated id overwrites the earlier row.
        _tipsDataDict[data.id] = data;
    }

    public static ConfigTipsData Get(int id)
    {
        if (_tipsDataDict == null)
        {
            Load();
        }
        ConfigTipsData data;
        // On a miss, data stays null, and that is what Get returns.
        _tipsDataDict.TryGetValue(id, out data);
        return data;
    }

    public static void Load()
    {
        if (_tipsDataDict == null)
        {
            _tipsDataDict = new Dictionary<int, ConfigTipsData>();
            ConfigTipsData[] datas = ConfigManager.Instance.GetAllConfig<ConfigTipsData>();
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
