/// <summary>
/// GameMgr makes one UI panel per layer, with depth equal to the index times 100.
/// </summary>
public static class WindowDef
{
    // 界面层，按绘制顺序由下到上
    public enum LayerType
    {
        Menu1,
        Panel1,
        Panel2,
        Panel3,
        Panel4,
        Panel5,
        Message1,
        Full,
    }
}
