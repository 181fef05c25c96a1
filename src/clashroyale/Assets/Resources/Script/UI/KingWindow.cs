/*
 * Drives the king screen. OnStart localizes the static captions, caches the widgets, wires the
 * button clicks and subscribes to the king and exp-pool change events. Activating the window runs
 * Reflesh, which fills the level, stats, skill and hero panels from GameData.kingData,
 * GameData.globalData and the config tables. The king-level and skill upgrade handlers spend
 * points from one shared exp pool by writing GameData directly and playing an effect. They call no
 * refresh themselves. The detail panel is tracked by isOpenDetail, and the public Guide methods
 * replay the button handlers for tutorial steps.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class KingWindow : SingletonWindow<KingWindow>
{
    /// <summary>
    /// Highest king level from config, read in OnStart. It is the divisor for both level sliders
    /// and the cap in the max-level checks, so it stays 0 until OnStart has run.
    /// </summary>
    private int maxLv = 0;
    //headicon img
    UITexture icon;
    //Label
    UILabel lv;
    UILabel atk, hp, def;
    //Detail
    UILabel lv2;
    /// <summary>
    /// Detail-panel copies of the level and stats, plus the NextLv label that shows the cost of the
    /// next king level.
    /// </summary>
    UILabel atk2, hp2, def2, nextLv;
    //skill
    UISlider sli1, sli2, sli3, sli4;
    /// <summary>
    /// For skills 1 to 4, addN shows the current bonus and nextN shows the exp cost of the next
    /// skill level.
    /// </summary>
    UILabel add1, add2, add3, add4, next1, next2, next3, next4;
    //ExpPool
    UILabel exp;
    //ExpPool Slider
    UISlider expSli, lvSli, lvSli2;

    GameObject BtnBack, 
        BtnLvup, BtnLevelup, BtnSkill1Levelup, BtnSkill2Levelup, BtnSkill3Levelup, BtnSkill4Levelup; //DetailBtn
    //detail
    GameObject Detail, DetailBTNBack;

    //hero
    GameObject Hero1, Hero2, Hero3;

    public KingWindow()
        : base(WindowDef.LayerType.Panel1)
    {

    }

    public override string Bundle
    {
        get
        {
            return "KingWindow";
        }
    }
    /// <summary>
    /// Level-up effect instance, created lazily by PlayLevelupEff, parented to the window root and
    /// hidden again by KingMsgReflesh.
    /// </summary>
    GameObject levelEff;
    /// <summary>
    /// Set to true when PlayLevelupEff first requests the effect asset.
    /// </summary>
    bool hasLevelEff = false;
    protected override void OnStart()
    {
        base.OnStart();

        // Static captions are localized once here and are not rewritten on later activations.
        Find<UILabel>("AnchorT/king/Label/LvLab").text = ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1001).value;
        Find<UILabel>("AnchorT/king/Label/HpLab").text = ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1002).value;
        Find<UILabel>("AnchorT/king/Label/AtkLab").text = ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1003).value;
        Find<UILabel>("AnchorT/king/Label/DefLab").text = ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1004).value;
        Find<UILabel>("AnchorT/king/Label/KingLab").text = ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1018).value;
        Find<UILabel>("AnchorT/king/HeroLab").text = ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1019).value;

        string t = ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1013).value;
        UILabel lvt = Find<UILabel>("AnchorT/king/Detail/NextLv/BTN-Levelup/Label");
        // The chained assignment gives the king level-up button and all four skill level-up
        // buttons the same caption.
        Find<UILabel>("AnchorT/king/Detail/skill/4/BTN-Levelup/Label").text = lvt.text = Find<UILabel>("AnchorT/king/Detail/skill/3/BTN-Levelup/Label").text = Find<UILabel>("AnchorT/king/Detail/skill/2/BTN-Levelup/Label").text = Find<UILabel>("AnchorT/king/Detail/skill/1/BTN-Levelup/Label").text = t;

        Find<UILabel>("AnchorT/king/Detail/skill/1/Label").text = ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1007).value;
        Find<UILabel>("AnchorT/king/Detail/skill/2/Label").text = ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1008).value;
        Find<UILabel>("AnchorT/king/Detail/skill/3/Label").text = ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1009).value;
        Find<UILabel>("AnchorT/king/Detail/skill/4/Label").text = ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1010).value;

        Find<UILabel>("AnchorT/king/Detail/exp/Label").text = ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1011).value;
        Find<UILabel>("AnchorTL/panel/BTN-Back/Label").text = ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1012).value;

        maxLv = ConfigKingLvDataMgr.GetMaxLv();

        icon = Find<UITexture>("AnchorC/king/head");

        lv = Find<UILabel>("AnchorT/king/Value/Lv");
        hp = Find<UILabel>("AnchorT/king/Value/Hp");
        atk = Find<UILabel>("AnchorT/king/Value/Atk");
        def = Find<UILabel>("AnchorT/king/Value/Def");

        lv2 = Find<UILabel>("AnchorT/king/Detail/Value/Lv");
        hp2 = Find<UILabel>("AnchorT/king/Detail/Value/Hp");
        atk2 = Find<UILabel>("AnchorT/king/Detail/Value/Atk");
        def2 = Find<UILabel>("AnchorT/king/Detail/Value/Def");
        nextLv = Find<UILabel>("AnchorT/king/Detail/NextLv");

        sli1 = Find<UISlider>("AnchorT/king/Detail/skill/1/slider/curSlider");
        sli2 = Find<UISlider>("AnchorT/king/Detail/skill/2/slider/curSlider");
        sli3 = Find<UISlider>("AnchorT/king/Detail/skill/3/slider/curSlider");
        sli4 = Find<UISlider>("AnchorT/king/Detail/skill/4/slider/curSlider");

        add1 = Find<UILabel>("AnchorT/king/Detail/skill/1/Add");
        add2 = Find<UILabel>("AnchorT/king/Detail/skill/2/Add");
        add3 = Find<UILabel>("AnchorT/king/Detail/skill/3/Add");
        add4 = Find<UILabel>("AnchorT/king/Detail/skill/4/Add");
        next1 = Find<UILabel>("AnchorT/king/Detail/skill/1/Next");
        next2 = Find<UILabel>("AnchorT/king/Detail/skill/2/Next");
        next3 = Find<UILabel>("AnchorT/king/Detail/skill/3/Next");
        next4 = Find<UILabel>("AnchorT/king/Detail/skill/4/Next");

        exp = Find<UILabel>("AnchorT/king/Detail/exp/add");
        expSli = Find<UISlider>("AnchorT/king/Detail/exp/curSlider");

        lvSli = Find<UISlider>("AnchorT/king/Label/LvLab/Sprite/curSlider");
        lvSli2 = Find<UISlider>("AnchorT/king/Detail/Label/LvLab/Sprite/curSlider");

        BtnLvup = Find("AnchorT/king/BTN-Levelup");
        BtnLevelup = Find("AnchorT/king/Detail/NextLv/BTN-Levelup");
        BtnSkill1Levelup = Find("AnchorT/king/Detail/skill/1/BTN-Levelup");
        BtnSkill2Levelup = Find("AnchorT/king/Detail/skill/2/BTN-Levelup");
        BtnSkill3Levelup = Find("AnchorT/king/Detail/skill/3/BTN-Levelup");
        BtnSkill4Levelup = Find("AnchorT/king/Detail/skill/4/BTN-Levelup");

        BtnBack = Find("AnchorTL/panel/BTN-Back");

        Detail = Find("AnchorT/king/Detail");
        DetailBTNBack = Find("AnchorT/king/Detail/BTN-Back");

        Hero1 = Find("AnchorT/king/Hero/1");
        Hero2 = Find("AnchorT/king/Hero/2");
        Hero3 = Find("AnchorT/king/Hero/3");

        // Each button gets its handler once, at start. The handlers read live GameData on every
        // click rather than cached values.
        Register(BtnLvup).onClick = OnClickLvup;
        Register(BtnLevelup).onClick = OnClickLevelup;
        Register(BtnSkill1Levelup).onClick = OnClickSkill1Levelup;
        Register(BtnSkill2Levelup).onClick = OnClickSkill2Levelup;
        Register(BtnSkill3Levelup).onClick = OnClickSkill3Levelup;
        Register(BtnSkill4Levelup).onClick = OnClickSkill4Levelup;
        Register(BtnBack).onClick = OnClickBack;
        Register(DetailBTNBack).onClick = OnDetailBack;

        // All three hero slots share OnClickHero, which tells them apart by the name of the slot
        // object.
        Register(Utils.Find(Hero1, "bg").gameObject).onClick = OnClickHero;
        Register(Utils.Find(Hero2, "bg").gameObject).onClick = OnClickHero;
        Register(Utils.Find(Hero3, "bg").gameObject).onClick = OnClickHero;
        // Subscribed here and removed in OnDestroy, so the static events stop calling into this
        // window once it is destroyed.
        RegisterCb(true);

        // Wider screens shrink the top anchor. For example, 1080x1920 gives 0.5625 and keeps full
        // scale, while 1536x2048 gives 0.75 and scales to 0.85.
        Vector3 scale = ((float)Screen.width / Screen.height) > 0.65f ? new Vector3(0.85f, 0.85f, 0.85f) : Vector3.one;
        Find("AnchorT").transform.localScale = scale;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        RegisterCb(false);
    }
    /// <summary>
    /// True while the detail panel is shown. OnClickLvup sets it and OnDetailBack clears it.
    /// </summary>
    public bool isOpenDetail = false;
    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            AudioManager.PlayWindowOpenSnd();
            // Every activation re-reads GameData, because the data may have changed while the
            // window was hidden.
            Reflesh();
        }
        // The top bar style and the player camera are set opposite to this window's state. Opening
        // this window also closes the main window, and deactivating it reopens the main window.
        SingletonWindow<MainFrameTopWindow>.Instance.SwitchToMainStyle(!active);
        Module<MainManager>.Instance.SetPlayerCamera(!active);
        if (active)
        {
            SingletonWindow<MainWindow>.Instance.Close();
        }
        else
        {
            SingletonWindow<MainWindow>.Instance.Open();
        }
    }

    public override void Close()
    {
        base.Close();
        // After closing, the tutorial guide is checked against the main window's bundle, since
        // that window is the one visible again.
        GuideWindow.DoGuide(SingletonWindow<MainWindow>.Instance.Bundle);
    }

    public void Reflesh()
    {
        // DoGuide runs last, after every panel holds current values.
        KingMsgReflesh();
        ExpPoolReflesh();
        RefleshAllHero();
        GuideWindow.DoGuide(Bundle);
    }

    private void ExpPoolReflesh()
    {
        exp.text = GameData.kingData.king_exp_pool + string.Empty;
        // Fill ratio of the pool against the configured cap. For example, 300 / 1000 gives 0.3.
        expSli.value = GameData.kingData.king_exp_pool * 1.0f / ConfigConstantDataMgr.GetInt("king_max_exp_pool");

        // Each button's "tanhao" child shows whether that upgrade is possible. CanLevelup() drives
        // the outer button, index 0 the king level button in the detail panel, and indexes 1 to 4
        // the skill buttons.
        BtnLvup.transform.Find("tanhao").gameObject.SetActive(GameData.kingData.CanLevelup());
        BtnLevelup.transform.Find("tanhao").gameObject.SetActive(GameData.kingData.CanLevelup(0));
        BtnSkill1Levelup.transform.Find("tanhao").gameObject.SetActive(GameData.kingData.CanLevelup(1));
        BtnSkill2Levelup.transform.Find("tanhao").gameObject.SetActive(GameData.kingData.CanLevelup(2));
        BtnSkill3Levelup.transform.Find("tanhao").gameObject.SetActive(GameData.kingData.CanLevelup(3));
        BtnSkill4Levelup.transform.Find("tanhao").gameObject.SetActive(GameData.kingData.CanLevelup(4));
    }

    private void KingMsgReflesh()
    {
        lv.text = String.Format("{0}/{1}", GameData.kingData.king_lv, maxLv);
        lv2.text = String.Format("{0}/{1}", GameData.kingData.king_lv, maxLv);

        // For example, level 5 with maxLv 20 gives 0.25.
        lvSli.value = GameData.kingData.king_lv * 1.0f / maxLv;
        lvSli2.value = GameData.kingData.king_lv * 1.0f / maxLv;

        // Row for the current level. Its exp field is the cost shown for reaching the next level.
        ConfigKingLvData kingData = ConfigKingLvDataMgr.Get(GameData.kingData.king_lv);

        // Stats come from the player-level table, keyed by the king's id and level.
        ConfigPlayerLvData playerData = ConfigPlayerLvDataMgr.GetData(GameData.kingData.king_id, GameData.kingData.king_lv);
        hp.text = playerData.hp + string.Empty;
        hp2.text = playerData.hp + string.Empty;
        atk.text = playerData.attack + string.Empty;
        atk2.text = playerData.attack + string.Empty;
        def.text = playerData.defense + string.Empty;
        def2.text = playerData.defense + string.Empty;
        // Once the king reaches maxLv, the first child of NextLv loses its collider, turns black,
        // and swaps its inner first child for its second.
        nextLv.transform.GetChild(0).gameObject.GetComponent<BoxCollider>().enabled =  GameData.kingData.king_lv < maxLv;
        nextLv.transform.GetChild(0).gameObject.GetComponent<UISprite>().color = GameData.kingData.king_lv < maxLv ? Color.white : Color.black;
        nextLv.transform.GetChild(0).GetChild(0).gameObject.SetActive(GameData.kingData.king_lv < maxLv);
        nextLv.transform.GetChild(0).GetChild(1).gameObject.SetActive(GameData.kingData.king_lv >= maxLv);

        // Below maxLv the text shows the next-level cost; at maxLv it is empty. The next two lines
        // then swap the first and second children of NextLv.
        nextLv.text = GameData.kingData.king_lv < maxLv ? string.Format(ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1005).value, kingData.exp) : string.Empty;
        nextLv.transform.GetChild(0).gameObject.SetActive(GameData.kingData.king_lv < maxLv);
        nextLv.transform.GetChild(1).gameObject.SetActive(GameData.kingData.king_lv >= maxLv);
        // Each skill's bonus reads a different config field (gold, score, jianghun, changetime). A
        // skill at level 0 shows 0 without any config lookup.
        add1.text = String.Format(ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1015).value, GameData.kingData.king_skill1_lv > 0 ? ConfigKingSkillDataMgr.Get(1, GameData.kingData.king_skill1_lv).gold : 0);
        add2.text = String.Format(ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1015).value, GameData.kingData.king_skill2_lv > 0 ? ConfigKingSkillDataMgr.Get(2, GameData.kingData.king_skill2_lv).score : 0);
        add3.text = String.Format(ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1015).value, GameData.kingData.king_skill3_lv > 0 ? ConfigKingSkillDataMgr.Get(3, GameData.kingData.king_skill3_lv).jianghun : 0);
        add4.text = String.Format(ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1016).value, GameData.kingData.king_skill4_lv > 0 ? ConfigKingSkillDataMgr.Get(4, GameData.kingData.king_skill4_lv).changetime : 0);
        // Progress is the skill level divided by that skill's max level. For example, level 3 of
        // 10 gives 0.3.
        sli1.value = GameData.kingData.king_skill1_lv * 1.0f / ConfigKingSkillDataMgr.GetMaxLv(1);
        sli2.value = GameData.kingData.king_skill2_lv * 1.0f / ConfigKingSkillDataMgr.GetMaxLv(2);
        sli3.value = GameData.kingData.king_skill3_lv * 1.0f / ConfigKingSkillDataMgr.GetMaxLv(3);
        sli4.value = GameData.kingData.king_skill4_lv * 1.0f / ConfigKingSkillDataMgr.GetMaxLv(4);
        // The shown cost is the exp of row lv + 1. It is filled only while the skill is below its
        // max; otherwise the text is empty.
        next1.text = GameData.kingData.king_skill1_lv < ConfigKingSkillDataMgr.GetMaxLv(1) ? string.Format(ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1006).value,ConfigKingSkillDataMgr.Get(1, GameData.kingData.king_skill1_lv + 1).exp) : string.Empty;
        next2.text = GameData.kingData.king_skill2_lv < ConfigKingSkillDataMgr.GetMaxLv(2) ? string.Format(ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1006).value, ConfigKingSkillDataMgr.Get(2, GameData.kingData.king_skill2_lv + 1).exp) : string.Empty;
        next3.text = GameData.kingData.king_skill3_lv < ConfigKingSkillDataMgr.GetMaxLv(3) ? string.Format(ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1006).value, ConfigKingSkillDataMgr.Get(3, GameData.kingData.king_skill3_lv + 1).exp) : string.Empty;
        next4.text = GameData.kingData.king_skill4_lv < ConfigKingSkillDataMgr.GetMaxLv(4) ? string.Format(ConfigMultilingualDataMgr.Get((int)MultilingualConts.G1006).value, ConfigKingSkillDataMgr.Get(4, GameData.kingData.king_skill4_lv + 1).exp) : string.Empty;

        // The flag is true while the skill can still rise. At max, the button is blacked out and
        // its children swapped, then the button is hidden and its sibling "Levelmax" is shown
        // instead.
        bool flag1 = GameData.kingData.king_skill1_lv < ConfigKingSkillDataMgr.GetMaxLv(1);
        BtnSkill1Levelup.GetComponent<BoxCollider>().enabled = flag1;
        BtnSkill1Levelup.GetComponent<UISprite>().color = flag1 ? Color.white : Color.black;
        BtnSkill1Levelup.transform.GetChild(0).gameObject.SetActive(flag1);
        BtnSkill1Levelup.transform.GetChild(1).gameObject.SetActive(!flag1);
        BtnSkill1Levelup.transform.localScale = Vector3.one;

        BtnSkill1Levelup.SetActive(flag1);
        BtnSkill1Levelup.transform.parent.Find("Levelmax").gameObject.SetActive(!flag1);

        bool flag2 = GameData.kingData.king_skill2_lv < ConfigKingSkillDataMgr.GetMaxLv(2);
        BtnSkill2Levelup.GetComponent<BoxCollider>().enabled = flag2;
        BtnSkill2Levelup.GetComponent<UISprite>().color = flag2 ? Color.white : Color.black;
        BtnSkill2Levelup.transform.GetChild(0).gameObject.SetActive(flag2);
        BtnSkill2Levelup.transform.GetChild(1).gameObject.SetActive(!flag2);
        BtnSkill2Levelup.transform.localScale = Vector3.one;
        BtnSkill2Levelup.SetActive(flag2);
        BtnSkill2Levelup.transform.parent.Find("Levelmax").gameObject.SetActive(!flag2);

        bool flag3 = GameData.kingData.king_skill3_lv < ConfigKingSkillDataMgr.GetMaxLv(3);
        BtnSkill3Levelup.GetComponent<BoxCollider>().enabled = flag3;
        BtnSkill3Levelup.GetComponent<UISprite>().color = flag3 ? Color.white : Color.black;
        BtnSkill3Levelup.transform.GetChild(0).gameObject.SetActive(flag3);
        BtnSkill3Levelup.transform.GetChild(1).gameObject.SetActive(!flag3);
        BtnSkill3Levelup.transform.localScale = Vector3.one;
        BtnSkill3Levelup.SetActive(flag3);
        BtnSkill3Levelup.transform.parent.Find("Levelmax").gameObject.SetActive(!flag3);

        bool flag4 = GameData.kingData.king_skill4_lv < ConfigKingSkillDataMgr.GetMaxLv(4);
        BtnSkill4Levelup.GetComponent<BoxCollider>().enabled = flag4;
        BtnSkill4Levelup.GetComponent<UISprite>().color = flag4 ? Color.white : Color.black;
        BtnSkill4Levelup.transform.GetChild(0).gameObject.SetActive(flag4);
        BtnSkill4Levelup.transform.GetChild(1).gameObject.SetActive(!flag4);
        BtnSkill4Levelup.transform.localScale = Vector3.one;
        BtnSkill4Levelup.SetActive(flag4);
        BtnSkill4Levelup.transform.parent.Find("Levelmax").gameObject.SetActive(!flag4);

        // Any level-up effect left from an earlier upgrade is hidden on every refresh.
        if (levelEff != null)
        {
            levelEff.SetActive(false);
        }
    }
    public void OnClickBack(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close();

    }
    public void OnDetailBack(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // Hiding the panel and clearing the flag happen together, so isOpenDetail matches what is
        // on screen.
        Detail.SetActive(false);
        isOpenDetail = false;
    }
    private void OnClickSkill4Levelup(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // The max-level guard repeats the button state check, because the Guide methods and the
        // buttons reach these handlers without that check.
        if (GameData.kingData.king_skill4_lv >= ConfigKingSkillDataMgr.GetMaxLv(4))
        {
            return;
        }
        // The cost is the exp of row lv + 1. Example: at level 2, with row 3 costing 120, a pool
        // of 100 shows tip 10044 and changes nothing. A pool of 150 raises the skill to level 3
        // and leaves 30 in the pool.
        ConfigKingSkillData conifg = ConfigKingSkillDataMgr.Get(4, GameData.kingData.king_skill4_lv + 1);
        if (conifg.exp > GameData.kingData.king_exp_pool)
        {
            ConfigTipsData ctd = ConfigTipsDataMgr.Get(10044);
            MessageBox.Open(ctd.caption, ctd.content, MessageBox.Mode.Ok, null, null, null);

            return;
        }
        // GameData is written directly and no refresh is called. The labels change only through
        // the callbacks registered in RegisterCb or through a later Reflesh.
        GameData.kingData.king_skill4_lv++;
        GameData.kingData.king_exp_pool -= conifg.exp;
        PlayLevelupEff();
    }

    /// <summary>
    /// Same flow as OnClickSkill4Levelup, for skill 3.
    /// </summary>
    private void OnClickSkill3Levelup(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        if (GameData.kingData.king_skill3_lv >= ConfigKingSkillDataMgr.GetMaxLv(3))
        {
            return;
        }
        ConfigKingSkillData conifg = ConfigKingSkillDataMgr.Get(3, GameData.kingData.king_skill3_lv + 1);

        if (conifg.exp > GameData.kingData.king_exp_pool)
        {
            ConfigTipsData ctd = ConfigTipsDataMgr.Get(10044);
            MessageBox.Open(ctd.caption, ctd.content, MessageBox.Mode.Ok, null, null, null);

            return;
        }
        GameData.kingData.king_skill3_lv++;
        GameData.kingData.king_exp_pool -= conifg.exp;
        PlayLevelupEff();
    }

    /// <summary>
    /// Same flow as OnClickSkill4Levelup, for skill 2.
    /// </summary>
    private void OnClickSkill2Levelup(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        if (GameData.kingData.king_skill2_lv >= ConfigKingSkillDataMgr.GetMaxLv(2))
        {
            return;
        }
        ConfigKingSkillData conifg = ConfigKingSkillDataMgr.Get(2, GameData.kingData.king_skill2_lv + 1);
        if (conifg.exp > GameData.kingData.king_exp_pool)
        {
            ConfigTipsData ctd = ConfigTipsDataMgr.Get(10044);
            MessageBox.Open(ctd.caption, ctd.content, MessageBox.Mode.Ok, null, null, null);

            return;
        }
        GameData.kingData.king_skill2_lv++;
        GameData.kingData.king_exp_pool -= conifg.exp;
        PlayLevelupEff();
    }

    /// <summary>
    /// Same flow as OnClickSkill4Levelup, for skill 1.
    /// </summary>
    private void OnClickSkill1Levelup(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        if (GameData.kingData.king_skill1_lv >= ConfigKingSkillDataMgr.GetMaxLv(1))
        {
            return;
        }
        ConfigKingSkillData conifg = ConfigKingSkillDataMgr.Get(1, GameData.kingData.king_skill1_lv + 1);

        if (conifg.exp > GameData.kingData.king_exp_pool)
        {
            ConfigTipsData ctd = ConfigTipsDataMgr.Get(10044);
            MessageBox.Open(ctd.caption, ctd.content, MessageBox.Mode.Ok, null, null, null);

            return;
        }
        GameData.kingData.king_skill1_lv++;
        GameData.kingData.king_exp_pool -= conifg.exp;
        PlayLevelupEff();
    }

    private void OnClickLvup(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // Only opens the detail panel; no upgrade happens here.
        isOpenDetail = true;
        Detail.SetActive(true);
    }

    private void OnClickLevelup(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        if (GameData.kingData.king_lv >= ConfigKingLvDataMgr.GetMaxLv())
        {
            return;
        } ConfigKingLvData data = ConfigKingLvDataMgr.Get(GameData.kingData.king_lv);

        // Unlike the skills, the king's cost comes from the current level's row. At level 4, the
        // exp of row 4 is spent to reach level 5.
        if (data.exp > GameData.kingData.king_exp_pool)
        {
            ConfigTipsData ctd = ConfigTipsDataMgr.Get(10044);
            MessageBox.Open(ctd.caption, ctd.content, MessageBox.Mode.Ok, null, null, null);

            return;
        }
        GameData.kingData.king_lv++;
        GameData.kingData.king_exp_pool -= data.exp;

        // Reports an analytics event carrying the new level, then submits the level with type 2.
        PluginRequest.Instance.OnEvent("君主升级", "君主升到" + GameData.kingData.king_lv + "级");

        PluginRequest.Instance.SumbitPlayerInfo(SystemInfo.deviceUniqueIdentifier, GameData.globalData.name, GameData.kingData.king_lv, 2);//提交数据：君主等级
        PlayLevelupEff();
    }

    private void OnClickHero(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // The parent object's name must be "1", "2" or "3". int.Parse throws on a non-numeric
        // name, and any other number opens nothing.
        int num = int.Parse(go.transform.parent.gameObject.name);
        if (num == 1)
        { 
             // Opens the formation window for that camp, with the hero currently assigned to it.
             SingletonWindow<HeroFormationWindow>.Instance.OpenByCamp(num, GameData.globalData.heroId1, true);
        } if (num == 2)
        {
            SingletonWindow<HeroFormationWindow>.Instance.OpenByCamp(num, GameData.globalData.heroId2, true);
        } if (num == 3)
        {
            SingletonWindow<HeroFormationWindow>.Instance.OpenByCamp(num, GameData.globalData.heroId3, true);
        }
    }
    private void PlayLevelupEff()
    {
        AudioManager.PlayAudio(52);
        // Once the instance exists, it is replayed. Until the async load has assigned levelEff,
        // each call takes the load branch again.
        if (hasLevelEff && levelEff != null)
        {
            Utils.PlayEffect(levelEff, true);
        }
        else
        {
            hasLevelEff = true;
            // The loaded effect is instantiated under this window's root only if a MapWindow
            // instance exists when the callback runs.
            Singleton<AssetMgr>.Instance.LoadEffect("ui_shengjicg01_effect001", (prefab) =>
                {
                    if (SingletonWindow<MapWindow>.Instance != null)
                    {
                    levelEff = Utils.Instantiate(prefab, SingletonWindow<KingWindow>.Instance.m_wnd.transform, false);
                    Utils.PlayEffect(levelEff, true);
                }
            }, false);
        }
    }
    public void RefleshAllHero()
    {
        RefleshHero(Hero1, GameData.globalData.heroId1);
        RefleshHero(Hero2, GameData.globalData.heroId2);
        RefleshHero(Hero3, GameData.globalData.heroId3);
    }

    public void RefleshHero(GameObject go, int heroId)
    {
        // heroId 0 marks an empty slot. The "obj" child is hidden and nothing else is touched.
        Utils.Find(go, "obj").SetActive(heroId != 0);
        if (heroId != 0)
        {
            int heroLv = GameData.GetPlayerLevel(heroId);
            ConfigPlayerData playerData = ConfigPlayerDataMgr.Get(heroId);
            ConfigPlayerLvData playerlvData = ConfigPlayerLvDataMgr.GetData(heroId, heroLv);
            // starNum is the hero's highest possible star count and drives the background slots.
            // The lit stars come from the current level row.
            int starNum = ConfigPlayerLvDataMgr.GetMaxStar(heroId);

            Utils.Find<UILabel>(go, "obj/HeroLab").text = string.Empty + GameData.GetPlayerLevel(heroId);
            Utils.Find<UISprite>(go, "obj/head").spriteName = playerData.icon;
            Utils.Find<UISprite>(go, "obj/head").spriteName = playerData.icon;
            Utils.Find<UILabel>(go, "obj/Name").text = playerData.name;
            GameObject star = Utils.Find(go, "obj/star");
            GameObject starBg = Utils.Find(go, "obj/starbg");
            // The loop counts star's children but indexes starBg with the same i, so starBg needs
            // at least as many children. Example: with star 2 and max 5, stars 0 and 1 are lit and
            // backgrounds 0 to 4 are shown.
            for (int i = 0; i < star.transform.childCount; i++)
            {
                star.transform.GetChild(i).gameObject.SetActive(i < playerlvData.star);
                starBg.transform.GetChild(i).gameObject.SetActive(i < starNum);
            }


        }
    }

    private void RegisterCb(Boolean register)
    {
        if (register)
        {
            GameAction.kingChangeAction += KingChangeCb;
            GameAction.expPoolChangeAction += ExpPoolChangeCb;
        }
        else
        {
            GameAction.kingChangeAction -= KingChangeCb;
            GameAction.expPoolChangeAction -= ExpPoolChangeCb;
        }
    }

    /// <summary>
    /// Each callback refreshes only its own part. Heroes and the guide are left until the next
    /// Reflesh.
    /// </summary>
    private void KingChangeCb()
    {
        KingMsgReflesh();
    }

    private void ExpPoolChangeCb()
    {
        ExpPoolReflesh();
    }

    /// <summary>
    /// Guide entry points call the same handlers as the buttons. Null is passed where the handler
    /// ignores its argument.
    /// </summary>
    public void GuideClickOutBtnLevelup()
    {
        OnClickLvup(null);
    }
    public void GuideClickBtnLevelup()
    {
        OnClickLevelup(null);
    }
    public void GuideClickBtnMu()
    {
        // OnClickHero reads the parent's name, so a real slot object must be passed. Hero1's bg
        // opens camp 1.
        OnClickHero(Utils.Find(Hero1, "bg").gameObject);
    }


    public void GuideClickBtnDetailClose()
    {
        OnDetailBack(null);
    }

    public void GuideClickBtnClose()
    {
        OnClickBack(null);
    }
}
