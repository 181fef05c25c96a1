/*
 * Loads scene config rows into an id lookup, calling each row's Init before storing it; Get
 * returns null for unknown ids.
 */
using System.Collections.Generic;

public static class ConfigSceneDataMgr
{
    private static Dictionary<int, ConfigSceneData> _sceneDataDict = null;

    public static void Add(ConfigSceneData data)
    {
        if (_sceneDataDict == null)
        {
            _sceneDataDict = new Dictionary<int, ConfigSceneData>();
        }
        // Rows passed to Add directly skip Init; only Load calls it.
        _sceneDataDict[data.id] = data;
    }

    public static ConfigSceneData Get(int id)
    {
        if (_sceneDataDict == null)
        {
            Load();
        }
        ConfigSceneData data;
        // TryGetValue leaves data null on a miss, so Get returns null instead of throwing.
        _sceneDataDict.TryGetValue(id, out data);
        return data;
    }

    public static void Load()
    {
        if (_sceneDataDict == null)
        {
            // Created before reading, so an empty table is not reloaded on every Get.
            _sceneDataDict = new Dictionary<int, ConfigSceneData>();
            ConfigSceneData[] datas = ConfigManager.Instance.GetAllConfig<ConfigSceneData>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    datas[i].Init();
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("场景表为null。");
            }
        }
    }
}
