// Stands in for the Unity engine (UnityEngine): Debug to the console; Application, Screen and Input
// of a 720 x 1280 Android device with no touches and no keys pressed.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Debug
    {
        // A host or test may turn the console output off; errors are still kept in EngineLoop.Errors.
        public static bool LogToConsole = true;

        public static void Log(object message) { Write(Console.Out, message); }
        public static void Log(object message, Object context) { Write(Console.Out, message); }
        public static void LogFormat(string format, params object[] args) { Write(Console.Out, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(Console.Out, "Warning: " + message); }

        public static void LogError(object message)
        {
            EngineLoop.Errors.Add(Convert.ToString(message));
            Write(Console.Error, "Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            EngineLoop.Errors.Add(exception.GetType().Name + ": " + exception.Message);
            Write(Console.Error, "Exception: " + exception);
        }

        static void Write(System.IO.TextWriter to, object message)
        {
            if (LogToConsole) to.WriteLine(message);
        }
    }

    public static class Application
    {
        // Android: the back-key branches run (Input reports no key unless a test presses one);
        // AndroidJavaObject calls do nothing.
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get { return "1.0.0"; } }

        // Settable so a test can try another language or a lost connection.
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string persistentDataPath
        {
            get
            {
                string dir = Path.Combine(EngineSettings.PrefsDir, "persistent");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        // URLs asked to open (logged, never opened).
        public static readonly List<string> OpenedUrls = new List<string>();

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Console.WriteLine("Application.OpenURL: " + url);
        }

        // Sends OnApplicationQuit, saves PlayerPrefs and tells the host to stop (EngineLoop.QuitRequested).
        public static void Quit()
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.QuitRequested = true;
            Engine.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        internal static void Reset()
        {
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            targetFrameRate = -1;
            runInBackground = false;
            OpenedUrls.Clear();
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 720;
        public static int height { get; private set; } = 1280;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        public static Resolution currentResolution { get { return new Resolution { width = 720, height = 1280, refreshRate = 60 }; } }

        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }

        internal static void Reset()
        {
            width = 720;
            height = 1280;
            sleepTimeout = SleepTimeout.SystemSetting;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_keysUp = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get { return Vector3.zero; } }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetKeyUp(KeyCode key) { return s_keysUp.Contains(key); }

        // A test's key press: the key reads as released (GetKeyUp) until the end of the next frame.
        public static void SimulateKeyUp(KeyCode key) { s_keysUp.Add(key); }

        internal static void EndFrame() { s_keysUp.Clear(); }
        internal static void Reset() { s_keysUp.Clear(); }
    }
}
