/*
 * Stores item conversion rows, each with infos strings that hold "x,y,z" positions, plus a lazily
 * loaded cache of those rows keyed by id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ConfigItemConvData :ConfigBase
{
    public int id;
    public int item_id;
    public string[] infos;
    public float scale;

    public ConfigItemConvData()
    {
    }

    /// <summary>
    /// Parses each infos entry with the invariant culture, so '.' is the decimal separator whatever
    /// the device locale. A part that fails to parse becomes 0. Example: "1.5,0,-2" gives (1.5, 0,
    /// -2). tmpPos is reused, but Vector3 is a struct, so each Add stores its own copy.
    /// </summary>
    public List<Vector3> GetConvPosList()
    {
        List<Vector3> retList = new List<Vector3>();
        Vector3 tmpPos = default(Vector3);
        for (int i = 0; i < infos.Length; ++i)
        {
            string[] posArr = infos[i].Split(',');
            float.TryParse(posArr[0], NumberStyles.Float, CultureInfo.InvariantCulture, out tmpPos.x);
            float.TryParse(posArr[1], NumberStyles.Float, CultureInfo.InvariantCulture, out tmpPos.y);
            float.TryParse(posArr[2], NumberStyles.Float, CultureInfo.InvariantCulture, out tmpPos.z);
            retList.Add(tmpPos);
        }
        return retList;
    }
}

public static class ConfigItemConvDataMgr
{
    static Dictionary<int, ConfigItemConvData> _itemConvDataDict;

    public static void Add(ConfigItemConvData data)
    {
        if (_itemConvDataDict == null)
        {
            _itemConvDataDict = new Dictionary<int, ConfigItemConvData>();
        }
        
        // A duplicate id replaces the earlier row.
        if (_itemConvDataDict.ContainsKey(data.id))
        {
            _itemConvDataDict[data.id] = data;
        }
        else
        {
            _itemConvDataDict.Add(data.id, data);
        }
    }

    public static ConfigItemConvData Get(int id)
    {
        if (_itemConvDataDict == null)
        {
            Load();
        }
        if (_itemConvDataDict.ContainsKey(id))
        {
            return _itemConvDataDict[id];
        }
        return null;
    }

    public static void Load()
    {
        if (_itemConvDataDict == null)
        {
            var datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigItemConvData>();
            if (null != datas && datas.Length > 0)
            {
                for (var i = 0; i < datas.Length; ++i)
                {
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("物品转换表数据为null");
            }
        }
    }
}
