/*
 * Runs the end-of-level result screen. When activated, it works out the final score and gold from
 * the run totals plus king-skill and buff percentage bonuses, feeds the run's statistics into the
 * task counters, grants the gold, and decides pass or fail from three objective stars. On a pass
 * it lays out a shuffled set of treasure boxes and moves them through timed coroutine stages. The
 * pass path then chains a score count-up, reward windows linked through close handlers, saving of
 * stars and max score, and optional gift-bag popups. On a fail it goes straight to the background
 * and fail panel. Leaving the screen goes through a delayed switch to the main game state, with
 * static flags recording which destination the player picked.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;

public class LevelResultWindow : SingletonWindow<LevelResultWindow>
{
    /// <summary>
    /// These destination flags are static, so they live beyond this window instance. Init clears
    /// all seven on every result. The back, strong and fail-panel handlers then set the relevant
    /// ones before the state change.
    /// </summary>
    public static bool ReturnToMap;
    public static bool HasReturnToMap=false;
    public static bool HasReturnToMain=true;
    public static bool HasReturnJunZhu=false;

    public static bool HasReturnJunShi = false;
    public static bool HasReturnStrengthen=false;

    public static bool HasReturnHero=false;

    public bool HasShowBgPanel;
    /// <summary>
    /// Holds 0 to 3, as set by CheckCurrentDungeonStar. Zero selects the fail path everywhere in
    /// this class.
    /// </summary>
    int curDungeonStar;
    /// <summary>
    /// Each per-objective star is 0 or 1. SaveDungeonStarInfo merges them with the stored stars.
    /// </summary>
    int star_1 = 0;
    int star_2 = 0;
    int star_3 = 0;

    /// <summary>
    /// Passed to UpdateClickPay. A value of 0 or 3 hides the buy-all button; any other value shows
    /// it.
    /// </summary>
    int clickTime;
    public int clickBoxIndex;
    /// <summary>
    /// StartScore is the base the count-up animation adds to. EndScore is the bonus-adjusted final
    /// score.
    /// </summary>
    int StartScore;
    int EndScore;
    public int PreMaxScore;
    int EndGoldNum;
    /// <summary>
    /// Bonuses as percentages. A value of 25 means +25%, applied as (100 + 25) / 100.
    /// </summary>
    float scoreAdd;
    float goldAdd;
    /// <summary>
    /// Length in seconds of the score count-up, and also the pause before the box rewards open.
    /// </summary>
    float RunTime = 0.5f;
    /// <summary>
    /// Box grid layout: three columns at x = -214, 0 and 214, and rows starting at y = 176 and
    /// stepping down by 286.
    /// </summary>
    private const float startX = -214f;
    private const float intervalX = 214f;
    private const float startY = 176f;
    private const float intervalY = -286f;
    /// <summary>
    /// Entry i wraps m_ItemPrefab[i]. StartOpenBox and RewardForBoxAll index entries 0 to 5
    /// directly.
    /// </summary>
    List<BoxItem> boxList = new List<BoxItem>();
    /// <summary>
    /// Paid box rewards collected through AddBoxReward. OpenBoxReward merges them and then clears
    /// the list.
    /// </summary>
    List<ItemData> datas = new List<ItemData>();
    /// <summary>
    /// Free rewards shown once by OpenFreeBoxReward, which clears this list when it shows them.
    /// </summary>
    public List<ItemData> freeDatas = new List<ItemData>();
    /// <summary>
    /// Elapsed time of the score count-up. It advances by 0.01 per step and is reset to 0
    /// afterwards.
    /// </summary>
    float StartTime;
    const float TimeMax = 9.9f;
    GameObject m_ResultPanel;
    GameObject m_RewardPanel;
    GameObject m_FailPanel;
    GameObject m_bgPanel;
    GameObject top_Panel;
    UILabel lb_reward_price;
    GameObject[] m_ItemPrefab;
    GameObject m_ItemList;
    UISlider sp_count;
    UISprite spr_cd;
    UILabel lab_count;
    GameObject btn_left;
    UILabel lb_tips;
    GameObject lb_firsttips;
    UILabel lb_allget_cost;
    GameObject btn_allget;
    GameObject btn_back;
    GameObject btn_strong;
    GameObject btn_restart;
    GameObject new_cord;
    GameObject history;
    /// <summary>
    /// m_lastTime and diff_Time are kept in step by onPause and onResume.
    /// </summary>
    float m_lastTime = 0f;
    float m_advanceTime;
    float m_tick;
    int m_tick_2;
    float diff_Time;

    LevelResultBgPanel levelBgPanel;
    LevelResultPassPanel levelPassPanel;
    LevelResultFailPanel levelFailPanel;
    CounsellorPanel counsellorPanel;

    RankTip rankTip;

    private GameObject effect;
    private GameObject strengthenEffect;

    public bool isFirstPass = false;

    public int ClickTime
    {
        get
        {
            return this.clickTime;
        }
        set
        {
            this.clickTime = value;
        }
    }
    public int CurDungeonStar
    {
        get
        {
            return this.curDungeonStar;
        }
        set
        {
            this.curDungeonStar = value;
        }
    }

    /// <summary>
    /// Also used as the key passed to GuideWindow.DoGuide when the first-dungeon guide is running.
    /// </summary>
    public override string Bundle
    {
        get
        {
            return "LevelResultWindow";
        }
    }
    public LevelResultWindow()
        : base(WindowDef.LayerType.Panel1)
    {
    }
    public override void Open()
    {
        base.Open();
    }
    /// <summary>
    /// Resolves every child object and wires the buttons. OnActive and Init rely on these
    /// references.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        m_bgPanel = Find("AnchorTop/Background");
        m_ResultPanel = Find("AnchorTop/ResultPanel");
        m_FailPanel = Find("AnchorTop/FailPanel");
        m_RewardPanel = Find("AnchorCenter");
        top_Panel = Find("AnchorTop");
        lb_reward_price = Find<UILabel>("AnchorCenter/RewardPanel/lb_price");
        lb_tips = Find<UILabel>("AnchorCenter/RewardPanel/lb_tips");
        lb_firsttips = Find("AnchorCenter/RewardPanel/lb_firsttips");
        lb_allget_cost = Find<UILabel>("AnchorCenter/RewardPanel/btn_allget/Label");
        // Six box slots: box_item_1 to box_item_6 go into indices 0 to 5.
        m_ItemPrefab = new GameObject[6];
        for (int i = 0; i < 6; ++i)
        {
            m_ItemPrefab[i] = Find(string.Format("AnchorCenter/RewardPanel/ItemList/box_item_{0}", i + 1));
        }
        m_ItemList = Find("AnchorCenter/RewardPanel/ItemList");
        sp_count = Find<UISlider>("AnchorCenter/RewardPanel/ProgressBar");
        spr_cd = Find<UISprite>("AnchorCenter/RewardPanel/ProgressBar/spr_cd");
        lab_count = Find<UILabel>("AnchorCenter/RewardPanel/sp_count/lab_count");
        btn_left = Find("AnchorCenter/RewardPanel/Panel/btn_left");
        btn_allget = Find("AnchorCenter/RewardPanel/btn_allget");
        btn_back = Find("AnchorTop/Background/BTN_Back");
        btn_restart = Find("AnchorTop/Background/BTN_Restart");
        btn_strong = Find("AnchorTop/Background/BTN_Strong");
        new_cord = Find("AnchorTop/Background/BG/new_cord");
        // Both markers start hidden. scoreAni later shows exactly one of them.
        new_cord.SetActive(false);
        history = Find("AnchorTop/Background/BG/history");
        history.SetActive(false);
        // Helper objects wrap the background, fail, pass, counsellor and rank subtrees and handle
        // their display.
        levelBgPanel = new LevelResultBgPanel(m_bgPanel);
        levelFailPanel = new LevelResultFailPanel(m_FailPanel);
        levelPassPanel = new LevelResultPassPanel(m_ResultPanel);
        counsellorPanel = new CounsellorPanel(Find("AnchorTop/Background/CounsellorShow"));
        counsellorPanel.ShowCounsellorPanel(false);
        rankTip = new RankTip(Find("AnchorTop/Background/rank"));

        // During the newbie guide, loads the same effect that GuideClickGuanYu later instantiates.
        if (GuideWindow.HasNewbieGuide)
        {
            Singleton<AssetMgr>.Instance.LoadEffect("fx_king_01_change", null, true);
        }

        // The restart button is wired to the double-gold ad, not to a restart.
        Register(btn_left).onClick = _OnClickLeftBoxPanel;
        Register(btn_allget).onClick = _OnClickAllGet;
        Register(btn_restart).onClick = _OnClickDoubleGold;
        Register(btn_back).onClick = _OnClickBack;
        Register(btn_strong).onClick = _OnClickStrong;
        Register(Find("AnchorTop/FailPanel/ways/btn_hero")).onClick = _OnClickGotoHero;
        Register(Find("AnchorTop/FailPanel/ways/btn_junzhu")).onClick = _OnClickGotoJunZhu;
        Register(Find("AnchorTop/FailPanel/ways/btn_counsellor")).onClick = _OnClickGotoJunShi;
        Register(Find("AnchorTop/FailPanel/ways/btn_strengthen")).onClick = _OnClickGotoStrengthen;
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }

    /// <summary>
    /// On activation: compute bonuses, final score and gold, report task statistics, then hand off
    /// to Init.
    /// </summary>
    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            GameData.globalData.RefleshAdForDungeonResult();

            // The None mode type is the one counted as an infinite-mode finish here and in the
            // score report below.
            if (Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().type == IKupaoMode.Types.None)
            {
                GameData.TaskFinishInfiniteTimes();
            }

            float globalScore = 0f;
            scoreAdd = 0f;
            goldAdd = 0f;
            // King skill 2 supplies the score bonus and skill 1 the gold bonus. If no config is
            // found, that bonus stays 0.
            ConfigKingSkillData configKingSkillData = ConfigKingSkillDataMgr.Get(2, GameData.kingData.king_skill2_lv);
            if (configKingSkillData != null)
            {
                scoreAdd = configKingSkillData.score;
                globalScore = configKingSkillData.score;
            }

            configKingSkillData = ConfigKingSkillDataMgr.Get(1, GameData.kingData.king_skill1_lv);
            if (configKingSkillData != null)
            {
                goldAdd = configKingSkillData.gold;
            }

            // Buff values are multiplied by 100 to put them on the same percentage scale as the
            // skill bonuses.
            goldAdd += (Singleton<KupaoData>.Instance.buffParms.extraCoinsAdd) * 100;
            goldAdd += (Singleton<KupaoData>.Instance.buffParms.settlementCoinAdd) * 100;

            scoreAdd += (Singleton<KupaoData>.Instance.buffParms.extraScoreAdd) * 100;
            scoreAdd += (Singleton<KupaoData>.Instance.buffParms.settlementScoreAdd) * 100;

            Logger.Debug("scoreAdd = " + scoreAdd + " goldAdd = " + goldAdd);
            // Example: a total score of 8000 with scoreAdd 25 gives 8000 × 125 / 100 = 10000.
            EndScore = (int)(Singleton<KupaoData>.Instance.GetTotalScore() * (100.0f + scoreAdd) / 100.0f);
            // Read before SaveDungeonStarInfo writes the new score, so scoreAni can compare
            // against the previous best.
            PreMaxScore = GameData.GetMaxScore(MapWindow.curDungeonId);
            // Score-based gold uses the bonus-adjusted EndScore. Example: EndScore 5000 gives
            // GetEndGold = 100; with 50 collected coins and goldAdd 20, the result is 150 × 120 /
            // 100 = 180.
            EndGoldNum = (int)((GetEndGold(EndScore) + Singleton<KupaoData>.Instance.GetTotalCoins()) * (100.0f + goldAdd) / 100.0f);
            Logger.Debug("EndGoldNum = " + EndGoldNum + " EndScore = " + EndScore);

            GameData.TaskTotalRefleshCoins(EndGoldNum);

            if (Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().type == IKupaoMode.Types.None)
            {
                GameData.TaskRefleshInfiniteScore(EndScore);
            }
            else
            if (Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().type == IKupaoMode.Types.Task)
            {
                GameData.TaskRefleshTaskScore(EndScore);
            }

            GameData.TaskPickUpItem(Singleton<KupaoData>.Instance.itemDatas);
            GameData.TaskAddRoll(Singleton<KupaoData>.Instance.numRolls);
            GameData.TaskAddJump(Singleton<KupaoData>.Instance.numJumps);
            GameData.TaskCombo(Singleton<KupaoData>.Instance.maxCombo);
            GameData.TaskSingleChangeBody(Singleton<KupaoData>.Instance.numBlueChangeBody + Singleton<KupaoData>.Instance.numGreenChangeBody + Singleton<KupaoData>.Instance.numRedChangeBody);
            GameData.TaskTotalKillMonster(Singleton<KupaoData>.Instance.numKillMonsters);
            GameData.TaskTotalSkillTimes(Singleton<KupaoData>.Instance.numSkillTimes);
            GameData.TaskTotalChangeXHero(Singleton<KupaoData>.Instance.playerChangeBodyDatas);
            GameData.TaskTotalChangeXHeroKillMonster(Singleton<KupaoData>.Instance.playerChangeBodyKillMonsterDatas);
            // Resets the time scale to 1, because the WaitForSeconds delays in this class run on
            // scaled time.
            Time.timeScale = 1f;
            Init();
        }
    }
    /// <summary>
    /// Grants gold, builds and shuffles the box rewards, places the boxes, then branches on the
    /// star count.
    /// </summary>
    public void Init()
    {
        CheckCurrentDungeonStar();
        // Example: GetNum(8000) returns 100, which becomes the starting value of the count-up.
        StartScore = GetNum(Singleton<KupaoData>.Instance.GetTotalScore());
        // Gold is added before the pass/fail split, so a failed run still keeps its gold.
        GameData.gold += EndGoldNum;
        PluginRequest.Instance.GetItem("2", "金币", EndGoldNum, "关卡中获得");
        // The fallback branch reads data[0], so this config list needs at least one entry.
        List<ConfigTreasureboxData> data = ConfigTreasureboxDataMgr.GetFinalBoxList(CurDungeonStar);
        Logger.Debug("data.count = " + data.Count);
        List<ItemData> datas = new List<ItemData>();
        ItemData boxData = new ItemData();
        // First clear means no stars are stored yet for this dungeon and the run earned at least
        // one. In that case the first-success reward replaces the treasure-box config entry.
        if (GameData.GetDungeonTotalStar(Module<KupaoModeMgr>.Instance.To<KupaoModeTask>().dungeonData.id) == 0 &&
            SingletonWindow<LevelResultWindow>.Instance.CurDungeonStar > 0)
        {
            List<ConfigDungeonData.Reward> rewardDatas = Module<KupaoModeMgr>.Instance.To<KupaoModeTask>().dungeonData.GetReward(1, ConfigDungeonData.RewardType.FirstSuccess);
            Logger.Debug("rewardDatas = " + rewardDatas.Count);
            boxData.id = rewardDatas[0].item_id;
            boxData.num = rewardDatas[0].count;
        } else {
        boxData.id = data[0].item_id;
        boxData.num = data[0].num;}
        // The same ItemData instance goes into both the shuffled list and freeDatas.
        datas.Add(boxData);

        freeDatas.Add(boxData);

        // Appends the gift items of the fixed purchase config after the free reward. Since there
        // are six box slots, the combined count must stay within six.
        ConfigPurchaseData giftData = ConfigPurchaseDataMgr.Get(40060311);
        for (int i = 0; i < giftData.GetGiftItems().Count; i++)
        {
            ItemData itemData = new ItemData();
            itemData.id = giftData.GetGiftItems()[i].base_id;
            itemData.num = giftData.GetGiftItems()[i].num;
            datas.Add(itemData);
        }

        // Fisher–Yates shuffle: each index i from the end swaps with a random j in [0, i], so the
        // free reward can land in any slot.
        System.Random random = new System.Random();
        for (int i = datas.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            ItemData tmp = datas[i];
            datas[i] = datas[j];
            datas[j] = tmp;
        }
        boxList.Clear();
        for (int i = 0; i < datas.Count; i++)
        {
            // Example: i = 4 gives x = -214 + 214 × 1 = 0 and y = 176 - 286 × 1 = -110, the middle
            // of the second row.
            m_ItemPrefab[i].transform.localPosition = new Vector3(startX + intervalX * (i % 3), startY + intervalY * (i / 3), 0);
            boxList.Add(new BoxItem(m_ItemPrefab[i], datas[i], i));

        }

        // Fail: no box stage. It goes directly to the background and the fail panel.
        if (curDungeonStar == 0)//关卡失败的情况
        {
            AudioManager.PlayAudio(15);
            PluginRequest.Instance.FailLevel(MapWindow.curDungeonId + "", "关卡星数不足");
            m_bgPanel.SetActive(false);
            SwtichToResultPanel();
            ReturnToMap = false;
            HasReturnToMap = false;
            HasReturnToMain = false;
            HasReturnHero = false;
            HasReturnJunShi = false;
            HasReturnJunZhu = false;
            HasReturnStrengthen = false;

        }
        else//关卡成功的情况
        {
            AudioManager.PlayAudio(11);
            // King experience uses the raw total score without the bonus. For example, 8000 / 20
            // adds 400.
            GameData.kingData.king_exp_pool += (int)(Singleton<KupaoData>.Instance.GetTotalScore() / 20);
            PluginRequest.Instance.CompleteLevel(MapWindow.curDungeonId + "");
            m_ResultPanel.SetActive(false);
            m_FailPanel.SetActive(false);
            m_bgPanel.SetActive(false);
            // A ClickTime of 0 makes UpdateClickPay hide the buy-all button until a box has been
            // opened.
            ClickTime = 0;
            UpdateClickPay(ClickTime);
            ShowCountSp(false);
            ShowRewardPriceSp(false);
            ShowLeftSp(false);
            ReturnToMap = false;
            HasReturnToMap = false;
            HasReturnToMain = false;
            HasReturnHero = false;
            HasReturnJunShi = false;
            HasReturnJunZhu = false;
            HasReturnStrengthen = false;
            AudioManager.PlayAudio(7);
            StartCoroutine(StartGameTimeout());
        }


    }

    /// <summary>
    /// Box stages: reveal at 0.5 s, state change and animation at 2.95 s, and clicks enabled at 4.5
    /// s after the start.
    /// </summary>
    private IEnumerator StartGameTimeout()
    {
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < boxList.Count; i++)
        {
            boxList[i].ShowOpenBox(true);
        }
        yield return new WaitForSeconds(2.45f);
        for (int i = 0; i < boxList.Count; i++)
        {
            boxList[i].ChangeState(true);
            boxList[i].StartAni();
        }
        yield return new WaitForSeconds(1.55f);
        for (int i = 0; i < boxList.Count; i++)
        {
            boxList[i].ChangeClickState(true);
            boxList[i].ResetAni();
        }
    }

    public void ShowRewardPriceSp(bool isShow)
    {
        lb_reward_price.gameObject.SetActive(isShow);
        lb_tips.gameObject.SetActive(isShow);
    }
    public void ShowCountSp(bool isShow)
    {
        sp_count.gameObject.SetActive(isShow);
    }
    /// <summary>
    /// 玩家获得的金币数量 
    /// </summary>
    /// <returns>The reward price. 0 - 200 </returns>
    /// <param name="score">Score. </param>
    public int GetEndGold(float score)
    {
        // Gold rises toward 200 but never reaches it. Example: a score of 5000 gives 200 × 5000 /
        // 10000 = 100, and a score of 0 gives 0.
        return (int)(200 * score / (score + 5000));
    }
    /// <summary>
    /// Objective 0 gates the others. If objectives 1 and 2 pass but 0 fails, the result is 0 stars,
    /// which counts as a fail.
    /// </summary>
    void CheckCurrentDungeonStar()
    {
        star_1 = 0;
        star_2 = 0;
        star_3 = 0;
        if (Module<KupaoModeMgr>.Instance.To<KupaoModeTask>().CheckObjectiveStatus(0))
        {
            star_1 = 1;
        }
        if (Module<KupaoModeMgr>.Instance.To<KupaoModeTask>().CheckObjectiveStatus(1) && star_1 == 1)
        {
            star_2 = 1;
        }
        if (Module<KupaoModeMgr>.Instance.To<KupaoModeTask>().CheckObjectiveStatus(2) && star_1 == 1)
        {
            star_3 = 1;
        }
        CurDungeonStar = star_1 + star_2 + star_3;
    }
    /// <summary>
    /// Returns one tenth of the highest power of ten not above num. Example: 8000 loops to NumPos =
    /// 1000 and returns 100. Any value from 0 to 9 returns 0.
    /// </summary>
    int GetNum(int num)
    {
        int NumPos = 1;
        while (num / 10 != 0)
        {
            num /= 10;
            NumPos *= 10;
        }
        return NumPos / 10;
    }
    /// <summary>
    /// Each star is kept if it was stored as 1 before. Example: stored (1,1,0) with run (1,0,1)
    /// saves (1,1,1).
    /// </summary>
    void SaveDungeonStarInfo()
    {
        DungeonSubData dungeonSubData = GameData.GetDungeonData(MapWindow.curDungeonId);
        if (dungeonSubData != null)
        {
            star_1 = dungeonSubData.dung_st1 == 1 ? dungeonSubData.dung_st1 : star_1;
            star_2 = dungeonSubData.dung_st2 == 1 ? dungeonSubData.dung_st2 : star_2;
            star_3 = dungeonSubData.dung_st3 == 1 ? dungeonSubData.dung_st3 : star_3;
            GameData.SetDungeonStar(MapWindow.curDungeonId, star_1, star_2, star_3);
        }
        else
        {
            GameData.SetDungeonStar(MapWindow.curDungeonId, star_1, star_2, star_3);
        }
        GameData.SetMaxScore(MapWindow.curDungeonId, EndScore);
    }

    /// <summary>
    /// The buy-all action is recorded on PluginResponse before the purchase request is sent.
    /// </summary>
    public void _OnClickAllGet(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        ConfigPurchaseData data = ConfigPurchaseDataMgr.Get(40060311);
        ConfigPurchaseDataMgr.CurPurchaseData = data;
        PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_TreasureBoxAll;
        PluginRequest.Instance.Purchase(data, string.Empty);
    }
    public void _OnClickLeftBoxPanel(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        SwtichToResultPanel();
    }
    /// <summary>
    /// The ad reward type is set before the rewarded ad is requested.
    /// </summary>
    public void _OnClickDoubleGold(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        PluginResponse.Instance.curAdRewardType = PluginResponse.AdRewardType.Type_DoubleGold;
        PluginRequest.Instance.OnShowReward();
    }

    /// <summary>
    /// Parameterless entry point for the back action, passing no button object.
    /// </summary>
    public void OnClickBack()
    {
        _OnClickBack(null);
    }

    /// <summary>
    /// Closes the window first, then switches to the main state with only HasReturnToMain set.
    /// </summary>
    public void _OnClickBack(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close();
        Logger.Debug("_OnClickBack");
        ReturnToMap = false;
        HasReturnToMap = false;
        HasReturnToMain = true;
        Singleton<GameStateMgr>.Instance.ChangeState("GameState_Main");
    }

    public void OnClickStrong()
    {
        _OnClickStrong(null);
    }

    /// <summary>
    /// Guide step: shows the first-player item reward, and on close saves stars and shows the
    /// buttons with the rank tip hidden. The loaded effect destroys itself after 7.5 s, and an
    /// extra sound is scheduled after the effect appears.
    /// </summary>
    public void GuideClickGuanYu()
    {
        List<ItemData> itemDatas = new List<ItemData>();
        itemDatas.Add(new ItemData(int.Parse(ConfigConstantDataMgr.Get("firstplayer_item").value), 1));
        SingletonWindow<RewardWindow>.Instance.OpenByType(0, itemDatas, ConfigMultilingualDataMgr.Get(17).value, string.Empty);
        SingletonWindow<RewardWindow>.Instance.AddCloseHandle(() =>
        {
            SaveDungeonStarInfo();
            levelBgPanel.ShowBtn(true);
            rankTip.ShowPanel(false);
        });

        Singleton<AssetMgr>.Instance.LoadEffect("fx_king_01_change", prefab =>
        {
            GameObject ga = Utils.Instantiate(prefab, null, false);
            ga.SafeGetComponent<AutoDestroy>().delayTime = 7.5f;

            Scheduler.RegisterEvent(3000, () =>
            {
                AudioManager.PlayAudio(50);
            }, false);
        }, false);
    }


    /// <summary>
    /// Disables its own collider at once so a second tap cannot start another delayed change. On a
    /// pass it also moves the current dungeon id to the next dungeon before returning to the map
    /// with details open.
    /// </summary>
    public void _OnClickStrong(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        btn_strong.GetComponent<BoxCollider>().enabled = false;
        Logger.Debug("_OnClickStrong");
        if (curDungeonStar != 0)
        {
            MapWindow.curDungeonId = ConfigDungeonDataMgr.GetNextDungeonId(MapWindow.curDungeonId);
            ReturnToMap = true;
            HasReturnToMap = true;
            KupaoResultWindow.ReturnToMain = false;
            KupaoResultWindow.HasReturnToMain = false;
            MapWindow.openWithDetail = true;
            StartCoroutine(ChangeState());
        }
        else
        {
            ReturnToMap = true;
            HasReturnToMap = true;
            KupaoResultWindow.ReturnToMain = false;
            KupaoResultWindow.HasReturnToMain = false;
            MapWindow.openWithDetail = true;
            StartCoroutine(ChangeState());
        }

    }
    /// <summary>
    /// The 1.6 s delay runs before the main state is entered. The handlers set their flags before
    /// starting it.
    /// </summary>
    IEnumerator ChangeState()
    {
        yield return new WaitForSeconds(1.6f);
        Singleton<GameStateMgr>.Instance.ChangeState("GameState_Main");
    }

    /// <summary>
    /// The four fail-route handlers differ only in the flag they set. Each one disables all six
    /// route and footer colliders so only one choice can be made during the delay.
    /// </summary>
    void _OnClickGotoHero(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Find("AnchorTop/FailPanel/ways/btn_strengthen").GetComponent<BoxCollider>().enabled = false;
        Find("AnchorTop/FailPanel/ways/btn_counsellor").GetComponent<BoxCollider>().enabled = false;
        Find("AnchorTop/FailPanel/ways/btn_junzhu").GetComponent<BoxCollider>().enabled = false;
        Find("AnchorTop/FailPanel/ways/btn_hero").GetComponent<BoxCollider>().enabled = false;
        btn_strong.GetComponent<BoxCollider>().enabled = false;
        btn_back.GetComponent<BoxCollider>().enabled = false;
        HasReturnHero = true;
        StartCoroutine(ChangeState());
    }

    void _OnClickGotoJunShi(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Find("AnchorTop/FailPanel/ways/btn_strengthen").GetComponent<BoxCollider>().enabled = false;
        Find("AnchorTop/FailPanel/ways/btn_counsellor").GetComponent<BoxCollider>().enabled = false;
        Find("AnchorTop/FailPanel/ways/btn_junzhu").GetComponent<BoxCollider>().enabled = false;
        Find("AnchorTop/FailPanel/ways/btn_hero").GetComponent<BoxCollider>().enabled = false;
        btn_strong.GetComponent<BoxCollider>().enabled = false;
        btn_back.GetComponent<BoxCollider>().enabled = false;
        HasReturnJunShi = true;
        StartCoroutine(ChangeState());
    }

    void _OnClickGotoJunZhu(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Find("AnchorTop/FailPanel/ways/btn_strengthen").GetComponent<BoxCollider>().enabled = false;
        Find("AnchorTop/FailPanel/ways/btn_counsellor").GetComponent<BoxCollider>().enabled = false;
        Find("AnchorTop/FailPanel/ways/btn_junzhu").GetComponent<BoxCollider>().enabled = false;
        Find("AnchorTop/FailPanel/ways/btn_hero").GetComponent<BoxCollider>().enabled = false;
        btn_strong.GetComponent<BoxCollider>().enabled = false;
        btn_back.GetComponent<BoxCollider>().enabled = false;
        HasReturnJunZhu = true;
        StartCoroutine(ChangeState());
    }

    void _OnClickGotoStrengthen(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Find("AnchorTop/FailPanel/ways/btn_strengthen").GetComponent<BoxCollider>().enabled = false;
        Find("AnchorTop/FailPanel/ways/btn_counsellor").GetComponent<BoxCollider>().enabled = false;
        Find("AnchorTop/FailPanel/ways/btn_junzhu").GetComponent<BoxCollider>().enabled = false;
        Find("AnchorTop/FailPanel/ways/btn_hero").GetComponent<BoxCollider>().enabled = false;
        btn_strong.GetComponent<BoxCollider>().enabled = false;
        btn_back.GetComponent<BoxCollider>().enabled = false;
        HasReturnStrengthen = true;
        StartCoroutine(ChangeState());
    }

    /// <summary>
    /// Background pass/fail state after 0.6 s, then the pass or fail panel 0.4 s later.
    /// </summary>
    IEnumerator StartShowBg()
    {
        yield return new WaitForSeconds(0.6f);
        levelBgPanel.ShowPassOrFail(curDungeonStar > 0);
        yield return new WaitForSeconds(0.4f);
        ShowPassOrFail();
    }
    /// <summary>
    /// Reached from the fail path of Init, the left button, and RewardForBoxAll. It hides the box
    /// panel and starts the background sequence.
    /// </summary>
    void SwtichToResultPanel()
    {
        m_RewardPanel.SetActive(false);
        m_bgPanel.SetActive(true);
        levelBgPanel.ShowBg();
        StartCoroutine(StartShowBg());
    }

    public void ShowPassOrFail()
    {
        if (curDungeonStar > 0)
        {
            m_ResultPanel.SetActive(true);
            m_FailPanel.SetActive(false);
            StartCoroutine(scoreAni());
        }
        else
        {
            m_ResultPanel.SetActive(false);
            m_FailPanel.SetActive(true);
            levelFailPanel.RefreshTaskData(EndGoldNum);
            StartCoroutine(ShowAfterTaskData());
            // The gift popup appears only when fail-gift config exists and the plot window is not
            // active. A copy of the config list is sorted rather than the list itself.
            if (ConfigGiftDefaultDataMgr.LevelFailDefaultGiftDatas.Count > 0 && !PlotWindow.Instance().IsActive())
            {
                List<GiftBagWindow.GiftDefaultData> newDatas = new List<GiftBagWindow.GiftDefaultData>();
                for (int i = 0; i < ConfigGiftDefaultDataMgr.LevelFailDefaultGiftDatas.Count; i++)
                {
                    newDatas.Add(ConfigGiftDefaultDataMgr.LevelFailDefaultGiftDatas[i]);
                }
                GiftBagWindow.GiftDefaultData defaultGiftData = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList<GiftBagWindow.GiftDefaultData>(newDatas));
                if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(defaultGiftData))
                {
                    SingletonWindow<GiftBagWindow>.Instance.Open(null);
                }
            }
        }
    }

    /// <summary>
    /// Hides the background buttons and the rank tip 0.4 s after the fail panel appears.
    /// </summary>
    private IEnumerator ShowAfterTaskData()
    {
        yield return new WaitForSeconds(0.4f);
        levelBgPanel.ShowBtn(false);
        rankTip.ShowPanel(false);
    }

    /// <summary>
    /// Each 0.01 s step shows StartScore + ceil(t / RunTime × EndScore). Example: StartScore 100,
    /// EndScore 10000 and t = 0.25 shows 5100.
    /// </summary>
    IEnumerator scoreAni()
    {
        while (StartTime <= RunTime)
        {
            int RunScore = StartScore + Mathf.CeilToInt(StartTime / RunTime * EndScore);
            levelPassPanel.RefreshScore(RunScore.ToString());
            AudioManager.PlayAudio(13);
            StartTime += 0.01f;
            yield return new WaitForSeconds(0.01f);
        }
        levelPassPanel.RefreshScore(EndScore.ToString());

        // Compares against PreMaxScore, which was read before this run was saved. The history
        // label shows the stored max.
        new_cord.SetActive(EndScore > PreMaxScore);
        history.SetActive(!new_cord.activeSelf);
        history.transform.Find("score").gameObject.GetComponent<UILabel>().text = GameData.GetMaxScore(MapWindow.curDungeonId) + "";

        levelPassPanel.RefreshGoldNum(EndGoldNum.ToString());
        levelPassPanel.RefreshGoldAdd(goldAdd);
        levelPassPanel.RefreshScoreAdd(scoreAdd);
        // Integer formula. For example, EndScore 4200 gives 4200 × 80 / 8400 = 40.
        levelPassPanel.RefreshExp((int)(EndScore * 80 / (EndScore + 4200)));

        // Reset so the next activation animates from zero again.
        StartTime = 0;
        AudioManager.StopSoundById(13);
        yield return new WaitForSeconds(RunTime);
        OpenBoxReward();
    }

    /// <summary>
    /// Runs after the box rewards: free reward first, then the pass panel's reward lists.
    /// </summary>
    public void ShowAfterFirstPassReward()
    {
        OpenFreeBoxReward();
        levelPassPanel.RefreshRewardLists();
    }

    /// <summary>
    /// Only the first free entry is reported to the plugin, but the whole list is displayed.
    /// Clearing it right away means a later call takes the else branch. Both branches then do the
    /// same guide-or-save step and the gift check, the first one only after the reward window
    /// closes.
    /// </summary>
    public void OpenFreeBoxReward()
    {
        Logger.Debug("显示第一个免费宝箱的奖励 OpenFreeBoxReward == " + freeDatas.Count);
        if (freeDatas.Count > 0)
        {
            PluginRequest.Instance.GetItem(freeDatas[0].id.ToString(), ConfigItemDataMgr.Get(freeDatas[0].id).name, freeDatas[0].num, "免费宝箱获得");
            SingletonWindow<RewardWindow>.Instance.OpenByType(6, freeDatas, ConfigMultilingualDataMgr.Get(22).value, string.Empty);
            freeDatas.Clear();
            SingletonWindow<RewardWindow>.Instance.AddCloseHandle(() =>
            {
                Logger.Debug(" 显示第一个免费宝箱的奖励后");
                if (GuideWindow.IsGuidingFirstDungeon())
                {
                    GuideWindow.DoGuide(Bundle);
                }
                else
                {
                    SaveDungeonStarInfo();
                    levelBgPanel.ShowBtn(true);
                    rankTip.ShowPanel(true);
                }
                // The constant is a semicolon-separated list of dungeon ids. The gift popup is
                // checked once for each matching entry, and int.Parse throws on any entry that is
                // not numeric.
                string levelPassString = ConfigConstantDataMgr.Get("levelpass_array").value;
                string[] levelPassArray = levelPassString.Split(';');
                if (levelPassArray != null && levelPassArray.Length > 0)
                {
                    for (int i = 0; i < levelPassArray.Length; i++)
                    {
                        if (ConfigGiftDefaultDataMgr.LevelPassDefaultGiftDatas.Count > 0 && MapWindow.curDungeonId == int.Parse(levelPassArray[i]) && !PlotWindow.Instance().IsActive())
                        {
                            List<GiftBagWindow.GiftDefaultData> newDatas = new List<GiftBagWindow.GiftDefaultData>();
                            for (int j = 0; j < ConfigGiftDefaultDataMgr.LevelPassDefaultGiftDatas.Count; j++)
                            {
                                newDatas.Add(ConfigGiftDefaultDataMgr.LevelPassDefaultGiftDatas[j]);
                            }
                            GiftBagWindow.GiftDefaultData defaultGiftData = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList<GiftBagWindow.GiftDefaultData>(newDatas));
                            if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(defaultGiftData))
                            {
                                SingletonWindow<GiftBagWindow>.Instance.Open(null);
                            }
                        }
                    }
                }
            });
        }
        else
        {
            if (GuideWindow.IsGuidingFirstDungeon())
            {
                GuideWindow.DoGuide(Bundle);
            }
            else
            {
                SaveDungeonStarInfo();
                levelBgPanel.ShowBtn(true);
                rankTip.ShowPanel(true);
            }
            string levelPassString = ConfigConstantDataMgr.Get("levelpass_array").value;
            string[] levelPassArray = levelPassString.Split(';');
            if (levelPassArray != null && levelPassArray.Length > 0)
            {
                for (int i = 0; i < levelPassArray.Length; i++)
                {
                    if (ConfigGiftDefaultDataMgr.LevelPassDefaultGiftDatas.Count > 0 && MapWindow.curDungeonId == int.Parse(levelPassArray[i]) && !PlotWindow.Instance().IsActive())
                    {
                        List<GiftBagWindow.GiftDefaultData> newDatas = new List<GiftBagWindow.GiftDefaultData>();
                        for (int j = 0; j < ConfigGiftDefaultDataMgr.LevelPassDefaultGiftDatas.Count; j++)
                        {
                            newDatas.Add(ConfigGiftDefaultDataMgr.LevelPassDefaultGiftDatas[j]);
                        }
                        GiftBagWindow.GiftDefaultData defaultGiftData = ConfigGiftDefaultDataMgr.GetData(ConfigGiftDefaultDataMgr.RandomSortList<GiftBagWindow.GiftDefaultData>(newDatas));
                        if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(defaultGiftData))
                        {
                            SingletonWindow<GiftBagWindow>.Instance.Open(null);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Merges rewards with the same id. Example: (5,2), (7,1), (5,3) becomes (5,5), (7,1).
    /// ShowAfterFirstPassReward follows, either when the window closes or at once when the list is
    /// empty.
    /// </summary>
    public void OpenBoxReward()
    {
        if (datas.Count > 0)
        {
            List<ItemData> newData = new List<ItemData>();

            for (int i = 0; i < datas.Count; i++)
            {
                ItemData itemData = FindItemData(newData, datas[i].id);
                if (itemData != null)
                {
                    itemData.num += datas[i].num;
                }
                else
                {
                    newData.Add(new ItemData(datas[i].id, datas[i].num));
                }
            }
            datas.Clear();
            SingletonWindow<RewardWindow>.Instance.OpenByType(6, newData, ConfigMultilingualDataMgr.Get(22).value, string.Empty);
            SingletonWindow<RewardWindow>.Instance.AddCloseHandle(() =>
            {
                Logger.Debug("next is ShowAfterFirstPassReward===========");
                ShowAfterFirstPassReward();
            });
        }
        else
        {
            Logger.Debug("next is ShowAfterFirstPassReward===========");
            ShowAfterFirstPassReward();
        }
    }

    /// <summary>
    /// Locks all boxes, shows the clicked box's icon, and after 1 s fills each unopened box in slot
    /// order with the next gift item. There must be at least as many gift items as unopened boxes.
    /// </summary>
    IEnumerator StartOpenBox()
    {
        ChangeBtnState(false);
        yield return new WaitForSeconds(0.05f);
        boxList[clickBoxIndex].ShowIcon();
        yield return new WaitForSeconds(1.0f);
        List<ConfigPurchaseData.GiftData> giftDatas = ConfigPurchaseDataMgr.Get(40060311).GetGiftItems();
        int index = 0;
        for (int i = 0; i < 6; i++)
        {
            if (boxList[i].IsOpen)
            {
                continue;
            }
            ItemData data = new ItemData();
            data.id = giftDatas[index].base_id;
            data.num = giftDatas[index].num;
            index++;
            boxList[i].ShowLastAllBox(data);
        }
        // A ClickTime of 1 makes UpdateClickPay show the buy-all button next to the left button.
        ClickTime = 1;
        ShowLeftSp(true);
        UpdateClickPay(1);
    }


    /// <summary>
    /// Shows the reward window with no item list, and opens the clicked box only after that window
    /// closes.
    /// </summary>
    public void RewardForPurchase(ConfigPurchaseData data)
    {
        SingletonWindow<RewardWindow>.Instance.Open(3, (pbRewardItemList)null, ConfigMultilingualDataMgr.Get(22).value, string.Empty);
        SingletonWindow<RewardWindow>.Instance.AddCloseHandle(() =>
        {
            boxList[clickBoxIndex].OpenTreasureBox();
        });

    }

    /// <summary>
    /// Uses the same slot-order fill as StartOpenBox but opens the boxes right away, then moves on
    /// to the result panel.
    /// </summary>
    public void RewardForBoxAll(ConfigPurchaseData data)
    {
        List<ConfigPurchaseData.GiftData> giftDatas = data.GetGiftItems();
        int index = 0;
        for (int i = 0; i < 6; i++)
        {
            if (boxList[i].IsOpen)
            {
                continue;
            }
            ItemData itemData = new ItemData();
            itemData.id = giftDatas[index].base_id;
            itemData.num = giftDatas[index].num;
            index++;
            boxList[i].OpenTreasureBox(itemData);
        }
        SwtichToResultPanel();
    }

    /// <summary>
    /// Stores the elapsed offset. Example: m_lastTime 10 with a pause at 25 stores 15; resuming at
    /// 40 sets m_lastTime to 25, so the 15 s gap is kept.
    /// </summary>
    public void onPause()
    {
        diff_Time = Time.realtimeSinceStartup - m_lastTime;
        m_lastTime = 0f;
    }

    public void onResume()
    {
        m_lastTime = Time.realtimeSinceStartup - diff_Time;
    }
    public void ChangeBtnState(bool state)
    {
        for (int i = 0; i < boxList.Count; i++)
        {
            boxList[i].ChangeClickState(state);
        }
    }

    public void ShowLeftSp(bool isShow)
    {
        btn_left.SetActive(isShow);
    }
    /// <summary>
    /// The price is divided by 100 for display, so 600 shows as 6. Pattern 2 dims the price to
    /// alpha 120/255 (about 0.47) in a smaller font. Patterns other than 0 to 2 leave both labels
    /// unchanged.
    /// </summary>
    public void UpdateClickPay(int _clickIndex)
    {
        int coupons = ConfigPurchaseDataMgr.Get(40060311).price / 100;
        if (ConfigGiftDefaultDataMgr.pattern == 0)
        {
            lb_allget_cost.text = string.Format("{0}元 购买", coupons);
            lb_reward_price.alpha = 1;
            lb_reward_price.fontSize = 38;
            lb_reward_price.text = string.Format("[FFFFFF]{0}元[-]", coupons);
        }
        else if (ConfigGiftDefaultDataMgr.pattern == 1)
        {
            lb_allget_cost.text = "立即购买";
            lb_reward_price.alpha = 1;
            lb_reward_price.fontSize = 38;
            lb_reward_price.text = string.Format("[FFFFFF]{0}元[-]", coupons);
        }
        else if (ConfigGiftDefaultDataMgr.pattern == 2)
        {
            lb_allget_cost.text = "领取";
            lb_reward_price.alpha = 120 / 255f;
            lb_reward_price.fontSize = 28;
            lb_reward_price.text = string.Format("[244E95]{0}元[-]", coupons);
        }
        // When the button is shown, pattern 0 hides the separate price label, since the button
        // text already includes the price.
        if (_clickIndex == 3 || _clickIndex == 0)
        {
            btn_allget.gameObject.SetActive(false);
        }
        else
        {
            btn_allget.gameObject.SetActive(true);
            lb_reward_price.gameObject.SetActive(!(ConfigGiftDefaultDataMgr.pattern == 0));
        }
    }
    /// <summary>
    /// Starts the open sequence and hides the first-time hint.
    /// </summary>
    public void OnClickBox()
    {
        StartCoroutine(StartOpenBox());
        lb_firsttips.gameObject.SetActive(false);
    }

    public void AddFreeBoxReward(int baseId, int num)
    {
        ItemData itemData = new ItemData();
        itemData.id = baseId;
        itemData.num = num;
        freeDatas.Add(itemData);
    }
    public void AddBoxReward(int baseId, int num)
    {
        ItemData itemData = new ItemData();
        itemData.id = baseId;
        itemData.num = num;
        datas.Add(itemData);
    }

    /// <summary>
    /// Returns null when no entry has the id. OpenBoxReward relies on this to add a new entry.
    /// </summary>
    public ItemData FindItemData(List<ItemData> dataList, int id)
    {
        return dataList.Find((ItemData d) => { return d.id == id; });
    }

    public void RefreshLastHighScore(int score)
    {
        levelPassPanel.RefreshLastHighScore(score);
    }

    public void RefreshFirstPassReward()
    {
        levelPassPanel.RefreshFirstPassReward();
    }

    /// <summary>
    /// Loads and instantiates the effect only once, then reuses it. Passing false does nothing.
    /// </summary>
    public void PlayEffect(bool isShow)
    {
        if (isShow)
        {
            if (effect == null)
            {
                Singleton<AssetMgr>.Instance.LoadEffect("ui_guankajiesuancg_effect01",
                    (prefab) =>
                    {
                        if (SingletonWindow<LevelResultWindow>.Instance != null)
                        {
                            effect = Utils.Instantiate(prefab, SingletonWindow<LevelResultWindow>.Instance.m_wnd.transform, false);
                            effect.SetActive(true);
                        }
                    }, false);
            }
            else
            {
                effect.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Refreshes the strengthen label only when showing the panel.
    /// </summary>
    public void ShowTopPanel(bool isShow)
    {
        top_Panel.SetActive(isShow);
        if (isShow)
        {
            levelBgPanel.RefreshStrongLabel();
        }
    }

    public void DelayClickLevelUpMax()
    {
        StartCoroutine(ClickLevelUpMax());
    }

    /// <summary>
    /// After 1.6 s, buys the current purchase data only if the message box is still open.
    /// </summary>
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
    /// Sets each strengthen prop to its config maximum level, then refreshes the stars and plays
    /// the success effect.
    /// </summary>
    public void RefreshStrengthenMax()
    {
        Logger.Debug("RefreshStrengthenMax");
        int len = ConfigStrengthenDataMgr.GetStrengthenDataCount();
        for (int i = 0; i < len; ++i)
        {
            GameData.SetPropStrengthenData(ConfigStrengthenDataMgr.StrengthenPropIdList[i], ConfigStrengthenDataMgr.GetMaxStrengthenLv(ConfigStrengthenDataMgr.StrengthenPropIdList[i]));
        }

        levelBgPanel.RefreshStarNum();
        PlayStrengthenSucEffect();
    }

    /// <summary>
    /// Loads the effect on first use and reuses it afterwards. ShowEffect hides it 2 s later if it
    /// exists by then.
    /// </summary>
    public void PlayStrengthenSucEffect()
    {
        if (strengthenEffect == null)
        {
            Singleton<AssetMgr>.Instance.LoadEffect("ui_qianghuacg_effect001",
                (prefab) =>
                {
                    if (SingletonWindow<StrengthenWindow>.Instance != null)
                    {
                        strengthenEffect = Utils.Instantiate(prefab, SingletonWindow<LevelResultWindow>.Instance.m_wnd.transform, false);
                        strengthenEffect.SetActive(true);
                    }
                }, false);
        }
        else
        {
            strengthenEffect.SetActive(true);
        }

        StartCoroutine(ShowEffect());
    }

    IEnumerator ShowEffect()
    {
        yield return new WaitForSeconds(2f);

        if (strengthenEffect != null)
        {
            strengthenEffect.SetActive(false);
        }
    }

    // 查看视频获得双倍金币
    public void RewardDoubleGold()
    {
        // Grants EndGoldNum a second time as item 2, then hides the button so the bonus is only
        // offered once on this screen.
        GameData.globalData.RefleshAdForDoubleGold(IKupaoMode.Types.Task);
        var list = new List<ItemData>();
        list.Add(new ItemData(2, EndGoldNum));
        GameData.AddItem(2, EndGoldNum);
        SingletonWindow<RewardWindow>.Instance.Open(list, ConfigMultilingualDataMgr.Get(17).value);
        btn_restart.SetActive(false);
    }

    public void RewardDoubleGoldFail()
    {
        // After a failed ad, the button is shown again only if another double-gold ad is allowed
        // for task mode.
        btn_restart.SetActive(GameData.globalData.CanAdForDoubleGold(IKupaoMode.Types.Task));
    }

    public IEnumerator DoMovePlayer(GameObject go, Vector3 start, Vector3 end, float time, string name, int score, int rank)
    {
        // After the delay, places the row at its start position with the given name, score and
        // rank.
        yield return new WaitForSeconds(time);

        go.SetActive(true);
        RankTip.SetSubItem(go, name, score, start, true);
        RankTip.SetSubRank(go, rank);

        // Stops the row's own animation and forces full alpha so the move is visible.
        go.GetComponent<Animation>().Stop();
        go.GetComponent<UIPanel>().alpha = 1.0f;

        go.SetActive(true);

        // Tweens the row to its end position over 1 s while shrinking it from 1.2 to normal scale.
        go.transform.DOLocalMove(end, 1f, false);
        go.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        go.transform.DOScale(Vector3.one, 1f);
    }
}
