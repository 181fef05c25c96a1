/// <summary>
/// Login game state: entering opens the login window, loads save data, sorts the default gift bags
/// and starts the SDK login; leaving marks the loading window as logged in.
/// </summary>
public class GameState_Login : GameState
{
    public override string Name()
    { return GameStateDef.Login; }
    public override bool IsState(string name)
    { return GameStateDef.Login == name; }

    public override void OnEnter()
    {
        base.OnEnter();

        Logger.Debug("Enter GameState_Login state.");

        LoginWindow.Instance.Open();

        // 读存档（配置表在首次用到时读入）
        GameData.Init();
        // 按礼包默认表把弹出礼包分到各界面位置
        ConfigGiftDefaultDataMgr.ClassifyDefaultGiftBagData();

        // SDK登录，结果由PluginResponse.LoginSuc回来
        PluginRequest.Instance.Login();
    }

    public override void OnExit()
    {
        // Logined is set whenever this state exits, before the base exit runs.
        LoadingWindow.Instance.Logined = true;

        Logger.Debug("Exit GameState_Login state.");

        base.OnExit();
    }
}
