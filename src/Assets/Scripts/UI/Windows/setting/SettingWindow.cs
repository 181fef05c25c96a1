/*
 * Settings window with on/off button pairs for music, sound effects and Shock, plus an about page
 * and a restore-purchase button. In each pair only one button is visible, and it shows the current
 * state. Clicking it switches to the other state through OpenMusic, OpenMusicEff or OpenShock,
 * which also write the flag to AudioManager. InitData runs each time the window becomes active: it
 * shows the settings panel, syncs the buttons from AudioManager and loads the label texts.
 * OpenAbout swaps to the about panel, and while it is shown the close button returns to settings
 * instead of closing.
 */
using UnityEngine;

public class SettingWindow : SingletonWindow<SettingWindow>
{
    public static bool musicOpen = false;
    private GameObject m_musicOpen;
    private GameObject m_musicClose;
    private GameObject m_musicEffOpen;
    private GameObject m_musicEffClose;
    private GameObject m_shockOpen;
    private GameObject m_shockClose;
    private UILabel lb_music;
    private UILabel lb_musicEffect;
    private UILabel lb_title;
    private GameObject m_SetPanel;
    private GameObject m_AboutPanel;
    /// <summary>
    /// True while the about panel is shown; OnClickClose uses it to go back to settings rather than
    /// close the window.
    /// </summary>
    private bool isOpenAbout;
	public SettingWindow() : base(WindowDef.LayerType.Panel2)
	{

	}
	public override string Bundle
	{
		get{ return "SettingWindow"; }
	}
	public override void Open()
	{
		base.Open ();
	}

	protected override void OnStart()
	{
		base.OnStart ();
        m_musicOpen = Find("AnchorCenter/SetPanel/Music/BTN_Open");
        m_musicClose = Find("AnchorCenter/SetPanel/Music/BTN_Close");
        m_musicEffOpen = Find("AnchorCenter/SetPanel/MusicEffect/BTN_Open");
        m_musicEffClose = Find("AnchorCenter/SetPanel/MusicEffect/BTN_Close");
        m_shockOpen = Find("AnchorCenter/SetPanel/Shock/BTN_Open");
        m_shockClose = Find("AnchorCenter/SetPanel/Shock/BTN_Close");
        lb_music = Find("AnchorCenter/SetPanel/Music/Label").GetComponent<UILabel>();
        lb_musicEffect = Find("AnchorCenter/SetPanel/MusicEffect/Label").GetComponent<UILabel>();
        lb_title = Find("AnchorCenter/BG/title").GetComponent<UILabel>();
        m_SetPanel = Find("AnchorCenter/SetPanel");
        m_AboutPanel = Find("AnchorCenter/AboutPanel");
        Register("AnchorCenter/BG/btn_close").onClick = OnClickClose;
        Register("AnchorCenter/SetPanel/btn_about").onClick = OnClickAbout;
        Register(m_musicOpen).onClick = OnClickMusicOpen;
        Register(m_musicClose).onClick = OnClickMusicClose;
        Register(m_musicEffOpen).onClick = OnClickMusicEffOpen;
        Register(m_musicEffClose).onClick = OnClickMusicEffClose;
        Register(m_shockOpen).onClick = OnClickShockOpen;
        Register(m_shockClose).onClick = OnClickShockClose;
        Register("AnchorCenter/SetPanel/btn_recover").onClick = OnClickRestore;
	}

    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            AudioManager.PlayWindowOpenSnd();
            InitData();
        }
    }
    //初始化状态
    private void InitData()
    {
        m_SetPanel.SetActive(true);
        m_AboutPanel.SetActive(false);
        isOpenAbout = false;
        // Passing the current AudioManager flags only syncs the buttons. The one exception is
        // music: when it is already disabled, OpenMusic calls StopMusic again.
        OpenMusic(AudioManager.MusicEnable);
        OpenMusicEff(AudioManager.AudioEnable);
        OpenShock(AudioManager.ShockEnable);
        ConfigMultilingualData cmd = ConfigMultilingualDataMgr.Get(15);
        lb_music.text = cmd.value;
        cmd = ConfigMultilingualDataMgr.Get(16);
        lb_musicEffect.text = cmd.value;
        cmd = ConfigMultilingualDataMgr.Get(9);
        lb_title.text = cmd.value;
        // The restore button's visibility is checked again on every activation.
        Find("AnchorCenter/SetPanel/btn_recover").SetActive(GameDef.PlatformId == 7);
    }

    /// <summary>
    /// The buttons swap first. Music resumes only on a real change from off to on, so re-enabling
    /// while already on does not restart it, and turning it off always calls StopMusic.
    /// </summary>
    private void OpenMusic(bool isActive)
    {
        m_musicOpen.gameObject.SetActive(isActive);
        m_musicClose.gameObject.SetActive(!isActive);
        Logger.Debug("isActive = " + isActive);
        if (!AudioManager.MusicEnable && isActive)
        {
            AudioManager.MusicEnable = isActive;
            AudioManager.PlayMusicResume();
        }
        else if(!isActive)
        {
            AudioManager.MusicEnable = isActive;
            AudioManager.StopMusic();
        }
    }

    private void OpenMusicEff(bool isActive)
    {
        m_musicEffOpen.gameObject.SetActive(isActive);
        m_musicEffClose.gameObject.SetActive(!isActive);
        // Unlike music, effects and Shock only store the flag here; nothing is started or stopped.
        AudioManager.AudioEnable = isActive;
    }
    private void OpenShock(bool isActive)
    {
        m_shockOpen.gameObject.SetActive(isActive);
        m_shockClose.gameObject.SetActive(!isActive);
        AudioManager.ShockEnable = isActive;
    }
    //关闭设置界面
	public void OnClickClose(GameObject go)
	{
        AudioManager.PlayBtnClickSnd();
        // When the about panel is open, close returns to the settings view through InitData, which
        // also resets isOpenAbout.
        if (isOpenAbout)
        {
            InitData();
        }
        else
        {
            Close();
        }
	}

    /// <summary>
    /// The Open button is the one shown while music is on, so clicking it turns music off. The
    /// Close handler below does the reverse, and the effect and Shock handlers follow the same
    /// pattern.
    /// </summary>
    private void OnClickMusicOpen(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        OpenMusic(false);
    }

    private void OnClickMusicClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        OpenMusic(true);
    }

    private void OnClickMusicEffOpen(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        OpenMusicEff(false);
    }

    private void OnClickMusicEffClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        OpenMusicEff(true);
    }
    private void OnClickShockOpen(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        OpenShock(false);
    }

    private void OnClickShockClose(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        OpenShock(true);
    }
    //打开关于界面
    private void OnClickAbout(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        OpenAbout();
    }
    //点击恢复购买
    private void OnClickRestore(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        // The window closes before the plugin is asked to restore purchases.
        Close();
        PluginRequest.Instance.OnRestorePurchase();
    }
    //刷新关于界面
    private void OpenAbout()
    {
        m_SetPanel.SetActive(false);
        m_AboutPanel.SetActive(true);
        isOpenAbout = true;
        ConfigMultilingualData cmd = ConfigMultilingualDataMgr.Get(10);
        lb_title.text = cmd.value;
        UILabel lb = this.Find<UILabel>("AnchorCenter/AboutPanel/Label");
        // The about text is chosen by channel id and falls back to about entry 1 when the channel
        // has none.
        ConfigAboutData cad = ConfigAboutDataMgr.GetAboutData(GameDef.ChannelId);
        if (cad == null)
        {
            cad = ConfigAboutDataMgr.Get(1);
        }
        lb.text = cad.content;
    }
}
