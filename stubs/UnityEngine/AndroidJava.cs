// Stand-in for Unity's Android bridge (UnityEngine): calls go to the handler the host registered for the Java class name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Func<string, object[], object>> s_handlers = new Dictionary<string, Func<string, object[], object>>();

        internal static void Register(string className, Func<string, object[], object> handler) { s_handlers[className] = handler; }

        readonly string m_class;

        public AndroidJavaObject(string className) { m_class = className; }

        // with no handler for the class, a call does nothing and gives default
        object Send(string member, object[] args) => s_handlers.TryGetValue(m_class, out var h) ? h(member, args) : null;

        public void Call(string methodName, params object[] args) { Send(methodName, args); }
        public T GetStatic<T>(string fieldName) => Send(fieldName, new object[0]) is T t ? t : default(T);

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
