/*
 * Login screen that shows the game version; each press of the login button plays the click sound
 * and asks PluginRequest to log in again.
 */
using UnityEngine;

// 登录界面：版本号，SDK未应答时可再次登录
public class LoginWindow : SingletonWindow<LoginWindow>
{
    public LoginWindow() : base(WindowDef.LayerType.Panel1) { }

    public override string Bundle { get { return "LoginWindow"; } }

    protected override void OnStart()
    {
        base.OnStart();
        Find<UILabel>("Version").text = GameDef.GetVersion();
        Register("BTN-Login").onClick = OnClickLogin;
    }

    void OnClickLogin(GameObject go)
    {
        AudioManager.PlayBtnClickSnd();
        PluginRequest.Instance.Login();
    }
}
