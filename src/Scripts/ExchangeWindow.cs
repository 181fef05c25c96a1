/*
 * Lets the player type a redeem code and submits it, with the device's unique identifier, through
 * PluginRequest.SumbitExchangeCode, then opens BusyWindow. Static helpers build an MD5 signature
 * over appId, code and imei joined as a query string with a fixed key appended. They return the
 * hash as lowercase hex.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class ExchangeWindow : SingletonWindow<ExchangeWindow>
{
    private UIInput _input;
    private UILabel _lable;

    public ExchangeWindow() : base(WindowDef.LayerType.Panel2)
    {
    }

    public override string Bundle
    {
        get { return "ExchangeWindow"; }
    }

    public override void Open()
    {
        base.Open();
    }

    protected override void OnStart()
    {
        base.OnStart();
        _input = this.Find<UIInput>("AnchorCenter/Input");
        _lable = this.Find<UILabel>("AnchorCenter/Input/Label");

        Register("AnchorCenter/BtnOk").onClick = onModifyExchangeNum;
        Register("AnchorCenter/BG/btn_close").onClick = onBtnClose;
    }

    protected override void OnActive(bool active)
    {
        base.OnActive(active);
        if (active)
        {
            // Each activation writes the prompt into the input's label; _input.value itself is not
            // cleared here.
            _input.label.text = "请输入兑换码";
        }
    }

    private void onModifyExchangeNum(UnityEngine.GameObject go)
    {
        // Empty or whitespace-only input returns before the click sound, so nothing is submitted
        // and BusyWindow is not opened.
        if (Utils.IsNullOrWhiteSpace(_input.value))
        {
            return;
        }
        AudioManager.PlayBtnClickSnd();
        Logger.Debug("_input.label.text = " + _input.label.text);
        PluginRequest.Instance.SumbitExchangeCode(_input.value, UnityEngine.SystemInfo.deviceUniqueIdentifier);

        BusyWindow.Instance.Open();
    }

    private void onBtnClose(UnityEngine.GameObject go)
    {
        Close();
        // After closing, the window's GameObject is also destroyed rather than only hidden.
        UnityEngine.Object.Destroy(Wnd);
    }

    public static string MD5(string code, string appId, string imei)
    {
        string sign = string.Empty;

        // Example: code "A1", appId "7" and imei "X" give "appId=7&code=A1&imei=X&" followed by
        // the key, and that whole string is hashed.
        string tmp = "appId=" + appId + "&code=" + code + "&imei=" + imei + "&" + "YOUR_SIGN_KEY";
        sign = Md5Sum(tmp);

        Logger.Debug("sign = " + sign);
        return sign;
    }

    public static string Md5Sum(string input)
    {
        System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
        // Encoding.ASCII replaces any non-ASCII character with '?' before hashing.
        byte[] inputBytes = Encoding.ASCII.GetBytes(input);
        byte[] hash = md5.ComputeHash(inputBytes);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            // "x2" writes each of the 16 hash bytes as two lowercase hex digits, giving a
            // 32-character string.
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }

    private static string UserMd5(string str)
    {
        string cl = str;
        StringBuilder pwd = new StringBuilder();
        System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
        // Same steps as Md5Sum but over UTF-8 bytes, so the results differ for non-ASCII input.
        byte[] s = md5.ComputeHash(Encoding.UTF8.GetBytes(cl));
        for (int i = 0; i < s.Length; i++)
        {
            pwd.Append(s[i].ToString("x2"));
        }
        return pwd.ToString();
    }
}
