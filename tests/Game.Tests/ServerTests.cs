using System;
using System.Net;
using System.Net.Sockets;
using Xunit;

public class ServerTests
{
    const string Rank = "wait 10\nclick MainWindow/AnchorTR/btns/BTN-Rank\n";
    const string SignIn = "wait 10\nclick NewSignGiftWindow/AnchorCenter/Bg/Btn_close\nclick MainWindow/AnchorTL/btns/Down/Sub/Grid/BTN-Sign\n";
    const string Input = "input SetNameWindow/AnchorCenter/Input ";
    const string Rename = "click RankWindow/AnchorCenter/Self/btn_name\n" + Input;
    const string Ok = "\nclick SetNameWindow/AnchorCenter/BtnOk\nshow\n";

    // past 虎牢关 (the level that unlocks the rank button), with this best run score
    static (string, string) RankSave(int score, string name = "") => GameRun.CitySave(100, 10, 30,
        ("Player_DungeonDataFlag", "{\"m_cur\":1001004}"), ("Player_DungeonSubDatasFlag", "[{\"dung_id\":1001004}]"),
        ("Player_ResultDataFlag", "{\"m_kupao_highscore\":" + score + "}"), ("Player_MainDataFlag", "{\"_name\":\"" + name + "\"}"));

    static Action<System.Reflection.Assembly> Server(string url) => a => Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);

    [Fact]
    public void SignInSyncsTheClockWithTheServer()
    {
        var off = GameRun.Run(SignIn + "show\n", Server("http://0.0.0.0:1/"), RankSave(0));
        Assert.Contains("TipsWindow/AnchorCenter/lb_tip label=\"请检查网络连接是否正常\"", off);
        Assert.DoesNotContain("NewSignGiftWindow/", off.Substring(off.LastIndexOf("clicked")));
        var on = GameRun.Run(SignIn + "click MainWindow/AnchorTL/btns/Down/Sub/Grid/BTN-Exchange\nshow\n", null, RankSave(0));
        Assert.Contains("NewSignGiftWindow/AnchorCenter/Bg/tip", on);
        Assert.Contains("ExchangeWindow/AnchorCenter/BtnOk", on);
    }

    [Fact]
    public void TwoSavesRankInOrderAndARenameShowsInTheList()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        var server = GameServer.Start(new Uri(url).Port);
        try
        {
            GameRun.Run(Rank, Server(url), RankSave(3000, "曹操"));
            var renamed = GameRun.Run(Rank + Rename + "刘备" + Ok, Server(url), RankSave(1234));
            Assert.Contains("List/RankItem2/lb_name label=\"刘备\"\nRankWindow/AnchorCenter/List/RankItem2/lb_score label=\"1234\"\nRankWindow/AnchorCenter/List/RankItem2/self", renamed);
            Assert.Contains("Self/lb_rank label=\"2\"\nRankWindow/AnchorCenter/Self/lb_name label=\"刘备\"", renamed);
            // a save without a score only asks for the list
            var asked = GameRun.Run(Rank + "show\n", Server(url), RankSave(0));
            Assert.Contains("RankItem1/lb_name label=\"曹操\"\nRankWindow/AnchorCenter/List/RankItem1/lb_score label=\"3000\"", asked);
            Assert.Contains("RankItem2/lb_name label=\"刘备\"", asked);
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
        var shows = GameRun.Run(Rank + Rename + Ok + Input + "我是GM" + Ok + "click MessageBox/btn_sure2\n" + Input + "一二三四五六七八九" + Ok, null, RankSave(500)).Split(" shown\n");
        Assert.Contains("SetNameWindow/AnchorCenter/Input input=\"\"", shows[0]);
        Assert.DoesNotContain("MessageBox/", shows[0]);
        Assert.Contains("MessageBox/lab_text label=\"名字中含有屏蔽字，请重新输入\"", shows[1]);
        Assert.Contains("MessageBox/lab_text label=\"名字太长了，最多8个汉字或16个字母\"", shows[2]);
        Assert.Contains("RankWindow/AnchorCenter/Self/lb_name label=\"主公\"", shows[2]);
    }
}
