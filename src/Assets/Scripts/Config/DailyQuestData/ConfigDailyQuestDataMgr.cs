/*
 * Defines the trigger names a daily quest can use and caches quest rows by id. The names are
 * constants, so GetMax in ConfigDailyQuestData can use them as switch case labels. A row's trigger
 * must equal one of them exactly to get a goal. Rows are loaded on the first lookup, and each one
 * is initialised before it is stored.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeTitans.JSon;

public static class ConfigDailyQuestDataMgr 
{
    //任务目标类型 参数 (场景结束统计)
    public const string total_jump = "total_jump";
    public const string total_roll = "total_roll";
    public const string total_pickup_item = "total_pickup_item";    //(参数ConfigItemData 物品type)
    public const string total_coins = "total_coins";
    public const string total_kill_monster = "total_kill_monster";
    public const string total_use_gold = "total_use_gold";
    public const string total_use_diamond = "total_use_diamond";
    public const string total_use_tili = "total_use_tili";
    //单场任务
    public const string single_pick_up_item = "single_pick_up_item";  //(参数ConfigItemData 物品type) 
    public const string single_level_get_score = "single_level_get_score";
    public const string single_change_body = "single_change_body";
    public const string single_infinite_get_score = "single_infinite_get_score";
    public const string total_infinite_times = "total_infinite_times";
    public const string total_skill_times = "total_skill_times";
    public const string total_change_x_hero = "total_change_x_hero";   //(参数 武器系数)
    public const string total_change_x_hero_kill_monster = "total_change_x_hero_kill_monster"; //(参数 武器系数)
    public const string total_open_baoxiang = "total_open_baoxiang";
    public const string single_combo = "single_combo";
    public const string total_kill_x_monster = "total_kill_x_monster";    //(参数 怪物类型 ConfigMonsterData)
    public const string total_share_game = "total_share_game";

    /// <summary>
    /// Null until the first Load or Add creates it.
    /// </summary>
    private static Dictionary<int, ConfigDailyQuestData> _dailyQuestDataDict = null;

    public static void Add(ConfigDailyQuestData data)
    {
        if (_dailyQuestDataDict == null)
        {
            _dailyQuestDataDict = new Dictionary<int, ConfigDailyQuestData>();
        }
        // A repeated id replaces the earlier row instead of throwing.
        if (_dailyQuestDataDict.ContainsKey(data.id))
        {
            _dailyQuestDataDict[data.id] = data;
        }
        else
        {
            _dailyQuestDataDict.Add(data.id, data);
        }
    }

    public static ConfigDailyQuestData Get(int id)
    {
        if (_dailyQuestDataDict == null)
        {
            Load();
        }
        if (_dailyQuestDataDict.ContainsKey(id))
        {
            return _dailyQuestDataDict[id];
        }
        return null;
    }

    /// <summary>
    /// Returns a new list of all quest ids, so callers can change it without touching the cache;
    /// the order follows the dictionary's enumeration.
    /// </summary>
    public static List<int> GetAll() 
    {
        if (_dailyQuestDataDict == null)
        {
            Load();
        }

        List<int> nums = new List<int>();

        var enumerator = _dailyQuestDataDict.Keys.GetEnumerator();
        while (enumerator.MoveNext())
        {
            nums.Add(enumerator.Current);
        }
        return nums;
    }

    public static void Load()
    {
        if (_dailyQuestDataDict == null)
        {
            ConfigDailyQuestData[] datas = ConfigManager.Instance.GetAllConfig<ConfigDailyQuestData>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    // Init fills trigger_args_list, which GetMax reads, so it must run before the
                    // row can be reached through Get.
                    datas[i].Init();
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
