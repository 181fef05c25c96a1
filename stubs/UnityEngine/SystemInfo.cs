// Stand-in for Unity's SystemInfo (UnityEngine): the device id is made once and kept in the data folder.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string s_id;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_id == null)
                {
                    string file = Path.Combine(Application.persistentDataPath, "device_id");
                    // An existing device_id file sets the id, unlike Unity, which reads no such
                    // file.
                    if (!File.Exists(file))
                        File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                    s_id = File.ReadAllText(file).Trim();
                }
                return s_id;
            }
        }
    }
}
