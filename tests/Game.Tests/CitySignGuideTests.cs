/*
 * Each test plays a script of waits, clicks and shows through GameRun.Run on a city save made by
 * GameRun.CitySave. It then checks the text each show captured, in order (s[0], s[1] and so on),
 * and the JSON of keys the run saved. Run puts a "wait 5" line ahead of every script and adds a
 * dungeon key with m_cur 1001002 ahead of the keys a test passes. Passed1 and SignedYesterday are
 * such keys: one marks the first level cleared with its three star flags, the other marks a
 * sign-in made 86400 seconds before now.
 */
using System;
using System.Linq;
using Xunit;

// Main-city sign-in, story dialogs, newbie guide steps, star rewards and fragment exchange
public class CitySignGuideTests
{
    /// <summary>
    /// A day number is appended to pick that day's gift, so Icon + "1" clicks the day-1 gift.
    /// </summary>
    const string Icon = "click NewSignGiftWindow/AnchorCenter/GiftItem/Icon";
    /// <summary>
    /// Without this key the sign button only brings the tip checked in SignInWaitsForTheFirstLevel.
    /// Its three flags are also the 3 stars the star window counts.
    /// </summary>
    static readonly (string, string) Passed1 = ("Player_DungeonSubDatasFlag", "[{\"dung_id\":1001001,\"dung_st1\":1,\"dung_st2\":1,\"dung_st3\":1}]");

    // signed in yesterday up to this day
    static (string, string) SignedYesterday(int day) =>
        ("Player_SignDayFlag", "{\"m_login_reward_timestamp\":" + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 86400) + ",\"m_login_reward_day\":" + day + "}");

    /// <summary>
    /// The gold figures asserted below build on the 4321 given to CitySave: 4821 after a 500
    /// reward, 5321 after 1000.
    /// </summary>
    static GameRun.Boot Run(string commands, params (string, string)[] keys) =>
        GameRun.Run("wait 5\n" + commands, GameRun.CitySave(4321, 77, 25, keys.Prepend(("Player_DungeonDataFlag", "{\"m_cur\":1001002}")).ToArray()));

    [Fact]
    public void NewDaySignInGivesTodaysRewardOnce()
    {
        // The sign window pops up by itself after the opening wait, so the first show sees it
        // before any click. The last click on Icon1 comes after the window has been reopened
        // through BTN-Sign.
        var (s, save) = Run("show\n" + Icon + "1\nshow\nclick RewardWindow/AnchorC/Center/Panel/BtnOk\nclick MainWindow/AnchorTL/btns/Down/Sub/Grid/BTN-Sign\n" + Icon + "1\nshow\n", Passed1);
        Assert.Contains("NewSignGiftWindow/AnchorCenter/GiftItem/Icon8/day label=\"第8天\"", s[0]);
        Assert.Contains("NewSignGiftWindow/AnchorCenter/GiftItem/Icon1/num label=\"500\"", s[0]);
        Assert.DoesNotContain("GuideWindow", s[0]);
        Assert.Contains("RewardWindow/AnchorC/Center/Panel/Item0/num label=\"500\"", s[1]);
        // 4321 + 500 = 4821, and the sign button loses its tanhao mark once the day is claimed.
        Assert.Contains("MainFrameTopWindow/AnchorT/Gold/Num label=\"4821\"", s[1]);
        Assert.DoesNotContain("BTN-Sign/tanhao", s[1]);
        // Claimed day 1 is masked and not clickable, and the second click leaves gold at 4821, so
        // the reward is paid only once.
        Assert.Contains("not clickable NewSignGiftWindow/AnchorCenter/GiftItem/Icon1", s[2]);
        Assert.Contains("NewSignGiftWindow/AnchorCenter/GiftItem/Icon1/mask", s[2]);
        Assert.Contains("MainFrameTopWindow/AnchorT/Gold/Num label=\"4821\"", s[2]);
        Assert.Equal(1, (int)save("Player_SignDayFlag")["m_login_reward_day"]);
        Assert.Equal(1, (int)save("Player_SignDayFlag")["sign_flag_day1"]);
    }

    [Fact]
    public void SignInWaitsForTheFirstLevel()
    {
        // With no Passed1, the tip box shown on entry is closed with btn_sure2, and pressing the
        // sign button brings the same tip again instead of the window.
        var (s, _) = Run("click MessageBox/btn_sure2\nclick MainWindow/AnchorTL/btns/Down/Sub/Grid/BTN-Sign\nshow\n");
        Assert.Contains("MessageBox/lab_text label=\"通关桃园结义后开启每日签到\"", s[0]);
        Assert.DoesNotContain("NewSignGiftWindow", s[0]);
    }

    [Fact]
    public void ANewHeroTellsItsStoryClickByClick()
    {
        // SignedYesterday(1) makes today day 2, whose gift is hero 11005. Each background click
        // moves the dialog to its next line, and after the second click it closes.
        var (s, save) = Run(Icon + "2\nwait 1\nshow\nclick PlotWindow/Background\nwait 1\nshow\nclick PlotWindow/Background\nshow\n", Passed1, SignedYesterday(1));
        Assert.Contains("PlotWindow/Dialog/NameLeft label=\"张飞\"", s[0]);
        Assert.Contains("PlotWindow/Dialog/Text label=\"大哥，俺老张来也！\"", s[0]);
        Assert.Contains("PlotWindow/Dialog/NameRight label=\"关羽\"", s[1]);
        Assert.DoesNotContain("PlotWindow/Dialog", s[2]);
        // The new hero is added to the saved hero list, and plot 100 is written to the plot key.
        Assert.Equal(11005, (int)save("Player_PlayerDatasFlag")[1]["id"]);
        Assert.Equal(100, (int)save("Player_PlotDatasFlag")[0]["plot_id"]);
    }

    [Fact]
    public void AnOwnedHeroFromSignInTurnsIntoGold()
    {
        // The save already holds 11005, so the day-2 hero is turned into gold: 4321 + 1000 = 5321.
        var (s, _) = Run(Icon + "2\nwait 1\nshow\n", Passed1, SignedYesterday(1), ("Player_PlayerDatasFlag", "[{\"id\":11006,\"level\":1},{\"id\":11005,\"level\":1}]"));
        Assert.Contains("RewardWindow/AnchorC/Center/Panel/Tip label=\"已拥有张飞，转换为以下奖励\"", s[0]);
        Assert.Contains("MainFrameTopWindow/AnchorT/Gold/Num label=\"5321\"", s[0]);
    }

    [Fact]
    public void CityGuideStepPointsAtTheMapAndSavesTheNextStep()
    {
        // Guide step 1086 shows its message on entry. Clicking the cursor opens the map and saves
        // 1100 as the next guide id.
        var (s, save) = Run("show\nclick GuideWindow/Center/Cursor\nwait 1\nshow\n", Passed1, ("Player_GuideDataFlag", "{\"m_guide_id\":1086}"));
        Assert.Contains("GuideWindow/Center/Msg label=\"主公，黄巾作乱，点这里出征平乱！\"", s[0]);
        Assert.DoesNotContain("GuideWindow/Center/Msg", s[1]);
        Assert.Contains("MapWindow/AnchorBR/panel/btn_star", s[1]);
        Assert.Equal(1100, (int)save("Player_GuideDataFlag")["m_guide_id"]);
    }

    [Fact]
    public void StarRewardGrantsTheTierThenShowsTheNext()
    {
        // The sign window that opens on entry is closed before the level button and then the map's
        // star button are clicked.
        var (s, save) = Run("click NewSignGiftWindow/AnchorCenter/Bg/Btn_close\nclick MainWindow/AnchorB/btns/BTN-LevelStart\nclick MapWindow/AnchorBR/panel/btn_star\nshow\n"
            + "click StarRewardWindow/AnchorCenter/Btn_sure\nshow\n", Passed1);
        // 3/3 is Passed1's three flags against the first tier. Claiming it pays 1000 (gold 5321),
        // moves both the window and the map label to the 3/9 tier, and saves tier level 1.
        Assert.Contains("StarRewardWindow/AnchorCenter/lb_star label=\"3/3\"", s[0]);
        Assert.Contains("StarRewardWindow/AnchorCenter/ItemList/Item_1/num label=\"1000\"", s[0]);
        Assert.Contains("StarRewardWindow/AnchorCenter/Btn_sure", s[0]);
        Assert.Contains("MainFrameTopWindow/AnchorT/Gold/Num label=\"5321\"", s[1]);
        Assert.Contains("StarRewardWindow/AnchorCenter/lb_star label=\"3/9\"", s[1]);
        Assert.Contains("StarRewardWindow/AnchorCenter/Btn_hasget", s[1]);
        Assert.Contains("MapWindow/AnchorBR/panel/btn_star/Label label=\"3/9\"", s[1]);
        Assert.Equal(1, (int)save("Player_DungeonDataFlag")["cur_StarReward_Lv"]);
    }

    [Fact]
    public void SurplusFragmentsTurnIntoGold()
    {
        // Day 3's gift is item 30002. Its count stops at 50, and the surplus comes back as the 100
        // gold shown, so item 2 goes from 4321 to 4421.
        var (s, save) = Run(Icon + "3\nshow\n", Passed1, SignedYesterday(2), ("Player_ItemDatasFlag", "[{\"id\":2,\"num\":4321},{\"id\":30002,\"num\":45}]"));
        Assert.Contains("FragmentExchangeWindow/AnchorC/Center/ItemExchange/name label=\"曹操\"", s[0]);
        Assert.Contains("FragmentExchangeWindow/AnchorC/Center/ItemExchange/tip label=\"多余的碎片已转换为金币\"", s[0]);
        Assert.Contains("FragmentExchangeWindow/AnchorC/Center/Item/num label=\"100\"", s[0]);
        Assert.Equal("[{\"id\":2,\"num\":4421},{\"id\":30002,\"num\":50}]", save("Player_ItemDatasFlag").ToJsonString());
    }
}
