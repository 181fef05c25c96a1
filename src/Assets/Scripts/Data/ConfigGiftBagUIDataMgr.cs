/*
 * Indexes gift-bag UI config rows by id in a lazily loaded static dictionary and answers queries
 * over them: lookup by id or purchase id, the ordered gift list for a main-window slot, and
 * whether a gift may be offered or claimed. CheckOpenContent is the gate. It combines the purchase
 * config's quota rules, the player's purchase records in GameData, the clock and item ownership,
 * and returns false on the first rule that blocks. GetGiftsByMainWindowGifts filters rows through
 * CheckOpenContent and the current platform before sorting them.
 */
using System;
using System.Collections.Generic;

public class ConfigGiftBagUIDataMgr
{
    static Dictionary<int, ConfigGiftBagUIData> _giftBagUIData = null;

    /// <summary>
    /// Duplicate ids overwrite. An Add made before Load makes Load skip ConfigManager entirely.
    /// </summary>
    public static void Add(ConfigGiftBagUIData data)
    {
        if (_giftBagUIData == null)
        {
            _giftBagUIData = new Dictionary<int, ConfigGiftBagUIData>();
        }
        if (_giftBagUIData.ContainsKey(data.id))
        {
            _giftBagUIData[data.id] = data;
        }
        else
        {
            _giftBagUIData.Add(data.id, data);
        }
    }

    public static ConfigGiftBagUIData Get(int id)
    {
        if (_giftBagUIData == null)
            Load();
        if (_giftBagUIData.ContainsKey(id))
        {
            return _giftBagUIData[id];
        }
        return null;
    }

    public static ConfigGiftBagUIData GetByPurchaseId(int purchaseId)
    {
        if (_giftBagUIData == null)
            Load();

        // Linear scan over a copy of the values. If several rows share a purchase_id, which one is
        // returned follows dictionary enumeration order.
        List<ConfigGiftBagUIData> giftList = new List<ConfigGiftBagUIData>(_giftBagUIData.Values);
        for (int i=0;i<giftList.Count;i++)
        {
            if (giftList[i].purchase_id == purchaseId)
                return giftList[i];
        }

        return null;
    }

	public static List<int> GetGiftsByMainWindowGifts(int type)
	{
		if (_giftBagUIData == null)
			Load();
		List<int> results = new List<int> ();
		List<ConfigGiftBagUIData> giftList = new List<ConfigGiftBagUIData>(_giftBagUIData.Values);
		List<ConfigGiftBagUIData> tmpResult = new List<ConfigGiftBagUIData> ();
		for (int i=0;i<giftList.Count;i++)
		{
			if (giftList[i].mainwindow_show == type && ConfigGiftBagUIDataMgr.CheckOpenContent(giftList[i].id) 
				&& GameDef.PlatformId == giftList[i].platformId)
			{
				tmpResult.Add(giftList[i]);
			}
		}
		// Sorts ascending by mainwindow_show_order, e.g. rows with orders 3, 1 and 2 come out as
		// the order-1, order-2, order-3 rows. List.Sort is unstable, so rows with equal orders may
		// come out in any order.
		tmpResult.Sort(delegate(ConfigGiftBagUIData left, ConfigGiftBagUIData right) {
			return left.mainwindow_show_order - right.mainwindow_show_order;
		});
		for (int i=0;i<tmpResult.Count;i++)
		{
			results.Add(tmpResult[i].id);
		}
		return results;
	}

    public static bool CheckOpenContent(int bundleId)
    {
        bool ret = true;

        ConfigGiftBagUIData uiData = ConfigGiftBagUIDataMgr.Get(bundleId);
        ConfigPurchaseData purchaseData = ConfigPurchaseDataMgr.Get(uiData.purchase_id);

        Logger.Debug("uiData.cost_type == " + uiData.cost_type);
        // Without a purchase config, the gift stays open only when cost_type is non-zero, which
        // sends it to the non-purchase branch further down.
        if (purchaseData == null && uiData.cost_type == 0)
        {
            Logger.Debug("没有该计费点!");
            return false;
        }
		string bundleIdDef = string.Format ("{0}", bundleId);
        GiftBagData data = GameData.GetGiftBagDataById(bundleIdDef);
        // Quota 1 blocks as soon as the gift-bag record shows any purchase. The same rule is
        // checked again below against the purchase record.
        if (data != null && data.buy_num >= 1 && purchaseData != null && purchaseData.quota == 1)
        {
            Logger.Debug("已购买过限购类型为1的该礼包! " + bundleIdDef);
            return false;
        }

        int item_id = 0;
        if (purchaseData != null)
        {
            PurchaseData boughtData = GameData.GetPurchaseDataById(purchaseData.id);

            if (boughtData != null && purchaseData.quota == 2)//每天限购n个
            {
                
                // Both timestamps are treated as seconds since the epoch and turned into local
                // dates. The daily count blocks only when the last purchase fell on today's
                // calendar date, e.g. a purchase at 23:50 yesterday no longer blocks today.
                DateTime dt = (Utils.UnixEpoch + TimeSpan.FromMilliseconds(boughtData.buy_timestamp * 1000)).ToLocalTime();
                DateTime dtNow = (Utils.UnixEpoch + TimeSpan.FromMilliseconds(Singleton<Clock>.Instance.seconds * 1000)).ToLocalTime();
                if (dt.Day == dtNow.Day && dt.Month == dtNow.Month && dt.Year == dtNow.Year && boughtData.buy_num >= purchaseData.quota_num)
                {
                    Logger.Debug("限购类型为2的礼包已超过购买次数! " + bundleIdDef);
                    return false;
                }
            }
            else if (boughtData != null && purchaseData.quota == 1 && boughtData.buy_num >= 1)
            {
                Logger.Debug("已购买过限购类型为1的该礼包! " + bundleIdDef);
                return false;
            }
            
            //检查道具数量
            string itemId = purchaseData.GetItemIdToString();
            // Only normal_gift purchases check their first item, and item 11 is refused once
            // tili_infinite is positive. Other kinds just log and continue.
            if (itemId == "normal_gift")
            {
               item_id = purchaseData.GetFirstItemId();
               if (item_id == 11)
               {
                    if (GameData.globalData.tili_infinite > 0)
                    {
                        Logger.Debug("已购买过无限体力!");
                        return false;
                    }
                }
            }
            else
            {
                //条件不符
                Logger.Debug("{0} 不是normal_gift", bundleId);
            }

            //检查是否拥有道具
            bool isAllOwn = true;
            // For content_type 1, the gift is closed only when every listed item has a player
            // level above 0. Other content types never count as owned.
            if (uiData.content_type == 1)
            {
                for (int i = 0; i < uiData.item.Length; i++)
                {
                    item_id = uiData.item[i];
                    if (GameData.GetPlayerLevel(item_id) <= 0)
                    {
                        isAllOwn = false;
                    }
                }

            }
            else
            {
                isAllOwn = false;
            }


            if (!isAllOwn)
            {
                if (uiData.content_type == 1 || uiData.content_type == 2)
                {
                    ret = true;
                }
                else
                {
                    ret = true;
                }

            }
            else
            {
                Logger.Debug("isAllOwn is true!" + uiData.purchase_id);
                return false;
            }
        }
        else
        {
            // This branch handles gifts with no purchase config (cost_type non-zero) and applies
            // the same ownership rule.
            bool isOwn = true;
            if (uiData.content_type == 1)
            {
                for (int i = 0; i < uiData.item.Length; i++)
                {
                    item_id = uiData.item[i];
                    if (GameData.GetPlayerLevel(item_id) <= 0)
                    {
                        isOwn = false;
                    }
                }

            }
            else
            {
                isOwn = false;
            }
            if (!isOwn)
            {
                if (uiData.content_type == 1 || uiData.content_type == 2)
                {
                    ret = true;
                }
            }
            else
            {
                Logger.Debug("isOwn is true!");
                return false;
            }
        }
        return ret;
    }

    //是否能够领取礼品
    public static bool CanGetGift(int giftBagId)
    {
        if (_giftBagUIData == null)
            Load();
        ConfigGiftBagUIData uiData = ConfigGiftBagUIDataMgr.Get(giftBagId);
        bool ret = false;
        // Returns true when something is still missing. For the gift id checked here, that holds
        // only while tili_infinite is 0. Otherwise it holds when any listed item has player level
        // 0 or below, or always when the list is empty. The loop stops at the first missing item.
        if (giftBagId == 10004) //无限体力
        {
            ret = GameData.globalData.tili_infinite == 0 ? true : false;

        }
        else if (uiData.item.Length > 0)
        {
            for (int i = 0; i < uiData.item.Length; i++)
            {
                if (GameData.GetPlayerLevel(uiData.item[i]) <= 0)
                {
                    ret = true;
                    break;
                }
            }
        }
        else
        {
            ret = true;
        }

        return ret;
    }

    public static void Load()
    {
        if (_giftBagUIData == null)
        {
            // Rows come from ConfigManager. An empty result only logs and leaves the dictionary
            // null, so the next query tries to load again.
            ConfigGiftBagUIData[] cfts = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigGiftBagUIData>();
            if (cfts != null && cfts.Length > 0)
            {
                for (int i = 0; i < cfts.Length; i++)
                {
                    Add(cfts[i]);
                }
            }
            else
            {
                Logger.Debug("ConfigGiftBagUIData为null。");
            }
        }
    }
}
