// Stand-in for Unity's Resources and TextAsset (UnityEngine): prefab lists, text files and blank art placeholders under EngineHost.ResourcesDir.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (s_cache.TryGetValue((path, type), out Object o) && o)
                return o;
            return s_cache[(path, type)] = Find(path, type);
        }

        static Object Find(string path, Type type)
        {
            string full = Path.Combine(EngineHost.ResourcesDir, path);
            string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            // names are matched regardless of case, as Unity's Resources does
            string[] found = Directory.Exists(dir) ? Directory.GetFiles(dir, file + ".*", new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive }) : new string[0];
            string prefab = found.FirstOrDefault(f => f.EndsWith(".prefab"));
            // Only .json and .txt files become a TextAsset; Unity also accepts other text
            // extensions such as .xml, .csv and .bytes.
            string text = found.FirstOrDefault(f => f.EndsWith(".json") || f.EndsWith(".txt"));
            bool anyType = type == typeof(Object);
            if (prefab != null && (anyType || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                if (type != typeof(GameObject))
                {
                    var go = (GameObject)Load(path, typeof(GameObject));
                    return anyType ? go : go.GetComponent(type);
                }
                GameObject template = PrefabList.Build(File.ReadAllText(prefab));
                template.name = file;
                return template;
            }
            if (text != null && (anyType || type == typeof(TextAsset)))
                return new TextAsset(File.ReadAllText(text)) { name = file };
            if (anyType || type == typeof(GameObject) || type == typeof(TextAsset) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                return null;
            // Other types get a blank object named after the file even when no file exists, where
            // Unity's Resources.Load returns null for a missing asset.
            var blank = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type));
            blank.name = file;
            return blank;
        }

        // nothing is held that could be freed
        public static void UnloadUnusedAssets() { }
    }
}
