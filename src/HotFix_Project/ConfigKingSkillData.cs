/*
 * Skill level records are cached under a combined id of skill index × 1000 + level, and the
 * records are counted per skill index. Get(index, lv) builds that id, and GetMaxLv returns the
 * count for an index after loading lazily.
 */
using System.Collections.Generic;

public class ConfigKingSkillData : ConfigBase
{
	public int id;
	public int exp;          //激励消耗
	public float gold;          //金币加成比例
	public float score;          //得分加成比例
    public float jianghun;          //得分加成比例
    public float changetime;          //改变时间

    public ConfigKingSkillData()
	{
		
	}
}

public static class ConfigKingSkillDataMgr
{
	static Dictionary<int, ConfigKingSkillData> _kingskillDataDict;
    /// <summary>
    /// Maps the skill index (id / 1000) to the number of records seen for it; ids 2001, 2002 and
    /// 2003 give index 2 a count of 3.
    /// </summary>
    static Dictionary<int, int> _maxlevel;
	public static void Add(ConfigKingSkillData data) 
    {
        if(_kingskillDataDict == null)
        {
            _kingskillDataDict = new Dictionary<int, ConfigKingSkillData>();
        }
        if(_kingskillDataDict.ContainsKey(data.id))
        {
            _kingskillDataDict[data.id] = data;
        }
        else
        {
            _kingskillDataDict.Add(data.id, data);
        }

        // The first record creates the map and starts its index at 1; later records either
        // increment their index or start a new one at 1.
        if (_maxlevel == null)
        {
            _maxlevel = new Dictionary<int, int>();
            _maxlevel.Add(data.id / 1000, 1);
        }
        else if (_maxlevel.ContainsKey(data.id / 1000))
        {
            _maxlevel[data.id / 1000]++;
        }
        else
        {
            _maxlevel.Add(data.id / 1000, 1);
        }
	}

	public static ConfigKingSkillData Get(int id)
    {
        if (_kingskillDataDict == null)
        {
            Load();
        }

        if (_kingskillDataDict.ContainsKey(id))
        {
            return _kingskillDataDict[id];
        }
        return null;
	}

    /*
     * Returns maximal skill lv according to skill index
     */ 
    public static int GetMaxLv(int skillindex)
    {
        if (_kingskillDataDict == null)
        {
            Load();
        }
        // An index with no records gives 0.
        if(_maxlevel.ContainsKey(skillindex))
        {
            return _maxlevel[skillindex];
        }
        return 0;
    }

    public static ConfigKingSkillData Get(int index, int lv)
    {
        // Index 3 with lv 5 looks up id 3005, so lv must stay below 1000 or it spills into the
        // next index.
        return Get(index*1000+lv);
    }

    public static void Load()
    {
        if (_kingskillDataDict == null)
        {
            ConfigKingSkillData[] datas = ConfigManager.Instance.GetAllConfig<ConfigKingSkillData>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; i++)
                {
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("提示表为null。");
            }
        }
    }
}
