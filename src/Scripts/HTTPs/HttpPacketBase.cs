using CodeTitans.JSon;

//HTTP 包：请求地址 = GameDef.ServerUrl + action_ + GetRequire()
public class HttpPacketBase
{
    public string action_;
    public int error_code;

    public virtual string GetRequire()
    {
        return string.Empty;
    }
}

//把服务器应答的 json 解析成对应 action 的包
public abstract class HttpPacketFactory
{
    public abstract HttpPacketBase Create(IJSonObject json);
    public abstract string GetPacketAction();
}

//在游戏帧中处理对应 action 的应答包
public abstract class HttpHandleBase
{
    public abstract bool Excute(HttpPacketBase packet);
    public abstract string GetAction();
}
