/// <summary>
/// One multilingual row, found by the manager through its id or its key.
/// </summary>
public class ConfigMultilingualData : ConfigBase
{
    public int id;
    /// <summary>
    /// key
    /// </summary>
    public string key;
    /// <summary>
    /// value
    /// </summary>
    public string value;

    public ConfigMultilingualData()
    {

    }
}
