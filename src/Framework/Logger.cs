// 日志：格式化后经 UnityEngine.Debug 输出
public static class Logger
{
    static string Format(object msg, object[] args)
    {
        // A null message prints as the text null.
        string s = msg == null ? "null" : msg.ToString();
        // Without args the message is printed verbatim, braces included. With args it goes through
        // string.Format, so its placeholders must match them.
        return args != null && args.Length > 0 ? string.Format(s, args) : s;
    }

    public static void Debug(object msg, params object[] args)
    {
        UnityEngine.Debug.Log(Format(msg, args));
    }

    public static void Warning(object msg, params object[] args)
    {
        UnityEngine.Debug.LogWarning(Format(msg, args));
    }

    public static void Error(object msg, params object[] args)
    {
        UnityEngine.Debug.LogError(Format(msg, args));
    }
}
