/*
 * Caches counsellor rows keyed by id, where each level's id is baseid * 100 + lv. It answers
 * lookups by id, by base and level, by camp, and for a base's highest level. Every query loads the
 * table on first use through Load, which inserts each row via Add.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeTitans.JSon;

public static class ConfigCounsellorDataMgr
{
    private static Dictionary<int, ConfigCounsellorData> _counsellorDataDict = null;

    public static void Add(ConfigCounsellorData data)
    {
        if (_counsellorDataDict == null)
        {
            _counsellorDataDict = new Dictionary<int, ConfigCounsellorData>();
        }
        if (_counsellorDataDict.ContainsKey(data.id))
        {
            _counsellorDataDict[data.id] = data;
        }
        else
        {
            _counsellorDataDict.Add(data.id, data);
        }
    }

    public static ConfigCounsellorData Get(int id)
    {
        if (_counsellorDataDict == null)
        {
            Load();
        }
        if (_counsellorDataDict.ContainsKey(id))
        {
            return _counsellorDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// For each row, reads the level-1 row of the same base. If its attribute_add_type is 1, its
    /// attribute_add JSON is parsed as CounsellorAddData1, and the current row is returned when the
    /// camp matches. The first match in enumeration order wins; null means none matched.
    /// </summary>
    public static ConfigCounsellorData GetByCamp(int camp)
    {
        if (_counsellorDataDict == null)
        {
            Load();
        }
        List<ConfigCounsellorData> ccdList = new List<ConfigCounsellorData>(_counsellorDataDict.Values);
        for (int i = 0; i < ccdList.Count; i++)
        {
            ConfigCounsellorData Data = Get(ccdList[i].baseid, 1);
            if (Data.attribute_add_type == 1)
            {
                ConfigCounsellorData.CounsellorAddData1 cad1 = JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData1>(Data.attribute_add);
                if (cad1.camp == camp)
                    return ccdList[i];
            }
        }
        return null;
    }

    public static ConfigCounsellorData Get(int baseid, int lv)
    {
        if (_counsellorDataDict == null)
        {
            Load();
        }
        // For example, baseid 3 and lv 2 look up key 302.
        if (_counsellorDataDict.ContainsKey(baseid * 100 + lv))
        {
            return _counsellorDataDict[baseid * 100 + lv];
        }
        return null;
    }

    public static int GetMaxLv(int baseid)
    {
        if (_counsellorDataDict == null)
        {
            Load();
        }
        int MaxLv = 0;
        List<ConfigCounsellorData> ccdList = new List<ConfigCounsellorData>(_counsellorDataDict.Values);
        ConfigCounsellorData Data = null;
        // Tries levels 1, 2, 3 and so on for this base and returns the level before the first
        // missing one; for example, with levels 1 to 5 present it returns 5. The total row count
        // bounds the number of tries.
        for (int i = 1; i <= ccdList.Count; i++)
        {
            Data = Get(baseid, i);
            if (Data == null)
                return i - 1;
        }

        return MaxLv;
    }

    public static int GetFirst()
    {
        if (_counsellorDataDict == null)
        {
            Load();
        }
        // Takes the first key in enumeration order and divides by 100 to get its base id; for
        // example, 302 gives 3.
        List<int> ccdList = new List<int>(_counsellorDataDict.Keys);
        return ccdList[0] / 100;
    }

    public static void Load()
    {
        if (_counsellorDataDict == null)
        {
            ConfigCounsellorData[] datas = ConfigManager.Instance.GetAllConfig<ConfigCounsellorData>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("配置表数据为null。");
            }
        }
    }
}
