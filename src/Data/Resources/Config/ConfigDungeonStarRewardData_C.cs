/*
 * Static cache of ConfigDungeonStarRewardData rows keyed by id, loaded lazily from ConfigManager
 * the first time Get or GetCount finds the dictionary null. Add overwrites a row with the same id,
 * and Load calls no Init on the rows. Get returns null for an unknown id.
 */
using System.Collections.Generic;

public class ConfigDungeonStarRewardDataMgr 
{
	private static Dictionary<int, ConfigDungeonStarRewardData> _dungeonStarShopDataDict;

	public static void Add(ConfigDungeonStarRewardData data) 
	{
		if(_dungeonStarShopDataDict == null) 
		{
			_dungeonStarShopDataDict = new Dictionary<int, ConfigDungeonStarRewardData>();
		}
		
		if(_dungeonStarShopDataDict.ContainsKey(data.id)) 
		{
			_dungeonStarShopDataDict[data.id] = data;
		} 
		else 
		{
			_dungeonStarShopDataDict.Add(data.id, data);
		}
	}


	public static ConfigDungeonStarRewardData Get(int id) 
	{
		if(_dungeonStarShopDataDict == null) 
		{
			Load();
		}
		
		if(_dungeonStarShopDataDict.ContainsKey(id)) 
		{
			return _dungeonStarShopDataDict[id];
		}

		return null;
	}
	
	public static int GetCount()
	{
		if(_dungeonStarShopDataDict == null) 
		{
			Load();
		}
		return _dungeonStarShopDataDict.Count;
	}

	public static void Load() 
	{
		if (_dungeonStarShopDataDict == null) 
		{
			ConfigDungeonStarRewardData[] allData = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigDungeonStarRewardData>();
			
			if (null != allData && allData.Length > 0) 
			{
				for (int i = 0; i < allData.Length; i++)
				{
					Add(allData[i]);
				}
			} 
			else 
			{
				Logger.Debug("ConfigDungeonStarRewardData列表数据为null。");
			}
		}
	}	
}
