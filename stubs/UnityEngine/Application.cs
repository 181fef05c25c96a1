// Stand-in for Unity's Application and Handheld (UnityEngine): a player whose data folder is EngineHost.DataDir.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying => true;
        public static string persistentDataPath { get { Directory.CreateDirectory(EngineHost.DataDir); return Path.GetFullPath(EngineHost.DataDir); } }

        public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadSceneAsync(name); }

        // as on a device, the saved preferences are written on the way out and the player ends (the host stops)
        public static void Quit() { PlayerPrefs.Save(); EngineHost.HasQuit = true; }
    }

    // the device has no motor: a vibration is felt by no one
    public static class Handheld
    {
        public static void Vibrate() { }
    }
}
