/*
 * Builds per-location lists of default gift bag entries, either from a compact control string
 * (ClassifySystemConfig) or from the ConfigGiftDefaultData table filtered by platform
 * (ClassifyDefaultGiftBagData), and serves lookups over them. The table is cached in a private
 * dictionary that Load fills lazily from ConfigManager, and the table readers call Load first when
 * it is not yet loaded. Both classify methods clear the lists they fill, reset giftDefaultLocalId
 * to 1 and hand out consecutive Ids, so an entry's Id is only unique within one classification
 * run. Button and price styles are read from pattern while entries are built, so pattern must be
 * set beforehand. GetData then picks the highest-priority entry that GiftBagWindow allows to open.
 */
using System;
using System.Collections.Generic;

public class ConfigGiftDefaultDataMgr {
    /// <summary>
    /// Each list holds the default entries for one display location. They are static and shared by
    /// every caller, and the classify methods rebuild them.
    /// </summary>
    public static List<GiftBagWindow.GiftDefaultData> CityWindowDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> HeroCardWindowDDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> CounsellorWindowDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> ResultWindowDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> LevelWindowDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> MapWindowDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> RankWindowDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> DiamondSceneDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> GoldSceneDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> TiliSceneDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> LevelFailDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> KupaoShopDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> LevelPassDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> PurchaseDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> LevelInsideDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> StrengthenDefaultGiftDatas = new List<GiftBagWindow.GiftDefaultData>();
    public static List<GiftBagWindow.GiftDefaultData> giftDatas = new List<GiftBagWindow.GiftDefaultData>();
    /// <summary>
    /// Next local Id to hand out. It is reset to 1 at the start of each classify run and
    /// incremented once per built entry, including entries that ClassifyDefaultGiftBagData builds
    /// but does not store.
    /// </summary>
    public static int giftDefaultLocalId = 1;
    public static bool ClasssifyForServer = false;

    /// <summary>
    /// Style value that both style getters return. An 'A' token in ClassifySystemConfig sets it,
    /// and InitConfig resets it to 0.
    /// </summary>
    public static int pattern = 0;
    public static int player_change_flag = 0;
    /// <summary>
    /// These per-slot arrays are sized 25 to match Length, which InitConfig uses as its loop bound.
    /// </summary>
    public static int[] gift_fuzzy_flags = new int[25];
    public static int[] gift_btn_flags = new int[25];
    public static int[] gift_sdk_logics = new int[25];
    public static int[] gift_btn_location = new int[25];
    public static int[] gift_finger_flags = new int[25];
    public static int auto_choose_prop = 0;
    public static int friendshop_control = 0;
    public static bool NewClasssifyForServer = false;

    public const int Length = 25;
    public static int sdk_logic = 0;

    /// <summary>
    /// Resets the five per-slot arrays, pattern, player_change_flag and sdk_logic to 0. The
    /// location lists, the cached table and the other fields keep their values.
    /// </summary>
    public static void InitConfig()
    {
        for (var i = 0; i < Length; ++i)
        {
            gift_fuzzy_flags[i] = 0;
            gift_btn_flags[i] = 0;
            gift_sdk_logics[i] = 0;
            gift_btn_location[i] = 0;
            gift_finger_flags[i] = 0;
        }

        pattern = 0;
        player_change_flag = 0;
        sdk_logic = 0;
    }

    /// <summary>
    /// Parses a '#'-separated control string into default entries. The first character of each
    /// token picks its kind: 'A' followed by a number sets pattern, and 'B' followed by two or
    /// three digits encodes an action and a type, where the last digit is the type and the digits
    /// before it are the action. Type 0 adds nothing, so the default string only sets pattern to 0
    /// and leaves every list empty. Tokens are handled left to right, so an 'A' token only affects
    /// the styles of 'B' tokens that come after it.
    /// </summary>
    public static void ClassifySystemConfig(string msg="A0#B10#B20#B30")
    {
        if (_giftDefaultData == null)
        {
            Load();
        }
        CityWindowDefaultGiftDatas.Clear();
        HeroCardWindowDDefaultGiftDatas.Clear();
        CounsellorWindowDefaultGiftDatas.Clear();
        ResultWindowDefaultGiftDatas.Clear();
        LevelWindowDefaultGiftDatas.Clear();
        MapWindowDefaultGiftDatas.Clear();
        RankWindowDefaultGiftDatas.Clear();
        DiamondSceneDefaultGiftDatas.Clear();
        GoldSceneDefaultGiftDatas.Clear();
        TiliSceneDefaultGiftDatas.Clear();
        LevelFailDefaultGiftDatas.Clear();
        KupaoShopDefaultGiftDatas.Clear();
        LevelPassDefaultGiftDatas.Clear();
        PurchaseDefaultGiftDatas.Clear();
        LevelInsideDefaultGiftDatas.Clear();
        StrengthenDefaultGiftDatas.Clear();
        giftDefaultLocalId = 1;
        // For "A1#B12", pattern becomes 1. Action 1 with type 2 then adds 60006 to the city list
        // at priority 130, followed by 60009 and 60007 at priority 120, with Ids 1, 2 and 3.
        var strList = msg.Split('#');
        for (var i = 0; i < strList.Length; i++)
        {
            var firstChar = strList[i].Substring(0, 1);
            var lastChar = strList[i].Substring(1, strList[i].Length - 1);
            Logger.Debug("firstChar " + firstChar);
            switch (firstChar)
            {
                case "A":
                    pattern = int.Parse(lastChar);
                    break;
                case "B":
                    var action = 0;
                    var type = 0;
                    // A 'B' payload of any length other than 2 or 3 leaves action and type at 0,
                    // so nothing is added for it.
                    if (lastChar.Length == 2)
                    {
                        action = int.Parse(lastChar.Substring(0, 1));
                        type = int.Parse(lastChar.Substring(1, 1));
                    }
                    else if (lastChar.Length == 3)
                    {
                        // Three digits give a two-digit action. Only actions 1 to 3 are handled
                        // below, so "B121" reaches the default branch and only logs.
                        action = int.Parse(lastChar.Substring(0, 2));
                        type = int.Parse(lastChar.Substring(2, 1));
                    }
                    // Type is a 1-based index into the action's idList. The chosen bundle gets
                    // priority 130, and every other bundle in the list is added after it at 120,
                    // so the chosen one sorts first in GetData.
                    if (type != 0)
                    {
                        var data = new GiftBagWindow.GiftDefaultData();
                        data.Id = giftDefaultLocalId;
                        data.LocationId = action;
                        data.Open_lv = 1001002;
                        data.Valid = 1;
                        ConfigGiftBagUIData gbData = null;
                        int[] idList = null;


                        // Action picks both the bundle list and the target list: 1 fills the city
                        // list, 2 the level-fail list and 3 the level-inside list. Action 3 has
                        // only two bundles, so its type must be 1 or 2.
                        switch (action)
                        {
                            case 1:
                                idList = new int[] { 60009, 60006, 60007 };
                                data.BundleId = idList[type - 1];//礼包id
                                gbData = ConfigGiftBagUIDataMgr.Get(idList[type - 1]);//获取对应礼包UI配置
                                data.ButtonStyle = GetBtnFlagByPurchaseId(gbData.purchase_id);//通过接入id获取对应礼包按钮样式
                                data.PriceStyle = GetFuzzyFlagByPurchaseId(gbData.purchase_id);//通过接入id获取对应礼包按钮价格样式
                                data.Priority = 130;
                                data.PopupFreq = 3;
                                CityWindowDefaultGiftDatas.Add(data);
                                giftDefaultLocalId++;

                                //其他的默认礼包
                                for (int j = 0; j < idList.Length; j++)
                                {
                                    // Skipping index type - 1 keeps the chosen bundle from being
                                    // added a second time.
                                    if (type - 1 != j)
                                    {
                                        var datas = new GiftBagWindow.GiftDefaultData();
                                        datas.Id = giftDefaultLocalId;
                                        datas.LocationId = action;
                                        datas.BundleId = idList[j];
                                        datas.Open_lv = 1001002;
                                        datas.PopupFreq = 3;
                                        datas.Valid = 1;
                                        datas.Priority = 120;

                                        ConfigGiftBagUIData gbDatas = ConfigGiftBagUIDataMgr.Get(idList[j]);
                                        datas.ButtonStyle = GetBtnFlagByPurchaseId(gbDatas.purchase_id);
                                        datas.PriceStyle = GetFuzzyFlagByPurchaseId(gbDatas.purchase_id);
                                        CityWindowDefaultGiftDatas.Add(datas);
                                        giftDefaultLocalId++;
                                    }
                                }
                                
                                break;
                            case 2:
                                idList = new int[] { 60007, 60004, 60001 };
                                data.BundleId = idList[type - 1];//礼包id
                                gbData = ConfigGiftBagUIDataMgr.Get(idList[type - 1]);//获取对应礼包UI配置
                                data.ButtonStyle = GetBtnFlagByPurchaseId(gbData.purchase_id);//通过接入id获取对应礼包按钮样式
                                data.PriceStyle = GetFuzzyFlagByPurchaseId(gbData.purchase_id);//通过接入id获取对应礼包按钮价格样式
                                data.Priority = 130;
                                data.PopupFreq = 3;
                                LevelFailDefaultGiftDatas.Add(data);
                                giftDefaultLocalId++;

                                //其他的默认礼包
                                for (int j = 0; j < idList.Length; j++)
                                {
                                    if (type - 1 != j)
                                    {
                                        var datas = new GiftBagWindow.GiftDefaultData();
                                        datas.Id = giftDefaultLocalId;
                                        datas.LocationId = action;
                                        datas.BundleId = idList[j];
                                        datas.Open_lv = 1001002;
                                        datas.PopupFreq = 3;
                                        datas.Valid = 1;
                                        datas.Priority = 120;

                                        ConfigGiftBagUIData gbDatas = ConfigGiftBagUIDataMgr.Get(idList[j]);
                                        datas.ButtonStyle = GetBtnFlagByPurchaseId(gbDatas.purchase_id);
                                        datas.PriceStyle = GetFuzzyFlagByPurchaseId(gbDatas.purchase_id);
                                        LevelFailDefaultGiftDatas.Add(datas);
                                        giftDefaultLocalId++;
                                    }
                                }
                                
                                break;
                            case 3:
                                idList = new int[] { 60006, 60009};
                                data.BundleId = idList[type - 1];//礼包id
                                gbData = ConfigGiftBagUIDataMgr.Get(idList[type - 1]);//获取对应礼包UI配置
                                data.ButtonStyle = GetBtnFlagByPurchaseId(gbData.purchase_id);//通过接入id获取对应礼包按钮样式
                                data.PriceStyle = GetFuzzyFlagByPurchaseId(gbData.purchase_id);//通过接入id获取对应礼包按钮价格样式
                                data.Priority = 130;
                                data.PopupFreq = 3;
                                LevelInsideDefaultGiftDatas.Add(data);
                                giftDefaultLocalId++;

                                //其他的默认礼包
                                for (int j = 0; j < idList.Length; j++)
                                {
                                    if (type - 1 != j)
                                    {
                                        var datas = new GiftBagWindow.GiftDefaultData();
                                        datas.Id = giftDefaultLocalId;
                                        datas.LocationId = action;
                                        datas.BundleId = idList[j];
                                        datas.Open_lv = 1001002;
                                        datas.PopupFreq = 3;
                                        datas.Valid = 1;
                                        datas.Priority = 120;

                                        ConfigGiftBagUIData gbDatas = ConfigGiftBagUIDataMgr.Get(idList[j]);
                                        datas.ButtonStyle = GetBtnFlagByPurchaseId(gbDatas.purchase_id);
                                        datas.PriceStyle = GetFuzzyFlagByPurchaseId(gbDatas.purchase_id);
                                        LevelInsideDefaultGiftDatas.Add(datas);
                                        giftDefaultLocalId++;
                                    }
                                }
                                
                                break;
                            default:
                                {
                                    Logger.Error("位置控制解析异常 " + action);
                                }
                                break;
                        }
                    }
                    break;
                default:
                    Logger.Error("类型" + firstChar + "解析异常");
                    break;
            }
        }

    }
    public static bool IsVaild()
    {
        return true;
    }
    //控制礼包样式
    public static int GetFuzzyFlagByPurchaseId(int purchaseId)
    {
        // The purchase id is not read. The price style is whatever pattern holds when the entry is
        // built.
        return pattern;
    }
    public static int GetBtnFlagByPurchaseId(int purchaseId)
    {
        // Like the price style, the button style is pattern regardless of the purchase id.
        return pattern;
    }

    /// <summary>
    /// Table rows keyed by id. The dictionary stays null until Add first runs. It also stays null
    /// after Load when ConfigManager returns no rows, so later readers call Load again.
    /// </summary>
    static Dictionary<int, ConfigGiftDefaultData> _giftDefaultData;
    public static void Add(ConfigGiftDefaultData data)
    {
        if (_giftDefaultData == null)
        {
            _giftDefaultData = new Dictionary<int, ConfigGiftDefaultData>();
        }

        // A row whose id is already present replaces the earlier row, so the last row loaded wins.
        if (_giftDefaultData.ContainsKey(data.id))
        {
            _giftDefaultData[data.id] = data;
        }
        else
        {
            _giftDefaultData.Add(data.id, data);
        }
    }
    public static ConfigGiftDefaultData Get(int id)
    {
        if (_giftDefaultData == null)
        {
            Load();
        }
        // Returns null when no row has this id.
        if (_giftDefaultData.ContainsKey(id))
        {
            return _giftDefaultData[id];
        }
        return null;
    }

    //礼包 ConfigGiftDefaultData表
    public static GiftBagWindow.GiftDefaultData GetGiftDefaultData(GiftBagWindow.GiftBagType giftDefaultId)
    {
        if (_giftDefaultData == null)
        {
            Load();
        }
        // Scans for the row whose id equals the requested type's numeric value. The result is a
        // new entry for the User location with Id set to bundle_id instead of a local Id,
        // PopupFreq fixed at 3 and Open_lv taken from the first open_lv element. Returns null when
        // no row matches.
        foreach (var kv in _giftDefaultData)
        {
            if (kv.Value.id == (int)giftDefaultId)
            {
                var data = new GiftBagWindow.GiftDefaultData();
                data.Id = kv.Value.bundle_id;
                data.LocationId = (int)GiftBagWindow.GiftLocationType.User;
                data.PopupFreq = 3;
                data.LocationArgs = kv.Value.location_args;
                data.BundleId = kv.Value.bundle_id;
                data.Valid = 1;
                ConfigGiftBagUIData gbData = ConfigGiftBagUIDataMgr.Get(kv.Value.bundle_id);
                data.ButtonStyle = GetBtnFlagByPurchaseId(gbData.purchase_id);
                data.PriceStyle = GetFuzzyFlagByPurchaseId(gbData.purchase_id);
                data.Priority = kv.Value.priority;
                data.Open_lv = kv.Value.open_lv[0];
                return data;
            }
        }

        return null;
    }

    //礼包UIConfigGiftBagUIData表
    public static GiftBagWindow.GiftDefaultData GetGiftDefaultDataById(int bundle_id)
    {
        if (_giftDefaultData == null)
        {
            Load();
        }
        // Matches on bundle_id instead of id and sets Open_lv to 0. If several rows share a
        // bundle_id, the one returned depends on the dictionary's enumeration order.
        foreach (var kv in _giftDefaultData)
        {
            if (kv.Value.bundle_id == bundle_id)
            {
                var data = new GiftBagWindow.GiftDefaultData();
                data.Id = kv.Value.bundle_id;
                data.LocationId = (int)GiftBagWindow.GiftLocationType.User;
                data.PopupFreq = 3;
                data.LocationArgs = kv.Value.location_args;
                data.BundleId = kv.Value.bundle_id;
                data.Valid = 1;
                ConfigGiftBagUIData gbData = ConfigGiftBagUIDataMgr.Get(kv.Value.bundle_id);
                data.ButtonStyle = GetBtnFlagByPurchaseId(gbData.purchase_id);
                data.PriceStyle = GetFuzzyFlagByPurchaseId(gbData.purchase_id);
                data.Priority = kv.Value.priority;
                data.Open_lv = 0;
                return data;
            }
        }


        return null;
    }

    /// <summary>
    /// Rebuilds the location lists from the table. Each row whose platformId equals
    /// GameDef.PlatformId yields one entry per element of location_id, reading popup_freq and
    /// open_lv at the same index, so those arrays must be at least as long as location_id. Rows for
    /// other platforms yield nothing.
    /// </summary>
    public static void ClassifyDefaultGiftBagData()
    {
        if (_giftDefaultData == null)
        {
            Load();
        }
        // Only the fourteen lists this method can fill are cleared. The level-inside and
        // strengthen lists keep their current contents.
        CityWindowDefaultGiftDatas.Clear();
        HeroCardWindowDDefaultGiftDatas.Clear();
        CounsellorWindowDefaultGiftDatas.Clear();
        ResultWindowDefaultGiftDatas.Clear();
        LevelWindowDefaultGiftDatas.Clear();
        MapWindowDefaultGiftDatas.Clear();
        RankWindowDefaultGiftDatas.Clear();
        DiamondSceneDefaultGiftDatas.Clear();
        GoldSceneDefaultGiftDatas.Clear();
        TiliSceneDefaultGiftDatas.Clear();
        LevelFailDefaultGiftDatas.Clear();
        KupaoShopDefaultGiftDatas.Clear();
        LevelPassDefaultGiftDatas.Clear();
        PurchaseDefaultGiftDatas.Clear();
        giftDefaultLocalId = 1;
        if (_giftDefaultData != null)
        {
            foreach (var kv in _giftDefaultData)
            {
                for (int i = 0; i < kv.Value.location_id.Length; i++)
                {
                    // A matching row with location_id {City, LevelFail} gives two entries with
                    // consecutive Ids, one in the city list and one in the level-fail list. Both
                    // share the row's bundle_id and priority.
                    if (kv.Value.platformId == GameDef.PlatformId)
                    {
                        var data = new GiftBagWindow.GiftDefaultData();
                        data.Id = giftDefaultLocalId;
                        data.LocationId = kv.Value.location_id[i];
                        data.PopupFreq = kv.Value.popup_freq[i];
                        data.LocationArgs = kv.Value.location_args;
                        data.BundleId = kv.Value.bundle_id;
                        data.Priority = kv.Value.priority;
                        data.Open_lv = kv.Value.open_lv[i];
                        data.Valid = 1;
                        ConfigGiftBagUIData gbData = ConfigGiftBagUIDataMgr.Get(kv.Value.bundle_id);
                        data.ButtonStyle = GetBtnFlagByPurchaseId(gbData.purchase_id);
                        data.PriceStyle = GetFuzzyFlagByPurchaseId(gbData.purchase_id);
                        Logger.Debug("BundleId = " + data.BundleId + " PriceStyle == " + data.PriceStyle);
                        switch (kv.Value.location_id[i])
                        {
                            case (int)GiftBagWindow.GiftLocationType.City:
                                CityWindowDefaultGiftDatas.Add(data);
                                break;
                            case (int)GiftBagWindow.GiftLocationType.HeroCardWindow:
                                HeroCardWindowDDefaultGiftDatas.Add(data);
                                break;
                            case (int)GiftBagWindow.GiftLocationType.CounsellorWindow:
                                CounsellorWindowDefaultGiftDatas.Add(data);
                                break;
                            case (int)GiftBagWindow.GiftLocationType.ResultWindow:
                                ResultWindowDefaultGiftDatas.Add(data);
                                break;
                            case (int)GiftBagWindow.GiftLocationType.LevelWindow:
                                LevelWindowDefaultGiftDatas.Add(data);
                                break;
                            case (int)GiftBagWindow.GiftLocationType.MapWindow:
                                MapWindowDefaultGiftDatas.Add(data);
                                break;
                            case (int)GiftBagWindow.GiftLocationType.RankWindow:
                                RankWindowDefaultGiftDatas.Add(data);
                                break;
                            case (int)GiftBagWindow.GiftLocationType.DiamondScene:
                                DiamondSceneDefaultGiftDatas.Add(data);
                                break;
                            case (int)GiftBagWindow.GiftLocationType.GoldScene:
                                GoldSceneDefaultGiftDatas.Add(data);
                                break;
                            case (int)GiftBagWindow.GiftLocationType.TiliScene:
                                TiliSceneDefaultGiftDatas.Add(data);
                                break;
                            case (int)GiftBagWindow.GiftLocationType.LevelFail:
                                LevelFailDefaultGiftDatas.Add(data);
                                break;
                            case (int)GiftBagWindow.GiftLocationType.KupaoShop:
                                KupaoShopDefaultGiftDatas.Add(data);
                                break;
                            case (int)GiftBagWindow.GiftLocationType.LevelPass:
                                LevelPassDefaultGiftDatas.Add(data);
                                break;
                            case (int)GiftBagWindow.GiftLocationType.PurchaseWindow:
                                PurchaseDefaultGiftDatas.Add(data);
                                break;
                            // These locations are recognised but not stored. Their entries are
                            // dropped, yet the Id counter still advances for them.
                            case (int)GiftBagWindow.GiftLocationType.MetalChangeWindow:
                            case (int)GiftBagWindow.GiftLocationType.LevelInsideWindow:
                            case (int)GiftBagWindow.GiftLocationType.StrengthenCounselorWindow:
                            case (int)GiftBagWindow.GiftLocationType.SpLevelWindow:
                                break;
                            default:
                                {
                                    // An unknown location logs the row id, and that entry is
                                    // dropped.
                                    Logger.Error("{0}位置配置不正确，请重新配置", kv.Value.id);
                                }
                                break;
                        }
                        giftDefaultLocalId++;
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns the highest-priority entry that GiftBagWindow.CheckOpen accepts, or null when none
    /// is accepted. It sorts the passed list in place by descending Priority and removes each
    /// rejected head before recursing, so the caller's list loses those entries for good. Example:
    /// with priorities 130, 120 and 120 and the 130 entry rejected, two entries remain and the 120
    /// entry that the sort puts first is checked next. The sort is not stable, so ties can come out
    /// in either order.
    /// </summary>
    public static GiftBagWindow.GiftDefaultData GetData(List<GiftBagWindow.GiftDefaultData> giftDefaultData)
    {
        GiftBagWindow.GiftDefaultData curgiftData = null;
        if (giftDefaultData.Count > 0)
        {
            giftDefaultData.Sort(delegate (GiftBagWindow.GiftDefaultData a, GiftBagWindow.GiftDefaultData b) { return b.Priority - a.Priority; });
            if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(giftDefaultData[0]))
            {
                curgiftData = giftDefaultData[0];
            }
            else
            {
                giftDefaultData.Remove(giftDefaultData[0]);
                curgiftData = GetData(giftDefaultData);
            }
        }
        return curgiftData;
    }

    /// <summary>
    /// Searches the fourteen city-to-purchase lists in a fixed order for an entry with this local
    /// Id and returns the first match, or null. The level-inside and strengthen lists are not
    /// searched.
    /// </summary>
    public static GiftBagWindow.GiftDefaultData GetDefaultData(int id)
    {
        GiftBagWindow.GiftDefaultData data = null;

        for (var i = 0; i < CityWindowDefaultGiftDatas.Count; i++)
        {
            if (CityWindowDefaultGiftDatas[i].Id == id)
            {
                return CityWindowDefaultGiftDatas[i];
            }
        }
        for (var i = 0; i < HeroCardWindowDDefaultGiftDatas.Count; i++)
        {
            if (HeroCardWindowDDefaultGiftDatas[i].Id == id)
            {
                return HeroCardWindowDDefaultGiftDatas[i];
            }
        }
        for (var i = 0; i < CounsellorWindowDefaultGiftDatas.Count; i++)
        {
            if (CounsellorWindowDefaultGiftDatas[i].Id == id)
            {
                return CounsellorWindowDefaultGiftDatas[i];
            }
        }
        for (var i = 0; i < ResultWindowDefaultGiftDatas.Count; i++)
        {
            if (ResultWindowDefaultGiftDatas[i].Id == id)
            {
                return ResultWindowDefaultGiftDatas[i];
            }
        }
        for (var i = 0; i < LevelWindowDefaultGiftDatas.Count; i++)
        {
            if (LevelWindowDefaultGiftDatas[i].Id == id)
            {
                return LevelWindowDefaultGiftDatas[i];
            }
        }
        for (var i = 0; i < MapWindowDefaultGiftDatas.Count; i++)
        {
            if (MapWindowDefaultGiftDatas[i].Id == id)
            {
                return MapWindowDefaultGiftDatas[i];
            }
        }
        for (var i = 0; i < RankWindowDefaultGiftDatas.Count; i++)
        {
            if (RankWindowDefaultGiftDatas[i].Id == id)
            {
                return RankWindowDefaultGiftDatas[i];
            }
        }
        for (var i = 0; i < DiamondSceneDefaultGiftDatas.Count; i++)
        {
            if (DiamondSceneDefaultGiftDatas[i].Id == id)
            {
                return DiamondSceneDefaultGiftDatas[i];
            }
        }
        for (var i = 0; i < GoldSceneDefaultGiftDatas.Count; i++)
        {
            if (GoldSceneDefaultGiftDatas[i].Id == id)
            {
                return GoldSceneDefaultGiftDatas[i];
            }
        }
        for (var i = 0; i < TiliSceneDefaultGiftDatas.Count; i++)
        {
            if (TiliSceneDefaultGiftDatas[i].Id == id)
            {
                return TiliSceneDefaultGiftDatas[i];
            }
        }
        for (var i = 0; i < LevelFailDefaultGiftDatas.Count; i++)
        {
            if (LevelFailDefaultGiftDatas[i].Id == id)
            {
                return LevelFailDefaultGiftDatas[i];
            }
        }
        for (var i = 0; i < KupaoShopDefaultGiftDatas.Count; i++)
        {
            if (KupaoShopDefaultGiftDatas[i].Id == id)
            {
                return KupaoShopDefaultGiftDatas[i];
            }
        }
        for (var i = 0; i < LevelPassDefaultGiftDatas.Count; i++)
        {
            if (LevelPassDefaultGiftDatas[i].Id == id)
            {
                return LevelPassDefaultGiftDatas[i];
            }
        }
        for (var i = 0; i < PurchaseDefaultGiftDatas.Count; i++)
        {
            if (PurchaseDefaultGiftDatas[i].Id == id)
            {
                return PurchaseDefaultGiftDatas[i];
            }
        }
        return data;
    }

    /// <summary>
    /// When the list already has an entry with the same LocationId and BundleId, the first such
    /// entry is removed and data is appended at the end. The new entry therefore replaces the old
    /// one but moves to the back. The method returns whether this happened, and it adds nothing
    /// when there is no match.
    /// </summary>
    public static bool HasGiftData(List<GiftBagWindow.GiftDefaultData> giftDataList, GiftBagWindow.GiftDefaultData data)
    {
        bool ret = false;
        for (var i = 0; i < giftDataList.Count; i++)
        {
            if ((data.LocationId == giftDataList[i].LocationId) && (data.BundleId == giftDataList[i].BundleId))
            {
                ret = true;
                giftDataList.Remove(giftDataList[i]);
                giftDataList.Add(data);
                break;
            }
        }
        return ret;
    }

    /// <summary>
    /// Returns a new list with the same items in random order, built by inserting each item at a
    /// random index from 0 to the current count inclusive. The input list is not changed. Example:
    /// for [a, b], b lands before or after a with equal chance.
    /// </summary>
    public static List<T> RandomSortList<T>(List<T> ListT)
    {
        System.Random random = new System.Random();
        List<T> newList = new List<T>();
        foreach (T item in ListT)
        {
            newList.Insert(random.Next(newList.Count + 1), item);
        }
        return newList;
    }

    /// <summary>
    /// Fills the table once from ConfigManager. It does nothing when the table is already loaded or
    /// no ConfigManager instance exists, and it only logs when the config has no rows.
    /// </summary>
    public static void Load()
    {
        if ((_giftDefaultData == null) && (Singleton<ConfigManager>.Instance != null))
        {
            var datas = Singleton<ConfigManager>.Instance.GetAllConfig<ConfigGiftDefaultData>();
            if (null != datas && datas.Length > 0)
            {
                for (var i = 0; i < datas.Length; ++i)
                {
                    Add(datas[i]);
                }
            }
            else
            {
                Logger.Debug("ConfigGiftDefaultData为null。");
            }
        }
    }
}
