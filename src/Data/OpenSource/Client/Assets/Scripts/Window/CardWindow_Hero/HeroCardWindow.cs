/*
 * Drives a hero-card panel that lists heroes as a row of cards, shows the selected hero's level,
 * stars, stats and buy or level-up controls, and swaps in a level-up sub-panel that compares the
 * current and next level and lists the items needed. The three public Open methods set CurHeroId
 * and defaultHeroId and then open the window. OnStart caches widgets, and OnActive then calls
 * RefreshData, which rebuilds the HeroItem cards; the card matching defaultHeroId calls back into
 * RefreshHeroInfo to fill the detail area. The nested BattleItem, LevelUpPanel and ConsumeItem
 * classes reach back into the window through SingletonWindow<HeroCardWindow>.Instance. They share
 * the static hasHeroFlags (which formation slots hold a hero) and isCanClickHero (set while a hero
 * switch is pending and cleared once the hero model is shown). Level-ups and purchases change
 * GameData and then refresh the labels, stars and item widgets in place.
 */
using System.Collections;
using System.Collections.Generic;
using CodeTitans.JSon;
using DG.Tweening;
using UnityEngine;
using System;

/// <summary>
/// 购买英雄面板
/// </summary>
public class HeroCardWindow : SingletonWindow<HeroCardWindow>
{
    #region 变量
    private GameObject btn_close;
    private GameObject btn_buy;
    private GameObject btn_login;
    private GameObject btn_levelUp;
    private UILabel lb_price;
    private UISprite sp_unit;

    /// <summary>
    /// Three skill slots found by path in OnStart. Slot 0 shows the hero's skill; RefreshProperties
    /// reuses labels and values 1 and 2 for change_pay and hp.
    /// </summary>
    private UISprite[] skill_icons;
    private UILabel[] skill_labels;
    private UILabel[] skill_values;
    private GameObject skill_desc;

    /// <summary>
    /// Defense and attack labels on the info panel, multiplied by the counsellor bonus when the
    /// camp has a counsellor.
    /// </summary>
    private UILabel def_value;
    private UILabel ant_value;
    private UILabel skill_lv_value;
    private UIScrollView scv;

    //hero
    private GameObject target;
    /// <summary>
    /// Template card that InitHeroList clones under target; it is hidden once the clones exist.
    /// </summary>
    private GameObject itemPrefab;
    private UILabel lb_name;
    private UILabel lb_lv;
    private UISprite sp_zy;
    /// <summary>
    /// Six star clones. RefreshHeroStar shows a star for each star of the max-level row and its BG
    /// child for each star of the current level row.
    /// </summary>
    private GameObject[] stars;
    private GameObject[] starsBG;
    /// <summary>
    /// Shown instead of the level-up button when the hero is at its max level.
    /// </summary>
    private GameObject Lvmax;

    private UILabel lb_levelup;
    private GameObject tanhao;
    private GameObject clock;
    /// <summary>
    /// Level-up effect, loaded on first use and cached; hidden again by ShowEffect and on close.
    /// </summary>
    private GameObject levelUpEffect;
    private GameObject battlePanel;
    private GameObject drag;

    //星星目标UI节点
    private GameObject starTarget;
    //星星预设
    private GameObject starPrefab;
    //默认信息框
    private GameObject InfoPanel;
    //升级信息框
    private GameObject lvUpPanel;
    private GameObject btns;

    /// <summary>
    /// True while the level-up sub-panel is shown. It blocks swipe turning and changes what the
    /// close button does.
    /// </summary>
    private bool IsOpenLevelUpPanel;
    /// <summary>
    /// Set only by OpenFromFormation. When set, closing reopens KingWindow and HeroFormationWindow
    /// for the default hero's camp.
    /// </summary>
    private bool IsHeroFonrmationWindowOpen;
    /// <summary>
    /// Set true only by OpenFromLevelResult and false by the other two open methods.
    /// </summary>
    private bool IsFromLevelResult;
    /// <summary>
    /// One flag per formation slot (heroId1..heroId3). GetCurBattleIndex recomputes them,
    /// InitBattleList clears them, RefreshBattleIcon sets them, and emptying a slot by drag clears
    /// one.
    /// </summary>
    public static bool[] hasHeroFlags = new bool[3] {false, false, false};
    /// <summary>
    /// True from the moment a hero switch starts until the ShowSinglePlayer callback or RefreshData
    /// resets it. While true, card clicks and swipes are ignored.
    /// </summary>
    public static bool isCanClickHero = false;

    /// <summary>
    /// Cards built by InitHeroList; RemoveAllHeroList destroys their objects and empties the list.
    /// </summary>
    private List<HeroItem> heroItemList = new List<HeroItem>();
    /// <summary>
    /// Formation slots added by InitBattleList and cleared only on close, so repeated
    /// InitBattleList calls would append more entries.
    /// </summary>
    private List<BattleItem> battleItemList = new List<BattleItem>();
    /// <summary>
    /// Widgets that ShowSubWindow slides between their start and end positions; filled once in
    /// OnStart.
    /// </summary>
    private List<MoveWidget> moveWidgets = new List<MoveWidget>();
    /// <summary>
    /// Hero shown in the detail area; 0 means none. RefreshHeroInfo overwrites it with the selected
    /// hero's id.
    /// </summary>
    private int CurHeroId;
    /// <summary>
    /// Hero highlighted when the list is built. HeroItem.Refresh compares each card against it, and
    /// the close paths use its camp to reopen the formation window.
    /// </summary>
    private int defaultHeroId;
    /// <summary>
    /// Position in ConfigPlayerDataMgr.HeroLists, used by swiping. RefreshHeroInfo re-derives it
    /// through GetHeroIndex.
    /// </summary>
    private int CurHeroIndex;
    /// <summary>
    /// Number of entries in ConfigPlayerDataMgr.HeroLists at the last InitHeroList() call; it is
    /// the modulus for swipe wrap-around.
    /// </summary>
    private int HeroCount;
    private Vector3 _dragStartPos;
    private LevelUpPanel levelUpPanel;
    #endregion

    #region 方法
    /// <summary>
    /// Places the window on the Panel2 layer.
    /// </summary>
    public HeroCardWindow() : base(WindowDef.LayerType.Panel2) { }
    /// <summary>
    /// Also passed to GuideWindow.DoGuide as the key for this window's guide steps.
    /// </summary>
    public override string Bundle { get { return "HeroCardWindow"; } }
    /// <summary>
    /// Preselects heroId as both the current and the default hero. Because CurHeroId is nonzero,
    /// RefreshData opens straight into the level-up panel if the hero is already owned.
    /// </summary>
    public void OpenFromLevelResult(int heroId)
    {
        this.CurHeroId = heroId;
        this.defaultHeroId = heroId;
        this.IsHeroFonrmationWindowOpen = false;
        this.IsFromLevelResult = true;
        Open();
    }
    /// <summary>
    /// Same preselection as OpenFromLevelResult, but records the formation origin so that both
    /// close paths return to HeroFormationWindow.
    /// </summary>
    public void OpenFromFormation(int heroId)
    {
        this.CurHeroId = heroId;
        this.defaultHeroId = heroId;
        this.IsHeroFonrmationWindowOpen = true;
        this.IsFromLevelResult = false;
        Open();
    }
    /// <summary>
    /// Leaves CurHeroId at 0 so RefreshData always shows the info panel first. defaultHeroId still
    /// decides which card is highlighted and shown.
    /// </summary>
    public void OpenDefault(int heroId)
    {
        this.CurHeroId = 0;
        this.defaultHeroId = heroId;
        this.IsHeroFonrmationWindowOpen = false;
        this.IsFromLevelResult = false;
        Open();
    }
    public override void Open()
    {
        base.Open();
    }
    /// <summary>
    /// Runs on both activation and deactivation. The first block runs only on activation; the
    /// main-window toggling at the end runs in both cases.
    /// </summary>
    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        int c;
        if (active)
        {
            AudioManager.PlayWindowOpenSnd();

            // Rebuilds the panels and hero cards before the guide starts, so guide targets exist
            // when DoGuide looks for them.
            RefreshData();

            GuideWindow.DoGuide(this.Bundle);

            //添加HeroBuffer中的Hero
            if (GameData.GetHeroBufferCount() > 0)
            {
                // Walks the hero buffer from the last index down to 0. Each buffered hero is added
                // as a player and its buffer entry is cleared. The gift popup below is offered
                // only when the buffer was empty.
                for (c = GameData.GetHeroBufferCount() - 1; c >= 0; c--)
                {
                    GameData.AddPlayer(GameData.HeroBufferDatas[c].id);
                    GameData.ClearHeroBufferData(GameData.HeroBufferDatas[c].id);
                }
            }
            else
            {
                // A gift popup is considered only when default gift entries exist for this window
                // and no newbie guide is running.
                if(ConfigGiftDefaultDataMgr.HeroCardWindowDDefaultGiftDatas.Count > 0 && !GuideWindow.HasNewbieGuide)
                {
                    Logger.Debug("ConfigGiftDefaultDataMgr.HeroCardWindowDDefaultGiftDatas.Count == "+ConfigGiftDefaultDataMgr.HeroCardWindowDDefaultGiftDatas.Count);
                    // Copies the config entries into a new list, so RandomSortList receives that
                    // list rather than the config list itself.
                    List<GiftBagWindow.GiftDefaultData> temp = new List<GiftBagWindow.GiftDefaultData>();
                    for(int i=0; i < ConfigGiftDefaultDataMgr.HeroCardWindowDDefaultGiftDatas.Count;i++)
                    {
                        temp.Add(ConfigGiftDefaultDataMgr.HeroCardWindowDDefaultGiftDatas[i]);
                    }
                    GiftBagWindow.GiftDefaultData giftDefaultData = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList<GiftBagWindow.GiftDefaultData>(temp));
                    // Opens GiftBagWindow only when an entry was picked and
                    // GiftBagWindow.CheckOpen accepts it.
                    if (giftDefaultData != null && SingletonWindow<GiftBagWindow>.Instance.CheckOpen(giftDefaultData))
                    {
                        SingletonWindow<GiftBagWindow>.Instance.Open(null);
                    }
                }
            }
        }

        // Switches the top bar out of its main style while this window is active and back when it
        // deactivates.
        SingletonWindow<MainFrameTopWindow>.Instance.SwitchToMainStyle(!active);
        if (active)
        {
            // The main window is hidden while this window is open. On deactivation it is reopened
            // unless BornWindow exists and is open.
            SingletonWindow<MainWindow>.Instance.Close();
        }
        else if (SingletonWindow<BornWindow>.Instance == null || SingletonWindow<BornWindow>.Instance.IsOpened == false)
        {
            SingletonWindow<MainWindow>.Instance.Open();
        }
    }
    /// <summary>
    /// Caches every widget by hierarchy path and registers click handlers. It must run before
    /// RefreshData, which uses InfoPanel, lvUpPanel, scv, btns and the level-up panel wrapper.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        btn_close = Find("AnchorTL/Panel/btn_close");
        lb_price = Find<UILabel>("AnchorBottom/InfoPanel/properties" + "/" + "btn_buy" + "/" + "lb_price");
        sp_unit = Find<UISprite>("AnchorBottom/InfoPanel/properties" + "/" + "btn_buy" + "/" + "Sprite");
        // Paths are one-based: i = 0 resolves skill_bg_1, and i = 2 resolves skill_bg_3.
        this.skill_icons = new UISprite[3];
        this.skill_labels = new UILabel[3];
        this.skill_values = new UILabel[3];
        for (int i = 0; i < this.skill_icons.Length; i++)
        {
            skill_icons[i] = this.Find<UISprite>(string.Format("AnchorBottom/InfoPanel/properties/skill_" + "bg_{0}/icon", i + 1));
            skill_labels[i] = this.Find<UILabel>(string.Format("AnchorBottom/InfoPanel/properties/skill_" + "bg_{0}/Label", i + 1));
            skill_values[i] = this.Find<UILabel>(string.Format("AnchorBottom/InfoPanel/properties/skill_" + "bg_{0}/value", i + 1));
        }
        skill_lv_value = this.Find<UILabel>("AnchorBottom/InfoPanel/properties" + "/" + "skill_bg_1" + "/" + "lv");
        def_value = this.Find<UILabel>("AnchorBottom/InfoPanel/properties" + "/" + "DEF" + "/" + "lb_value");
        ant_value = this.Find<UILabel>("AnchorBottom/InfoPanel/properties" + "/" + "ANT" + "/" + "lb_value");
        lb_lv = this.Find<UILabel>("AnchorTR/lb_lv");
        lb_name = this.Find<UILabel>("AnchorTR/lb_name");
        sp_zy = this.Find<UISprite>("AnchorTR"+"/"+"zy");
        target = Find("AnchorBottom/InfoPanel/battlelists/BG/SCV/Grid");
        itemPrefab = Find("AnchorBottom/InfoPanel/battlelists/BG/player");
        scv = this.Find<UIScrollView>("AnchorBottom/InfoPanel/battlelists/BG/SCV");
        btn_buy = Find("AnchorBottom/InfoPanel/properties" + "/" + "btn_buy");
        btn_login = Find("AnchorBottom/InfoPanel/properties" + "/" + "btn_login");
        btn_levelUp = Find("AnchorBottom/InfoPanel/properties" + "/" + "btn_levelup");
        tanhao = Find("AnchorBottom/InfoPanel/properties" + "/" + "btn_levelup" + "/" + "tanhao");
        clock = Find("AnchorCenter/lock");
        starTarget = Find("AnchorTR");
        starPrefab = Find("AnchorTR/Star");
        InfoPanel = Find("AnchorBottom/InfoPanel");
        lvUpPanel = Find("AnchorBottom/LevelUpPanel");
        lb_levelup = Find<UILabel>("AnchorBottom/InfoPanel/properties" + "/" + "btn_levelup" + "/" + "lb_levelup");
        // Wraps the LevelUpPanel node. The wrapper finds its own children and wires its own
        // buttons.
        this.levelUpPanel = new LevelUpPanel(Find("AnchorBottom/LevelUpPanel"));
        btns = Find("AnchorBottom/InfoPanel/battlelists/BG/btns");
        battlePanel = Find("AnchorCenter/battle");

        //显示英雄公牌星级
        stars = new GameObject[6];
        // Six stars spaced 30 units apart from x = -74: i = 0 sits at -74 and i = 5 at 76, all at
        // y = -155.
        starsBG = new GameObject[6];
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i] = Utils.Instantiate(Find("AnchorTR/Star"), starTarget.transform, false);
            starsBG[i] = Utils.Find(stars[i], "BG");
            stars[i].transform.localPosition = new Vector3(-74 + 30 * i, -155, 0);
        }
        // The template is hidden only after cloning, because Instantiate copies its active state
        // to each clone.
        starPrefab.SetActive(false);
        this.tanhao.SetActive(false);
        this.btns.SetActive(false);
        this.skill_desc = Find("AnchorBottom/InfoPanel/properties/skill_bg_1/icon/lb_desc");
        // These three widgets are the ones ShowSubWindow animates, in this order.
        AddMoveWidget(this.Find<MoveWidget>("AnchorBottom/InfoPanel/properties"));
        AddMoveWidget(this.Find<MoveWidget>("AnchorBottom/InfoPanel/battlelists"));
        AddMoveWidget(this.Find<MoveWidget>("AnchorCenter/battle"));
        this.drag = Find("AnchorCenter/drag");
        this.Lvmax = Find("AnchorBottom/InfoPanel/properties/Lvmax");
        // The formation button is hidden here but still receives _OnClickFormation below, so it
        // works if something activates it.
        this.Find("AnchorBottom/InfoPanel/btn_zy").SetActive(false);
        Register(btn_close).onClick = _OnClickClose;
        Register(btn_buy).onClick = _OnClickCreate;
        Register(btn_levelUp).onClick = _OnClickLevelUp;
        Register(btn_login).onClick = _OnClickLogin;
        // Uses onPress rather than onClick, so the skill description shows while the icon is held
        // and hides on release.
        Register(this.skill_icons[0].gameObject).onPress = _OnClickPress;
        Register(this.Find("AnchorBottom/InfoPanel/btn_zy")).onClick = _OnClickFormation;
    }
    /// <summary>
    /// Chooses the sub-panel and rebuilds the hero row. The level-up panel is used when CurHeroId
    /// is nonzero and that hero's level is at least 1; otherwise the info panel is used. For
    /// example, OpenDefault (CurHeroId 0) always gets the info panel, while OpenFromFormation with
    /// an owned hero gets the level-up panel.
    /// </summary>
    private void RefreshData()
    {
        isCanClickHero = false;
        this.InfoPanel.SetActive(CurHeroId == 0 || GameData.GetPlayerLevel(CurHeroId) < 1);
        this.lvUpPanel.SetActive(CurHeroId != 0 && GameData.GetPlayerLevel(CurHeroId) >= 1);
        this.IsOpenLevelUpPanel = (CurHeroId != 0 && GameData.GetPlayerLevel(CurHeroId) >= 1);
        if (CurHeroId != 0 && GameData.GetPlayerLevel(CurHeroId) >= 1)
        {
            // defaultHeroId is used here. It equals CurHeroId in both open paths that set a
            // nonzero CurHeroId.
            levelUpPanel.Refresh(this.defaultHeroId);
        }
        // Makes the default hero's camp the current formation index before the list is rebuilt.
        GameData.globalData.CurBattleIndex = ConfigPlayerDataMgr.Get(this.defaultHeroId).camp;
        // Old cards must be destroyed first, or every reopen would add a second set on top of the
        // first.
        RemoveAllHeroList();
        InitHeroList();
        battlePanel.SetActive(false);
        // With false, the move widgets snap to their end positions and slide back to their start
        // positions over 0.3 seconds.
        ShowSubWindow(false);
    }
    //刷新战斗阵法的标题
    private void RefreshBattleTitle(int camp)
    {
        if(camp == 1) //GEEN
        {
            sp_zy.spriteName = "ico-geen001";
        }else if(camp == 2) //BLUE
        {
            sp_zy.spriteName = "ico-buld001";
        }else if (camp == 3) //RED
        {
            sp_zy.spriteName = "ico-red001";
        }
    }
    //刷新角色牌提示感叹号
    public void RefreshHeroTanHao()
    {
        for (int i = 0; i < heroItemList.Count; i++)
        {
            heroItemList[i].RefreshTanhao();
        }
    }

    /// <summary>
    /// start = true tweens to endPos and false tweens to startPos, over time seconds. A null widget
    /// is skipped.
    /// </summary>
    private static void GameObjectDoMove(MoveWidget mw, bool start, float time)
    {
        if(mw == null)
        {
            return;
        }
        mw.transform.DOLocalMove(start ? mw.endPos : mw.startPos, time);
    }
    /// <summary>
    /// Opposite mapping from GameObjectDoMove: start = true snaps to startPos and false snaps to
    /// endPos. Paired with it, each animation begins at the opposite end from where it finishes.
    /// </summary>
    private static void GameObjectSetStartPos(MoveWidget mw, bool start)
    {
        if (mw == null)
        {
            return;
        }
        mw.transform.localPosition = start ? mw.startPos : mw.endPos;
    }
    public void MoveWidgetsSetStartPos(bool start)
    {
        for (int i = 0; i < moveWidgets.Count; i++)
        {
            GameObjectSetStartPos(moveWidgets[i], start);
        }
    }
    public void MoveWidgetsDoMove(bool start, float time)
    {
        for (int i = 0; i < moveWidgets.Count; i++)
        {
            GameObjectDoMove(moveWidgets[i], start, time);
        }
    }
    public void AddMoveWidget(MoveWidget mw)
    {
        moveWidgets.Add(mw);
    }

    /// <summary>
    /// Showing: the widgets snap to startPos and slide to endPos over 0.5 seconds. Hiding: they
    /// snap to endPos and slide to startPos over 0.3 seconds. cbstart runs right after the tweens
    /// start, and cbend runs once the same duration has passed.
    /// </summary>
    public void ShowSubWindow(bool showSubWindow, System.Action cbstart = null, System.Action cbend = null)
    {
        float time = showSubWindow ? 0.5f : 0.3f;
        StartCoroutine(DoUIAnimation(time, delegate
        {
            MoveWidgetsSetStartPos(showSubWindow);
            MoveWidgetsDoMove(showSubWindow, time);
            if (cbstart != null)
                cbstart();
        }, delegate
        {
            if (cbend != null)
                cbend();
        }));
    }
    /// <summary>
    /// Runs cbstart at once, waits time seconds of scaled game time, then runs cbend. Null
    /// callbacks are skipped.
    /// </summary>
    private IEnumerator DoUIAnimation(float time, System.Action cbstart, System.Action cbend)
    {
        if (cbstart != null)
            cbstart();
        yield return new WaitForSeconds(time);
        if (cbend != null)
            cbend();
    }
    //得到当前战斗阵法按顺序排列
    private int GetCurBattleIndex()
    {
        int curBattleId = 1;

        hasHeroFlags[0] = GameData.globalData.heroId1 != 0 ? true : false;
        hasHeroFlags[1] = GameData.globalData.heroId2 != 0 ? true : false;
        hasHeroFlags[2] = GameData.globalData.heroId3 != 0 ? true : false;

        switch (GameData.globalData.CurBattleIndex)
        {
            case 1:
                if (hasHeroFlags[0])
                { 
                    curBattleId = 1;
                }
                else if (hasHeroFlags[1])
                {
                    curBattleId = 2;
                }
                else if (hasHeroFlags[2])
                {
                    curBattleId = 3;
                }
                break;
            case 2:
                if (hasHeroFlags[1])
                {
                    curBattleId = 2;
                }
                else if (hasHeroFlags[0])
                {
                    curBattleId = 1;
                }
                else if (hasHeroFlags[2])
                {
                    curBattleId = 3;
                }
                break;
            case 3:
                if (hasHeroFlags[2])
                {
                    curBattleId = 3;
                }
                else if (hasHeroFlags[0])
                {
                    curBattleId = 1;
                }
                else if (hasHeroFlags[1])
                {
                    curBattleId = 2;
                }
                break;
            default:
                break;
               
        }
        Logger.Debug("curBattleId = " + curBattleId);
        return curBattleId;
    }
    //初始化战斗阵法
    private void InitBattleList()
    {
        for (int i = 0; i < hasHeroFlags.Length; i++)
        {
            hasHeroFlags[i] = false;
            GameObject battleItem = Utils.Find(string.Format("AnchorCenter/battle/{0}", i));
            BattleItem temp = new BattleItem(battleItem, i);
            battleItemList.Add(temp);
            temp.RefreshBattleIcon();
        }
    }
    //初始化英雄牌列表
    private void InitHeroList(int curBattleIndex)
    {
        List<ConfigPlayerData> tmpHeroList = ConfigPlayerDataMgr.GetHeroListByCamp(curBattleIndex);
        int count = tmpHeroList.Count;
        int clampcount = count > 5 ? 5 : count;
        
        for (int i = 0; i < count; i++)
        {
            // Each card gets its list index and the same hero list. HeroItem reads its data as
            // list[index].
            GameObject tmpItem = Utils.Instantiate(itemPrefab, target.transform, false);
            heroItemList.Add(new HeroItem(tmpItem, i, tmpHeroList));
            if (count <= 5)
                tmpItem.transform.localPosition = new Vector3(-255 + 140 * i, 10, 0);
            else
                tmpItem.transform.localPosition = new Vector3(-300 + 120 * i, 10, 0);
            tmpItem.name = string.Format("hero_{0}", i + 1);
            tmpItem.SetActive(true);
        }
        // Hides the template after cloning, as with the stars.
        itemPrefab.SetActive(false);
        scv.enabled = (count > 6);
        btns.SetActive(count > 6);
    }
    /// <summary>
    /// Builds one card per entry of ConfigPlayerDataMgr.HeroLists and stores the count for swipe
    /// wrap-around. Here fewer than five heroes use 140 spacing, so exactly five use the 120
    /// spacing from x = -300. Building the card for defaultHeroId also fills the detail area
    /// through HeroItem.Refresh.
    /// </summary>
    private void InitHeroList()
    {
        HeroCount = ConfigPlayerDataMgr.HeroLists.Count;
        int clampcount = HeroCount > 5 ? 5 : HeroCount;

        for (int i = 0; i < HeroCount; i++)
        {
            GameObject tmpItem = Utils.Instantiate(itemPrefab, target.transform, false);
            heroItemList.Add(new HeroItem(tmpItem, i, ConfigPlayerDataMgr.HeroLists));
            if (HeroCount < 5)
                tmpItem.transform.localPosition = new Vector3(-255 + 140 * i, 10, 0);
            else
                tmpItem.transform.localPosition = new Vector3(-300 + 120 * i, 10, 0);
            tmpItem.name = string.Format("hero_{0}", i + 1);
            tmpItem.SetActive(true);
        }
        itemPrefab.SetActive(false);
        scv.enabled = (HeroCount > 6);
        btns.SetActive(HeroCount > 6);
    }

    //刷新英雄信息
    public void RefreshHeroInfo(ConfigPlayerData data)
    {
        this.CurHeroId = data.id;
        // Keeps the swipe position in step with clicks as well as swipes; an unknown id maps to
        // index 0.
        this.CurHeroIndex = GetHeroIndex(data.id);
        int lv = GameData.GetPlayerLevel(data.id);
        RefrshNameAndLv(data.name, lv == 0 ? 1 : lv);
        RefreshProperties(data, lv);
        RefreshHeroStar(data.id, lv == 0 ? 1 : lv);
        RefreshBattleTitle(data.camp);
        ShowSinglePlayer(data, lv > 0);
    }
    private void RefrshNameAndLv(string name, int lv)
    {
        lb_name.text = name;
        lb_lv.text = string.Format("等级{0}", lv);
    }
    //显示一个小角色
    private void ShowSinglePlayer(ConfigPlayerData data, bool playSkill)
    {
        MainWindow_Player.ShowSinglePlayer(data.id, delegate (GameObject go) {
            isCanClickHero = false;
        }, playSkill);
    }
    //刷新英雄星级
    private void RefreshHeroStar(int playerId, int lv)
    {
        int maxLv = ConfigPlayerLvDataMgr.GetMaxLv(playerId);
        ConfigPlayerLvData maxData = ConfigPlayerLvDataMgr.GetData(playerId, maxLv);
        ConfigPlayerLvData data = ConfigPlayerLvDataMgr.GetData(playerId, lv);
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].SetActive(i < maxData.star);
            this.starsBG[i].SetActive(i < data.star);
        }
    }
    //刷新英雄属性
    private void RefreshProperties(ConfigPlayerData data, int lv)
    {
        ConfigSkillData skillData = null;
        ConfigPlayerLvData levelData = null;
        this.clock.SetActive(lv <= 0);
        if (lv <= 0)
        {
            btn_levelUp.SetActive(false);
            //如果未拥有根据模式显示按键
            if (data.getway() == ConfigPlayerData.GetWay.SignOrBuy)
            {
                btn_login.SetActive(true);
                btn_buy.SetActive(false);
            }
            else if (data.getway() == ConfigPlayerData.GetWay.Buy)
            {
                btn_buy.SetActive(true);
                btn_login.SetActive(false);
                lb_price.text = string.Format("{0}", data.cost[1]);
                sp_unit.spriteName = ConfigItemDataMgr.Get(data.cost[0]).icon;
            }
            else if (data.getway() == ConfigPlayerData.GetWay.FragmentOrBuy)
            {
                lb_price.text = string.Format("{0}", data.cost[1]);
            }
            levelData = ConfigPlayerLvDataMgr.GetData(data.id, 1);
            skillData = ConfigSkillDataMgr.GetByJob_Lv(data.id, 1);
            Lvmax.SetActive(false);
        }
        else
        {
            btn_login.SetActive(false);
            btn_buy.SetActive(false);
            levelData = ConfigPlayerLvDataMgr.GetData(data.id, lv);
            skillData = ConfigSkillDataMgr.GetByJob_Lv(data.id, lv);
            // Below max level: the button text depends on whether the next level changes the star
            // count. For example, rows with star 2 at lv and star 3 at lv + 1 give the LevelStar
            // text.
            if (lv != ConfigPlayerLvDataMgr.GetMaxLv(data.id))
            {
                btn_levelUp.SetActive(true);
                ConfigPlayerLvData next = ConfigPlayerLvDataMgr.GetData(data.id, lv + 1);
                if (levelData.star != next.star)
                {
                    lb_levelup.text = ConfigMultilingualDataMgr.GetByKey("LevelStar").value;
                }
                else
                {
                    lb_levelup.text = ConfigMultilingualDataMgr.GetByKey("LevelUp").value;
                }
                // The exclamation mark follows IsCanLevelUp, which checks the items needed for the
                // hero's stored level.
                this.tanhao.SetActive(IsCanLevelUp(data.id,lv));
                this.Lvmax.SetActive(false);
            }
            else
            {
                btn_levelUp.SetActive(false);
                Lvmax.SetActive(true);
            }
        }
        
        skill_icons[0].spriteName = skillData.icon;
        skill_icons[0].gameObject.GetComponent<UIButton>().normalSprite = skillData.icon;
        skill_lv_value.text = skillData.skill_lv.ToString();
        skill_labels[0].text = skillData.name;

        // If the camp's counsellor is owned, its level row's attribute_add JSON gives an addition
        // factor. hp, defense and attack are scaled by (1 + addition) and cast to int, which
        // truncates. Example: hp 201 with addition 0.5 gives 301.5, shown as 301. change_pay is
        // never scaled.
        ConfigCounsellorData.CounsellorAddData1 mCounsellorAdd = null;
        CounsellorData counsellor = null;
        counsellor = GameData.FindCounsellor(ConfigCounsellorDataMgr.GetByCamp(data.camp).baseid);
        if (counsellor != null)
        {
            ConfigCounsellorData data1 = ConfigCounsellorDataMgr.Get(counsellor.counsellor_id, counsellor.level);
            mCounsellorAdd = JsonUtility.FromJson<ConfigCounsellorData.CounsellorAddData1>(data1.attribute_add);
            skill_labels[1].text = string.Format("{0}", ConfigMultilingualDataMgr.GetByKey("HeroCard_Change_Engery").value);
            skill_labels[2].text = string.Format("{0}", ConfigMultilingualDataMgr.GetByKey("HeroCard_Change_Time").value);
            skill_values[1].text = string.Format("{0}", levelData.change_pay);
            skill_values[2].text = string.Format("{0}", (int)(levelData.hp * (1 + mCounsellorAdd.addition)));
            def_value.text = string.Format("{0}", (int)(levelData.defense * (1 + mCounsellorAdd.addition)));
            ant_value.text = string.Format("{0}", (int)(levelData.attack * (1 + mCounsellorAdd.addition)));
        }
        else
        {
            skill_labels[1].text = string.Format("{0}", ConfigMultilingualDataMgr.GetByKey("HeroCard_Change_Engery").value);
            skill_labels[2].text = string.Format("{0}", ConfigMultilingualDataMgr.GetByKey("HeroCard_Change_Time").value);
            skill_values[1].text = string.Format("{0}", levelData.change_pay);
            skill_values[2].text = string.Format("{0}", levelData.hp);
            def_value.text = string.Format("{0}", levelData.defense);
            ant_value.text = string.Format("{0}", levelData.attack);
        }
    }

    //判断是否能升级
    public bool IsCanLevelUp(int playerId, int lv)
    {
        bool tmpCanLevelUp = true;
        List<ItemData> datas = ConfigPlayerLvDataMgr.GetData(playerId, GameData.GetPlayerLevel(playerId)).GetNeedItemData();
        for (int i = 0; i < datas.Count; i++)
        {
            if (GameData.GetItemNum(datas[i].id) < datas[i].num)
            {
                tmpCanLevelUp = false;
            }
        }
        return tmpCanLevelUp;
    }

    //刷新英雄牌锁定状态
    public void DisplayHeroLock()
    {
        for (int i = 0; i < heroItemList.Count; i++)
        {
            heroItemList[i].DisplayLock();
        }
    }
    //刷新英雄牌可升级提示
    private void RefreshTanHao()
    {
        for (int i = 0; i < battleItemList.Count; i++)
        {
            battleItemList[i].RefreshTanHao();
        }
    }
    //刷新英雄牌背景
    public void RefreshBattleBg(int battleIndex, bool isShow)
    {
        battleItemList[battleIndex].RefreshBg(isShow);
    }
    //刷新所有英雄牌背景
    public void RefreshAllBattleBg(int battleIndex)
    {
        for (int i = 0; i < battleItemList.Count; i++)
        {
            battleItemList[i].RefreshBg(i == battleIndex);
        }
    }

    //得到角色顺序
    public int GetHeroIndex(int heroId)
    {
        for (int i = 0; i < ConfigPlayerDataMgr.HeroLists.Count; i++)
        {
            if (heroId == ConfigPlayerDataMgr.HeroLists[i].id)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Ignored while a switch is pending or the level-up panel is open. The index is wrapped when
    /// read: with HeroCount 4 and CurHeroIndex 3, the increment gives 4 and 4 % 4 selects hero 0.
    /// </summary>
    private void OnTurnRight()
    {
        if (isCanClickHero || IsOpenLevelUpPanel)
        {
            return;
        }
        isCanClickHero = true;
        CurHeroIndex++;
        ConfigPlayerData tmpNext = ConfigPlayerDataMgr.HeroLists[CurHeroIndex % HeroCount];
        RefreshTurnHero(tmpNext);
    }
    /// <summary>
    /// Adding HeroCount before the modulo keeps the index non-negative. With HeroCount 4 and
    /// CurHeroIndex 0, the decrement gives -1 and (-1 + 4) % 4 selects hero 3. RefreshHeroInfo then
    /// resets CurHeroIndex to 3.
    /// </summary>
    private void OnTurnLeft()
    {
        if (isCanClickHero || IsOpenLevelUpPanel)
        {
            return;
        }
        isCanClickHero = true;
        CurHeroIndex--;
        ConfigPlayerData tmpNext = ConfigPlayerDataMgr.HeroLists[(CurHeroIndex + HeroCount) % HeroCount];
        RefreshTurnHero(tmpNext);
    }
    /// <summary>
    /// Shared step for a hero switch: detail area, card highlight, then the hero's change sound.
    /// </summary>
    public void RefreshTurnHero(ConfigPlayerData data)
    {
        RefreshHeroInfo(data);
        RefreshClickHeroState(data.id);
        AudioManager.PlayHeroChange(data.id);
    }
    #endregion

    #region 点击回调
    /// <summary>
    /// Three paths. Level-up panel open after arriving from the formation window: full teardown and
    /// return to formation. Level-up panel open otherwise: back to the info panel only. Info panel
    /// showing: close, and return to formation if that is where the window was opened from.
    /// </summary>
    public void _OnClickClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        if (IsOpenLevelUpPanel)
        {
            if (IsHeroFonrmationWindowOpen)
            {
                // Same teardown as CloseHeroCard, but here the ids are reset only after they have
                // been used to reopen the formation window.
                this.RemoveAllHeroList();
                levelUpPanel.RemoveAllItem();
                this.Close();
                if (this.levelUpEffect != null)
                {
                    levelUpEffect.SetActive(false);
                }
                // After the main window's sub-window animation ends, its players are refreshed,
                // the camera is switched back and its gm is reinitialised.
                SingletonWindow<MainWindow>.Instance.ShowSubWindow(false, null, delegate ()
                {
                    SingletonWindow<MainWindow>.Instance.player.RefleshAllPlayer();
                    SingletonWindow<MainWindow>.Instance.SetCamera("main_camera");
                    SingletonWindow<MainWindow>.Instance.gm.Init();
                });
                this.battleItemList.Clear();
                SingletonWindow<KingWindow>.Instance.Open();
                // Reopens the formation window for the default hero's camp, which is why
                // defaultHeroId is cleared only afterwards.
                SingletonWindow<HeroFormationWindow>.Instance.OpenByCamp(ConfigPlayerDataMgr.Get(this.defaultHeroId).camp, this.defaultHeroId, true);
                this.CurHeroId = 0;
                this.defaultHeroId = 0;
                this.IsHeroFonrmationWindowOpen = false;
            }
            else
            {
                InfoPanel.SetActive(true);
                lvUpPanel.SetActive(false);
                IsOpenLevelUpPanel = false;
                levelUpPanel.RemoveAllItem();
            }
        }
        else
        {
            // Captured before CloseHeroCard, which sets IsHeroFonrmationWindowOpen to false and
            // defaultHeroId to 0.
            bool fromFormation = IsHeroFonrmationWindowOpen;
            int heroId = this.defaultHeroId;
            CloseHeroCard();

            SingletonWindow<MainWindow>.Instance.ShowSubWindow(false, null, delegate ()
            {
                SingletonWindow<MainWindow>.Instance.player.RefleshAllPlayer();
                SingletonWindow<MainWindow>.Instance.SetCamera("main_camera");
                SingletonWindow<MainWindow>.Instance.gm.Init();
            });
            if (fromFormation)
            {
                SingletonWindow<KingWindow>.Instance.Open();
                SingletonWindow<HeroFormationWindow>.Instance.OpenByCamp(ConfigPlayerDataMgr.Get(heroId).camp, heroId, true);
            }
        }
    }

    /// <summary>
    /// Acts only for heroes whose getway() is Buy. If the player holds enough of cost[0], a confirm
    /// box names the price and item, and OK calls HeroSetWindow.CreateSuccess. If not, it offers a
    /// bound purchase or sends the player to the shop.
    /// </summary>
    private void _OnClickCreate(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // HeroSetWindow reads CurHeroId when CreateSuccess runs, so it is set before any dialog
        // opens.
        HeroSetWindow.CurHeroId = CurHeroId;
        ConfigPlayerData data = ConfigPlayerDataMgr.Get(CurHeroId);
        if (data.getway() == ConfigPlayerData.GetWay.Buy)
        {
            if (GameData.GetItemNum(data.cost[0]) < data.cost[1])
            {
                // Asks for a purchase that covers the shortfall. Example: cost [id, 500] with 320
                // held requests a purchase for 180 of that id.
                int nextPurId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(data.cost[0], data.cost[1] - GameData.GetItemNum(data.cost[0]));
                ConfigPurchaseData purData = ConfigPurchaseDataMgr.Get(nextPurId);
                // The bound-purchase offer needs all four conditions; otherwise it falls through
                // to the shop prompts.
                if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Clock.Instance.seconds) && nextPurId != 0 && purData != null && GameDef.PlatformId == 6)
                {
                    string nextItemId = string.Empty;
                    string curItemId = string.Empty;
                    TextPicture_UILabel.ReplaceItemId(purData.GetFirstItemId(), ref nextItemId);
                    TextPicture_UILabel.ReplaceItemId(1, ref curItemId);
                    ConfigTipsData data1 = ConfigTipsDataMgr.Get(10040);
                    // With sdk_logic 0 a priced confirm box comes first. Any other value starts
                    // the purchase at once.
                    if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
                    {
                        MessageBox.Open(data1.caption,
                            string.Format(data1.content, purData.name, string.Format("{0}元", purData.price/100), purData.GetFirstItemNum(), nextItemId).Replace("\\n", "\n"),
                            string.Format("￥ {0}元", purData.price / 100), null, MessageBox.Mode.Ok, delegate (Array arr)
                            {
                                //确定点击响应
                                ConfigPurchaseDataMgr.CurPurchaseData = purData;
                                // Tags the pending purchase with Action_BuyPlayer and sets
                                // CurPurchaseData before the purchase request is sent.
                                PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyPlayer;
                                PluginRequest.Instance.Purchase(purData);
                            }, null, null, 0);
                    }
                    else
                    {
                        ConfigPurchaseDataMgr.CurPurchaseData = purData;
                        PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyPlayer;
                        PluginRequest.Instance.Purchase(purData);
                    }
                }
                else if (data.cost[0] == 1)
                {
                    ConfigTipsData data1 = ConfigTipsDataMgr.Get(10013);
                    MessageBox.Open(data1.caption, data1.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, delegate (Array arr)
                    {
                        //确定点击响应
                        if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
                        {
                            // If the shop is already open it only switches tab; otherwise it opens
                            // on that tab. A null shop instance does nothing.
                            SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
                        }
                        else if (SingletonWindow<ShopWindow>.Instance != null)
                        {
                            SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Diamond, null);
                        }
                    }, null, null);
                }
                else
                {
                    ConfigTipsData data1 = ConfigTipsDataMgr.Get(10008);
                    MessageBox.Open(data1.caption, data1.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, delegate (Array arr)
                    {
                        //确定点击响应
                        if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
                        {
                            SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Gold);
                        }
                        else if (SingletonWindow<ShopWindow>.Instance != null)
                        {
                            SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Gold, null);
                        }
                    }, null, null);
                }
            }
            else
            {
                ConfigTipsData data1 = ConfigTipsDataMgr.Get(10039);
                MessageBox.Open(data1.caption,
                    string.Format(data1.content, data.cost[1],ConfigItemDataMgr.Get(data.cost[0]).name), MessageBox.Mode.OkCancel, delegate (Array arr)
                    {
                        //确定点击响应
                        HeroSetWindow.CreateSuccess();
                    }, null, delegate ()
                    {
                        //取消点击响应
                    });
            }
        }
    }

    //弹出升级面板
    private void _OnClickLevelUp(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();

        int minid = 0;
        int maxid = 0;
        GameData.GetDungeonMinMax(ref minid,ref maxid);
        int lockId = ConfigConstantDataMgr.GetInt("hero_can_upgrade_level");
        if (maxid <= lockId)
        {
            TipsWindow.Open(string.Format(ConfigMultilingualDataMgr.GetByKey("HeroCard_Upgrade_tips").value, ConfigDungeonDataMgr.Get(lockId).name));
            return;
        }

        // Swapping panels here also sets IsOpenLevelUpPanel, which blocks swipes and changes close
        // behaviour.
        InfoPanel.SetActive(false);
        lvUpPanel.SetActive(true);
        IsOpenLevelUpPanel = true;
        AudioManager.PlayWindowOpenSnd();
        //显示升级所需要的资产
        levelUpPanel.Refresh(CurHeroId);
    }

    //点击登陆
    private void _OnClickLogin(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
    }

    //点击战斗技能按压
    private void _OnClickPress(GameObject go, bool state)
    {
        if (state)
        {
            skill_desc.SetActive(true);
            if (GameData.GetPlayerLevel(CurHeroId) == 0)
            {
                skill_desc.GetComponent<UILabel>().text = ConfigSkillDataMgr.GetByJob_Lv(CurHeroId, 1).desc;
            }
            else
            {
                skill_desc.GetComponent<UILabel>().text = ConfigSkillDataMgr.GetByJob_Lv(CurHeroId, GameData.GetPlayerLevel(CurHeroId)).desc;
            }
        }
        else
        {
            skill_desc.SetActive(false);
        }
    }

    //拖动卡牌
    private void OnDragStart(GameObject go)
    {
        _dragStartPos = Input.mousePosition;
    }
    /// <summary>
    /// Swipes shorter than 20 pixels are ignored. A leftward swipe (negative delta) moves to the
    /// next hero and a rightward one to the previous. Example: start x 400, end x 350 gives -50,
    /// which calls OnTurnRight.
    /// </summary>
    private void OnDragEnd(GameObject go)
    {
        float detal = Input.mousePosition.x - _dragStartPos.x;
        if (Mathf.Abs(detal) > 20)
        {
            if (detal < 0)
            {
                this.OnTurnRight();
            }
            else
            {
                this.OnTurnLeft();
            }
        }
    }
    /// <summary>
    /// Opens the formation window for the current hero's camp, with false as the last argument,
    /// unlike the close paths which pass true.
    /// </summary>
    private void _OnClickFormation(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        SingletonWindow<HeroFormationWindow>.Instance.OpenByCamp(ConfigPlayerDataMgr.Get(this.CurHeroId).camp, this.CurHeroId, false);
    }
    //升级界面购买道具
    public void PurchaseForLevelUpProp(ConfigPurchaseData data)
    {
        SingletonWindow<RewardWindow>.Instance.Open(3, null, ConfigMultilingualDataMgr.Get(22).value);
        int sum = 0;
        List<ItemData> datas = ConfigPlayerLvDataMgr.GetData(CurHeroId, GameData.GetPlayerLevel(CurHeroId)).GetNeedItemData();
        for (int i = 0; i < datas.Count; i++)
        {
            if (GameData.GetItemNum(datas[i].id) < datas[i].num)
            {
                sum += ConfigItemDataMgr.Get(datas[i].id).price * (datas[i].num - GameData.GetItemNum(datas[i].id));
            }
        }
        GameData.AddItem(1, -sum);
        GameData.TaskAddSpendDiamond(sum);
        PluginRequest.Instance.ConsumeItem("1",ConfigItemDataMgr.Get(1).name, sum,"升级道具补充");
        LevelUpSuccess();
    }
    //升级界面购买金币
    public void PurchaseForLevelUpGold(ConfigPurchaseData data)
    {
        SingletonWindow<RewardWindow>.Instance.Open(3, null, ConfigMultilingualDataMgr.Get(22).value);
        SingletonWindow<RewardWindow>.Instance.AddCloseHandle(() => {
            this.levelUpPanel.ClickLevelUp();
        });
    }
    //升到满级界面购买
    public void PurchaseForMaxLv(ConfigPurchaseData data)
    {
        List<ConfigPurchaseData.GiftData> datas = ConfigPurchaseDataMgr.CurPurchaseData.GetGiftItems();
        if (datas != null && datas.Count > 0)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                GameData.AddItem(datas[i].base_id, datas[i].num);
                PluginRequest.Instance.GetItem(datas[i].base_id.ToString(),ConfigItemDataMgr.Get(datas[i].base_id).name, datas[i].num,"充值获得");
            }
        }
        MaxLevelUpSuccess();
    }
    //刷新界面购买
    public void RefreshForPurchase(ConfigPlayerData data)
    {
        RefreshProperties(data, 1);
        DisplayHeroLock();
        RefreshTanHao();
        for (int i = 0; i < heroItemList.Count; i++)
        {
            heroItemList[i].ShowBtnBattle(CurHeroId);
        }
    }
    
    //升级成功
    public void LevelUpSuccess()
    {
        ConfigPlayerData data = ConfigPlayerDataMgr.Get(CurHeroId);
        //增加等级
        int curLevel = GameData.GetPlayerLevel(CurHeroId);
        GameData.SetPlayerLevel(CurHeroId, curLevel + 1);
        PluginRequest.Instance.OnEvent("角色升级", "角色"+ ConfigPlayerDataMgr.Get(CurHeroId).name + "升到" + (curLevel + 1) + "级");

        //升级金币消耗
        GameData.AddItem(2, -ConfigPlayerLvDataMgr.GetData(CurHeroId, curLevel).gold);
        GameData.TaskAddSpendGold(ConfigPlayerLvDataMgr.GetData(CurHeroId, curLevel).gold);
        PluginRequest.Instance.ConsumeItem("2",ConfigItemDataMgr.Get(2).name, ConfigPlayerLvDataMgr.GetData(CurHeroId, curLevel).gold, "英雄牌升级");

        //升级消耗道具消耗
        List<ItemData> itemDatas = ConfigPlayerLvDataMgr.GetData(CurHeroId, curLevel).GetNeedItemData();
        for (int i = 0;i< itemDatas.Count;i++)
        {
            // Items held in less than the required count are set to 0 rather than going negative.
            // ClickLevelUp and PurchaseForLevelUpProp charge item 1 for that shortfall before
            // calling here.
            if (GameData.GetItemNum(itemDatas[i].id) >= itemDatas[i].num)
            {
                GameData.AddItem(itemDatas[i].id, -itemDatas[i].num);
            }
            else
            {
                GameData.SetItemNum(itemDatas[i].id,0);
            }
            PluginRequest.Instance.ConsumeItem(itemDatas[i].id.ToString(),ConfigItemDataMgr.Get(itemDatas[i].id).name, itemDatas[i].num,"英雄牌升级");
            GameData.TaskAddSpendDiamond(itemDatas[i].num);
        }

        //刷新属性
        RefrshNameAndLv(data.name, GameData.GetPlayerLevel(CurHeroId));
        RefreshHeroStar(CurHeroId, GameData.GetPlayerLevel(CurHeroId));
        RefreshProperties(data, GameData.GetPlayerLevel(CurHeroId));

        // The item widgets are rebuilt from scratch, because RefreshItemInfo appends and does not
        // replace.
        if (IsOpenLevelUpPanel)
        {
            levelUpPanel.RefreshAllItem();
            levelUpPanel.RefreshProperties();
        }

        //刷新点亮动画
        this.PlayLevelSuccessEffect();
        AudioManager.PlayAudio(52);
        // When the new level is the max (for example max 10 and curLevel 9), the level-up panel
        // closes and the info panel returns.
        if (curLevel == ConfigPlayerLvDataMgr.GetMaxLv(CurHeroId) - 1)
        {
            InfoPanel.SetActive(true);
            lvUpPanel.SetActive(false);
            IsOpenLevelUpPanel = false;
        }
    }
    //播放点亮特效
    public void PlayLevelSuccessEffect()
    {
        if (levelUpEffect == null)
        {
            Singleton<AssetMgr>.Instance.LoadEffect("ui_shengjicg01_effect001", delegate (GameObject prefab)
            {
                if (SingletonWindow<StrengthenWindow>.Instance != null)
                {
                    this.levelUpEffect = Utils.Instantiate(prefab, SingletonWindow<HeroCardWindow>.Instance.m_wnd.transform, false);
                    this.levelUpEffect.SetActive(true);
                }
            }, false);
        }
        else
        {
            this.levelUpEffect.SetActive(true);
        }
        StartCoroutine(ShowEffect());
    }
    IEnumerator ShowEffect()
    {
        yield return new WaitForSeconds(1f);
        if (levelUpEffect != null)
        {
            levelUpEffect.SetActive(false);
        }
    }

    //升级满级成功
    public void MaxLevelUpSuccess()
    {
        ConfigPlayerData data = ConfigPlayerDataMgr.Get(CurHeroId);
        int curLv = GameData.GetPlayerLevel(CurHeroId);
        int maxLv = ConfigPlayerLvDataMgr.GetMaxLv(CurHeroId);
        if(SingletonWindow<LevelupWindow>.Instance != null)
        {
            SingletonWindow<LevelupWindow>.Instance.ShowLevelUp(CurHeroId, GameData.GetPlayerLevel(CurHeroId), maxLv);
        }
        GameData.SetPlayerLevel(CurHeroId, maxLv);
        PluginRequest.Instance.OnEvent("角色升级", "角色" + ConfigPlayerDataMgr.Get(CurHeroId).name + "升到" + maxLv + "级");
        RefreshHeroStar(CurHeroId, maxLv);
        RefreshProperties(data, maxLv);
        RefrshNameAndLv(data.name, maxLv);
        AudioManager.PlayAudio(52);
        // The level-up panel is closed because max level has nothing left to upgrade.
        if (IsOpenLevelUpPanel)
        {
            InfoPanel.SetActive(true);
            lvUpPanel.SetActive(false);
            IsOpenLevelUpPanel = false;
            levelUpPanel.RemoveAllItem();
        }
    }

    /// <summary>
    /// Re-runs each card's full Refresh. The card for defaultHeroId also refreshes the detail area.
    /// </summary>
    public void RefreshHeroState()
    {
        for (int i = 0; i < heroItemList.Count; i++)
        {
            heroItemList[i].Refresh();
        }
    }

    public void RefreshClickHeroState(int id)
    {
        for (int i = 0; i < heroItemList.Count; i++)
        {
            heroItemList[i].RefreshClickState(id);
        }
    }
    /// <summary>
    /// Destroys the card objects from the last to the first, then empties the list so the next
    /// InitHeroList starts clean.
    /// </summary>
    public void RemoveAllHeroList()
    {
        for (int i = heroItemList.Count - 1; i >= 0; i--)
        {
            heroItemList[i].RemoveItem();
        }
        heroItemList.Clear();
    }

    /// <summary>
    /// Rebuilds the row with only the heroes of the current formation camp.
    /// </summary>
    public void ChangeHeroList()
    {
        RemoveAllHeroList();
        InitHeroList(GameData.globalData.CurBattleIndex);
    }

    public void ShowGotoBattle(int battleID)
    {
        battleItemList[battleID].Refresh();
    }
    /// <summary>
    /// The parent's name must be an integer slot number such as "0"; otherwise int.Parse throws a
    /// FormatException.
    /// </summary>
    public static int FindParentIndex(GameObject go)
    {
        GameObject ohterParent = go.transform.parent.gameObject;
        return int.Parse(ohterParent.name);
    }
#region 拖动相关的辅助函数
    /// <summary>
    /// Slot names are 0-based while camps are 1-based. A target named "1" accepts only heroes of
    /// camp 2.
    /// </summary>
    public static bool CanBattleByHeroId(GameObject finalTarget,int id)
    {
        ConfigPlayerData tmpHeroData = ConfigPlayerDataMgr.GetHeroDataById(id);
        return tmpHeroData.camp == int.Parse(finalTarget.name) +1;
    }

#endregion
    //装备列表刷新
    public void RefreshLevelUpItems()
    {
        if (IsOpenLevelUpPanel)
        {
            levelUpPanel.RefreshAllItem();
        }
    }

    //卡牌选中状态
    public void RefreshClickBattle(int id)
    {

    }

    /// <summary>
    /// Tears down the cards, item widgets, effect and slot list, and resets the ids and the
    /// formation flag. Callers that need defaultHeroId or CurHeroId afterwards must read them
    /// before calling.
    /// </summary>
    public void CloseHeroCard()
    {
        this.RemoveAllHeroList();
        levelUpPanel.RemoveAllItem();
        this.Close();
        if (this.levelUpEffect != null)
        {
            levelUpEffect.SetActive(false);
        }
        this.battleItemList.Clear();
        this.CurHeroId = 0;
        this.defaultHeroId = 0;
        this.IsHeroFonrmationWindowOpen = false;
    }
    /// <summary>
    /// Parameterless entry points that trigger the click handlers with a null sender; none of the
    /// three handlers reads the sender.
    /// </summary>
    void GuideClickLevelup()
    {
        this._OnClickLevelUp(null);
    }
    void GuideClickLevelup2()
    {
        levelUpPanel._OnClickLevelUp(null);
    }
    void GuideClickClose()
    {
        this._OnClickClose(null);
    }
    #endregion
    #region 内部类
    /// <summary>
    /// One card in the hero row. id holds the card's index into playerDatas, not a hero id.
    /// Clicking a card switches the detail area to that hero.
    /// </summary>
    public class HeroItem
    {
        private GameObject m_lock;
        private GameObject mask;
        private GameObject m_go;
        private UISprite icon;
        private GameObject sp;
        private UILabel lb_tip;
        private GameObject sp_hasbattle_flag;
        private GameObject btn_sz;
        private UISprite zy;
        private GameObject tanhao;
        private int id;
        private List<ConfigPlayerData> playerDatas;
        /// <summary>
        /// Refresh runs before RefreshTanhao. For the default hero it also fills the window's
        /// detail area during list construction.
        /// </summary>
        public HeroItem(GameObject go, int index, List<ConfigPlayerData> playerDatas)
        {
            m_go = go;
            id = index;
            this.playerDatas = playerDatas;
            Init();
            Refresh();
            RefreshTanhao();
        }
        private void Init()
        {
            m_lock = Utils.Find(m_go, "lock");
            mask = Utils.Find(m_go, "mask");
            sp = Utils.Find(m_go, "sp");
            icon = Utils.Find<UISprite>(m_go, "icon");
            lb_tip = Utils.Find<UILabel>(m_go, "Label");
            sp_hasbattle_flag = Utils.Find(m_go, "has_battle");
            zy = Utils.Find<UISprite>(m_go, "zy");
            btn_sz = Utils.Find(m_go, "btn_sz");
            tanhao = Utils.Find(m_go, "tanhao");
            UIEventListener.Get(m_go).onClick = _OnClickHero;
        }
        /// <summary>
        /// Sets the icon and camp frame, highlights the card if it is the window's default hero
        /// (which also refreshes the detail area and plays its sound), and shows the lock and mask
        /// only for unowned heroes. The battle flag and settings button are always hidden.
        /// </summary>
        public void Refresh()
        {
            icon.spriteName = playerDatas[id].icon;
            zy.spriteName = GetBgByCamp(ConfigPlayerDataMgr.Get(playerDatas[id].id).camp);
            if (playerDatas[id].id == SingletonWindow<HeroCardWindow>.Instance.defaultHeroId)
            {
                sp.SetActive(true);
                m_go.transform.localScale = Vector3.one;
                AudioManager.PlayHeroChange(playerDatas[id].id);
                SingletonWindow<HeroCardWindow>.Instance.RefreshHeroInfo(ConfigPlayerDataMgr.Get(SingletonWindow<HeroCardWindow>.Instance.defaultHeroId));
            }
            else
            {
                sp.SetActive(false);
                m_go.transform.localScale = Vector3.one;
            }
            sp_hasbattle_flag.SetActive(false);
            if (GameData.GetPlayerLevel(playerDatas[id].id) > 0)
            {
                m_lock.SetActive(false);
                mask.SetActive(false);
            }
            else
            {
                m_lock.SetActive(true);
                mask.SetActive(true);
            }
            btn_sz.SetActive(false);
        }

        public void DisplayLock()
        {
            if (GameData.GetPlayerLevel(playerDatas[id].id) > 0)
            {
                m_lock.SetActive(false);
                mask.SetActive(false);
            }
            else
            {
                m_lock.SetActive(true);
                mask.SetActive(true);
            }
        }
        /// <summary>
        /// Highlights only the card whose hero matches heroId; the scale is reset to one either
        /// way.
        /// </summary>
        public void RefreshClickState(int heroId)
        {
            if (playerDatas[id].id == heroId)
            {
                sp.SetActive(true);
                m_go.transform.localScale = Vector3.one;
            }
            else
            {
                sp.SetActive(false);
                m_go.transform.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Ignored if this hero is already shown or another switch is pending. Setting
        /// isCanClickHero blocks further switches until the ShowSinglePlayer callback clears it.
        /// </summary>
        private void _OnClickHero(GameObject go)
        {
            if (SingletonWindow<HeroCardWindow>.Instance.CurHeroId == playerDatas[id].id || isCanClickHero)
            { 
                return;
            }
            
            AudioManager.PlayBtnClickSnd();
            HeroCardWindow.isCanClickHero = true;
            Logger.Debug("_OnClickHero go = " + go.name);
            SingletonWindow<HeroCardWindow>.Instance.RefreshHeroInfo(playerDatas[id]);
            SingletonWindow<HeroCardWindow>.Instance.RefreshClickHeroState(playerDatas[id].id);
            AudioManager.PlayHeroChange(playerDatas[id].id);
            ConfigPlayerData playerData = ConfigPlayerDataMgr.Get(playerDatas[id].id);
        }

        public void RemoveItem()
        {
            UnityEngine.Object.Destroy(m_go);
        }
        /// <summary>
        /// Camps 1–3 select a frame sprite; any other camp gives an empty sprite name.
        /// </summary>
        public string GetBgByCamp(int  camp)
        {
            string bg = string.Empty;
            if (camp == 1)
            {
                bg = "bg-toukw004";
            }
            else if (camp == 2)
            {
                bg = "bg-toukw006";
            }
            else if (camp == 3)
            {
                bg = "bg-toukw005";
            }
            return bg;
        }
        public void ShowBtnBattle(int heroId)
        {
          
        }
        /// <summary>
        /// Owned and below max: shows the mark if GameData says it can level up. Unowned (level 0):
        /// shows it if the hero can be bought. At max (or any other level): hidden.
        /// </summary>
        public void RefreshTanhao()
        {
            int level = GameData.GetPlayerLevel(playerDatas[id].id);
            if (level > 0 && level < ConfigPlayerLvDataMgr.GetMaxLv(playerDatas[id].id))
            {
                this.tanhao.SetActive(GameData.CanPlayerLevelUp(playerDatas[id].id, level));
            }
            else if (level == 0)
            {
                this.tanhao.SetActive(GameData.CanBuyPlayer(playerDatas[id].id));
            }else
            {
                this.tanhao.SetActive(false);
            }
        }
    }
    /// <summary>
    /// One of three formation slots. index 0–2 maps to globalData.heroId1–heroId3, and 0 means an
    /// empty slot. The slot shows the hero icon or an add sign, handles drag-out and drop, and
    /// selects the current formation on click.
    /// </summary>
    public class BattleItem
    {
        private UISprite sz_icon;
        private UIButton btn_icon;
        private HeroDragDropItem dragItem;
        private GameObject sz_add;
        private GameObject m_go;
        private GameObject m_tanhao;
        private GameObject bg;
        private int index;
        private int curPlayerId;
        public BattleItem(GameObject go,int id)
        {
            m_go = go;
            index = id;
            Init();
            Refresh();
        }

        private void Init()
        {
            sz_add = Utils.Find(m_go, "sp_add");
            dragItem = Utils.Find<HeroDragDropItem>(m_go, "icon");
            sz_icon = Utils.Find<UISprite>(m_go, "icon");
            btn_icon = Utils.Find<UIButton>(m_go, "icon");
            bg = Utils.Find(m_go, "bg");
            m_tanhao = Utils.Find(m_go, "tanhao");
            if (dragItem != null)
            {
                dragItem.onDragFinished = OnDragFinished;
                dragItem.onDragOvered = OnDragOvered;
            }
            UIEventListener.Get(sz_add).onClick = _OnClickChangeBattle;
            UIEventListener.Get(sz_icon.gameObject).onClick = _OnClickChangeBattle;
        }

        /// <summary>
        /// Shows the slot's hero icon, or the add sign when empty. The background is shown when
        /// this 0-based index equals the 1-based GetCurBattleIndex minus one. Example:
        /// GetCurBattleIndex 2 marks index 1.
        /// </summary>
        public void Refresh()
        {
            if (index == 0)
            {
                if (GameData.globalData.heroId1 != 0)
                {
                    sz_icon.spriteName = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId1).icon;
                    btn_icon.normalSprite = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId1).icon;
                    sz_add.SetActive(false);
                    sz_icon.gameObject.SetActive(true);
                    RefreshTanHao();
                }
                else
                {
                    sz_icon.gameObject.SetActive(false);
                    sz_add.SetActive(true);
                }

            }
            else if (index == 1)
            {
                if (GameData.globalData.heroId2 != 0)
                {
                    sz_icon.spriteName = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId2).icon;
                    btn_icon.normalSprite = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId2).icon;
                    sz_add.SetActive(false);
                    sz_icon.gameObject.SetActive(true);
                }
                else
                {
                    sz_icon.gameObject.SetActive(false);
                    sz_add.SetActive(true);
                }
            }
            else if (index == 2)
            {
                if (GameData.globalData.heroId3 != 0)
                {
                    sz_icon.spriteName = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId3).icon;
                    btn_icon.normalSprite = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId3).icon;
                    sz_add.SetActive(false);
                    sz_icon.gameObject.SetActive(true);
                }
                else
                {
                    sz_icon.gameObject.SetActive(false);
                    sz_add.SetActive(true);
                }
            }
            // GetCurBattleIndex is called twice here, once for the log and once for the value.
            // Both calls recompute hasHeroFlags.
            Logger.Debug("HeroCardWindow.Instance.GetCurBattleIndex() = "+ SingletonWindow<HeroCardWindow>.Instance.GetCurBattleIndex() + " index = "+index);
            int curBattleIndex = SingletonWindow<HeroCardWindow>.Instance.GetCurBattleIndex();
            RefreshBg(index == curBattleIndex - 1);
            RefreshTanHao();
        }
        /// <summary>
        /// Counts filled slots using the shared hasHeroFlags, which are only as fresh as their last
        /// recompute.
        /// </summary>
        public int GetBattleHeroNum()
        {
            int battleNum = 0;
            for(int i=0;i<3;i++)
            {
                if (hasHeroFlags[i])
                {
                    battleNum++;
                }
            }
            return battleNum;
        }
        /// <summary>
        /// Removing the last hero is refused with tip 10049. Otherwise a confirm box appears, and
        /// on OK the slot named by the dragged object's parent is emptied. CurHeroId is reset, and
        /// the cards are refreshed, which sets CurHeroId again through the default hero's card.
        /// This slot's own icon is then redrawn from its index.
        /// </summary>
        private void OnDragOvered(GameObject go)
        {
            if (GetBattleHeroNum() <= 1)
            {
                ConfigTipsData data1 = ConfigTipsDataMgr.Get(10049);
                MessageBox.Open(data1.caption, data1.content.Replace("\\n", "\n"), MessageBox.Mode.Ok, null, null, null);
            }
            else
            {
                ConfigTipsData data1 = ConfigTipsDataMgr.Get(10050);
                MessageBox.Open(data1.caption, data1.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, delegate (Array arr) {
                    // The cleared slot comes from the parent name, which can differ from this
                    // item's own index.
                    hasHeroFlags[FindParentIndex(go)] = false;
                    if (FindParentIndex(go) == 0)
                    {
                        GameData.globalData.heroId1 = 0;
                    }
                    else if (FindParentIndex(go) == 1)
                    {
                        GameData.globalData.heroId2 = 0;
                    }
                    else if (FindParentIndex(go) == 2)
                    {
                        GameData.globalData.heroId3 = 0;
                    }
                    Logger.Debug("id1 = " + GameData.globalData.heroId1 + " id2 = " + GameData.globalData.heroId2 + " id3 = " + GameData.globalData.heroId3);
                    GameData.globalData.CurHeroIndex = 0;
                    SingletonWindow<HeroCardWindow>.Instance.CurHeroId = 0;
                    SingletonWindow<HeroCardWindow>.Instance.RefreshHeroState();
                    if (index == 0)
                    {
                        if (GameData.globalData.heroId1 != 0)
                        {
                            sz_icon.spriteName = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId1).icon;
                            btn_icon.normalSprite = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId1).icon;
                            sz_add.SetActive(false);
                            sz_icon.gameObject.SetActive(true);
                            RefreshTanHao();
                        }
                        else
                        {
                            sz_icon.gameObject.SetActive(false);
                            sz_add.SetActive(true);
                        }
                
                    }
                    else if (index == 1)
                    {
                        if (GameData.globalData.heroId2 != 0)
                        {
                            sz_icon.spriteName = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId2).icon;
                            btn_icon.normalSprite = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId2).icon;
                            sz_add.SetActive(false);
                            sz_icon.gameObject.SetActive(true);
                        }
                        else
                        {
                            sz_icon.gameObject.SetActive(false);
                            sz_add.SetActive(true);
                        }
                    }
                    else if (index == 2)
                    {
                        if (GameData.globalData.heroId3 != 0)
                        {
                            sz_icon.spriteName = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId3).icon;
                            btn_icon.normalSprite = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId3).icon;
                            sz_add.SetActive(false);
                            sz_icon.gameObject.SetActive(true);
                        }
                        else
                        {
                            sz_icon.gameObject.SetActive(false);
                            sz_add.SetActive(true);
                        }
                    }
                    RefreshTanHao();
                }, null,delegate ()
                {
                    //取消点击响应
                });
            }
        }
        /// <summary>
        /// Uses the hero in this slot. If the target slot's camp (name + 1) differs from the hero's
        /// camp, the icon is put back under its source at local zero and tip 10047 is shown. For an
        /// empty slot, curPlayerId keeps its previous value.
        /// </summary>
        private void OnDragFinished(GameObject finalTarget,GameObject sourcePath, GameObject go,GameObject surface)
        {
            if (GameData.globalData.heroId3 != 0 && index == 2)
            {
                curPlayerId = GameData.globalData.heroId3;
            }
            else if (GameData.globalData.heroId2 != 0 && index == 1)
            {
                curPlayerId = GameData.globalData.heroId2;
            }
            else if (GameData.globalData.heroId1 != 0 && index == 0)
            {
                curPlayerId = GameData.globalData.heroId1;
            }
            if (!CanBattleByHeroId(finalTarget, curPlayerId))
            {
                go.transform.parent = sourcePath.transform;
                go.transform.localPosition = Vector3.zero;
                ConfigTipsData data1 = ConfigTipsDataMgr.Get(10047);
                MessageBox.Open(data1.caption, data1.content, MessageBox.Mode.Ok, null, null, null);
            }
        }
        /// <summary>
        /// Clicking the already current slot does nothing. Otherwise CurBattleIndex becomes index +
        /// 1, the hero index resets, that camp's new-hero flag clears, and only this slot's
        /// background is shown.
        /// </summary>
        private void _OnClickChangeBattle(GameObject go)
        {
            if(this.index == GameData.globalData.CurBattleIndex - 1)
            {
                return;
            }
            Logger.Debug("_OnClickChangeBattle go = "+go.name);
            GameData.globalData.CurBattleIndex = index + 1;
            GameData.globalData.CurHeroIndex = 0;
            if (GameData.globalData.CurBattleIndex == 1)
            {
                GameData.globalData.HasNewHero1 = 0;
            }
            if (GameData.globalData.CurBattleIndex == 2)
            {
                GameData.globalData.HasNewHero2 = 0;
            }
            if (GameData.globalData.CurBattleIndex == 3)
            {
                GameData.globalData.HasNewHero3 = 0;
            }
            RefreshTanHao();
            SingletonWindow<HeroCardWindow>.Instance.RefreshAllBattleBg(this.index);
        }
        //刷新战斗阵型
        public void RefreshBattleIcon()
        {
            Logger.Debug("id1 = " + GameData.globalData.heroId1 + " id2 = " + GameData.globalData.heroId2 + " id3 = " + GameData.globalData.heroId3);
            if (GameData.globalData.heroId1 != 0 && index == 0)
            {
                hasHeroFlags[0] = true;
                sz_icon.spriteName = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId1).icon;
                btn_icon.normalSprite = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId1).icon;
                sz_icon.gameObject.SetActive(true);
                this.sz_add.SetActive(false);
            }
            if (GameData.globalData.heroId2 != 0 && index == 1)
            {
                hasHeroFlags[1] = true;
                sz_icon.spriteName = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId2).icon;
                btn_icon.normalSprite = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId2).icon;
                sz_icon.gameObject.SetActive(true);
                this.sz_add.SetActive(false);
            }
            if (GameData.globalData.heroId3 != 0 && index == 2)
            {
                hasHeroFlags[2] = true;
                sz_icon.spriteName = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId3).icon;
                btn_icon.normalSprite = ConfigPlayerDataMgr.GetHeroDataById(GameData.globalData.heroId3).icon;
                sz_icon.gameObject.SetActive(true);
                this.sz_add.SetActive(false);
            }
            this.RefreshTanHao();
        }
        /// <summary>
        /// The mark shows when GameData reports a hero that can be placed in this slot.
        /// </summary>
        public void RefreshTanHao()
        {
            m_tanhao.SetActive(GameData.HasHeroCanBattle(index));
        }
        public void RefreshBg(bool isShow)
        {
            bg.SetActive(isShow);
        }
    }
    /// <summary>
    /// Level-up sub-panel: it compares the current and next level and lists the required items as
    /// ConsumeItem widgets. Its buttons level up with gold, or buy max level. playerId is set by
    /// Refresh and read by every other member.
    /// </summary>
    public class LevelUpPanel
    {
        private GameObject m_go;
        private int playerId;
        private GameObject target;
        private GameObject prefabItem;

        /// <summary>
        /// Widgets appended by RefreshItemInfo; RemoveAllItem destroys and clears them.
        /// </summary>
        private List<ConsumeItem> items = new List<ConsumeItem>();
        private UISprite[] skill_icons = new UISprite[3];
        private UILabel[] skill_labels = new UILabel[3];
        private UILabel[] skill_lvs = new UILabel[3];
        private UILabel[] skill_values = new UILabel[3];

        private UISprite[] new_skill_icons = new UISprite[3];
        private UILabel[] new_skill_labels = new UILabel[3];
        private UILabel[] new_skill_lvs = new UILabel[3];
        private UILabel[] new_skill_values = new UILabel[3];

        private UILabel def_value;
        private UILabel ant_value;
        private UILabel new_def_value;
        private UILabel new_ant_value;

        private UILabel tip;
        private GameObject btn_levelup;
        private GameObject btn_maxLevel;
        private UILabel lb_levelup;
        private GameObject sp_jt;
        private UILabel lb_levelup_price;
        private UILabel lb_maxLv_price;
        public LevelUpPanel(GameObject go)
        {
            this.m_go = go;
            this.Init();
        }
        /// <summary>
        /// Finds the old-level and next-level widgets in pairs (skill_bg_N and new_skill_bg_N,
        /// one-based) plus the DEF and ANT rows, and wires the two buttons.
        /// </summary>
        public void Init()
        {
            target = Utils.Find(m_go, "levelup");
            prefabItem = Utils.Find(m_go, "levelup/item");
            tip = Utils.Find<UILabel>(m_go, "levelup/lb_cost");
            for (int i = 0; i < skill_icons.Length; i++)
            {
                skill_icons[i] = Utils.Find<UISprite>(m_go, string.Format("properties/skill_" + "bg_{0}/icon", i + 1));
                skill_labels[i] = Utils.Find<UILabel>(m_go, string.Format("properties/skill_" + "bg_{0}/Label", i + 1));
                new_skill_icons[i] = Utils.Find<UISprite>(m_go, string.Format("properties/new_skill_" + "bg_{0}/icon", i + 1));
                new_skill_labels[i] = Utils.Find<UILabel>(m_go, string.Format("properties/new_skill_" + "bg_{0}/Label", i + 1));

                skill_lvs[i] = Utils.Find<UILabel>(m_go, string.Format("properties/skill_" + "bg_{0}/lb_lv", i + 1));
                new_skill_lvs[i] = Utils.Find<UILabel>(m_go, string.Format("properties/new_skill_" + "bg_{0}/lb_lv", i + 1));

                skill_values[i] = Utils.Find<UILabel>(m_go, string.Format("properties/skill_" + "bg_{0}/value", i + 1));
                new_skill_values[i]= Utils.Find<UILabel>(m_go, string.Format("properties/new_skill_" + "bg_{0}/value", i + 1));
            }
            def_value = Utils.Find<UILabel>(m_go, "properties/DEF/lb_value");
            ant_value = Utils.Find<UILabel>(m_go, "properties/ANT/lb_value");
            new_def_value = Utils.Find<UILabel>(m_go, "properties/new_DEF/lb_value");
            new_ant_value = Utils.Find<UILabel>(m_go, "properties/new_ANT/lb_value");
            lb_levelup = Utils.Find<UILabel>(m_go, "btns/btn_levelup/Label");
            sp_jt = Utils.Find(m_go, "properties/Sprite");
            lb_levelup_price = Utils.Find<UILabel>(m_go, "btns/btn_levelup/num");
            lb_maxLv_price = Utils.Find<UILabel>(m_go, "btns/btn_maxlv/num");
            UIEventListener.Get(Utils.Find(m_go, "btns/btn_levelup")).onClick = _OnClickLevelUp;
            UIEventListener.Get(Utils.Find(m_go, "btns/btn_maxlv")).onClick = _OnClickMaxLevel;
        }

        /// <summary>
        /// Sets the hero, then adds item widgets and fills the comparison. It does not clear
        /// existing item widgets; RefreshAllItem does that first.
        /// </summary>
        public void Refresh(int playerID)
        {
            this.playerId = playerID;
            this.RefreshItemInfo();
            this.RefreshProperties();
        }
        /// <summary>
        /// Does nothing at max level. Layout depends on the case: a star change places the items
        /// 200 apart from x = 0; a single item sits at x = 0; otherwise items sit at -200 + 200 *
        /// i, so three items land at -200, 0 and 200. The gold and max-level prices come from the
        /// current level row.
        /// </summary>
        public void RefreshItemInfo()
        {
            int lv = GameData.GetPlayerLevel(playerId);
            int max = ConfigPlayerLvDataMgr.GetMaxLv(playerId);
            if (lv < max)
            {
                List<ItemData> itemDatas = ConfigPlayerLvDataMgr.GetData(playerId, GameData.GetPlayerLevel(playerId)).GetNeedItemData();
                ConfigPlayerLvData curLevelData = ConfigPlayerLvDataMgr.GetData(playerId, lv);
                ConfigPlayerLvData nextLevelData = ConfigPlayerLvDataMgr.GetData(playerId, lv + 1);
                if (curLevelData.star != nextLevelData.star)
                {
                    for (int i = 0; i < itemDatas.Count; i++)
                    {
                        GameObject m_item = Utils.Instantiate(prefabItem, target.transform, false);
                        m_item.name = string.Format("item_{0}", i);
                        m_item.transform.localPosition = new Vector3(200 * i, 243, 0);
                        ConsumeItem item = new ConsumeItem(m_item);
                        item.Refresh(itemDatas[i]);
                        items.Add(item);
                        m_item.SetActive(true);
                    }
                }
                else if (itemDatas.Count == 1)
                {
                    GameObject m_item = Utils.Instantiate(prefabItem, target.transform, false);
                    m_item.name = string.Format("item_{0}", 0);
                    m_item.transform.localPosition = new Vector3(0,243, 0);
                    ConsumeItem item = new ConsumeItem(m_item);
                    item.Refresh(itemDatas[0]);
                    items.Add(item);
                    m_item.SetActive(true);
                }
                else
                {
                    for (int i = 0; i < itemDatas.Count; i++)
                    {
                        GameObject m_item = Utils.Instantiate(prefabItem, target.transform, false);
                        m_item.name = string.Format("item_{0}", i);
                        m_item.transform.localPosition = new Vector3(-200 + 200 * i, 243, 0);
                        ConsumeItem item = new ConsumeItem(m_item);
                        item.Refresh(itemDatas[i]);
                        items.Add(item);
                        m_item.SetActive(true);
                    }
                }
                lb_levelup_price.text = string.Format("{0}", curLevelData.gold);
                lb_maxLv_price.text = string.Format("{0}", curLevelData.need_diamond_maxlv);
                prefabItem.SetActive(false);
            }
        }
        /// <summary>
        /// Does nothing at max level. A star change shows the skill rows (hp and change_pay in
        /// slots 0 and 1, skill name and skill level in slot 2) and hides DEF and ANT, with the
        /// arrow at y 425. A normal level shows DEF and ANT old and new, hides the skill rows, and
        /// puts the arrow at y 389.
        /// </summary>
        public void RefreshProperties()
        {
            int curLevel = GameData.GetPlayerLevel(playerId);

            ConfigSkillData skillData = ConfigSkillDataMgr.GetByJob_Lv(playerId, curLevel);
            ConfigPlayerLvData levelData = ConfigPlayerLvDataMgr.GetData(playerId, curLevel);
            if (curLevel != ConfigPlayerLvDataMgr.GetMaxLv(playerId))
            {
                ConfigPlayerLvData levelData1 = ConfigPlayerLvDataMgr.GetData(playerId, curLevel+1);
                ConfigSkillData skillData1 = ConfigSkillDataMgr.GetByJob_Lv(playerId, curLevel + 1);
                if (levelData1.star > levelData.star)
                {
                    tip.text = string.Format(ConfigMultilingualDataMgr.GetByKey("Level_Cost").value, ConfigMultilingualDataMgr.GetByKey("LevelStar").value);
                    lb_levelup.text = ConfigMultilingualDataMgr.GetByKey("LevelStar").value;
                    skill_icons[2].spriteName = skillData.icon;
                    skill_labels[2].text = skillData.name;
                    skill_values[0].text = string.Format("{0}", levelData.hp);
                    skill_values[1].text = string.Format("{0}", levelData.change_pay);
                    skill_labels[1].text = string.Format("{0}", ConfigMultilingualDataMgr.GetByKey("HeroCard_Change_Engery").value);
                    skill_labels[0].text = string.Format("{0}", ConfigMultilingualDataMgr.GetByKey("HeroCard_Change_Time").value);
                    new_skill_icons[2].spriteName = skillData.icon;
                    new_skill_labels[2].text = skillData.name;
                    new_skill_values[0].text = string.Format("{0}", levelData1.hp);
                    new_skill_values[1].text = string.Format("{0}", levelData1.change_pay);
                    new_skill_labels[1].text = string.Format("{0}", ConfigMultilingualDataMgr.GetByKey("HeroCard_Change_Engery").value);
                    new_skill_labels[0].text = string.Format("{0}", ConfigMultilingualDataMgr.GetByKey("HeroCard_Change_Time").value);
                    skill_lvs[2].text = string.Format("{0}", skillData.skill_lv );
                    new_skill_lvs[2].text = string.Format("{0}", skillData1.skill_lv );
                    def_value.transform.parent.gameObject.SetActive(false);
                    ant_value.transform.parent.gameObject.SetActive(false);
                    new_def_value.transform.parent.gameObject.SetActive(false);
                    new_ant_value.transform.parent.gameObject.SetActive(false);
                    for (int i = 0; i< skill_icons.Length;i++)
                    {
                        new_skill_icons[i].transform.parent.gameObject.SetActive(true);
                        skill_icons[i].transform.parent.gameObject.SetActive(true);
                    }
                    sp_jt.transform.localPosition = new Vector3(9.7f, 425, 0);
                }
                else
                {
                    tip.text = string.Format(ConfigMultilingualDataMgr.GetByKey("Level_Cost").value, ConfigMultilingualDataMgr.GetByKey("LevelUp").value);
                    lb_levelup.text = ConfigMultilingualDataMgr.GetByKey("LevelUp").value;
                    def_value.text = string.Format("{0}", levelData.defense);
                    ant_value.text = string.Format("{0}", levelData.attack);
                    new_def_value.text = string.Format("{0}", levelData1.defense);
                    new_ant_value.text = string.Format("{0}", levelData1.attack);
                    def_value.transform.parent.gameObject.SetActive(true);
                    ant_value.transform.parent.gameObject.SetActive(true);
                    new_def_value.transform.parent.gameObject.SetActive(true);
                    new_ant_value.transform.parent.gameObject.SetActive(true);
                    for (int i = 0; i < skill_icons.Length; i++)
                    {
                        new_skill_icons[i].transform.parent.gameObject.SetActive(false);
                        skill_icons[i].transform.parent.gameObject.SetActive(false);
                    }
                    sp_jt.transform.localPosition = new Vector3(9.7f, 389, 0);
                }
            }
        }

        /// <summary>
        /// When gold (item 2) is short, it offers a bound purchase for the difference or sends the
        /// player to the Gold shop tab. Otherwise it goes straight to ClickLevelUp. After a gold
        /// purchase, PurchaseForLevelUpGold retries ClickLevelUp once the reward window closes.
        /// </summary>
        public void _OnClickLevelUp(GameObject go)
        {
            AudioManager.PlayBtnClickSnd();
            int curLevel = GameData.GetPlayerLevel(playerId);
            ConfigPlayerLvData data1 = ConfigPlayerLvDataMgr.GetData(playerId, curLevel);
            //金币补充
            if (GameData.GetItemNum(2) < data1.gold)
            {
                ConfigTipsData data = null;
                int nextPurId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(2, data1.gold - GameData.GetItemNum(2));
                ConfigPurchaseData purData = ConfigPurchaseDataMgr.Get(nextPurId);
                if (ConfigConstantDataMgr.IsInPurchaseBindTime((int) Clock.Instance.seconds) && nextPurId != 0 && purData != null && GameDef.PlatformId == 6)
                {
                    data = ConfigTipsDataMgr.Get(10025);
                    // Only sdk_logic values 0 and 1 act in this branch; any other value shows
                    // nothing.
                    if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
                    {
                        MessageBox.Open(data.caption,
                           string.Format(data.content, purData.name, purData.price / 100, purData.GetFirstItemNum()).Replace("\\n", "\n"),
                           string.Format("￥ {0}元", purData.price / 100), null, MessageBox.Mode.Ok, delegate (Array arr)
                           {
                                   //确定点击响应
                                   ConfigPurchaseDataMgr.CurPurchaseData = purData;
                               PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyLevelUpGold;
                               PluginRequest.Instance.Purchase(purData);
                           }, null, null, 0);
                    }
                    else if (ConfigGiftDefaultDataMgr.sdk_logic == 1)
                    {
                        ConfigPurchaseDataMgr.CurPurchaseData = purData;
                        PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyLevelUpGold;
                        PluginRequest.Instance.Purchase(purData);
                    }
                }
                else
                {
                    data = ConfigTipsDataMgr.Get(10008);
                    MessageBox.Open(data.caption, data.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, delegate (Array arr)
                    {
                        //确定点击响应
                        if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
                        {
                            SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Gold);
                        }
                        else if (SingletonWindow<ShopWindow>.Instance != null)
                        {
                            SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Gold, null);
                        }
                    }, null, null);
                    return;
                }

            }
            else
            {
                ClickLevelUp();
            }
        }
        /// <summary>
        /// Sums the price of every missing item unit. Example: 5 of item A needed with 3 held at
        /// price 20, plus item B fully held, gives 40. With nothing missing the level-up is applied
        /// directly. Otherwise a dialog quotes the sum; OK pays it with item 1 if enough is held,
        /// or leads to a purchase or the Diamond shop, and the other button closes the card and
        /// opens the map.
        /// </summary>
        public void ClickLevelUp()
        {
            //升级消耗道具
            bool canLevelUp = true;
            int sum = 0;
            List<ItemData> datas = ConfigPlayerLvDataMgr.GetData(playerId, GameData.GetPlayerLevel(playerId)).GetNeedItemData();
            for (int i = 0; i < datas.Count; i++)
            {
                if (GameData.GetItemNum(datas[i].id) < datas[i].num)
                {
                    canLevelUp = false;
                    sum += ConfigItemDataMgr.Get(datas[i].id).price * (datas[i].num - GameData.GetItemNum(datas[i].id));
                }
            }
            if (canLevelUp == true)
            {
                SingletonWindow<HeroCardWindow>.Instance.LevelUpSuccess();
            }
            else
            {
                ConfigTipsData data = ConfigTipsDataMgr.Get(10048);
                MessageBox.Open(data.caption, string.Format(data.content, sum).Replace("\\n", "\n"),
                    ConfigMultilingualDataMgr.GetByKey("MessageBox_Sure").value, ConfigMultilingualDataMgr.GetByKey("HeroCard_Goto_Map").value, delegate (Array arr)
                    {
                        //确定点击响应
                        if (GameData.GetItemNum(1) < sum)
                        {
                            // The bound purchase requested covers only the part of the sum not
                            // already held in item 1.
                            int nextPurId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(1, sum - GameData.GetItemNum(1));
                            ConfigPurchaseData purData = ConfigPurchaseDataMgr.Get(nextPurId);
                            if (ConfigConstantDataMgr.IsInPurchaseBindTime((int)Clock.Instance.seconds) && nextPurId != 0 && purData != null && GameDef.PlatformId == 6)
                            {
                                string nextItemId = string.Empty;
                                string curItemId = string.Empty;
                                TextPicture_UILabel.ReplaceItemId(purData.GetFirstItemId(), ref nextItemId);
                                TextPicture_UILabel.ReplaceItemId(1, ref curItemId);
                                ConfigTipsData data1 = ConfigTipsDataMgr.Get(10024);
                                if (ConfigGiftDefaultDataMgr.sdk_logic == 0)
                                {
                                    MessageBox.Open(data1.caption,
                                        string.Format(data1.content, purData.name,
                                            purData.price / 100, purData.GetFirstItemNum(), nextItemId).Replace("\\n", "\n"),
                                        string.Format("￥ {0}元", purData.price / 100), null, MessageBox.Mode.Ok, delegate (Array args)
                                        {
                                            //确定点击响应
                                            ConfigPurchaseDataMgr.CurPurchaseData = purData;
                                            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyLevelUpProp;
                                            PluginRequest.Instance.Purchase(purData);
                                        }, null, null, 0);
                                }
                                else
                                {
                                    ConfigPurchaseDataMgr.CurPurchaseData = purData;
                                    PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyLevelUpProp;
                                    PluginRequest.Instance.Purchase(purData);
                                }
                            }
                            else
                            {
                                ConfigTipsData data1 = ConfigTipsDataMgr.Get(10013);
                                MessageBox.Open(data1.caption, data1.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancel, delegate (Array arr2)
                                {
                                    //确定点击响应
                                    if (SingletonWindow<ShopWindow>.Instance != null && SingletonWindow<ShopWindow>.Instance.IsOpened)
                                    {
                                        SingletonWindow<ShopWindow>.Instance.SwitchToType(ConfigPurchaseDataMgr.PurchaseType.Diamond);
                                    }
                                    else if (SingletonWindow<ShopWindow>.Instance != null)
                                    {
                                        SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Diamond, null);
                                    }
                                }, null, null);
                            }
                        }
                        else
                        {
                            GameData.AddItem(1, -sum);
                            GameData.TaskAddSpendDiamond(sum);
                            PluginRequest.Instance.ConsumeItem("1",ConfigItemDataMgr.Get(1).name,sum,"升级道具补充");
                            SingletonWindow<HeroCardWindow>.Instance.LevelUpSuccess();
                        }
                }, null, delegate ()
                {
                    //取消点击响应
                    int id = SingletonWindow<HeroCardWindow>.Instance.CurHeroId;
                    SingletonWindow<HeroCardWindow>.Instance.CloseHeroCard();
                    SingletonWindow<MapWindow>.Instance.OpenFromHeroCard(true, id);
                }, delegate ()
                {
                    //详细解释

                }, MessageBox.Mode.OkMultilingual);
            }
        }

        /// <summary>
        /// Starts a fixed purchase tagged Action_LevelUpMax and stores it as CurPurchaseData, which
        /// PurchaseForMaxLv reads to grant the gift items.
        /// </summary>
        private void _OnClickMaxLevel(GameObject go)
        {
            AudioManager.PlayBtnClickSnd();
            //到满级购买
            ConfigPurchaseData data = ConfigPurchaseDataMgr.Get(40060312);
            ConfigPurchaseDataMgr.CurPurchaseData = data;
            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_LevelUpMax;
            PluginRequest.Instance.Purchase(data);
        }
        /// <summary>
        /// Destroys every item widget and empties the list, so the next RefreshItemInfo starts from
        /// nothing.
        /// </summary>
        public void RemoveAllItem()
        {
            for (int i = 0; i < items.Count; i++)
            {
                items[i].Destroy();
            }
            items.Clear();
        }
        public void RefreshAllItem()
        {
            RemoveAllItem();
            RefreshItemInfo();
        }
         
    }
    /// <summary>
    /// One required-item widget showing the item icon and held/needed count; clicking it opens a
    /// small info box for that item.
    /// </summary>
    public class ConsumeItem
    {
        GameObject go;
        UISprite icon;
        UISprite bg;
        UIButton btn_bg;
        UILabel lb_num;
        ItemData curItemData;
        public ConsumeItem(GameObject go)
        {
            this.go = go;
            Init();
        }
        public void Init()
        {
            icon = Utils.Find<UISprite>(this.go, "icon");
            bg = this.go.GetComponent<UISprite>();
            btn_bg = this.go.GetComponent<UIButton>();
            lb_num = Utils.Find<UILabel>(this.go, "lb_num");
            UIEventListener.Get(bg.gameObject).onClick = OnClickItem;
        }

        /// <summary>
        /// The held count is coloured one way when held is at least needed and another way when
        /// short, followed by the needed count. The item is kept for the click handler.
        /// </summary>
        public void Refresh(ItemData itemData)
        {
            this.icon.spriteName = ConfigItemDataMgr.Get(itemData.id).icon;
            int has = GameData.GetItemNum(itemData.id);
            if (has >= itemData.num)
            {
                lb_num.text = string.Format("[97eebb]{0}[-][739BCF]/{1}[-]", has,itemData.num);
            }
            else
            {
                lb_num.text = string.Format("[D74353]{0}[-][739BCF]/{1}[-]", has, itemData.num);
            }
            curItemData = itemData;
        }
        /// <summary>
        /// Opens MiniMessageBox for the item set by the last Refresh.
        /// </summary>
        private void OnClickItem(GameObject go)
        {
            Logger.Debug("hahha"+curItemData.id+" num = "+curItemData.num);
            AudioManager.PlayBtnClickSnd();
            SingletonWindow<MiniMessageBox>.Instance.Open(curItemData.id);
        }
        public void Destroy()
        {
            UnityEngine.Object.Destroy(go);
        }

    }
    #endregion
}
