/*
 * Shows a scrollable map of dungeon nodes grouped into pages, where each node's id is its page
 * name times 1000 plus its own name. OnStart caches widgets, registers handlers and labels every
 * node from dungeon config. Each activation calls Reflesh, which takes the open id range from
 * GameData, restyles every node, plays an unlock animation when the furthest open id has moved
 * past the stored current id, and scrolls to the chosen node. Clicking a node stores its id in the
 * static curDungeonId and fills the detail panel. The Play button checks stamina, spends it and
 * switches the game state after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapWindow : SingletonWindow<MapWindow>
{
    public class ItemShopCell : MonoBehaviour
    {
        public int itemId;
        public int price_type;
        public int price;
        public int num;
        public int bless;
    }
    /// <summary>
    /// Inclusive range of dungeon ids treated as open, filled by GameData.GetDungeonMinMax in
    /// Reflesh and read by RefleshDungeon. When max differs from GameData.dungeonData.cur, a newly
    /// opened dungeon is still waiting for its unlock animation.
    /// </summary>
    private int max = 0;
    private int min = 0;

    /// <summary>
    /// OnClickPlay(GameObject) returns at once while this is false, and OnPlay sets it false once a
    /// level starts, so repeated Play clicks do nothing.
    /// </summary>
    public bool canClickGo = true;

    /// <summary>
    /// Node picked by Reflesh for scrolling and for the unlock animation. PlayPassDungeon sets it
    /// back to null when the animation ends.
    /// </summary>
    private GameObject thePlayPassDungeon;

    private GameObject dungeon;
    private GameObject BtnReturn;
    private UIPanel MapScroll;
    private GameObject LevelDetail;
    private GameObject BtnDetailReturn;
    private GameObject BtnPlay;
    private UILabel LabDetailLevelname;
    private UILabel LabDetailDosth1;
    private UILabel LabDetailDosth2;
    private UILabel LabDetailDosth3;
    private UISprite LabDetailStar1;
    private UISprite LabDetailStar2;
    private UISprite LabDetailStar3;
    private UILabel LabDetailTili;
    private UILabel LabTitle1;
    private UILabel LabTitle2;
    private UILabel LabRewardFirst;
    private UILabel LabRewardSecond;
    private UILabel LabRewardThird;
    private GameObject Reward1;
    private GameObject Reward2;
    private GameObject Reward3;
    private GameObject Reward4;
    private GameObject Hero;
    private UILabel lb_starNum;

    /// <summary>
    /// Encoded as page number times 1000 plus node number. Page "1001" with node "002" gives 1001 *
    /// 1000 + 2 = 1001002. Because it is static it outlives the window, so other code can set it
    /// together with openWithDetail.
    /// </summary>
    public static int curDungeonId = 0;
    /// <summary>
    /// When true, the next Reflesh, or the end of the unlock animation, opens the detail panel for
    /// curDungeonId once and then clears this flag.
    /// </summary>
    public static bool openWithDetail = false;

    public bool isLevelDetailOpen = false;

    private GameObject effect;
    private GameObject getplayer;
    private GameObject dungeonReward;
    public ItemShopCell curCell;
    
    private GameObject mask_panel;

    /// <summary>
    /// Places the window on the Panel2 layer through the base constructor.
    /// </summary>
    public MapWindow()
        : base(WindowDef.LayerType.Panel2)
    {
    }

    public override string Bundle
    {
        get { return "MapWindow"; }
    }

    /// <summary>
    /// Maps a level number, read from a label in OnGetPlayerClick, to a player id. A level that has
    /// no key makes that click do nothing.
    /// </summary>
    Dictionary<int, int> levelPlayers;
    private GameObject effect2;
    private GameObject cloud;

    /// <summary>
    /// Records whether Close should return to the hero card window and which hero it should show,
    /// then opens this window.
    /// </summary>
    public void OpenFromHeroCard(bool isFromHeroCard = false, int heroId = 0)
    {
        IsFromHeroCard = isFromHeroCard;
        this.heroId = heroId;
        Open();
    }

    //窗口启动
    protected override void OnStart()
    {
        base.OnStart();

        // Every path is relative to the window root and must match the prefab hierarchy, or the
        // cached references end up unusable.
        dungeon = Find("AnchorCenter/MapScroll/Dungeon");
        BtnReturn = Find("AnchorTL/panel/BTN-Return");
        MapScroll = this.Find<UIPanel>("AnchorCenter/MapScroll");
        LevelDetail = Find("AnchorCenter/LevelDetail");
        BtnDetailReturn = Find("AnchorCenter/LevelDetail/Bg/Btn_return");
        BtnPlay = Find("AnchorCenter/LevelDetail/Bg/BTN-Play");
        LabDetailLevelname = this.Find<UILabel>("AnchorCenter/LevelDetail/Bg/levelname");
        LabDetailDosth1 = this.Find<UILabel>("AnchorCenter/LevelDetail/goals/1/dosth");
        LabDetailDosth2 = this.Find<UILabel>("AnchorCenter/LevelDetail/goals/2/dosth");
        LabDetailDosth3 = this.Find<UILabel>("AnchorCenter/LevelDetail/goals/3/dosth");
        LabDetailStar1 = this.Find<UISprite>("AnchorCenter/LevelDetail/goals/1/star");
        LabDetailStar2 = this.Find<UISprite>("AnchorCenter/LevelDetail/goals/2/star");
        LabDetailStar3 = this.Find<UISprite>("AnchorCenter/LevelDetail/goals/3/star");
        // The goal "ask" buttons use onPress rather than onClick, so OnGoalsAskPress shows a
        // reward panel only while the button is held down.
        this.Register(Find("AnchorCenter/LevelDetail/goals/1/ask")).onPress = this.OnGoalsAskPress;
        this.Register(Find("AnchorCenter/LevelDetail/goals/2/ask")).onPress = this.OnGoalsAskPress;
        this.Register(Find("AnchorCenter/LevelDetail/goals/3/ask")).onPress = this.OnGoalsAskPress;
        Hero = Find("AnchorCenter/LevelDetail/Hero");
        this.Register(Find("AnchorCenter/LevelDetail/Hero/1/iconbg")).onClick = this.OnClickHero;
        this.Register(Find("AnchorCenter/LevelDetail/Hero/2/iconbg")).onClick = this.OnClickHero;
        this.Register(Find("AnchorCenter/LevelDetail/Hero/3/iconbg")).onClick = this.OnClickHero;
        Reward1 = Find("AnchorCenter/LevelDetail/reward/1");
        Reward2 = Find("AnchorCenter/LevelDetail/reward/2");
        Reward3 = Find("AnchorCenter/LevelDetail/reward/3");
        Reward4 = Find("AnchorCenter/LevelDetail/reward/4");
        LabDetailTili = this.Find<UILabel>("AnchorCenter/LevelDetail/Bg/tili");
        LabTitle1 = this.Find<UILabel>("AnchorCenter/LevelDetail/Bg/title1");
        LabTitle2 = this.Find<UILabel>("AnchorCenter/LevelDetail/Bg/title2");
        LabRewardFirst = this.Find<UILabel>("AnchorCenter/LevelDetail/reward/1/label");
        LabRewardSecond = this.Find<UILabel>("AnchorCenter/LevelDetail/reward/2/label");
        LabRewardThird = this.Find<UILabel>("AnchorCenter/LevelDetail/reward/3/label");
        lb_starNum = this.Find<UILabel>("AnchorBR/panel/btn_star/Label");

        effect = Find("AnchorCenter/MapScroll/effect");
        effect2 = Find("AnchorCenter/MapScroll/grid/Bg/ui_shepizouwei_effect01");
        cloud = Find("AnchorCenter/MapScroll/grid/Bg/cloud");

        getplayer = Find("AnchorCenter/MapScroll/getplayer");
        dungeonReward = Find("AnchorCenter/MapScroll/dungeonReward");

        mask_panel = Find("AnchorCenter/LevelDetail/Panel");

        Register(BtnReturn).onClick = OnClickReturn;
        Register(BtnDetailReturn).onClick = OnClickDetailReturn;
        Register(BtnPlay).onClick = OnClickPlay;
        this.Register("AnchorBR/panel/btn_star").onClick = this.OnClickStarReward;

        // Each node's name and its page's name are parsed as integers, so every child under
        // Dungeon must have a numeric name or int.Parse throws here.
        for (int i = 0; i < dungeon.transform.childCount; ++i)
        {
            Transform page = dungeon.transform.GetChild(i);
            for (int j = 0; j < page.childCount; ++j)
            {
                Transform dun = page.GetChild(j);
                Register(dun.gameObject).onClick = this.OnClickDungeon;
                // Page "1001" with child "003" gives id 1001003, the same encoding used by
                // RefleshDungeon and OnClickDungeon.
                int id = int.Parse(dun.parent.gameObject.name) * 1000 + int.Parse(dun.gameObject.name);
                ConfigDungeonData data = ConfigDungeonDataMgr.Get(id);
                dun.Find("name").gameObject.GetComponent<UILabel>().text = data.title + "";
                // Block 1 gets sprite 001, block 2 gets 002 and every other block gets 004. These
                // are the open-node sprites, and RefleshDungeon repeats the same mapping.
                dun.gameObject.GetComponent<UISprite>().spriteName = data.block == 1 ? "btn-dunzi001" : (data.block == 2 ? "btn-dunzi002" : "btn-dunzi004");
                dun.gameObject.GetComponent<UISprite>().MakePixelPerfect();
            }
        }

        // All three reward labels start with text 20. ShowDetail later switches the first one to
        // text 21 once goal 1 has its star.
        LabTitle1.text = ConfigMultilingualDataMgr.Get(18).value;
        LabTitle2.text = ConfigMultilingualDataMgr.Get(19).value;
        LabRewardFirst.text = ConfigMultilingualDataMgr.Get(20).value;
        LabRewardSecond.text = ConfigMultilingualDataMgr.Get(20).value;
        LabRewardThird.text = ConfigMultilingualDataMgr.Get(20).value;

        // These overlays start hidden. The mask is shown only by OnPlay, where it covers the
        // window while the level loads.
        getplayer.SetActive(false);
        dungeonReward.SetActive(false);
        mask_panel.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    protected override void OnActive(bool active)
    {
        // Activation hides the detail panel, closes the main window's top-right buttons, clears
        // both result windows' return flags, refreshes, and may offer a gift. The code after this
        // block runs for both activation and deactivation and mirrors each setting.
        base.OnActive(active);
        if (active)
        {
            AudioManager.PlayWindowOpenSnd();
            // The detail panel always starts hidden. A pending openWithDetail brings it back
            // through Reflesh.
            LevelDetail.SetActive(false);

            SingletonWindow<MainWindow>.Instance.btns_tr.Close();

            LevelResultWindow.HasReturnToMain = false;
            KupaoResultWindow.HasReturnToMain = false;

            Reflesh();

            // The config list is copied into a new list before it goes to RandomSortList, and
            // GetData turns that result into one gift entry. The gift window opens only when the
            // entry is non-null and CheckOpen accepts it.
            if(ConfigGiftDefaultDataMgr.MapWindowDefaultGiftDatas.Count > 0)
            {
                Logger.Debug("ConfigGiftDefaultDataMgr.MapWindowDefaultGiftDatas.Count == " + ConfigGiftDefaultDataMgr.MapWindowDefaultGiftDatas.Count);

                List<GiftBagWindow.GiftDefaultData> tmpGiftDataList = new List<GiftBagWindow.GiftDefaultData>();
                for (int i = 0; i < ConfigGiftDefaultDataMgr.MapWindowDefaultGiftDatas.Count; i++)
                {
                    tmpGiftDataList.Add(ConfigGiftDefaultDataMgr.MapWindowDefaultGiftDatas[i]);
                }

                GiftBagWindow.GiftDefaultData giftDefaultData
                    = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList(tmpGiftDataList));

                if (giftDefaultData != null && SingletonWindow<GiftBagWindow>.Instance.CheckOpen(giftDefaultData))
                {
                    SingletonWindow<GiftBagWindow>.Instance.Open(null);
                }
            }
        }

        if(active){SingletonWindow<MainFrameTopWindow>.Instance.SwitchToMainStyle(false);}
        else { SingletonWindow<MainFrameTopWindow>.Instance.SwitchToMainStyle(true);}

        // The player camera is off while the map is shown and is turned back on when the map is
        // hidden.
        Module<MainManager>.Instance.SetPlayerCamera(!active);

        effect.SetActive(active);

        // MainWindow is closed while the map is active and reopened when it deactivates, so only
        // one of the two is visible at a time.
        if(active){SingletonWindow<MainWindow>.Instance.Close();}
        else{ SingletonWindow<MainWindow>.Instance.Open();}
    }

    public override void Close()
    {
        // Reopens the main window buttons that OnActive closed. If the window was opened from a
        // hero card, it reopens that card and clears the flag so that a later plain open does not
        // return there.
        base.Close();
        SingletonWindow<MainWindow>.Instance.btns_tr.Open();
        if(IsFromHeroCard)
        {
            SingletonWindow<HeroCardWindow>.Instance.OpenDefault(heroId);
            IsFromHeroCard = false;
        }

        // The star reward effect is looked up by name and may be missing, hence the null check
        // before it is hidden.
        Transform effT = lb_starNum.parent.transform.Find("ui_xingxingjiangli_effect01");
        if (effT != null)
        {
            effT.gameObject.SetActive(false);
        }
    }

    //刷新窗口显示内容(有新数据时)
    public void Reflesh()
    {
        // Order matters in this method. The nodes are styled while GameData.dungeonData.cur still
        // holds its old value, so a newly opened max node is drawn locked, because
        // RefleshDungeon's pending branch requires id < max. The node is revealed only when
        // PlayPassDungeon restyles it after cur has been updated.
        GameData.GetDungeonMinMax(ref min, ref max);
        for (int i = 0; i < dungeon.transform.childCount; ++i)
        {
            Transform page = dungeon.transform.GetChild(i);
            for (int j = 0; j < page.childCount; ++j)
            {
                Transform dun = page.GetChild(j);
                RefleshDungeon(dun);
            }
        }
        MapScroll.GetComponent<UIScrollView>().enabled = true;

        // The stored dungeon is focused only when no unlock is pending. Otherwise the max node is
        // focused so the animation plays on screen. Lookup pads the node name to three digits:
        // 1001002 finds page "1001", node "002".
        if (openWithDetail && curDungeonId != 0 && max == GameData.dungeonData.cur)
        {
            thePlayPassDungeon = dungeon.transform.Find((curDungeonId / 1000) + "").Find((curDungeonId % 1000).ToString("000")).gameObject;
        }
        else
        {
            thePlayPassDungeon = dungeon.transform.Find((max / 1000) + "").Find((max % 1000).ToString("000")).gameObject;
        }
        if (max != GameData.dungeonData.cur)
        {
            // cur is updated before the coroutine starts, so the RefleshDungeon call at the end of
            // the animation takes the max == cur branch and draws the node as open.
            GameData.dungeonData.cur = max;
            StartCoroutine(PlayPassDungeon());
        }
        else
        {
            // With no unlock pending, the detail panel and the guide run straight away. Otherwise
            // PlayPassDungeon runs them after the animation.
            if (openWithDetail)
            {
                openWithDetail = false;
                RefleshDetail();
            }
            GuideWindow.DoGuide(Bundle);
        }
        StartCoroutine(FocusAtDungeon(thePlayPassDungeon.transform));

        RefleshStarReward();
    }

    public void RefleshStarReward()
    {
        ConfigDungeonStarRewardData data = null;
        if (GameData.dungeonData.Cur_StarReward_Lv > ConfigDungeonStarRewardDataMgr.GetCount())
        {
            data = ConfigDungeonStarRewardDataMgr.Get(ConfigDungeonStarRewardDataMgr.GetCount());
        }
        else
        {
            data = ConfigDungeonStarRewardDataMgr.Get(GameData.dungeonData.Cur_StarReward_Lv + 1);
        }

        if (data != null)
        {
            // Shows collected stars over the stars the tier needs, for example "25/30".
            lb_starNum.text = string.Format("{0}/{1}", GameData.GetAllDungeonStar(), data.star);
            
            // The icon animates only once enough stars are collected. When the animation is off,
            // the rotation is reset so the sprite is not left at whatever angle the animation
            // reached, and the glow effect follows the animation state.
            lb_starNum.parent.transform.Find("Sprite").gameObject.GetComponent<Animation>().enabled = GameData.GetAllDungeonStar() >= data.star;
            if (!lb_starNum.parent.transform.Find("Sprite").gameObject.GetComponent<Animation>().enabled)
            {
                lb_starNum.parent.transform.Find("Sprite").localRotation = Quaternion.identity;
            }
            lb_starNum.parent.transform.Find("ui_xingxingjiangli_effect01").gameObject.SetActive(lb_starNum.parent.transform.Find("Sprite").gameObject.GetComponent<Animation>().enabled);
        }
        else
        {
            lb_starNum.text = string.Format("{0}/{1}", GameData.GetAllDungeonStar(), "-");

            lb_starNum.parent.transform.Find("Sprite").gameObject.GetComponent<Animation>().enabled = false;
            lb_starNum.parent.transform.Find("ui_xingxingjiangli_effect01").gameObject.SetActive(lb_starNum.parent.transform.Find("Sprite").gameObject.GetComponent<Animation>().enabled);
        }
    }

    private void RefleshDungeon(Transform dungeonTr)
    {
        // The node's open state comes only from the min..max range. The rest of the method turns
        // that state into sprite, collider, marker, star and effect settings.
        int id = int.Parse(dungeonTr.parent.gameObject.name) * 1000 + int.Parse(dungeonTr.gameObject.name);
        bool isOpen = id >= min && id <= max;
        ConfigDungeonData data = ConfigDungeonDataMgr.Get(id);
        Transform point = dungeonTr.transform.Find("point");
        Transform star = dungeonTr.transform.Find("star");
        Transform name = dungeonTr.transform.Find("name");
        Transform lockTr = dungeonTr.transform.Find("lock");
        lockTr.gameObject.SetActive(false);
        // With no unlock pending, every open node is clickable. Otherwise the max node counts as
        // locked as well (id < max), so PlayPassDungeon can reveal it.
        if (max == GameData.dungeonData.cur)
        {
            dungeonTr.GetComponent<UISprite>().color = isOpen ? Color.white : Color.white;
            dungeonTr.GetComponent<BoxCollider>().enabled = isOpen;
            dungeonTr.GetComponent<UIButtonColor>().defaultColor = isOpen ? Color.white : Color.white;
            // Open nodes use the same block mapping as OnStart. Closed nodes get sprite 003 for
            // blocks 1 and 2 and sprite 005 for any other block.
            dungeonTr.GetComponent<UISprite>().spriteName = isOpen ? (data.block == 1 ? "btn-dunzi001" : (data.block == 2 ? "btn-dunzi002" : "btn-dunzi004")) : (data.block == 1 ? "btn-dunzi003" : (data.block == 2 ? "btn-dunzi003" : "btn-dunzi005"));
            // Path markers are never shown on the first open node (id > min). This is presumably
            // because it has no earlier node to link back to.
            point.gameObject.SetActive(isOpen && id > min);
            star.gameObject.SetActive(isOpen);
            name.gameObject.SetActive(isOpen);
        }
        else
        {
            dungeonTr.GetComponent<UISprite>().color = (isOpen && id < max) ? Color.white : Color.white;
            dungeonTr.GetComponent<BoxCollider>().enabled = (isOpen && id < max);
            dungeonTr.GetComponent<UIButtonColor>().defaultColor = (isOpen && id < max) ? Color.white : Color.white;
            dungeonTr.GetComponent<UISprite>().spriteName = (isOpen && id < max) ? (data.block == 1 ? "btn-dunzi001" : (data.block == 2 ? "btn-dunzi002" : "btn-dunzi004")) : (data.block == 1 ? "btn-dunzi003" : (data.block == 2 ? "btn-dunzi003" : "btn-dunzi005"));
            point.gameObject.SetActive(isOpen && id > min && id < max);
            star.gameObject.SetActive(isOpen && id < max);
            name.gameObject.SetActive(isOpen && id < max);
        }

        if(point.gameObject.activeSelf)
        {
            for (int i = 0; i < point.childCount; i++)
            {
                point.GetChild(i).gameObject.SetActive(true);
            }
        }
        if (star.gameObject.activeSelf)
        {
            // The first star_num star sprites are lit. With 2 stars and 3 children, children 0 and
            // 1 are lit and child 2 is dim.
            int star_num = GameData.GetDungeonTotalStar(id);
            for (int i = 0; i < star.childCount; i++)
            {
                star.GetChild(i).gameObject.GetComponent<UISprite>().spriteName = star_num > i ? "lab-dengji001" : "lab-dengji002";
            }
        }

        // The current dungeon takes the shared effect as its child, and the cloud moves to its
        // world position. Toggling each UIEffectQueue off and on makes its enable handling run
        // again with the new base widget.
        if (id == GameData.dungeonData.cur)
        {
            effect.transform.parent = dungeonTr;
            effect.transform.localPosition = Vector3.zero;

            UIEffectQueue[] effectQueues = effect.gameObject.GetComponentsInChildren<UIEffectQueue>();
            for (int i = 0; i < effectQueues.Length; ++i )
            {
                effectQueues[i].basewidget = dungeonTr.gameObject.GetComponent<UISprite>();
                effectQueues[i].enabled = false;
                effectQueues[i].enabled = true;
            }
            RefleshBgEffect(dungeonTr);
            cloud.transform.position = dungeonTr.position;
        }
        // The reward child is optional. It stays visible while there is no record for this dungeon
        // or its reward has not been claimed.
        if(dungeonTr.Find("dungeonReward"))
        {
            DungeonSubData dungeonData = GameData.GetDungeonData(id);
            dungeonTr.Find("dungeonReward").gameObject.SetActive(dungeonData == null || (dungeonData != null && dungeonData.get_reward == 0));
        }
    }

    private void RefleshBgEffect(Transform dungeonTr)
    {
        // Applies the same base-widget rebinding as RefleshDungeon, but to the background effect.
        // ShowDetail also calls it for the selected node.
        UIEffectQueue[] effectQueues = effect2.gameObject.GetComponentsInChildren<UIEffectQueue>();
        for (int i = 0; i < effectQueues.Length; ++i)
        {
            effectQueues[i].basewidget = dungeonTr.gameObject.GetComponent<UISprite>();
            effectQueues[i].enabled = false;
            effectQueues[i].enabled = true;
        }
    }

    public void OnClickReturn(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // The first press closes an open detail panel, and a second press closes the whole window.
        if (LevelDetail.activeSelf)
        {
            LevelDetail.SetActive(false);
        } else
        {
            Close();
        }
    }

    private void OnClickStarReward(GameObject go)
    {
        // Ignored while the unlock animation is running, like node clicks.
        if (this.IsPlayPassDungeon)
        {
            return;
        }
        AudioManager.PlayBtnClickSnd();
        SingletonWindow<StarRewardWindow>.Instance.Open();
    }

    void OnClickDungeon(GameObject go)
    {
        if (this.IsPlayPassDungeon)
        {
            return;
        }
        AudioManager.PlayBtnClickSnd();
        // The clicked object is the node itself, so its parent's name is the page. Page "1001"
        // with node "003" sets 1001003.
        curDungeonId = int.Parse(go.transform.parent.gameObject.name) * 1000 + int.Parse(go.gameObject.name);
        RefleshDetail();
    }

    void OnClickDungeonReward(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // The button sits three levels below its node. Here "page" is really the node and
        // page.parent is the page, giving the id. The same depth is used at the end to hide the
        // button's container.
        Transform page = go.transform.parent.parent.parent;
        int id = int.Parse(page.parent.gameObject.name) * 1000 + int.Parse(page.gameObject.name);
        DungeonSubData data = GameData.GetDungeonData(id);
        // A reward already claimed only logs an error. A dungeon with no stars yet shows tip 10043
        // instead of granting anything.
        if (data != null && data.get_reward != 0)
        {
            Logger.Error("关卡奖励已获取：" + id);
            return;
        }
        ConfigDungeonData dunData = ConfigDungeonDataMgr.Get(id);

        int dungeonTotalStar = GameData.GetDungeonTotalStar(id);
        if(dungeonTotalStar <= 0)
        {
            ConfigTipsData tips10043data = ConfigTipsDataMgr.Get(10043);
            MessageBox.Open(tips10043data.caption, tips10043data.content, MessageBox.Mode.Ok, null);

            return;
        }

        // Each configured reward goes into two lists: a protobuf list for RewardWindow's display
        // and ItemData entries for GameData.AddItem. Each item is also reported to PluginRequest.
        pbRewardItemList reward = new pbRewardItemList();
        List<ItemData> items = new List<ItemData>();
        for (int i = 0; i < dunData.DungeonReward.reward.Count; i++ )
        {
            pbRewardItem item = new pbRewardItem();
            item.base_id = dunData.DungeonReward.reward[i].item_id;
            item.num = dunData.DungeonReward.reward[i].count;
            reward.reward_list.Add(item);
            items.Add(new ItemData(item.base_id, item.num));
            PluginRequest.Instance.GetItem(item.base_id + "", ConfigItemDataMgr.Get(item.base_id).name, item.num, "免费奖励");
        }
        GameData.AddItem(items);
        SingletonWindow<RewardWindow>.Instance.Open(1, reward, ConfigMultilingualDataMgr.Get(22).value, string.Empty);
        // The reward is marked claimed only after the items are granted, and then its container is
        // hidden so it cannot be clicked again.
        GameData.SetDungeonRewardHasGet(id);
        go.transform.parent.parent.gameObject.SetActive(false);
    }

    public void OnClickDetailReturn(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        LevelDetail.SetActive(false);
        isLevelDetailOpen = false;
    }


    void OnClickPlay(GameObject go)
    {
        // This guard sets canClickGo. GuideClickPlay also enters here, passing a null object.
        if (!canClickGo)
        {
            return;
        }

        AudioManager.PlayBtnClickSnd();
        ConfigDungeonData dungeonData = ConfigDungeonDataMgr.Get(curDungeonId);

        int lv = GameData.GetPlayerLevel(GameData.globalData.heroId1);
        lv = Mathf.Clamp(lv, 1, ConfigPlayerLvDataMgr.GetMaxLv(GameData.globalData.heroId1) + 1);
        ConfigPlayerLvData playerLvData = ConfigPlayerLvDataMgr.GetData(GameData.globalData.heroId1, lv);

        OnClickPlay();
    }

    /// <summary>
    /// Skips the stamina check when tili_infinite is nonzero. With too little stamina, it shows a
    /// prompt and returns without starting the level.
    /// </summary>
    private void OnClickPlay()
    {
        AudioManager.PlayBtnClickSnd();
        // 迭代季不增加体力
        if(GameData.globalData.tili_infinite == 0)
        {
            int tiliCost = ConfigConstantDataMgr.GetInt("tili_level_cost");
            if (GameData.globalData.tili < tiliCost)
            {
                if (GameData.globalData.CanAdFreeTiliReward())
                {
                    ConfigTipsData data = ConfigTipsDataMgr.Get(10064);
                    // The tip text stores line breaks as a literal backslash-n, which is replaced
                    // with a real newline before display. OK opens the stamina shop, and the
                    // cancel and ad callbacks do nothing here.
                    MessageBox.Open(data.caption, data.content.Replace("\\n", "\n"), MessageBox.Mode.OkCancelAds, delegate(System.Array o)
                    {
                        SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Tili);
                    },
                    null,
                    delegate()
                    {
                    });
                }
                else
                {
                        // Looks up a purchase for the stamina shortfall. With a cost of 5 and 2
                        // stamina, the shortfall is 3.
                        int purchaseId = ConfigPurchaseBindInfoDataMgr.GetPurchaseId(3, tiliCost - GameData.globalData.tili);
                        // This branch runs only when the returned id equals this particular
                        // purchase id and that purchase exists. Then the gift bag opens if
                        // CheckOpen accepts the stamina gift, and otherwise tip 10026 links to the
                        // stamina shop. Any other purchase id shows nothing.
                        if (purchaseId == 40060314 && ConfigPurchaseDataMgr.Get(purchaseId) != null)
                        {
                            if(SingletonWindow<GiftBagWindow>.Instance.CheckOpen(ConfigGiftDefaultDataMgr.GetGiftDefaultData(GiftBagWindow.GiftBagType.GiftBagType_Tili_AZ)))
                            {
                                SingletonWindow<GiftBagWindow>.Instance.Open();
                            }
                            else
                            {
                                ConfigTipsData data = ConfigTipsDataMgr.Get(10026);
                                MessageBox.Open(data.caption, data.content, ConfigMultilingualDataMgr.Get(57).value, ConfigMultilingualDataMgr.Get(13).value, MessageBox.Mode.OkMultilingual, delegate(System.Array o)
                                {
                                    SingletonWindow<ShopWindow>.Instance.OpenByType(ConfigPurchaseDataMgr.PurchaseType.Tili);
                                },
                                null,
                                delegate()
                                {
                                });
                            }
                        }
                }
                return;
            }
        }

        _OnClickPlay();
    }

    private void _OnClickPlay()
    {
        OnPlay();
    }

    private void OnPlay()
    {
        PluginRequest.Instance.BeginLevel(curDungeonId+"");

        int tiliCost = ConfigConstantDataMgr.GetInt("tili_level_cost");
        if (tiliCost >= 1)
        {
            // Stamina is deducted only when it is not infinite, no newbie guide is running, and
            // dungeon 1001002 already has stars. Task progress counts the full cost in every case.
            if (GameData.globalData.tili_infinite == 0 && !GuideWindow.HasNewbieGuide && GameData.GetDungeonTotalStar(1001002) > 0)
            {
                GameData.globalData.tili -= tiliCost;
                PluginRequest.Instance.ConsumeItem("3", "仙桃", tiliCost, "关卡消耗");
            }

            GameData.TaskAddSpendTili(tiliCost);

            // Input is blocked with the mask and canClickGo while the level loads.
            canClickGo = false;
            mask_panel.SetActive(true);

            Singleton<AssetMgr>.Instance.LoadEffect("ui_xiantaofei_effect01",delegate(GameObject prefab)
            {
                // The loaded effect is instantiated under the window root only if the window
                // instance still exists when the asset callback runs.
                if (SingletonWindow<MapWindow>.Instance != null)
                {
                    Utils.Instantiate(prefab, SingletonWindow<MapWindow>.Instance.m_wnd.transform, false);
                }
            }, false);

            StartCoroutine(ChangeState());
        }
        else
        {
            // A cost below 1 skips the deduction, mask and effect, and goes straight to the
            // delayed state change.
            StartCoroutine(ChangeState());
        }
    }

    private IEnumerator ChangeState()
    {
        AudioManager.PlayConsumeTiliSnd();
        
        // The game state switches to the task state 1.6 seconds after the stamina sound starts.
        yield return new WaitForSeconds(1.6f);
        PluginRequest.Instance.BeginLevel(curDungeonId + "");

        Singleton<GameStateMgr>.Instance.ChangeState("GameState_Task");
    }

    public static void IntoNewbiePlay()
    {
        // Starts the first dungeon (page 1001, node 1) directly, without stamina checks and
        // without this window.
        curDungeonId = 1001001;

        Singleton<GameStateMgr>.Instance.ChangeState("GameState_Task");
    }

    private void RefleshDetail()
    {
        // Always runs the guide after showing the detail, which is why OnClickDungeon and the
        // deferred openWithDetail paths go through this method.
        ShowDetail();
        GuideWindow.DoGuide(Bundle);
    }
    public void ShowDetail()
    {
        // Fills the detail panel for curDungeonId from its config and from the player's record. A
        // null record counts as no stars earned.
        ConfigDungeonData data = ConfigDungeonDataMgr.Get(curDungeonId);

        //ShowDetail
        LabDetailLevelname.text = data.name;
        LabDetailDosth1.text = data.GetDescription(0);
        LabDetailDosth2.text = data.GetDescription(1);
        LabDetailDosth3.text = data.GetDescription(2);
        DungeonSubData dungeonData = GameData.GetDungeonData(curDungeonId);
        LabDetailStar1.spriteName = (dungeonData != null && dungeonData.dung_st1 != 0) ? "ico-star001" : "ico-star002";
        LabDetailStar2.spriteName = (dungeonData != null && dungeonData.dung_st2 != 0) ? "ico-star001" : "ico-star002";
        LabDetailStar3.spriteName = (dungeonData != null && dungeonData.dung_st3 != 0) ? "ico-star001" : "ico-star002";

        // For goals 2 and 3, an earned star shows "Sprite" and an unearned one shows the "ask"
        // button. The ask visibility of goal 1 is not changed here.
        LabDetailStar2.transform.parent.Find("Sprite").gameObject.SetActive(dungeonData != null && dungeonData.dung_st2 != 0);
        LabDetailStar3.transform.parent.Find("Sprite").gameObject.SetActive(dungeonData != null && dungeonData.dung_st3 != 0);

        LabDetailStar2.transform.parent.Find("ask").gameObject.SetActive(dungeonData == null || dungeonData.dung_st2 == 0);
        LabDetailStar3.transform.parent.Find("ask").gameObject.SetActive(dungeonData == null || dungeonData.dung_st3 == 0);
        
        LabRewardFirst.text = (dungeonData != null && dungeonData.dung_st1 != 0) ? ConfigMultilingualDataMgr.Get(21).value : ConfigMultilingualDataMgr.Get(20).value;
        Reward1.transform.Find("reward/1/first").gameObject.SetActive(false);
        Reward1.transform.Find("reward/1/num").gameObject.SetActive(true);
        if (dungeonData != null && dungeonData.dung_st1 != 0)
        {
            RefleshRewards(Reward1, data.GetReward(1, ConfigDungeonData.RewardType.NormalSuccess), ConfigDungeonData.RewardType.NormalSuccess);
        }
        else
        {
            // Before goal 1's star is earned, its panel shows the first-success reward when
            // exactly one is configured, and otherwise placeholder item 25021. The normal rewards
            // follow it. RefleshRewards leaves the count blank for 25021.
            List<ConfigDungeonData.Reward> rewards = new List<ConfigDungeonData.Reward>();
            List<ConfigDungeonData.Reward> firstRewards = data.GetReward(1, ConfigDungeonData.RewardType.FirstSuccess);
            if (firstRewards.Count == 1)
            {
                rewards.Add(data.GetReward(1, ConfigDungeonData.RewardType.FirstSuccess)[0]);
            }
            else
            {
                ConfigDungeonData.Reward reward = new ConfigDungeonData.Reward();
                reward.item_id = 25021;
                reward.count = 1;
                rewards.Add(reward);
            }
            rewards.AddRange(data.GetReward(1, ConfigDungeonData.RewardType.NormalSuccess));
            RefleshRewards(Reward1, rewards, ConfigDungeonData.RewardType.FirstSuccess);
        }
        // Goals 2 and 3 show normal rewards once their star is earned and first-success rewards
        // before that, with no placeholder.
        if (dungeonData != null && dungeonData.dung_st2 != 0)
        {
            RefleshRewards(Reward2, data.GetReward(2, ConfigDungeonData.RewardType.NormalSuccess), ConfigDungeonData.RewardType.NormalSuccess);
        }
        else
        {
            RefleshRewards(Reward2, data.GetReward(2, ConfigDungeonData.RewardType.FirstSuccess), ConfigDungeonData.RewardType.FirstSuccess);
        }
        if (dungeonData != null && dungeonData.dung_st3 != 0)
        {
            RefleshRewards(Reward3, data.GetReward(3, ConfigDungeonData.RewardType.NormalSuccess), ConfigDungeonData.RewardType.NormalSuccess);
        }
        else
        {
            RefleshRewards(Reward3, data.GetReward(3, ConfigDungeonData.RewardType.FirstSuccess), ConfigDungeonData.RewardType.FirstSuccess);
        }

        LevelDetail.SetActive(true);
        isLevelDetailOpen = true;
        AudioManager.PlayWindowOpenSnd();

        // Finds the selected node with the same three-digit padding as Reflesh and binds the
        // background effect to it.
        RefleshBgEffect(dungeon.transform.Find((curDungeonId / 1000) + "").Find((curDungeonId % 1000).ToString("000")));
        RefleshHero();
        PlotWindow.Instance().Show(ConfigPlotData.Type.DUNGEON_DETAIL, curDungeonId);
    }

    public void RefleshHero()
    {
        // A slot with no chosen hero falls back to a fixed hero id, but only while that hero's
        // level is 0. Otherwise the slot gets id 0. OnClickHero uses the same fallback ids without
        // this level check.
        RefleshSubHero(Hero.transform.Find("1"), GameData.globalData.heroId1 != 0 ? GameData.globalData.heroId1 :(GameData.GetPlayerLevel(11006) != 0 ? 0 : 11006));
        RefleshSubHero(Hero.transform.Find("2"), GameData.globalData.heroId2 != 0 ? GameData.globalData.heroId2 :(GameData.GetPlayerLevel(11005) != 0 ? 0 : 11005));
        RefleshSubHero(Hero.transform.Find("3"), GameData.globalData.heroId3 != 0 ? GameData.globalData.heroId3 :(GameData.GetPlayerLevel(11004) != 0 ? 0 : 11004));
    }
    private static void RefleshSubHero(Transform tr, int heroId)
    {
        ConfigPlayerData playerData = ConfigPlayerDataMgr.Get(heroId);
        PlayerData data = GameData.FindPlayer(heroId);
        // Icon and name are blank when no config is found. The head is tinted black and the lock
        // shown while the player has no record of the hero, except for id 0, which never shows the
        // lock.
        Utils.Find<UISprite>(tr, "obj/head").spriteName = playerData != null ? playerData.icon : string.Empty;
        Utils.Find<UILabel>(tr, "obj/Name").text = playerData != null ? playerData.name : string.Empty;
        Utils.Find<UISprite>(tr, "obj/head").color = data == null ? Color.black : Color.white;
        Utils.Find(tr, "lock").gameObject.SetActive(heroId != 0 && data == null);
    }
    private static void RefleshRewards(GameObject rewardGo, List<ConfigDungeonData.Reward> rewards, ConfigDungeonData.RewardType rt)
    {
        // The container is hidden here and shown only while its goal's ask button is pressed. Slot
        // i is active when i < rewards.Count, so 2 rewards over 4 slots show slots 0 and 1.
        rewardGo.SetActive(false);
        GameObject rewardGos = rewardGo.transform.Find("reward").gameObject;
        for (int i = 0; i < rewardGos.transform.childCount; ++i )
        {
            GameObject itemGo = rewardGos.transform.GetChild(i).gameObject;
            itemGo.SetActive(rewards.Count > i);
            if (itemGo.activeSelf)
            {
                ConfigItemData data = ConfigItemDataMgr.Get(rewards[i].item_id);
                Utils.Find<UISprite>(itemGo, "icon").spriteName = data != null ? data.icon : string.Empty;
                // The label is blank for the placeholder item, shows the count for item ids up to
                // 2, and shows the item name for any other id.
                if (rewards[i].item_id == 25021)
                {
                    Utils.Find<UILabel>(itemGo, "num").text = string.Empty;
                }
                else if (rewards[i].item_id <= 2)
                {
                    Utils.Find<UILabel>(itemGo, "num").text = "" + rewards[i].count;
                }
                else
                {
                    Utils.Find<UILabel>(itemGo, "num").text = data.name;
                }
            }
        }
    }

    private void OnGetPlayerClick(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // The level comes from the text of a sibling label, so that label must hold a plain
        // integer.
        int level = int.Parse(go.transform.parent.Find("BG/level").gameObject.GetComponent<UILabel>().text);
        if (!levelPlayers.ContainsKey(level))
        {
            return;
        }
        ConfigPlayerData playerData = ConfigPlayerDataMgr.Get(levelPlayers[level]);

        // A level with no stars shows tip 10023, built from the hero name and the name of the
        // dungeon in the hero's first cost entry. A hero already at level above 0 is ignored.
        // Otherwise the entry is hidden and the hero is added.
        if (GameData.GetDungeonTotalStar(level) <= 0)
        {
            ConfigTipsData data = ConfigTipsDataMgr.Get(10023);
            MessageBox.Open(data.caption, string.Format(data.content,playerData.name, ConfigDungeonDataMgr.Get(playerData.cost[0]).name), MessageBox.Mode.Ok, null);
            return;
        }
        if (GameData.GetPlayerLevel(playerData.id) > 0)
        {
            return;
        }
        go.transform.parent.parent.gameObject.SetActive(false);
        GameData.AddPlayer(playerData.id);
    }

    IEnumerator FocusAtDungeon(Transform dungeonTr)
    {
        // Runs after the current frame has rendered, then converts the node's position into a
        // scroll offset.
        yield return new WaitForEndOfFrame();
        // Node y plus page y, scaled by the grid's x scale, plus the grid y, clamped to 0..9320.
        // Node 100, page 400, scale 1 and grid 0 give 500.
        float dungeonY = Mathf.Clamp((dungeonTr.localPosition.y + dungeonTr.parent.localPosition.y) * dungeonTr.parent.parent.localScale.x + dungeonTr.parent.parent.localPosition.y, 0, 9320);
        // SpringPanel is disabled first so it does not pull the panel back toward its old target.
        if (MapScroll.GetComponent<SpringPanel>()) {
            MapScroll.GetComponent<SpringPanel>().enabled = false;
        }
        // The panel moves down by dungeonY while its clip offset moves up by the same amount, so
        // the clipped view lands on the node.
        MapScroll.transform.localPosition = new Vector3(0, -dungeonY, 0);
        MapScroll.clipOffset = new Vector2(0, dungeonY);
    }

    /// <summary>
    /// True while PlayPassDungeon runs. Node clicks and the star reward button are ignored
    /// meanwhile.
    /// </summary>
    bool IsPlayPassDungeon = false;

    IEnumerator PlayPassDungeon()
    {
        IsPlayPassDungeon = true;
        AudioManager.PlayLevelOpenLockSnd();
        // Scrolling is off for the whole animation. The point container is shown with every marker
        // hidden, then the markers appear one by one.
        MapScroll.GetComponent<UIScrollView>().enabled = false;
        Transform pointTr = thePlayPassDungeon.transform.Find("point");
        pointTr.gameObject.SetActive(true);
        for(int i = 0; i < pointTr.childCount; ++i)
        {
            if (pointTr.GetChild(i) != null)
            {
                pointTr.GetChild(i).gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < pointTr.childCount; ++i)
        {
            // One marker appears every 0.3 s, followed by a final 0.3 s pause, so 4 markers take
            // about 1.5 s.
            yield return new WaitForSeconds(0.3f);
            if (pointTr.GetChild(i) != null)
            {
                pointTr.GetChild(i).gameObject.SetActive(true);
            }
        }
        yield return new WaitForSeconds(0.3f);
        // cur now equals max, so this restyle draws the node as open and clickable.
        RefleshDungeon(thePlayPassDungeon.transform);
        thePlayPassDungeon = null;
        MapScroll.GetComponent<UIScrollView>().enabled = true;
        IsPlayPassDungeon = false;
        // The detail or guide step deferred by Reflesh runs here, once the animation has finished.
        if (openWithDetail)
        {
            openWithDetail = false;
            RefleshDetail();
        }
        else
        {
            GuideWindow.DoGuide(Bundle);
        }
    }
    
    public void DelayClickBuy()
    {
        StartCoroutine(ClickBuyProp());
    }

    IEnumerator ClickBuyProp()
    {
        yield return new WaitForSeconds(1.6f);
        if (SingletonWindow<MessageBox>.Instance != null && SingletonWindow<MessageBox>.Instance.IsOpened)
        {
        }
    }

    private void OnGoalsAskPress(GameObject go, bool press)
    {
        // The ask button's parent is named "1", "2" or "3". Pressing shows the matching reward
        // panel and releasing hides it. Any name other than 1 or 2 uses Reward3.
        int index = int.Parse(go.transform.parent.gameObject.name);
        if (index == 1)
        {
            Reward1.SetActive(press);
        } else if (index == 2)
        {
            Reward2.SetActive(press);
        } else
        {
            Reward3.SetActive(press);
        }
    }

    private void OnClickHero(GameObject go)
    {
        Logger.Debug("OnClickHero");
        // The slot number comes from the parent name. An empty slot uses the same fallback hero as
        // RefleshHero. A hero the player does not have yet is created through HeroSetWindow, and
        // otherwise HeroSetWindow opens.
        int i = int.Parse(go.transform.parent.name);
        int id = 0;
        if (i == 1)
        {
            id = GameData.globalData.heroId1 != 0 ? GameData.globalData.heroId1 : 11006;
        }
        else if (i == 2)
        {
            id = GameData.globalData.heroId2 != 0 ? GameData.globalData.heroId2 : 11005;
        }
        else
        {
            id = GameData.globalData.heroId3 != 0 ? GameData.globalData.heroId3 : 11004;
        }

        if (GameData.FindPlayer(id) == null)
        {
            HeroSetWindow.CreatePlayer(id);
        }
        else
        {
            SingletonWindow<HeroSetWindow>.Instance.Open();
        }
    }

    void GuideClickDungeon1001001()
    {
        // Selects nodes by child order rather than by name: here, the first node of the first
        // page.
        OnClickDungeon(dungeon.transform.GetChild(0).GetChild(0).gameObject);
    }
    void GuideClickDungeon1001002()
    {
        OnClickDungeon(dungeon.transform.GetChild(0).GetChild(1).gameObject);
    }
    void GuideClickDungeon1001003()
    {
        OnClickDungeon(dungeon.transform.GetChild(0).GetChild(2).gameObject);
    }
    void GuideClickPlay()
    {
        OnClickPlay(null);
    }

    internal void SucceedLevelupMax(int playerId, int startLv, int endLv)
    {
        // The parameters are ignored. The detail panel is redrawn for curDungeonId.
        ShowDetail();
    }

	/// <summary>
	/// Set by OpenFromHeroCard and read and cleared by Close.
	/// </summary>
	private bool IsFromHeroCard = false;
	private int heroId = 0;
}
