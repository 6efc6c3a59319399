// Stands in for the Unity Ads SDK (UnityEngine.Advertisements): Advertisement, ShowOptions, ShowResult,
// PlacementState. Plain: once initialized an ad is always ready, and a shown ad reports Finished
// through ShowOptions.resultCallback once its video has played (AdsFrameQueue.VideoSeconds).
using System;
using AdsStandIn;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public enum PlacementState
    {
        Ready,
        NotAvailable,
        Disabled,
        Waiting,
        NoFill
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool isInitialized { get; private set; }
        public static bool testMode { get; private set; }
        public static string gameId { get; private set; }
        public static bool isShowing { get; private set; }

        public static void Initialize(string gameId, bool testMode)
        {
            Advertisement.gameId = gameId;
            Advertisement.testMode = testMode;
            isInitialized = true;
        }

        public static bool IsReady()
        {
            return IsReady(null);
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized && !isShowing;
        }

        public static PlacementState GetPlacementState()
        {
            return GetPlacementState(null);
        }

        public static PlacementState GetPlacementState(string placementId)
        {
            if (!isInitialized)
                return PlacementState.NotAvailable;
            return isShowing ? PlacementState.Waiting : PlacementState.Ready;
        }

        public static void Show()
        {
            Show(null, null);
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            Action<ShowResult> callback = showOptions != null ? showOptions.resultCallback : null;
            if (!IsReady(placementId))
            {
                AdsFrameQueue.Post(() =>
                {
                    if (callback != null)
                        callback(ShowResult.Failed);
                });
                return;
            }
            isShowing = true;
            AdsFrameQueue.PostAfter(AdsFrameQueue.VideoSeconds, () =>
            {
                isShowing = false;
                if (callback != null)
                    callback(ShowResult.Finished);
            });
        }
    }
}
