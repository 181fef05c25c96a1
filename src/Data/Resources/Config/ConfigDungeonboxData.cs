/*
 * Box row whose base_float and item_base_float strings hold two semicolon-separated integers.
 * ConfigDungeonboxDataMgr multiplies the first by the player's level above 1 and uses the second
 * as a floor. Each getter splits the string again and returns 0 when it has fewer than two parts,
 * so "5;10" gives 5 and 10.
 */
using System;
using System.Security.Cryptography;

public class ConfigDungeonboxData : ConfigBase
{
	
	public int id;
	public int player_id;
	public int base_weight;
	public string base_float;
	public int item_id;
	public int item_base_num;
	public int item_base_weight;
	public string item_base_float;
	
	public int GetMinBaseWeight(){
		string[] temp = base_float.Split(';');
		if(temp.Length >= 2){
			return int.Parse(temp[1]);
		}
		return 0;
	}
	
	public int GetUintBaseWeight(){
		string[] temp = base_float.Split(';');
		if(temp.Length >= 2){
			return int.Parse(temp[0]);
		}
		return 0;
	}
	
	public int GetMinItemBaseWeight(){
		string[] temp = item_base_float.Split(';');
		if(temp.Length >= 2){
			return int.Parse(temp[1]);
		}
		return 0;
	}
	
	public int GetUintItemBaseWeight(){
		string[] temp = item_base_float.Split(';');
		if(temp.Length >= 2) {
			return int.Parse(temp[0]);
		}
		return 0;
	}
	
	/// <summary>
	/// Level-adjusted weight written by ConfigDungeonboxDataMgr.GetFinalDungeonBoxData.
	/// </summary>
	private int baseweight;
	public int BaseWeight {
		get { return baseweight; }
		set { baseweight = value; }
	}	
}
