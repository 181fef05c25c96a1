/*
 * Runs the main city screen. MainManager keeps one instantiated character model per player id and
 * lazily finds two scene cameras under "roles", giving both the same transform and lens settings.
 * MainWindow builds its sub-panels from anchor paths in OnStart, applies camera and fog values
 * read from integer config arrays, and subscribes to GameAction events until OnDestroy. On each
 * activation it refreshes every panel and then opens at most one follow-up window, chosen by a
 * fixed priority of flags. Panels add their MoveWidget to MainWindow's list while being
 * constructed, and ShowSubWindow slides all of them together. MainWindow_Btns_B is the bottom
 * button bar, whose lock state depends on dungeon progress.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Reached through Module&lt;MainManager&gt;.Instance. It holds the model cache and the cached
/// camera references; Dispose only empties the cache dictionary and does not destroy the
/// instantiated models.
/// </summary>
internal class MainManager : IDisposable
{
    private MainManager() { }

    private GameObject hulu;
    private GameObject levelupEffect;
    private Camera cam; 
    private Camera cam2;

    /// <summary>
    /// Maps a player id to its instantiated model, which is inactive when first created.
    /// </summary>
    Dictionary<int, GameObject> playerList = new Dictionary<int, GameObject>();

    // 加载主角模型
    public void LoadPlayer(int playerId, Action<GameObject> cb)
    {
        // On a cache hit the callback runs at once with the stored object, in whatever active
        // state the last caller left it; on a miss it runs only when the asset loader calls back.
        if (playerList.ContainsKey(playerId))
        {
            cb(playerList[playerId]);
            return;
        }

        // The player config entry is dereferenced without a null check, so the id must exist in
        // ConfigPlayerDataMgr.
        string playerGo = ConfigPlayerDataMgr.Get(playerId).city_model;
        Singleton<AssetMgr>.Instance.LoadCharacter(playerGo, (o) => {
            GameObject player = Utils.Instantiate(o, null, false);
            // New instances start hidden, so callers must activate the model themselves.
            player.SetActive(false);

            playerList[playerId] = player;

            cb(player);
        }, false);
    }

    public void HideAllPlayer()
    {
        // Hides every cached model but removes none, so a later LoadPlayer still returns the same
        // instances.
        List<GameObject> hides = new List<GameObject>(playerList.Values);
        for (int i = 0; i < hides.Count; i++)
        {
            hides[i].SetActive(false);
        }
    }

    public Camera GetCamera1()
    {
        if (cam != null)
        {
            return cam;
        }

        // The first call searches the scene for "roles" and its child "Camera", and the result is
        // reused. If that camera is destroyed, Unity's overloaded != null reports it as null, so
        // the lookup runs again.
        cam = GameObject.Find("roles").transform.Find("Camera").GetComponent<Camera>();
        return cam;
    }

    public Camera GetCamera2()
    {
        if (cam2 != null)
        {
            return cam2;
        }

        cam2 = GameObject.Find("roles").transform.Find("Camera2").GetComponent<Camera>();
        return cam2;
    }

    /// <summary>
    /// Both cameras get identical values so their views stay aligned; fov arrives as a whole number
    /// of degrees.
    /// </summary>
    public void SetCamera(Vector3 pos, Vector3 rot, int fov, float near, float far)
    {
        var tempCam = GetCamera1();
        tempCam.transform.localPosition = pos;
        tempCam.transform.localRotation = Quaternion.Euler(rot);
        tempCam.fieldOfView = fov;
        tempCam.nearClipPlane = near;
        tempCam.farClipPlane = far;


        tempCam = GetCamera2();
        tempCam.transform.localPosition = pos;
        tempCam.transform.localRotation = Quaternion.Euler(rot);
        tempCam.fieldOfView = fov;
        tempCam.nearClipPlane = near;
        tempCam.farClipPlane = far;
    }

    public void SetBlurEnable(bool enable)
    {
        // The Blur image effect is only looked up on the first camera; if it is not attached,
        // nothing happens.
        Blur blur = GetCamera1().GetComponent<Blur>();
        if(blur != null)
        {
            blur.enabled = enable;
        }
    }

    public void SetPlayerCamera(bool active)
    {
        // Toggles the camera GameObjects themselves, not just the Camera components.
        GetCamera1().gameObject.SetActive(active);
        GetCamera2().gameObject.SetActive(active);
    }

    public void Dispose()
    {
        playerList.Clear();
    }
}

public class MainWindow : SingletonWindow<MainWindow>
{
    /// <summary>
    /// Starts true. After any activation it is false, because both checks in OnActive end by
    /// clearing it.
    /// </summary>
    public static bool isFirstLogin = true;

    public MainWindow() : base(WindowDef.LayerType.Panel1) { }

    MainWindow_GM m_gm;
    public MainWindow_GM gm
    {
        get { return m_gm; }
    }

    MainWindow_Player m_player;
    public MainWindow_Player player
    {
        get { return m_player; }
    }

    MainWindow_Btns_B m_btns_b;
    public MainWindow_Btns_B btns_b
    {
        get { return m_btns_b; }
    }

    MainWindow_Btns_TR m_btns_tr;
    public MainWindow_Btns_TR btns_tr
    {
        get { return m_btns_tr; }
    }

    MainWindow_Btns_TL m_btns_tl;
    public MainWindow_Btns_TL btns_tl
    {
        get { return m_btns_tl; }
    }

    MainWindow_Btns_R m_btns_r;
    public MainWindow_Btns_R btns_r
    {
        get { return m_btns_r; }
    }

    /// <summary>
    /// Serves as the bundle name and also as the key that OnActive passes to GuideWindow.DoGuide.
    /// </summary>
    public override string Bundle { get { return "MainWindow"; } }

    protected override void OnStart()
    {
        base.OnStart();

        // Paths are relative to the window root. Panels are built before RegisterCb so that event
        // callbacks, which use player and btns_b, never see them as null.
        m_gm = new MainWindow_GM(Find("AnchorC/GM"));

        m_player = new MainWindow_Player(Find("AnchorC/player"));
        m_btns_b = new MainWindow_Btns_B(Find("AnchorB/btns"));
        m_btns_tr = new MainWindow_Btns_TR(Find("AnchorTR/btns"));
        m_btns_tl = new MainWindow_Btns_TL(Find("AnchorTL/btns"));
        m_btns_r = new MainWindow_Btns_R(Find("AnchorR/btns"));

        ResetSetting();

        RegisterCb(true);

        // Waits 0.01 s before snapping all registered MoveWidgets to their start positions.
        StartCoroutine(SetStartPos());
    }

    IEnumerator SetStartPos()
    {
        yield return new WaitForSeconds(0.01f);
        MoveWidgetsSetStartPos(true);
    }

    public void ResetSetting()
    {
        SetCamera("main_camera");
        SetFog("main_fog");
    }

    public void SetCamera(string cameraname)
    {
        // Layout of the nine ints: [0..2] local position and [3..5] Euler rotation, both in
        // hundredths (150 becomes 1.5); [6] field of view unscaled; [7] near and [8] far clip,
        // also in hundredths. Fewer than nine entries throws.
        List<int> cameraArr = ConfigConstantDataMgr.GetInts(cameraname);
        Module<MainManager>.Instance.SetCamera(
            new Vector3(cameraArr[0] * 0.01f, cameraArr[1] * 0.01f, cameraArr[2] * 0.01f),
            new Vector3(cameraArr[3] * 0.01f, cameraArr[4] * 0.01f, cameraArr[5] * 0.01f),
            cameraArr[6],
            cameraArr[7] * 0.01f,
            cameraArr[8] * 0.01f);
    }

    public void SetFog(string foganame)
    {
        List<int> fogArr = ConfigConstantDataMgr.GetInts(foganame);
        // Layout: [0] nonzero enables fog; [1..4] RGBA in 0–255, divided by 255 (128 gives about
        // 0.502); [5] 1 = Linear, 2 = Exponential, any other value ExponentialSquared; [6]
        // density, used unscaled so only whole numbers are possible; [7], [8] start and end
        // distances.
        RenderSettings.fog = fogArr[0] != 0 ? true : false;
        RenderSettings.fogColor = new Color(fogArr[1] * 1.0f / 255, fogArr[2] * 1.0f / 255, fogArr[3] * 1.0f / 255, fogArr[4] * 1.0f / 255);
        RenderSettings.fogMode = fogArr[5] == 1 ? FogMode.Linear : (fogArr[5] == 2 ? FogMode.Exponential : FogMode.ExponentialSquared);
        RenderSettings.fogDensity = fogArr[6];
        RenderSettings.fogStartDistance = fogArr[7];
        RenderSettings.fogEndDistance = fogArr[8];
    }    

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Removes exactly the handlers added in OnStart so the static GameAction events stop
        // calling into this window.
        RegisterCb(false);
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        if(active)
        {
            AudioManager.PlayAudio(2);

            GuideWindow.DoGuide(Bundle);

            // 广告
            if (PluginRequest.isNeedLoadRewardAd)
            {
                PluginRequest.Instance.OnShowReward();
            }

            // Incremented before Reflesh, so the gift-bag test `IntoMainPanelTimes <= 1` there
            // already sees this activation counted.
            GameData.globalData.IntoMainPanelTimes++;
            Reflesh();

            if (!GuideWindow.HasDungeon1Guide)
            {
                isFirstLogin = false;
            }

            if (isFirstLogin)
            {
                isFirstLogin = false;
            }
        }
        else
        {
            // When hidden, the bottom bar's button effects are switched off; RefleshBtn turns them
            // back on at the next activation.
            m_btns_b.HideEff();
        }
    }
    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    /// <summary>
    /// Builds a tip string. The target day is RealLoginRewardDay plus 1 when DiffDay is not
    /// positive, e.g. 3 + 1 = 4 when DiffDay is 0. Only the first reward entry with day &gt;= that
    /// value is examined, and only when Login_Interrupt is not 1; the break ends the loop even when
    /// no tip was returned. An owned character gives tip 10057 formatted with its name. A match on
    /// the same day with DiffDay &gt; 0 gives 10034. One day ahead gives 10034 if DiffDay &gt; 0,
    /// otherwise 10036 with the name and the gap (1). Every other path returns 10057's raw content.
    /// </summary>
    public static string exit()
    {
        List<ConfigLoginRewardData> dataList = ConfigLoginRewardDataMgr.GetPlayerOrPetReward();
        if (dataList.Count > 0)
        {
            for (int i = 0; i < dataList.Count; i++)
            {
                // Recomputed on each iteration, though none of its inputs change inside the loop.
                int realLoginRewardDay = SingletonWindow<NewSignGiftWindow>.Instance.RealLoginRewardDay + (GameMgr.DiffDay(GameData.signData.Login_Reward_TimeStamp) > 0 ? 0 : 1);
                if (dataList[i].day >= realLoginRewardDay && GameData.signData.Login_Interrupt != 1)
                {
                    ConfigPlayerData tempPlayerData = ConfigPlayerDataMgr.Get(dataList[i].item_id);
                    Logger.Debug("dataList[i].day  = " + dataList[i].day + " day == " + realLoginRewardDay);
                    if (tempPlayerData != null)
                    {
                        if (GameData.GetPlayerLevel(tempPlayerData.id) >= 1)
                        {
                            ConfigTipsData ownedDataTip = ConfigTipsDataMgr.Get(10057);
                            return string.Format(ownedDataTip.content, tempPlayerData.name);
                        }
                        if (dataList[i].day - realLoginRewardDay == 0)
                        {
                            if (GameMgr.DiffDay(GameData.signData.Login_Reward_TimeStamp) > 0)
                            {
                                ConfigTipsData tempDataTip = ConfigTipsDataMgr.Get(10034);
                                return string.Format(tempDataTip.content, tempPlayerData.name);
                            }
                        }
                        else if (dataList[i].day - realLoginRewardDay == 1)
                        {
                            if (GameMgr.DiffDay(GameData.signData.Login_Reward_TimeStamp) > 0)
                            {
                                ConfigTipsData tempDataTip = ConfigTipsDataMgr.Get(10034);
                                return string.Format(tempDataTip.content, tempPlayerData.name);
                            }
                            else
                            {
                                ConfigTipsData tempDataTip = ConfigTipsDataMgr.Get(10036);
                                return string.Format(tempDataTip.content, tempPlayerData.name,(dataList[i].day - realLoginRewardDay));
                            }
                        }
                    }
                    break;
                }
            }
        }
        ConfigTipsData dataTip = ConfigTipsDataMgr.Get(10057);
        return dataTip.content;
    }

    /// <summary>
    /// Refreshes every panel first, then follows at most one branch of the else-if chain. Each
    /// result-window flag is cleared right after it is handled, so each return route fires only
    /// once.
    /// </summary>
    public void Reflesh()
    {
        this.gm.Reflesh();
        this.m_player.RefleshUI();
        this.m_player.RefleshAllPlayer();
        this.m_btns_b.Reflesh();
        this.m_btns_tr.Reflesh();
        this.m_btns_tl.Reflesh();
        this.m_btns_r.Reflesh();

        Logger.Debug("ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count  = " + ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count);
        if(LevelResultWindow.HasReturnHero)    //返回更新英雄升级页面
        {
            int playerMaxLevel = ConfigPlayerLvDataMgr.GetMaxLv(this.m_player.curPlayerId);
            // A hero below its max level opens the level-up page; at max level it opens the plain
            // hero page.
            if (GameData.GetPlayerLevel(this.m_player.curPlayerId) != playerMaxLevel)
            {
                this.m_player.OnClickHeroLevelup();
            }
            else
            {
                this.m_player.OnClickHero(null);
            }
            LevelResultWindow.HasReturnHero = false;
        }
        else if (LevelResultWindow.HasReturnJunShi)  //返回更新君师升级页面
        {
            this.m_player.OnClickJunshi(null);
            LevelResultWindow.HasReturnJunShi = false;
        }
        else if (LevelResultWindow.HasReturnJunZhu)  //返回更新君主升级页面
        {
            this.m_player.OnClickJunzhu(null);
            LevelResultWindow.HasReturnJunZhu = false;
        }
        else if (LevelResultWindow.HasReturnStrengthen)  //返回更新宝物升级页面
        {
            this.m_player.OnClickItems(null);
            LevelResultWindow.HasReturnStrengthen = false;
        }
        else if (KupaoResultWindow.ReturnToMain)  //返回主界面的库泡
        {
            SingletonWindow<KupaoShopWindow>.Instance.Open();
            KupaoResultWindow.ReturnToMain = false;
        }
        else if (LevelResultWindow.ReturnToMap)  //返回地图界面
        {
            SingletonWindow<MapWindow>.Instance.Open();
            LevelResultWindow.ReturnToMap = false;
        }
        else if (GameMgr.DiffDay(GameData.signData.Login_Reward_TimeStamp) > 0 && SingletonWindow<NewSignGiftWindow>.Instance.CanOpenSignWindow() && !GuideWindow.IsGuiding())
        {
            SingletonWindow<NewSignGiftWindow>.Instance.Open();
        }
        else if (ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count > 0 && !GuideWindow.HasNewbieGuide && GameData.globalData.IntoMainPanelTimes <= 1)  //主界面促销礼包
        {
            Logger.Debug("ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count == " + ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count);
            // Entries are copied into a new list, so the config's own list is not the argument
            // passed to RandomSortList; GetData then picks from the result, and the window opens
            // only if CheckOpen accepts it.
            List<GiftBagWindow.GiftDefaultData> tempDataList = new List<GiftBagWindow.GiftDefaultData>();
            for (int i = 0; i < ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas.Count; i++)
            {
                tempDataList.Add(ConfigGiftDefaultDataMgr.CityWindowDefaultGiftDatas[i]);
            }
            GiftBagWindow.GiftDefaultData tempData = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList(tempDataList));
            if (tempData != null && SingletonWindow<GiftBagWindow>.Instance.CheckOpen(tempData))
                SingletonWindow<GiftBagWindow>.Instance.Open();
        }
    }

    public void DelayClickBuyPlayer()
    {
        StartCoroutine(ClickBuyPlayer());
    }

    /// <summary>
    /// After 1.6 s, the purchase goes ahead only if the MessageBox is still open. purchaseAction is
    /// set before the request is sent. The other two delayed purchases differ only in the action
    /// value.
    /// </summary>
    IEnumerator ClickBuyPlayer()
    {
        yield return new WaitForSeconds(1.6f);
        if (SingletonWindow<MessageBox>.Instance != null && SingletonWindow<MessageBox>.Instance.IsOpened)
        {
            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_BuyPlayer;
            PluginRequest.Instance.Purchase(ConfigPurchaseDataMgr.CurPurchaseData, string.Empty);
        }
    }

    public void DelayClickLevelUp()
    {
        StartCoroutine(ClickLevelUp());
    }

    IEnumerator ClickLevelUp()
    {
        yield return new WaitForSeconds(1.6f);
        if (SingletonWindow<MessageBox>.Instance != null && SingletonWindow<MessageBox>.Instance.IsOpened)
        {
            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_LevelUp;
            PluginRequest.Instance.Purchase(ConfigPurchaseDataMgr.CurPurchaseData, string.Empty);
        }
    }

    public void DelayClickLevelUpMax()
    {
        StartCoroutine(ClickLevelUpMax());
    }

    IEnumerator ClickLevelUpMax()
    {
        yield return new WaitForSeconds(1.6f);
        if (SingletonWindow<MessageBox>.Instance != null && SingletonWindow<MessageBox>.Instance.IsOpened)
        {
            PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_LevelUpMax;
            PluginRequest.Instance.Purchase(ConfigPurchaseDataMgr.CurPurchaseData, string.Empty);
        }
    }

    /// <summary>
    /// Called once with true in OnStart and once with false in OnDestroy. A second registration
    /// would make every handler run twice per event.
    /// </summary>
    void RegisterCb(bool register)
    {
        if (register)
        {
            GameAction.switchPlayerAction += SwitchPlayerCb;
            GameAction.playerChangeAction += PlayerChangeCb;
            GameAction.taskChangeAction += TaskChangeCb;
            GameAction.dungeonChangeAction += DungeonChangeCb;
            GameAction.itemChangeAction += ItemChangeChangeCb;
            GameAction.mainMenuSubWindowBtnClickAction += mainMenuSubWindowBtnClickCB;

            GameAction.expPoolChangeAction += ExpPoolChangeCb;
        }
        else
        {
            GameAction.switchPlayerAction -= SwitchPlayerCb;
            GameAction.playerChangeAction -= PlayerChangeCb;
            GameAction.taskChangeAction -= TaskChangeCb;
            GameAction.dungeonChangeAction -= DungeonChangeCb;
            GameAction.itemChangeAction -= ItemChangeChangeCb;
            GameAction.mainMenuSubWindowBtnClickAction -= mainMenuSubWindowBtnClickCB;

            GameAction.expPoolChangeAction -= ExpPoolChangeCb;
        }
    }

    void ExpPoolChangeCb()
    {
        player.RefleshTaoHao();
    }

    void ItemChangeChangeCb(int itemId, int num)
    {
        // The ranges are inclusive except the upper bound: ids 1, 2, 22–28 and 25001–26000 pass
        // (25500 passes, 26001 does not).
        if (itemId == 1 || itemId == 2 || (itemId >= 22 && itemId <= 28) || (itemId >= 25001 && itemId < 26001))
        {
            player.RefleshTaoHao();
            // Open hero-card and strengthen windows refresh their markers as well, so they stay in
            // step with the main panel.
            if (SingletonWindow<HeroCardWindow>.Instance != null && SingletonWindow<HeroCardWindow>.Instance.IsOpened)
            {
                SingletonWindow<HeroCardWindow>.Instance.RefreshHeroTanHao();
            }
            if (SingletonWindow<StrengthenWindow>.Instance != null && SingletonWindow<StrengthenWindow>.Instance.IsOpened)
            {
                SingletonWindow<StrengthenWindow>.Instance.RefreshTanhao();
            }
        }
    }

    void DungeonChangeCb()
    {
    }

    /// <summary>
    /// Set only by SwitchPlayerCb. PlayerChangeCb ignores events for any other id, so until the
    /// first switch only id 0 matches.
    /// </summary>
    int m_playerId;
    void SwitchPlayerCb(int playerId)
    {
        m_playerId = playerId;
        if (player != null)
        {
            player.RefleshUI();
        }
        m_playerLevel = GameData.GetPlayerLevel(m_playerId);
    }

    /// <summary>
    /// Level recorded at the last switch or change. The unlock effect plays only when it goes from
    /// &lt;= 0 to &gt; 0: 0 to 1 plays it, 1 to 2 does not.
    /// </summary>
    int m_playerLevel;
    void PlayerChangeCb(int playerId, int level)
    {
        if (m_playerId == playerId)
        {
            int nlevel = GameData.GetPlayerLevel(m_playerId);
            player.RefleshUI();
            if (m_playerLevel <= 0 && nlevel > 0)
            {
                player.ShowUnlockEff();
            }
            m_playerLevel = nlevel;
        }
    }

    void TaskChangeCb()
    {
        // Wnd is tested through Unity's object truthiness, so a destroyed window root skips the
        // refresh.
        if(Wnd && IsOpened)
        {
            btns_b.Reflesh();
        }
    }

    void mainMenuSubWindowBtnClickCB()
    {
        if (Wnd)
        {
            btns_tl.Up();
        }
    }

    public void GuideClickMapWindow()
    {
        btns_b.OnClickLevelStart(null);
    }

    public void GuideClickWujingWindow()
    {
        btns_b.OnClickWuJingStart(null);
    }

    public void GuideClickJunZhu()
    {
        player.OnClickJunzhu(null);
    }

    public void GuideClickHero()
    {
        player.OnClickHero(null);
    }

    public void GuideClickBianDui()
    {
        btns_tl.OnClickHeroSet(null);
    }

    /// <summary>
    /// With start true it tweens toward endPos, otherwise toward startPos. It is the mirror of
    /// GameObjectSetStartPos, so a snap followed by a move travels across the whole path.
    /// </summary>
    static void GameObjectDoMove(MoveWidget mw, bool start, float time)
    {
        if (mw == null) return;

        mw.transform.DOLocalMove(start ? mw.endPos : mw.startPos, time);
    }

    static void GameObjectSetStartPos(MoveWidget mw, bool start)
    {
        if (mw == null) return;

        // With start true it snaps to startPos, otherwise to endPos; null entries are skipped.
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

    /// <summary>
    /// Only ever grows; nothing removes entries, so each panel must register its widget only once.
    /// </summary>
    List<MoveWidget> moveWidgets = new List<MoveWidget>();
    public void AddMoveWidget(MoveWidget mw)
    {
        moveWidgets.Add(mw);
    }	

    public void ShowSubWindow(bool showSubWindow, System.Action cbstart, System.Action cbend)
    {
        // Showing snaps widgets to startPos and tweens to endPos over 0.5 s; hiding snaps to
        // endPos and returns to startPos over 0.3 s.
        float time = showSubWindow ? 0.5f : 0.3f;
        MainWindow.Instance.StartCoroutine(DoUIAnimation(time, () =>
        {
            MoveWidgetsSetStartPos(showSubWindow);
            MoveWidgetsDoMove(showSubWindow, time);

            // The mask stays on for the length of the animation. Dragging is turned off while a
            // sub-window is shown and back on when hiding.
            MainWindow.Instance.player.SetMaskActive(true);
            MainWindow.Instance.player.SetDragActive(!showSubWindow);

            if (cbstart != null)
            {
                cbstart();
            }
        }, () =>
{
    // Runs after `time` seconds: the mask is removed, then the caller's end callback runs.
    MainWindow.Instance.player.SetMaskActive(false);

    if (cbend != null)
    {
        cbend();
    }
}));
    }


    /// <summary>
    /// The start callback runs synchronously when StartCoroutine is called, before the first yield;
    /// the end callback runs after the wait.
    /// </summary>
    IEnumerator DoUIAnimation(float time, System.Action cbstart, System.Action cbend)
    {
        if (cbstart != null) { cbstart(); }
        yield return new WaitForSeconds(time);
        if (cbend != null) { cbend(); }
    }    
}

/// <summary>
/// Bottom bar with level, endless-mode and task buttons. Their lock visuals and effects come from
/// the highest dungeon reached and from the "wujing_can_play_level" constant.
/// </summary>
public class MainWindow_Btns_B : DialogBase
{
    GameObject BtnLevelStart;
    GameObject BtnWuJingStart;
    GameObject BtnTask;

    GameObject TanhouTask;

    GameObject EffLevel;
    GameObject EffWuJing;
    GameObject EffTask;

    UILabel LabWujingCon;

    GameObject GuideWuJing; 
    public MainWindow_Btns_B(GameObject go)
        : base(go)
    {
        BtnLevelStart = Find("BTN-LevelStart");
        BtnWuJingStart = Find("BTN-WuJingStart");
        BtnTask = Find("BTN-Task");

        TanhouTask = Find("BTN-Task/tanhao");

        EffLevel = Find("BTN-LevelStart/eff");
        EffWuJing = Find("BTN-WuJingStart/eff");
        EffTask = Find("BTN-Task/eff");

        GuideWuJing = Find("BTN-WuJingStart/guide_effect002");
        LabWujingCon = Find<UILabel>("BTN-WuJingStart/BG/Num");
        // Shows the name of the dungeon whose id is the unlock constant, i.e. the level the player
        // must pass.
        LabWujingCon.text = ConfigDungeonDataMgr.Get(ConfigConstantDataMgr.GetInt("wujing_can_play_level")).name;

        // Adds this panel's MoveWidget to MainWindow so ShowSubWindow slides it with the others; a
        // missing component adds null, which the move helpers skip.
        MainWindow.Instance.AddMoveWidget(this.panel.GetComponent<MoveWidget>());

        Register(BtnLevelStart).onClick = OnClickLevelStart;
        Register(BtnWuJingStart).onClick = OnClickWuJingStart;
        Register(BtnTask).onClick = OnClickTask;

        // Scales to 0.85 when width/height exceeds 0.65: 1536x2048 (0.75) gets 0.85, 1080x1920
        // (0.5625) stays 1.
        go.transform.localScale = Screen.width * 1.0f / Screen.height > 0.65f ? new Vector3(0.85f, 0.85f, 0.85f) : new Vector3(1f, 1f, 1f);
    }

    void OnClickTask(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();  
        GameAction.CallMainMenuSubWindowBtnClickAction();

        SingletonWindow<TaskWindow>.Instance.Open();
    }

    static Action wd;
    public void OnClickWuJingStart(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        GameAction.CallMainMenuSubWindowBtnClickAction();

        // The click sound and sub-window event have already fired when this returns early because
        // player models are still loading.
        if (!SingletonWindow<MainWindow>.Instance.player.LoadDone)
        {
            return;
        }

        int min = 0, max = 0;
        GameData.GetDungeonMinMax(ref min, ref max);
        int canOpenLimit = ConfigConstantDataMgr.GetInt("wujing_can_play_level");        
        // Unlocked only when max is strictly greater than the limit: with limit 10, max 10 is
        // still blocked. RefleshBtn uses the same test.
        if(max <= canOpenLimit)
        {
            // not open
            Logger.Error("关卡未开启！");
            return;
        }       

        // The shop window opens and the GM panel closes only after the slide-in animation ends.
        SingletonWindow<MainWindow>.Instance.ShowSubWindow(true, null, () =>
        {
            SingletonWindow<KupaoShopWindow>.Instance.Open();
            SingletonWindow<MainWindow>.Instance.gm.Close();
        });
    }

    public void OnClickLevelStart(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        GameAction.CallMainMenuSubWindowBtnClickAction();

        SingletonWindow<MapWindow>.Instance.Open();
    }

    public void Reflesh()
    {
        RefleshBtn();
        RefleshTanHao();
    }        

    void RefleshTanHao()
    {
        bool enableGetReward = GameData.CanGetTaskReward();
        TanhouTask.SetActive(enableGetReward);
    }

    public void RefleshBtn()
    {
        int min = 0, max = 0;
        GameData.GetDungeonMinMax(ref min, ref max);
        int canOpenLimit = ConfigConstantDataMgr.GetInt("wujing_can_play_level");

        // One condition drives all of the locked look: BG and lock shown, black tint, and the
        // collider disabled so the locked button cannot be clicked.
        BtnWuJingStart.transform.Find("BG").gameObject.SetActive(max <= canOpenLimit);
        BtnWuJingStart.transform.Find("lock").gameObject.SetActive(max <= canOpenLimit);
        BtnWuJingStart.gameObject.GetComponent<UISprite>().color = max <= canOpenLimit ? Color.black : Color.white;
        BtnWuJingStart.gameObject.GetComponent<BoxCollider>().enabled = max <= canOpenLimit ? false : true;

        if (EffWuJing != null)
        {
            // The endless-mode effect shows only when the mode is unlocked and the task window is
            // closed.
            EffWuJing.gameObject.SetActive(!SingletonWindow<TaskWindow>.Instance.IsOpened && max > canOpenLimit);
        }
        if (GuideWuJing != null)
        {
            // The guide marker shows when max equals the next_id of the unlock dungeon and no high
            // score has been recorded.
            GuideWuJing.gameObject.SetActive(max == ConfigDungeonDataMgr.Get(canOpenLimit).next_id && GameData.resultData.LastKuapoHighScore == 0);
        }

        // Both effects are hidden while the task window is open or the newbie guide is active.
        EffLevel.gameObject.SetActive(!SingletonWindow<TaskWindow>.Instance.IsOpened && !GuideWindow.HasNewbieGuide);
        EffTask.gameObject.SetActive(!SingletonWindow<TaskWindow>.Instance.IsOpened && !GuideWindow.HasNewbieGuide);
    }

    internal void HideEff()
    {
        EffLevel.SetActive(false);
        EffTask.SetActive(false);
        EffWuJing.SetActive(false);
    }
}
