// Stand-in for Unity's JsonUtility (UnityEngine): fills public and [SerializeField] fields from JSON, over System.Text.Json.
using System;
using System.Globalization;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
                return default(T);
            object o = Activator.CreateInstance(typeof(T), true);
            // Array or object fields throw here; Unity's JsonUtility fills them.
            using (JsonDocument doc = JsonDocument.Parse(json))
                foreach (FieldInfo f in Object.Fields(typeof(T)))
                    if (Object.Serialized(f) && doc.RootElement.TryGetProperty(f.Name, out JsonElement v))
                        f.SetValue(o, Read(v, f.FieldType));
            return (T)o;
        }

        // the field kinds the callers' classes hold: numbers, booleans and strings
        static object Read(JsonElement v, Type t) =>
            t == typeof(string) ? v.ToString() : t == typeof(bool) ? (object)v.GetBoolean() : Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
    }
}
