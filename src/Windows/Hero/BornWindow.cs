/*
 * Shows newly obtained heroes one at a time in a full-screen presentation with effects, and offers
 * screenshot sharing. Open queues a hero id in playerIds and opens the window. On activation,
 * Reflesh closes the main, map, hero and shop windows, remembers in mapOpen or heroOpen what to
 * restore, loads the head hero's model and starts PlayHulu. The close button is ignored until
 * PlayHulu sets done. It then dequeues the hero and either shows the next one or calls Close,
 * which restores windows and cameras. Each share button pauses time, captures the screen at the
 * end of the frame, resumes time and calls the matching share plugin.
 */
using UnityEngine;
using System;
using System.Collections; 
using System.Collections.Generic; 
using System.IO;

public class BornWindow : SingletonWindow<BornWindow>
{
    UILabel lb_tips;
    GameObject lb_share;
    GameObject Mask;//灰色遮罩,防止播抽卡动画的时候，点返回墙冒
    GameObject share;
    GameObject bg;
    /// <summary>
    /// Picked by a share button and read again by its capture coroutine, so the tip on screen and
    /// the tip sent with the share match.
    /// </summary>
    int curTipId;

    /// <summary>
    /// Set by Reflesh and read by Close to decide what to reopen. OnActive clears them only when
    /// the window activates, so they survive the Reflesh calls for later heroes in the queue; by
    /// then the map is already closed and won't set the flag again.
    /// </summary>
    public static bool mapOpen;
    public static bool heroOpen = false; 
    /// <summary>
    /// Queue of heroes waiting to be shown; Reflesh shows playerIds[0] and OnClickClose removes it.
    /// </summary>
    List<int> playerIds = new List<int>(); 
    int m_playerId;
    /// <summary>
    /// Model of the hero currently shown, set by ShowSinglePlayer's callback.
    /// </summary>
    GameObject obj;

    bool done; // 动画播放完了

    /// <summary>
    /// Effect instances kept across shows; PlayHulu reuses them once they exist.
    /// </summary>
    GameObject levelEff; 
    bool hasLevelEff; 
    GameObject levelEff2;
    bool hasLevelEff2;
    GameObject btn_close;
    
    public BornWindow() : base(WindowDef.LayerType.Panel2)
    {

    }
    public override string Bundle
    {
        get { return "BornWindow"; }
    }
    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        // Clears the restore flags before Reflesh sets them from whichever windows are open now.
        if (active)
        {
            AudioManager.PlayAudio(7); 
            mapOpen = false;
            heroOpen = false; 
            Reflesh(); 
        }
    }

    /// <summary>
    /// Heroes already dismissed in this run; Open clears it and OnClickClose appends each one it
    /// removes from the queue.
    /// </summary>
    List<int> _playerIds = new List<int>(); 
    public void Open(int playerId)
    {
        // The id is queued, not shown directly; Reflesh shows only playerIds[0].
        playerIds.Add(playerId); 
        AudioManager.PlayHeroChange(playerId); 
        _playerIds.Clear(); 
        base.Open(); 
    }
    public void Reflesh()
    {
        if(obj!=null)
        {
            obj.SetActive(false); 
        }

        SingletonWindow<MainFrameTopWindow>.Instance.Close();

        // The map window takes precedence over the hero card window, so Reflesh sets at most one
        // of mapOpen and heroOpen, and Close restores that one.
        if (SingletonWindow<MapWindow>.Instance != null && SingletonWindow<MapWindow>.Instance.IsOpened)
        {
            mapOpen = true;
            SingletonWindow<MapWindow>.Instance.Close(); 
            SingletonWindow<MainWindow>.Instance.Close(); 
        }
        else if (SingletonWindow<HeroCardWindow>.Instance !=null && SingletonWindow<HeroCardWindow>.Instance.IsOpened)
        {
            heroOpen = true; 
            SingletonWindow<HeroCardWindow>.Instance.Close(); 
        }

        if (SingletonWindow<NewSignGiftWindow>.Instance != null && SingletonWindow<NewSignGiftWindow>.Instance.IsOpened)
        {
            SingletonWindow<NewSignGiftWindow>.Instance.Close(); 
        }

        if (SingletonWindow<GiftBagWindow>.Instance.IsOpened)
        {
            SingletonWindow<GiftBagWindow>.Instance.Close(); 
        }

        if (SingletonWindow<PurchaseWindow>.Instance.IsOpened)
        {
            SingletonWindow<PurchaseWindow>.Instance.Close();
        }

        if (SingletonWindow<HeroSetWindow>.Instance.IsOpened)
        {
            SingletonWindow<HeroSetWindow>.Instance.OnClose(); 
        }

        if (SingletonWindow<ExchangeWindow>.Instance != null && SingletonWindow<ExchangeWindow>.Instance.IsOpened)
        {
            SingletonWindow<ExchangeWindow>.Instance.Close(); 
        }
        // Blocks the close button until PlayHulu for this hero finishes.
        done = false;
         
        
        m_playerId = playerIds[0]; 
        // The model arrives through a callback, so obj is set and PlayHulu starts only once it is
        // ready.
        MainWindow_Player.ShowSinglePlayer(playerIds[0], (GameObject go) =>
        {
            obj = go; 
            go.SetActive(true);
            obj.GetComponent<CityPlayer>().ShowShadow(false); 
            StartCoroutine(PlayHulu()); 
        }, false);
        SingletonWindow<MainWindow>.Instance.Close();
        SingletonWindow<MainWindow>.Instance.SetCamera("born_camera");
        // Camera depths move up while the hero is shown (-1.5 and -1.4) and back down in Close (-3
        // and -2.8); Camera2 stays just above Camera in both.
        Camera cam = GameObject.Find("roles").transform.Find("Camera").GetComponent<Camera>();

        cam.depth = -1.5f;
        cam = GameObject.Find("roles").transform.Find("Camera2").GetComponent<Camera>();
        cam.depth = -1.4f; 
        share.SetActive(false); 
        lb_share.SetActive(GameData.globalData.CanOtherShareReward()); 

        // The share buttons under AnchorB/Panel show only when GameDef.IsIosOrTiny is true.
        bg.SetActive(GameDef.IsIosOrTiny); 
    }

    public override void Close()
    {
        base.Close();  
        obj.SetActive(false);
        obj.GetComponent<CityPlayer>().ShowShadow(true); 
        SingletonWindow<MainFrameTopWindow>.Instance.Open();
        SingletonWindow<MainWindow>.Instance.Open(); 
        SingletonWindow<MainWindow>.Instance.SetCamera("main_camera");
        // mapOpen wins over heroOpen; the hero card reopens on m_playerId, the last hero shown.
        if (mapOpen)
        {
            SingletonWindow<MapWindow>.Instance.Open();  
        }
        else if(heroOpen)
        {
            MainWindow_Player.HideAllPlayer(); 
            SingletonWindow<MainWindow>.Instance.SetCamera("hero_camera");
            SingletonWindow<HeroCardWindow>.Instance.OpenDefault(m_playerId);
        }

        Camera cam = GameObject.Find("roles").transform.Find("Camera").GetComponent<Camera>(); 
        cam.depth = -3f; 

        cam = GameObject.Find("roles").transform.Find("Camera2").GetComponent<Camera>();
        cam.depth = -2.8f; 
    }

    protected override void OnStart()
    {
        base.OnStart();
        Mask = Find("AnchorCenter/Panel2/mask"); 
        bg = Find("AnchorB/Panel/"); 
        share = Find("share");
        lb_tips = Find<UILabel>("share/AnchorBR/lb_tips"); 

        btn_close = Find("AnchorTR/btn_close"); 
        lb_share = Find("AnchorB/Panel/lb_share");
        Register(btn_close).onClick = OnClickClose;
        Register(Find("AnchorB/Panel/btn_shareQQ")).onClick = OnClickShareQQ;
        Register(Find("AnchorB/Panel/btn_shareWX")).onClick = OnClickShareWX;
        Register(Find("AnchorB/Panel/btn_shareQzone")).onClick = OnClickShareQzone;
        Register(Find("AnchorB/Panel/btn_friend")).onClick = OnClickShareWXFriend;
    }

    public void OnClickClose(GameObject go)
    {
        // Clicks during the intro animation are dropped.
        if(!done)
        {
            return; 
        }
        // Example: with the queue [3, 7], the first click moves 3 to _playerIds and Reflesh shows
        // 7; the next click empties the queue and closes the window.
        _playerIds.Add(playerIds[0]); 
        playerIds.RemoveAt(0); 
        if (playerIds.Count <= 0)
        {
            Close(); 
        }
        else
        {
            Reflesh(); 
        }
    }

    void OnClickShareQQ(GameObject go)
    {
        // Shows the tip overlay, hides the buttons and the close button so the capture shows only
        // the hero and tip, and sets timeScale to 0; the coroutine restores all of these. The
        // other three share handlers differ only in the coroutine they start.
        curTipId = Utils.Rnd(98, 101);
        lb_tips.text = ConfigMultilingualDataMgr.Get(curTipId).value;
        share.SetActive(true); 
        bg.SetActive(false); 
        btn_close.SetActive(false); 
        obj.GetComponent<CityPlayer>().PlayStay(1); 
        // Records the pending share reward type on PluginResponse before the share call.
        PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_OtherShare;
        Time.timeScale = 0;
        StartCoroutine(QQUploadPNG());
    }
    void OnClickShareWX(GameObject go)
    {
        curTipId = Utils.Rnd(98, 101);
        lb_tips.text = ConfigMultilingualDataMgr.Get(curTipId).value;
        share.SetActive(true);
        bg.SetActive(false);
        btn_close.SetActive(false);
        obj.GetComponent<CityPlayer>().PlayStay(1);
        PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_OtherShare;
        Time.timeScale = 0;
        StartCoroutine(WXUploadPNG());
    }
    void OnClickShareQzone(GameObject go)
    {
        curTipId = Utils.Rnd(98, 101);
        lb_tips.text = ConfigMultilingualDataMgr.Get(curTipId).value;
        share.SetActive(true);
        bg.SetActive(false);
        btn_close.SetActive(false);
        obj.GetComponent<CityPlayer>().PlayStay(1);
        PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_OtherShare;
        Time.timeScale = 0;
        StartCoroutine(QzoneUploadPNG());
    }
    void OnClickShareWXFriend(GameObject go)
    {
        curTipId = Utils.Rnd(98, 101);
        lb_tips.text = ConfigMultilingualDataMgr.Get(curTipId).value;
        share.SetActive(true);
        bg.SetActive(false);
        btn_close.SetActive(false);
        obj.GetComponent<CityPlayer>().PlayStay(1);
        PluginResponse.Instance.curShareRewardType = PluginResponse.ShareRewardType.Type_OtherShare;
        Time.timeScale = 0;
        StartCoroutine(WXMomentUploadPNG());
    }

    IEnumerator PlayHulu()
    {
        // 光效1 
        
        if(hasLevelEff && levelEff != null)
        {
            Utils.PlayEffect(levelEff, true); 
        }else
        {
            // When no instance exists yet, the effect is loaded and instantiated under the window
            // in the load callback.
            hasLevelEff = true; 
            Singleton<AssetMgr>.Instance.LoadEffect("role_juesegoumai_effect01", (prefab) =>
            {
                levelEff = Utils.Instantiate(prefab, Wnd.transform, false); 
                levelEff.transform.position = Vector3.zero; 
                Utils.PlayEffect(levelEff, true); 
            }, false); 
        }

        
        if(hasLevelEff2 && levelEff2 != null)
        {
            Utils.PlayEffect(levelEff2, true); 
        }else
        {
            hasLevelEff2 = true; 
            Singleton<AssetMgr>.Instance.LoadEffect("ui_goumaichenggong_effect001",(prefab)=>{
                levelEff2 = Utils.Instantiate(prefab,Wnd.transform, false);
                Utils.PlayEffect(levelEff2, true); 
            }, false);      
        }
        

        

        
        // 角色动画 
        obj.GetComponent<CityPlayer>().PlaySkill(false,false); 
        // WaitForSeconds counts scaled time, so these delays stall while timeScale is 0.
        yield return new WaitForSeconds(1f);
        // Both effects hide after one second, and done is set half a second later, 1.5 seconds
        // after the model appeared.
        levelEff.SetActive(false);
        levelEff2.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        done = true; 
    }

    IEnumerator QQUploadPNG() {
        // Waiting for end of frame lets the overlay changes made by the click render before
        // ReadPixels copies the whole screen; this wait also completes while timeScale is 0.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();
        // Encode texture into PNG
        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);
        // Every share writes to the same path, so each screenshot replaces the previous one.
        string filename = Application.persistentDataPath+ "/Screenshot.png";
        File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("截屏了一张照片: {0}", filename));
        share.SetActive(false); 
        bg.SetActive(true); 
        btn_close.SetActive(true); 
        obj.GetComponent<CityPlayer>().PlaySkill(false, false);
        // Restores normal time and the hidden buttons, then passes multilingual texts 107, the
        // chosen tip and 106 to the QQ share.
        Time.timeScale = 1; 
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
        // Encode texture into PNG
        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);
        string filename = Application.persistentDataPath+ "/Screenshot.png";
        File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("截屏了一张照片: {0}", filename));
        share.SetActive(false);
        bg.SetActive(true); 
        btn_close.SetActive(true);
        obj.GetComponent<CityPlayer>().PlaySkill(false, false);
        Time.timeScale = 1;
        // Same capture and restore as QQUploadPNG; only the share call differs.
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
        // Encode texture into PNG
        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);
        string filename = Application.persistentDataPath + "/Screenshot.png";
        File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("截屏了一张照片: {0}", filename));
        share.SetActive(false);
        bg.SetActive(true); 
        btn_close.SetActive(true);
        obj.GetComponent<CityPlayer>().PlaySkill(false, false);
        Time.timeScale = 1;
        // Same capture and restore as QQUploadPNG, sent to the Qzone share.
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
        // Encode texture into PNG
        byte[] bytes = tex.EncodeToPNG();
        Destroy(tex);
        string filename = Application.persistentDataPath + "/Screenshot.png";
        File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("截屏了一张照片: {0}", filename));
        share.SetActive(false);
        bg.SetActive(true); 
        btn_close.SetActive(true);
        obj.GetComponent<CityPlayer>().PlaySkill(false, false);
        Time.timeScale = 1;
        // Same capture and restore as QQUploadPNG, sent to the WeChat Moments share.
        PluginRequest.Instance.OnWechatMoments(ConfigMultilingualDataMgr.Get(107).value, ConfigMultilingualDataMgr.Get(curTipId).value, ConfigMultilingualDataMgr.Get(106).value);
    }

    public void RewardForShareSuc()
    {
        // share_reward holds the item id at [0] and the count at [1]; for example, [2, 50] grants
        // 50 of item 2, shows it in RewardWindow and reports it.
        if (GameData.globalData.CanOtherShareReward())
        {
            List<ItemData> rewards = new List<ItemData>();
            ConfigItemData itemData = ConfigItemDataMgr.Get(ConfigConstantDataMgr.GetInts("share_reward")[0]);
            rewards.Add(new ItemData(itemData.id, ConfigConstantDataMgr.GetInts("share_reward")[1]));
            GameData.AddItem(itemData.id, ConfigConstantDataMgr.GetInts("share_reward")[1]);
            SingletonWindow<RewardWindow>.Instance.Open(rewards, ConfigMultilingualDataMgr.Get(17).value);
            PluginRequest.Instance.GetItem(itemData.id.ToString(),itemData.name, ConfigConstantDataMgr.GetInts("share_reward")[1], "分享奖励");
        }
        // The share-reward state is refreshed whether or not a reward was granted, and the hint
        // label then follows the new eligibility.
        GameData.globalData.RefleshOtherShareReward();
        lb_share.SetActive(GameData.globalData.CanOtherShareReward());
    }

}
