/*
 * Builds a static table of which Infinite-mode items start switched on. Keys are item ids from
 * ConfigItemShopDataMgr, and values come from each entry's use_flag, the player's item count and a
 * fixed three-entry check list.
 */
using System.Collections.Generic;
public class ItemShopDataMgr
{
    public static Dictionary<int,bool>InfiniteStartUsingItemDict;
    public static void InitInfiniteStartUsingItemDict()
    {
        // A second call clears and refills the same dictionary. Dictionary.Add throws when two
        // entries share an item id.
        if (null == InfiniteStartUsingItemDict)
        {
            InfiniteStartUsingItemDict = new Dictionary<int, bool>();
        }
        else
        {
            InfiniteStartUsingItemDict.Clear();
        }
        var datas = ConfigItemShopDataMgr.GetFlyAwayItemsList(IKupaoMode.Types.Infinite);
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i]!=null)
            {
                // The value is false when use_flag <= 0 or no item is held. Otherwise it reads
                // GetItemCheck()[use_flag - 1]: use_flag 2 with 4 held reads element 1, which is
                // 1, so the value is true.
                InfiniteStartUsingItemDict.Add(datas[i].GetItemId(), datas[i].use_flag <= 0 ? false : GameData.GetItemNum(datas[i].GetItemId()) > 0 ? GetItemCheck()[datas[i].use_flag - 1] != 0 : false);
            }
        }
    }
    private static List<int> GetItemCheck()
    {
        List<int> values = new List<int>();
        // popularity is 3, so the default branch returns 1, 1, 1.
        int popularity = 3;
        switch (popularity)
        {
            case 0:
                values.Add(0);
                values.Add(0);
                values.Add(0);
                break;
            case 1:
                values.Add(0);
                values.Add(0);
                values.Add(1);
                break;
            case 2:
                values.Add(1);
                values.Add(0);
                values.Add(0);
                break;
            default:
                values.Add(1);
                values.Add(1);
                values.Add(1);
                break;
        }
        return values;
    }
}
