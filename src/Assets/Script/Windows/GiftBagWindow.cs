/*
 * Shows a configurable gift-bag popup, decides whether it may appear, and runs its purchase either
 * through the platform payment plugin or by spending item 1 from the player's stock. A caller
 * first passes a GiftDefaultData to CheckOpen, which stores it in _giftDefaultData and _currId and
 * checks popup frequency, quotas, progress, ownership and location. Opening with Open(onClose[,
 * onSuc]) then leads OnActive to _OpenByPurchaseData, which builds a GiftContent, lays out the
 * widgets in Refresh and calls the parameterless Open that records the showing. The buy button
 * routes through OnBuy to BuyGiftBag or BuyGiftByDiamond; the success handlers grant rewards,
 * update saved counters and refresh other open windows. Close runs the close callback only when no
 * purchase succeeded and forgets _giftDefaultData, so every reopening needs CheckOpen again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Single shared instance through SingletonWindow; the static Init and Free and the other windows
/// reach it through Instance.
/// </summary>
public class GiftBagWindow : SingletonWindow<GiftBagWindow>
{



    public enum GiftBagType
    {
        GiftBagType_XinShou_AZ = 1,
        GiftBagType_EveryDay_AZ = 2,
        GiftBagType_XinShou_IOS = 3,
        GiftBagType_YXJJ_IOS = 4,
        GiftBagType_ShuiHuo_AZ = 5,
        GiftBagType_DiWang_AZ = 6,
        GiftBagType_QiXing_AZ = 7,
        GiftBagType_ShuiHuo_IOS = 8,
        GiftBagType_DiWang_IOS = 9,
        GiftBagType_QiXing_IOS = 10,
        GiftBagType_SZEJ_AZ = 11,
        GiftBagType_JSLM_AZ = 12,
        GiftBagType_Tili_AZ = 13,
        GiftBagType_YYJJ_AZ = 14,
    };
    public enum GiftBagMainWindowGiftType { GiftBagMainWindowGiftType_XinShou = 1, GiftBagMainWindowGiftType_JiYuan }
    public enum GiftLocationType { User, City, HeroCardWindow, CounsellorWindow, ResultWindow, LevelWindow, MapWindow, RankWindow, DiamondScene, GoldScene, TiliScene, LevelFail, KupaoShop, LevelPass, PurchaseWindow, MetalChangeWindow, LevelInsideWindow, StrengthenCounselorWindow, SpLevelWindow }

    /// <summary>
    /// Id of the GiftDefaultData last passed to CheckOpen; joined with the device identifier it
    /// forms the key of the saved popup record.
    /// </summary>
    private int _currId = 0;
    /// <summary>
    /// Runs from Close only if no purchase succeeded during this opening, and is cleared after one
    /// call.
    /// </summary>
    private Action _onClose = null;
    /// <summary>
    /// Runs when the reward window opened by BuyGiftBagSuc is closed, not at the moment of
    /// purchase.
    /// </summary>
    private Action _onSuc = null;
    /// <summary>
    /// Set by CheckOpen and cleared by Close; OnActive closes the window at once when it finds this
    /// null.
    /// </summary>
    private GiftDefaultData _giftDefaultData;
    /// <summary>
    /// Built by _OpenByPurchaseData; OnBuy, OnClose, the Open override and Refresh all dereference
    /// it, so they need that step to have run.
    /// </summary>
    private GiftContent _currGift = null;
    /// <summary>
    /// Purchase entry for the gift's purchase_id; it may be null for gifts with a cost_type other
    /// than 0, which sends Refresh into its single-item branch.
    /// </summary>
    private ConfigPurchaseData _purchaseData = null;

    private UILabel lb_price;
    private UILabel lb_init_price;
    private UILabel lb_price_new;
    private UISprite title;
    private UILabel lb_ok;
    private GameObject btn_ok;
    private GameObject btn_close;
    private UITexture sp_pic;
    private UISprite sp_dec;
    private UITexture sp_dec2;
    private GameObject sp_bg;
    private UITexture bg;
    private GameObject hot_flag;
    private GameObject title_eff;
    private GameObject btn_eff;
    private UILabel sp_lab;
    private GameObject btn_tips;
    private GameObject m_effect;
    private GameObject itemTemplate;
    private List<GiftContent> _giftContentList = new List<GiftContent>();
    private List<RewardWindow.RewardItem> rewardItemList = new List<RewardWindow.RewardItem>();
    /// <summary>
    /// initPos and interval are indexed by min(itemCount - 1, 4); Refresh places item i at initPos
    /// plus interval.x * (i % 5) across and interval.y * (i / 5) down.
    /// </summary>
    private Vector3[] initPos = new Vector3[] { new Vector3(-200f, -60f, 0), new Vector3(-200f, -60f, 0), new Vector3(-200f, -60f, 0), new Vector3(-200f, -60f, 0), new Vector3(-200f, -60f, 0) };
    private Vector2[] interval = new Vector2[] { new Vector2(0f, 0f), new Vector2(200f, 0f), new Vector2(200f, 0f), new Vector2(200f, 0f), new Vector2(200f, 0f) };
    private Vector3[] pos = new Vector3[] {
        new Vector3 (-230f,  125f, 0),
        new Vector3 ( -50f,   85f, 0),
        new Vector3 (-230f, -125f, 0),
        new Vector3 ( -50f, -165f, 0)
    };
    /// <summary>
    /// Real-time stamp for the close-button delay; OnUpdate only counts while it is above zero.
    /// </summary>
    private float m_lastTime = 0;
    /// <summary>
    /// Seconds that must pass after m_lastTime before ShowCloseBtn runs.
    /// </summary>
    private float TimeMax = 3;
    /// <summary>
    /// Set by BuyGiftBagSuc and reset on each activation; Close reads it to skip _onClose after a
    /// platform purchase.
    /// </summary>
    private bool isPurchaseSuc = false;

    public override string Bundle
    {
        get
        {
            return "GiftBagWindow";
        }
    }

    /// <summary>
    /// Places the window on the Panel5 layer of the window system.
    /// </summary>
    public GiftBagWindow()
        : base(WindowDef.LayerType.Panel5)
    {
    }

    /// <summary>
    /// Zeroes the saved open counts of every PopupFreq 1 gift through OnDestroy, so CheckOpen lets
    /// those gifts pop up again; does nothing before an instance exists.
    /// </summary>
    public static void Init()
    {
        if (GiftBagWindow.Instance != null)
        {
            GiftBagWindow.Instance.OnDestroy();
        }
    }

    /// <summary>
    /// Same reset as Init, again only when the singleton instance exists.
    /// </summary>
    public static void Free()
    {
        if (GiftBagWindow.Instance != null)
        {
            GiftBagWindow.Instance.OnDestroy();
        }
    }

    /// <summary>
    /// Reached from _OpenByPurchaseData once the content is ready; after showing the window it
    /// records the showing so later CheckOpen calls can limit it. PopupFreq 1 counts every showing,
    /// PopupFreq 2 keeps a per-day count, and other frequencies record nothing here but still send
    /// the plugin event.
    /// </summary>
    public override void Open()
    {
        base.Open();
        if (_giftDefaultData.PopupFreq == 1)
        {
            // Key format is "<gift id>_<device id>", the same key CheckOpen, OnDestroy and
            // BuyGiftBagSuc use; gift 7 yields "7_" followed by the device identifier.
            string giftBagId = string.Format("{0}_{1}", _currId, SystemInfo.deviceUniqueIdentifier);
            Logger.Debug("Open giftbadid == " + giftBagId);

            GiftBagData data = GameData.GetGiftBagDataById(giftBagId);
            if (data != null)
            {
                data.open_times++;
                Logger.Debug("data.open_times == " + data.open_times);
                GameData.SetGiftBagData(giftBagId, data.open_times);
            }
            else
            {
                // First showing: store the current clock seconds as the timestamp with a count of
                // 1.
                GameData.SetGiftBagData(giftBagId, (int)Clock.Instance.seconds, 1);
            }
        }
        else if (_giftDefaultData.PopupFreq == 2)
        {
            string giftBagId = string.Format("{0}_{1}", _currId, SystemInfo.deviceUniqueIdentifier);
            GiftBagData data = GameData.GetGiftBagDataById(giftBagId);
            if (data != null)
            {
                // A zero result from GameMgr.DiffDay counts as the same day, so the count grows;
                // otherwise the record restarts with the current time and a count of 1.
                if (GameMgr.DiffDay (data.open_times) == 0)
                {
                    data.open_times++;
                    GameData.SetGiftBagData(giftBagId, data.open_times);
                }
                else
                {
                    GameData.SetGiftBagData(giftBagId, (int)Clock.Instance.seconds, 1);
                }
            }
            else
            {
                GameData.SetGiftBagData(giftBagId, (int)Clock.Instance.seconds, 1);
            }

        }
        // Reads _currGift, so this override must only run after _OpenByPurchaseData has built it.
        PluginRequest.Instance.OnEvent("礼包_" + _currGift._uiData.gift_name + "弹出");


    }

    /// <summary>
    /// Caches widget references by hierarchy path, so these paths must match the window's prefab.
    /// The item template is hidden so that only the clones Refresh makes are visible; the OK button
    /// goes to OnBuy and the close button to OnClose.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        itemTemplate = Find("AnchorCenter/Panel/Item");
        itemTemplate.SetActive(false);
        lb_price = Find<UILabel>("AnchorCenter/Panel/lb_price");
        lb_init_price = Find<UILabel>("AnchorCenter/Panel/lb_init_price");
        lb_price_new = Find<UILabel>("AnchorCenter/Panel/lb_price_new");
        title = Find<UISprite>("AnchorCenter/Panel/BG/title");
        lb_ok = Find<UILabel>("AnchorCenter/Panel/BtnOk/Label");
        sp_pic = Find<UITexture>("AnchorCenter/Panel/BG/pic");
        sp_dec = Find<UISprite>("AnchorCenter/Panel/BG/dec");
        sp_dec2 = Find<UITexture>("AnchorCenter/Panel/BG/dec2");
        btn_tips = Find("AnchorCenter/Panel/BtnOk/getbacktip");
        sp_bg = Find("AnchorCenter/Panel/BG/title/bg");
        bg = Find<UITexture>("AnchorCenter/Panel/BG");
        btn_ok = Find("AnchorCenter/Panel/BtnOk");
        btn_close = Find("AnchorCenter/Panel/btn_close");
        hot_flag = Find("AnchorCenter/Panel/BtnOk/icn");
        title_eff = Find("AnchorCenter/Panel/BG/title/ui_xinshoulibao_effect02");
        btn_eff = Find("AnchorCenter/Panel/BtnOk/ui_xinshoulibao_effect02");
        sp_lab = Find<UILabel>("AnchorCenter/Panel/BG/tips");
        Register(btn_ok).onClick = OnBuy;
        Register("AnchorCenter/Panel/btn_close").onClick = OnClose;
    }

    /// <summary>
    /// One-shot timer: once at least TimeMax real seconds have passed since m_lastTime, the stamp
    /// is zeroed first so the close button is shown only once. A stamp of 100.0 and a current time
    /// of 103.2 give 3.2, which is at least 3, so it fires.
    /// </summary>
    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (m_lastTime > 0)
        {
            float deltaTime = Time.realtimeSinceStartup - m_lastTime;
            if (deltaTime >= TimeMax)
            {
                m_lastTime = 0;
                ShowCloseBtn();
            }
        }
    }
    
    /// <summary>
    /// cost_type 0 means a platform payment through BuyGiftBag; any other value spends item 1
    /// through BuyGiftByDiamond.
    /// </summary>
    private void OnBuy(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Logger.Debug("onBuy");
        if (_currGift._uiData.cost_type == 0)
        {
            BuyGiftBag();
        }
        else
        {
            BuyGiftByDiamond();
        }
    }

    /// <summary>
    /// Publishes the purchase as the current one and tags the plugin response as a gift-bag
    /// purchase before asking for payment; BuyGiftBagSuc reads
    /// ConfigPurchaseDataMgr.CurPurchaseData, so that assignment has to come first.
    /// </summary>
    public void BuyGiftBag()
    {
        ConfigPurchaseDataMgr.CurPurchaseData = _purchaseData;
        PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyGiftBag;
        PluginRequest.Instance.Purchase(_purchaseData, string.Empty);
    }

    /// <summary>
    /// Spends item 1 when the player holds enough, otherwise offers a way to get more. The gift's
    /// price string is parsed and divided by 100, so a price of "3000" needs 30 units.
    /// </summary>
    public void BuyGiftByDiamond()
    {
        Logger.Debug("_giftDefaultData.id == " + _giftDefaultData.Id + " price = " + _currGift._uiData.price);
        int itemNum = GameData.GetItemNum(1);
        // Enough stock: BuyPlayerBagSuc deducts and grants, then the window closes. isPurchaseSuc
        // stays false on this path, so Close still runs _onClose.
        if (itemNum >= int.Parse(_currGift._uiData.price) / 100)
        {
            BuyPlayerBagSuc();
            Close();
        }
        else
        {
            ConfigTipsData configTipsData = null;
            // 礼包不足时出现的钻石不足提示
            configTipsData = ConfigTipsDataMgr.Get(10024);

            // Looks up a purchase bound to item 1 for the shortfall; with price "3000" and 12
            // owned, the amount passed is 18. An id of 0 or a missing entry falls through to the
            // shop prompt.
            int id = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(1, int.Parse(_currGift._uiData.price) / 100 - itemNum);
            var d = ConfigPurchaseDataMgr.Get(id);
            // The bound purchase is offered only inside the configured bind time, with a valid
            // entry, and when GameDef.PlatformId is 6; every other case goes to the shop prompt
            // below.
            if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Clock.Instance.seconds) && id != 0 && d != null && GameDef.PlatformId == 6)
            {
                // sdk
                var getLogic = ConfigGiftDefaultDataMgr.sdk_logic;
                var money_sign = ConfigMultilingualDataMgr.Get(11);
                if (getLogic == 0)
                {
                    // Tip 10024's content receives the pack name, its price in whole units (price
                    // / 100) and its first item count; the button shows "￥", the price and text
                    // entry 11. Literal "\n" sequences in the config text become line breaks.
                    MessageBox.Open(configTipsData.caption, string.Format(configTipsData.content, d.name, d.price / 100, d.GetFirstItemNum()).Replace("\\n", "\n"),
                        string.Format("￥ {0}{1}", d.price / 100, money_sign.value), null, MessageBox.Mode.Ok,
                        delegate(System.Array arr)
                        {
                            ConfigPurchaseDataMgr.CurPurchaseData = d;
                            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyPlayerBag;
                            PluginRequest.Instance.Purchase(d, string.Empty);
                        });
                }
                else if (getLogic == 1)
                {
                    // Same box as above, except the content formatter receives the pack name twice
                    // instead of the name and price.
                    MessageBox.Open(configTipsData.caption, string.Format(configTipsData.content, d.name, d.name, d.GetFirstItemNum()),
                        string.Format("￥ {0}{1}", d.price / 100, money_sign.value), null, MessageBox.Mode.Ok,
                        delegate(System.Array arr)
                        {
                            ConfigPurchaseDataMgr.CurPurchaseData = d;
                            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyPlayerBag;
                            PluginRequest.Instance.Purchase(d, string.Empty);
                        });
                    // Set before the delayed request because ClickBuyPlayerBag reads
                    // CurPurchaseData only when its wait ends.
                    ConfigPurchaseDataMgr.CurPurchaseData = d;
                    DelayClickBuyPlayerBag();
                }
                else if (getLogic == 2)
                {
                    ConfigPurchaseDataMgr.CurPurchaseData = d;
                    PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyPlayerBag;
                    PluginRequest.Instance.Purchase(d, string.Empty);
                }
            
            }
            else
            {
                // Fallback prompt with tip 10013 and OK/Cancel; its callback switches an already
                // open shop to the Diamond type, opens a closed shop on that type, and does
                // nothing when no shop instance exists.
                ConfigTipsData shopTipsData = ConfigTipsDataMgr.Get(10013);
                MessageBox.Open(shopTipsData.caption, shopTipsData.content.Replace("\\n", "\n"),
                    MessageBox.Mode.OkCancel, delegate(System.Array arr)
                    {
                        // 跳转到购买钻石界面
                        if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
                        {
                            SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
                        }
                        else if (SingletonWindow<ShopWindow>.Instance != null)
                        {
                            SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
                        }
                }
                );
            }
        }
    }

    /// <summary>
    /// Completes a platform gift purchase. It works from ConfigPurchaseDataMgr.CurPurchaseData,
    /// which BuyGiftBag sets, rather than from _purchaseData. Setting isPurchaseSuc first keeps a
    /// later Close from running _onClose.
    /// </summary>
    public void BuyGiftBagSuc()
    {
        isPurchaseSuc = true;
        PluginRequest.Instance.OnEvent("礼包_" + _currGift._uiData.gift_name + "购买成功");
        // Marks the gift as bought under the same "<gift id>_<device id>" key used for the popup
        // records.
        GameData.SetGiftBagDataBuyNum (string.Format("{0}_{1}", _currId, SystemInfo.deviceUniqueIdentifier), 1);
        ConfigPurchaseData purchaseData = ConfigPurchaseDataMgr.CurPurchaseData;
        // price_type 2 purchases are paid in item 1: the gift items are added here and price / 100
        // units are removed, so a price of 5000 removes 50 and adds 50 to the task spending total.
        if (purchaseData.price_type == 2)
        {
            List<ConfigPurchaseData.GiftData> itemData = purchaseData.GetGiftItems();
            if (itemData != null)
            {
                for (int i = 0; i < itemData.Count; ++i)
                {
                    GameData.AddItem(itemData[i].base_id, itemData[i].num);
                }
            }

            GameData.SetItemNum(1, GameData.GetItemNum(1) - (int)(purchaseData.price / 100));
            GameData.TaskAddSpendDiamond((int)(purchaseData.price / 100));
        }
        if (purchaseData.GetGiftItems() != null)
        {
            if (purchaseData.GetGiftItems()[0].base_id == 12)
            { 
            }
        }
        // This one purchase id switches on tili_infinite and refreshes an open shop so it reflects
        // the change.
        if (purchaseData.id == 40060403)
        {
            GameData.globalData.tili_infinite = 1;
            if (ShopWindow.Instance != null && ShopWindow.Instance.IsOpened)
            {
                ShopWindow.Instance.RefreshAll();
            }
        }
        // Purchases with a quota keep a per-day buy count: the same day as the stored
        // buy_timestamp increments it, any other day restarts it at the current time with a count
        // of 1. CheckOpenContent reads these counts to hide gifts whose quota is used up.
        if (purchaseData.quota != 0)
        {
            PurchaseData data = GameData.GetPurchaseDataById(purchaseData.id);
            if (data != null)
            {
                if (GameMgr.DiffDay(data.buy_timestamp) == 0)
                {
                    data.buy_num++;
                    GameData.SetPurchaseData(data.purchase_id, data.buy_num);
                }
                else
                {
                    GameData.SetPurchaseData(data.purchase_id, (int)Clock.Instance.seconds, 1);
                }
            }
            else
            {
                GameData.SetPurchaseData(purchaseData.id, (int)Clock.Instance.seconds, 1);
            }

        }
        // Reward window mode 3 titled with text entry 22; _onSuc is attached as that window's
        // close handler.
        RewardWindow.Instance.Open(3, null, ConfigMultilingualDataMgr.Get(22).value, string.Empty);
        RewardWindow.Instance.AddCloseHandle(delegate()
        {
            if (_onSuc != null)
                _onSuc();
        });

        // Sets Buy_Player_Flag when any login reward of type 1 names a player the user now has at
        // level 1 or above; the loop stops at the first match.
        List<ConfigLoginRewardData> dataList = ConfigLoginRewardDataMgr.GetPlayerOrPetReward();
        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].type == 1 && GameData.GetPlayerLevel(dataList[i].item_id) >= 1)
            {
                GameData.signData.Buy_Player_Flag = 1;
                break;
            }
        }

        // Notifies listeners, then refreshes the main window's button bar and the purchase
        // window's ad item, each only when that window is open.
        if (GameAction.giftBagChangeAction != null)
        {
            GameAction.giftBagChangeAction();
        }

        if (MainWindow.Instance != null && MainWindow.Instance.IsOpened)
        {
            MainWindow.ms_instance.btns_tr.Reflesh();
        }

        if (PurchaseWindow.Instance != null && PurchaseWindow.Instance.IsOpened)
        {
            PurchaseWindow.Instance.RefreshAdItem();
        }
        
    }


    /// <summary>
    /// Buys the gift's player with item 1: removes int.Parse(price) / 100 units, adds them to task
    /// spending, reports the consumption to the plugin, adds player uiData.item[0] and shows it in
    /// reward window mode 1. It does not check the balance itself; BuyGiftByDiamond checks first,
    /// and ReveiceForBuyPlayerBag adds the purchased items first.
    /// </summary>
    public void BuyPlayerBagSuc()
    {
        GameData.SetItemNum(1, GameData.GetItemNum(1) - int.Parse(_currGift._uiData.price) / 100);
        GameData.TaskAddSpendDiamond(int.Parse(_currGift._uiData.price) / 100);
        PluginRequest.Instance.ConsumeItem("1", "钻石", (int)(int.Parse(_currGift._uiData.price) / 100), "友情角色购买");
        // Only the first entry of the item array is granted, even when the config lists several
        // players.
        int playerid = _currGift._uiData.item[0];
        GameData.AddPlayer(playerid);
        ConfigPlayerData data = ConfigPlayerDataMgr.Get(playerid);
        if (data != null)
        {
            PluginRequest.Instance.OnEvent("角色购买", "购买" + data.name + "成功");
        }
        pbRewardItemList listTemp = new pbRewardItemList();
        pbRewardItem items = new pbRewardItem();
        items.base_id = _currGift._uiData.item[0];
        items.num = 1;
        listTemp.reward_list.Add(items);

        RewardWindow.Instance.Open(1, listTemp, ConfigMultilingualDataMgr.Get(22).value, string.Empty);
    }

    /// <summary>
    /// Adds every gift item of the given purchase and reports each one that has item config to the
    /// plugin, then lets BuyPlayerBagSuc take the price. If the pack holds 20 units of item 1 and
    /// the player had 12, a price of "3000" leaves 2.
    /// </summary>
    public void ReveiceForBuyPlayerBag(ConfigPurchaseData m_cpd)
    {
        List<ConfigPurchaseData.GiftData> itemData = m_cpd.GetGiftItems();
        if (itemData != null)
        {
            for (int i = 0; i < itemData.Count; ++i)
            {
                GameData.AddItem(itemData[i].base_id, itemData[i].num);
                ConfigItemData data = ConfigItemDataMgr.Get(itemData[i].base_id);
                if (data != null)
                {
                    PluginRequest.Instance.GetItem(itemData[i].base_id.ToString(), data.name, itemData[i].num, "充值获得");
                }
            }
        }
        BuyPlayerBagSuc();
    }


    /// <summary>
    /// Close button handler: plays the click sound, sends the close event for the current gift,
    /// then closes.
    /// </summary>
    public void OnClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Logger.Debug("OnClose()");
        PluginRequest.Instance.OnEvent("礼包_" + _currGift._uiData.gift_name + "关闭");
        Close();
    }

    /// <summary>
    /// Base close first, then callback, effects and reward items; _giftDefaultData is dropped last.
    /// </summary>
    public override void Close()
    {
        base.Close();
        Logger.Debug("Close()");
        // Skipped after a successful platform purchase, and cleared after running so a second
        // Close does not repeat it.
        if (_onClose != null && !isPurchaseSuc)
        {
            Logger.Debug("_onClose()");
            _onClose();
            _onClose = null;
        }
        if (title_eff != null)
        {
            title_eff.SetActive(false);
        }

        if (btn_eff != null)
        {
            btn_eff.SetActive(false);
        }
        // Destroys the reward items Refresh cloned; Refresh does not clear earlier ones, so this
        // cleanup keeps a reopened window from stacking items. Unused assets are unloaded only
        // when something was destroyed.
        if (rewardItemList.Count > 0)
        {
            for (int i = 0; i < rewardItemList.Count; i++)
            {
                rewardItemList[i].Destroy();
            }
            rewardItemList.Clear();
            Resources.UnloadUnusedAssets();
        }
        // Without this config the next activation closes at once, so every opening has to go
        // through CheckOpen again.
        _giftDefaultData = null;
    }
    /// <summary>
    /// Walks gift default ids from 0 up to but not including giftDefaultLocalId and zeroes the open
    /// count of each PopupFreq 1 gift under its "&lt;id&gt;_&lt;device id&gt;" key, the count
    /// CheckOpen compares against 1.
    /// </summary>
    public void OnDestroy()
    {
        Logger.Debug("OnDestroy");
        for (int i = 0; i < ConfigGiftDefaultDataMgr.giftDefaultLocalId; i++)
        {
            var g = ConfigGiftDefaultDataMgr.GetDefaultData(i);
            if (g != null && g.PopupFreq == 1)
            {
                Logger.Debug("giftbadid == " + string.Format("{0}_{1}", i, SystemInfo.deviceUniqueIdentifier));
                GameData.SetGiftBagData(string.Format("{0}_{1}", i, SystemInfo.deviceUniqueIdentifier), 0);
            }
        }
    }

    /// <summary>
    /// Stores both callbacks, then opens through Open(Action), which assigns _onClose again with
    /// the same value.
    /// </summary>
    public void Open(Action onClose,Action onSuc)
    {
        _onSuc = onSuc;
        _onClose = onClose;
        Open(_onClose);
    }

    /// <summary>
    /// Calls the base Open directly, not the override above; the showing is recorded only when
    /// _OpenByPurchaseData later calls the parameterless Open.
    /// </summary>
    public void Open(Action onClose)
    {
        _onClose = onClose;
        base.Open();
    }

    /// <summary>
    /// On each activation the purchase flag is reset, the gift content is built and laid out, a
    /// button pulse coroutine starts and the open sound plays. Without a config from CheckOpen the
    /// window closes immediately.
    /// </summary>
    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        if (active == true)
        {
            isPurchaseSuc = false;
            if (_giftDefaultData != null)
            {
                Logger.Debug("_giftDefaultData.BundleId == " + _giftDefaultData.BundleId);
                ConfigGiftBagUIData giftBagUIData = ConfigGiftBagUIDataMgr.Get(_giftDefaultData.BundleId);
                _OpenByPurchaseData();
                StartCoroutine(PlayButtonEffect());
                AudioManager.PlayWindowOpenSnd();
            }
            else
            {
                Close();
            }
        }
    }

    /// <summary>
    /// Chooses the item the popup is about (baseId), builds _currGift, then either lays out and
    /// shows the window or closes it. Platform-paid gifts (cost_type 0) need a purchase entry; if
    /// their content_type is not 1 the purchase must also be "normal_gift", and one whose first
    /// item is 11 closes when tili_infinite is already set.
    /// </summary>
    private void _OpenByPurchaseData()
    {
        ConfigGiftBagUIData giftBagUIData = ConfigGiftBagUIDataMgr.Get(_giftDefaultData.BundleId);
        _purchaseData = ConfigPurchaseDataMgr.Get(giftBagUIData.purchase_id);
        if (_purchaseData == null && giftBagUIData.cost_type == 0)
        {
            Logger.Warning("purchaseData == null, ConfigGiftBagData id is {0}", _giftDefaultData.Id);
            Close();
            return;
        }
        bool isAllOwn = true;
        int baseId = 0;//! 礼包的对应物id
        _currGift = null;
        if (_purchaseData != null && giftBagUIData.cost_type == 0)
        {
            if (giftBagUIData.content_type != 1)
            {
                string itemIds = _purchaseData.GetItemIdToString();
                if (itemIds == "normal_gift")
                {
                    baseId = _purchaseData.GetFirstItemId();
                    if (baseId == 11)
                    {
                        if (GameData.globalData.tili_infinite > 0)
                        {
                            Logger.Warning("已经拥有无限体力");
                            Close();
                            return;
                        }
                    }
                }
                else
                {
                    Logger.Warning("{0} 不是normal_gift ", _giftDefaultData.BundleId);
                    Close();
                    return;
                }
            }
            else
            {
                if (giftBagUIData.content_type == 1)
                {
                    // For content_type 1 the last listed player the user does not own wins: items
                    // [a, b, c] with a and c unowned give baseId c.
                    for (int i = 0; i < giftBagUIData.item.Length; i++)
                    {
                        if (GameData.GetPlayerLevel(giftBagUIData.item[i]) <= 0)
                        {
                            baseId = giftBagUIData.item[i];
                        }
                    }
                }
            }
        }
        else
        {
            // No platform purchase: with cost_type 1 a content_type 1 gift always shows its first
            // listed player, owned or not; other cost types take the last unowned one as above.
            if (giftBagUIData.cost_type == 1)
            {
                if (giftBagUIData.content_type == 1)
                    baseId = giftBagUIData.item[0];
            }
            else
            {
                if (giftBagUIData.content_type == 1)
                {
                    for (int i = 0; i < giftBagUIData.item.Length; i++)
                    {
                        if (GameData.GetPlayerLevel(giftBagUIData.item[i]) <= 0)
                        {
                            baseId = giftBagUIData.item[i];
                        }
                    }
                }
            }


        }


        // A player gift is shown only while the chosen player is unowned; other content types are
        // always shown. GiftContent's type is 1 for player gifts and 0 otherwise.
        if (giftBagUIData.content_type == 1)
        {
            if (GameData.GetPlayerLevel(baseId) <= 0)
            {
                isAllOwn = false;
                _currGift = new GiftContent(baseId, giftBagUIData.purchase_id, 1, 0, giftBagUIData, _giftDefaultData.ButtonStyle, _giftDefaultData.PriceStyle);
            }
        }
        else
        {
            isAllOwn = false;
            _currGift = new GiftContent(baseId, giftBagUIData.purchase_id, 0, 0, giftBagUIData, _giftDefaultData.ButtonStyle, _giftDefaultData.PriceStyle);
        }

        // Refresh has to run before Open, because the Open override sends an event using
        // _currGift.
        if (!isAllOwn)
        {
            Refresh();
            Open();
        }
        else
        {
            Logger.Warning("已拥有:{0}", _giftDefaultData.Id);
            Close();
        }
    }

    /// <summary>
    /// Keeps the gift items that ConfigPlayerDataMgr.IsHero rejects and returns an empty list for
    /// null or empty input. The hero test reads entry i of _purchaseData's own gift list, and the
    /// kept entry comes from the list passed in.
    /// </summary>
    public List<ConfigPurchaseData.GiftData> GetGiftItems(List<ConfigPurchaseData.GiftData> purchaseDatas)
    {
        List<ConfigPurchaseData.GiftData> itemDatas = new List<ConfigPurchaseData.GiftData>();
        if (purchaseDatas != null && purchaseDatas.Count > 0)
        {
            for (int i = 0; i < purchaseDatas.Count; i++)
            {
                if (!ConfigPlayerDataMgr.IsHero(_purchaseData.GetGiftItems()[i].base_id))
                {
                    itemDatas.Add(purchaseDatas[i]);
                }
            }
        }
        return itemDatas;
    }
    /// <summary>
    /// Fills the widgets from _currGift and _purchaseData. With a purchase entry it clones one
    /// reward item per non-hero gift item and formats the price labels; without one it shows a
    /// single player item and the price in lb_price_new. The title, picture, decorations,
    /// background, button position, hot flag and tips follow in either case.
    /// </summary>
    public void Refresh()
    {

        if (_purchaseData != null)
        {
            List<ConfigPurchaseData.GiftData> purchaseDatas = _purchaseData.GetGiftItems();

            List<ConfigPurchaseData.GiftData> itemDatas = GetGiftItems(purchaseDatas);
            int num = itemDatas.Count;
            // Layout slot is min(count - 1, 4); with 3 items the slot is 2, giving x = -200, 0 and
            // 200 at y = -60.
            int index = num < 5 ? num - 1 : 4;
            for (int i = 0; i < num; i++)
            {
                GameObject item = Utils.Instantiate(itemTemplate, itemTemplate.transform.parent, false);
                item.name = string.Format("Item{0}", i);
                item.transform.localPosition = new Vector3(initPos[index].x + interval[index].x * (i % 5), initPos[index].y + interval[index].y * (int)(i / 5), initPos[index].z);
                item.SetActive(true);
                // Some UI ids override that layout: 60001, 60003, 60004, 60005 and 60008 hide the
                // clones, 60002 spaces them 210 apart from x -210 at y -75, and 60007 spaces them
                // 200 apart from x -200 at y -80. The reward item is still created for hidden
                // clones.
                if (_currGift._uiData.id == 60001)
                {
                    item.SetActive(false);
                }
                else if (_currGift._uiData.id == 60002)
                {
                    item.transform.localPosition = new Vector3(-210 + 210 * i, -75, 0);
                }
                else if (_currGift._uiData.id == 60003)
                {
                    item.SetActive(false);
                }
                else if (_currGift._uiData.id == 60004 || _currGift._uiData.id == 60005 || _currGift._uiData.id == 60008)
                {
                    item.SetActive(false);
                }
                else if (_currGift._uiData.id == 60007)
                {
                    item.transform.localPosition = new Vector3(-200 + 200 * i, -60 - 20, 0);
                }

                var data = new pbRewardItem();
                data.base_id = itemDatas[i].base_id;
                data.num = itemDatas[i].num;
                var rewardItem = new RewardWindow.RewardItem(item, data, true);
                rewardItemList.Add(rewardItem);

            }
            // An empty price string hides the label. Otherwise price_flag 0 hides it, 1 shows it
            // in white at size 42, and 2 shows it in F0C894 at size 30 and alpha 120/255; the
            // bracket tags are NGUI colour markup.
            if (_currGift.lb_price == string.Empty)
            {
                lb_price.gameObject.SetActive(false);
            }
            else
            {
                lb_price.gameObject.SetActive(true);
                if (_currGift.price_flag == 0)
                {
                    lb_price.gameObject.SetActive(false);
                    lb_price.color = Color.white;
                }
                if (_currGift.price_flag == 1)
                {
                    lb_price.alpha = 1;
                    lb_price.text = string.Format("[FFFFFF]{0}[-]", _currGift.lb_price);
                    lb_price.fontSize = 42;
                }
                else if (_currGift.price_flag == 2)
                {
                    lb_price.alpha = 120.0f / 255.0f;
                    lb_price.text = string.Format("[F0C894]{0}[-]", _currGift.lb_price);
                    lb_price.fontSize = 30;
                }
            }

            // The original price text is filled in, but this label ends up hidden in both
            // branches, as does lb_price_new on this path.
            if (_currGift.lb_init_price == string.Empty)
            {
                lb_init_price.gameObject.SetActive(false);
            }
            else
            {
                lb_init_price.text = _currGift.lb_init_price;
                lb_init_price.gameObject.SetActive(false);
            }
            lb_price_new.gameObject.SetActive(false);

        }
        else
        {
            // With no purchase entry only uiData.item[0] is shown, with count 1 in the first slot
            // at (-200, -60), and the title sprite takes that player's config name unless tip_1
            // replaces it below; ConfigPlayerDataMgr.Get has to find that player.
            GameObject item = Utils.Instantiate(itemTemplate, itemTemplate.transform.parent, false);
            item.name = string.Format("Item{0}", 0);
            item.transform.localPosition = new Vector3(initPos[0].x + interval[0].x * (0 % 5), initPos[0].y + interval[0].y * (int)(0 / 5), initPos[0].z);
            item.SetActive(true);
            var data = new pbRewardItem();
            data.base_id = _currGift._uiData.item[0];
            data.num = 1;
            var rewardItem = new RewardWindow.RewardItem(item, data, false);
            rewardItemList.Add(rewardItem);
            ConfigPlayerData playerData = ConfigPlayerDataMgr.Get(_currGift._uiData.item[0]);
            title.spriteName = playerData.name;

            if (_currGift.lb_price_new == string.Empty)
            {
                lb_price_new.gameObject.SetActive(false);
            }
            else
            {
                lb_price_new.gameObject.SetActive(true);
                lb_price_new.text = _currGift.lb_price_new;
            }

            lb_price.gameObject.SetActive(false);
            lb_init_price.gameObject.SetActive(false);
        }

        // Button text precomputed by GiftContent from the button style.
        lb_ok.text = _currGift.sp_btn;

        // Each tip field turns its widget on when non-empty and moves it to the configured
        // position; tip_1 overrides the title sprite set in the branch without a purchase entry.
        if (_currGift.tip_1 != string.Empty)
        {
            title.spriteName = _currGift.tip_1;
            title.MakePixelPerfect();
            title.gameObject.SetActive(true);
            title.transform.localPosition = new Vector3(_currGift._uiData.GetTipPosition1()[0], _currGift._uiData.GetTipPosition1()[1], 0);
        }
        else
        {
            title.gameObject.SetActive(false);
        }
        // The title backing shows for any non-zero tip_2.
        sp_bg.SetActive(_currGift.tip_2 != 0);

        if (_currGift.tip_3 != string.Empty)
        {
            Utils.SetUITexture(sp_pic, _currGift.tip_3, true);
            sp_pic.gameObject.SetActive(true);
            sp_pic.transform.localPosition = new Vector3(_currGift._uiData.GetTipPosition3()[0], _currGift._uiData.GetTipPosition3()[1], 0);
        }
        else
        {
            sp_pic.gameObject.SetActive(false);
        }
        if (_currGift.tip_4 != string.Empty)
        {
            sp_dec.spriteName = _currGift.tip_4;
            sp_dec.MakePixelPerfect();
            sp_dec.gameObject.SetActive(true);
            sp_dec.transform.localPosition = new Vector3(_currGift._uiData.GetTipPosition4()[0], _currGift._uiData.GetTipPosition4()[1], 0);
        }
        else
        {
            sp_dec.gameObject.SetActive(false);
        }

        if (_currGift.tip_5 != string.Empty)
        {
            Utils.SetUITexture(sp_dec2, _currGift.tip_5, false);
            sp_dec2.MakePixelPerfect();
            sp_dec2.gameObject.SetActive(true);
            sp_dec2.transform.localPosition = new Vector3(_currGift._uiData.GetTipPosition5()[0], _currGift._uiData.GetTipPosition5()[1], 0);
        }
        else
        {
            sp_dec2.gameObject.SetActive(false);
        }

        // An empty bg_flag disables only the background texture component, so child widgets under
        // BG, such as the title, can still show.
        if (_currGift._uiData.bg_flag == string.Empty)
        {
            bg.enabled = false;
        }
        else
        {
            Utils.SetUITexture(bg, _currGift._uiData.bg_flag, true);
            bg.enabled = true;
        }
        // The button keeps its prefab position unless btn_tr is set.
        if (_currGift._uiData.btn_tr != string.Empty)
        {
            btn_ok.transform.localPosition = new Vector3(_currGift._uiData.GetBtnPosition()[0], _currGift._uiData.GetBtnPosition()[1], 0);
        }

        hot_flag.gameObject.SetActive(_currGift._uiData.bg_flag2 == 1);

        // The title effect appears only for these two purchase ids; the button effect is always on
        // while open, and Close turns both off.
        title_eff.SetActive(_purchaseData != null && (_purchaseData.id == 40070401 || _purchaseData.id == 40060401));
        btn_eff.SetActive(true);

        if (_currGift._uiData.tips_tr.Equals(string.Empty))
        {
            sp_lab.gameObject.SetActive(false);
        }
        else
        {
            sp_lab.text = _currGift._uiData.tips_tr;
            sp_lab.gameObject.SetActive(true);
        }

        // Hint under the button only for player gifts that list more than one player.
        btn_tips.SetActive(_currGift._uiData.content_type == 1 && _currGift._uiData.item.Length > 1);
    }

    /// <summary>
    /// Plays the OK button animation every 5 seconds for as long as the coroutine runs; OnActive
    /// starts a new one on every activation.
    /// </summary>
    private IEnumerator PlayButtonEffect()
    {
        while (true)
        {
            yield return new WaitForSeconds(5);
            PlayBtnEffect();
        }

    }

    /// <summary>
    /// Waits 0.6 seconds, then starts the platform purchase the same way the button does.
    /// </summary>
    private IEnumerator BuyGiftBagDelay()
    {
        yield return new WaitForSeconds(0.6f);
        BuyGiftBag();
    }

    /// <summary>
    /// Needs an Animation component on the OK button object.
    /// </summary>
    public void PlayBtnEffect()
    {
        btn_ok.GetComponent<Animation>().Play();
    }

    /// <summary>
    /// Decides whether a gift popup may show now and, past the validity check, makes data the
    /// current gift even when it then returns false. Null or Valid == 0 is rejected first.
    /// PopupFreq 1 passes only while the open count under "&lt;id&gt;_&lt;device id&gt;" is below
    /// 1, PopupFreq 2 only when the last showing was on another day, and PopupFreq 3 always;
    /// CheckOpenContent then decides. Any other frequency is rejected.
    /// </summary>
    public bool CheckOpen(GiftDefaultData data)
    {
        if (data == null || data.Valid == 0)
        {
            return false;
        }

        _giftDefaultData = data;
        _currId = data.Id;

        bool isTrue = false;

        string giftBagId = string.Format("{0}_{1}", _currId, SystemInfo.deviceUniqueIdentifier);
        GiftBagData giftData = GameData.GetGiftBagDataById(giftBagId);
        Logger.Debug("CheckOpen giftBagId == " + giftBagId);
        if (data.PopupFreq == 1)
        {
            if (giftData != null && giftData.open_times >= 1)
            {
                Logger.Debug("giftData.open_times = " + giftData.open_times + " " + data.BundleId + " 每次登录弹一次 已弹过!");
                return false;
            }
            else
            {
                if (CheckOpenContent(data))
                {
                    return true;
                }
                return false;
            }

        }
        else if (data.PopupFreq == 2)
        {
            if (giftData != null && GameMgr.DiffDay(giftData.open_timestamp) == 0)
            {
                Logger.Debug("每天登录弹一次 已弹过!");
                return false;
            }
            else
            {
                if (CheckOpenContent(data))
                {
                    return true;
                }
                return false;
            }

        }
        else if (data.PopupFreq == 3)
        {
            if (CheckOpenContent(data))
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Returns false when a platform-paid gift has no purchase entry, when its buy quota is used
    /// up, when the Max from GetDungeonMinMax does not exceed Open_lv, when the first item is 11
    /// and tili_infinite is set, when every listed player is owned, or when a location-bound gift
    /// does not match the current dungeon.
    /// </summary>
    public bool CheckOpenContent(GiftDefaultData data)
    {

        bool isTrue = true;
        ConfigGiftBagUIData giftBagUIData = ConfigGiftBagUIDataMgr.Get(data.BundleId);
        var purchaseData = ConfigPurchaseDataMgr.Get(giftBagUIData.purchase_id);
        List<ConfigPurchaseData> purchaseDatas = new List<ConfigPurchaseData>();
        Logger.Debug("uiData.cost_type == " + giftBagUIData.cost_type);
        if (purchaseData == null && giftBagUIData.cost_type == 0)
        {
            Logger.Debug("没有该计费点!");
            return false;
        }
        // This record is keyed by the bundle id alone, not by the "<id>_<device id>" key used for
        // popup counts.
        string giftBagId = string.Format("{0}", data.BundleId);
        GiftBagData giftData = GameData.GetGiftBagDataById(giftBagId);
        if (giftData != null && giftData.buy_num >= purchaseData.quota_num && purchaseData.quota == 1)
        {
            Logger.Debug("已购买过限购类型为1的该礼包! " + giftBagId);
            return false;
        }
        int baseId = 0;//! 礼包的对应物id
        if (purchaseData != null)
        {
            PurchaseData giftD = GameData.GetPurchaseDataById(purchaseData.id);
            // Quota 2 limits buys per local calendar day: the stored buy time and now, both
            // seconds since the Unix epoch turned into local dates, must share day, month and year
            // for buy_num to count. Quota 1 is a lifetime limit: buy_num at or above quota_num
            // blocks the popup.
            if (giftD != null && purchaseData.quota == 2)
            {
                System.DateTime sendDt = (Utils.UnixEpoch + TimeSpan.FromMilliseconds(giftD.buy_timestamp * 1000L)).ToLocalTime();
                System.DateTime nowDt = (Utils.UnixEpoch + TimeSpan.FromMilliseconds(Clock.Instance.seconds * 1000L)).ToLocalTime();
                if (sendDt.Day == nowDt.Day && sendDt.Month == nowDt.Month && sendDt.Year == nowDt.Year)
                {
                    if (giftD.buy_num >= purchaseData.quota_num)
                    {
                        Logger.Debug("限购类型为2的礼包已超过购买次数! " + giftBagId);
                        return false;
                    }
                }
            }
            else if (giftD != null && purchaseData.quota == 1)
            {
                if (giftD.buy_num >= purchaseData.quota_num)
                {
                    Logger.Debug("已购买过限购类型为1的该礼包! " + giftBagId);
                    return false;
                }
            }
            int Min = 0;
            int Max = 0;
            GameData.GetDungeonMinMax(ref Min, ref Max);
            // Progress gate: the Max from GetDungeonMinMax must be strictly greater than Open_lv,
            // so an Open_lv of 10 needs at least 11.
            if (Max <= data.Open_lv)
            {
                Logger.Debug("没通关对应关卡!");
                return false;
            }
            string itemIds = purchaseData.GetItemIdToString();

            // Unlike _OpenByPurchaseData, a purchase that is not "normal_gift" is only logged here
            // and does not reject the gift.
            if (itemIds == "normal_gift")
            {
                baseId = purchaseData.GetFirstItemId();

                if (baseId == 11)
                {
                    if (GameData.globalData.tili_infinite > 0)
                    {
                        Logger.Debug("已购买过无限体力!");
                        return false;
                    }
                }
                else if (baseId == 12)
                {
                }
            }
            else
            {
                Logger.Debug("{0} 不是normal_gift", data.BundleId);
            }

            bool isAllOwn = true;

            // content_type 1 passes when at least one listed player has level 0 or below; other
            // content types always pass this test.
            if (giftBagUIData.content_type == 1)
            {
                for (int i = 0; i < giftBagUIData.item.Length; i++)
                {
                    baseId = giftBagUIData.item[i];
                    if (GameData.GetPlayerLevel(baseId) <= 0)
                    {
                        isAllOwn = false;
                        purchaseDatas.Add(purchaseData);
                    }
                }
            }
            else
            {
                isAllOwn = false;
                purchaseDatas.Add(purchaseData);
            }
            if (!isAllOwn)
            {
                if (giftBagUIData.content_type != 1 && giftBagUIData.content_type != 2)
                {
                    isTrue = true;
                }
                else
                {
                    isTrue = true;
                }
            }
            else
            {
                Logger.Debug("isAllOwn is true!" + giftBagUIData.purchase_id);
                return false;
            }



            // LocationId 5, the value of GiftLocationType.LevelWindow, ties the gift to the
            // dungeon ids in LocationArgs and passes only when MapWindow.curDungeonId is one of
            // them; with no args the tie does not apply.
            if (data.LocationArgs != null && data.LocationArgs.Length > 0 && data.LocationId == 5)
            {
                bool isLevelId = false;
                for (int i = 0; i < data.LocationArgs.Length; i++)
                {
                    if (MapWindow.curDungeonId == data.LocationArgs[i])
                    {
                        isLevelId = true;
                        break;
                    }
                }
                isTrue = isLevelId;
                Logger.Debug("isLevelId is " + isLevelId);
            }

        }
        else
        {
            // Without a purchase entry only the ownership test applies; quotas, progress and
            // location are not checked.
            bool isAllOwn = true;

            if (giftBagUIData.content_type == 1)
            {
                for (int i = 0; i < giftBagUIData.item.Length; i++)
                {
                    baseId = giftBagUIData.item[i];
                    if (GameData.GetPlayerLevel(baseId) <= 0)
                    {
                        isAllOwn = false;
                        purchaseDatas.Add(purchaseData);
                    }
                }
            }
            else
            {
                isAllOwn = false;
                purchaseDatas.Add(purchaseData);
            }
            if (!isAllOwn)
            {
                if (giftBagUIData.content_type != 1 && giftBagUIData.content_type != 2)
                {
                    isTrue = true;
                }
                else
                {
                    isTrue = true;
                }
            }
            else
            {
                Logger.Debug("isAllOwn is true!" + giftBagUIData.purchase_id);
                return false;
            }
        }




        return isTrue;
    }

    /// <summary>
    /// Display strings and flags for one opened gift, built from its UI config and purchase entry.
    /// Refresh reads the price labels, button text, tips and price_flag; icon and num hold up to
    /// three gift item names and counts.
    /// </summary>
    private class GiftContent
    {
        public int baseId;
        public int purchaseId;
        public int type;
        public int forceBuy;
        public int[] num;
        public string[] icon;
        public string lb_price;
        public string lb_init_price;
        public string lb_price_new;
        public string sp_btn;
        public string tip_1;
        public int tip_2;
        public string tip_3;
        public string tip_4;
        public string tip_5;
        public int price_flag;
        public int btn_flag;
        public int hot_flag;
        public ConfigGiftBagUIData _uiData;

        /// <summary>
        /// Prices are stored in hundredths: 600 gives "6" followed by text entry 11, 50 gives "0.5"
        /// and 5 gives "0.05". Integer division drops the remainder, so 150 shows as "1". The
        /// original price gets text entry 12 in front and the same formatting.
        /// </summary>
        public GiftContent(int _id, int _purchaseId, int _type, int _forceBuy, ConfigGiftBagUIData uiData, int button_style, int price_style)
        {
            baseId = _id;
            purchaseId = _purchaseId;
            type = _type;
            forceBuy = _forceBuy;
            _uiData = uiData;
            hot_flag = uiData.bg_flag2;

            ConfigMultilingualData moneySinal = ConfigMultilingualDataMgr.Get(12);
            ConfigMultilingualData money_icon = ConfigMultilingualDataMgr.Get(11);
            ConfigPurchaseData purchaseData = ConfigPurchaseDataMgr.Get(uiData.purchase_id);
            if (purchaseData != null)
            {
                if (purchaseData.price == 0)
                {
                    lb_price = string.Empty;
                }
                else if (purchaseData.price >= 100)
                {
                    lb_price = string.Format("{0}{1}", purchaseData.price / 100, money_icon.value);
                }
                else if (purchaseData.price >= 10)
                {
                    lb_price = string.Format("0.{0}{1}", purchaseData.price / 10, money_icon.value);
                }
                else
                {
                    lb_price = string.Format("0.0{0}{1}", purchaseData.price, money_icon.value);
                }
                if (purchaseData.init_price == 0)
                {
                    lb_init_price = string.Empty;
                }
                else if (purchaseData.init_price >= 100)
                {
                    lb_init_price = string.Format("{0}{1}{2}", moneySinal.value, purchaseData.init_price / 100, money_icon.value);
                }
                else if (purchaseData.init_price >= 10)
                {
                    lb_init_price = string.Format("{0}0.{1}{2}", moneySinal.value, purchaseData.init_price / 10, money_icon.value);
                }
                else
                {
                    lb_init_price = string.Format("{0}0.0{1}{2}", moneySinal.value, purchaseData.init_price, money_icon.value);
                }

                lb_price_new = string.Empty;
                // At most three gift items are recorded; slots past the item count are blanked,
                // and a slot whose item has no item config keeps a null name and a zero count.
                icon = new string[3];
                num = new int[3];
                List<ConfigPurchaseData.GiftData> purchaseDatas = purchaseData.GetGiftItems();
                int l = purchaseDatas != null ? purchaseDatas.Count : 0;
                if (l >= 3) l = 3;
                if (purchaseDatas != null)
                {
                    for (int j = 0; j < l; j++)
                    {

                        ConfigItemData itemData = ConfigItemDataMgr.Get(purchaseDatas[j].base_id);
                        if (itemData != null)
                        {
                            icon[j] = itemData.name;
                            num[j] = purchaseDatas[j].num;
                        }
                    }
                    for (int j = l; j < 3; j++)
                    {
                        icon[j] = string.Empty;
                        num[j] = 0;
                    }
                }
                else
                {
                    for (int j = 0; j < 3; j++)
                    {
                        icon[j] = string.Empty;
                        num[j] = 0;
                    }
                }
            }
            else
            {

                // Without a purchase entry the price comes from the UI config string in
                // hundredths, so "3000" gives "30" in lb_price_new and "0" leaves it empty; both
                // platform price labels stay empty and icon and num are not allocated.
                if (int.Parse(_uiData.price) == 0)
                {
                    lb_price_new = string.Empty;

                }
                else
                {
                    lb_price_new = string.Format("{0}", int.Parse(_uiData.price) / 100);
                }
                lb_price = string.Empty;
                lb_init_price = string.Empty;

            }

            Logger.Debug("button_style == " + button_style);

            // Button text: style 1 uses text entry 27, style 2 entry 17, and style 0 the platform
            // price followed by entry 25, with literal "\n" turned into line breaks; any other
            // style leaves sp_btn unset.
            btn_flag = button_style;
            if (btn_flag == 1)
            {
                ConfigMultilingualData testData = ConfigMultilingualDataMgr.Get(27);
                sp_btn = testData.value;
            }
            else if (btn_flag == 2)
            {
                ConfigMultilingualData testData = ConfigMultilingualDataMgr.Get(17);
                sp_btn = testData.value;
            }
            else
            {
                if (btn_flag == 0)
                {
                    ConfigMultilingualData testData = ConfigMultilingualDataMgr.Get(25);
                    sp_btn = string.Format("{0} {1}", lb_price, testData.value).Replace("\\n", "\n");

                }
            }

            tip_1 = uiData.tip1_list;
            tip_2 = uiData.tip2_list;
            tip_3 = uiData.tip3_list;
            tip_4 = uiData.tip4_list;
            tip_5 = uiData.tip5_list;
            Logger.Debug(" tip_1 = " + tip_1 + " tip_2 = " + tip_2 + " tip_3 = " + tip_3 + " tip_4 = " + tip_4 + " tip_5 = " + tip_5);

            price_flag = price_style;
        }

        /// <summary>
        /// Resets ids, counts and texts; it indexes icon and num, so it needs content built with a
        /// purchase entry, where both arrays exist.
        /// </summary>
        public void Clear()
        {
            baseId = 0;
            purchaseId = 0;
            type = 0;
            forceBuy = 0;
            for (int i = 0; i < 3; i++)
            {
                icon[i] = string.Empty;
                num[i] = 0;
            }
            lb_price = string.Empty;
            lb_init_price = string.Empty;
            sp_btn = string.Empty;
        }
    }

    /// <summary>
    /// Settings record for one popup entry. CheckOpen and CheckOpenContent read Id, Valid,
    /// PopupFreq, Open_lv, BundleId, LocationId and LocationArgs; GiftContent receives ButtonStyle
    /// and PriceStyle; the Open override reads PopupFreq again to record showings.
    /// </summary>
    public class GiftDefaultData
    {
        int id;
        int bundle_id;
        int valid;
        int priority;
        int location_id;
        int[] location_args;
        int popup_freq;
        int button_style;
        int open_lv;
        int anniu_style;
        int cost_type;
        int price_style;
        int btn_close_style;
        int hot_flag;

        public GiftDefaultData()
        {

        }

        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public int BundleId
        {
            get
            {
                return bundle_id;
            }
            set
            {
                bundle_id = value;
            }
        }

        public int Valid
        {
            get
            {
                return valid;
            }
            set
            {
                valid = value;
            }
        }

        public int Priority
        {
            get
            {
                return priority;
            }
            set
            {
                priority = value;
            }
        }

        public int LocationId
        {
            get
            {
                return location_id;
            }
            set
            {
                location_id = value;
            }
        }

        /// <summary>
        /// Dungeon ids, consulted only when LocationId is 5.
        /// </summary>
        public int[] LocationArgs
        {
            get
            {
                return location_args;
            }
            set
            {
                location_args = value;
            }
        }

        public int PopupFreq
        {
            get
            {
                return popup_freq;
            }
            set
            {
                popup_freq = value;
            }
        }

        public int ButtonStyle
        {
            get
            {
                return button_style;
            }
            set
            {
                button_style = value;
            }
        }

        /// <summary>
        /// Compared with the Max from GetDungeonMinMax, which must be strictly greater for the gift
        /// to show.
        /// </summary>
        public int Open_lv
        {
            get
            {
                return open_lv;
            }
            set
            {
                open_lv = value;
            }
        }

        public int HotFlag
        {
            get
            {
                return hot_flag;
            }
            set
            {
                hot_flag = value;
            }
        }

        public int BtnCloseStyle
        {
            get
            {
                return btn_close_style;
            }
            set
            {
                btn_close_style = value;
            }
        }

        public int AnniuStyle
        {
            get
            {
                return anniu_style;
            }
            set
            {
                anniu_style = value;
            }
        }

        public int PriceStyle
        {
            get
            {
                return price_style;
            }
            set
            {
                price_style = value;
            }
        }
    }

    /// <summary>
    /// Turns on the close button; OnUpdate calls it once the delay timer expires.
    /// </summary>
    private void ShowCloseBtn()
    {
        btn_close.gameObject.SetActive(true);
    }
    /// <summary>
    /// Used by sdk_logic 1 in BuyGiftByDiamond; the request it schedules reads CurPurchaseData when
    /// the wait ends, so that value must be set before calling.
    /// </summary>
    public void DelayClickBuyPlayerBag()
    {
        StartCoroutine(ClickBuyPlayerBag());
    }
    /// <summary>
    /// After 1.6 seconds, tags the response as a player-bag purchase and requests whatever
    /// CurPurchaseData holds at that moment.
    /// </summary>
    private IEnumerator ClickBuyPlayerBag()
    {
        yield return new WaitForSeconds(1.6f);
        PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyPlayerBag;
        PluginRequest.Instance.Purchase(ConfigPurchaseDataMgr.CurPurchaseData, string.Empty);
    }
}
