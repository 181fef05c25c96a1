/*
 * Stores save objects in PlayerPrefs as JSON text and rebuilds them by reflection. DataMgr reads a
 * key, hands the parsed node to JsonFields.FromJson, and on save serialises with JsonFields.ToJson
 * and flushes PlayerPrefs at once. JsonFields walks every instance field up the type chain, public
 * or private, so the JSON keys are field names and property setters are bypassed on load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using UnityEngine;

// 存档数据的基类，Key() 为存档键
public abstract class Data
{
    public abstract string Key();
}

// 存档：经 PlayerPrefs 存成 JSON（含私有字段）
public static class DataMgr
{
    public static T GetData<T>(string key) where T : Data, new()
    {
        string json = PlayerPrefs.GetString(key, string.Empty);
        // An absent key gives an empty string, so the caller gets a fresh T rather than null.
        return json.Length > 0 ? (T)JsonFields.FromJson(JsonNode.Parse(json), typeof(T)) : new T();
    }

    public static List<T> GetDatas<T>(string key)
    {
        string json = PlayerPrefs.GetString(key, string.Empty);
        return json.Length > 0 ? (List<T>)JsonFields.FromJson(JsonNode.Parse(json), typeof(List<T>)) : new List<T>();
    }

    public static void SetData(Data data)
    {
        Save(data.Key(), data);
    }

    public static void SetDatas<T>(string key, List<T> datas)
    {
        Save(key, datas);
    }

    static void Save(string key, object value)
    {
        PlayerPrefs.SetString(key, JsonFields.ToJson(value).ToJsonString());
        // Flushes to storage on every save, so each setter that calls SetData writes to disk.
        PlayerPrefs.Save();
    }
}

// 对象与JSON互转：按字段（公有与私有）映射
static class JsonFields
{
    static IEnumerable<FieldInfo> Fields(Type type)
    {
        // Stops before object; DeclaredOnly on each level yields inherited private fields exactly
        // once, derived fields first.
        for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                yield return f;
            }
        }
    }

    public static JsonNode ToJson(object value)
    {
        if (value == null)
        {
            return null;
        }
        if (value is string s)
        {
            return JsonValue.Create(s);
        }
        if (value is Enum || value.GetType().IsPrimitive)
        {
            // Enums and primitives, bool included, become JSON numbers: true is 1, an enum is its
            // underlying value, and integers stay exact only up to 2^53.
            return JsonValue.Create(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }
        if (value is IList list)
        {
            JsonArray array = new JsonArray();
            foreach (object e in list)
            {
                array.Add(ToJson(e));
            }
            return array;
        }
        JsonObject obj = new JsonObject();
        foreach (FieldInfo f in Fields(value.GetType()))
        {
            obj[f.Name] = ToJson(f.GetValue(value));
        }
        return obj;
    }

    public static object FromJson(JsonNode node, Type type)
    {
        if (node == null)
        {
            // A JSON null yields the type's default, for example 0 for int and null for a class.
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
        if (node is JsonArray array)
        {
            Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            IList list = type.IsArray ? (IList)Array.CreateInstance(elem, array.Count) : (IList)Activator.CreateInstance(type);
            for (int i = 0; i < array.Count; i++)
            {
                object e = FromJson(array[i], elem);
                if (type.IsArray)
                {
                    list[i] = e;
                }
                else
                {
                    list.Add(e);
                }
            }
            return list;
        }
        if (node is JsonObject obj)
        {
            // A parameterless constructor runs, even a private one, so field initialisers apply.
            // Without one, the object is created with zeroed fields and no constructor. Fields
            // absent from the JSON keep those starting values.
            object value = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            foreach (FieldInfo f in Fields(type))
            {
                JsonNode child;
                if (obj.TryGetPropertyValue(f.Name, out child))
                {
                    f.SetValue(value, FromJson(child, f.FieldType));
                }
            }
            return value;
        }
        string text = node.GetValueKind() == System.Text.Json.JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();
        if (type == typeof(string))
        {
            return text;
        }
        if (type == typeof(bool))
        {
            // Matches what ToJson writes for bools (1); any other text reads as false.
            return text == "true" || text == "1";
        }
        if (type.IsEnum)
        {
            int n;
            // Numeric text maps straight to the enum value; otherwise the text is parsed as a
            // member name.
            return int.TryParse(text, out n) ? Enum.ToObject(type, n) : Enum.Parse(type, text);
        }
        double d;
        double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
        // Unparsable text leaves d at 0. Conversion to an integer type rounds to the nearest even
        // value, so 2.5 becomes 2 and 3.5 becomes 4.
        return Convert.ChangeType(d, type, CultureInfo.InvariantCulture);
    }
}
