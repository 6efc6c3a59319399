// Stands in for the Unity engine (UnityEngine.Time) and for its player loop: EngineLoop is what the
// host and the tests drive, one frame per Step.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_unscaledTime, s_realtime, s_levelTime;

        public static float time { get { return (float)s_time; } }
        public static float realtimeSinceStartup { get { return (float)s_realtime; } }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            s_time += deltaTime;
            s_levelTime += deltaTime;
            s_unscaledTime += dt;
            s_realtime += dt;
        }

        internal static void Reset()
        {
            s_time = s_unscaledTime = s_realtime = s_levelTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public static class EngineLoop
    {
        // Exceptions thrown by the game's lifecycle methods, coroutines and invokes (also logged).
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Messages given to Debug.LogError.
        public static readonly List<string> Errors = new List<string>();

        public static bool InFrame { get; private set; }
        public static bool QuitRequested { get; internal set; }

        // One frame: Start for new behaviours, Update, coroutines, LateUpdate,
        // WaitForEndOfFrame coroutines, pending Destroy, then a scene load asked for in the frame.
        public static void Step(float deltaTime = 1f / 30f)
        {
            if (InFrame) throw new InvalidOperationException("EngineLoop.Step is already running.");
            InFrame = true;
            try
            {
                Time.Advance(deltaTime);
                WWW.WaitForPending();
                Engine.RunStarts();
                Engine.RunUpdates("Update");
                Engine.RunCoroutines(false);
                Engine.RunUpdates("LateUpdate");
                Engine.RunCoroutines(true);
                Engine.ProcessDestroyQueue();
                SceneManager.ProcessQueuedLoads();
                Engine.Compact();
            }
            finally
            {
                Input.EndFrame();
                InFrame = false;
            }
        }

        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        // The app going to (true) or back from (false) the background.
        public static void Pause(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", paused);
            if (paused) PlayerPrefs.Save();
        }

        // Destroys every object and clears the engine's state, so a test can start the game again
        // in this process. Registered scenes and prefabs and PlaceholderSettings stay; PlayerPrefs
        // are saved and read again from their file on next use.
        public static void Reset()
        {
            InFrame = false;
            try { Engine.DestroyRoots(false); }
            catch (Exception e) { Console.WriteLine("EngineLoop.Reset: " + e); }
            Engine.Clear();
            Resources.Clear();
            SceneManager.Clear();
            WWW.Clear();
            PlayerPrefs.Save();
            PlayerPrefs.Unload();
            Time.Reset();
            Application.Reset();
            Screen.Reset();
            Input.Reset();
            Font.ClearEvents();
            Exceptions.Clear();
            Errors.Clear();
            QuitRequested = false;
        }
    }
}
