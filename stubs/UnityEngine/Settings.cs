// Stands in for the Unity engine's device settings: the two environment settings the stand-in reads,
// each in this one place.
using System;
using System.IO;

namespace UnityEngine
{
    public static class EngineSettings
    {
        // Base address every WWW request goes to (the URL's own host is never called).
        public static string ServerUrl
        {
            get
            {
                string url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
                return string.IsNullOrEmpty(url) ? "http://127.0.0.1:8090" : url;
            }
        }

        // Folder of the PlayerPrefs file and of Application.persistentDataPath.
        public static string PrefsDir
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
                return string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), "prefs") : dir;
            }
        }
    }
}
