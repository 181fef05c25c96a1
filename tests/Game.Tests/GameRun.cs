// Boots the game through the host in a fresh collectible AssemblyLoadContext (fresh statics), with its own save folder and server port.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class GameRun
{
    static readonly string[] Names = { "UnityEngine", "Plugins", "Game", "GameServer", "Host" };

    class Context : AssemblyLoadContext
    {
        public Context() : base("game", true) { }

        protected override Assembly Load(AssemblyName name)
        {
            return Array.IndexOf(Names, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    // files: (name, text) written into the save folder before the boot; host: runs with Host's types before Run (e.g. to set Activity.PayNextPurchase)
    public static string Run(string commands, Action<Assembly> host = null, params (string name, string text)[] files)
    {
        var dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        foreach (var f in files)
            File.WriteAllText(Path.Combine(dir, f.name), f.text);
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port + "/");
        var ctx = new Context();
        try
        {
            Assembly hostAsm = null;
            foreach (var a in Names)
                hostAsm = ctx.LoadFromAssemblyName(new AssemblyName(a));
            host?.Invoke(hostAsm);
            var output = new StringWriter();
            hostAsm.GetType("Program").GetMethod("Run").Invoke(null, new object[] { new StringReader(commands), output });
            return output.ToString();
        }
        finally
        {
            ctx.Unload();
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }
    }
}
