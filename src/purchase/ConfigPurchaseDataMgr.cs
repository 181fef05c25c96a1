/*
 * Loads the purchase table into a dictionary keyed by id on first use and answers shop queries
 * over it. Every list query goes through FindAll, which keeps only rows that are Valid and on the
 * current platform, then sorts them by sort_index, largest first. The shop type splits rows by
 * main_type, where 0 means the quick shop. Get looks up by id without those filters.
 */
using System.Collections.Generic;

public static class ConfigPurchaseDataMgr
{
    public enum PurchaseType
    {
        Diamond = 1,
        Gold,
        BoxTreasure,    //宝箱
        Gift,           //礼包
        Tili,
    }

    public enum PurchaseMainType
    {
        Main_Prop = 1,      //道具页
        Main_Resource,      //资源页
    }

    //Shop：ShopWindow 快捷商店（main_type 为 0 的商品）；Purchase：PurchaseWindow 商城
    public enum ShopType
    {
        Shop,
        Purchase,
    }

    private static Dictionary<int, ConfigPurchaseData> _purchaseDataDict = null;

    //当前购买的商品
    public static ConfigPurchaseData CurPurchaseData { get; set; }

    public static void Add(ConfigPurchaseData data)
    {
        if (_purchaseDataDict == null)
        {
            _purchaseDataDict = new Dictionary<int, ConfigPurchaseData>();
        }
        // A later row with the same id replaces the earlier one.
        _purchaseDataDict[data.id] = data;
    }

    public static ConfigPurchaseData Get(int id)
    {
        if (_purchaseDataDict == null)
        {
            Load();
        }
        ConfigPurchaseData data;
        // An unknown id gives null.
        _purchaseDataDict.TryGetValue(id, out data);
        return data;
    }

    //SDK 商品 id 转为商品表 id，找不到返回 0
    public static int GetIdByProductId(string productId)
    {
        List<ConfigPurchaseData> list = FindAll(d => d.app_product_id == productId);
        // Takes the first match after sorting, so the highest sort_index wins among rows that
        // share a product id.
        return list.Count > 0 ? list[0].id : 0;
    }

    //本平台有效的某类商品，sort_index 大的在前
    public static List<ConfigPurchaseData> GetPurchaseDataByType(PurchaseType type, ShopType shopType)
    {
        // Shop takes rows with main_type 0 and Purchase takes all others; for example, a Gift row
        // with main_type 2 appears only for Purchase.
        return FindAll(d => d.type == (int)type && (d.main_type == 0) == (shopType == ShopType.Shop));
    }

    public static List<ConfigPurchaseData> GetPurchaseDataByMainType(PurchaseMainType mainType, PurchaseType type, ShopType shopType)
    {
        // Only useful for Purchase: with Shop every row has main_type 0, which no PurchaseMainType
        // value equals, so the result is empty.
        return GetPurchaseDataByType(type, shopType).FindAll(d => d.main_type == (int)mainType);
    }

    //游戏内用钻石购买单个道具的商品
    public static ConfigPurchaseData GetInGameShopItemData(int itemId)
    {
        List<ConfigPurchaseData> list = FindAll(d => d.price_type == 2 && d.GetGiftItems() != null && d.GetFirstItemId() == itemId);
        return list.Count > 0 ? list[0] : null;
    }

    private static List<ConfigPurchaseData> FindAll(System.Predicate<ConfigPurchaseData> match)
    {
        if (_purchaseDataDict == null)
        {
            Load();
        }
        List<ConfigPurchaseData> result = new List<ConfigPurchaseData>();
        foreach (ConfigPurchaseData data in _purchaseDataDict.Values)
        {
            if (data.Valid() && data.platform == GameDef.PlatformId && match(data))
            {
                result.Add(data);
            }
        }
        // b minus a puts the larger sort_index first.
        result.Sort((a, b) => b.sort_index - a.sort_index);
        return result;
    }

    public static void Load()
    {
        if (_purchaseDataDict == null)
        {
            _purchaseDataDict = new Dictionary<int, ConfigPurchaseData>();
            ConfigPurchaseData[] datas = ConfigManager.Instance.GetAllConfig<ConfigPurchaseData>();
            if (datas != null && datas.Length > 0)
            {
                for (int i = 0; i < datas.Length; ++i)
                {
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("商品表为null。");
            }
        }
    }
}
