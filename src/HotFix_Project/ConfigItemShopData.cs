/*
 * Shop entry records are held here along with a static manager that caches them by id and loads
 * them lazily from ConfigManager. The record's item field is a JSON string that the reward helpers
 * parse afresh on every call, and end_time is a JSON array that becomes a timestamp. The manager
 * filters the cache by type, type_mode and the valid flag. GetFlyAwayItemsList joins types 1 and 2
 * and then drops entries by type_mode for the given mode. GetInGameShopItemData searches type 2
 * entries by the item id read from the JSON.
 */
using System.Collections.Generic;
using CodeTitans.JSon;

public class ConfigItemShopData : ConfigBase
{
	//物品商店
    public int id;                  //物品商店表888表
    public int type;                //ConfigConst中的宏
    public int bless;               //宝箱掉落表ID，带0格式化为10位的字符串（为0表示没有额外掉落）
    public int type_inf;            //StarterType of Pack  Extra Currency
                                    //150001为大额金币
                                    //150002为钻石
    public int type_mode;           //代表组合礼包的扩展字段
    public int price_type;          //1为充值币
    public int price;               //显示的价格
    public string price_icon;       //RMB品框所示的金额
    public string desc;             //礼包类型、合礼礼包以及单买货币类礼包的描述
    public string name;             //礼包名称(图标)
    public string item;             //礼包内容，支付成功后发放整个内容
    public string icon;             //大图标资源
    public string hot_icon;         //火爆图标资源
    public string begin_time;       //开始出现时间
    public string end_time;         //截止出现时间
    public string caption;          //金额
    public int sort_index;          //排序id，值越大越靠前
    public int can_buy;             //可以购买次数（暂未实现）
    public int use_flag;            //是否启用
    public int valid;               //是否有效

    /// <summary>
    /// 是否有效
    /// </summary>
    public bool Valid()
    {
        // Only the exact value 1 counts as valid; 0 or any other number does not.
        return valid == 1;
    }

    public string GetRewardByBaseID()
    {
        // The item string is parsed again on every call and no parsed result is kept.
        IJSonObject obj = new JSonReader().ReadAsJSonObject(item);
        if (obj.Contains("base_id"))
        {
            // The value comes back as text, or as an empty string when base_id is absent.
            return obj["base_id"].StringValue;
        }
        return string.Empty;
    }

    public int GetItemId()
    {
        IJSonObject obj = new JSonReader().ReadAsJSonObject(item);
        if (obj.Contains("base_id"))
        {
            int baseId = 0;
            // Because base_id is parsed from text, a non-numeric value gives 0, the same as a
            // missing key.
            if(int.TryParse(obj["base_id"].StringValue, out baseId))
            {
                return baseId;
            }
        }
        return 0;
    }

    public int GetItemNum()
    {
        IJSonObject obj = new JSonReader().ReadAsJSonObject(item);
        if (obj.Contains("num"))
        {
            // A missing num key is read as a quantity of 1.
            return obj["num"].Int32Value;
        }
        return 1;
    }

    public bool IsCharacterLibao(int baseId)
    {
        IJSonObject obj = new JSonReader().ReadAsJSonObject(item);
        // Expects an "item" array of objects that each carry base_id, and returns true on the
        // first element whose base_id equals the argument.
        if (obj.Contains("item"))
        {
            IJSonObject tmp = obj["item"];
            for (int i = 0; i < tmp.Count; i++)
            {
                if (tmp[i]["base_id"].Int32Value == baseId)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 获得结束时间
    /// </summary>
    /// <returns></returns>
    public int GetEndTimestamp()
    {
        // end_time must be a JSON array of six integers in the order year, month, day, hour,
        // minute, second; a null or empty string gives 0.
        if (!string.IsNullOrEmpty(end_time))
        {
            IJSonObject obj = new JSonReader().ReadAsJSonObject(end_time);
            int year = obj[0].Int32Value;
            int month = obj[1].Int32Value;
            int day = obj[2].Int32Value;
            int hour = obj[3].Int32Value;
            int minute = obj[4].Int32Value;
            int second = obj[5].Int32Value;
            return Utils.TimestampInSecond(year, month, day, hour, minute, second);
        }
        return 0;
    }

    public void Init()
    {
        //nothing
    }
}

public static class ConfigItemShopDataMgr
{
    private static Dictionary<int, ConfigItemShopData> _itemShopDataDict;
    private static ConfigItemShopData curShopItemData;
    public static ConfigItemShopData CurShopItemData
    {
        get { return curShopItemData; }
        set { curShopItemData = value; }
    }

    public static void Add(ConfigItemShopData data)
    {
        if (_itemShopDataDict == null)
        {
            _itemShopDataDict = new Dictionary<int, ConfigItemShopData>();
        }
        // The same last-wins rule applies to repeated ids.
        if (_itemShopDataDict.ContainsKey(data.id))
        {
            _itemShopDataDict[data.id] = data;
        }
        else
        {
            _itemShopDataDict.Add(data.id, data);
        }

    }

    public static ConfigItemShopData Get(int id)
    {
        if (_itemShopDataDict == null)
        {
            Load();
        }

        if (_itemShopDataDict.ContainsKey(id))
        {
            return _itemShopDataDict[id];
        }
        return null;
    }

    public static List<ConfigItemShopData> GetShopDataByType(int type)
    {
        if (_itemShopDataDict == null)
        {
            Load();
        }
        List<ConfigItemShopData> result = new List<ConfigItemShopData>();
        foreach (KeyValuePair<int, ConfigItemShopData> pair in _itemShopDataDict)
        {
            // Entries whose valid flag is not 1 are left out.
            if (pair.Value.type == type && pair.Value.Valid())
            {
                result.Add(pair.Value);
            }
        }
        return result;
    }

    public static List<ConfigItemShopData> GetShopDataByTypeMode(int type, int typemode)
    {
        if (_itemShopDataDict == null)
        {
            Load();
        }
        // The values are copied into a list before filtering, and unlike GetShopDataByType no
        // Valid() check is made.
        List<ConfigItemShopData> temp = new List<ConfigItemShopData>(_itemShopDataDict.Values);//临时列表
        List<ConfigItemShopData> result = new List<ConfigItemShopData>();
        for (int i = 0; i < temp.Count; i++)
        {
            if (temp[i].type == type && temp[i].type_mode == typemode)
            {
                result.Add(temp[i]);
            }
        }
        return result;
    }

    //根据游戏模式获取弹飞中可购买的物品清单
    public static List<ConfigItemShopData> GetFlyAwayItemsList(IKupaoMode.Types modeType)
    {
        // The result starts with all valid type 1 entries, followed by the valid type 2 entries.
        List<ConfigItemShopData> result = GetShopDataByType(1);//type=1的道具可以在无尽和任务模式下使用
        result.AddRange(GetShopDataByType(2));
       
        switch (modeType)
        {
            case IKupaoMode.Types.Task:
                // The list is walked backwards so that a removal does not shift entries that have
                // not been checked yet. For entries with type_mode 0, 1 and 2, Task mode keeps 1
                // and 2 while Infinite mode keeps 0 and 2.
                for(int i = result.Count-1; i > -1; i--)
                {
                    if(result[i].type_mode == 0)
                    {
                        result.Remove(result[i]);
                    }
                }
                return result;
            case IKupaoMode.Types.Infinite:
                for (int i = result.Count - 1; i > -1; i--)
                {
                    if (result[i].type_mode == 1)
                    {
                        result.Remove(result[i]);
                    }
                }
                return result;
            default:
                // Any other mode gets null rather than an empty list, so callers must check for
                // null.
                return null;
        }
    }

    public static ConfigItemShopData GetInGameShopItemData(int itemId)
    {
        List<ConfigItemShopData> itemShopDataList = GetShopDataByType(2);

        for(int i = 0; i < itemShopDataList.Count; i++)
        {
            // GetItemId parses JSON for each candidate; the first type 2 entry with a matching id
            // wins, and null is returned if none match.
            if(itemShopDataList[i].GetItemId() == itemId)
            {
                return itemShopDataList[i];
            }
        }
        return null;
    }

    public static void Load()
    {
        if (_itemShopDataDict == null)
        {
            ConfigItemShopData[] item_shop_datas = ConfigManager.Instance.GetAllConfig<ConfigItemShopData>();
            if (item_shop_datas != null && item_shop_datas.Length > 0)
            {
                for (int i = 0; i < item_shop_datas.Length; i++)
                {
                    // Init runs on each record before it is cached, and its body is empty.
                    item_shop_datas[i].Init();
                    Add(item_shop_datas[i]);
                }
            }
            else
            {
                Logger.Debug("物品商店配置表数据为null！");
            }
        }
    }

}
