/*
 * Shows a share window with four share buttons (QQ, WeChat, Qzone and WeChat Moments) and a close
 * button. Each share handler swaps the button panel for a tip panel and starts a coroutine. The
 * coroutine waits for the end of the frame, writes the whole screen to a PNG in persistent data
 * and restores the panels. It then passes three localized strings to the matching PluginRequest
 * share method. curTipId is set by the click handler and read again inside the coroutine, so it
 * carries the tip text id across the frame. RewardForShareSuc is a separate step that closes the
 * window and grants the share reward when GameData allows it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
public class ShareWindow : SingletonWindow<ShareWindow>
{
    private GameObject btnPanel;
    private GameObject sharePanel;
    private GameObject btnclose;
    private UILabel lb_tips;
    /// <summary>
    /// Multilingual id of the tip shown while capturing; each share handler sets it before starting
    /// its coroutine, and the coroutine reads it again for the plugin text.
    /// </summary>
    private int curTipId = 0;

    public ShareWindow()
        : base(WindowDef.LayerType.Message1)
    {

    }

    public override string Bundle
    {
        get
        {
            return "ShareWindow";
        }
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            Reflesh();
        }
    }

    public void Reflesh()
    {

    }

    public override void Close()
    {
        base.Close();
    }

    protected override void OnStart()
    {
        base.OnStart();
        // lb_tips sits under the share panel, so it is only visible while that panel is active.
        btnPanel = Find("AnchorBottom/Panel");
        sharePanel = Find("share");
        lb_tips = this.Find<UILabel>("share/AnchorBR/lb_tips");
        btnclose = Find("AnchorBottom/Panel/AnchorTR/btn_close");
        Register(btnclose).onClick = OnClickClose;
        Register(Find("AnchorBottom/Panel/btn_shareQQ")).onClick = OnClickShareQQ;
        Register(Find("AnchorBottom/Panel/btn_shareWX")).onClick = OnClickShareWX;
        Register(Find("AnchorBottom/Panel/btn_shareQzone")).onClick = OnClickShareQzone;
        Register(Find("AnchorBottom/Panel/btn_friend")).onClick = OnClickShareWXFriend;
    }

    //关闭
    private void OnClickClose(GameObject go)
    {
        Logger.Debug("OnClickClose");
        Close();
    }
    //分享QQ
    private void OnClickShareQQ(GameObject go)
    {
        // The panels are swapped in this frame so that the end-of-frame capture shows the tip
        // panel instead of the share buttons.
        curTipId = 108;
        lb_tips.text = ConfigMultilingualDataMgr.Get(curTipId).value;
        sharePanel.SetActive(true);
        btnPanel.SetActive(false);
        // Set before the coroutine starts, so the reward type is already on PluginResponse when
        // the share call is made.
        PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_MainShare;
        // The other three handlers repeat these steps and differ only in which coroutine they
        // start; all use the same tip id and reward type.
        StartCoroutine(QQUploadPNG());
    }
    //分享微信
    private void OnClickShareWX(GameObject go)
    {
        curTipId = 108;
        lb_tips.text = ConfigMultilingualDataMgr.Get(curTipId).value;
        sharePanel.SetActive(true);
        btnPanel.SetActive(false);
        PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_MainShare;
        StartCoroutine(WXUploadPNG());
    }
    //分享QQ空间
    private void OnClickShareQzone(GameObject go)
    {
        curTipId = 108;
        lb_tips.text = ConfigMultilingualDataMgr.Get(curTipId).value;
        sharePanel.SetActive(true);
        btnPanel.SetActive(false);
        PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_MainShare;
        StartCoroutine(QzoneUploadPNG());
    }
    //分享微信朋友圈
    private void OnClickShareWXFriend(GameObject go)
    {
        curTipId = 108;
        lb_tips.text = ConfigMultilingualDataMgr.Get(curTipId).value;
        sharePanel.SetActive(true);
        btnPanel.SetActive(false);
        PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_MainShare;
        StartCoroutine(WXMomentUploadPNG());
    }

    /// <summary>
    /// Captures the screen and shares to QQ; the three coroutines below repeat this flow and differ
    /// only in the PluginRequest method called at the end.
    /// </summary>
    IEnumerator QQUploadPNG()
    {
        // ReadPixels has to run after rendering has finished, and waiting for the end of the frame
        // also lets the panel swap done by the click handler be drawn first.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;

        // RGB24 without mipmaps at exact screen size; a 1080x1920 screen gives 1080*1920*3 bytes
        // of raw pixels before PNG encoding.
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        // Only the encoded bytes are needed from here on, so the full-screen texture is destroyed
        // now rather than left alive after each share.
        UnityEngine.Object.Destroy(tex);
        //将字节数组写入文件夹
        string filename = Application.persistentDataPath + "/Screenshot.png";
        // Every share writes to this same path, so each capture replaces the previous
        // Screenshot.png.
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("截屏了一张照片: {0}", filename));
        // The button panel is back before the plugin is called, whatever the share call then does.
        sharePanel.SetActive(false);
        btnPanel.SetActive(true);
        // The three arguments are multilingual entries 107, curTipId and 106; the file path is not
        // passed in this call.
        PluginRequest.Instance.OnQQShare(ConfigMultilingualDataMgr.Get(107).value, ConfigMultilingualDataMgr.Get(curTipId).value, ConfigMultilingualDataMgr.Get(106).value);
    }


    IEnumerator WXUploadPNG()
    {
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        UnityEngine.Object.Destroy(tex);
        //将字节数组写入文件夹
        string filename = Application.persistentDataPath + "/Screenshot.png";
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("截屏了一张照片: {0}", filename));
        sharePanel.SetActive(false);
        btnPanel.SetActive(true);
        PluginRequest.Instance.OnWechatShare(ConfigMultilingualDataMgr.Get(107).value, ConfigMultilingualDataMgr.Get(curTipId).value, ConfigMultilingualDataMgr.Get(106).value);
    }


    IEnumerator QzoneUploadPNG()
    {
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        UnityEngine.Object.Destroy(tex);
        //将字节数组写入文件夹
        string filename = Application.persistentDataPath + "/Screenshot.png";
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("截屏了一张照片: {0}", filename));
        sharePanel.SetActive(false);
        btnPanel.SetActive(true);
        PluginRequest.Instance.OnQQzoneShare(ConfigMultilingualDataMgr.Get(107).value, ConfigMultilingualDataMgr.Get(curTipId).value, ConfigMultilingualDataMgr.Get(106).value);
    }


    IEnumerator WXMomentUploadPNG()
    {
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;

        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        byte[] bytes = tex.EncodeToPNG();
        UnityEngine.Object.Destroy(tex);
        //将字节数组写入文件夹
        string filename = Application.persistentDataPath + "/Screenshot.png";
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("截屏了一张照片: {0}", filename));
        sharePanel.SetActive(false);
        btnPanel.SetActive(true);
        PluginRequest.Instance.OnWechatMoments(ConfigMultilingualDataMgr.Get(107).value, ConfigMultilingualDataMgr.Get(curTipId).value, ConfigMultilingualDataMgr.Get(106).value);
    }

    /// <summary>
    /// Closes the window first and grants the reward only if GameData still allows a share reward.
    /// The share reward state and the main window's top-right buttons are refreshed in either case.
    /// </summary>
    public void RewardForShareSuc()
    {
        Close();
        if (GameData.globalData.CanShareReward())
        {
            List<ItemData> mList = new List<ItemData>();
            // share_reward needs at least two ints: index 0 is the item config id and index 1 the
            // count. For example, {5, 10} gives 10 of item 5, which is shown in RewardWindow and
            // reported to the plugin.
            var cid = ConfigItemDataMgr.Get(ConfigConstantDataMgr.GetInts("share_reward")[0]);
            mList.Add(new ItemData(cid.id, ConfigConstantDataMgr.GetInts("share_reward")[1]));
            // The item goes straight into GameData; mList only feeds the reward display.
            GameData.AddItem(cid.id, ConfigConstantDataMgr.GetInts("share_reward")[1]);
            SingletonWindow<RewardWindow>.Instance.Open(mList, ConfigMultilingualDataMgr.Get(17).value);
            PluginRequest.Instance.GetItem(cid.id+"", cid.name, ConfigConstantDataMgr.GetInts("share_reward")[1], "分享奖励");
        }
        // Runs whether or not a reward was granted, so every call refreshes the share reward
        // state.
        GameData.globalData.RefleshShareReward();
        // btns_tr is reached through the main window, so it is refreshed only when that instance
        // exists and is open.
        if (SingletonWindow<MainWindow>.Instance != null && SingletonWindow<MainWindow>.Instance.IsOpened)
        {
            SingletonWindow<MainWindow>.Instance.btns_tr.Reflesh();
        }
    }
}
