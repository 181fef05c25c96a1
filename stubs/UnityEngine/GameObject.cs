// Stand-in for Unity's GameObject (UnityEngine): components, activation, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> m_components = new List<Component>();
        [NonSerialized] internal bool m_activeSelf = true, m_live, m_keep;
        [NonSerialized] Transform m_transform;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool live)
        {
            this.name = name;
            m_transform = (Transform)Attach(typeof(Transform));
            if (live)
                MakeLive();
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.gameObject.activeInHierarchy);
        /// <summary>
        /// An undefined tag just compares unequal in this stub, unlike Unity, which reports an
        /// error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value)
                return;
            m_activeSelf = value;
            Refresh();
        }

        public void SetActiveRecursively(bool value)
        {
            foreach (Transform t in m_transform.Walk())
                t.gameObject.m_activeSelf = value;
            Refresh();
        }

        // Adds a component without any message (used while building)
        internal Component Attach(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.m_gameObject = this;
            m_components.Add(c);
            return c;
        }

        // Enters the running world: Awake/OnEnable run for the active part
        internal void MakeLive()
        {
            foreach (Transform t in m_transform.Walk())
                if (!t.gameObject.m_live)
                {
                    t.gameObject.m_live = true;
                    EngineHost.s_objects.Add(t.gameObject);
                }
            Refresh();
        }

        // Brings Awake/OnEnable/OnDisable up to date with the active state, for this object and its children
        internal void Refresh()
        {
            if (!m_live || m_destroyed)
                return;
            foreach (Component c in m_components.ToArray())
                c.Refresh(activeInHierarchy);
            foreach (Transform ch in m_transform.m_children.ToArray())
                ch.gameObject.Refresh();
        }

        public T AddComponent<T>() where T : Component
        {
            Component c = Attach(typeof(T));
            if (m_live)
                c.Refresh(activeInHierarchy);
            return (T)c;
        }

        public Component GetComponent(Type t) => m_components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.m_destroyed);
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => m_components.Where(c => c is T && !c.m_destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            m_transform.Walk().Where(t => includeInactive || t.gameObject.activeInHierarchy).SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
        /// <summary>
        /// Searches inactive objects too in this stub, whereas Unity's overload without
        /// includeInactive only returns components on active objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return default(T);
        }

        // A root name, or a path from a root; active objects only
        // a path matches from its last name upwards; a leading '/' ties it to a root
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineHost.s_objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i])
                {
                    t = t.parent;
                    i--;
                }
                if (i < 0 && (!name.StartsWith("/") || t == null))
                    return go;
            }
            return null;
        }

        public void SendMessage(string method) { SendMessage(method, null); }
        public void SendMessage(string method, object value)
        {
            if (!activeInHierarchy)
                return;
            foreach (Component c in m_components.ToArray())
                if (c is MonoBehaviour mb)
                    mb.Call(method, value);
        }
    }
}
