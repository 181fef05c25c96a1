// Stand-in for the game's HTTP server (server time, score ranking, renaming), kept in memory on loopback.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

public class GameServer
{
    const int Top = 100;
    class Entry { public string id, name; public int score, h1, h2, h3; public long seq; }

    readonly HttpListener m_listener = new HttpListener();
    readonly Dictionary<string, Entry> m_players = new Dictionary<string, Entry>();
    long m_seq;

    public static GameServer Start(int port)
    {
        var s = new GameServer();
        s.m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        s.m_listener.Start();
        new Thread(s.Loop) { IsBackground = true, Name = "GameServer" }.Start();
        return s;
    }

    public void Stop()
    {
        m_listener.Close();
    }

    void Loop()
    {
        // a request cut off by Stop ends the loop instead of the process
        while (m_listener.IsListening)
            try { Answer(m_listener.GetContext()); }
            catch (Exception) { }
    }

    void Answer(HttpListenerContext ctx)
    {
        var path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
        var q = HttpUtility.ParseQueryString(ctx.Request.Url.Query);
        object answer = path.EndsWith("base/currentTime") ? new { error_code = 0, time = DateTimeOffset.UtcNow.ToUnixTimeSeconds() }
            : path.EndsWith("rank/send") ? Send(q)
            : path.EndsWith("rank/get") ? RankOf(q["id"])
            : path.EndsWith("modifyname") ? Rename(q)
            : null;
        var body = Encoding.UTF8.GetBytes(answer == null ? "{\"error_code\":404}" : JsonSerializer.Serialize(answer));
        ctx.Response.StatusCode = answer == null ? 404 : 200;
        ctx.Response.ContentType = "application/json; charset=utf-8";
        ctx.Response.ContentLength64 = body.Length;
        ctx.Response.OutputStream.Write(body, 0, body.Length);
        ctx.Response.Close();
    }

    static int Int(NameValueCollection q, string key)
    {
        int v;
        return int.TryParse(q[key], out v) ? v : 0;
    }

    // keeps the best score (and the heroes it was made with); the name is always taken
    object Send(NameValueCollection q)
    {
        var id = q["id"] ?? "";
        Entry e;
        if (!m_players.TryGetValue(id, out e))
            m_players[id] = e = new Entry { id = id, name = "", score = -1 };
        int score = Int(q, "score");
        if (score > e.score)
        {
            e.score = score; e.h1 = Int(q, "player_id_1"); e.h2 = Int(q, "player_id_2"); e.h3 = Int(q, "player_id_3");
            e.seq = ++m_seq;
        }
        if (!string.IsNullOrEmpty(q["name"]))
            e.name = q["name"];
        return RankOf(id);
    }

    object RankOf(string id)
    {
        var ranked = m_players.Values.OrderByDescending(p => p.score).ThenBy(p => p.seq).ToList();
        int rank = ranked.FindIndex(p => p.id == id) + 1;
        return new
        {
            error_code = 0,
            status_code = rank == 1 ? 101 : rank > 0 && rank <= Top ? 102 : 103,
            rank,
            data = ranked.Take(Top).Select((p, i) => new { p.name, device_id = p.id, p.score, player_id_1 = p.h1, player_id_2 = p.h2, player_id_3 = p.h3, rank = i + 1 }),
        };
    }

    object Rename(NameValueCollection q)
    {
        Entry e;
        bool ok = m_players.TryGetValue(q["id"] ?? "", out e) && !string.IsNullOrEmpty(q["name"]);
        if (ok)
            e.name = q["name"];
        return new { error_code = 0, status_code = ok ? 104 : 105 };
    }
}
