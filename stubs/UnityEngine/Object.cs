// Stand-in for Unity's Object base (UnityEngine): names, null-when-destroyed, Destroy, Instantiate, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_destroyed;
        [NonSerialized] string m_name;

        /// <summary>
        /// Stays readable after Destroy in this stub, whereas Unity throws when a destroyed
        /// object's name is read.
        /// </summary>
        public virtual string name { get { return m_name; } set { m_name = value; } }

        static bool Alive(Object o) => (object)o != null && !o.m_destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        public static void Destroy(Object obj)
        {
            if (Alive(obj))
                EngineHost.s_destroys.Add(obj);
        }

        /// <summary>
        /// Given a child, the stub keeps its whole root, unlike Unity, which only keeps root
        /// objects and warns for any other.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            Transform t = (obj as GameObject)?.transform ?? (obj as Component)?.transform;
            if (t != null)
                t.root.gameObject.m_keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object => EngineHost.Active<T>().FirstOrDefault();

        // A deep copy of the hierarchy; references inside it point at the copies
        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays = false)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c)
                    CopyFields(c, (Component)pair.Value, map);
            copy.transform.SetParent(parent, worldPositionStays);
            copy.MakeLive();
            return copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_activeSelf = src.m_activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.m_lpos = src.transform.m_lpos;
            go.transform.m_lrot = src.transform.m_lrot;
            go.transform.m_lscale = src.transform.m_lscale;
            foreach (Component c in src.m_components)
                if (!(c is Transform))
                {
                    Component n = go.Attach(c.GetType());
                    if (c is Behaviour b)
                        ((Behaviour)n).m_enabled = b.m_enabled;
                    map[c] = n;
                }
            foreach (Transform ch in src.transform.m_children)
                CopyTree(ch.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        // Copies what Unity would serialize, pointing references inside the copy at the copies
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                if (Serialized(f))
                {
                    object v = CopyValue(f.GetValue(from), map, out bool ok);
                    if (ok)
                        f.SetValue(to, v);
                }
        }

        // instance fields of a type and its bases
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        // public or [SerializeField] fields, not [NonSerialized] nor delegates; every field of stand-in types
        internal static bool Serialized(FieldInfo f)
        {
            Assembly a = f.DeclaringType.Assembly;
            return !f.IsDefined(typeof(NonSerializedAttribute)) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || a == typeof(Object).Assembly || a.GetName().Name == "Plugins");
        }

        // inside a copied value, what can't be copied is shared
        static object Share(object v, Dictionary<Object, Object> map)
        {
            object r = CopyValue(v, map, out bool ok);
            return ok ? r : v;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, out bool ok)
        {
            ok = true;
            if (v == null || v is string || v.GetType().IsValueType)
                return v;
            if (v is Object o)
                return map.TryGetValue(o, out Object n) ? n : o;
            Type t = v.GetType();
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    r.SetValue(Share(a.GetValue(i), map), i);
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList r = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v)
                    r.Add(Share(e, map));
                return r;
            }
            if (t.IsDefined(typeof(SerializableAttribute)) && !(v is IEnumerable))
            {
                object r = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in Fields(t))
                    f.SetValue(r, Share(f.GetValue(v), map));
                return r;
            }
            ok = false;
            return null;
        }
    }
}
