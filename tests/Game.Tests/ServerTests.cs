/*
 * Drives the game through scripted command text against a rank server and checks the windows that
 * the show lines print. Each script is a string of wait, click and input lines that GameRun.Run
 * plays in one run of the game built from a save. Every show command adds one entry to Shows,
 * while Output holds the whole log. RankSave gives each run a save with a high score and a name.
 * The rank test shares one GameServer across three runs, so the later runs see the earlier
 * submissions.
 */
using System;
using Xunit;

public class ServerTests
{
    /// <summary>
    /// Opens the rank window from the city after a wait; Rename and the list checks need this
    /// window open.
    /// </summary>
    const string Rank = "wait 10\nclick MainWindow/AnchorTR/btns/BTN-Rank\n";
    /// <summary>
    /// Ends at the button prefix, so a button name such as Exchange or Sign must follow it.
    /// </summary>
    const string Menu = "click MainWindow/AnchorTL/btns/Down/Sub/Grid/BTN-";
    // the sign-in window that the entry opens, closed
    const string City = "wait 10\nclick NewSignGiftWindow/AnchorCenter/Bg/Btn_close\n";
    const string Input = "input SetNameWindow/AnchorCenter/Input ";
    /// <summary>
    /// Opens the name window from the player's own rank row and leaves the input line open for the
    /// name text; Ok then confirms and shows.
    /// </summary>
    const string Rename = "click RankWindow/AnchorCenter/Self/btn_name\n" + Input;
    const string Ok = "\nclick SetNameWindow/AnchorCenter/BtnOk\nshow\n";

    // past 虎牢关 (the level that unlocks the rank button), with this best run score
    static (string, string) RankSave(int score, string name = "") => GameRun.CitySave(100, 10, 30,
        ("Player_DungeonDataFlag", "{\"m_cur\":1001004}"), ("Player_DungeonSubDatasFlag", "[{\"dung_id\":1001004}]"),
        ("Player_ResultDataFlag", "{\"m_kupao_highscore\":" + score + "}"), ("Player_MainDataFlag", "{\"_name\":\"" + name + "\"}"));

    [Fact]
    public void SignInAndExchangeWaitForTheServerClock()
    {
        // an address no request reaches: the clock stays unsynced
        var off = GameRun.Run(City + Menu + "Exchange\nshow\nwait 3\nshow\n" + Menu + "Sign\nshow\n", GameRun.Server("http://0.0.0.0:1/"), null, RankSave(0)).Shows;
        // With no sync, clicking Exchange shows the network tip instead of the window.
        Assert.Contains("TipsWindow/AnchorCenter/lb_tip label=\"请检查网络连接是否正常\"", off[0]);
        Assert.DoesNotContain("ExchangeWindow/", off[0]);
        // After wait 3 the tip is gone, and clicking Sign brings it back in the third show.
        Assert.DoesNotContain("TipsWindow/", off[1]);
        Assert.Contains("TipsWindow/AnchorCenter/lb_tip label=\"请检查网络连接是否正常\"", off[2]);
        // The leading newline matches only a line that begins with the window path.
        Assert.DoesNotContain("\nNewSignGiftWindow/", off[2]);
        // Without the unreachable server address, both windows open in the same kind of session.
        var on = GameRun.Run(City + Menu + "Sign\n" + Menu + "Exchange\nshow\n", RankSave(0)).Output;
        Assert.Contains("NewSignGiftWindow/AnchorCenter/Bg/tip", on);
        Assert.Contains("ExchangeWindow/AnchorCenter/BtnOk", on);
    }

    [Fact]
    public void TwoSavesRankInOrderAndARenameShowsInTheList()
    {
        // Gets a free port for a local GameServer; every run below points at it, and the finally
        // block stops it even when an assertion fails.
        var url = GameRun.FreeUrl();
        var server = GameServer.Start(new Uri(url).Port);
        try
        {
            // Submits 3000 under 曹操 first, so the 1234 run that follows ranks second, because
            // higher scores list first.
            GameRun.Run(Rank, GameRun.Server(url), null, RankSave(3000, "曹操"));
            var renamed = GameRun.Run(Rank + Rename + "刘备" + Ok, GameRun.Server(url), null, RankSave(1234)).Output;
            // The new name shows on the second list row next to its score, and that row carries
            // the self marker.
            Assert.Contains("List/RankItem2/lb_name label=\"刘备\"\nRankWindow/AnchorCenter/List/RankItem2/lb_score label=\"1234\"\nRankWindow/AnchorCenter/List/RankItem2/self", renamed);
            Assert.Contains("Self/lb_rank label=\"2\"\nRankWindow/AnchorCenter/Self/lb_name label=\"刘备\"", renamed);
            // a save without a score only asks for the list
            var asked = GameRun.Run(Rank + "show\n", GameRun.Server(url), null, RankSave(0)).Output;
            Assert.Contains("RankItem1/lb_name label=\"曹操\"\nRankWindow/AnchorCenter/List/RankItem1/lb_score label=\"3000\"", asked);
            Assert.Contains("RankItem2/lb_name label=\"刘备\"", asked);
            // With score 0 the player's own rank reads 未上榜, while both earlier entries stay on the
            // list.
            Assert.Contains("Self/lb_rank label=\"未上榜\"", asked);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void SetNameRefusesEmptyStopWordAndLongNames()
    {
        // Makes three show entries, one each for an empty name, a stop word and a nine-character
        // name; btn_sure2 closes the stop-word message before the third try.
        var shows = GameRun.Run(Rank + Rename + Ok + Input + "我是GM" + Ok + "click MessageBox/btn_sure2\n" + Input + "一二三四五六七八九" + Ok, RankSave(500)).Shows;
        // An empty name stays in the input and opens no message box.
        Assert.Contains("SetNameWindow/AnchorCenter/Input input=\"\"", shows[0]);
        Assert.DoesNotContain("MessageBox/", shows[0]);
        Assert.Contains("MessageBox/lab_text label=\"名字中含有屏蔽字，请重新输入\"", shows[1]);
        Assert.Contains("MessageBox/lab_text label=\"名字太长了，最多8个汉字或16个字母\"", shows[2]);
        // Refused names leave the displayed name at 主公, which is what shows for the empty name in
        // the save.
        Assert.Contains("RankWindow/AnchorCenter/Self/lb_name label=\"主公\"", shows[2]);
    }
}
