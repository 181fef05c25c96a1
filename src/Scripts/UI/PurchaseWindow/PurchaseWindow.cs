/*
 * A two-tab shop window over four scroll lists. The prop tab fills lists one and two with
 * BoxTreasure and Gift purchases, and the resource tab fills lists three and four with Gold and
 * Tili purchases. Each list is built from ConfigPurchaseDataMgr rows wrapped in PurchaseAdItemData
 * and bound by OnInitItem. main_type picks the tab and survives Close, so OpenByMainType or a tab
 * button decides what the next activation builds. The public Reward methods take the purchase from
 * ConfigPurchaseDataMgr.CurPurchaseData, update GameData items, counters and daily quotas, and
 * refresh the rows. PurchaseItemInfoPanel shows a purchase's gift icons and owns the clones it
 * creates.
 */
using System.Collections.Generic;
using Object = UnityEngine.Object;
using DG.Tweening;
using UnityEngine;


public class PurchaseWindow : SingletonWindow<PurchaseWindow>
{
    /// <summary>
    /// Each of the four lists has a matching set of fields: scroll view, ScrollViewEx, panel, arrow
    /// node, title node and title label. OnStart resolves the scroll view, ScrollViewEx, panel and
    /// m_Item*Prefab of a list from the same node.
    /// </summary>
    UIScrollView m_scv_first;
    GameObject m_ItemFirstPrefab;
    ScrollViewEx _firstSCVEx;
    UIPanel m_panel_first;
    GameObject sp_jt_first;
    GameObject first_title;
    UIScrollView m_scv_second;
    GameObject m_ItemSecondPrefab;
    ScrollViewEx _secondSCVEx;
    UIPanel m_panel_second;
    GameObject sp_jt_second;
    GameObject second_title;

    UIScrollView m_scv_three;
    GameObject m_ItemThreePrefab;
    ScrollViewEx _threeSCVEx;
    UIPanel m_panel_three;
    GameObject sp_jt_three;
    GameObject three_title;
    UIScrollView m_scv_fourth;
    GameObject m_ItemFourthPrefab;
    ScrollViewEx _fourthSCVEx;
    UIPanel m_panel_fourth;
    GameObject sp_jt_fourth;
    GameObject fourth_title;


    GameObject m_itemPrefab;
    GameObject m_itemAdPrefab;
    GameObject m_itemPrefab2;
    GameObject itemInfoPanel;

    UILabel lab_res;
    UILabel lab_prop;

    UILabel first_lab;
    UILabel second_lab;
    UILabel three_lab;
    UILabel fourth_lab;

    UISprite btn_res;
    UISprite btn_prop;

    GameObject firstPanel;
    GameObject secondPanel;
    GameObject threePanel;
    GameObject fourthPanel;

    /// <summary>
    /// Defaults to Main_Prop and is not reset on close, so OpenByMainType only has to set it before
    /// calling Open.
    /// </summary>
    ConfigPurchaseDataMgr.PurchaseMainType main_type = ConfigPurchaseDataMgr.PurchaseMainType.Main_Prop;

    /// <summary>
    /// Shared by all four Init methods: each one sets it before querying ConfigPurchaseDataMgr, but
    /// InitFirstDatas, InitSecondDatas and InitFourthDatas do so only under a main_type condition.
    /// When that condition fails, the query uses whatever value the previous Init call left.
    /// </summary>
    ConfigPurchaseDataMgr.PurchaseType type;

    /// <summary>
    /// Read by ClickPurchase only after its 1.6 second wait, so it must be assigned before that
    /// wait ends.
    /// </summary>
    public ConfigPurchaseData curPurchaseData;

    PurchaseItemInfoPanel mInfoPanel;

    public PurchaseWindow()
        : base(WindowDef.LayerType.Panel2)
    {
    }

    public override string Bundle
    {
        get
        {
            // Any platform id other than 6 loads the _IOS bundle.
            if (GameDef.PlatformId == 6)
                return "PurchaseWindow";
            else
                return "PurchaseWindow_IOS";
        }
    }

    public void OpenByMainType(ConfigPurchaseDataMgr.PurchaseMainType m_type = ConfigPurchaseDataMgr.PurchaseMainType.Main_Prop)
    {
        main_type = m_type;
        Open();
    }

    public override void Open()
    {
        base.Open();
    }



    protected override void OnStart()
    {
        base.OnStart();
        lab_res = Find("AnchorTop/btn_res/Label").GetComponent<UILabel>();
        lab_prop = Find("AnchorTop/btn_prop/Label").GetComponent<UILabel>();

        m_scv_first = Find<UIScrollView>("AnchorTop/First/SCV_Items");
        m_scv_second = Find<UIScrollView>("AnchorTop/Second/SCV_Diamond");
        m_scv_three = Find<UIScrollView>("AnchorTop/Three/SCV_Three");
        m_scv_fourth = Find<UIScrollView>("AnchorTop/Fourth/SCV_Fourth");

        _firstSCVEx = Find<ScrollViewEx>("AnchorTop/First/SCV_Items");
        _secondSCVEx = Find<ScrollViewEx>("AnchorTop/Second/SCV_Diamond");
        _threeSCVEx = Find<ScrollViewEx>("AnchorTop/Three/SCV_Three");
        _fourthSCVEx = Find<ScrollViewEx>("AnchorTop/Fourth/SCV_Fourth");

        m_panel_first = Find<UIPanel>("AnchorTop/First/SCV_Items");
        m_panel_second = Find<UIPanel>("AnchorTop/Second/SCV_Diamond");
        m_panel_three = Find<UIPanel>("AnchorTop/Three/SCV_Three");
        m_panel_fourth = Find<UIPanel>("AnchorTop/Fourth/SCV_Fourth");

        m_ItemFirstPrefab = Find("AnchorTop/First/SCV_Items");
        m_ItemSecondPrefab = Find("AnchorTop/Second/SCV_Diamond");
        m_ItemThreePrefab = Find("AnchorTop/Three/SCV_Three");
        m_ItemFourthPrefab = Find("AnchorTop/Fourth/SCV_Fourth");

        // The arrow Panel nodes are shown only when their list has enough rows to scroll; see the
        // Init methods.
        sp_jt_first = Find("AnchorTop/First/Panel");
        sp_jt_second = Find("AnchorTop/Second/Panel");
        sp_jt_three = Find("AnchorTop/Three/Panel");
        sp_jt_fourth = Find("AnchorTop/Fourth/Panel");

        m_itemPrefab = Find("AnchorCenter/PurchaseItem");
        m_itemAdPrefab = Find("AnchorCenter/PurchaseAdItem");
        m_itemPrefab2 = Find("AnchorCenter/PurchaseItem2");

        first_lab = Find<UILabel>("AnchorTop/First/Title/Label");
        second_lab = Find<UILabel>("AnchorTop/Second/Title/Label");
        three_lab = Find<UILabel>("AnchorTop/Three/Title/Label");
        fourth_lab = Find<UILabel>("AnchorTop/Fourth/Title/Label");
        first_title = Find("AnchorTop/First/Title");
        second_title = Find("AnchorTop/Second/Title");
        three_title = Find("AnchorTop/Three/Title");
        fourth_title = Find("AnchorTop/Fourth/Title");

        itemInfoPanel = Find("AnchorCenter/ItemInfoPanel");
        // The wrapper is created once, and its constructor caches the box sprite and the icon
        // template under the info panel.
        mInfoPanel = new PurchaseItemInfoPanel(itemInfoPanel);

        btn_res = Find<UISprite>("AnchorTop/btn_res");
        btn_prop = Find<UISprite>("AnchorTop/btn_prop");

        firstPanel = Find("AnchorTop/First");
        secondPanel = Find("AnchorTop/Second");
        threePanel = Find("AnchorTop/Three");
        fourthPanel = Find("AnchorTop/Fourth");

        Register("AnchorTL/Panel/btn_back").onClick = OnClickClose;
        Register("AnchorTop/btn_res").onClick = OnClickResource;
        Register("AnchorTop/btn_prop").onClick = OnClickProp;
        Register("AnchorCenter/ItemInfoPanel/box_close").onClick = OnClickCloseItemPanel;
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        // Only the two lists of the current tab are built here. The Init methods hide the other
        // pair: InitFirstDatas hides threePanel, InitThreeDatas hides firstPanel, and lists two
        // and four do the same to each other.
        if (active)
        {
            if (main_type == ConfigPurchaseDataMgr.PurchaseMainType.Main_Prop)
            {
                InitFirstDatas();
                InitSecondDatas();
            }
            else
            {
                InitThreeDatas();
                InitFourthDatas();
            }
            UpdateBtnState(main_type == ConfigPurchaseDataMgr.PurchaseMainType.Main_Prop);
            itemInfoPanel.SetActive(false);

            // The default gift list is copied into a new list, and that copy is passed to
            // RandomSortList. GetData picks an entry from the result, and GiftBagWindow opens only
            // if its CheckOpen accepts that entry.
            if (ConfigGiftDefaultDataMgr.IsVaild()&&ConfigGiftDefaultDataMgr.PurchaseDefaultGiftDatas.Count>0)
            {
                List<GiftBagWindow.GiftDefaultData> m_GDDatas = new List<GiftBagWindow.GiftDefaultData>();
                for (int i = 0; i < ConfigGiftDefaultDataMgr.PurchaseDefaultGiftDatas.Count; i++)
                {
                    m_GDDatas.Add(ConfigGiftDefaultDataMgr.PurchaseDefaultGiftDatas[i]);
                }

                GiftBagWindow.GiftDefaultData m_data= ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList<GiftBagWindow.GiftDefaultData>(m_GDDatas));
                if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(m_data))
                {
                    SingletonWindow<GiftBagWindow>.Instance.Open();
                }

            }

            AudioManager.PlayWindowOpenSnd();
        }

        // Runs on both activation and deactivation. While the shop is active, SwitchToMainStyle
        // and SetPlayerCamera are called with false; when it goes inactive they are called with
        // true. The camera call is skipped if no MainManager instance exists.
        SingletonWindow<MainFrameTopWindow>.Instance.SwitchToMainStyle(!active);
        if (Module<MainManager>.Instance != null)
        {
            Module<MainManager>.Instance.SetPlayerCamera(!active);
        }

    }

    public void InitFirstDatas()
    {
        firstPanel.SetActive(true);
        threePanel.SetActive(false);
        // Spring is disabled, and the panel position and clip offset are set back to fixed values,
        // so every rebuild starts from the same scroll position instead of the last one.
        _firstSCVEx.scrollView.DisableSpring();
        m_panel_first.transform.localPosition = new Vector3(0f, -45f, 0f);
        m_panel_first.clipOffset = new Vector2(0f, 0f);

        if (main_type == ConfigPurchaseDataMgr.PurchaseMainType.Main_Prop)
        {
            type = ConfigPurchaseDataMgr.PurchaseType.BoxTreasure;
            first_lab.text = ConfigMultilingualDataMgr.Get(74).value;
            _firstSCVEx.itemStartPos = new Vector3(-190f, 50f, 0f);
            _firstSCVEx.gapDis = 65f;
            first_title.SetActive(false);

        }

        var purchaseDatas = ConfigPurchaseDataMgr
            .GetPurchaseDataByMainType(main_type, type, ConfigPurchaseDataMgr.ShopType.Purchase);
        var itemDatas = new List<ScrollItemDataEx>();
        for (int i = 0; i < purchaseDatas.Count; i++)
        {
            itemDatas.Add(new PurchaseAdItemData(purchaseDatas[i]));
        }
        _firstSCVEx.Init(itemDatas, OnInitItem);
        // Scrolling and the arrow turn on only when rows overflow the visible area. The threshold
        // is more than 2 rows under Main_Prop and more than 3 under Main_Resource; for example, 3
        // box-treasure rows enable scrolling and 2 do not.
        if (main_type == ConfigPurchaseDataMgr.PurchaseMainType.Main_Prop)
        {
            sp_jt_first.SetActive(purchaseDatas.Count > 2);
            m_scv_first.enabled = purchaseDatas.Count > 2;
        }
        else if (main_type == ConfigPurchaseDataMgr.PurchaseMainType.Main_Resource)
        {
            sp_jt_first.SetActive(purchaseDatas.Count > 3);
            m_scv_first.enabled = purchaseDatas.Count > 3;
        }
    }

    public void InitSecondDatas()
    {
        secondPanel.SetActive(true);
        fourthPanel.SetActive(false);
        _secondSCVEx.scrollView.DisableSpring();
        m_panel_second.transform.localPosition = new Vector3(0f, -180f, 0f);
        m_panel_second.clipOffset = new Vector2(0f, 0f);


        if (main_type == ConfigPurchaseDataMgr.PurchaseMainType.Main_Prop)
        {
            type = ConfigPurchaseDataMgr.PurchaseType.Gift;
            second_lab.text = ConfigMultilingualDataMgr.Get(75).value;
            _secondSCVEx.itemStartPos = new Vector3(-180f, 90f, 0f);
            _secondSCVEx.gapDis = 35f;
            second_title.SetActive(false);
        }

        var purchaseDatas = ConfigPurchaseDataMgr
            .GetPurchaseDataByMainType(main_type, type, ConfigPurchaseDataMgr.ShopType.Purchase);
        var itemDatas = new List<ScrollItemDataEx>();
        for (int i = 0; i < purchaseDatas.Count; i++)
        {
            itemDatas.Add(new PurchaseAdItemData(purchaseDatas[i]));
        }
        _secondSCVEx.Init(itemDatas, OnInitItem);
        // Here the threshold is more than 3 rows, so 4 gift rows enable scrolling and 3 leave the
        // list fixed.
        m_scv_second.enabled = purchaseDatas.Count > 3;
        sp_jt_second.SetActive(purchaseDatas.Count > 3);

    }


    public void InitThreeDatas()
    {
        firstPanel.SetActive(false);
        threePanel.SetActive(true);
        _threeSCVEx.scrollView.DisableSpring();
        m_panel_three.transform.localPosition = new Vector3(0f, -70f, 0f);
        m_panel_three.clipOffset = new Vector2(0f, 0f);


        type =ConfigPurchaseDataMgr.PurchaseType.Gold;
        three_lab.text = string.Format("{0}", ConfigMultilingualDataMgr.Get(80).value);
        // Only the y of the start position depends on the platform: 0 for platform id 6 and 15
        // otherwise.
        if (GameDef.PlatformId == 6) 
            _threeSCVEx.itemStartPos = new Vector3(-195f, 0f, 0f);
        else 
            _threeSCVEx.itemStartPos = new Vector3(-195f, 15f, 0f);
        _threeSCVEx.gapDis = 20f;

        var purchaseDatas = ConfigPurchaseDataMgr
            .GetPurchaseDataByMainType(main_type, type, ConfigPurchaseDataMgr.ShopType.Purchase);
        var itemDatas = new List<ScrollItemDataEx>();
        for (int i = 0; i < purchaseDatas.Count; i++)
        {
            itemDatas.Add(new PurchaseAdItemData(purchaseDatas[i]));
        }
        _threeSCVEx.Init(itemDatas, OnInitItem);
        m_scv_three.enabled = purchaseDatas.Count > 3;
        sp_jt_three.SetActive(purchaseDatas.Count > 3);
        three_title.SetActive(true);
    }

    public void InitFourthDatas()
    {
        secondPanel.SetActive(false);
        fourthPanel.SetActive(true);
        _fourthSCVEx.scrollView.DisableSpring();
        m_panel_fourth.transform.localPosition = new Vector3(0f, -180f, 0f);
        m_panel_fourth.clipOffset = new Vector2(0f, 0f);

        if (main_type == ConfigPurchaseDataMgr.PurchaseMainType.Main_Resource)
        {
            type = ConfigPurchaseDataMgr.PurchaseType.Tili;
            fourth_lab.text = string.Format("{0}", ConfigMultilingualDataMgr.Get(81).value);
            if (GameDef.PlatformId == 6) 
                _fourthSCVEx.itemStartPos = new Vector3(-195f, 95f, 0f);
            else 
                _fourthSCVEx.itemStartPos = new Vector3(-195f, 95f, 0f);
            _fourthSCVEx.gapDis = 25f;
            fourth_title.SetActive(true);
        }

        var purchaseDatas = ConfigPurchaseDataMgr
            .GetPurchaseDataByMainType(main_type, type, ConfigPurchaseDataMgr.ShopType.Purchase);
        var itemDatas = new List<ScrollItemDataEx>();
        for (int i = 0; i < purchaseDatas.Count; i++)
        {
            itemDatas.Add(new PurchaseAdItemData(purchaseDatas[i]));
        }
        _fourthSCVEx.Init(itemDatas, OnInitItem);
        m_scv_fourth.enabled = purchaseDatas.Count > 3;
        sp_jt_fourth.SetActive(purchaseDatas.Count > 3);
    }

    private void OnInitItem(ScrollItemEx item, ScrollItemDataEx itemData)
    {
        // Passed as the row callback to all four ScrollViewEx.Init calls, and every one of them
        // supplies PurchaseAdItemData, so the cast succeeds. After binding the row it removes any
        // SpringPanel, checking only m_scv_first.
        PurchaseAdItemData data = itemData as PurchaseAdItemData;
        PurchaseAdItem comp = item.widget.GetComponent<PurchaseAdItem>();
        comp.SetData(data);
        SpringPanel sp = m_scv_first.GetComponent<SpringPanel>();
        if (sp != null)
        {
            Object.Destroy(sp);
        }
    }

    public void ShowInfoPanel(ConfigPurchaseData data)
    {
        // The panel is shown before Refresh runs. Refresh adds clones without clearing old ones,
        // so OnClickCloseItemPanel's Destroy has to run before the next ShowInfoPanel or the icons
        // pile up.
        itemInfoPanel.SetActive(true);
        AudioManager.PlayWindowOpenSnd();
        mInfoPanel.Refresh(data);
    }

    public void OnClickClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close();
    }

    void OnClickResource(GameObject go)
    {
        // Pressing the tab that is already active does nothing, not even the click sound.
        if (main_type == ConfigPurchaseDataMgr.PurchaseMainType.Main_Resource)
        {
            return;
        }
        AudioManager.PlayBtnClickSnd();
        // main_type must change before the Init calls, because they choose the purchase types and
        // thresholds from it.
        main_type = ConfigPurchaseDataMgr.PurchaseMainType.Main_Resource;
        UpdateBtnState(false);

        InitThreeDatas();
        InitFourthDatas();

    }

    void OnClickProp(GameObject go)
    {
        if (main_type == ConfigPurchaseDataMgr.PurchaseMainType.Main_Prop)
        {
            return;
        }
        AudioManager.PlayBtnClickSnd();
        main_type = ConfigPurchaseDataMgr.PurchaseMainType.Main_Prop;
        UpdateBtnState(true);

        InitFirstDatas();
        InitSecondDatas();
    }


    void OnClickCloseItemPanel(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        itemInfoPanel.SetActive(false);
        mInfoPanel.Destroy();
    }

    /// <summary>
    /// When isShow is true the prop tab is active. The two tab sprites are swapped and flipped, and
    /// the labels get NGUI colour tags: the prop label is [FFFFFF] and the resource label is
    /// [A9D5FC] while prop is active, and the reverse when it is not.
    /// </summary>
    void UpdateBtnState(bool isShow)
    {
        if (isShow)
        {
            btn_res.spriteName = "bg-fenye001";
            btn_prop.spriteName = "bg-fenye002";
            btn_prop.flip = UIBasicSprite.Flip.Nothing;
            btn_res.flip = UIBasicSprite.Flip.Nothing;

            ConfigMultilingualData item = ConfigMultilingualDataMgr.Get(87);
            lab_res.text = string.Format("[A9D5FC]{0}[-]", item.value);
            item = ConfigMultilingualDataMgr.Get(5);
            lab_prop.text = string.Format("[FFFFFF]{0}[-]", item.value);
        }
        else
        {
            btn_res.spriteName = "bg-fenye002";
            btn_prop.spriteName = "bg-fenye001";
            btn_res.flip = UIBasicSprite.Flip.Horizontally;
            btn_prop.flip = UIBasicSprite.Flip.Horizontally;

            ConfigMultilingualData item = ConfigMultilingualDataMgr.Get(87);
            lab_res.text = string.Format("[FFFFFF]{0}[-]", item.value);
            item = ConfigMultilingualDataMgr.Get(5);
            lab_prop.text = string.Format("[A9D5FC]{0}[-]", item.value);
        }
    }

    /// <summary>
    /// The type, price and id of the purchase come from ConfigPurchaseDataMgr.CurPurchaseData,
    /// while the granted items come from the m_cpd argument. Type 3 grants the gift items, charges
    /// a price when price_type is not 1, and opens LuckyBoxWindow. Every other type closes the
    /// shop, shows RewardWindow, and then records the purchase.
    /// </summary>
    public void RewardForPurchase(ConfigPurchaseData m_cpd)
    {
        ConfigPurchaseData cpd = ConfigPurchaseDataMgr.CurPurchaseData;
        Logger.Debug("cur name = " + cpd.name + " m_cpd.name = " + m_cpd.name);
        if (cpd.type == 3)
        {//是礼包
            for (int i = 0; i < m_cpd.GetGiftItems().Count; i++)
            {
                GameData.AddItem(m_cpd.GetGiftItems()[i].base_id, m_cpd.GetGiftItems()[i].num);
                PluginRequest.Instance.GetItem(m_cpd.GetGiftItems()[i].base_id.ToString(), ConfigItemDataMgr.Get(m_cpd.GetGiftItems()[i].base_id).name, m_cpd.GetGiftItems()[i].num, "充值获得");
            }
            if (cpd.price_type != 1)
            {//砖石以外的购买方式 消耗
                // price_type minus 1 is used as the item id and price / 100 as the amount, with
                // integer division. For example, price_type 3 and price 250 remove 2 of item 2 and
                // add 2 to the spend task.
                GameData.AddItem(cpd.price_type - 1, -cpd.price / 100);
                GameData.TaskAddSpendDiamond(cpd.price / 100);
                PluginRequest.Instance.ConsumeItem(string.Format("{0}", cpd.price_type - 1), ConfigItemDataMgr.Get(cpd.price_type - 1).name, cpd.price / 100, "购买" + cpd.name);
            }
            SingletonWindow<LuckyBoxWindow>.Instance.OpenByBoxId(cpd.id);
            GameData.TaskOpenBaoXiang();
        }
        else
        {
            SingletonWindow<PurchaseWindow>.Instance.Close();
            SingletonWindow<RewardWindow>.Instance.Open(3, null, ConfigMultilingualDataMgr.Get(22).value);

            // For every type except 6, closing RewardWindow reopens the shop on the tab that was
            // active, because main_type is kept through Close.
            if (cpd.type != 6)
            {
                SingletonWindow<RewardWindow>.Instance.AddCloseHandle(() =>
                {
                    Logger.Debug("main_type = " + main_type);
                    SingletonWindow<PurchaseWindow>.Instance.OpenByMainType(main_type);
                });
            }

            //获得购买奖励
            if (cpd.price_type == 2)
            {
                // For price_type 2, the gifts are granted and item 1's count is lowered by price /
                // 100 directly through SetItemNum. The log entry takes its name from the first
                // gift, which relies on a non-null gift list having at least one entry.
                List<ConfigPurchaseData.GiftData> m_gift_data = m_cpd.GetGiftItems();
                if (m_gift_data != null)
                {
                    //list定不为0
                    for (int i = 0; i < m_gift_data.Count; i++)
                    {
                        GameData.AddItem(m_gift_data[i].base_id, m_gift_data[i].num);
                        PluginRequest.Instance.GetItem(m_gift_data[i].base_id.ToString(), ConfigItemDataMgr.Get(m_gift_data[i].base_id).name, m_gift_data[i].num, "商城购买获得");
                    }
                }
                GameData.SetItemNum(1, GameData.GetItemNum(1) - cpd.price / 100);
                GameData.TaskAddSpendDiamond(cpd.price / 100);
                PluginRequest.Instance.ConsumeItem("1", "钻石", cpd.price / 100, "购买" + (m_gift_data != null ? ConfigItemDataMgr.Get(m_gift_data[0].base_id).name : cpd.name));
            }
            //判断是否获得徽章-不做红点处理
            if (cpd.GetGiftItems() != null)
            {
                if (cpd.GetGiftItems()[0].base_id == 12)
                {
                }
            }

            if (cpd.id == 40060403)
            {
                GameData.globalData.tili_infinite = 1;
            }
            // Quota purchases are counted per day. If the stored record's buy_timestamp falls on
            // the same day, DiffDay returns 0 and buy_num goes up by one. Otherwise, or when there
            // is no record, it restarts with the current clock seconds and a count of 1. For
            // example, two buys on one day give 2, and a buy the next day gives 1.
            if (cpd.quota != 0)
            {
                PurchaseData purchase = GameData.GetPurchaseDataById(cpd.id);
                if (purchase != null)
                {
                    if (GameMgr.DiffDay(purchase.buy_timestamp) == 0)
                    {
                        purchase.buy_num += 1;
                        GameData.SetPurchaseData(purchase.purchase_id, purchase.buy_num);
                    }
                    else
                    {
                        GameData.SetPurchaseData(purchase.purchase_id, (int)(Clock.Instance.seconds), 1);
                    }
                }
                else
                {
                    GameData.SetPurchaseData(cpd.id, (int)(Clock.Instance.seconds), 1);
                }
            }
            if (cpd.type == 3)
            {//礼包
                if (GameData.GetBoxDataById(cpd.id) == null)
                {
                    GameData.SetBoxDataNum(cpd.id, 1);
                }
                else
                {
                    GameData.SetBoxDataNum(cpd.id, GameData.GetBoxDataById(cpd.id).box_num + 1);
                }
            }
            // Rows are refreshed only in the first two lists, and each list is skipped while its
            // itemsList is null. RefreshAdItem covers all four lists.
            if (_firstSCVEx.itemsList != null)
            {
                for (int i = 0; i < _firstSCVEx.itemsList.Count; i++)
                {
                    _firstSCVEx.itemsList[i].widget.GetComponent<PurchaseAdItem>().Refresh();
                }
            }
            if (_secondSCVEx.itemsList != null)
            {
                for (int i = 0; i < _secondSCVEx.itemsList.Count; i++)
                {
                    _secondSCVEx.itemsList[i].widget.GetComponent<PurchaseAdItem>().Refresh();
                }
            }
        }

    }

    /// <summary>
    /// 免费开箱
    /// </summary>
    public void RewardForFreeBox()
    {
        // Opens the lucky box for CurPurchaseData, counts a box opening, and calls
        // RefleshAdForBoxFree. It then rebuilds the first list and, if MainWindow is open, its
        // btns_tr buttons.
        ConfigPurchaseData cpd = ConfigPurchaseDataMgr.CurPurchaseData;
        SingletonWindow<LuckyBoxWindow>.Instance.OpenByBoxId(cpd.id);
        GameData.TaskOpenBaoXiang();
        GameData.globalData.RefleshAdForBoxFree();
        InitFirstDatas();
        if (SingletonWindow<MainWindow>.Instance != null && SingletonWindow<MainWindow>.Instance.IsOpened)
        {
            SingletonWindow<MainWindow>.Instance.btns_tr.Reflesh();
        }

    }

    public void RewardForFreeBoxFail()
    {
        // The failure path does the same rebuild without opening a box or updating any counters.
        InitFirstDatas();
        if (SingletonWindow<MainWindow>.Instance != null && SingletonWindow<MainWindow>.Instance.IsOpened)
        {
            SingletonWindow<MainWindow>.Instance.btns_tr.Reflesh();
        }
    }

    /// <summary>
    /// 兑换狼币  延迟进入MessageBox
    /// </summary>
    public void DelayClickPurchase()
    {
        // The purchase is started 1.6 seconds later, and only if a MessageBox is still open at
        // that moment. If it was closed during the wait, nothing is sent.
        StartCoroutine(ClickPurchase());
    }
    System.Collections.IEnumerator ClickPurchase()
    {
        yield return new WaitForSeconds(1.6f);
        if (SingletonWindow<MessageBox>.Instance != null && SingletonWindow<MessageBox>.Instance.IsOpened)
        {
            // purchaseAction is set to Action_Purchase before the request is made.
            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_Purchase;
            PluginRequest.Instance.Purchase(curPurchaseData, string.Empty);
        }

    }


    /// <summary>
    /// 刷新所有广告页
    /// </summary>
    public void RefreshAdItem()
    {
        // Each of the four lists is skipped while its itemsList is null. Otherwise every row's
        // PurchaseAdItem is refreshed in place, with no rebuild.
        if (_firstSCVEx.itemsList != null)
        {
            for (int i = 0; i < _firstSCVEx.itemsList.Count; i++)
            {
                _firstSCVEx.itemsList[i].widget.GetComponent<PurchaseAdItem>().Refresh();
            }
        }
        if (_secondSCVEx.itemsList != null)
        {
            for (int i = 0; i < _secondSCVEx.itemsList.Count; i++)
            {
                _secondSCVEx.itemsList[i].widget.GetComponent<PurchaseAdItem>().Refresh();
            }
        }
        if (_threeSCVEx.itemsList != null)
        {
            for (int i = 0; i < _threeSCVEx.itemsList.Count; i++)
            {
                _threeSCVEx.itemsList[i].widget.GetComponent<PurchaseAdItem>().Refresh();
            }
        }
        if (_fourthSCVEx.itemsList != null)
        {
            for (int i = 0; i < _fourthSCVEx.itemsList.Count; i++)
            {
                _fourthSCVEx.itemsList[i].widget.GetComponent<PurchaseAdItem>().Refresh();
            }
        }
    }
}


/// <summary>
/// The row type shared by all four lists; it only carries the config row that OnInitItem hands to
/// PurchaseAdItem.SetData.
/// </summary>
public class PurchaseAdItemData : ScrollItemDataEx
{
    public ConfigPurchaseData config;
    public PurchaseAdItemData(ConfigPurchaseData _config)
    {
        config = _config;
    }
}

/// <summary>
/// 道具详情面板
/// </summary>
public class PurchaseItemInfoPanel
{
    GameObject m_go;

    UISprite box;
    GameObject itemPrefab;
    /// <summary>
    /// Holds the clones made by Refresh; they are owned here until Destroy removes them.
    /// </summary>
    List<GameObject> itemObjs = new List<GameObject>();

    public PurchaseItemInfoPanel(GameObject go)
    {
        m_go = go;
        Init();
    }

    void Init()
    {
        box = Utils.Find<UISprite>(m_go, "box");
        itemPrefab = Utils.Find(m_go, "icon");
        itemObjs.Clear();
    }

    public void Refresh(ConfigPurchaseData data)
    {
        box.spriteName = data.icon;
        List<ConfigPurchaseData.GiftData> giftList = data.GetGiftItems();
        // GetGiftItems must not return null here, or Count throws. One clone of the icon template
        // is placed per gift, 120 units apart starting at x -240 and at y -160, so three gifts sit
        // at -240, -120 and 0.
        for (int i = 0; i < giftList.Count; i++)
        {
            GameObject go = Utils.Instantiate(itemPrefab, m_go.transform, false) as GameObject;
            go.GetComponent<UISprite>().spriteName = ConfigItemDataMgr.Get(giftList[i].base_id).icon;
            go.transform.localPosition = new Vector3(-240 + 120 * i, -160, 0);
            go.SetActive(true);

            itemObjs.Add(go);
        }
        // The template is hidden after cloning, so only the clones stay visible. Each clone was
        // switched on explicitly in the loop above.
        itemPrefab.SetActive(false);
    }

    public void Destroy()
    {
        // Only the clones are destroyed and the list emptied. The template stays, so Refresh can
        // be called again.
        for (int i = 0; i < itemObjs.Count; i++)
        {
            Object.Destroy(itemObjs[i]);
        }
        itemObjs.Clear();
    }
}
