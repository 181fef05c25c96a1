// Boots the game through the host in a fresh collectible AssemblyLoadContext (fresh statics), with its own save folder and server port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using System.Text.Json.Nodes;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class GameRun
{
    /// <summary>
    /// Host is last, so the loop in RunIn leaves hostAsm holding Host.
    /// </summary>
    static readonly string[] Names = { "UnityEngine", "Plugins", "Game", "GameServer", "Host" };

    class Context : AssemblyLoadContext
    {
        /// <summary>
        /// Collectible, so Unload can drop the game's assemblies and their statics after each boot.
        /// </summary>
        public Context() : base("game", true) { }

        protected override Assembly Load(AssemblyName name)
        {
            // Null lets the default context resolve the framework and test assemblies, which stay
            // shared.
            return Array.IndexOf(Names, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    class Lines : TextReader
    {
        readonly TextReader m_first;
        readonly StringWriter m_output;
        readonly Func<string, string> m_next;
        int m_seen;

        public Lines(string commands, StringWriter output, Func<string, string> next) { m_first = new StringReader(commands); m_output = output; m_next = next; }

        public override string ReadLine()
        {
            var all = m_output.GetStringBuilder();
            // Everything written since the previous ReadLine, i.e. what the last command printed.
            string last = all.ToString(m_seen, all.Length - m_seen);
            m_seen = all.Length;
            // The script lines come first. After them, next decides, and a null next ends at once.
            return m_first.ReadLine() ?? m_next?.Invoke(last);
        }
    }

    // the save file (PlayerPrefs) holding these keys of DataMgr, e.g. ("Player_GuideDataFlag", "{\"m_guide_id\":1002}")
    public static (string, string) Save(params (string key, string json)[] keys)
    {
        // A dictionary, so a later duplicate key replaces an earlier one.
        var strings = new Dictionary<string, string>();
        foreach (var k in keys)
            strings[k.key] = k.json;
        // The same shape that Boot.Prefs reads back: ints and strings.
        return ("playerprefs.json", System.Text.Json.JsonSerializer.Serialize(new { ints = new { }, strings }));
    }

    // a player past the newbie guide (9999: the guide table's last step leads there), with this gold, diamonds and stamina; later keys override
    public static (string, string) CitySave(int gold, int diamonds, int stamina, params (string key, string json)[] keys) => Save(new[] {
        ("Player_GuideDataFlag", "{\"m_guide_id\":9999}"), ("Player_PlayerDatasFlag", "[{\"id\":11006,\"level\":1}]"),
        ("Player_ItemDatasFlag", "[{\"id\":3,\"num\":" + stamina + "},{\"id\":2,\"num\":" + gold + "},{\"id\":1,\"num\":" + diamonds + "}]") }.Concat(keys).ToArray());

    // what a boot printed, and the save (PlayerPrefs' file) it left
    public class Boot
    {
        public string Output;
        public JsonNode Prefs;

        // the screens printed by each `show` (the last holds what follows it)
        public string[] Shows => Output.Split(" shown");

        // a key of DataMgr in the save, parsed
        public JsonNode Key(string key) => JsonNode.Parse((string)Prefs["strings"][key]);

        /// <summary>
        /// Allows `var (s, save) = ...` in the tests.
        /// </summary>
        public void Deconstruct(out string[] shows, out Func<string, JsonNode> key)
        {
            shows = Shows;
            key = Key;
        }
    }

    // a free loopback address for a game server
    public static string FreeUrl()
    {
        // Port 0 makes the OS choose a free port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        return url;
    }

    // a host step that points the game at the server at url
    public static Action<Assembly> Server(string url) => a => Environment.SetEnvironmentVariable("GAME_SERVER_URL", url);

    // one boot on a fresh save folder holding the files (name, text)
    public static Boot Run(string commands, params (string name, string text)[] files) => Run(commands, null, null, files);

    public static Boot Run(string commands, Action<Assembly> host, Func<string, string> next, params (string name, string text)[] files)
    {
        // A new folder each boot, so no save leaks between tests.
        var dir = Directory.CreateTempSubdirectory("game-test-").FullName;
        foreach (var f in files)
            File.WriteAllText(Path.Combine(dir, f.name), f.text);
        try
        {
            return RunIn(dir, commands, host, next);
        }
        finally
        {
            // A failed delete is ignored so that it cannot hide the result or a test failure.
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }

    // one boot on the save folder dir (kept), against a server at a free loopback port
    // host (if given) runs with Host's types before Run (e.g. Server(url), or to set Activity.PayNextPurchase)
    // next (if given) plays on after the commands: it gets the output of the last command and gives the next line (null ends), as a player reacting to the screen
    public static Boot RunIn(string dir, string commands, Action<Assembly> host = null, Func<string, string> next = null)
    {
        // These are process-wide variables, which is why the assembly attribute disables parallel
        // tests.
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", FreeUrl());
        var ctx = new Context();
        try
        {
            Assembly hostAsm = null;
            foreach (var a in Names)
                hostAsm = ctx.LoadFromAssemblyName(new AssemblyName(a));
            // Runs after the defaults above, so Server(url) replaces the free URL.
            host?.Invoke(hostAsm);
            var output = new StringWriter();
            hostAsm.GetType("Program").GetMethod("Run").Invoke(null, new object[] { new Lines(commands, output, next), output });
            // The save is read after the run; a boot that writes no playerprefs.json throws here.
            return new Boot { Output = output.ToString(), Prefs = JsonNode.Parse(File.ReadAllText(Path.Combine(dir, "playerprefs.json"))) };
        }
        finally
        {
            // In finally, so even a failed boot leaves no statics for the next one.
            ctx.Unload();
        }
    }
}
