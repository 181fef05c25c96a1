/// <summary>
/// Dungeon-table row type that reuses all columns and parsing of ConfigMapObjectData.
/// </summary>
public class ConfigMapObjectDungeonData : ConfigMapObjectData
{
    public ConfigMapObjectDungeonData()
    {
 
    }
}
