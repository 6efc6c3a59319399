// Part of the ad SDK stand-ins (GoogleMobileAds, UnityEngine.Advertisements, TapjoyUnity, TnkAd): the
// real SDKs report back on a later frame, so their callbacks are queued here and run on the next
// Update of a hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AdsStandIn
{
    internal class AdsFrameQueue : MonoBehaviour
    {
        static AdsFrameQueue s_instance;
        static readonly List<Action> s_pending = new List<Action>();

        /// <summary>Runs the action on the next frame.</summary>
        public static void Post(Action action)
        {
            if (action == null)
                return;
            lock (s_pending)
            {
                s_pending.Add(action);
            }
            if (s_instance == null)
            {
                GameObject go = new GameObject("AdsFrameQueue");
                DontDestroyOnLoad(go);
                s_instance = go.AddComponent<AdsFrameQueue>();
            }
        }

        /// <summary>How long a video ad plays before it reports back (real ones run 15 to 30 s).</summary>
        public const float VideoSeconds = 15f;

        /// <summary>Runs the action on the first frame once the given real seconds have passed.</summary>
        public static void PostAfter(float seconds, Action action)
        {
            float due = Time.realtimeSinceStartup + seconds;
            Action wait = null;
            wait = () =>
            {
                if (Time.realtimeSinceStartup >= due)
                    action();
                else
                    Post(wait);
            };
            Post(wait);
        }

        void Update()
        {
            Action[] actions;
            lock (s_pending)
            {
                if (s_pending.Count == 0)
                    return;
                actions = s_pending.ToArray();
                s_pending.Clear();
            }
            for (int i = 0; i < actions.Length; i++)
            {
                actions[i]();
            }
        }

        void OnDestroy()
        {
            if (s_instance == this)
            {
                // The engine was torn down: callbacks of that run are dropped with it.
                s_instance = null;
                lock (s_pending)
                {
                    s_pending.Clear();
                }
            }
        }
    }
}
