// Stands in for the Tapjoy SDK (TapjoyUnity): Tapjoy (connect, user id) and TJPlacement (offerwall
// content). Plain: connecting succeeds, requested content is ready, and shown content is dismissed
// at once; each is reported through the events on the next frame.
using System;
using AdsStandIn;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public delegate void OnConnectSuccessHandler();
        public delegate void OnConnectFailureHandler();

        public static event OnConnectSuccessHandler OnConnectSuccess;
        public static event OnConnectFailureHandler OnConnectFailure;

        public static bool IsConnected { get; private set; }
        public static string SdkKey { get; private set; }
        public static string UserId { get; private set; }

        public static void Connect(string sdkKey)
        {
            SdkKey = sdkKey;
            // This stub always succeeds and never raises OnConnectFailure, unlike the Tapjoy SDK,
            // which raises it when connecting fails.
            AdsFrameQueue.Post(() =>
            {
                IsConnected = true;
                if (OnConnectSuccess != null)
                    OnConnectSuccess();
            });
        }

        public static void SetUserID(string userId)
        {
            UserId = userId;
        }
    }

    public class TJPlacement
    {
        public delegate void OnRequestSuccessHandler(TJPlacement placement);
        public delegate void OnContentReadyHandler(TJPlacement placement);
        public delegate void OnContentShowHandler(TJPlacement placement);
        public delegate void OnContentDismissHandler(TJPlacement placement);

        public static event OnRequestSuccessHandler OnRequestSuccess;
        public static event OnContentReadyHandler OnContentReady;
        public static event OnContentShowHandler OnContentShow;
        public static event OnContentDismissHandler OnContentDismiss;

        readonly string placementName;
        bool contentReady;
        bool requesting;

        TJPlacement(string placementName)
        {
            this.placementName = placementName;
        }

        public static TJPlacement CreatePlacement(string placementName)
        {
            return new TJPlacement(placementName);
        }

        public bool IsContentReady()
        {
            return contentReady;
        }

        public void RequestContent()
        {
            if (requesting || contentReady)
                return;
            requesting = true;
            AdsFrameQueue.Post(() =>
            {
                requesting = false;
                contentReady = true;
                if (OnRequestSuccess != null)
                    OnRequestSuccess(this);
                if (OnContentReady != null)
                    OnContentReady(this);
            });
        }

        public void ShowContent()
        {
            if (!contentReady)
                return;
            contentReady = false;
            AdsFrameQueue.Post(() =>
            {
                if (OnContentShow != null)
                    OnContentShow(this);
                if (OnContentDismiss != null)
                    OnContentDismiss(this);
            });
        }
    }
}
