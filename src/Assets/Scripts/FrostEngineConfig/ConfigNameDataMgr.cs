/// <summary>
/// One row of the name table: an id and two name strings.
/// </summary>
public class ConfigNameData : ConfigBase
{
    public int id;
    public string name1;
    public string name2;

    public ConfigNameData()
    {

    }
}
