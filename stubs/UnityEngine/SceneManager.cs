// Stands in for the Unity engine (UnityEngine.SceneManagement): scenes are not shipped, so each is a
// build action the host registers; loading one destroys the old scene's roots (not those kept by
// DontDestroyOnLoad), runs the build, fills placeholders, then Awake/OnEnable; Start next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        // Registered scenes stay across EngineLoop.Reset; their order is the build index.
        static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<KeyValuePair<int, AsyncOperation>> s_queued = new List<KeyValuePair<int, AsyncOperation>>();
        static Scene s_active = new Scene { name = "", buildIndex = -1 };

        public static void RegisterScene(string name, Action build)
        {
            int i = IndexOf(name);
            if (i >= 0) s_scenes[i] = new KeyValuePair<string, Action>(name, build);
            else s_scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene() { return s_active; }

        // Outside a frame the load happens at once; inside one (or inside a load), at the end of the frame.
        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName), sceneName); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, "#" + sceneBuildIndex); }

        static void LoadScene(int index, string label)
        {
            if (index < 0 || index >= s_scenes.Count)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been registered.");
                return;
            }
            if (EngineLoop.InFrame || s_loading) s_queued.Add(new KeyValuePair<int, AsyncOperation>(index, null));
            else Load(index);
        }

        // Loaded at the end of the current (or next) frame; isDone then.
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(IndexOf(sceneName), sceneName); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(sceneBuildIndex, "#" + sceneBuildIndex); }

        static AsyncOperation LoadSceneAsync(int index, string label)
        {
            AsyncOperation op = new AsyncOperation();
            if (index < 0 || index >= s_scenes.Count)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been registered.");
                op.isDone = true;
                return op;
            }
            s_queued.Add(new KeyValuePair<int, AsyncOperation>(index, op));
            return op;
        }

        internal static void ProcessQueuedLoads()
        {
            while (s_queued.Count > 0)
            {
                KeyValuePair<int, AsyncOperation> next = s_queued[0];
                s_queued.RemoveAt(0);
                Load(next.Key);
                if (next.Value != null) next.Value.isDone = true;
            }
        }

        static bool s_loading;

        static void Load(int index)
        {
            s_loading = true;
            Engine.DestroyRoots(true);
            s_active = new Scene { name = s_scenes[index].Key, buildIndex = index };
            Time.s_levelTime = 0;
            Engine.BeginDefer();
            try { s_scenes[index].Value?.Invoke(); }
            catch (Exception e) { Engine.ReportException(e); }
            finally
            {
                Engine.EndDefer();
                s_loading = false;
            }
        }

        static int IndexOf(string name)
        {
            for (int i = 0; i < s_scenes.Count; i++)
                if (s_scenes[i].Key == name) return i;
            return -1;
        }

        internal static void Clear()
        {
            s_queued.Clear();
            s_loading = false;
            s_active = new Scene { name = "", buildIndex = -1 };
        }
    }
}
