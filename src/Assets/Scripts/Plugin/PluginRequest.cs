/*
 * Forwards requests to methods of the current Android activity through Unity's Java bridge. Each
 * public method passes a method name and its arguments to Call, which fetches
 * UnityPlayer.currentActivity and invokes that method by name.
 */
using UnityEngine;

// 调用安卓SDK（登录、支付、广告、分享、统计），结果由PluginResponse收到
public class PluginRequest : Singleton<PluginRequest>
{
    public static bool isNeedLoadRewardAd;
    public static bool KupaoPauseState;

    static void Call(string method, params object[] args)
    {
        // Both Java references are disposed after each call, so no handle is kept between calls.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Arguments go across in order, so the Java method must accept the same count and
                // types; paymentSuccess, for example, sends a string, a string and a float.
                jo.Call(method, args);
            }
        }
    }

    /// <summary>
    /// These calls invoke the Java method with no parameters.
    /// </summary>
    public void Login() { Call("Login"); }
    public void ExitGame() { Call("ExitGame"); }
    public void ShowMoreGame() { Call("ShowMoreGame"); }
    public void OnGamePause() { Call("OnGamePause"); }

    // 支付：回调 PurchaseSuc("id#...") 或 PurchaseFail
    public void Purchase(ConfigPurchaseData data, string extra = "")
    {
        // Sends the config id as text, followed by the store product id, name, price and the extra
        // string.
        Call("Purchase", data.id.ToString(), data.app_product_id, data.name, data.price, extra);
    }
    public void OnRestorePurchase() { Call("OnRestorePurchase"); }
    public void paymentSuccess(string orderId, string name, float yuan) { Call("paymentSuccess", orderId, name, yuan); }

    // 激励视频：回调 RewardForAd
    public void OnShowReward() { Call("OnShowReward"); }

    /// <summary>
    /// The share calls pass title, description and link text unchanged.
    /// </summary>
    public void OnQQShare(string title, string desc, string url) { Call("OnQQShare", title, desc, url); }
    public void OnQQzoneShare(string title, string desc, string url) { Call("OnQQzoneShare", title, desc, url); }
    public void OnWechatShare(string title, string desc, string url) { Call("OnWechatShare", title, desc, url); }
    public void OnWechatMoments(string title, string desc, string url) { Call("OnWechatMoments", title, desc, url); }

    public void SumbitExchangeCode(string code, string deviceId) { Call("SumbitExchangeCode", code, deviceId); }
    public void SumbitPlayerInfo(string deviceId, string name, int level, int type) { Call("SumbitPlayerInfo", deviceId, name, level, type); }

    // 统计
    public void OnEvent(string name, string desc = "") { Call("OnEvent", name, desc); }
    public void GetItem(string id, string name, int num, string reason) { Call("GetItem", id, name, num, reason); }
    public void ConsumeItem(string id, string name, int num, string reason) { Call("ConsumeItem", id, name, num, reason); }
    public void BuyItem(string id, string name, int num, int price, string currency, string reason) { Call("BuyItem", id, name, num, price, currency, reason); }
    /// <summary>
    /// The task type enum is cast to int before it crosses to Java.
    /// </summary>
    public void BeginTask(string desc, DCTaskType type) { Call("BeginTask", desc, (int)type); }
    public void CompleteTask(string desc) { Call("CompleteTask", desc); }
    public void BeginLevel(string level) { Call("BeginLevel", level); }
    public void CompleteLevel(string level) { Call("CompleteLevel", level); }
    public void FailLevel(string level, string reason) { Call("FailLevel", level, reason); }
    public void CancelLevel(string level) { Call("CancelLevel", level); }
}
