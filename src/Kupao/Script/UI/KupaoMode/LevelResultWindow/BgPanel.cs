/*
 * Drives the background and header of the level-result screen, the part that shows the earned
 * stars, the two objective stars and the button row. Init caches every child object by path when
 * the panel is built and hides both star groups. ShowPassOrFail and ShowBtn later fill those
 * objects, reading the star count from LevelResultWindow.Instance.CurDungeonStar and objective
 * state from the KupaoModeTask held by KupaoModeMgr. ShowBtn rewrites the button label that
 * RefreshStarNum set, so the label comes from whichever of the two runs last. ShowBtn ends by
 * setting HasShowBgPanel on the window.
 */
using System;
using UnityEngine;

public class LevelResultBgPanel
{
    private GameObject m_panel;
    private GameObject reward_star;
    private GameObject fail_star;
    /// <summary>
    /// Three header star sprites; index 0 to 2 is star 1 to 3 under pass_star.
    /// </summary>
    private UISprite[] sp_stars;
    private UILabel lb_strong;

    private GameObject btn_Restart;
    private GameObject btn_Strong;
    private GameObject btn_Back;
    private GameObject bg;
    private GameObject lab_tips;

    /// <summary>
    /// Two objective rows under Goal; index 0 shows objective 1 and index 1 shows objective 2,
    /// matching GetDescription(1) and GetDescription(2) in RefreshConditionStar.
    /// </summary>
    UISprite[] stars;
    UILabel[] lb_descs;

    private GameObject goal;

    public LevelResultBgPanel(GameObject panel)
    {
        m_panel = panel;
        Init();
    }

    void Init()
    {
        bg = m_panel.Find("BG");
        lab_tips = m_panel.Find("BG/sp/Label");
        fail_star = m_panel.Find("fail_star");
        reward_star = m_panel.Find("pass_star");
        lb_strong = m_panel.Find<UILabel>("BTN_Strong/Label");
        //通关东西
        sp_stars = new UISprite[3];
        // Child paths are 1-based, so i = 0 finds pass_star/star_1.
        for (int i = 0; i < 3; i++)
        {
            sp_stars[i] = m_panel.Find<UISprite>(string.Format("pass_star/star_{0}", i + 1));
        }
        btn_Restart = m_panel.Find("BTN_Restart");
        btn_Strong = m_panel.Find("BTN_Strong");
        btn_Back = m_panel.Find("BTN_Back");

        ///道具
        stars = new UISprite[2];
        lb_descs = new UILabel[2];
        for (int i = 0; i < 2; i++)
        {
            stars[i] = m_panel.Find<UISprite>(string.Format("Goal/Star{0}", i + 1));
            lb_descs[i] = m_panel.Find<UILabel>(string.Format("Goal/Star{0}/dec", i + 1));
        }
        goal = m_panel.Find("Goal");

        ///初始状态
        fail_star.SetActive(false);
        reward_star.SetActive(false);
    }

    /// <summary>
    /// A run with zero stars gets the fixed retry literal, and any other count gets a config text.
    /// ShowBtn calls this, so it overwrites the label RefreshStarNum set if ShowBtn runs later.
    /// </summary>
    public void RefreshStrongLabel()
    {
        if (LevelResultWindow.Instance.CurDungeonStar == 0)
        {
            lb_strong.text = "再次挑战";
        }
        else
        {
            lb_strong.text = ConfigMultilingualDataMgr.Get(59).value;
        }
    }

    ///header显示星星动画
    public void RefreshStarNum()
    {
        ///通关获得星星数
        for (int i = 0; i < 3; i++)
        {
            // Star i counts as earned when i < CurDungeonStar; with 2 stars, indices 0 and 1 are
            // earned and index 2 is not. Every star replays its TweenScale from the start, and
            // only earned stars attach a finish callback.
            if (i < LevelResultWindow.Instance.CurDungeonStar)
            {
                // The lambda needs its own copy, because it would otherwise capture the single
                // loop variable i, which is 3 by the time the tweens finish.
                int index = i;
                sp_stars[i].spriteName = "bg-jiesuan006";
                var tween = sp_stars[i].GetComponent<TweenScale>();
                tween.ResetToBeginning();
                tween.PlayForward();
                tween.SetOnFinished(() =>
                {
                    Logger.Debug("SetOnFinished j == " + i + " index = " + index);
                    // The first star loads effect01 and later stars load effect02. Each effect
                    // loads asynchronously and is parented under its star at local origin.
                    if (index == 0)
                    {
                        Singleton<AssetMgr>.Instance.LoadEffect("ui_jiesuanxingxing01_effect01", (prefab) =>
                        {
                            var effect = prefab.Instantiate(sp_stars[index].transform, false);
                            effect.transform.localPosition = Vector3.zero;
                        });
                    }
                    else
                    {
                        Singleton<AssetMgr>.Instance.LoadEffect("ui_jiesuanxingxing01_effect02", (prefab) =>
                        {
                            var effect = prefab.Instantiate(sp_stars[index].transform, false);
                            effect.transform.localPosition = Vector3.zero;
                        });
                    }
                });
            }
            else
            {
                sp_stars[i].spriteName = "bg-jiesuans003";
                var tween = sp_stars[i].GetComponent<TweenScale>();
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }

        // On a pass the label reads the next-level text. On a fail it depends on whether the hero
        // heroId1 is at max level, and if so on StrengthenWindow.IsAllMax.
        if (LevelResultWindow.Instance.CurDungeonStar != 0)
        {
            ///通关
            lb_strong.text = ConfigMultilingualDataMgr.GetByKey("LevelResult_Next").value;
        }
        else
        {
            int maxLv = ConfigPlayerLvDataMgr.GetMaxLv(GameData.globalData.heroId1);
            //没有通关 没有开启强化功能的状态下 显示去强化
            if (GameData.GetPlayerLevel(GameData.globalData.heroId1) >= maxLv)//小狗到极限
            {
                Logger.Debug("StrengthenWindow.IsAllMax() = " + StrengthenWindow.IsAllMax());
                if (StrengthenWindow.IsAllMax())
                {
                    ///道具满级
                    lb_strong.text = ConfigMultilingualDataMgr.Get(29).value;
                }
                else
                {
                    ///道具没满级
                    lb_strong.text = ConfigMultilingualDataMgr.Get(30).value;
                }
            }
            else
            {
                lb_strong.text = ConfigMultilingualDataMgr.Get(26).value;
            }
        }

    }

    /// <summary>
    /// Lights the two objective stars from the run's star count. A count of 1 or less lights
    /// neither, and 3 or more lights both. With exactly 2, CheckObjectiveStatus(1) decides which
    /// one: if objective 1 is met, stars[0] is lit, otherwise stars[1] is lit.
    /// </summary>
    public void RefreshConditionStar(int curDungeonStar)
    {
        Logger.Debug("当前关卡的星星数： " + curDungeonStar);
        if (curDungeonStar <= 1)
        {
            stars[0].spriteName = "bg-jiesuans003";
            stars[1].spriteName = "bg-jiesuans003";
        }
        else if (curDungeonStar == 2)
        {
            if (KupaoModeMgr.Instance.To<KupaoModeTask>().CheckObjectiveStatus(1))
            {
                stars[0].spriteName = "bg-jiesuan006";
                stars[1].spriteName = "bg-jiesuans003";
            }
            else
            {
                stars[0].spriteName = "bg-jiesuans003";
                stars[1].spriteName = "bg-jiesuan006";
            }
        }
        else
        {
            stars[0].spriteName = "bg-jiesuan006";
            stars[1].spriteName = "bg-jiesuan006";
        }

        // The descriptions are set on every branch, including zero stars.
        lb_descs[0].text = KupaoModeMgr.Instance.To<KupaoModeTask>().dungeonData.GetDescription(1);
        lb_descs[1].text = KupaoModeMgr.Instance.To<KupaoModeTask>().dungeonData.GetDescription(2);
    }

    public void ShowBg()
    {
        bg.SetActive(true);
    }

    /// <summary>
    /// The header stars and objective stars are refreshed before the pass or fail group is shown,
    /// so they are already set when the group becomes visible.
    /// </summary>
    public void ShowPassOrFail(bool pass)
    {
        RefreshStarNum();
        RefreshConditionStar(LevelResultWindow.Instance.CurDungeonStar);
        fail_star.SetActive(!pass);
        reward_star.SetActive(pass);
    }

    public void ShowBtn(bool isShow)
    {
        RefreshStrongLabel();
        // Restart is hidden first and can only reappear at the end when isShow is true.
        btn_Restart.SetActive(false);
        // The strengthen button is hidden only for dungeon 1005010 after a pass; in every other
        // case it is shown.
        btn_Strong.SetActive( MapWindow.curDungeonId == 1005010 && LevelResultWindow.Instance.CurDungeonStar != 0 ? false : true);
        btn_Back.SetActive(true);
        lab_tips.SetActive(isShow);

        // Back sits at x -236 and Strong sits at x 236 in every branch. On a fail Restart shares x
        // 236 with Strong; otherwise Restart is centred at x 0. The under-3 and 3-star branches
        // set identical values.
        if (LevelResultWindow.Instance.CurDungeonStar == 0)
        {
            btn_Back.transform.localScale = Vector3.one;
            btn_Restart.transform.localScale = Vector3.one;
            btn_Back.transform.localPosition = new Vector3(-236, -1120f, 0f);
            btn_Strong.transform.localPosition = new Vector3(236, -1120f, 0f);
            btn_Restart.transform.localPosition = new Vector3(236, -1120f, 0f);
        }
            //关卡没有三星,再次挑战在右边
        else if (LevelResultWindow.Instance.CurDungeonStar < 3)
        {
            btn_Back.transform.localScale = Vector3.one;
            btn_Strong.transform.localScale = Vector3.one;
            btn_Back.transform.localPosition = new Vector3(-236, -1120f, 0f);
            btn_Strong.transform.localPosition = new Vector3(236, -1120f, 0f);
            btn_Restart.transform.localPosition = new Vector3(0, -1120f, 0f);
        }
        else
        {
            btn_Back.transform.localScale = Vector3.one;
            btn_Strong.transform.localScale = Vector3.one;
            btn_Back.transform.localPosition = new Vector3(-236, -1120f, 0f);
            btn_Strong.transform.localPosition = new Vector3(236, -1120f, 0f);
            btn_Restart.transform.localPosition = new Vector3(0, -1120f, 0f);
        }

        // The goal rows and tips both follow isShow.
        goal.SetActive(isShow);
        if (isShow)
        {
            // DoGuide runs before IsGuiding is checked, so a guide started here keeps Restart
            // hidden.
            PlotWindow.Instance().Show(ConfigPlotData.Type.DUNGEON_END, MapWindow.curDungeonId);
            GuideWindow.DoGuide(LevelResultWindow.Instance.Bundle);
            btn_Restart.SetActive(isShow && GameData.globalData.CanAdForDoubleGold(IKupaoMode.Types.Task) && !GuideWindow.IsGuiding());
            Logger.Debug("isGuide = " + GuideWindow.IsGuiding() + " CanAdForDungeonResult = " + GameData.globalData.CanAdForDungeonResult () + " start = " + LevelResultWindow.Instance.CurDungeonStar);
        }
        // The flag is set whether isShow is true or false.
        LevelResultWindow.Instance.HasShowBgPanel = true;

    }
}
