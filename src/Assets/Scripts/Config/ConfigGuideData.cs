/*
 * Holds newbie guide step rows and a lazily built cache of them keyed by id. Load reads every row
 * from ConfigManager, lets each row decode its skip condition with Init, then stores it with Add.
 * Add also tracks the largest next_id seen and exposes it as NewbieGuideCeilId. Readers call Load
 * first when the cache is empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using CodeTitans.JSon;

public class ConfigGuideData :ConfigBase
{
    public int id;
    public int next_id;
    public int record_id;
    public int record_id2;
    public int next_step_delay_time;
    public int player_can_move;
    public int type;
    public int condition;
    public int[] cond_value;
    public int ignore_type;
    public string ignore_value;
    public string trigger_wnd;
    public string trigger_func;
    public int trigger_type;
    public string mask;
    public string cursor;
    public string conversation;
    public float[] msg_tr;
    public string award;
    public int pause;
    public int ignore_id;
    public int ignore_count;


    public ConfigGuideData()
    {
    }

    /// <summary>
    /// Decodes ignore_value, a JSON object, into ignore_count (from "num") and ignore_id (from a
    /// key chosen by ignore_type). Types outside 1 to 6 are normalised to 0 and nothing else is
    /// read. An empty ignore_value logs and leaves both fields unchanged. Example: type 3 with
    /// {"level_id":5,"num":2} gives ignore_id 5 and ignore_count 2.
    /// </summary>
    public void Init()
    {
        // 初始化ignore相关的数据
        if (ignore_type <= 0 || ignore_type > 6)
        {
            ignore_type = 0;
            return;
        }

        if (string.IsNullOrEmpty(ignore_value))
        {
            Debug.Log("新手引导配置中，配置了ignore_type，但未配置ignore_value！");
            return;
        }

        IJSonObject obj = new JSonReader().ReadAsJSonObject(ignore_value);
        string idName = string.Empty;
        // Type 6 matches no case, so idName stays empty and only num can be found.
        switch (ignore_type)
        {
            case 1:
            case 4:
                idName = "role_id";
                break;
            case 2:
            case 5:
                idName = "base_id";
                break;
            case 3:
                idName = "level_id";
                break;
        }

        if (obj.Contains("num"))
        {
            ignore_count = obj["num"].Int32Value;
        }
        else
        {
            Logger.Debug("新手引导配置中，未能找到跳过条件的num!");
        }

        if (obj.Contains(idName))
        {
            ignore_id = obj[idName].Int32Value;
        }
        else
        {
            Logger.Debug("新手引导配置中，未能找到跳过条件的id: " + ignore_id);
        }
    }
}


public static class ConfigGuideDataMgr
{
    static Dictionary<int, ConfigGuideData> _guideDataDict = null;
    private static int _newbieGuideCeilId = 0;

    /// <summary>
    /// Largest next_id among all rows added. Reading it loads the table first.
    /// </summary>
    public static int NewbieGuideCeilId
    {
        get 
        {
            if (_guideDataDict == null)
            {
                Load();
            }
            return _newbieGuideCeilId;
        }
    }

    public static void Add(ConfigGuideData data)
    {
        if (_guideDataDict == null)
        {
            _guideDataDict = new Dictionary<int, ConfigGuideData>();
        }
        
        if (_guideDataDict.ContainsKey(data.id))
        {
            _guideDataDict[data.id] = data;
        }
        else
        {
            _guideDataDict.Add(data.id, data);
        }

        // The ceiling only grows, so replacing a row with one that has a smaller next_id does not
        // lower it.
        if (_newbieGuideCeilId < data.next_id)
        {
            _newbieGuideCeilId = data.next_id;
        }
    }

    public static ConfigGuideData Get(int id)
    {
        if (_guideDataDict == null)
        {
            Load();
        }
        if (_guideDataDict.ContainsKey(id))
        {
            return _guideDataDict[id];
        }
        return null;
    }

    public static ConfigGuideData GetFirstGuide()
    {
        if (_guideDataDict == null)
        {
            Load();
        }
        // "First" means first in the dictionary's enumeration order, not the smallest key.
        List<int> keys = new List<int>(_guideDataDict.Keys);

        return Get(keys[0]);
    }

    public static ConfigGuideData GetLastGuide()
    {
        if (_guideDataDict == null)
        {
            Load();
        }
        // "Last" means last in the dictionary's enumeration order, not the largest key.
        List<int> keys = new List<int>(_guideDataDict.Keys);

        return Get(keys[keys.Count - 1]);
    }

    public static void Load()
    {
        if (_guideDataDict == null)
        {
            var datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigGuideData>();
            if (null != datas && datas.Length > 0)
            {
                for (var i = 0; i < datas.Length; ++i)
                {
                    // Init runs before Add, so each cached row already has its skip fields
                    // decoded.
                    datas[i].Init();
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("新手引导数据为null。");
            }
        }
    }
}
