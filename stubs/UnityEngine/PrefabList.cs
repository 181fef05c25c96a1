// Reads the engine stand-in's prefab and scene lists (stands in for Unity's prefab and scene files): one object a line, "<path> [-] [Type ...] [Type.member=value ...]".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    static class PrefabList
    {
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        static readonly Regex s_assign = new Regex(@"\s+(?=[\w.]+\.\w+=)"), s_first = new Regex(@"(^|\s)[\w.]+\.\w+="),
            s_line = new Regex("^(?:\"([^\"]*)\"|(\\S+))\\s*(.*)$");

        // A scene: the first path names are roots
        internal static void BuildScene(string text)
        {
            GameObject top = Build(text);
            foreach (Transform t in top.transform.m_children.ToArray())
            {
                t.SetParent(null, false);
                t.gameObject.MakeLive();
            }
        }

        // A template: no Awake/Update until it is instantiated or made live
        internal static GameObject Build(string text)
        {
            var root = new GameObject("New Game Object", false);
            var sets = new List<(object target, string member, string value)>();
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#')
                    continue;
                Match m = s_line.Match(line);
                string path = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
                line = m.Groups[3].Value;
                GameObject go = Make(root, path);
                Match first = s_first.Match(line);
                string head = first.Success ? line.Substring(0, first.Index) : line;
                foreach (string word in head.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (word == "-")
                        go.m_activeSelf = false;
                    else
                        go.Attach(TypeOf(word));
                }
                if (!first.Success)
                    continue;
                foreach (string set in s_assign.Split(line.Substring(first.Index).Trim()))
                {
                    int dot = set.LastIndexOf('.', set.IndexOf('='));
                    string type = set.Substring(0, dot);
                    object target = type == "GameObject" ? go : (object)go.m_components.LastOrDefault(TypeOf(type).IsInstanceOfType)
                        ?? throw new Exception("prefab list: " + path + " has no " + type);
                    sets.Add((target, set.Substring(dot + 1, set.IndexOf('=') - dot - 1), set.Substring(set.IndexOf('=') + 1)));
                }
            }
            foreach (var s in sets)
                Assign(root, s.target, s.member, s.value);
            return root;
        }

        static GameObject Make(GameObject root, string path)
        {
            Transform t = root.transform;
            if (path != ".")
                foreach (string part in path.Split('/'))
                {
                    Transform next = t.Find(part);
                    if (next == null)
                        (next = new GameObject(part, false).transform).SetParent(t, false);
                    t = next;
                }
            return t.gameObject;
        }

        static Type TypeOf(string name)
        {
            if (s_types.TryGetValue(name, out Type t))
                return t;
            AssemblyLoadContext alc = AssemblyLoadContext.GetLoadContext(typeof(GameObject).Assembly);
            foreach (string asm in new[] { "Game", "Plugins" })
                try { alc.LoadFromAssemblyName(new AssemblyName(asm)); } catch (Exception) { }
            foreach (Assembly a in alc.Assemblies)
                if (a == typeof(GameObject).Assembly || a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine"))
                    foreach (Type c in a.GetTypes())
                        if (typeof(Component).IsAssignableFrom(c) && !c.IsGenericTypeDefinition)
                        {
                            s_types.TryAdd(c.Name, c);
                            s_types.TryAdd(c.FullName, c);
                        }
            if (s_types.TryGetValue(name, out t))
                return t;
            throw new Exception("prefab list: no component type " + name);
        }

        static void Assign(GameObject root, object target, string member, string value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(member, all);
                if (f != null)
                {
                    f.SetValue(target, Value(root, f.FieldType, value));
                    return;
                }
                PropertyInfo p = t.GetProperty(member, all);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, Value(root, p.PropertyType, value));
                    return;
                }
            }
            throw new Exception("prefab list: no member " + target.GetType().Name + "." + member);
        }

        static object Value(GameObject root, Type type, string value)
        {
            Type elem = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (elem != null)
            {
                string[] parts = value.Length == 0 ? new string[0] : value.Split(',');
                IList list = type.IsArray ? Array.CreateInstance(elem, parts.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < parts.Length; i++)
                {
                    object v = Value(root, elem, parts[i].Trim());
                    if (type.IsArray)
                        list[i] = v;
                    else
                        list.Add(v);
                }
                return list;
            }
            if (value.StartsWith("res:"))
                return Resources.Load(value.Substring(4), type);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = value == "." ? root : root.transform.Find(value)?.gameObject ?? throw new Exception("prefab list: no object " + value);
                // GetComponent here hands back the first component of the named type on that
                // object, whereas a reference in a Unity scene file points at one particular
                // component.
                return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
            }
            if (type == typeof(string))
                return value.Replace("\\n", "\n");
            if (type.IsEnum)
                return Enum.Parse(type, value, true);
            if (type.IsPrimitive)
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            // float structs (Vector2/3/4, Color, Rect...): "a,b,c" in field order
            object s = Activator.CreateInstance(type);
            string[] nums = value.Split(',');
            FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.FieldType == typeof(float)).ToArray();
            for (int i = 0; i < nums.Length && i < fields.Length; i++)
                fields[i].SetValue(s, float.Parse(nums[i], CultureInfo.InvariantCulture));
            return s;
        }
    }
}
