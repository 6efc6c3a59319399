// Stands in for the anti-cheat package's detectors (CodeStage.AntiCheat.Detectors): SpeedHackDetector
// and InjectionDetector. On this machine they start and never report a detection.
using System;

namespace CodeStage.AntiCheat.Detectors
{
    public class SpeedHackDetector
    {
        public static bool IsRunning { get; private set; }
        static Action detectionCallback;

        public static void StartDetection(Action callback)
        {
            detectionCallback = callback;
            IsRunning = true;
        }

        public static void StopDetection()
        {
            detectionCallback = null;
            IsRunning = false;
        }
    }

    public class InjectionDetector
    {
        public static bool IsRunning { get; private set; }
        static Action<string> detectionCallback;

        public static void StartDetection(Action<string> callback)
        {
            detectionCallback = callback;
            IsRunning = true;
        }

        public static void StopDetection()
        {
            detectionCallback = null;
            IsRunning = false;
        }
    }
}
