/*
 * Loads a config table from the Resources text asset Config/<type name>, parses it as a JSON array
 * and fills each row's fields by name through JsonFields, private fields included.
 */
using System.Text.Json.Nodes;
using UnityEngine;

// 配置表行的基类
public class ConfigBase
{
}

// 配置表：Resources/Config/<类名> 为对象数组，键为行类的公有字段
public class ConfigManager : Singleton<ConfigManager>
{
    public T[] GetAllConfig<T>() where T : ConfigBase
    {
        TextAsset asset = Resources.Load<TextAsset>("Config/" + typeof(T).Name);
        if (asset == null)
        {
            Logger.Warning("配置表不存在: {0}", typeof(T).Name);
            // Callers get null, not an empty array, when the asset is absent.
            return null;
        }
        return (T[])JsonFields.FromJson(JsonNode.Parse(asset.text), typeof(T[]));
    }
}

public static class ConfigControl
{
    // 编辑器导出表格的目录
    public static string csvPath
    {
        get { return Application.persistentDataPath; }
    }
}
