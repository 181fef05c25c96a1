/*
 * Static cache of ConfigDungeonData rows keyed by id, filled lazily from ConfigManager whenever
 * the dictionary is null. Load calls Init on each row before Add stores it, so cached rows are
 * ready for their getters. Add replaces any row with the same id, and Get returns null for an
 * unknown id.
 */
using UnityEngine;
using System.Collections.Generic;
public static class ConfigDungeonDataMgr {

	private static Dictionary<int, ConfigDungeonData> _dungeonDataDict;
	
	public static void Add(ConfigDungeonData data) {
		if(_dungeonDataDict == null) {
			_dungeonDataDict = new Dictionary<int, ConfigDungeonData>();
		}
		
		if(_dungeonDataDict.ContainsKey(data.id)) {
			_dungeonDataDict[data.id] = data;
		} else {
			_dungeonDataDict.Add(data.id, data);
		}
	}
	
	public static ConfigDungeonData Get(int id) {
		if(_dungeonDataDict == null) {
			Load();
		}

		if(_dungeonDataDict.ContainsKey(id)) {
			return _dungeonDataDict[id];
		}
		return null;
	}	

	/// <summary>
	/// Returns a new list of the rows whose type matches, sorted by ascending id.
	/// </summary>
	public static List<ConfigDungeonData> GetPTDugeonList(int type){
		
		if(_dungeonDataDict == null) {
			Load();
		}
		List<ConfigDungeonData> temlist=new List<ConfigDungeonData>();
		foreach( KeyValuePair< int , ConfigDungeonData > kvp in _dungeonDataDict )
		{
			if(kvp.Value.type == type)
				temlist.Add(kvp.Value);
		}
		temlist.Sort((ConfigDungeonData a,ConfigDungeonData b)=>{return a.id-b.id;});
		return temlist;
	}


	/// <summary>
	/// Walks the dictionary's values in enumeration order, not id order. It returns the id after
	/// curDungeonId, the same id when that row is last, or 0 when the id is absent.
	/// </summary>
	public static int GetNextDungeonId(int curDungeonId) {
		int result = 0;
		if(_dungeonDataDict == null) {
			Load();
		}
		List<ConfigDungeonData> temlist=new List<ConfigDungeonData>(_dungeonDataDict.Values);
		for (int i = 0; i < temlist.Count; i++) {
			if(temlist[i].id==curDungeonId)
			{
				if(i==temlist.Count-1)
					result=temlist[i].id;
				else
					result=temlist[i+1].id;
				break;
			}
		}
		return result;
	}
		
	public static void Load() {
		if (_dungeonDataDict == null) {
			ConfigDungeonData[] allData = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigDungeonData>();
			if (null != allData && allData.Length > 0) {
				for (int i = 0; i < allData.Length; i++) {
					allData[i].Init();
					Add(allData[i]);
				}
			} else {
				Logger.Debug("Dungeon列表数据为null。");
			}
		}
	}	
}
