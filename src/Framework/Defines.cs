/*
 * Holds build-wide constants and small lookups: the platform id, the channel id set from the SDK,
 * the server base address, the version text, enum ids and unscaled time readers.
 */
using System;

public static class GameDef
{
    // 6：安卓包（界面资源无 _IOS 后缀）；7：iOS
    public const int PlatformId = 6;
    // 带分享、广告奖励的包
    public const bool IsIosOrTiny = true;

    // 渠道号，由SDK回传
    public static string ChannelId = string.Empty;

    public static string ServerUrl
    {
        get
        {
            // The environment variable overrides the built-in local default. Either way, a slash
            // is appended only when missing, so abc becomes abc/.
            string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(url))
            {
                url = "http://127.0.0.1:18080/";
            }
            return url.EndsWith("/") ? url : url + "/";
        }
    }

    public static string GetVersion()
    {
        return "1.0.0";
    }
}

public enum ChannelDef
{
    Channel_AnZhi_Android_Id = 6,
    Channel_JalsaLor_Android_Id = 7,
}

public static class PluginDefine
{
    public enum PlatformDefine
    {
        SDK = 6,
    }
}

public static class CommonDefine
{
    public enum JobType
    {
        Defense = 2,
    }
}

// 多语言表id
public enum MultilingualConts
{
    /// <summary>
    /// Members after an explicit value count up from it, so G1002 is 1002 and G1016 is 1016; 1014
    /// and 1017 have no member.
    /// </summary>
    G1001 = 1001, G1002, G1003, G1004, G1005, G1006, G1007, G1008, G1009, G1010, G1011, G1012, G1013,
    G1015 = 1015, G1016,
    G1018 = 1018, G1019,
}

public static class TimeMgr
{
    // 不受timeScale影响的时间
    public static float time
    {
        get { return UnityEngine.Time.realtimeSinceStartup; }
    }

    public static float deltaTime
    {
        get { return UnityEngine.Time.unscaledDeltaTime; }
    }
}
