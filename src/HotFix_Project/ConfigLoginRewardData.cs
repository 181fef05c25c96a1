/*
 * Login reward records are cached by id and loaded lazily from ConfigManager. GetPlayerOrPetReward
 * keeps only the rewards whose item_id resolves in ConfigPlayerDataMgr, and it refills one shared
 * static list on each call.
 */
using System.Collections.Generic;

public class ConfigLoginRewardData : ConfigBase
{
	public int id;
	public int day;
	public int item_id;
	public int item_num;
	public int type;
	public int new_id;
	public int new_num;

	public ConfigLoginRewardData()
	{
		
	}
}

public class ConfigLoginRewardDataMgr
{
	static Dictionary<int, ConfigLoginRewardData> _loginRewardDataDict;
	public static void Add(ConfigLoginRewardData data) 
	{
		if(_loginRewardDataDict == null)
		{
			_loginRewardDataDict = new Dictionary<int, ConfigLoginRewardData>();
		}
		if(_loginRewardDataDict.ContainsKey(data.id))
		{
			_loginRewardDataDict[data.id] = data;
		}
		else
		{
			_loginRewardDataDict.Add(data.id, data);
		}
		
	}

    public static ConfigLoginRewardData Get(int id) 
    {
		if(_loginRewardDataDict == null)
        {
			Load();
		}
		
		if(_loginRewardDataDict.ContainsKey(id))
		{
			return _loginRewardDataDict[id];
		}
        return null;
    }

    public static int Count
    {
        get
        {
            if (_loginRewardDataDict == null)
            {
                Load();
            }

            // The values are copied only to be counted, so the result equals the dictionary's own
            // Count.
            List<ConfigLoginRewardData> tmpList = new List<ConfigLoginRewardData>(_loginRewardDataDict.Values);

            return tmpList.Count;
        }
    }

    //只检查玩家或卡牌的配置信息，有可能检查出物品的Id,但是对于签到而言，只允许签到玩家卡牌
    static List<ConfigLoginRewardData> rewardDataList = new List<ConfigLoginRewardData>();
    public static List<ConfigLoginRewardData> GetPlayerOrPetReward()
    {
        if (_loginRewardDataDict == null)
        {
            Load();
        }

        // Because the list is shared and cleared here, a list returned by an earlier call is
        // emptied and refilled by the next one.
        rewardDataList.Clear();
        //存放仅签到卡牌和玩家的物品
        foreach (KeyValuePair<int,ConfigLoginRewardData> kv in _loginRewardDataDict)
        {
            // A reward is kept only if its item_id has a player config entry; all others are
            // skipped.
            ConfigPlayerData data = ConfigPlayerDataMgr.Get(kv.Value.item_id);
            if (data != null)
            {
                rewardDataList.Add(kv.Value);
            }
        }
        return rewardDataList;
    }

	public static void Load()
	{
		if(_loginRewardDataDict == null)
		{
			ConfigLoginRewardData[] datas = ConfigManager.Instance.GetAllConfig<ConfigLoginRewardData>();
			// A null or empty table leaves the cache null and only logs a debug line.
			if (datas != null && datas.Length > 0) 
			{
				for(int i = 0; i < datas.Length; i++)
				{
					Add(datas[i]);
				}
			} else 
			{
				Logger.Debug("登陆签到表数据为null");
			}
		}
	}
}
