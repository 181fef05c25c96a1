// The host's hooks into the Unity engine stand-in: folders, scenes, the player loop, device input and native calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;

        public static string ResourcesDir = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string ScenesDir = Path.Combine(AppContext.BaseDirectory, "Scenes");
        public static bool HasQuit;
        public static string DataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string d && d != "" ? d : Path.Combine(Directory.GetCurrentDirectory(), "save");

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        internal static readonly List<Coroutine> s_routines = new List<Coroutine>();
        internal static readonly List<Object> s_destroys = new List<Object>();
        static readonly List<Action> s_queued = new List<Action>();

        public static IEnumerable<GameObject> Roots => s_objects.Where(g => g.transform.m_parent == null).ToArray();

        // the components of type T on active objects
        internal static IEnumerable<T> Active<T>() => s_objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components).OfType<T>();

        // Unloads every root not kept by DontDestroyOnLoad, then builds ScenesDir/<name>.txt live
        public static void LoadScene(string name)
        {
            string text = File.ReadAllText(Path.Combine(ScenesDir, name + ".txt"));
            foreach (GameObject go in Roots)
                if (!go.m_keep)
                    Kill(go);
            SceneManager.s_active = new Scene { name = name };
            PrefabList.BuildScene(text);
        }

        // Runs at the start of the next frame (scene loads, native messages)
        internal static void Queue(Action a) { s_queued.Add(a); }

        public static void SendMessage(string objectName, string method, string text)
        {
            Queue(() => GameObject.Find(objectName)?.SendMessage(method, text));
        }

        public static void SetMouse(Vector3 position, bool down) { Input.Set(position, down); }

        public static void RegisterJava(string className, Func<string, object[], object> handler) { AndroidJavaObject.Register(className, handler); }

        // One frame: queued work, Start, Update, coroutines, LateUpdate, triggers, end-of-frame coroutines, destroys, input edges cleared
        public static void Step()
        {
            Time.Advance();
            Action[] queued = s_queued.ToArray();
            s_queued.Clear();
            foreach (Action a in queued)
                a();
            foreach (Component c in s_components.ToArray())
                if (c.m_onEnabled && !c.m_started && !c.m_destroyed)
                {
                    c.m_started = true;
                    c.Call("Start");
                }
            Each("Update");
            foreach (Coroutine co in s_routines.ToArray())
                if (co.Ready(false))
                    co.Run();
            Each("LateUpdate");
            // Trigger messages are sent here, after LateUpdate. In Unity they come with the
            // physics step, which runs before Update.
            Physics.StepTriggers();
            foreach (Coroutine co in s_routines.ToArray())
                if (co.Ready(true))
                    co.Run();
            // Destroys wait until after the end-of-frame coroutines. Unity destroys before
            // rendering, so before its end-of-frame coroutines resume.
            Object[] doomed = s_destroys.ToArray();
            s_destroys.Clear();
            foreach (Object o in doomed)
                Kill(o);
            s_routines.RemoveAll(co => co.m_done);
            s_components.RemoveAll(c => c.m_destroyed);
            Input.EndFrame();
        }

        static void Each(string method)
        {
            foreach (Component c in s_components.ToArray())
                if (c.m_started && c.m_onEnabled && !c.m_destroyed)
                    c.Call(method);
        }

        // Destroys now: OnDisable and OnDestroy, then out of the hierarchy
        internal static void Kill(Object obj)
        {
            if (!obj)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform t in go.transform.Walk())
                    foreach (Component c in t.gameObject.m_components.ToArray())
                        KillComponent(c);
                foreach (Transform t in go.transform.Walk())
                {
                    t.gameObject.m_destroyed = true;
                    s_objects.Remove(t.gameObject);
                }
                go.transform.m_parent?.m_children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                // Destroying a Transform component is silently ignored here. Unity refuses it and
                // logs an error.
                if (!(c is Transform))
                {
                    KillComponent(c);
                    c.m_gameObject.m_components.Remove(c);
                }
            }
            else
                obj.m_destroyed = true;
        }

        static void KillComponent(Component c)
        {
            if (c.m_onEnabled)
            {
                c.m_onEnabled = false;
                c.Call("OnDisable");
            }
            if (c.m_awoken)
                c.Call("OnDestroy");
            c.m_destroyed = true;
            if (c is MonoBehaviour mb)
                foreach (Coroutine co in mb.m_routines.ToArray())
                    co.Stop();
        }
    }
}
