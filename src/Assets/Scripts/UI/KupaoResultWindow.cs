/*
 * Runs the results screen shown after an endless-mode run. When the window becomes active,
 * OnActive reports the run's statistics and calls Init. Init works out the final score and gold
 * from the skill and buff bonuses, credits the gold and updates the stored high score.
 * SwtichToResultPanel then shows the background, and after 0.8 s StartShowBg starts scoreAni,
 * which reveals each value through KupaoResultPassPanel and finishes with ShowBottomBtn (buttons,
 * share bar, gift offer). The share buttons show an overlay, capture the screen at the end of the
 * frame and pass it to a platform share call. Both helper panels are built in OnStart and call
 * back into the window through its singleton Instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Singleton window on the Panel2 layer. Its animation coroutines read EndScore, EndGoldNum,
/// StartScore, scoreAdd and goldAdd, so Init must fill them before SwtichToResultPanel starts them.
/// </summary>
public class KupaoResultWindow : SingletonWindow<KupaoResultWindow>
{
    public KupaoResultWindow()
        : base(WindowDef.LayerType.Panel2)
    {

    }
    private GameObject m_ResultPanel;
    private GameObject m_RewardPanel;
    private GameObject m_bgPanel;
    private GameObject m_bg;
    private GameObject m_DetailPanel;
    private UILabel lb_reward_price;
    private GameObject[] m_ItemPrefab;
    private GameObject m_ItemList;
    private UISlider sp_count;
    private UISprite spr_cd;
    private UILabel lab_count;
    private GameObject btn_left;
    private UILabel lb_tips;
    private GameObject lb_firsttips;
    private UILabel lb_allget_cost;
    private GameObject btn_allget;
    private GameObject btn_doublegold;
    private GameObject libaogugu_effect;
    private GameObject goumai_shouzhi_effect;

    private GameObject bg;
    private GameObject share;
    private UILabel share_tips;

    private GameObject lb_share;

    private bool isShowShare = false;

    /// <summary>
    /// Length, in seconds of accumulated StartTime, of the score count-up in scoreAni.
    /// </summary>
    private float RunTime = 0.5f;

    private const float startX = -150f;
    private const float intervalX = 150f;
    private const float startY = 60f;
    private const float intervalY = -170f;

    private int curTipId = 0;

    //开宝箱时间
    public float clickEndTime = 11f;
    private const float TimeMax = 9.9f;//打开宝箱时间为剩余combo的9.9s
    private float m_lastTime;
    private float m_advanceTime;
    private float m_tick;//开宝箱计时器
    private int m_tick_2;
    
    //钻石开宝箱锁
    private float diff_Time = 0;
    private bool _clickState = false; 
    private int clickTime = 0;
    public int ClickTime
    {
        get { return clickTime; }
        set { clickTime = value; }
    }

    //成绩
    private int StartScore;
    private int EndScore;
    private int EndGoldNum;

    //称号，技能带来的额外变化
    private float scoreAdd = 0;
    private float goldAdd = 0;

    /// <summary>
    /// Count-up progress. scoreAni adds 0.01 per step until it passes RunTime.
    /// </summary>
    private float StartTime;

    private List<ItemData> datas = new List<ItemData>();

    private GameObject sp_tanhao;


    /// <summary>
    /// PlatformId 6 loads the "KupaoResultWindow" bundle; every other platform id loads the "_IOS"
    /// variant.
    /// </summary>
    public override string Bundle
    {
        get
        {
            if (GameDef.PlatformId == 6)
            {
                return "KupaoResultWindow";
            }
            else
            {
                return "KupaoResultWindow_IOS";
            }
        }
    }

    /// <summary>
    /// Static flags that other code can read after this window closes. Init clears them and
    /// _OnClickBack sets HasReturnToMain.
    /// </summary>
    public static bool ReturnToMain = false;

    public static bool HasReturnToMain = true;
    public static bool HasReturnToMainShop = false;

    /// <summary>
    /// Set by KupaoResultBgPanel.ShowBtn on every call, including the call made from its
    /// constructor during OnStart.
    /// </summary>
    public bool HasShowBgPanel = false;

    public int clickBoxIndex;

    private KupaoResultBgPanel kupaoBgPanel;
    private KupaoResultPassPanel kupaoPassPanel;
    private CounsellorPanel counsellorPanel;
    private RankPanel m_rankPanel;
    private DetailPanel detailPanel;

    public override void Open()
    {
        base.Open();
    }

    /// <summary>
    /// Caches child objects by path and builds the helper panels. KupaoResultBgPanel's constructor
    /// hides its buttons straight away, so they stay hidden until scoreAni calls ShowBottomBtn.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();

        m_bgPanel = Find("AnchorTop/Background");
        m_ResultPanel = Find("AnchorTop/Background/SCV_Items/ResultPanel");
        m_RewardPanel = Find("AnchorCenter");

        lb_reward_price = Find<UILabel>("AnchorCenter/RewardPanel/lb_price");
        lb_tips = Find<UILabel>("AnchorCenter/RewardPanel/lb_tips");
        lb_firsttips = Find("AnchorCenter/RewardPanel/lb_firsttips");

        // Six reward slots, found at ItemList/box_item_1 through box_item_6.
        m_ItemPrefab = new GameObject[6];

        for (int i = 0; i < 6; i++)
        {
            m_ItemPrefab[i] = Find(string.Format("AnchorCenter/RewardPanel/ItemList/box_item_{0}", i + 1));

        }

        m_ItemList = Find("AnchorCenter/RewardPanel/ItemList");
        sp_count = Find<UISlider>("AnchorCenter/RewardPanel/ProgressBar");
        spr_cd = Find<UISprite>("AnchorCenter/RewardPanel/ProgressBar/spr_cd");

        lab_count = this.Find<UILabel>("AnchorCenter/RewardPanel/sp_count/lab_count");
        
        btn_left = Find("AnchorCenter/RewardPanel/Panel/btn_left");

        lb_allget_cost = Find<UILabel>("AnchorCenter/RewardPanel/btn_allget/Label");
        libaogugu_effect = Find("AnchorCenter/RewardPanel/btn_allget/ui_libaogugu_effect01");
        goumai_shouzhi_effect = Find("AnchorCenter/RewardPanel/btn_allget/ui_goumaishouzhi_effect01");

        m_DetailPanel = Find("AnchorTop/Background/SCV_Items/DetailPanel");

        sp_tanhao = Find("AnchorTop/Background/SCV_Items/BTN_Restart/tanhao");
        // Each helper panel wraps one subtree and looks up its own children from that root.
        kupaoBgPanel = new KupaoResultBgPanel(m_bgPanel);
        kupaoPassPanel = new KupaoResultPassPanel(m_ResultPanel);
        detailPanel = new DetailPanel(m_DetailPanel);
        counsellorPanel = new CounsellorPanel(Find("AnchorTop/Background/SCV_Items/CounsellorShow"));
        m_rankPanel = new RankPanel(Find("AnchorTop/Background/SCV_Items/RankPanel"));

        btn_allget = Find("AnchorCenter/RewardPanel/btn_allget");
        btn_doublegold = Find("AnchorTop/Background/SCV_Items/BTN_DoubleGold");

        bg = Find("AnchorTop/Panel");
        share = Find("share");
        share_tips = Find<UILabel>("share/AnchorBR/lb_tips");

        lb_share = Find("AnchorTop/Panel/lb_share");
        // Click handlers are bound once here. OnActive can run many times, so re-binding there is
        // not needed.
        Register(btn_left).onClick = _OnClickLeftBoxPanel;
        Register(btn_allget).onClick = _OnClickAllGet;

        Register("AnchorTop/Background/SCV_Items/BTN_Restart").onClick = _OnClickStartAgain;
        Register("AnchorTop/Background/SCV_Items/BTN_Back").onClick = _OnClickBack;
        Register("AnchorTop/Background/SCV_Items/BTN_DoubleGold").onClick = _OnClickDoubleGold;

        Register(Find("AnchorTop/Panel/btn_shareQQ")).onClick = OnClickShareQQ;
        Register(Find("AnchorTop/Panel/btn_shareWX")).onClick = OnClickShareWX;
        Register(Find("AnchorTop/Panel/btn_shareQzone")).onClick = OnClickShareQzone;
        Register(Find("AnchorTop/Panel/btn_friend")).onClick = OnClickShareWXFriend;


    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
    }


    /// <summary>
    /// Only activation does work; deactivation just goes through the base class.
    /// </summary>
    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        if (active == true)
        {
            // The finish-count task is only recorded when the current mode's type is Infinite, and
            // the same check guards the score task in Init.
            if (Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().type == KupaoModeInfinite.Types.Infinite)
            {
                GameData.TaskFinishInfiniteTimes();
            }

            GameData.TaskTotalRefleshCoins(Singleton<KupaoData>.Instance.GetTotalCoins());
            GameData.TaskPickUpItem(Singleton<KupaoData>.Instance.itemDatas);
            GameData.TaskAddRoll(Singleton<KupaoData>.Instance.numRolls);
            GameData.TaskAddJump(Singleton<KupaoData>.Instance.numJumps);
            GameData.TaskCombo(Singleton<KupaoData>.Instance.maxCombo);
            GameData.TaskSingleChangeBody(Singleton<KupaoData>.Instance.numBlueChangeBody + Singleton<KupaoData>.Instance.numGreenChangeBody + Singleton<KupaoData>.Instance.numRedChangeBody);
            GameData.TaskTotalKillMonster(Singleton<KupaoData>.Instance.numKillMonsters);
            GameData.TaskTotalSkillTimes(Singleton<KupaoData>.Instance.numSkillTimes);
            GameData.TaskTotalChangeXHero(Singleton<KupaoData>.Instance.playerChangeBodyDatas);
            GameData.TaskTotalChangeXHeroKillMonster(Singleton<KupaoData>.Instance.playerChangeBodyKillMonsterDatas);

            // Resets the time scale to 1 because WaitForSeconds in the coroutines below is scaled
            // time; a scale of 0 would stall the result animation.
            Time.timeScale = 1.0f;
            GameData.globalData.bless_infinite = 0;

            PluginRequest.Instance.OnEvent("无尽模式结算");
            // Init runs after the task reports and the time-scale reset, so every activation
            // recomputes and re-credits the rewards for the current KupaoData.
            Init();
        }
    }

    #region init 初始化信息

    /// <summary>
    /// Computes the final results and starts the screen sequence. It also changes persistent state:
    /// gold and the stored high score.
    /// </summary>
    public void Init()
    {
        float skillScore = 0;
        scoreAdd = 0;
        goldAdd = 0;
        // Skill 2 at the king's current level gives the score bonus and skill 1 gives the gold
        // bonus. Both are percentages, and a missing config entry leaves that bonus at 0.
        ConfigKingSkillData config = ConfigKingSkillDataMgr.Get(2, GameData.kingData.king_skill2_lv);          //技能按本身等级计算
        if (config != null)
        {
            scoreAdd = config.score;
            skillScore = config.score;
        }
        config = ConfigKingSkillDataMgr.Get(1, GameData.kingData.king_skill1_lv);
        if (config != null)
        {
            goldAdd = config.gold;
        }

        //buff加成
        goldAdd += Singleton<KupaoData>.Instance.buffParms.extraCoinsAdd * 100f;
        // Buff parameters are fractions, so they are multiplied by 100 to join the skill
        // percentages: a buff of 0.1 adds 10.
        goldAdd += Singleton<KupaoData>.Instance.buffParms.settlementCoinAdd * 100f;

        scoreAdd += Singleton<KupaoData>.Instance.buffParms.extraScoreAdd * 100f;
        scoreAdd += Singleton<KupaoData>.Instance.buffParms.settlementScoreAdd * 100f;
        Logger.Debug(string.Format("scoreAdd = {0} goldAdd = {1}", scoreAdd, goldAdd));

        //最终分数和最终金币数就要在这里计算好了
        EndScore = (int)(Singleton<KupaoData>.Instance.GetTotalScore() * (100f + scoreAdd) / 100f);
        // Example: total score 10000 with scoreAdd 20 gives EndScore 12000. GetEndGold(12000) =
        // 141; adding 50 collected coins gives 191, and with goldAdd 10 that is 210.1, truncated
        // to EndGoldNum 210.
        EndGoldNum = (int)((GetEndGold(EndScore) + Singleton<KupaoData>.Instance.GetTotalCoins()) * (100f + goldAdd) / 100f);
        Logger.Debug(string.Format("EndGoldNum = {0} EndScore = {1}", EndGoldNum, EndScore));

        // The count-up starts at GetNum of the unboosted score, e.g. 1000 for 12345.
        StartScore = GetNum(Singleton<KupaoData>.Instance.GetTotalScore());

        // The gold is credited here, before any animation plays, and reported with item id "2".
        GameData.gold += EndGoldNum;
        PluginRequest.Instance.GetItem("2", "金币", EndGoldNum, "无尽中获得");

        List<ConfigTreasureboxData> datas = ConfigTreasureboxDataMgr.GetFinalBoxList(EndScore);

        // Hides the result, background and detail panels and briefly shows the reward panel.
        // SwtichToResultPanel then swaps in the background panel and hides the reward panel again.
        m_ResultPanel.SetActive(false);
        m_RewardPanel.SetActive(true);
        m_bgPanel.SetActive(false);
        m_DetailPanel.SetActive(false);

        ShowCountSp(false);
        ShowRewardPriceSp(false);

        ReturnToMain = false;

        HasReturnToMain = false;
        HasReturnToMainShop = false;

        // Starts the background, then the delayed result panel and the score animation.
        SwtichToResultPanel();

        //结算界面数据更新
        bg.SetActive(false);
        share.SetActive(false);

        //---------------------任务统计
        if (Module<KupaoModeMgr>.Instance.To<KupaoModeInfinite>().type == KupaoModeInfinite.Types.Infinite)
        {
            GameData.TaskRefleshInfiniteScore(EndScore);
        }

        // Runs after the score is final. A tie also counts as a record and turns on the share bar
        // later in ShowBottomBtn. After this, the stored high score is never below EndScore.
        if (GameData.resultData.LastKuapoHighScore <= EndScore)
        {
            GameData.resultData.LastKuapoHighScore = EndScore;
            isShowShare = true;
        }
    }

    #endregion


    #region 分享相关
    //QQ分享
    IEnumerator QQUploadPNG()
    {
        // Waiting for the end of the frame lets ReadPixels capture the fully rendered screen. That
        // screen has the share overlay shown and the share bar and buttons hidden, as set by the
        // click handler.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        // A full-screen RGB texture without mipmaps, read from the bottom-left corner.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        // The texture is destroyed once encoded; only the PNG bytes are kept.
        Destroy(tex);

        // Every share writes to the same file name, overwriting the previous screenshot.
        string filename = Application.persistentDataPath + "/Screenshot.png";
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("截屏了一张照片: {0}", filename));
        // Restores the normal layout after capture, so the overlay appears only in the image.
        share.SetActive(false);
        bg.SetActive(true);
        kupaoBgPanel.ShowBtn(true, false);
        // Passes three localized texts to the QQ share call; the middle one is the tip chosen at
        // random in the click handler.
        PluginRequest.Instance.OnQQShare(ConfigMultilingualDataMgr.Get(107).value, ConfigMultilingualDataMgr.Get(curTipId).value, ConfigMultilingualDataMgr.Get(106).value);
    }

    //微信分享
    IEnumerator WXUploadPNG()
    {
        // Same capture and restore steps as QQUploadPNG, then calls the WeChat share.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);

        string filename = Application.persistentDataPath + "/Screenshot.png";
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("截屏了一张照片: {0}", filename));
        share.SetActive(false);
        bg.SetActive(true);
        kupaoBgPanel.ShowBtn(true, false);
        PluginRequest.Instance.OnWechatShare(ConfigMultilingualDataMgr.Get(107).value, ConfigMultilingualDataMgr.Get(curTipId).value, ConfigMultilingualDataMgr.Get(106).value);
    }

    //QQ空间分享
    IEnumerator QzoneUploadPNG()
    {
        // Same capture and restore steps as QQUploadPNG, then calls the Qzone share.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);

        string filename = Application.persistentDataPath + "/Screenshot.png";
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("截屏了一张照片: {0}", filename));
        share.SetActive(false);
        bg.SetActive(true);
        kupaoBgPanel.ShowBtn(true, false);
        PluginRequest.Instance.OnQQzoneShare(ConfigMultilingualDataMgr.Get(107).value, ConfigMultilingualDataMgr.Get(curTipId).value, ConfigMultilingualDataMgr.Get(106).value);
    }


    IEnumerator WXMomentUploadPNG()
    {
        // Same capture and restore steps as QQUploadPNG, then calls the WeChat moments share;
        // OnClickShareWXFriend starts it.
        yield return new WaitForEndOfFrame();

        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);

        string filename = Application.persistentDataPath + "/Screenshot.png";
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("截屏了一张照片: {0}", filename));
        share.SetActive(false);
        bg.SetActive(true);
        kupaoBgPanel.ShowBtn(true, false);
        PluginRequest.Instance.OnWechatMoments(ConfigMultilingualDataMgr.Get(107).value, ConfigMultilingualDataMgr.Get(curTipId).value, ConfigMultilingualDataMgr.Get(106).value);
    }

    #endregion

    #region 分享奖励
    /// <summary>
    /// Grants the share reward only while CanOtherShareReward allows it. RefleshOtherShareReward
    /// runs either way, and lb_share then reflects the updated allowance.
    /// </summary>
    public void RewardForShareSuc()
    {
        if (GameData.globalData.CanOtherShareReward())
        {
            List<ItemData> datas = new List<ItemData>();
            // The "share_reward" constant holds the item id at index 0 and the count at index 1.
            ConfigItemData configItem = ConfigItemDataMgr.Get(ConfigConstantDataMgr.GetInts("share_reward")[0]);
            datas.Add(new ItemData(configItem.id, ConfigConstantDataMgr.GetInts("share_reward")[1]));
            GameData.AddItem(configItem.id, ConfigConstantDataMgr.GetInts("share_reward")[1]);
            SingletonWindow<RewardWindow>.Instance.Open(datas, ConfigMultilingualDataMgr.Get(17).value);
            //-------------分享奖励统计
            PluginRequest.Instance.GetItem(configItem.id.ToString(), configItem.name, ConfigConstantDataMgr.GetInts("share_reward")[1], "分享奖励");
        }

        // Called even when no reward was given, so the share-reward state is refreshed on every
        // call.
        GameData.globalData.RefleshOtherShareReward();
        lb_share.SetActive(GameData.globalData.CanOtherShareReward());
    }
    #endregion

    #region 结算界面从10w到实际分数的数分动画
    /// <summary>
    /// Counts the score up, then reveals the breakdown labels one by one with 0.15 s pauses, and
    /// ends by showing the bottom buttons.
    /// </summary>
    IEnumerator scoreAni()
    {
        // About fifty steps of 0.01 each. Each step waits at least one frame, so the real duration
        // depends on frame rate.
        while (StartTime <= RunTime)
        {
            // Ceiling keeps the displayed value rising even for small fractions of EndScore.
            int RunScore = StartScore + Mathf.CeilToInt(StartTime / RunTime * EndScore);
            kupaoPassPanel.RefreshScore(RunScore.ToString());
            StartTime += 0.01f;
            yield return new WaitForSeconds(0.01f);
        }
        // The exact final score is written after the loop so the label ends on EndScore whatever
        // the last step showed.
        kupaoPassPanel.RefreshScore(EndScore.ToString());
        // Because Init has already raised the stored high score to at least EndScore, the
        // best-score badge appears only when this run tied or set the record.
        kupaoPassPanel.RefreshLastHighScore(EndScore);
        yield return new WaitForSeconds(0.15f);

        //称号加成字段
        kupaoPassPanel.RefreshScoreAdd((int)scoreAdd);
        yield return new WaitForSeconds(0.15f);

        //分解成两个字段后无误差
        kupaoPassPanel.RefreshBaseScore(EndScore - (int)(GetMonsterScore() * (100f + scoreAdd) / 100f));
        yield return new WaitForSeconds(0.15f);
        // The monster part is boosted by the same percentage as the total. Example: EndScore
        // 12000, monster score 500 and scoreAdd 20 give monster 600 and base 11400.
        kupaoPassPanel.RefreshMonsterScore((int)(GetMonsterScore() * (100f + scoreAdd) / 100f));
        yield return new WaitForSeconds(0.15f);

        // The gold shown is the already-boosted EndGoldNum; the percentage label follows.
        kupaoPassPanel.RefreshGoldNum(EndGoldNum.ToString());
        yield return new WaitForSeconds(0.15f);

        //称号加成字段
        kupaoPassPanel.RefreshGoldAdd((int)goldAdd);
        yield return new WaitForSeconds(0.15f);

        //本局经验值
        kupaoPassPanel.RefreshExp(EndScore * 80 / (EndScore + 4200));
        // The experience shown above is EndScore * 80 / (EndScore + 4200) in integer math: 4200
        // gives 40, and larger scores approach but never reach 80.
        yield return new WaitForSeconds(0.5f);

        // The buttons appear only after the whole animation, so restart and back are not available
        // while it runs.
        ShowBottomBtn();
        // As with the best-score badge, the stored high score was updated in Init, so this check
        // holds only on a tied or new record.
        if (EndScore >= GameData.resultData.LastKuapoHighScore) //>=是为了保证两个零分的时候可以出来感叹号
        {
            sp_tanhao.SetActive(true);
        }
        else
        {
            sp_tanhao.SetActive(false);
        }
    }

    /// <summary>
    /// Sums the score of beaten-back monsters whose id is one of the three listed; all other
    /// entries are ignored and an empty list gives 0.
    /// </summary>
    public int GetMonsterScore()
    {
        int ret = 0;
        List<BeatBackMonsterData> deadList = Singleton<KupaoData>.Instance.beatbackMonsterDatas;
        for (int i = 0; i < deadList.Count; i++)
        {
            if (deadList[i].id == 23052 ||
                deadList[i].id == 23054 ||
                deadList[i].id == 23055) 
            {
                ret += deadList[i].score;
            }
        }

        return ret;
    }

    #endregion

    /// <summary>
    /// Gold from score grows toward 200 without reaching it: 0 gives 0, 5000 gives 100, 15000 gives
    /// 150.
    /// </summary>
    public int GetEndGold(float score)
    {
        //随分数增长上限200
        return (int)(200 * score / (score + 5000f));
    }

    /// <summary>
    /// Returns ten to the power of (digit count minus 2): 12345 gives 1000, 42 gives 1, and any
    /// single-digit value, including 0, gives 0.
    /// </summary>
    private int GetNum(int num)
    {
        int ret = 1;
        while (num / 10 != 0)
        {
            num /= 10;
            ret *= 10;
        }
        return ret / 10;
    }

    #region 切换到结算界面

    /// <summary>
    /// Plays the result sound, switches from the reward panel to the background panel, then hands
    /// off to the delayed coroutine.
    /// </summary>
    private void SwtichToResultPanel()
    {
        AudioManager.PlayAudio(11);
        m_bgPanel.SetActive(true);
        m_RewardPanel.SetActive(false);

        kupaoBgPanel.ShowBg();

        // StartShowBg runs on this window's coroutine host, so closing or deactivating the window
        // can stop the sequence partway.
        StartCoroutine(StartShowBg());

    }

    /// <summary>
    /// The 0.8 s wait lets the background appear before the result panel and ranking.
    /// </summary>
    IEnumerator StartShowBg()
    {
        yield return new WaitForSeconds(0.8f);
        m_ResultPanel.SetActive(true);

        m_rankPanel.ShowBg();

        // scoreAni is chained from here, so the count-up starts 0.8 s after SwtichToResultPanel.
        StartCoroutine(scoreAni());
    }
    #endregion

    #region 显示隐藏统一方法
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
    /// Shows restart/back (double gold if the ad is allowed) and the counsellor panel, then
    /// optionally the share bar and a gift offer.
    /// </summary>
    public void ShowBottomBtn()
    {
        kupaoBgPanel.ShowBtn(true, true);

        counsellorPanel.ShowCounsellorPanel(true);

        // isShowShare is only set by Init on a tied or new record.
        if (isShowShare == true)
        {
            // The share bar is shown only when GameDef.IsIosOrTiny is true, even on a record.
            bg.SetActive(GameDef.IsIosOrTiny);
            lb_share.SetActive(GameData.globalData.CanOtherShareReward());
        }

        // The configured default gifts are copied into a new list, GetData picks one from it, and
        // the gift window opens only if CheckOpen accepts that choice.
        if (ConfigGiftDefaultDataMgr.ResultWindowDefaultGiftDatas.Count > 0)
        {
            List<GiftBagWindow.GiftDefaultData> datas = new List<GiftBagWindow.GiftDefaultData>();

            for (int i = 0; i < ConfigGiftDefaultDataMgr.ResultWindowDefaultGiftDatas.Count; i++)
            {
                datas.Add(ConfigGiftDefaultDataMgr.ResultWindowDefaultGiftDatas[i]);
            }
            GiftBagWindow.GiftDefaultData data = ConfigGiftDefaultDataMgr.GetData(datas);
            if (SingletonWindow<GiftBagWindow>.Instance.CheckOpen(data))
            {
                SingletonWindow<GiftBagWindow>.Instance.Open(null);
            }
        }
    }
    #endregion
    /// <summary>
    /// Returns the first item with a matching id, or null when none matches.
    /// </summary>
    public ItemData FindItemData(List<ItemData> dataList, int id)
    {
        return dataList.Find(d => d.id == id);
    }

    #region 详情界面
    /// <summary>
    /// The detail panel is refreshed only when it is shown, so hiding it does not touch its data.
    /// </summary>
    public void ShowDetailPanel(bool isShow)
    {
        m_DetailPanel.SetActive(isShow);

        if (isShow)
        {
            detailPanel.Refresh();
        }

    }
    #endregion

    //双倍奖励游戏币
    public void RewardDoubleGold()
    {
        // Records use of the double-gold ad for the Infinite mode before granting, so
        // CanAdForDoubleGold can refuse it next time.
        GameData.globalData.RefleshAdForDoubleGold(IKupaoMode.Types.Infinite);

        List<ItemData> datas = new List<ItemData>();
        // Grants EndGoldNum again as item 2, the id reported for gold in Init, which doubles the
        // run's gold.
        datas.Add(new ItemData(2, EndGoldNum));
        GameData.AddItem(2, EndGoldNum);
        SingletonWindow<RewardWindow>.Instance.Open(datas, ConfigMultilingualDataMgr.Get(17).value);
        // The button is hidden so the bonus can't be claimed twice from this screen.
        btn_doublegold.SetActive(false);
    }

    /// <summary>
    /// When the ad fails, the button is shown again only if another attempt is still allowed.
    /// </summary>
    public void RewardDoubleGoldFail()
    {
        btn_doublegold.SetActive(GameData.globalData.CanAdForDoubleGold(IKupaoMode.Types.Infinite));
    }

    #region 按钮
    /// <summary>
    /// Resets m_lastTime and replays the result-screen sequence from the reward panel.
    /// </summary>
    public void _OnClickLeftBoxPanel(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        m_lastTime = 0f;
        this.SwtichToResultPanel();
    }

    /// <summary>
    /// Stores purchase config 40060314 and the TreasureBoxAll action on shared singletons before
    /// calling Purchase.
    /// </summary>
    public void _OnClickAllGet(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        ConfigPurchaseData config = ConfigPurchaseDataMgr.Get(40060314);
        ConfigPurchaseDataMgr.CurPurchaseData = config;
        PluginResponse.Instance.purchaseAction = PluginResponse.PurchaseAction.Action_TreasureBoxAll;
        PluginRequest.Instance.Purchase(config, string.Empty);
    }


    /// <summary>
    /// Bound to BTN_Restart. It submits the score or requests the ranking rather than starting a
    /// run.
    /// </summary>
    public void _OnClickStartAgain(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Logger.Debug("_OnClickRank");
        // After Init this holds only when EndScore equals the stored record; the record is then
        // timestamped with the clock's seconds and sent.
        if (GameData.resultData.LastKuapoHighScore <= EndScore)
        {
            GameData.resultData.LastKuapoHighScore = EndScore;
            GameData.resultData.KuapoHighScoreTimestamp = (int)Singleton<Clock>.Instance.seconds;
            SendAgent.SendScoreReq(EndScore);
        }
        else
        {
            // Otherwise the stored record is resent when BiggerThanLastHighScore accepts it
            // against a non-empty rank list; if not, only the ranking is fetched.
            if (GameData.GetRankDatas().Count > 0 && GameData.BiggerThanLastHighScore(GameData.resultData.LastKuapoHighScore, GameData.GetRankDatas()))
            {
                SendAgent.SendScoreReq(GameData.resultData.LastKuapoHighScore);
            }
            else
            {
                SendAgent.SendGetRankReq();
            }
        }
        // The exclamation mark is cleared when there is no rank data and DiffDay of the
        // rank-reward timestamp is 0 or less.
        if(GameData.GetRankDatas().Count == 0 && GameMgr.DiffDay(GameData.resultData.RankRewardTimestamp)<=0)
        {
            sp_tanhao.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Closes the window and resets both this window's and LevelResultWindow's return flags before
    /// changing to the main game state.
    /// </summary>
    public void _OnClickBack(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close();

        ReturnToMain = false;

        HasReturnToMain = true;
        HasReturnToMainShop = false;

        LevelResultWindow.ReturnToMap = false;
        LevelResultWindow.HasReturnToMap = false;
        LevelResultWindow.HasReturnToMain = false;

        // The state change comes last, after every flag is set.
        Singleton<GameStateMgr>.Instance.ChangeState("GameState_Main");
    }

    /// <summary>
    /// The ad reward type must be set before the ad is shown; the outcome comes back through
    /// RewardDoubleGold or RewardDoubleGoldFail.
    /// </summary>
    public void _OnClickDoubleGold(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        PluginResponse.Instance.curAdRewardType = PluginResponse.AdRewardType.Type_DoubleGold;
        PluginRequest.Instance.OnShowReward();
    }

    /// <summary>
    /// The four share handlers differ only in the coroutine they start.
    /// </summary>
    void OnClickShareQQ(GameObject go)
    {
        // Picks a random localized tip id, which is used both for the overlay text and for the
        // share call.
        curTipId = Utils.Rnd(103, 106);
        share_tips.text = ConfigMultilingualDataMgr.Get(curTipId).value;
        // The overlay is shown and the share bar and buttons are hidden before the capture
        // coroutine runs, so the screenshot contains only the overlay.
        share.SetActive(true);
        bg.SetActive(false);
        kupaoBgPanel.ShowBtn(false, true);
        PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_OtherShare;
        StartCoroutine(QQUploadPNG());
    }

    void OnClickShareWX(GameObject go)
    {
        curTipId = Utils.Rnd(103, 106);
        share_tips.text = ConfigMultilingualDataMgr.Get(curTipId).value;
        share.SetActive(true);
        bg.SetActive(false);
        kupaoBgPanel.ShowBtn(false, true);
        PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_OtherShare;
        StartCoroutine(WXUploadPNG());
    }

    void OnClickShareQzone(GameObject go)
    {
        curTipId = Utils.Rnd(103, 106);
        share_tips.text = ConfigMultilingualDataMgr.Get(curTipId).value;
        share.SetActive(true);
        bg.SetActive(false);
        kupaoBgPanel.ShowBtn(false, true);
        PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_OtherShare;
        StartCoroutine(QzoneUploadPNG());
    }

    void OnClickShareWXFriend(GameObject go)
    {
        curTipId = Utils.Rnd(103, 106);
        share_tips.text = ConfigMultilingualDataMgr.Get(curTipId).value;
        share.SetActive(true);
        bg.SetActive(false);
        kupaoBgPanel.ShowBtn(false, true);
        PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_OtherShare;
        StartCoroutine(WXMomentUploadPNG());
    }
    #endregion

}


/// <summary>
/// Wraps the result panel. It sets labels as scoreAni reaches each one, and its detail button calls
/// back into the window singleton.
/// </summary>
public class KupaoResultPassPanel
{
    private GameObject m_panel;

    private UILabel lb_score;
    private UILabel lb_reward_GoldNum;
    private UILabel lb_score_add;
    private UILabel lb_gold_add;
    private UILabel lb_exp;

    private UILabel lb_MonsterScore;
    private UILabel lb_BaseScore;

    private GameObject bestScore;

    private GameObject m_detail;
    private GameObject m_effect;
    private GameObject m_effect_target;


    public KupaoResultPassPanel(GameObject panel)
    {
        m_panel = panel;
        Init();
    }

    private void Init()
    {
        lb_score = m_panel.Find<UILabel>("LB_Score");
        lb_reward_GoldNum = m_panel.Find<UILabel>("LB_GoldNum");
        lb_score_add = m_panel.Find<UILabel>("LB_ScoreAdd");
        lb_gold_add = m_panel.Find<UILabel>("LB_GoldNum/LB_GoldAdd");
        lb_exp = m_panel.Find<UILabel>("LB_Exp");

        m_detail = m_panel.Find("LB_MonsterScore/detail");
        lb_MonsterScore = m_panel.Find<UILabel>("LB_MonsterScore");
        lb_BaseScore = m_panel.Find<UILabel>("LB_BaseScore");
        m_effect_target = m_panel.Find("LB_Score");
        bestScore = m_panel.Find("BestScore");

        // Clicking the monster-score detail child opens the window's detail panel.
        UIEventListener.Get(m_detail).onClick = OnClickDetail;
    }

    public void RefreshExp(int exp)
    {
        lb_exp.text = string.Format("{0}", exp);
        lb_exp.gameObject.SetActive(true);
    }

    public void RefreshScore(string score)
    {
        lb_score.text = score;
    }

    /// <summary>
    /// A zero bonus hides the percentage label instead of showing "0%"; RefreshGoldAdd does the
    /// same for gold.
    /// </summary>
    public void RefreshScoreAdd(int scoreAdd)
    {
        lb_score_add.text = string.Format("{0}%", scoreAdd);

        lb_score_add.gameObject.SetActive(scoreAdd != 0);
    }

    public void RefreshGoldAdd(int goldAdd)
    {
        lb_gold_add.text = string.Format("{0}%", goldAdd);

        lb_gold_add.gameObject.SetActive(goldAdd != 0);
    }

    public void RefreshBaseScore(int baseScore)
    {
        lb_BaseScore.text = baseScore.ToString();
        lb_BaseScore.gameObject.SetActive(true);
    }

    public void RefreshMonsterScore(int monsterScore)
    {
        lb_MonsterScore.text = monsterScore.ToString();
        lb_MonsterScore.gameObject.SetActive(true);
    }

    /// <summary>
    /// Shows the best-score badge when the stored high score is at most the given score. A tie
    /// counts, which covers runs that set the record, since Init stores it first.
    /// </summary>
    public void RefreshLastHighScore(int StartScore)
    {
        if (GameData.resultData.LastKuapoHighScore <= StartScore)
        {
            bestScore.SetActive(true);
        }
        else
        {
            bestScore.SetActive(false);
        }
    }

    public void RefreshGoldNum(string goldNum)
    {
        lb_reward_GoldNum.text = goldNum;
        lb_reward_GoldNum.gameObject.SetActive(true);
    }

    private void OnClickDetail(GameObject go)
    {
        SingletonWindow<KupaoResultWindow>.Instance.ShowDetailPanel(true);
    }
}

/// <summary>
/// Wraps the background panel's BG and bottom buttons. It starts with both hidden and is toggled by
/// the window during the score animation and around screen captures.
/// </summary>
public class KupaoResultBgPanel
{
    private GameObject m_panel;

    private UILabel lb_reward_restart;
    private GameObject btn_Restart;
    private GameObject btn_Back;
    private GameObject btn_DoubleGold;

    private GameObject bg;
    private GameObject lab_tips;

    public KupaoResultBgPanel(GameObject panel)
    {
        m_panel = panel;
        Init();
    }

    /// <summary>
    /// Hides BG and the buttons at construction, so nothing is clickable until ShowBg and ShowBtn
    /// run.
    /// </summary>
    private void Init()
    {
        bg = m_panel.Find("SCV_Items/BG");
        lab_tips = m_panel.Find("SCV_Items/BG/sp/Label");
        lb_reward_restart = m_panel.Find<UILabel>("SCV_Items/BTN_Restart/Label");
        btn_Restart = m_panel.Find("SCV_Items/BTN_Restart");
        btn_Back = m_panel.Find("SCV_Items/BTN_Back");
        btn_DoubleGold = m_panel.Find("SCV_Items/BTN_DoubleGold");
        bg.SetActive(false);
        ShowBtn(false, true);
    }

    public void ShowBg()
    {
        bg.SetActive(true);
    }

    /// <summary>
    /// Restart, back and the tip label follow isShow. Double gold also needs the Infinite mode's ad
    /// allowance, so it stays hidden when the ad has been used.
    /// </summary>
    public void ShowBtn(bool isShow, bool isShowAd = true)
    {
        btn_Restart.SetActive(isShow);
        btn_Back.SetActive(isShow);
        lab_tips.SetActive(isShow);

        //没点广告不显示
        btn_DoubleGold.SetActive(isShow && GameData.globalData.CanAdForDoubleGold(IKupaoMode.Types.Infinite));

        // Marks the window's HasShowBgPanel on every call, whether showing or hiding.
        SingletonWindow<KupaoResultWindow>.Instance.HasShowBgPanel = true;
    }

}
