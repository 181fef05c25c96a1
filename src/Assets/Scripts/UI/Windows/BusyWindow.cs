// 等待网络/SDK应答时挡住操作
public class BusyWindow : SingletonWindow<BusyWindow>
{
    /// <summary>
    /// Uses the Message1 layer; the class adds nothing beyond its bundle name.
    /// </summary>
    public BusyWindow() : base(WindowDef.LayerType.Message1) { }

    public override string Bundle { get { return "BusyWindow"; } }
}
