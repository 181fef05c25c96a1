/*
 * A Panel1-layer window loaded from the KefuWindow bundle. It has a close button and a label that
 * shows GameDef.GetVersion(), refreshed on each activation.
 */
using UnityEngine;
using DG.Tweening; //tweenPos tweenScale

//客服
public class KefuWindow : SingletonWindow<KefuWindow>
{
    private GameObject BtnBack;
    private UILabel lb_version;
    private UILabel lab_kaisertext;

    public KefuWindow() : base(WindowDef.LayerType.Panel1)
    {

    }
    public override string Bundle
    {
        get
        {
            return "KefuWindow";
        }
    }

    protected override void OnStart()
    {
        base.OnStart();
        BtnBack = Find("btn_close");
        Register(BtnBack).onClick = OnClickBack;
        lb_version = Find<UILabel>("lab_text/lb_version");

        // Registration goes in OnStart and unregistration in OnDestroy, so the two calls pair once
        // per window lifetime.
        RegisterCb(true);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        RegisterCb(false);
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);

        // Plays the open sound and rewrites the version label every time the window becomes
        // active, so a new GetVersion() value shows on the next open.
        if (active)
        {
            AudioManager.PlayWindowOpenSnd();
            Reflesh();
        }
    }

    public override void Close()
    {
        base.Close();

    }

    public void Reflesh()
    {
        lb_version.text = string.Format("版本号：v{0}",GameDef.GetVersion());
    }

    public void OnClickBack(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        Close();
    }

    void RegisterCb(bool register)
    {
    }
}
