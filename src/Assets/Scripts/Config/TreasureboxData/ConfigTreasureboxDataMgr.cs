/*
 * Draws settlement boxes. GetFinalBoxList keeps every row whose condition is at most the given
 * value, puts them in weighted-random order and stores that list. GetDataByIndex then peeks at its
 * head and RemoveData takes a box out, so repeated peek-and-remove pairs hand out boxes in drawn
 * order.
 */
using System.Collections.Generic;

public static class ConfigTreasureboxDataMgr
{
    private static Dictionary<int, ConfigTreasureboxData> _treasureboxDataDict = null;
    //本次结算抽出的宝箱，按抽取顺序
    private static List<ConfigTreasureboxData> _finalBoxList = new List<ConfigTreasureboxData>();

    public static void Add(ConfigTreasureboxData data)
    {
        if (_treasureboxDataDict == null)
        {
            _treasureboxDataDict = new Dictionary<int, ConfigTreasureboxData>();
        }
        _treasureboxDataDict[data.id] = data;
    }

    public static List<ConfigTreasureboxData> GetFinalBoxList(int value)
    {
        if (_treasureboxDataDict == null)
        {
            Load();
        }
        List<ConfigTreasureboxData> list = new List<ConfigTreasureboxData>();
        foreach (ConfigTreasureboxData data in _treasureboxDataDict.Values)
        {
            // Value 3 keeps rows with condition 0 through 3 and drops a row with condition 4.
            if (data.condition <= value)
            {
                list.Add(data);
            }
        }
        // The returned list is the same object that the peek and remove calls use, so a caller's
        // changes affect later draws.
        _finalBoxList = WeightedOrder.Sort(list, d => d.weight);
        return _finalBoxList;
    }

    //按顺序取下一个宝箱
    public static ConfigTreasureboxData GetDataByIndex()
    {
        // Null once every box has been removed or when nothing qualified.
        return _finalBoxList.Count > 0 ? _finalBoxList[0] : null;
    }

    public static void RemoveData(ConfigTreasureboxData data)
    {
        _finalBoxList.Remove(data);
    }

    public static void Load()
    {
        if (_treasureboxDataDict == null)
        {
            _treasureboxDataDict = new Dictionary<int, ConfigTreasureboxData>();
            ConfigTreasureboxData[] datas = ConfigManager.Instance.GetAllConfig<ConfigTreasureboxData>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("结算宝箱表为null。");
            }
        }
    }
}
