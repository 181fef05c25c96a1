/*
 * Sends ranking-related HTTP GET requests and handles the reply to a score submission. Each
 * SendAgent method opens BusyWindow and passes a request packet to HttpSession, using the device's
 * unique identifier as the player id where an id is sent. SendScorePktFactory parses the reply
 * JSON into a SendScorePktAck. SendScoreHandle then closes BusyWindow, stores the rank list and
 * the player's rank in GameData, and opens or refreshes windows according to the current scene.
 * The request, reply, factory and handler all use the action string "rank/send?".
 */
using System.Collections.Generic;

public class SendAgent
{
    public static void SendSyncTimeReq()
    {
        BusyWindow.Instance.Open();
        SyncTimePktReq req = new SyncTimePktReq();
        Singleton<HttpSession>.Instance.SendGet(req);
    }

    public static void SendGetRankReq()
    {
        BusyWindow.Instance.Open();
        GetRankInfoPktReq req = new GetRankInfoPktReq();
        req.id = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        Singleton<HttpSession>.Instance.SendGet(req);
    }

    /// <summary>
    /// A name change resubmits the stored LastKuapoHighScore with the new name through the same
    /// score packet, so the reply reaches SendScoreHandle.
    /// </summary>
    public static void SendModifyNameReq(string name)
    {
        BusyWindow.Instance.Open();
        SendScorePktReq req = new SendScorePktReq();
        req.id = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        req.name = name;
        req.score = GameData.resultData.LastKuapoHighScore;

        req.player_id_1 = GameData.globalData.heroId1;
        req.player_id_2 = GameData.globalData.heroId2;
        req.player_id_3 = GameData.globalData.heroId3;
        Singleton<HttpSession>.Instance.SendGet(req);
    }

    public static void SendScoreReq(int score)
    {
        BusyWindow.Instance.Open();
        SendScorePktReq req = new SendScorePktReq();
        req.id = UnityEngine.SystemInfo.deviceUniqueIdentifier;
        req.name = GameData.globalData.name;
        req.score = score;

        req.player_id_1 = GameData.globalData.heroId1;
        req.player_id_2 = GameData.globalData.heroId2;
        req.player_id_3 = GameData.globalData.heroId3;
        Singleton<HttpSession>.Instance.SendGet(req);
    }
}

public class SendScoreHandle : HttpHandleBase
{
    /// <summary>
    /// In both the main and kupao scenes, an open SetNameWindow is refreshed; otherwise RankWindow
    /// opens, and in main the rank button is also hidden. In other scenes the reply only updates
    /// GameData.
    /// </summary>
    public override bool Excute(HttpPacketBase packet)
    {
        BusyWindow.Instance.Close();
        SendScorePktAck ack = packet as SendScorePktAck;
        GameData.SetRankDatas(new List<RankInfo>(ack.rank_list));
        GameData.globalData.lastRank = ack.player_rank;

        if (Singleton<SceneMgr>.Instance.CurrentSceneName == "main")
        {
            if (SingletonWindow<SetNameWindow>.Instance.IsOpened)
            {
                SingletonWindow<SetNameWindow>.Instance.RefreshNewName();
            }
            else
            {
                SingletonWindow<MainWindow>.Instance.btns_tr.ShowRankBtn(false);
                SingletonWindow<RankWindow>.Instance.Open();
            }
        }
        else if (Singleton<SceneMgr>.Instance.CurrentSceneName == "kupao")
        {
            if (SingletonWindow<SetNameWindow>.Instance.IsOpened)
            {
                SingletonWindow<SetNameWindow>.Instance.RefreshNewName();
            }
            else
            {
                SingletonWindow<RankWindow>.Instance.Open();
            }
        }
        return true;
    }

    public override string GetAction()
    {
        return "rank/send?";
    }
}

public class SendScorePktAck : HttpPacketBase
{
    public List<RankInfo> rank_list;
    public int player_rank;

    public SendScorePktAck()
    {
        this.action_ = "rank/send?";
        rank_list = new List<RankInfo>();
    }
}

public class SendScorePktFactory : HttpPacketFactory
{
    public override HttpPacketBase Create(CodeTitans.JSon.IJSonObject json)
    {
        SendScorePktAck packet = new SendScorePktAck();
        CodeTitans.JSon.IJSonObject json_data = json["data"];
        // The player's own rank comes from the top-level "rank" field, and the ranking entries
        // come from the "data" array.
        packet.player_rank = json["rank"].Int32Value;
        for (int i = 0; i < json_data.Count; ++i)
        {
            CodeTitans.JSon.IJSonObject obj = json_data[i];
            RankInfo item = new RankInfo();
            item.name = obj["name"].StringValue;
            item.device_id = obj["device_id"].StringValue;
            item.score = obj["score"].Int32Value;
            item.player_id_1 = obj["player_id_1"].Int32Value;
            item.player_id_2 = obj["player_id_2"].Int32Value;
            item.player_id_3 = obj["player_id_3"].Int32Value;
            item.rank = obj["rank"].Int32Value;
            packet.rank_list.Add(item);
        }
        return packet;
    }

    public override string GetPacketAction()
    {
        return "rank/send?";
    }
}

public class SendScorePktReq : HttpPacketBase
{
    public string id;
    public int score;
    public string name;
    public int player_id_1;
    public int player_id_2;
    public int player_id_3;

    public SendScorePktReq()
    {
        this.action_ = "rank/send?";
    }

    public override string GetRequire()
    {
        // Only id and name are escaped; the numeric fields are appended as they are. For example,
        // a name of "a b" is sent as "a%20b".
        return "id=" + EscapeValue(id) + "&score=" + score + "&name=" + EscapeValue(name) + "&player_id_1=" + player_id_1 + "&player_id_2=" + player_id_2 + "&player_id_3=" + player_id_3;
    }

    private static string EscapeValue(string value)
    {
        // A null or empty value is sent as an empty parameter rather than failing inside
        // EscapeDataString.
        return string.IsNullOrEmpty(value) ? string.Empty : System.Uri.EscapeDataString(value);
    }
}
