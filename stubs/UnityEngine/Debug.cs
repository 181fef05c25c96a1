// Stand-in for Unity's Debug log (UnityEngine): writes to standard error, which the host may redirect.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string level, object message) { Console.Error.WriteLine(level + (message ?? "Null")); }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Exception: ", e); }
    }
}
