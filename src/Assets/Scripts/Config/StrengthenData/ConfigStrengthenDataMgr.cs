/*
 * Groups strengthen rows by item id into per-item level lists and records item ids in first-seen
 * order. Load runs once; the property and the lookups start it on demand, and level queries search
 * the item's list.
 */
using System.Collections.Generic;

public static class ConfigStrengthenDataMgr
{
    private static Dictionary<int, List<ConfigStrengthenData>> _strengthenDataDict = null;
    /// <summary>
    /// Grows only in Add, together with each new dictionary key, so each item id appears once.
    /// </summary>
    private static List<int> _propIdList = new List<int>();

    //可强化的道具id，按表中顺序
    public static List<int> StrengthenPropIdList
    {
        get
        {
            if (_strengthenDataDict == null)
            {
                Load();
            }
            return _propIdList;
        }
    }

    public static void Add(ConfigStrengthenData data)
    {
        if (_strengthenDataDict == null)
        {
            _strengthenDataDict = new Dictionary<int, List<ConfigStrengthenData>>();
        }
        if (!_strengthenDataDict.ContainsKey(data.item_id))
        {
            _strengthenDataDict.Add(data.item_id, new List<ConfigStrengthenData>());
            _propIdList.Add(data.item_id);
        }
        // Rows keep table order within each item; lookups search by lv, not by position.
        _strengthenDataDict[data.item_id].Add(data);
    }

    public static int GetStrengthenDataCount()
    {
        return StrengthenPropIdList.Count;
    }

    public static List<ConfigStrengthenData> GetStrengthenDataByItemId(int itemId)
    {
        if (_strengthenDataDict == null)
        {
            Load();
        }
        if (_strengthenDataDict.ContainsKey(itemId))
        {
            return _strengthenDataDict[itemId];
        }
        return null;
    }

    //超过最高级返回null
    public static ConfigStrengthenData GetStrengthenData(int itemId, int lv)
    {
        List<ConfigStrengthenData> list = GetStrengthenDataByItemId(itemId);
        // Find returns null when no row has that lv, for example lv 5 for an item whose rows stop
        // at 4.
        return list != null ? list.Find(d => d.lv == lv) : null;
    }

    public static int GetMaxStrengthenLv(int itemId)
    {
        // Derived from the row count, so levels are expected to run 0..n: 5 rows give a max level
        // of 4.
        return GetStrengthenDataByItemId(itemId).Count - 1;
    }

    public static void Load()
    {
        if (_strengthenDataDict == null)
        {
            _strengthenDataDict = new Dictionary<int, List<ConfigStrengthenData>>();
            ConfigStrengthenData[] datas = ConfigManager.Instance.GetAllConfig<ConfigStrengthenData>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("强化表为null。");
            }
        }
    }
}
