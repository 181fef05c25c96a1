/*
 * Caches plot rows by id and loads them from ConfigManager when Get or GetStartList first finds
 * the dictionary null. Add overwrites a row whose id repeats. GetStartList returns the rows whose
 * id is a multiple of 100, in key enumeration order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>  
/// 配置文件：剧情管理
/// </summary>  
public static class ConfigPlotDataMgr
{
    static Dictionary<int, ConfigPlotData> _plotDataDict;
    
    public static void Add(ConfigPlotData data)
    {
        if (_plotDataDict == null)
        {
            _plotDataDict = new Dictionary<int, ConfigPlotData>();
        }
        
        // Indexer assignment replaces the stored row, so a duplicate id keeps the last row read.
        if (_plotDataDict.ContainsKey(data.id))
        {
            _plotDataDict[data.id] = data;
        }
        else
        {
            _plotDataDict.Add(data.id, data);
        }
    }

    public static ConfigPlotData Get(int id)
    {
        if (_plotDataDict == null)
        {
            Load();
        }
        
        if (_plotDataDict.ContainsKey(id))
        {
            return _plotDataDict[id];
        }

        return null;
    }

    public static List<ConfigPlotData> GetStartList()
    {
        if (_plotDataDict == null)
        {
            Load();
        }

        List<ConfigPlotData> NEW_HERO = new List<ConfigPlotData>();
        List<int> count = new List<int>(_plotDataDict.Keys);
        for (int i = 0; i < count.Count; i++)
        {
            // Example: keys 100, 101 and 200 give rows 100 and 200. Key 101 is skipped because 101
            // % 100 is 1.
            if (count[i] % 100 == 0)
            {
                NEW_HERO.Add(_plotDataDict[count[i]]);
            }
        }

        return NEW_HERO;
    }

    public static void Load()
    {
        // Guard means the table is read only while nothing has been added yet.
        if (_plotDataDict == null)
        {
            ConfigPlotData[] plotDatas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigPlotData>();
            if (plotDatas != null && plotDatas.Length > 0)
            {
                for (int i = 0; i < plotDatas.Length; i++)
                {
                    Add(plotDatas[i]);
                }
            }
            else
            {
                Logger.Debug("表为null。");
            }
        }
    }

}
