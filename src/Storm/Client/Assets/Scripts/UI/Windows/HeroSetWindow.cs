/*
 * Builds and runs a hero lineup screen with three camp rows: HeroSetWindow creates one BattlePanel
 * per camp, and each BattlePanel creates one HeroPanel per hero in that camp. The lineup lives in
 * GameData.globalData.heroId1, heroId2 and heroId3, where 0 means an empty slot; row index 0 to 2
 * matches camp 1 to 3 and those slots. A hero click goes through the window to the row of the
 * hero's camp, and that row repaints its buttons and highlights. Opening and closing slide the
 * rows with two TweenPosition components, timed by the DoShow coroutine. Buying a hero starts in
 * CreatePlayer and finishes in CreateSuccess, with the static CurHeroId carrying the choice
 * between them.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;

public partial class HeroSetWindow : SingletonWindow<HeroSetWindow>
{
    public override string Bundle { get { return "HeroSetWindow"; } }

    /// <summary>
    /// Parent of every cloned row; also carries the two TweenPosition components that slide the
    /// screen.
    /// </summary>
    private GameObject moveObj;
    /// <summary>
    /// Row template; it is cloned once per camp and then hidden.
    /// </summary>
    private GameObject battleItem;
    /// <summary>
    /// Indexed by camp minus one, so panels[0] is camp 1.
    /// </summary>
    private List<BattlePanel> panels = new List<BattlePanel>();
    // 位置，单位px
    private Vector3 startPos = new Vector3(-720.0f, -640.0f, 0.0f);
    private Vector3 endPos = new Vector3(352.0f, -640.0f, 0.0f);
    /// <summary>
    /// Taken from GetComponents order: firstTP is played by Show(false) on opening, and secondTP by
    /// Show(true) on closing.
    /// </summary>
    private TweenPosition firstTP;
    private TweenPosition secondTP;
    private UILabel tips;
    private bool ismoving = false;
    /// <summary>
    /// Invoked at the end of the opening slide, but only when it is non-null.
    /// </summary>
    private System.Action open_end_cb;

    /// <summary>
    /// Static so that the hero picked in CreatePlayer is still known when CreateSuccess runs later,
    /// including when it runs from PurchaseForCreate.
    /// </summary>
    public static int CurHeroId;
    /// <summary>
    /// Entry i is true when slot i+1 holds a hero. It is written only by RefreshBattleFlag, so it
    /// can lag GameData until that method runs.
    /// </summary>
    public static bool[] hasHeroFlags = new bool [3];

    public HeroSetWindow() : base(WindowDef.LayerType.Panel4) { }

    /// <summary>
    /// 返回键
    /// </summary>
    public void OnClose()
    {
        // Plays the closing slide first; the window is closed and the other windows are refreshed
        // only after the wait in CloseWithCb.
        CloseWithCb(() => {
            Close();
            // Main window players are refreshed only when BornWindow is not open.
            if (!SingletonWindow<BornWindow>.Instance.IsOpened)
            {
                SingletonWindow<MainWindow>.Instance.player.RefleshAllPlayer();
            }
            SingletonWindow<MainWindow>.Instance.btns_tl.HeroBtnEff(false);
            if (SingletonWindow<MapWindow>.Instance != null && SingletonWindow<MapWindow>.Instance.IsOpened)
            {
                SingletonWindow<MapWindow>.Instance.RefleshHero();
            }
            // Continues the guide on the main window once this one is gone.
            GuideWindow.DoGuide(SingletonWindow<MainWindow>.Instance.Bundle);
        });
    }

    protected override void OnStart()
    {
        base.OnStart();

        moveObj = Find("AnchorTR/move");
        battleItem = Find("AnchorTR/move/hero");
        tips = Find<UILabel>("AnchorTR/move/tips");

        // One row per camp, with i+1 as the camp id. Rows are spaced 275 px apart: camp 1 sits at
        // y 0, camp 2 at -275 and camp 3 at -550.
        for (int i = 0; i < 3; i++)
        {
            List<ConfigPlayerData> datas = ConfigPlayerDataMgr.GetHeroListByCamp(i + 1);
            GameObject battlePanel = Utils.Instantiate(battleItem, moveObj.transform, false);
            battlePanel.transform.localPosition = new Vector3(0, -275 * i, 0);

            BattlePanel panel = new BattlePanel(battlePanel, datas, i);
            panels.Add(panel);
        }
        // Hidden after cloning so that only the three clones are visible.
        battleItem.SetActive(false);
        // Needs at least two TweenPosition components on moveObj, or the indexing below throws.
        TweenPosition[] tps = moveObj.GetComponents<TweenPosition>();
        firstTP = tps[0];
        secondTP = tps[1];

        Register(Find("AnchorTR/move/btn_close")).onClick = _OnClickClose;
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);
		if (active)
		{
            AudioManager.PlayWindowOpenSnd();
            // Points the tween at the opening direction before Refresh restarts every tween on
            // moveObj.
            Show(false);
            Refresh();
            // The start callback marks the screen as moving and replays the opening tween. After
            // secondTP.duration seconds, the end callback clears the flag, runs open_end_cb if set
            // and advances the guide.
            StartCoroutine(
                DoShow(()=>{
                    ismoving = true;
                    Show(false);
                },()=>{
                    ismoving = false;
                    if(open_end_cb != null)
                        open_end_cb();

                    GuideWindow.DoGuide(Bundle);
                } , secondTP.duration)
            );
        }
    }

    /// <summary>
    /// Restarts all slide tweens, then repaints every row from GameData. Battle flags and tips are
    /// refreshed last.
    /// </summary>
    private void Refresh()
    {
        TweenPosition[] tps = moveObj.GetComponents<TweenPosition>();
        for (int i = 0; i < tps.Length; ++i)
        {
            tps[i].ResetToBeginning();
            tps[i].PlayForward();
        }
        for (int i = 0; i < panels.Count; ++i)
        {
            panels[i].RefreshSCV();
            panels[i].RefreshHasPlayerNum();
            panels[i].RefreshBtnState();
            panels[i].RefreshHeroItemState();
        }
        RefreshBattleFlag();
        RefreshTips();
    }

    /// <summary>
    /// Three slot checks give eight cases; each empty slot's camp is named in the label (wood,
    /// water, fire, per the case comments in BattlePanel.Refresh). Example: heroId1=5, heroId2=0,
    /// heroId3=0 gives the water-and-fire message. When all three are filled, the label is hidden.
    /// </summary>
    public void RefreshTips()
    {
        // Activated first so that only the all-filled case ends with the label hidden.
        tips.gameObject.SetActive(true);
        if (GameData.globalData.heroId1 == 0)
        {
            if (GameData.globalData.heroId2 == 0)
            {
                if (GameData.globalData.heroId3 == 0)
                    tips.text = "缺少木系、水系、火系英雄上阵";
                else
                    tips.text = "缺少木系、水系英雄上阵";
            }
            else
            {
                if (GameData.globalData.heroId3 == 0)
                    tips.text = "缺少木系、火系英雄上阵";
                else
                    tips.text = "缺少木系英雄上阵";
            }
        }
        else
        {
            if (GameData.globalData.heroId2 == 0)
            {
                if (GameData.globalData.heroId3 == 0)
                    tips.text = "缺少水系、火系英雄上阵";
                else
                    tips.text = "缺少水系英雄上阵";
            }
            else
            {
                if (GameData.globalData.heroId3 == 0)
                    tips.text = "缺少火系英雄上阵";
                else
                    tips.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Camp 1 to 3 maps to panels 0 to 2. A hero whose camp lies outside that range makes the list
    /// indexer throw.
    /// </summary>
    public void RefreshBattleBtnStateByClick(int choiceId)
    {
        int camp = ConfigPlayerDataMgr.Get(choiceId).camp;
        panels[camp - 1].RefreshByClickHero(choiceId);
    }

    /// <summary>
    /// Counts filled slots from hasHeroFlags, so the result reflects the last RefreshBattleFlag
    /// call. _OnClickDown uses it to keep the last hero in the lineup.
    /// </summary>
    public int GetBattleHeroNum()
    {
        int num = 0;
        for (int i = 0; i < 3; i++)
        {
            if (hasHeroFlags[i])
                num++;
        }
        return num;
    }

    /// <summary>
    /// A nonzero hero id marks its slot as filled.
    /// </summary>
    public void RefreshBattleFlag()
    {
        hasHeroFlags[0] = GameData.globalData.heroId1 == 0 ? false : true;
        hasHeroFlags[1] = GameData.globalData.heroId2 == 0 ? false : true;
        hasHeroFlags[2] = GameData.globalData.heroId3 == 0 ? false : true;
    }

    public void _OnClickClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        OnClose();
    }

    /// <summary>
    /// Runs startCb at once, waits time seconds in scaled game time, then runs endCb. Null
    /// callbacks are skipped.
    /// </summary>
    private IEnumerator DoShow(System.Action startCb, System.Action endCb, float time)
    {
        if(startCb != null)
            startCb();

        yield return new WaitForSeconds(time);
       
       if(endCb != null)
            endCb();
    }
    /// <summary>
    /// Each branch restarts one tween and disables the other, so only one tween drives moveObj at a
    /// time.
    /// </summary>
    public void Show(bool show)
    {
        if(show)
        {
            secondTP.ResetToBeginning();
            secondTP.PlayForward();
            firstTP.enabled = false;
            
        }
        else
        {
            firstTP.ResetToBeginning();
            firstTP.PlayForward();
            secondTP.enabled = false;
        }
    }

    /// <summary>
    /// Plays the closing slide and calls close_end_cb after firstTP.duration seconds.
    /// </summary>
    public void CloseWithCb(System.Action close_end_cb)
    {
        StartCoroutine(
            DoShow(()=>{
                    ismoving = true;
                    Show(true);
                },()=>{
                    ismoving = false;
                    if(close_end_cb != null)
                        close_end_cb();
                } , firstTP.duration)
        );
    }

    /// <summary>
    /// Shows the reward window with multilingual text 22, then completes creation for CurHeroId.
    /// </summary>
    public static void PurchaseForCreate(ConfigPurchaseData data)
    {
        SingletonWindow<RewardWindow>.Instance.Open(3, null, ConfigMultilingualDataMgr.Get(22).value, string.Empty);

        CreateSuccess();
    }

    /// <summary>
    /// Adds CurHeroId to the player's heroes and places it in the slot of its camp, replacing
    /// whoever was there. For Buy heroes, cost[0] is the item id and cost[1] the amount; the
    /// balance is checked again here.
    /// </summary>
    public static void CreateSuccess()
    {
        ConfigPlayerData pData = ConfigPlayerDataMgr.Get(CurHeroId);
        if (pData.getway() == ConfigPlayerData.GetWay.Buy)
        {
            // Returns silently when the balance is still short, so nothing below runs for that
            // hero.
            if (GameData.GetItemNum(pData.cost[0]) < pData.cost[1])
                return;

            GameData.AddPlayer(CurHeroId);
            PluginRequest.Instance.OnEvent("角色购买", "购买" + ConfigPlayerDataMgr.Get(CurHeroId).name + "成功");
            // Example: cost {1, 300} with 500 held leaves 200 and records 300 as diamond spend.
            // Item 2 is recorded as gold spend instead.
            GameData.AddItem(pData.cost[0], -pData.cost[1]);
            if (pData.cost[0] == 1)
                GameData.TaskAddSpendDiamond(pData.cost[1]);
            else if (pData.cost[0] == 2)
                GameData.TaskAddSpendGold(pData.cost[1]);

            //sdk log
            PluginRequest.Instance.ConsumeItem(pData.cost[0].ToString(), ConfigItemDataMgr.Get(pData.cost[0]).name, pData.cost[1], "英雄牌购买");

            if (pData.camp == 1)
                GameData.globalData.heroId1 = CurHeroId;
            else if (pData.camp == 2)
                GameData.globalData.heroId2 = CurHeroId;
            else if (pData.camp == 3)
                GameData.globalData.heroId3 = CurHeroId;
        }
        else
        {
            GameData.AddPlayer(CurHeroId);
            PluginRequest.Instance.OnEvent("角色购买", "购买" + ConfigPlayerDataMgr.Get(CurHeroId).name + "成功");
            if (pData.camp == 1)
                GameData.globalData.heroId1 = CurHeroId;
            else if (pData.camp == 2)
                GameData.globalData.heroId2 = CurHeroId;
            else if (pData.camp == 3)
                GameData.globalData.heroId3 = CurHeroId;
        }


        // Sets the sign flag when the new hero appears as a type-1 login reward; the loop stops at
        // the first match.
        List<ConfigLoginRewardData> dataList = ConfigLoginRewardDataMgr.GetPlayerOrPetReward();
        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].type == 1 && dataList[i].item_id == CurHeroId)
            {
                GameData.signData.Buy_Player_Flag = 1;
                break;
            }
        }

        // Reached only after the hero was added.
        PluginRequest.Instance.OnEvent("角色升级", "角色" + ConfigPlayerDataMgr.Get(CurHeroId).name + "升到1级");
        // Closing through _OnClickClose plays the click sound and the closing slide, just as a
        // button press would.
        if (SingletonWindow<HeroSetWindow>.Instance != null && SingletonWindow<HeroSetWindow>.Instance.IsOpened)
            SingletonWindow<HeroSetWindow>.Instance._OnClickClose(null);
        if (SingletonWindow<HeroCardWindow>.Instance != null && SingletonWindow<HeroCardWindow>.Instance.IsOpened)
            SingletonWindow<HeroCardWindow>.Instance.RefreshForPurchase(pData);
    }

    /// <summary>
    /// Acts only on Buy heroes; other getways do nothing here. A short balance leads to a paid
    /// bundle, the diamond shop or the gold shop. Enough balance leads to a confirmation that calls
    /// CreateSuccess.
    /// </summary>
    public static void CreatePlayer(int curChoiceId)
    {
        CurHeroId = curChoiceId;
        ConfigPlayerData cPlayer = ConfigPlayerDataMgr.Get(curChoiceId);
        if (cPlayer.getway() == ConfigPlayerData.GetWay.Buy)
        {
            if (GameData.GetItemNum(cPlayer.cost[0]) < cPlayer.cost[1])
            {
                // Asks for a bundle covering the shortfall. Example: cost 300 with 120 held
                // requests a bundle for 180 of that item.
                int purId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(cPlayer.cost[0], cPlayer.cost[1] - GameData.GetItemNum(cPlayer.cost[0]));
                ConfigPurchaseData purData = ConfigPurchaseDataMgr.Get(purId);
                // All four conditions must hold. A purId of 0 or a missing purchase record falls
                // through to the shop prompts.
                if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Clock.Instance.seconds)
                    && purId != 0
                    && purData != null
                    && GameDef.PlatformId == 6)
                {
                    string itemName = string.Empty;
                    string itemNum = string.Empty;
                    TextPicture_UILabel.ReplaceItemId(purData.GetFirstItemId(), ref itemName);
                    TextPicture_UILabel.ReplaceItemId(1, ref itemNum);
                    ConfigTipsData tipData = ConfigTipsDataMgr.Get(10040);
                    // When sdk_logic is 0, a dialog shows the bundle and price (price / 100) and
                    // buys on OK. Otherwise the purchase starts without asking.
                    if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
					{
                        MessageBox.Open(tipData.caption, string.Format(tipData.content, purData.name, string.Format("{0}元", purData.price /100), purData.GetFirstItemNum(), itemName).Replace("\\n", "\n"),
                            string.Format("￥ {0}元", purData.price / 100), null, MessageBox.Mode.Ok, (arr) => {
                                // The chosen bundle and the hero-purchase action are stored before
                                // the purchase request is made.
                                ConfigPurchaseDataMgr.CurPurchaseData = purData;
                                PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyPlayer;
                                PluginRequest.Instance.Purchase(purData);
                            });
					}
					else 
					{
                        ConfigPurchaseDataMgr.CurPurchaseData = purData;
                        PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyPlayer;
                        PluginRequest.Instance.Purchase(purData);
                    }
				}
                else if (cPlayer.cost[0] == 1)
                {
                    // Diamonds are short: on OK, the shop switches to its diamond tab if open, or
                    // opens on it if only created.
                    ConfigTipsData tipData = ConfigTipsDataMgr.Get(10013);
                    MessageBox.Open(tipData.caption
                        , tipData.content.Replace("\\n", "\n")
                        , MessageBox.Mode.OkCancel
                        , arr =>
                    {
                        if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
                        {
                            SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
                        }
                        else if (SingletonWindow<ShopWindow>.Instance != null)
                        {
                            SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Diamond, null, false);
                        }
                    }, null, null);
                }
                else
                {
                    // Any other cost item leads to the gold tab in the same way.
                    ConfigTipsData tipData = ConfigTipsDataMgr.Get(10008);
                    MessageBox.Open(tipData.caption
                        , tipData.content.Replace("\\n", "\n")
                        , MessageBox.Mode.OkCancel
                        , arr =>
                    {
                        if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
                        {
                            SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Gold);
                        }
                        else if (SingletonWindow<ShopWindow>.Instance != null)
                        {
                            SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Gold, null, false);
                        }
                    }, null, null);
                }
            }
            else
            {
                // The balance suffices: the dialog shows the amount and item name. OK runs
                // CreateSuccess, which checks the balance again before spending.
                ConfigTipsData tipData = ConfigTipsDataMgr.Get(10039);
                MessageBox.Open(tipData.caption
                    , string.Format(tipData.content, cPlayer.cost[1], ConfigItemDataMgr.Get(cPlayer.cost[0]).name)
                    , MessageBox.Mode.OkCancel
                    , arr =>
                {
                    CreateSuccess();
                }
                    , null
                    , () =>
                { }
                );
            }
        }
    }        

    //引导用接口
    public void GuideClickBtnGuanYu()
    {
        // Simulates a click on the first hero of the first camp row.
        panels[0].heroPanels[0]._OnClickHeroItem(null);
    }

    public void GuideClickBtnShangZhen()
    {
        // Puts the first row's current choice into slot 1.
        panels[0]._OnClickBattle(null); 
    }

    public void GuideClickClose()
    {
        _OnClickClose(null);
    }
}

/// <summary>
/// One camp row: it tracks the selected hero, shows the battle, down or buy button for it, and owns
/// that camp's hero tiles.
/// </summary>
public class BattlePanel
{
    private GameObject obj;
    private UISprite sp_camp;
    private UILabel lb_camp;
    private UILabel lb_num;
    private GameObject btn_battle;
    private GameObject btn_down;
    private GameObject btn_buy;
    private UILabel lb_price;
    private UISprite icon;

    private UIScrollView scv;
    private GameObject heroItem;
    private List<ConfigPlayerData> playerDatas;
    /// <summary>
    /// Hero currently selected in this row, not necessarily the one in the lineup.
    /// </summary>
    private int curChoiceId;
    /// <summary>
    /// Zero-based row index, while ConfigPlayerData.camp is one-based.
    /// </summary>
    private int curCamp;

    public List<HeroPanel> heroPanels = new List<HeroPanel>();

    public BattlePanel(GameObject go, List<ConfigPlayerData> datas, int index)
    {
        obj = go;
        playerDatas = datas;
        curCamp = index;
        // Starts on the hero already in this camp's slot, or on the first hero of the list. datas
        // must be non-empty when the slot is empty.
        if (index == 0)
        {
            if (GameData.globalData.heroId1 != 0)
                curChoiceId = GameData.globalData.heroId1;
            else
                curChoiceId = datas[0].id;
        }
        if (index == 1)
        {
            if (GameData.globalData.heroId2 != 0)
                curChoiceId = GameData.globalData.heroId2;
            else
                curChoiceId = datas[0].id;
        }
        if (index == 2)
        {
            if (GameData.globalData.heroId3 != 0)
                curChoiceId = GameData.globalData.heroId3;
            else
                curChoiceId = datas[0].id;
        }

        // Init must run first, because Refresh and the button refreshes use the widgets it finds.
        Init();
        Refresh();
        RefreshHasPlayerNum();
        RefreshBtnState();
    }

    private void Init()
    {
        sp_camp = Utils.Find<UISprite>(obj, "bg/Sprite");
        lb_camp = Utils.Find<UILabel>(obj, "bg/type");
        lb_num = Utils.Find<UILabel>(obj, "bg/num");
        lb_price = Utils.Find<UILabel>(obj, "btn_buy/num");
        icon = Utils.Find<UISprite>(obj, "btn_buy/ico");

        scv = Utils.Find<UIScrollView>(obj, "SCV");
        heroItem = Utils.Find(obj, "hero_item");
        // Tiles are placed 145 px apart from x -139: hero 0 at -139, hero 1 at 6, hero 2 at 151.
        for (int i = 0; i < playerDatas.Count; i++)
        {
            GameObject hero = Utils.Instantiate(heroItem, scv.gameObject.transform, false);
            hero.name = string.Format("hero_{0}", i + 1);
            hero.transform.localPosition = new Vector3(-139 + 145 * i, 11, 0);

            HeroPanel panel = new HeroPanel(hero, playerDatas[i]);
            // Highlights the initially selected hero.
            panel.RefreshHeroChoiceState(curChoiceId);
            heroPanels.Add(panel);
        }
        // The template is hidden after cloning.
        heroItem.SetActive(false);

        btn_battle = Utils.Find(obj, "btn_battle");
        btn_down = Utils.Find(obj, "btn_down");
        btn_buy = Utils.Find(obj, "btn_buy");
        // The buttons are wired once; their visibility is switched later by RefreshBtnState.
        UIEventListener.Get(btn_battle).onClick = _OnClickBattle;
        UIEventListener.Get(btn_down).onClick = _OnClickDown;
        UIEventListener.Get(btn_buy).onClick = _OnClickBuy;
    }

    /// <summary>
    /// Sets the camp icon and title. An index outside 0 to 2 leaves them unchanged.
    /// </summary>
    private void Refresh()
    {
        switch (curCamp)
        {
            case 0:             //木系
                sp_camp.spriteName = "ico-geen001";
                lb_camp.text = "木系英雄";
                break;
            case 1:             //水系
                sp_camp.spriteName = "ico-buld001";
                lb_camp.text = "水系英雄";
                break;
            case 2:             //火系
                sp_camp.spriteName = "ico-red001";
                lb_camp.text = "火系英雄";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the scroll view to a fixed origin with a 440 x 210 clip region. Dragging is enabled
    /// only with more than three heroes, since three tiles fit the region.
    /// </summary>
    public void RefreshSCV()
    {
        scv.ResetPosition();
        scv.transform.localPosition = new Vector3(-120, 230,0);
        scv.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 440, 210);    
        scv.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
        scv.enabled = (playerDatas.Count <= 3) ? false : true;  
    }

    /// <summary>
    /// Exactly one button is shown: down if the choice is in the lineup, battle if it is owned
    /// (level above 0), buy otherwise. The buy button shows cost[1] and the icon of item cost[0].
    /// </summary>
    public void RefreshBtnState()
    {
        // Checks all three slots, not just this camp's.
        if (curChoiceId == GameData.globalData.heroId1 || curChoiceId == GameData.globalData.heroId2 || curChoiceId == GameData.globalData.heroId3)
        {
            btn_battle.SetActive(false);
            btn_down.SetActive(true);
            btn_buy.SetActive(false);
        }
        else if (GameData.GetPlayerLevel(curChoiceId) > 0)
        {
            btn_battle.SetActive(true);
            btn_down.SetActive(false);
            btn_buy.SetActive(false);
        }
        else
        {
            btn_battle.SetActive(false);
            btn_down.SetActive(false);
            btn_buy.SetActive(true);
            lb_price.text = ConfigPlayerDataMgr.Get(curChoiceId).cost[1].ToString();
            icon.spriteName = ConfigItemDataMgr.Get(ConfigPlayerDataMgr.Get(curChoiceId).cost[0]).icon;
        }
    }

    /// <summary>
    /// Counts owned heroes (level above 0) in this camp, e.g. "2/5".
    /// </summary>
    public void RefreshHasPlayerNum()
    {
        int cur = 0;
        for (int i = 0; i < playerDatas.Count; i++)
        {
            if (GameData.GetPlayerLevel(playerDatas[i].id) > 0)
                cur++;
        }
        lb_num.text = string.Format("{0}/{1}", cur, playerDatas.Count);
    }

    public void RefreshByClickHero(int choiceId)
    {
        // The choice is stored before the refreshes below, which read it.
        curChoiceId = choiceId;
        RefreshBtnState();
        for (int i = 0; i < heroPanels.Count;++i )
            heroPanels[i].RefreshHeroChoiceState(curChoiceId);
    }

    public void RefreshHeroItemState()
    {
        for (int i = 0; i < heroPanels.Count; ++i)
            heroPanels[i].RefreshHeroData();
    }

    /// <summary>
    /// Writes the current choice into this camp's slot, replacing the previous hero, then refreshes
    /// the window's tips and flags and this row's buttons and tiles. The button is shown only for
    /// owned heroes.
    /// </summary>
    public void _OnClickBattle(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        TipsWindow.Open(ConfigMultilingualDataMgr.GetByKey("HeroFormation_SZ_SUC").value.Replace("\\n", "\n"), 0.0f, 0.0f);
        if (curCamp == 0)
            GameData.globalData.heroId1 = curChoiceId;
        else if (curCamp == 1)
            GameData.globalData.heroId2 = curChoiceId;
        else if (curCamp == 2)
            GameData.globalData.heroId3 = curChoiceId;
        SingletonWindow<HeroSetWindow>.Instance.RefreshTips();
        SingletonWindow<HeroSetWindow>.Instance.RefreshBattleFlag();
        RefreshBtnState();
        RefreshHeroItemState();
    }

    /// <summary>
    /// Starts the purchase flow for the selected hero.
    /// </summary>
    void _OnClickBuy(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        HeroSetWindow.CreatePlayer(curChoiceId);
    }

    /// <summary>
    /// Empties this camp's slot unless it is the only filled one, which keeps at least one hero in
    /// the lineup.
    /// </summary>
    void _OnClickDown(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // Depends on hasHeroFlags being current, which RefreshBattleFlag keeps after each change.
        if (SingletonWindow<HeroSetWindow>.Instance.GetBattleHeroNum() == 1)
        {
            Logger.Debug("下阵失败 ");
            ConfigTipsData tipData = ConfigTipsDataMgr.Get(10049);
            TipsWindow.Open(tipData.content.Replace("\\n", "\n"), 0.0f, 0.0f);
        }
        else
        {
            if (curCamp == 0)
                GameData.globalData.heroId1 = 0;
            else if (curCamp == 1)
                GameData.globalData.heroId2 = 0;
            else if (curCamp == 2)
                GameData.globalData.heroId3 = 0;
            // Flags are refreshed right after the slot is cleared, so the next down click counts
            // correctly.
            SingletonWindow<HeroSetWindow>.Instance.RefreshBattleFlag();
            TipsWindow.Open(ConfigMultilingualDataMgr.GetByKey("HeroFormation_XZ_SUC").value.Replace("\\n", "\n"), 0.0f, 0.0f);
            Logger.Debug("下阵成功");
            RefreshBtnState();
            SingletonWindow<HeroSetWindow>.Instance.RefreshTips();
            RefreshHeroItemState();
        }
    }
}

/// <summary>
/// One hero tile: it shows lock, lineup marker, name, level and stars, and forwards clicks to the
/// window.
/// </summary>
public class HeroPanel
{
    private GameObject obj;
    private GameObject m_lock;
    private GameObject m_setBg;
    private GameObject w_star;
    private GameObject b_star;
    private UILabel lb_lv;
    private UILabel lb_name;
    private UISprite icon;
    private GameObject m_choice;
   
    private ConfigPlayerData pData;
    private List<GameObject> stars = new List<GameObject>();

    /// <summary>
    /// Six star positions; a star count above six would index past this array.
    /// </summary>
    Vector3[] pos = { new Vector3(-48, -52, 0), new Vector3(-28, -62, 0), new Vector3(-8, -72, 0), new Vector3(12, -72, 0), new Vector3(32, -62, 0), new Vector3(52, -52, 0) };

    public HeroPanel(GameObject go, ConfigPlayerData data)
    {
        obj = go;
        pData = data;
        Init();
        RefreshHeroData();
    }

    private void Init()
    {
        m_lock = Utils.Find(obj, "hero_lock");
        m_setBg = Utils.Find(obj, "bg/Setbg");
        w_star = Utils.Find(obj, "hero_w_star");
        b_star = Utils.Find(obj, "hero_b_star");
        lb_lv = Utils.Find<UILabel>(obj, "hero_lv");
        lb_name = Utils.Find<UILabel>(obj, "hero_name");
        icon = obj.GetComponent<UISprite>();
        m_choice = Utils.Find(obj, "hero_choice");

        UIEventListener.Get(obj).onClick = _OnClickHeroItem;
    }

    /// <summary>
    /// Rebuilds the tile from GameData. Unowned heroes show the lock and level 1. Setbg marks the
    /// hero held in its own camp's slot.
    /// </summary>
    public void RefreshHeroData()
    {
        m_lock.SetActive(GameData.GetPlayerLevel(pData.id) > 0 ? false : true);
        if (pData.camp == 1)
            m_setBg.SetActive(pData.id == GameData.globalData.heroId1);
        else if (pData.camp == 2)
            m_setBg.SetActive(pData.id == GameData.globalData.heroId2);
        else if (pData.camp == 3)
            m_setBg.SetActive(pData.id == GameData.globalData.heroId3);

        lb_name.text = pData.name;
        int curLv = GameData.GetPlayerLevel(pData.id);
        // Level 0 means not owned; it is shown as 1, and level-1 star data is used for it.
        curLv = curLv == 0 ? 1 : curLv;
        ConfigPlayerLvData cPlayerLv = ConfigPlayerLvDataMgr.GetData(pData.id, curLv);
        ConfigPlayerLvData mPlayerLv = ConfigPlayerLvDataMgr.GetData(pData.id, ConfigPlayerLvDataMgr.GetMaxLv(pData.id));

        lb_lv.text = curLv.ToString();
        icon.spriteName = pData.icon;

        int curStar = 0;
        int maxStar = 0;
        curStar = cPlayerLv.star;
        maxStar = mPlayerLv.star;
        // Old star clones are destroyed so that repeated refreshes do not stack stars.
        for (int i = 0; i < stars.Count; i++)
            GameObject.Destroy(stars[i]);
        stars.Clear();
        // Each earned star is a white clone over a black one. The max-star loop then adds black
        // outlines. Example: curStar 2 and maxStar 5 give 2 white and 2 black at pos 0-1, plus 5
        // black at pos 0-4, for nine clones.
        for (int i = 0; i < curStar; i++)
        {
            GameObject star = Utils.Instantiate(w_star, obj.transform, false);
            GameObject star1 = Utils.Instantiate(b_star, obj.transform, false);
            stars.Add(star);
            stars.Add(star1);
            star.name = string.Format("star_{0}", i + 1);
            star.transform.localPosition = pos[i];
			star1.transform.localPosition = pos[i];
            star.SetActive(true);
            star1.SetActive(true);
        }

        for (int i = 0; i < maxStar; i++)
        {
            GameObject star = Utils.Instantiate(b_star, obj.transform, false);
            stars.Add(star);
            star.transform.localPosition = pos[i];
            star.SetActive(true);
        }
    }

    public void RefreshHeroChoiceState(int curChoiceId)
    {
        // Highlighted only when the id matches and is nonzero.
        m_choice.SetActive((curChoiceId == 0 || pData.id != curChoiceId) ? false : true);
    }

    public void _OnClickHeroItem(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // Routed through the window so that the row of this hero's camp updates its choice,
        // buttons and highlights.
        SingletonWindow<HeroSetWindow>.Instance.RefreshBattleBtnStateByClick(pData.id);
    }
}
