/*
 * Loading screen with a progress bar that is shown on activation and reset to 0. ShowLogin swaps
 * the bar for an enter button. Pressing enter sets Logined and closes the window.
 */
using UnityEngine;

// 切换场景时的加载界面
public class LoadingWindow : SingletonWindow<LoadingWindow>
{
    private float m_progress;
    private UISlider m_slider;
    private UILabel m_label;
    private GameObject m_btnEnter;

    public LoadingWindow() : base(WindowDef.LayerType.Full) { }

    public override string Bundle { get { return "LoadingWindow"; } }

    // 0~1
    public float progress
    {
        get { return m_progress; }
    }

    // 已登录：加载完直接进入，否则显示进入按钮
    public bool Logined { get; set; }

    protected override void OnStart()
    {
        base.OnStart();
        m_slider = Find<UISlider>("Progress");
        m_label = Find<UILabel>("Progress/Label");
        m_btnEnter = Find("BTN-Enter");
        Register(m_btnEnter).onClick = OnClickEnter;
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            ShowLogin(false);
            SetProgress(0);
        }
    }

    public void SetProgress(int percent)
    {
        // The stored value is clamped: 42 gives 0.42, 150 gives 1 and -5 gives 0. The label below
        // shows the percent as it was passed in.
        m_progress = Mathf.Clamp01(percent / 100f);
        // Before the window is Done only m_progress changes, and the slider and label keep their
        // old values.
        if (Done)
        {
            m_slider.value = m_progress;
            m_label.text = percent + "%";
        }
    }

    public void ShowLogin(bool show)
    {
        // Exactly one of the enter button and the progress bar is visible at a time.
        m_btnEnter.SetActive(show);
        m_slider.gameObject.SetActive(!show);
    }

    void OnClickEnter(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Logined = true;
        Close();
    }
}
