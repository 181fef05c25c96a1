/*
 * Keeps map object rows in a static dictionary keyed by group*1000+scheme, where each key holds
 * its rows in load order. Rows load lazily from ConfigManager on the first lookup and are parsed
 * by Init on the way in. Save writes them back to a CSV, and Clear drops everything so the next
 * lookup reloads.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public static class ConfigMapObjectDataMgr
{
	private static Dictionary<int, List<ConfigMapObjectData>> _mapObjectDataDict;
    /// <summary>
    /// 按ID分组添加信息，已存在则追加到该组列表
    /// </summary>
    /// <param name="data"></param>
	public static void Add(ConfigMapObjectData data)
	{
		if (_mapObjectDataDict == null)
		{
			_mapObjectDataDict = new Dictionary<int, List<ConfigMapObjectData>>();
		}
        if (!_mapObjectDataDict.ContainsKey(data.GetID()))
        {
            _mapObjectDataDict[data.GetID()] = new List<ConfigMapObjectData>();
            _mapObjectDataDict[data.GetID()].Add(data);
        }
        else
        {
            _mapObjectDataDict[data.GetID()].Add(data);
        }
	}

    /// <summary>
    /// 按编号和分组号删除对应的地图对象信息类
    /// </summary>
    /// <param name="group"></param>
    /// <param name="scheme"></param>
    public static void Remove(int group, int scheme)
    {
        if (_mapObjectDataDict != null)
        {
            // Removes every row of that group and scheme at once.
            _mapObjectDataDict.Remove(GetID(group, scheme));
        }
    }

    // 合并组合为一个整数ID
    public static int GetID(int group, int scheme)
    {
        // Scheme must stay below 1000 for ids to be distinct; group 1 with scheme 1005 and group 2
        // with scheme 5 both give 2005.
        return group * 1000 + scheme;
    }
    /// <summary>
    /// 按分组取整个地图对像链表
    /// </summary>
    /// <param name="group"></param>
    /// <param name="scheme"></param>
    /// <returns></returns>
    public static List<ConfigMapObjectData> GetMapObjectDataList(int group, int scheme)
	{
        if (_mapObjectDataDict == null)
        {
			Load();
		}

        int id = GetID(group, scheme);

        if (_mapObjectDataDict.ContainsKey(id))
        {
            // Returns the stored list itself, so changes made by the caller change the cache. An
            // unknown id gets a new empty list.
            return _mapObjectDataDict[id];
        }
        return new List<ConfigMapObjectData>();
	}
    /// <summary>
    /// 加载所有地图对像信息
    /// </summary>
    public static void Load()
    {
        // Does nothing once the dictionary exists; call Clear first to reload.
        if (_mapObjectDataDict == null)
        {
            ConfigMapObjectData[] arr = ConfigManager.Instance.GetAllConfig<ConfigMapObjectData>();
            if (arr != null && arr.Length > 0)
            {
                for (int i = 0; i < arr.Length; i++)
                {
                    // Init runs before Add, so rows are parsed before any lookup can see them.
                    arr[i].Init();
                    Add(arr[i]);
                }
            }
            else
            {
                Logger.Debug("地图对像列表数据为null。");
            }
        }
    }

    //保存所有地图对像信息
    public static void Save()
	{
		// Reads the dictionary's values directly, so data must already be loaded. Writes UTF-16
		// text: first the header rows, then the groups in ascending id order, with rows renumbered
		// from 1 across all groups.
		string config = ConfigControl.csvPath + "/ConfigMapObjectData.csv";
        if (File.Exists(config))
        {
            File.Delete(config);
        }
		File.Create(config).Dispose();
		TextWriter tw = new StreamWriter(config, true, Encoding.Unicode);
		tw.WriteLine(ConfigMapObjectData.GetHeader());
		int index = 0;

        List<List<ConfigMapObjectData>> lt = new List<List<ConfigMapObjectData>>(_mapObjectDataDict.Values);
        lt.Sort(delegate(List<ConfigMapObjectData> a, List<ConfigMapObjectData> b) {
            // Every list holds at least one row, because Add creates a list only while adding to
            // it, so a[0] always exists.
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
        if (_mapObjectDataDict != null)
        {
            _mapObjectDataDict.Clear();
            // Setting the field to null, and not just emptying it, makes the next
            // GetMapObjectDataList reload.
            _mapObjectDataDict = null;
        }
    }

    //判定地图是否为空
    public static bool IsEmpty()
    {
        if ((_mapObjectDataDict == null) || (_mapObjectDataDict.Values.Count <= 0))
        {
            return true;
        } 
        return false;
    }
}
