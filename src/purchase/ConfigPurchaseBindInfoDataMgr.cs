/*
 * Indexes purchase binding rows two ways: by id, and as lists grouped by type. Add updates both
 * maps, and Load fills them from ConfigManager while the id map is null. GetPurchaseId scans one
 * type's rows in table order and returns the purchase id of the first row whose balance band
 * contains the balance. It returns 0 when no row matches.
 */
using System.Collections.Generic;

/// <summary>
/// 配置文件：商品id管理
/// </summary>
public static class ConfigPurchaseBindInfoDataMgr
{
    static Dictionary<int, ConfigPurchaseBindInfoData> _bindDataDict;
    static Dictionary<int, List<ConfigPurchaseBindInfoData>> _type2dataMap;

    public static void Add(ConfigPurchaseBindInfoData data)
    {
        if (_bindDataDict == null)
        {
            _bindDataDict = new Dictionary<int, ConfigPurchaseBindInfoData>();
        }
        
        if (_bindDataDict.ContainsKey(data.id))
        {
            _bindDataDict[data.id] = data;
        }
        else
        {
            _bindDataDict.Add(data.id, data);
        }

        if (_type2dataMap == null)
        {
            _type2dataMap = new Dictionary<int, List<ConfigPurchaseBindInfoData>>();
        }

        // Type lists are appended to even when the id was already present. A duplicate id
        // therefore replaces its row in the id map but appears twice in its type list.
        if (_type2dataMap.ContainsKey(data.type))
        {
            _type2dataMap[data.type].Add(data);
        }
        else
        {
            _type2dataMap.Add(data.type, new List<ConfigPurchaseBindInfoData> {data});
        }
    }

    public static ConfigPurchaseBindInfoData Get(int id)
    {
        if (_bindDataDict == null)
        {
            Load();
        }

        if (_bindDataDict.ContainsKey(id))
        {
            return _bindDataDict[id];
        }

        return null;
    }

    public static int GetPurchaseId(int type, int balance)
    {
        if (_bindDataDict == null)
        {
            Load();
        }

        List<ConfigPurchaseBindInfoData> list = null;
        // The type map is null when no rows were loaded, and this guard lets the method fall
        // through to 0.
        if (_type2dataMap != null)
        {
            _type2dataMap.TryGetValue(type, out list);
        }
        if (list != null && list.Count > 0)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                ConfigPurchaseBindInfoData data = list[i];
                // The band is (lower, upper]. With balance_range [0, 100], balance 100 matches and
                // balance 0 does not. Each row needs at least two bounds.
                if (balance > data.balance_range[0] && balance <= data.balance_range[1])
                {
                    return data.purchase_id;
                }
            }
        }
       
        return 0;
    }


    public static void Load()
    {
        if (_bindDataDict == null)
        {
            ConfigPurchaseBindInfoData[] bindDatas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigPurchaseBindInfoData>();
            if (bindDatas != null && bindDatas.Length > 0)
            {
                for (int i = 0; i < bindDatas.Length; i++)
                {
                    Add(bindDatas[i]);
                }
            }
            else
            {
                Logger.Debug("ConfigPurchaseBindInfo表为null。");
            }
        }
    }

    
}
