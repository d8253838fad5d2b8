// Stand-in for the Unity Ads SDK (the Monetization API and Advertisement banners): a plain
// stand-in, own code written from what src/ calls. Every placement is ready once the SDK is
// initialized, and every show finishes; shows are written to Host.Record.
using System;

namespace UnityEngine.Monetization
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished,
    }

    public static class Monetization
    {
        static bool initialized;

        static Monetization()
        {
            Host.Resetting += () => initialized = false;
        }

        public static void Initialize(string gameId, bool testMode)
        {
            initialized = true;
            Host.Record.Add("UnityAds init " + gameId + (testMode ? " (test mode)" : ""));
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        /// <summary>Null until the SDK is initialized, as there is nothing to show yet.</summary>
        public static PlacementContent GetPlacementContent(string placementId)
        {
            return initialized ? new ShowAdPlacementContent(placementId) : null;
        }
    }

    public class PlacementContent
    {
        internal readonly string placementId;

        internal PlacementContent(string placementId)
        {
            this.placementId = placementId;
        }
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        internal ShowAdPlacementContent(string placementId) : base(placementId)
        {
        }

        public void Show()
        {
            Show(null);
        }

        /// <summary>The finish callback comes on the next frame, as the ad closes.</summary>
        public void Show(ShowAdCallbacks callbacks)
        {
            Host.Record.Add("UnityAds show " + placementId);
            Action<ShowResult> finish = callbacks?.finishCallback;
            if (finish != null)
            {
                Host.Post(() => finish(ShowResult.Finished));
            }
        }
    }

    public class ShowAdCallbacks
    {
        public Action<ShowResult> finishCallback;
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static class Banner
        {
            public static void Show(string placementId)
            {
                Host.Record.Add("UnityAds banner show " + placementId);
            }

            public static void Hide()
            {
                Host.Record.Add("UnityAds banner hide");
            }
        }
    }
}
