/*
 * Reward row whose reward string is a JSON array; GetRewardList parses it again on every call,
 * building one ItemData per entry from base_id and num.
 */
using CodeTitans.JSon;
using System.Collections.Generic;

public class ConfigDungeonStarRewardData : ConfigBase
{
	public int id;
	public int star;
	public string reward;
	public List<ItemData> GetRewardList()
	{
		List<ItemData> temlist = new List<ItemData>();
		JSonReader reader = new JSonReader();
		IJSonObject obj = reader.ReadAsJSonObject(reward);
		for (int j = 0; j < obj.Count; j++) {
			ItemData temp = new ItemData();
			temp.id = obj[j]["base_id"].Int32Value;
			temp.num= obj[j]["num"].Int32Value;
			temlist.Add(temp);
		}
		return temlist;
	}

}
