/*
 * Level records are cached by level number, and a running count serves as the maximum level. Get
 * and GetMaxLv both load lazily through Load, which adds every record that ConfigManager returns.
 */
using System.Collections.Generic;

public class ConfigKingLvData : ConfigBase
{
	public int id;          //等级
	public int exp;          //升级卡牌数

    public ConfigKingLvData()
	{
		
	}
}

public static class ConfigKingLvDataMgr
{
	static Dictionary<int, ConfigKingLvData> _kingLvDataDict;
    /// <summary>
    /// Goes up once per Add call, so it holds the number of records added rather than the highest
    /// id; three records give 3.
    /// </summary>
    static int _maxlevel = 0;
	public static void Add(ConfigKingLvData data) 
    {
        if(_kingLvDataDict == null)
        {
            _kingLvDataDict = new Dictionary<int, ConfigKingLvData>();
        }
        if(_kingLvDataDict.ContainsKey(data.id))
        {
            _kingLvDataDict[data.id] = data;
        }
        else
        {
            _kingLvDataDict.Add(data.id, data);
        }
        _maxlevel++;
	}

	public static ConfigKingLvData Get(int lv)
    {
        if (_kingLvDataDict == null)
        {
            Load();
        }

        if (_kingLvDataDict.ContainsKey(lv))
        {
            return _kingLvDataDict[lv];
        }
        return null;
	}

    public static int GetMaxLv()
    {
        if (_kingLvDataDict == null)
        {
            Load();
        }

        // This count equals the top level only when levels run from 1 to N without gaps.
        return _maxlevel;
    }

    public static void Load()
    {
        if (_kingLvDataDict == null)
        {
            ConfigKingLvData[] datas = ConfigManager.Instance.GetAllConfig<ConfigKingLvData>();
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
