/*
 * Plays the level map, level runs, their results and the newbie level through GameRun and checks
 * the printed screens. Save builds a city save whose current level is the highest passed id, or
 * 1001001 when none is passed, and gives each passed level one star. Play turns a level id into
 * the map clicks that open and start it. Most tests deconstruct the Boot into its screens and a
 * save-key reader, so they check both what was shown and what was written back. The boss tests
 * instead play on through a callback that reads each screen and chooses the next command.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Levels: map, the level run and its goals, pass, fail, boss fights with QTE rounds, the newbie level
public class LevelsTests
{
    /// <summary>
    /// Map waits out the boot and opens the level map. Box and Ok are command prefixes for the
    /// result's reward panel and the reward window's OK button.
    /// </summary>
    const string Map = "wait 5\nclick MainWindow/AnchorB/btns/BTN-LevelStart\nwait 2\n";
    const string Dun = "MapWindow/AnchorCenter/MapScroll/Dungeon/";
    const string Detail = "MapWindow/AnchorCenter/LevelDetail/";
    const string Box = "click LevelResultWindow/AnchorCenter/RewardPanel/";
    const string Bg = "LevelResultWindow/AnchorTop/Background/";
    const string Ok = "click RewardWindow/AnchorC/Center/Panel/BtnOk\n";

    // a city save past the newbie guide, these levels passed with one star
    static (string, string) Save(int stamina, params int[] passed) => GameRun.CitySave(4321, 77, stamina,
        ("Player_DungeonDataFlag", "{\"m_cur\":" + (passed.Length > 0 ? passed.Max() : 1001001) + "}"),
        ("Player_DungeonSubDatasFlag", "[" + string.Join(",", passed.Select(id => "{\"dung_id\":" + id + ",\"dung_st1\":1}")) + "]"));

    /// <summary>
    /// Splits the id into map group and three-digit level: 1001003 gives 1001 and 3, so the click
    /// goes to Dun + "1001/003".
    /// </summary>
    static string Play(int id) => Map + "click " + Dun + id / 1000 + "/" + (id % 1000).ToString("000") + "\nclick " + Detail + "Bg/BTN-Play\n";

    [Fact]
    public void MapShowsStarsAndLocksAndStartSpendsStaminaIntoTheLevelGoals()
    {
        // 25 stamina with 1001001 and 1001002 passed. s[0] is the map. s[1] follows a click on the
        // locked 1001/004 and then on 1001/003. s[2] is 12 seconds into the started level.
        var (s, save) = GameRun.Run(Map + "show\nclick " + Dun + "1001/004\nclick " + Dun + "1001/003\nshow\nclick " + Detail + "Bg/BTN-Play\nwait 12\nshow\n", Save(25, 1001001, 1001002));
        Assert.Contains(Dun + "1001/001/star/1 sprite=lab-dengji001", s[0]);
        Assert.Contains(Dun + "1001/001/star/2 sprite=lab-dengji002", s[0]);
        Assert.Contains(Dun + "1001/003 sprite=btn-dunzi001", s[0]);
        Assert.Contains(Dun + "1001/004 sprite=btn-dunzi003", s[0]);
        Assert.Contains(Dun + "1002/001 sprite=btn-dunzi003", s[0]);
        // Locked levels print as not clickable, so the detail panel belongs to 1001/003.
        Assert.Contains("not clickable " + Dun + "1001/004", s[1]);
        Assert.Contains(Detail + "Bg/levelname label=\"虎牢关\"", s[1]);
        Assert.Contains(Detail + "Bg/tili label=\"消耗仙桃x5\"", s[1]);
        Assert.Contains(Detail + "goals/1/dosth label=\"飞行700米\"", s[1]);
        Assert.Contains(Detail + "goals/3/dosth label=\"击杀8只怪物\"", s[1]);
        Assert.Contains("sdk: ConsumeItem(3#仙桃#5#关卡消耗)", s[2]);
        Assert.Contains("HUDWindow/Panel_TopRight/goal/2/dec label=\"分数", s[2]);
        Assert.Contains("HUDWindow/Panel_TopRight/goal/3/dec label=\"击杀0/8\"", s[2]);
        // The start spent 5 stamina, leaving 25 - 5 = 20 in the save.
        Assert.Contains("\"id\":3,\"num\":20}", save("Player_ItemDatasFlag").ToJsonString());
    }

    [Fact]
    public void StartShortOfStaminaShowsTheTipAndStaysOnTheMap()
    {
        // 2 stamina is short of the 5 a start costs, so the tip shows and no level begins.
        var (s, _) = GameRun.Run(Play(1001003) + "show\n", Save(2, 1001001, 1001002));
        Assert.Contains("MessageBox/lab_text label=\"仙桃不足，观看视频可免费获得仙桃，\\n是否前往？\"", s[0]);
        Assert.Contains(Detail + "Bg/BTN-Play", s[0]);
        Assert.DoesNotContain("sdk: BeginLevel", s[0]);
        // the day's stamina ads used up: the stamina shop is offered instead
        (s, _) = GameRun.Run(Play(1001003) + "show\nclick MessageBox/btn_sure\nwait 1\nshow\n", GameRun.CitySave(4321, 77, 2, ("Player_DungeonDataFlag", "{\"m_cur\":1001002}"),
            ("Player_DungeonSubDatasFlag", "[{\"dung_id\":1001002,\"dung_st1\":1}]"), ("Player_MainDataFlag", "{\"_tiliTimes\":3,\"_tiliTime\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "}")));
        Assert.Contains("MessageBox/lab_text label=\"仙桃不足，是否购买仙桃？\"", s[0]);
        Assert.Contains("ShopWindow/AnchorT/BG/title label=\"仙桃商店\"", s[1]);
        Assert.DoesNotContain("sdk: BeginLevel", s[1]);
    }

    [Fact]
    public void PassGivesStarsBoxesAndRewardsAndTheMapOpensTheNextLevel()
    {
        // From a city save, level 1001001 is played 25 seconds to its result. One box is opened,
        // the left panel button pressed and its reward taken, and BTN_Strong then leads on to the
        // map (s[3]).
        var (s, save) = GameRun.Run(Play(1001001) + "wait 25\nshow\n" + Box + "ItemList/box_item_2/box_close\nwait 2\nshow\n" + Box + "Panel/btn_left\nwait 3\n" + Ok + "wait 2\nshow\n"
            + "click " + Bg + "BTN_Strong\nwait 5\nshow\n", Save(25));
        Assert.Contains("sdk: CompleteLevel(1001001)", s[0]);
        Assert.Contains("ItemList/box_item_6/box_close sprite=box-close", s[0]);
        Assert.Contains("sdk: GetItem(2#金币#500#宝箱获得)", s[1]);
        Assert.Contains("ItemList/box_item_1/box_open/sp/icon/lb_name label=\"钻石\"", s[1]);
        Assert.Contains("Panel/btn_left", s[1]);
        Assert.Contains(Bg + "pass_star/star_2 sprite=bg-jiesuan006", s[2]);
        Assert.Contains(Bg + "pass_star/star_3 sprite=bg-jiesuans003", s[2]);
        Assert.Contains("ResultPanel/reward/icon_1 sprite=ico_diamond", s[2]);
        Assert.Contains(Bg + "rank/player_4/name label=\"袁绍\"", s[2]);
        Assert.Contains(Dun + "1001/002 sprite=btn-dunzi001", s[3]);
        Assert.Contains(Detail + "Bg/levelname label=\"黄巾之乱\"", s[3]);
        // The 77 starting diamonds plus the 10 gained give 87. The saved gold is 4321 + 500 from
        // the box + 21 more.
        Assert.Contains("MainFrameTopWindow/AnchorT/Diamond/Num label=\"87\"", s[3]);
        Assert.Contains("{\"dung_id\":1001001,\"dung_st1\":1,\"dung_st2\":1,\"dung_st3\":0", save("Player_DungeonSubDatasFlag").ToJsonString());
        Assert.Contains("{\"id\":2,\"num\":" + (4321 + 500 + 21) + "}", save("Player_ItemDatasFlag").ToJsonString());
    }

    [Theory]
    [InlineData("hero", "HeroCardWindow/AnchorTR/lb_name label=\"关羽\"")]
    [InlineData("junzhu", "KingWindow/AnchorT/king/Label/KingLab label=\"君主\"")]
    [InlineData("counsellor", "CounsellorWindow/AnchorC/content/BuyBtn/Label label=\"召唤\"")]
    [InlineData("strengthen", "StrengthenWindow/AnchorT/SCV_Items/Item/StrengthenItem2/lb_name label=\"护盾\"")]
    public void FailShowsTheRemainingGoalAndEachHelpButtonOpensItsCityWindow(string way, string window)
    {
        // Level 1001004 is played 32 seconds and the revive dialog is exited. The fail panel's
        // button for way then opens the expected city window, and the level is not saved as
        // passed.
        var (s, save) = GameRun.Run(Play(1001004) + "wait 32\nclick HUDWindow/Panel_Center/ReviveDialog/btn_exit\nwait 3\nshow\nclick LevelResultWindow/AnchorTop/FailPanel/ways/btn_" + way + "\nwait 5\nshow\n",
            Save(25, 1001001, 1001002, 1001003));
        Assert.Contains("sdk: FailLevel(1001004#关卡星数不足)", s[0]);
        Assert.Contains(Bg + "fail_star sprite=bg-shibai", s[0]);
        Assert.Contains("FailPanel/lb_name label=\"飞行900米\"", s[0]);
        Assert.Matches("FailPanel/lb_task label=\"还差\\d+米即可通关\"", s[0]);
        Assert.Contains(window, s[1]);
        Assert.DoesNotContain("\"dung_id\":1001004", save("Player_DungeonSubDatasFlag").ToJsonString());
    }

    // a player watching the screen: rolls now and then into the boss's summoned monsters and answers each QTE arrow (its angle) with a swipe
    static (string all, int answered) Boss(Func<string, string> answer)
    {
        // n counts screens so play stops after about 3000; answered counts QTE arrows swiped at.
        int n = 0, answered = 0;
        var all = GameRun.Run(Play(1002001) + "wait 15\nshow\n", null, last =>
        {
            // Each command's output arrives here. Any output without a screen gets a show, so
            // every decision is made on a fresh screen.
            if (!last.Contains(" shown"))
                return "show";
            // A result window or revive dialog ends the play, since the level is then won or the
            // runner is down.
            if (last.Contains("LevelResultWindow") || last.Contains("ReviveDialog") || n++ > 3000)
                return null;
            // The rotation group is empty when the arrow prints no rot, and answer then receives
            // an empty string.
            var arrow = Regex.Match(last, "QTE/arrow sprite=qte_arrow(?: rot=(\\d+))?");
            if (!arrow.Success)
                return n % 15 == 0 ? "swipe down" : "wait 0.1";
            answered++;
            return "swipe " + answer(arrow.Groups[1].Value);
        }, Save(25, 1001001, 1001002, 1001003, 1001004)).Output;
        return (all, answered);
    }

    [Fact]
    public void BossAttackRoundsAreAnsweredBySwipesAndTheDefeatedBossPassesTheLevel()
    {
        // The right mapping turns 90, 180 and 270 into up, left and down, and anything else into
        // right. The boss bar passes 100%, 65% and 30%, and 12 answered rounds finish the level
        // with no revive dialog.
        var (all, answered) = Boss(rot => rot == "90" ? "up" : rot == "180" ? "left" : rot == "270" ? "down" : "right");
        Assert.Contains("HUDWindow/Panel_Bottom/BossBloodDialog/progress_blood_bg/Progress label=\"100%\"", all);
        Assert.Contains("QTE/ok sprite=qte_ok", all);
        Assert.Contains("Progress label=\"65%\"", all);
        Assert.Contains("Progress label=\"30%\"", all);
        Assert.DoesNotContain("ReviveDialog", all);
        Assert.Contains("sdk: CompleteLevel(1002001)", all);
        Assert.Equal(12, answered);
    }

    [Fact]
    public void BossAttackAnsweredWrongHurtsTheRunner()
    {
        // Every answer is wrong: 90 gets down and anything else gets up. The first round fails, HP
        // drops to 0 and the revive dialog ends play with the boss still at 100%.
        var (all, answered) = Boss(rot => rot == "90" ? "down" : "up");
        Assert.Equal(1, answered);
        Assert.Contains("QTE/error sprite=qte_error", all);
        Assert.Contains("HpBar/lab_hp label=\"0/100\"", all);
        Assert.Contains("ReviveDialog", all);
        Assert.Contains("Progress label=\"100%\"", all);
    }

    [Fact]
    public void FirstStartPlaysTheNewbieLevelWithItsGuideStepsIntoTheCity()
    {
        // An empty save starts the newbie level. The swipes follow its guide prompts, then a box
        // is opened, the reward taken and the guide cursor clicked before returning to the city.
        var (s, save) = GameRun.Run("wait 10\nshow\nswipe left\nwait 4\nswipe right\nwait 4\nswipe up\nwait 4\nswipe down\nwait 8\n" + Box + "ItemList/box_item_1/box_close\nwait 2\n"
            + Box + "Panel/btn_left\nwait 3\n" + Ok + "wait 2\nshow\nclick GuideWindow/Center/Cursor\nwait 2\n" + Ok + "click " + Bg + "BTN_Back\nwait 5\nshow\n", GameRun.Save());
        Assert.Contains("GuideWindow/Center/Msg label=\"主公，向左滑动，换到左边的路\"", s[0]);
        Assert.Contains("HUDWindow/Panel_TopRight/goal/1/dec", s[0]);
        Assert.Contains("sdk: CompleteLevel(1001001)", s[1]);
        Assert.Contains("GuideWindow/Center/Msg label=\"恭喜主公通关，关羽前来相助！\"", s[1]);
        Assert.Contains("MainWindow/AnchorB/btns/BTN-LevelStart", s[2]);
        Assert.Contains("GuideWindow/Center/Msg label=\"主公，黄巾作乱，点这里出征平乱！\"", s[2]);
        // The guide ends at step 1086, and level 1001001 is saved with one star.
        Assert.Equal(1086, (int)save("Player_GuideDataFlag")["m_guide_id"]);
        Assert.Contains("{\"dung_id\":1001001,\"dung_st1\":1", save("Player_DungeonSubDatasFlag").ToJsonString());
    }
}
