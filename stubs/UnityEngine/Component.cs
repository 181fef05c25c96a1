// Stand-in for Unity's Component and Behaviour (UnityEngine), with the message (Awake/OnEnable/...) bookkeeping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_gameObject;
        [NonSerialized] internal bool m_awoken, m_onEnabled, m_started;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject?.transform;
        public override string name { get { return m_gameObject?.name; } set { m_gameObject.name = value; } }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();

        internal virtual bool isEnabled => true;

        // Awake the first time the object is active, then OnEnable/OnDisable as the enabled-and-active state changes
        internal void Refresh(bool active)
        {
            if (m_destroyed || !m_gameObject.m_live)
                return;
            if (active && !m_awoken)
            {
                m_awoken = true;
                EngineHost.s_components.Add(this);
                Call("Awake");
            }
            bool on = active && isEnabled;
            if (on != m_onEnabled)
            {
                m_onEnabled = on;
                Call(on ? "OnEnable" : "OnDisable");
            }
            if (!active && this is MonoBehaviour mb)
                mb.StopAllCoroutines();
        }

        static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Method(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo m))
                return m;
            for (Type t = type; m == null && t != null && t != typeof(Component); t = t.BaseType)
                foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (c.Name == name && c.GetParameters().Length <= 1 && !c.IsGenericMethod && (m == null || c.GetParameters().Length > 0))
                        m = c;
            return s_methods[(type, name)] = m;
        }

        // Calls a message method by name (none, or one argument); an IEnumerator result runs as a coroutine
        internal void Call(string name, object arg = null)
        {
            MethodInfo m = Method(GetType(), name);
            if (m == null)
                return;
            object r;
            try
            {
                r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return;
            }
            if (r is IEnumerator it && this is MonoBehaviour mb)
                mb.StartCoroutine(it);
        }
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                if (m_gameObject != null)
                    Refresh(m_gameObject.activeInHierarchy);
            }
        }
        public bool isActiveAndEnabled => m_enabled && m_gameObject.activeInHierarchy;
        internal override bool isEnabled => m_enabled;
    }
}
