// Stand-in for the Android activity's native SDK side (login, billing, rewarded ads, share, analytics), answering through UnitySendMessage("PluginResponse", ...).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Activity
{
    public const string ClassName = "com.game.Activity";
    public static TextWriter Log;
    // billing answers unpaid; only a test's own call may set this to have the next purchase paid
    public static bool PayNextPurchase;

    public static object Handle(string member, object[] args)
    {
        string text = string.Join("#", args.Select(a => Convert.ToString(a, CultureInfo.InvariantCulture)));
        Log?.WriteLine("sdk: " + member + "(" + text + ")");
        switch (member)
        {
            case "Login":
                EngineHost.SendMessage("PluginResponse", "LoginSuc", "");
                break;
            case "ExitGame":
                EngineHost.SendMessage("PluginResponse", "ExitGame", "");
                break;
            case "Purchase":
                EngineHost.SendMessage("PluginResponse", PayNextPurchase ? "PurchaseSuc" : "PurchaseFail", PayNextPurchase ? text : "unpaid");
                PayNextPurchase = false;
                break;
            case "OnShowReward":
                EngineHost.SendMessage("PluginResponse", "RewardForAd", "");
                break;
            case "OnQQShare": case "OnQQzoneShare": case "OnWechatShare": case "OnWechatMoments":
                EngineHost.SendMessage("PluginResponse", "ShareSuc", "");
                break;
        }
        return null;
    }
}
