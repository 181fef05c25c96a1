/*
 * Same lazily loaded store keyed by group and scheme as ConfigMapObjectDataMgr, but for dungeon
 * rows, with its own dictionary and its own CSV file. Ids come from ConfigMapObjectDataMgr.GetID,
 * and saving reuses ConfigMapObjectData.GetHeader and GetFormat, so both tables share one id
 * formula and one column layout. Lookups return rows typed as the base class, so callers can
 * handle both tables alike.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public static class ConfigMapObjectDungeonDataMgr
{
    private static Dictionary<int, List<ConfigMapObjectDungeonData>> _mapObjectDungeonDataDict;

    /// <summary>
    /// 按ID分组添加信息，已存在则追加到该组列表
    /// </summary>
    /// <param name="data"></param>
    public static void Add(ConfigMapObjectDungeonData data)
    {
        if (_mapObjectDungeonDataDict == null)
        {
            _mapObjectDungeonDataDict = new Dictionary<int, List<ConfigMapObjectDungeonData>>();
        }
        if (!_mapObjectDungeonDataDict.ContainsKey(data.GetID()))
        {
            _mapObjectDungeonDataDict[data.GetID()] = new List<ConfigMapObjectDungeonData>();
            _mapObjectDungeonDataDict[data.GetID()].Add(data);
        }
        else
        {
            _mapObjectDungeonDataDict[data.GetID()].Add(data);
        }
    }

    /// <summary>
    /// 按编号和分组号删除对应的地图对象信息类
    /// </summary>
    /// <param name="group"></param>
    /// <param name="scheme"></param>
    public static void Remove(int group, int scheme)
    {
        if (_mapObjectDungeonDataDict != null)
        {
            // Uses the base table's id formula and removes the whole group-scheme list.
            _mapObjectDungeonDataDict.Remove(ConfigMapObjectDataMgr.GetID(group, scheme));
        }
    }
  
    /// <summary>
    /// 按分组取整个地图对像链表
    /// </summary>
    /// <param name="group"></param>
    /// <param name="scheme"></param>
    /// <returns></returns>
    public static List<ConfigMapObjectData> GetMapObjectDataList(int group, int scheme)
    {
        if (_mapObjectDungeonDataDict == null)
        {
            Load();
        }
        // A new list is filled because a List of the dungeon type cannot be returned as a List of
        // the base type. Unlike the base manager, the caller therefore gets a copy, and changing
        // it leaves the stored list alone.
        List<ConfigMapObjectData> lt = new List<ConfigMapObjectData>();
        int id = ConfigMapObjectDataMgr.GetID(group, scheme);
        if (_mapObjectDungeonDataDict.ContainsKey(id))
        {
            List<ConfigMapObjectDungeonData> list = _mapObjectDungeonDataDict[ConfigMapObjectDataMgr.GetID(group, scheme)];
            for (int i = 0; i < list.Count; i++)
            {
                lt.Add(list[i]);
            }
        }
        return lt;
    }
    /// <summary>
    /// 加载所有地图对像信息
    /// </summary>
    public static void Load()
    {
        // Runs only while the dictionary is null; call Clear first to reload.
        if (_mapObjectDungeonDataDict == null)
        {
            ConfigMapObjectDungeonData[] arr = ConfigManager.Instance.GetAllConfig<ConfigMapObjectDungeonData>();
            if (arr != null && arr.Length > 0)
            {
                for (int i = 0; i < arr.Length; i++)
                {
                    // Init uses the static field cache in ConfigMapObjectData, so a dungeon row
                    // may copy parsed values from an ordinary map row that has the same column
                    // text.
                    arr[i].Init();
                    Add(arr[i]);
                }
            }
            else
            {
                Logger.Debug("关卡地图对像列表数据为null。");
            }
        }
    }

    //保存所有地图对像信息
    public static void Save()
    {
        // Same routine as the base manager's Save: delete and recreate the file, write the UTF-16
        // header, then write the groups sorted by the id of each group's first row, numbered from
        // 1.
        string config = ConfigControl.csvPath + "/ConfigMapObjectDungeonData.csv";
        if (File.Exists(config))
        {
            File.Delete(config);
        }
        File.Create(config).Dispose();
        TextWriter tw = new StreamWriter(config, true, Encoding.Unicode);
        tw.WriteLine(ConfigMapObjectData.GetHeader());
        int index = 0;

        List<List<ConfigMapObjectDungeonData>> lt = new List<List<ConfigMapObjectDungeonData>>(_mapObjectDungeonDataDict.Values);
        lt.Sort(delegate(List<ConfigMapObjectDungeonData> a, List<ConfigMapObjectDungeonData> b) {
            return a[0].GetID() - b[0].GetID();
        });
        for (int it = 0; it < lt.Count; it++)
        {
            for (int i = 0; i < lt[it].Count; i++)
            {
                ++index;
                tw.WriteLine(lt[it][i].GetFormat(index));
            }
        }
        tw.Close();
    }

    //清空所有地图对像信息
    public static void Clear()
    {
        if (_mapObjectDungeonDataDict != null)
        {
            _mapObjectDungeonDataDict.Clear();
            // Null, so the next lookup reloads.
            _mapObjectDungeonDataDict = null;
        }
    }

    //判定地图是否为空
    public static bool IsEmpty()
    {
        if ((_mapObjectDungeonDataDict == null) || (_mapObjectDungeonDataDict.Values.Count <= 0))
        {
            return true;
        }
        return false;
    }
}
