/*
 * Sends game requests as HTTP GETs on a thread-pool task and hands each reply, or null on failure,
 * to an HttpDispatch that processes it on the main thread. The dispatcher is created on the first
 * send, and Pending counts the requests whose replies are not posted yet.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

//游戏服务器会话：GET 请求在后台发出，应答文本交给 HttpDispatch 在游戏帧中解析处理
public class HttpSession : Singleton<HttpSession>
{
    private static readonly HttpClient ms_client = new HttpClient();
    private HttpDispatch m_dispatch;
    private int m_pending;

    //已发出、应答还没交给 HttpDispatch 的请求数
    public int Pending
    {
        get { return Volatile.Read(ref m_pending); }
    }

    public void SendGet(HttpPacketBase packet)
    {
        if (m_dispatch == null)
        {
            m_dispatch = new HttpDispatchFactory().Create(this);
        }
        string action = packet.action_;
        string url = GameDef.ServerUrl + action + packet.GetRequire();
        // Captured in a local so the task posts to this dispatcher.
        HttpDispatch dispatch = m_dispatch;
        Interlocked.Increment(ref m_pending);
        Task.Run(async () =>
        {
            string text = null;
            try
            {
                text = await ms_client.GetStringAsync(url);
            }
            catch (Exception e)
            {
                Logger.Error("GET {0} failed: {1}", url, e.Message);
            }
            dispatch.Post(action, text);
            // Decremented after Post, so a Pending of zero means every reply is already queued in
            // the dispatcher.
            Interlocked.Decrement(ref m_pending);
        });
    }
}
