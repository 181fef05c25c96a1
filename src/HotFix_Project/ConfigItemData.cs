/*
 * Item config records are cached in a lazily built static dictionary keyed by record id and filled
 * from ConfigManager. Get, GetIdByBagType and Loop call Load first while the dictionary is still
 * null, and Load passes every record through Add, so a later record with a repeated id replaces
 * the earlier one. Loop walks the cache with a predicate that ends the walk by returning true, and
 * the type/subtype Get uses it to capture the first match. The fragment checks are plain inclusive
 * id-range tests that never touch the cache.
 */
using System;
using System.Collections.Generic;

public static class ConfigItemDataMgr
{
    /// <summary>
    /// Stays null until Add or Load runs, which is what every null check below tests for.
    /// </summary>
    private static Dictionary<int, ConfigItemData> _itemDataDict;

    private static int[] treasureIds = new int[2];
    private static int[] letterIds = new int[2];
    private static int[] wordIds = new int[4];
    private static int[] rainbowIds = new int[1];
    private static int[] treasureIds2 = new int[2];

    public static void Add(ConfigItemData data)
    {
        if (_itemDataDict == null)
        {
            _itemDataDict = new Dictionary<int, ConfigItemData>();
        }
        // A repeated id overwrites the stored record instead of throwing, so the last one added
        // wins.
        if (_itemDataDict.ContainsKey(data.id))
        {
            _itemDataDict[data.id] = data;
        }
        else
        {
            _itemDataDict.Add(data.id, data);
        }

    }

    public static ConfigItemData Get(int id)
    {
        if (_itemDataDict == null)
        {
            Load();
        }

        // An unknown id gives null rather than an exception.
        if (_itemDataDict.ContainsKey(id))
        {
            return _itemDataDict[id];
        }
        return null;
    }

    public static List<int> GetIdByBagType(int bagType)
    {
        if (_itemDataDict == null)
        {
            Load();
        }
        List<int> result = new List<int>();
        // No sorting is applied, so the result follows dictionary enumeration order.
        foreach (KeyValuePair<int, ConfigItemData> pair in _itemDataDict)
        {
            if (pair.Value.bag_type == bagType)
            {
                result.Add(pair.Value.id);
            }
        }
        return result;
    }

    public static ConfigItemData Get(ItemDef.Types type, ItemDef.SubTypes subType)
    {
        ConfigItemData target = null;
        // The predicate returns true on the first record whose type and sub_type both match, which
        // stops Loop; target stays null if nothing matches.
        Loop((ConfigItemData cid) =>
        {
            if (cid.type == (int)type && cid.sub_type == (int)subType)
            {
                target = cid;
                return true;
            }
            return false;
        });
        return target;
    }

    public static bool IsPetFragment(int itemId)
    {
        // Both bounds are inclusive, so 22008 and 22030 return true while 22031 does not.
        if (itemId >= 22008 && itemId <= 22030)
            return true;
        return false;
    }

    public static bool IsPlayerFragment(int itemId)
    {
        // True inside either inclusive range, e.g. 22007 or 22101, but false for 22100.
        if ((itemId >= 22006 && itemId <= 22007) || (itemId >= 22101 && itemId <= 22106))
            return true;
        return false;
    }

    public static bool IsPartnerFragment(int itemId)
    {
        if (itemId >= 22501 && itemId <= 22599)
            return true;
        return false;
    }

    public static void Loop(Predicate<ConfigItemData> func)
    {
        if (_itemDataDict == null)
        {
            Load();
        }

        foreach (KeyValuePair<int, ConfigItemData> kvp in _itemDataDict)
        {
            // A true result breaks out at once, and false moves on to the next record.
            if (func(kvp.Value))
                break;
        }
    }

    public static void Load()
    {
        // Loading happens only while the cache is null, so repeated calls do no work.
        if (_itemDataDict == null)
        {
            ConfigItemData[] item_datas = ConfigManager.Instance.GetAllConfig<ConfigItemData>();
            // On a null or empty table nothing is added, the dictionary stays null and only a
            // debug line is logged.
            if (item_datas != null && item_datas.Length > 0)
            {
                for (int i = 0; i < item_datas.Length; i++)
                {
                    Add(item_datas[i]);
                }
            }
            else
            {
                Logger.Debug("物品配置表数据为null！");
            }
        }
    }
}
