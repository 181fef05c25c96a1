/*
 * Holds skill rows keyed by id, loaded once on first use. It answers lookups by id, by owning
 * hero, and for the best skill a hero has unlocked at a given level. GetByJob_Lv builds on
 * GetByJob, which scans every row on each call.
 */
using System.Collections.Generic;

public static class ConfigSkillDataMgr
{
    private static Dictionary<int, ConfigSkillData> _skillDataDict = null;

    public static void Add(ConfigSkillData data)
    {
        if (_skillDataDict == null)
        {
            _skillDataDict = new Dictionary<int, ConfigSkillData>();
        }
        _skillDataDict[data.id] = data;
    }

    public static ConfigSkillData Get(int id)
    {
        if (_skillDataDict == null)
        {
            Load();
        }
        ConfigSkillData data;
        _skillDataDict.TryGetValue(id, out data);
        return data;
    }

    public static List<ConfigSkillData> GetByJob(int job)
    {
        if (_skillDataDict == null)
        {
            Load();
        }
        // A new list is built on each call, in the dictionary's enumeration order.
        List<ConfigSkillData> result = new List<ConfigSkillData>();
        foreach (ConfigSkillData data in _skillDataDict.Values)
        {
            if (data.job == job)
            {
                result.Add(data);
            }
        }
        return result;
    }

    //英雄在该等级已开启的最高级技能
    public static ConfigSkillData GetByJob_Lv(int job, int lv)
    {
        ConfigSkillData result = null;
        List<ConfigSkillData> list = GetByJob(job);
        for (int i = 0; i < list.Count; i++)
        {
            // Keeps the unlocked row with the highest skill_lv, and ties keep the earlier row.
            // Rows (open_lv 1, skill_lv 1), (5, 2) and (10, 3) at lv 7 return the skill_lv 2 row;
            // a level below every open_lv returns null.
            if (list[i].open_lv <= lv && (result == null || list[i].skill_lv > result.skill_lv))
            {
                result = list[i];
            }
        }
        return result;
    }

    public static void Load()
    {
        if (_skillDataDict == null)
        {
            _skillDataDict = new Dictionary<int, ConfigSkillData>();
            ConfigSkillData[] datas = ConfigManager.Instance.GetAllConfig<ConfigSkillData>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("技能表为null。");
            }
        }
    }
}
