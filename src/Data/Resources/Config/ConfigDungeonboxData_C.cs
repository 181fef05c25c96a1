/*
 * Static cache of ConfigDungeonboxData rows plus a two-stage weighted random pick.
 * GetFinalDungeonBoxDatas first calls GetFinalDungeonBoxData, which keeps rows whose player has
 * level 1 or more, adjusts each weight by level, and orders the rows by weight plus a random roll.
 * The first pick's player_id then narrows the pool to that player's rows, and a second roll over
 * item_base_weight chooses up to count of them. Both candidate lists are shared statics that each
 * call rebuilds.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

public class ConfigDungeonboxDataMgr {
	
	private static Dictionary<int, ConfigDungeonboxData> _dungeonBoxDataDict;
	
	public static void Add(ConfigDungeonboxData data) {
		if (_dungeonBoxDataDict == null) {
			_dungeonBoxDataDict = new Dictionary<int, ConfigDungeonboxData>();
		}
		
		if(_dungeonBoxDataDict.ContainsKey(data.id)) {
			_dungeonBoxDataDict[data.id] = data;
		} else {
			_dungeonBoxDataDict.Add(data.id, data);
		}
	}

	public static ConfigDungeonboxData Get(int id) {
		if (_dungeonBoxDataDict == null) {
			Load();
		}
		
		if(_dungeonBoxDataDict.ContainsKey(id)) {
			return _dungeonBoxDataDict[id];
		}
		return null;
	}
	
	public static void Load() {
		if (_dungeonBoxDataDict == null) {
			ConfigDungeonboxData[] allData = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigDungeonboxData>();
			if (null != allData && allData.Length > 0) {
				for (int i = 0; i < allData.Length; i++) {
					Add(allData[i]);
				}
			} else {
				Logger.Debug("DungeonBoxData列表数据为null。");
			}
		}
	}
	
	// 具体玩家的宝箱列表
	private static List<ConfigDungeonboxData> _dungeonBoxList = new List<ConfigDungeonboxData>();
	// 最终结算的宝箱
	private static List<ConfigDungeonboxData> _finalDungeonBoxList = new List<ConfigDungeonboxData>();
	
	//此时应该获得所以的玩家当前解锁的宝箱
	public static void FindFinalDungeonBox(int playerId) {
		// Clears the shared final list and refills it, in dictionary order, with every row whose
		// player_id matches.
		if(_dungeonBoxDataDict == null) {
			Load();
		}

		_finalDungeonBoxList.Clear();

		List<ConfigDungeonboxData> keyList = new List<ConfigDungeonboxData>(_dungeonBoxDataDict.Values);
		
		for (int i = 0; i < keyList.Count; i++) {
			if (keyList[i].player_id == playerId) {
				_finalDungeonBoxList.Add(keyList[i]);
			}
		}
	}
	
	//此时应该从该玩家身上找出当前解锁的宝箱
	public static void GetAllDungeonBoxDatas () {
		// Clears the shared list and refills it with rows whose player's GameData level is at
		// least 1.
		if (_dungeonBoxDataDict == null) {
			Load();
		}
		
		_dungeonBoxList.Clear();

		List<ConfigDungeonboxData> keyList = new List<ConfigDungeonboxData>(_dungeonBoxDataDict.Values);
		
		for (int i = 0; i < keyList.Count; i++) {
			if (GameData.GetPlayerLevel(keyList[i].player_id) >= 1) {
				_dungeonBoxList.Add(keyList[i]);
			}
		}
	}
	
	public static List<ConfigDungeonboxData> GetFinalDungeonBoxData (int count) {
		GetAllDungeonBoxDatas();
		
		int totalweight = 0;
		for (int i = 0; i < _dungeonBoxList.Count; i ++) {
			// The weight drops by the per-level step for each level above 1 and is raised to the
			// minimum if it falls to or below it. For example, base 100, step 5, level 4 and
			// minimum 80 give 100 - 15 = 85.
			int intresult = _dungeonBoxList[i].base_weight - _dungeonBoxList[i].GetUintBaseWeight() * (GameData.GetPlayerLevel(_dungeonBoxList[i].player_id) - 1);
			if (intresult <= _dungeonBoxList[i].GetMinBaseWeight()) {
				intresult = _dungeonBoxList[i].GetMinBaseWeight();
			}
			_dungeonBoxList[i].BaseWeight = intresult;
			Logger.Debug("dungeonBoxList[" + i + "] id == " + _dungeonBoxList[i].id + " weight = " + intresult);
			totalweight += intresult + 1;
		}

		// Seeded from GetRandomSeed, so each call draws a new seed.
		System.Random rd = new System.Random(GetRandomSeed());
		
		List<KeyValuePair<int, int>> randList = new List<KeyValuePair<int, int>>();
		for (int i = 0; i < _dungeonBoxList.Count; i++)
		{
			// Score is the row's weight plus 1 plus a roll in [0, totalweight), so heavier rows
			// get a higher floor but any row can come first. With weights 85 and 80, totalweight
			// is 167, and the scores fall in 86–252 and 81–247.
			int constResult = _dungeonBoxList[i].BaseWeight + 1 + rd.Next(0, totalweight);
			randList.Add(new KeyValuePair<int,int>(i,constResult));
		}
		// Sorts by descending score; the first count entries form the result, or fewer if the list
		// is shorter.
		randList.Sort((KeyValuePair<int, int> kvp1, KeyValuePair<int, int> kvp2) => { return kvp2.Value - kvp1.Value; });
		
		List<ConfigDungeonboxData> result = new List<ConfigDungeonboxData>();
		for (int i = 0; i < count && i < randList.Count; i++) {
			ConfigDungeonboxData data = _dungeonBoxList[randList[i].Key];
			result.Add(data);
		}
		return result;	
	}
	
	//加上代表的玩家
	public static List<ConfigDungeonboxData> GetFinalDungeonBoxDatas (int count) {
		System.Random rd;

		// Only the first box's player_id selects the pool for the second stage. When the first
		// stage returns nothing, the final list keeps whatever an earlier call left in it.
		List<ConfigDungeonboxData> dungeonBox = GetFinalDungeonBoxData(count);
		if (null != dungeonBox && dungeonBox.Count > 0) {
			FindFinalDungeonBox(dungeonBox[0].player_id);
		} else {
			Logger.Error("找不到对应的player_id");
		}
		int totalweight = 0;
		for (int i = 0; i < _finalDungeonBoxList.Count; i++) {
			Logger.Debug("_finalDungeonBoxList[" + i + "] id == " + _finalDungeonBoxList[i].id + " weight = " + _finalDungeonBoxList[i].item_base_weight);	
			totalweight += _finalDungeonBoxList[i].item_base_weight + 1;
		}
		
		List<KeyValuePair<int, int>> randList = new List<KeyValuePair<int, int>>();
		rd = new System.Random(GetRandomSeed());
		for (int i = 0; i < _finalDungeonBoxList.Count; i++) {
			// Same scoring as the first stage, but on item_base_weight, which is not adjusted for
			// level.
			int constResult = _finalDungeonBoxList[i].item_base_weight + 1 + rd.Next(0, totalweight);
			randList.Add(new KeyValuePair<int,int>(i,constResult ));
		}
		randList.Sort((KeyValuePair<int, int> kvp1, KeyValuePair<int, int> kvp2) => { return kvp2.Value - kvp1.Value; });
		
		List<ConfigDungeonboxData> result = new List<ConfigDungeonboxData>();
		for (int i = 0; i < count && i < randList.Count; i++) {
			ConfigDungeonboxData data = _finalDungeonBoxList[randList[i].Key];
			result.Add(data);
		}
		return result;
	}
	
	/// <summary>
	/// Fills four bytes from the cryptographic generator and reads them as an int; the seed may be
	/// negative, which System.Random accepts.
	/// </summary>
	private static int GetRandomSeed() {
	    byte[] bytes = new byte[4];
	    RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
	    rng.GetBytes(bytes);
	    return BitConverter.ToInt32(bytes, 0);
	}
}
