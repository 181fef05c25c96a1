/*
 * Caches name table rows by id and builds random names from them. Load fills the static dictionary
 * from ConfigManager's rows through Add, and Get and the two list builders call it while the
 * dictionary is still null. GetRandomName picks one entry from the name1 list and one from the
 * name2 list and joins them. It rebuilds both lists from the dictionary on every call.
 */
using System;
using System.Collections.Generic;

/// <summary>  
/// 配置文件：名字管理
/// </summary>  
public static class ConfigNameDataMgr
{
    /// <summary>
    /// Stays null until the first Add. Readers check it to decide whether Load still has to run.
    /// </summary>
    static Dictionary<int, ConfigNameData> _nameDataDict;

    public static void Add(ConfigNameData data)
    {
        if (_nameDataDict == null)
        {
            _nameDataDict = new Dictionary<int, ConfigNameData>();
        }
        
        // A later row with the same id replaces the earlier one instead of throwing, so for
        // duplicate ids the last row in table order wins.
        if (_nameDataDict.ContainsKey(data.id))
        {
            _nameDataDict[data.id] = data;
        }
        else
        {
            _nameDataDict.Add(data.id, data);
        }
    }
    
    public static ConfigNameData Get(int id)
    {
        if (_nameDataDict == null)
        {
            Load();
        }
        
        if (_nameDataDict.ContainsKey(id))
        {
            return _nameDataDict[id];
        }
        
        return null;
    }
    
    public static string GetRandomName()
    {
        List<string> firstName = GetFirstNameList();
        string first = firstName[Utils.Rnd(0, firstName.Count)];

        List<string> lastName = GetLastNameList();
        string last = lastName[Utils.Rnd(0, lastName.Count)];

        return first + last;
    }

    public static List<string> GetFirstNameList()
    {
        if (_nameDataDict == null)
        {
            Load();
        }
        List<string> firstList = new List<string>();
        foreach (ConfigNameData value in _nameDataDict.Values)
        {
            // Rows with a null or empty name1 are left out, so the list can be shorter than the
            // table.
            if (!string.IsNullOrEmpty(value.name1))
            {
                firstList.Add(value.name1);
            }
        }
        return firstList;
    }

    public static List<string> GetLastNameList()
    {
        if (_nameDataDict == null)
        {
            Load();
        }
        List<string> lastList = new List<string>();
        foreach (ConfigNameData value in _nameDataDict.Values)
        {
            if (!string.IsNullOrEmpty(value.name2))
            {
                lastList.Add(value.name2);
            }
        }
        return lastList;
    }
    
    public static void Load()
    {
        // Once the dictionary exists, the guard turns Load into a no-op, so repeated lazy calls
        // read the table only once.
        if (_nameDataDict == null)
        {
            ConfigNameData[] nameDatas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigNameData>();
            if (nameDatas != null && nameDatas.Length > 0)
            {
                for (int i = 0; i < nameDatas.Length; i++)
                {
                    Add(nameDatas[i]);
                }
            }
            else
            {
                Logger.Debug("名字表为null。");
            }
        }
    }

}
