/*
 * Keeps game time as the device clock plus an offset. SetGameTime stores the difference between
 * server and device, and after that seconds and dateTime follow server time. SyncServerTime asks
 * the server at most once per 10 seconds until it is synchronized.
 */
using System;

// 游戏时钟：未与服务器同步前用本机时间，同步后按服务器时间推算
public class Clock : Singleton<Clock>
{
    private long m_offset;
    private bool m_synchronized;
    private long m_syncRequestTime;

    // 本机时间（秒）
    public long ClientSeconds
    {
        get { return Utils.UnixNowTicksInSecond(); }
    }

    // 游戏时间（秒）
    public long seconds
    {
        get { return ClientSeconds + m_offset; }
    }

    public DateTime dateTime
    {
        get { return GetTime(seconds); }
    }

    public DateTime GetTime(long timestamp)
    {
        return (Utils.UnixEpoch + TimeSpan.FromSeconds(timestamp)).ToLocalTime();
    }

    public bool IsTimeSynchronized()
    {
        return m_synchronized;
    }

    // 服务器回传的时间
    public void SetGameTime(int timestamp)
    {
        // Example: the server sends 1000 and the device reads 990, so the offset becomes 10 and
        // seconds stays 10 ahead of the device clock.
        m_offset = timestamp - ClientSeconds;
        m_synchronized = true;
    }

    // 向服务器请求时间；已同步或请求未超时(10秒)时不重复发送
    public void SyncServerTime()
    {
        if (m_synchronized || ClientSeconds - m_syncRequestTime < 10)
        {
            return;
        }
        m_syncRequestTime = ClientSeconds;
        Singleton<HttpSession>.Instance.SendGet(new SyncTimePktReq());
    }
}
