// Stand-in for the Unity player on an Android device: runs the engine stand-in's frames, the SDK's native side, the game server, and typed commands as screen and touch.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using UnityEngine;

public static class Program
{
    // frames stepped after a click (1/3 s): a handler's coroutines and a window's open/close settle; longer waits are `wait`
    const int ClickFrames = 10;

    public static void Main()
    {
        Run(Console.In, Console.Out);
    }

    public static void Run(TextReader input, TextWriter output)
    {
        var alc = AssemblyLoadContext.GetLoadContext(typeof(Program).Assembly);
        alc.LoadFromAssemblyName(new AssemblyName("Plugins"));
        alc.LoadFromAssemblyName(new AssemblyName("Game"));
        var server = StartServer(output);
        Activity.Log = output;
        EngineHost.RegisterJava("com.unity3d.player.UnityPlayer", (member, args) => member == "currentActivity" ? new AndroidJavaObject(Activity.ClassName) : null);
        EngineHost.RegisterJava(Activity.ClassName, Activity.Handle);
        try
        {
            EngineHost.LoadScene("start");
            string line;
            while (!EngineHost.HasQuit && (line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    output.WriteLine(Execute(line.Trim(), output));
                }
                catch (Exception e)
                {
                    output.WriteLine("error: " + line.Trim() + ": " + (e.InnerException ?? e).Message);
                }
            }
        }
        finally
        {
            server?.Stop();
        }
    }

    static GameServer StartServer(TextWriter output)
    {
        var url = new Uri(Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:18080/");
        if (!url.IsLoopback)
            return null;
        try
        {
            return GameServer.Start(url.Port);
        }
        catch (Exception)
        {
            output.WriteLine("server: port " + url.Port + " is taken, using the server there");
            return null;
        }
    }

    static string Execute(string line, TextWriter output)
    {
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        switch (cmd)
        {
            case "show":
                return Windows().Sum(w => Show(w, "", output)) + " shown";
            case "click":
                var go = Resolve(arg) ?? throw new Exception("not found");
                if (go.GetComponent<Collider>() is Collider box && !box.enabled)
                    return "not clickable " + arg; // NGUI's ray hits enabled colliders only
                go.SendMessage("OnPress", true); // a touch: press, release, then click
                go.SendMessage("OnPress", false);
                var listener = go.GetComponent<UIEventListener>();
                if (listener != null && listener.onClick != null)
                    listener.onClick(go);
                var button = go.GetComponent<UIButton>();
                if (button != null)
                    EventDelegate.Execute(button.onClick);
                go.SendMessage("OnClick");
                Steps(ClickFrames);
                return "clicked " + arg;
            case "input":
                var parts = arg.Split(' ', 2); // `input <path>` alone empties the field
                var field = Resolve(parts[0])?.GetComponent<UIInput>() ?? throw new Exception("no input field");
                field.value = parts.Length > 1 ? parts[1] : "";
                return "input " + parts[0] + " = " + field.value;
            case "swipe":
                var dir = arg == "left" ? Vector3.left : arg == "right" ? Vector3.right : arg == "up" ? Vector3.up : arg == "down" ? Vector3.down : throw new Exception("no direction");
                var centre = new Vector3(Screen.width / 2, Screen.height / 2, 0);
                for (int f = 0; f <= 4; f++)
                {
                    EngineHost.SetMouse(centre + dir * (50 * f), true);
                    EngineHost.Step();
                }
                EngineHost.SetMouse(centre + dir * 200, false);
                EngineHost.Step();
                return "swiped " + arg;
            case "wait":
                Steps((int)Math.Round(double.Parse(arg, CultureInfo.InvariantCulture) * 30));
                return "waited " + arg + "s";
            default:
                throw new Exception("unknown command");
        }
    }

    static void Steps(int frames)
    {
        for (int i = 0; i < frames && !EngineHost.HasQuit; i++)
        {
            EngineHost.Step();
            // the device's real time: a request sent in this frame has its reply before the next frame (bounded)
            System.Threading.SpinWait.SpinUntil(() => Singleton<HttpSession>.Instance.Pending == 0, 10000);
        }
    }

    // the window roots: the children of GUIRoot's layer objects
    static IEnumerable<Transform> Windows()
    {
        var root = EngineHost.Roots.FirstOrDefault(g => g != null && g.name == "GUIRoot" && g.activeInHierarchy);
        return root == null ? Enumerable.Empty<Transform>() : root.transform.Cast<Transform>().SelectMany(layer => layer.Cast<Transform>());
    }

    // <Bundle>/<child path>: the window root named Bundle under a layer of GUIRoot, then the child
    static GameObject Resolve(string path)
    {
        int slash = path.IndexOf('/');
        string bundle = slash < 0 ? path : path.Substring(0, slash);
        foreach (var w in Windows())
        {
            var t = w.name != bundle ? null : slash < 0 ? w : Find(w, path.Substring(slash + 1));
            if (t != null && t.gameObject.activeInHierarchy)
                return t.gameObject;
        }
        return null;
    }

    // "name[n]" is the n-th child of that name (clones share one name)
    static Transform Find(Transform t, string path)
    {
        foreach (string part in path.Split('/'))
        {
            int k = part.EndsWith("]") ? part.LastIndexOf('[') : -1, n = k > 0 ? int.Parse(part.Substring(k + 1, part.Length - k - 2)) : 1;
            string name = k > 0 ? part.Substring(0, k) : part;
            if ((t = t.Cast<Transform>().Where(c => c.name == name).Skip(n - 1).FirstOrDefault()) == null)
                return null;
        }
        return t;
    }

    static int Show(Transform t, string parent, TextWriter output)
    {
        if (!t.gameObject.activeInHierarchy)
            return 0;
        string path = parent + t.name, values = "";
        var label = t.GetComponent<UILabel>();
        var sprite = t.GetComponent<UISprite>();
        var field = t.GetComponent<UIInput>();
        var slider = t.GetComponent<UISlider>();
        int rot = Mathf.RoundToInt(t.localEulerAngles.z) % 360;
        if (label != null)
            values += " label=\"" + label.text.Replace("\n", "\\n") + "\"";
        if (sprite != null)
            values += " sprite=" + sprite.spriteName + (rot != 0 ? " rot=" + rot : ""); // a turned sprite (e.g. an arrow) shows its angle
        if (field != null)
            values += " input=\"" + field.value + "\"";
        if (slider != null)
            values += " slider=" + slider.value.ToString("0.###", CultureInfo.InvariantCulture);
        int n = 0;
        if (values != "")
        {
            output.WriteLine(path + values);
            n++;
        }
        for (int i = 0; i < t.childCount; i++)
            n += Show(t.GetChild(i), path + "/", output);
        return n;
    }
}
