/*
 * Turns the server's ranking reply into RankInfo entries plus the player's own rank, then stores
 * both in GameData and opens the ranking window. The request, the reply and the parser all use the
 * action "rank/get?", and the request sends only the id as its query.
 */
using UnityEngine;
using CodeTitans.JSon;
using System.Collections.Generic;

public class GetRankInfoHandle : HttpHandleBase
{
    public override bool Excute(HttpPacketBase packet)
    {
        BusyWindow.Instance.Close();

        GetRankInfoPktAck ack = packet as GetRankInfoPktAck;
        // A new list is built from the reply's entries, so later edits to ack.rank_list leave the
        // stored list unchanged, though the RankInfo objects themselves are shared.
        GameData.SetRankDatas(new List<RankInfo>(ack.rank_list));
        GameData.globalData.lastRank = ack.player_rank;

        if (SingletonWindow<MainWindow>.Instance != null && SingletonWindow<MainWindow>.Instance.IsOpened)
        {
            SingletonWindow<MainWindow>.Instance.btns_tr.ShowRankBtn(false);
        }

        SingletonWindow<RankWindow>.Instance.Open();



        return true;
    }
    public override string GetAction()
    { return "rank/get?"; }
}

public class GetRankInfoPktAck : HttpPacketBase
{
    public List<RankInfo>   rank_list;
    public int player_rank;
    public GetRankInfoPktAck()
    {
        action_ = "rank/get?";
        rank_list = new List<RankInfo>();
    }
}

public class GetRankInfoPktFactory : HttpPacketFactory
{
	public override HttpPacketBase Create(CodeTitans.JSon.IJSonObject json)
	{
		GetRankInfoPktAck packet = new GetRankInfoPktAck();
		// Top-level "rank" holds the player's own position, and each element of "data" becomes one
		// RankInfo.
		packet.player_rank = json["rank"].Int32Value;
	
		IJSonObject array_rank_info = json["data"];

		// An empty "data" array leaves rank_list empty rather than null, since the constructor
		// already allocated it.
		for (int i = 0; i < array_rank_info.Count; ++i)
		{
			IJSonObject rank_info = array_rank_info[i];
			RankInfo r = new RankInfo();
			r.name = rank_info["name"].StringValue;
			r.device_id = rank_info["device_id"].StringValue;
			r.score = rank_info["score"].Int32Value;
			r.player_id_1 = rank_info["player_id_1"].Int32Value;
			r.player_id_2 = rank_info["player_id_2"].Int32Value;
			r.player_id_3 = rank_info["player_id_3"].Int32Value;		
			r.rank = rank_info["rank"].Int32Value;
			packet.rank_list.Add(r);
		}
		return packet;
}	
	public override string GetPacketAction()
	{
		return "rank/get?";
	}
}

public class GetRankInfoPktReq : HttpPacketBase
{
    public string id;
	public GetRankInfoPktReq() 
	{ 
		action_ = "rank/get?";  
	}
	public override string GetRequire()
	{
		// With id "42" the query is "id=42"; the value is appended as is.
		return "id=" + id;
	}
}
