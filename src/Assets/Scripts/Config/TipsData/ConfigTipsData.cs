// 配置文件：提示框文字
public class ConfigTipsData : ConfigBase
{
    public int id;
    /// <summary>
    /// Title text of the tip box; content holds the body.
    /// </summary>
    public string caption;
    public string content;
}
