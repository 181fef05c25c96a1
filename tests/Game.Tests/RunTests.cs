/*
 * Drives the endless run from its start-item shop through the run, pause, death and revive to the
 * result screen, checking the printed screens. Run opens the shop from a city save with 25
 * stamina, 77 diamonds and the given gold. Unlocked marks 1001003 passed and 1001004 current, and
 * extra keys go after these and override them. Num reads one node's numeric label from a screen,
 * so tests can compare scores and gold between screens.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Endless run: start items, the run, pause, death and revive, result
public class RunTests
{
    const string Shop = "wait 5\nclick MainWindow/AnchorB/btns/BTN-WuJingStart\nwait 1\n";
    const string Go = "click KupaoShopWindow/AnchorBottom/btn_start\n";
    const string Row = "KupaoShopWindow/AnchorCenter/SCV_Items/Item/ShopItem(Clone)/";
    const string Hud = "HUDWindow/Panel_";
    const string Revive = "HUDWindow/Panel_Center/ReviveDialog/";
    const string Result = "KupaoResultWindow/AnchorTop/Background/SCV_Items/";
    const string Gold = "MainFrameTopWindow/AnchorT/Gold/Num label=";

    // the endless run opens once level 1001003 is passed
    static readonly (string, string)[] Unlocked = { ("Player_DungeonDataFlag", "{\"m_cur\":1001004}"), ("Player_DungeonSubDatasFlag", "[{\"dung_id\":1001003,\"dung_st1\":1}]") };

    /// <summary>
    /// Shop opens the start-item shop before the commands, and the appended show makes the last
    /// screen hold the commands' tail.
    /// </summary>
    static string[] Run(string commands, int gold = 4321, params (string, string)[] keys) =>
        GameRun.Run(Shop + commands + "show\n", GameRun.CitySave(gold, 77, 25, Unlocked.Concat(keys).ToArray())).Shows;

    /// <summary>
    /// Takes the leading digits of the path's label. When the path has no numeric label the group
    /// is empty and int.Parse throws.
    /// </summary>
    static int Num(string screen, string path) => int.Parse(Regex.Match(screen, Regex.Escape(path) + " label=\"(\\d+)").Groups[1].Value);

    [Fact]
    public void ShopSellsAStartItemAndStartSpendsStaminaIntoTheRun()
    {
        // One start item costs 1000 gold, taking 4321 to 3321. The start then spends 5 stamina and
        // uses the item as the run begins.
        var s = Run("click " + Row + "btn_buy\nshow\n" + Go + "wait 8\n");
        Assert.Contains(Row + "count label=\"1\"", s[0]);
        Assert.Contains(Gold + "\"3321\"", s[0]);
        Assert.Contains("sdk: ConsumeItem(3#仙桃#5#无尽消耗)", s[1]);
        Assert.Contains("sdk: ConsumeItem(20002#护盾#1#开局道具使用)", s[1]);
        Assert.Contains(Hud + "Center/StartToolDialog/sprite/20002 sprite=ico_hudun", s[1]);
        Assert.Contains(Hud + "TopLeft/BuffStatus/buff2/spr_icon sprite=buff_hudun", s[1]);
    }

    [Fact]
    public void StartItemShortOfGoldGoesToTheSdkAndIsRefusedUnpaid()
    {
        // With 500 gold the buy can't be paid in gold. btn_sure2 sends it to an sdk purchase that
        // stays unpaid, so gold stays 500 and no count appears.
        var s = Run("click " + Row + "btn_buy\nclick MessageBox/btn_sure2\n", 500);
        Assert.Contains("sdk: Purchase(40060317#", s[0]);
        Assert.Contains("MessageBox/lab_text label=\"支付未完成，购买失败\"", s[0]);
        Assert.Contains(Gold + "\"500\"", s[0]);
        Assert.DoesNotContain(Row + "count", s[0]);
    }

    [Fact]
    public void SwipesSteerTheRunnerWhileScoreGoldAndHeroChangeShow()
    {
        // Three heroes are owned and deployed. s[0] is 9 seconds in, s[1] follows four swipes, and
        // s[2] comes two seconds later, when the HUD shows another hero.
        var s = Run(Go + "wait 9\nshow\nswipe up\nwait 1\nswipe left\nwait 1\nswipe right\nwait 1\nswipe down\nwait 2\nshow\nwait 2\n", 4321,
            ("Player_PlayerDatasFlag", "[{\"id\":11006,\"level\":1},{\"id\":11005,\"level\":1},{\"id\":11004,\"level\":1}]"),
            ("Player_MainDataFlag", "{\"m_heroId1\":11006,\"m_heroId2\":11005,\"m_heroId3\":11004}"));
        Assert.Contains(Hud + "BottomLeft/Heros/3/spr_icon sprite=card_zhaoyun", s[0]);
        Assert.True(Num(s[1], Hud + "TopRight/lab_score") > Num(s[0], Hud + "TopRight/lab_score"));
        Assert.True(Num(s[1], Hud + "TopLeft/GoldBg/lab_gold") > Num(s[0], Hud + "TopLeft/GoldBg/lab_gold"));
        Assert.Contains(Hud + "TopLeft/HpBar/Sprite sprite=ico_zhangfei", s[2]);
        Assert.Contains(Hud + "BottomLeft/Buttons/btn_skill/spr_icon sprite=skill_zhangfei", s[2]);
    }

    [Fact]
    public void PauseHoldsTheRunResumeCountsDownAndQuitGoesToTheCity()
    {
        // The run is paused for 2 seconds (s[0]) and resumed into a countdown from 3 with the
        // score unchanged (s[1]). The countdown is waited out while the score grows (s[2]), then
        // the run is paused and quit to the city (s[3]).
        var s = Run(Go + "wait 9\nclick " + Hud + "BottomRight/btn_pause\nwait 2\nshow\nclick " + Hud + "Center/PauseDialog/btn_resume\nshow\nwait 3\nshow\n"
            + "click " + Hud + "BottomRight/btn_pause\nclick " + Hud + "Center/PauseDialog/btn_quit\nwait 2\n");
        Assert.Contains(Hud + "Center/PauseDialog/Title label=\"暂停\"", s[0]);
        Assert.Contains(Hud + "Center/ReadyDialog/lab_num label=\"3\"", s[1]);
        Assert.Equal(Num(s[0], Hud + "TopRight/lab_score"), Num(s[1], Hud + "TopRight/lab_score"));
        Assert.DoesNotContain("ReadyDialog", s[2]);
        Assert.True(Num(s[2], Hud + "TopRight/lab_score") > Num(s[1], Hud + "TopRight/lab_score"));
        Assert.Contains(Gold + "\"4321\"", s[3]);
        Assert.DoesNotContain("\nHUDWindow/", s[3]);
    }

    [Fact]
    public void DeathOffersReviveForDiamondsOrByAd()
    {
        // After 30 seconds the runner is down (s[0]). A paid revive costs 20 diamonds and restores
        // 100 HP (s[1]). After the next death the free revive plays an ad and closes the dialog
        // (s[2]).
        var s = Run(Go + "wait 30\nshow\nclick " + Revive + "btn_revive\nwait 1\nshow\nwait 30\nclick " + Revive + "btn_freerevive\nwait 1\n");
        Assert.Contains(Hud + "TopLeft/HpBar/lab_hp label=\"0/100\"", s[0]);
        Assert.Contains(Revive + "btn_revive", s[0]);
        Assert.Contains(Revive + "btn_freerevive", s[0]);
        Assert.Contains(Revive + "btn_exit", s[0]);
        Assert.Contains("sdk: ConsumeItem(1#钻石#20#游戏中复活)", s[1]);
        Assert.Contains(Hud + "TopLeft/HpBar/lab_hp label=\"100/100\"", s[1]);
        Assert.DoesNotContain("\n" + Revive, s[1]);
        Assert.Contains("sdk: OnShowReward()", s[2]);
        Assert.DoesNotContain("\n" + Revive, s[2]);
        Assert.DoesNotContain("lab_hp label=\"0/100\"", s[2]);
    }

    [Fact]
    public void ResultGivesTheGoldKeepsTheBestScoreDoublesByAdAndSendsTheRank()
    {
        var s = Run(Go + "wait 30\nshow\nclick " + Revive + "btn_exit\nwait 6\nshow\nclick " + Result + "BTN_DoubleGold\nclick RewardWindow/AnchorC/Center/Panel/BtnOk\n"
            + "click KupaoResultWindow/AnchorTop/Panel/btn_shareWX\nwait 1\nclick RewardWindow/AnchorC/Center/Panel/BtnOk\n"
            + "click " + Result + "BTN_Restart\nwait 1\nshow\nclick RankWindow/AnchorCenter/btn_close\nclick " + Result + "BTN_Back\nwait 3\n"
            + "click MainWindow/AnchorB/btns/BTN-WuJingStart\nwait 1\n");
        // score is the HUD score just before death, and gold is the result's gold.
        int score = Num(s[0], Hud + "TopRight/lab_score"), gold = Num(s[1], Result + "ResultPanel/LB_GoldNum");
        Assert.Equal(score, Num(s[1], Result + "ResultPanel/LB_Score"));
        // The result adds 200 * score / (score + 5000), in integer division, to the gold collected
        // in the run: a score of 5000 adds 100.
        Assert.Equal(200 * score / (score + 5000) + Num(s[0], Hud + "TopLeft/GoldBg/lab_gold"), gold);
        Assert.Contains(Result + "ResultPanel/BestScore", s[1]);
        Assert.Contains("KupaoResultWindow/AnchorTop/Panel/lb_share label=\"分享可领取奖励\"", s[1]);
        Assert.Matches("sdk: OnWechatShare\\(三国快跑#[^#]+#https", s[2]);
        Assert.Contains("RankWindow/AnchorCenter/Self/lb_score label=\"" + score + "\"", s[2]);
        // Back in the city, gold is the starting 4321, plus the result gold doubled by the ad,
        // plus 500 from the share's reward.
        Assert.Contains(Gold + "\"" + (4321 + 2 * gold + 500) + "\"", s[3]);
        Assert.Contains("KupaoShopWindow/AnchorCenter/Bg/Top/score label=\"" + score + "\"", s[3]);
    }
}
