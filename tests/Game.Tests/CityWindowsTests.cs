/*
 * Tests the main-city windows by running GameRun.Run scripts and reading what the run gives back:
 * Shows for window text, Output for SDK calls, Key for saved JSON keys and Prefs for the
 * PlayerPrefs JSON. Menu and Set are click prefixes for the main window's button grid and for the
 * settings window. Tasks builds the task keys a run needs. In these saves the first CitySave
 * number is the gold and the second the diamonds, as the 100 gold and 25 diamond labels show.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

// Main-city windows: settings, customer service, exchange code, daily tasks, and the reward pop-up, tips and message boxes they open
public class CityWindowsTests
{
    const string Menu = "click MainWindow/AnchorTL/btns/Down/Sub/Grid/";
    const string Set = "click SettingWindow/AnchorCenter/";

    // tasks saved today: (id, progress, max, claimed)
    static (string, string)[] Tasks(params (int id, int num, int max, int got)[] tasks)
    {
        // Each tuple becomes one saved task object, with its got flag stored as getTask. The two
        // keys go back as an array ready for CitySave.
        var list = new JsonArray();
        foreach (var t in tasks)
            list.Add(new JsonObject { ["id"] = t.id, ["num"] = t.num, ["max"] = t.max, ["getTask"] = t.got });
        return new[] { ("Player_TaskDataFlag", "{\"m_reflesh_task_timestamp\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + "}"), ("Player_TaskSubDatasFlag", list.ToJsonString()) };
    }

    [Fact]
    public void SettingsTogglesAreSavedAndAboutShowsItsText()
    {
        // Each of the three toggles is clicked once from on, then About is opened. Close is then
        // pressed twice: the first press goes from About back to Settings (title 设置), the second
        // closes the window.
        var run = GameRun.Run("wait 5\n" + Menu + "BTN-Set\nshow\n" + Set + "SetPanel/Music/BTN_Open\n" + Set + "SetPanel/MusicEffect/BTN_Open\n"
            + Set + "SetPanel/Shock/BTN_Open\nshow\n" + Set + "SetPanel/btn_about\nshow\n" + Set + "BG/btn_close\nshow\n" + Set + "BG/btn_close\nshow\n",
            GameRun.CitySave(100, 10, 20, ("Player_MainDataFlag", "{\"music_open_flag\":1}")));
        var s = run.Shows;
        foreach (var toggle in new[] { "Music", "MusicEffect", "Shock" })
        {
            Assert.Contains("SettingWindow/AnchorCenter/SetPanel/" + toggle + "/BTN_Open sprite", s[0]);
            // After its one click, each toggle shows the Close sprite in place of the Open one.
            Assert.Contains("SettingWindow/AnchorCenter/SetPanel/" + toggle + "/BTN_Close sprite", s[1]);
            Assert.DoesNotContain("SettingWindow/AnchorCenter/SetPanel/" + toggle + "/BTN_Open sprite", s[1]);
        }
        Assert.Contains("SettingWindow/AnchorCenter/BG/title label=\"关于\"", s[2]);
        Assert.Contains("SettingWindow/AnchorCenter/AboutPanel/Label label=\"健康游戏忠告", s[2]);
        Assert.Contains("SettingWindow/AnchorCenter/BG/title label=\"设置\"", s[3]);
        Assert.DoesNotContain("SettingWindow/AnchorCenter/BG/title", s[4]);
        // music_open_flag starts at 1 and is saved as 0. The audio and shock choices land in the
        // PlayerPrefs ints map instead.
        Assert.Equal(0, (int)run.Key("Player_MainDataFlag")["music_open_flag"]);
        Assert.Equal(0, (int)run.Prefs["ints"]["Setting_AudioEnable"]);
        Assert.Equal(0, (int)run.Prefs["ints"]["Setting_ShockEnable"]);
    }

    [Fact]
    public void KefuAndAboutShowTheVersion()
    {
        // KefuWindow shows the same version label whether it is opened from BTN-Kefu or BTN-About.
        var s = GameRun.Run("wait 5\n" + Menu + "BTN-Kefu\nshow\nclick KefuWindow/btn_close\nshow\n" + Menu + "BTN-About\nshow\n", GameRun.CitySave(100, 10, 20)).Shows;
        Assert.Contains("KefuWindow/lab_text/lb_version label=\"版本号：v1.0.0\"", s[0]);
        Assert.DoesNotContain("KefuWindow/lab_text", s[1]);
        Assert.Contains("KefuWindow/lab_text/lb_version label=\"版本号：v1.0.0\"", s[2]);
    }

    [Fact]
    public void ExchangeCodeGoesToTheSdkWithTheDeviceId()
    {
        // an untouched field and an emptied one send nothing
        const string Field = "input ExchangeWindow/AnchorCenter/Input", Ok = "click ExchangeWindow/AnchorCenter/BtnOk\n";
        // Only the VIP888 submit reaches the SDK, with the code and the device id from the "dev42"
        // pair joined by '#'.
        var output = GameRun.Run("wait 5\n" + Menu + "BTN-Exchange\n" + Ok + Field + " ABC\n" + Field + "\n" + Ok + Field + " VIP888\n" + Ok,
            GameRun.CitySave(100, 10, 20), ("device_id", "dev42")).Output;
        Assert.Contains("sdk: SumbitExchangeCode(VIP888#dev42)", output);
        // Splitting on the call name leaves exactly one piece after the first, so the SDK was
        // called exactly once.
        Assert.Single(output.Split("SumbitExchangeCode").Skip(1));
    }

    [Fact]
    public void QuitAsksTheSdkAndEndsThePlayer()
    {
        // The show after quitting never writes its " shown" text, so the run ends once ExitGame
        // goes to the SDK.
        var output = GameRun.Run("wait 5\n" + Menu + "BTN-Quit\nshow\n", GameRun.CitySave(100, 10, 20)).Output;
        Assert.Contains("sdk: ExitGame()", output);
        Assert.DoesNotContain(" shown", output);
    }

    [Fact]
    public void TasksClaimAFinishedOneThenTheScoreReward()
    {
        const string Panel = "RewardWindow/AnchorC/Center/Panel/";
        // Task 3 is complete (50/50) and unclaimed, so claiming it pays 1000 gold and marks it
        // claimed. The all button then pays the score reward of diamonds and 3000 gold: gold is
        // 100 + 1000 + 3000 = 4100, and diamonds go from 10 to 60.
        var s = GameRun.Run("wait 5\nclick MainWindow/AnchorB/btns/BTN-Task\nshow\nclick TaskWindow/AnchorCenter/ItemList/3/Btn\nshow\nclick " + Panel + "BtnOk\n"
            + "click TaskWindow/AnchorCenter/all/Btn\nshow\n", GameRun.CitySave(100, 10, 20, Tasks((1, 30, 30, 1), (2, 5, 5, 1), (3, 50, 50, 0)))).Shows;
        Assert.Contains("TaskWindow/AnchorCenter/ItemList/1/desc label=\"累计跳跃30次\"", s[0]);
        Assert.Contains("TaskWindow/AnchorCenter/ItemList/3/Slider/num label=\"50/50\"", s[0]);
        Assert.Contains("TaskWindow/AnchorCenter/ItemList/3/Btn/1 label=\"领取\"", s[0]);
        Assert.Contains(Panel + "Item0/num label=\"1000\"", s[1]);
        Assert.Contains("TaskWindow/AnchorCenter/ItemList/3/Btn/2 label=\"已领取\"", s[1]);
        Assert.Contains(Panel + "Item0/icon sprite=ico_diamond", s[2]);
        Assert.Contains(Panel + "Item1/num label=\"3000\"", s[2]);
        Assert.Contains("MainFrameTopWindow/AnchorT/Gold/Num label=\"4100\"", s[2]);
        Assert.Contains("MainFrameTopWindow/AnchorT/Diamond/Num label=\"60\"", s[2]);
    }

    [Fact]
    public void TaskRefreshPaysTheTablePriceAndTipsTheShortfall()
    {
        // the clock's sync on entry pops the sign-in window, here its tip (no level passed yet): the refresh box replaces it, and cancelling spends nothing
        const string Refresh = "click TaskWindow/AnchorCenter/Bg/RefleshBtn\n";
        // Diamonds start at 25. The first refresh is cancelled. The second costs 20 diamonds,
        // leaving 5, resets unfinished task 3 to 0 and leaves finished task 2 at 5/5. The third
        // refresh asks for gold.
        var s = GameRun.Run("wait 5\nclick MainWindow/AnchorB/btns/BTN-Task\nshow\n" + Refresh + "show\nclick MessageBox/btn_cancel\n" + Refresh + "click MessageBox/btn_sure\nshow\n"
            + Refresh + "click MessageBox/btn_sure\nshow\nclick MessageBox/btn_sure2\nshow\n",
            GameRun.CitySave(100, 25, 20, Tasks((1, 30, 30, 1), (2, 5, 5, 0), (3, 12, 50, 0)))).Shows;
        Assert.Contains("MessageBox/lab_text label=\"通关桃园结义后开启每日签到\"", s[0]);
        Assert.Contains("TaskWindow/AnchorCenter/ItemList/3/Slider/num label=\"12/50\"", s[0]);
        Assert.Contains("MessageBox/lab_text label=\"是否花费钻石x20刷新未完成的任务？\"", s[1]);
        Assert.Contains("MessageBox/btn_sure/Label label=\"确定\"", s[1]);
        Assert.Contains("MessageBox/btn_cancel/Label label=\"取消\"", s[1]);
        Assert.DoesNotContain("MessageBox/btn_sure2", s[1]);
        // Still 25 while the box is open, since nothing is paid before sure is pressed.
        Assert.Contains("MainFrameTopWindow/AnchorT/Diamond/Num label=\"25\"", s[1]);
        Assert.Contains("TipsWindow/AnchorCenter/lb_tip label=\"任务刷新成功\"", s[2]);
        Assert.Contains("TaskWindow/AnchorCenter/ItemList/3/Slider/num label=\"0/", s[2]);
        Assert.Contains("TaskWindow/AnchorCenter/ItemList/2/Slider/num label=\"5/5\"", s[2]);
        Assert.Contains("MainFrameTopWindow/AnchorT/Diamond/Num label=\"5\"", s[2]);
        // the second refresh costs 2000 gold: short by 1900, the bound gold pack is offered, and the SDK answers unpaid
        Assert.Contains("MessageBox/lab_title label=\"金币不足\"", s[3]);
        // The check fixes only the pack id before '#'. Gold stays at 100 once the unpaid purchase
        // returns and btn_sure2 closes the box.
        Assert.Contains("sdk: Purchase(40060317#", s[4]);
        Assert.Contains("MainFrameTopWindow/AnchorT/Gold/Num label=\"100\"", s[4]);
    }
}
