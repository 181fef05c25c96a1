/*
 * Caches monster rows in a static dictionary keyed by id, loaded lazily from ConfigManager on
 * first use. Lookups go by id directly, or by item id through a linear scan in Loop.
 */
using System;
using System.Collections.Generic;

public class ConfigMonsterDataMgr
{
    private static Dictionary<int, ConfigMonsterData> _monsterDataDict;

    public ConfigMonsterDataMgr()
    {

    }

    /// <summary>
    /// 对添加信息时判断是否已经存在，是则作覆盖处理
    /// </summary>
    /// <param name="data"></param>
    public static void Add(ConfigMonsterData data)
    {
        if (_monsterDataDict == null)
        {
            _monsterDataDict = new Dictionary<int, ConfigMonsterData>();
        }
        if (_monsterDataDict.ContainsKey(data.id))
        {
            // A later row with the same id replaces the earlier one.
            _monsterDataDict[data.id] = data;
        }
        else
        {
            _monsterDataDict.Add(data.id, data);
        }
    }

    /// <summary>
    /// 按编号取单项
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static ConfigMonsterData Get(int id)
    {
        if (_monsterDataDict == null)
        {
            Load();
        }
        if (_monsterDataDict.ContainsKey(id))
        {
            return _monsterDataDict[id];
        }
        // An unknown id gives null.
        return null;
    }

    /// <summary>
    /// 通过道具ID获取怪物数据
    /// </summary>
    /// <param name="itemId"></param>
    /// <returns></returns>
    public static ConfigMonsterData GetByItemId(int itemId)
    {
        if (_monsterDataDict == null)
        {
            Load();
        }
        ConfigMonsterData monsterData = null;
        // Returns the first row whose item_id matches, in dictionary enumeration order, or null.
        // If several monsters share an item id, that order decides which one is returned.
        Loop(delegate(ConfigMonsterData cmd) {

            if (cmd.item_id == itemId)
            {
                monsterData = cmd;
                return true;
            }
            return false;
        });
        return monsterData;
    }

    /// <summary>
    /// Calls func on each row until it returns true, which stops the scan.
    /// </summary>
    public static void Loop(Predicate<ConfigMonsterData> func)
    {
        if (_monsterDataDict == null)
            Load();

        Dictionary<int, ConfigMonsterData>.Enumerator em = _monsterDataDict.GetEnumerator();
        while (em.MoveNext())
        {
            if (func(em.Current.Value))
                break;
        }

        em.Dispose();
    }

    /// <summary>
    /// 加载所有怪物信息
    /// </summary>
    public static void Load()
    {
        // Loads only while the dictionary is null.
        if (_monsterDataDict == null)
        {
            ConfigMonsterData[] arr = ConfigManager.Instance.GetAllConfig<ConfigMonsterData>();
            if (arr != null && arr.Length > 0)
            {
                for (int i = 0; i < arr.Length; i++)
                {
                    Add(arr[i]);
                }
            }
            else
            {
                Logger.Debug("怪物表数据为null");
            }
        }
    }
    
}
