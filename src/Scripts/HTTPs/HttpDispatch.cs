/*
 * Moves HTTP replies from background threads onto the main thread. Post only enqueues the action
 * and reply text into a concurrent queue. Update drains that queue every frame, parses each
 * reply's JSON with the factory registered for its action, and passes the packet to the matching
 * handler. A null reply or any parse failure closes the busy window and opens a network-error tip
 * instead. HttpDispatchFactory builds one dispatcher on a persistent object and registers four
 * factory and handler pairs on it.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using CodeTitans.JSon;
using UnityEngine;

//把后台收到的应答放到游戏帧中：按 action 找工厂解析 json，再交给处理者
public class HttpDispatch : MonoBehaviour
{
    private Dictionary<string, HttpPacketFactory> m_factories = new Dictionary<string, HttpPacketFactory>();
    private Dictionary<string, HttpHandleBase> m_handles = new Dictionary<string, HttpHandleBase>();
    private ConcurrentQueue<KeyValuePair<string, string>> m_replies = new ConcurrentQueue<KeyValuePair<string, string>>();

    public void Register(HttpPacketFactory factory, HttpHandleBase handle)
    {
        m_factories[factory.GetPacketAction()] = factory;
        m_handles[handle.GetAction()] = handle;
    }

    //后台线程调用，text 为 null 表示请求失败
    public void Post(string action, string text)
    {
        // Enqueue is the only work done here, since the caller runs on a background thread; all
        // parsing and UI work happens in Update.
        m_replies.Enqueue(new KeyValuePair<string, string>(action, text));
    }

    void Update()
    {
        KeyValuePair<string, string> reply;
        while (m_replies.TryDequeue(out reply))
        {
            HttpPacketBase packet = null;
            if (reply.Value != null)
            {
                try
                {
                    IJSonObject json = new JSonReader().ReadAsJSonObject(reply.Value);
                    packet = m_factories[reply.Key].Create(json);
                    // error_code defaults to 0 when the reply has no such field.
                    packet.error_code = json.Contains("error_code") ? json["error_code"].Int32Value : 0;
                }
                catch (System.Exception e)
                {
                    Logger.Error("bad reply of {0}: {1}", reply.Key, e.Message);
                }
            }
            if (packet == null)
            {
                BusyWindow.Instance.Close();
                TipsWindow.Open("请检查网络连接是否正常");
                continue;
            }
            m_handles[reply.Key].Excute(packet);
        }
    }
}

//会话的分发器：挂在常驻对象上，注册游戏的各个包
public class HttpDispatchFactory : IHttpDispatchFactory
{
    public HttpDispatch Create(HttpSession session)
    {
        GameObject go = new GameObject("HttpDispatch");
        Object.DontDestroyOnLoad(go);
        HttpDispatch dispatch = go.AddComponent<HttpDispatch>();
        dispatch.Register(new SyncTimePktFactory(), new SyncTimeHandle());
        dispatch.Register(new GetRankInfoPktFactory(), new GetRankInfoHandle());
        dispatch.Register(new SendScorePktFactory(), new SendScoreHandle());
        dispatch.Register(new ModifyNamePktFactory(), new ModifyNameHandle());
        return dispatch;
    }
}
