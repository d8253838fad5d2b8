// Stand-in for the Mintegral ad SDK's Unity plug-in (Mintegral calls, MintegralManager events): a
// plain stand-in, own code written from what src/ calls. A request reports its loaded or failed
// event on the frame loop; a loaded ad shows once and reports its close. Calls are written to
// Host.Record.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Mintegral
{
    /// <summary>
    /// Host switch: the next request of any kind raises its failed event instead of its loaded
    /// one, so the manager's retry paths run. It clears itself on that request.
    /// </summary>
    public static bool FailNextRequest;

    // Keys are kind and unit id; a rewarded video is not the same ad as an interstitial.
    static readonly HashSet<string> loaded = new HashSet<string>();

    static Mintegral()
    {
        Host.Resetting += () =>
        {
            FailNextRequest = false;
            loaded.Clear();
        };
    }

    public static void initMTGSDK(string appId, string appKey)
    {
        Host.Record.Add("Mintegral init " + appId);
    }

    public static void loadInterstitialPluginsForAdUnits(MTGInterstitialInfo[] adUnits)
    {
        Host.Record.Add("Mintegral interstitial units " + string.Join(", ", adUnits.Select(u => u.adUnitId)));
    }

    public static void loadInterstitialVideoPluginsForAdUnits(MTGInterstitialVideoInfo[] adUnits)
    {
        Host.Record.Add("Mintegral interstitial video units " + string.Join(", ", adUnits.Select(u => u.adUnitId)));
    }

    public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
        Host.Record.Add("Mintegral rewarded video units " + string.Join(", ", adUnitIds));
    }

    public static void requestInterstitialAd(string unitId)
    {
        Request("interstitial", unitId, MintegralManager.InterstitialLoaded, MintegralManager.InterstitialFailed);
    }

    public static void requestInterstitialVideoAd(string unitId)
    {
        Request("interstitial video", unitId, MintegralManager.InterstitialVideoLoaded, MintegralManager.InterstitialVideoFailed);
    }

    public static void requestRewardedVideo(string unitId)
    {
        // No loaded event is subscribed for rewarded video: readiness is asked of isVideoReadyToPlay.
        Request("rewarded video", unitId, id => { }, MintegralManager.RewardedVideoFailed);
    }

    public static bool isVideoReadyToPlay(string unitId)
    {
        return loaded.Contains("rewarded video " + unitId);
    }

    public static void showInterstitialAd(string unitId)
    {
        Show("interstitial", unitId, MintegralManager.InterstitialDismissed);
    }

    public static void showInterstitialVideoAd(string unitId)
    {
        Show("interstitial video", unitId, () => MintegralManager.RewardedVideoClosed(false));
    }

    public static void showRewardedVideo(string unitId, string rewardId, string userId)
    {
        Show("rewarded video", unitId, () => MintegralManager.RewardedVideoClosed(true));
    }

    static void Request(string kind, string unitId, Action<string> onLoaded, Action<string> onFailed)
    {
        string key = kind + " " + unitId;
        bool fail = FailNextRequest;
        FailNextRequest = false;
        Host.Record.Add("Mintegral request " + key + (fail ? " (fails)" : ""));
        Host.Post(() =>
        {
            if (fail)
            {
                onFailed("load failed (Mintegral.FailNextRequest)");
            }
            else
            {
                loaded.Add(key);
                onLoaded(unitId);
            }
        });
    }

    /// <summary>An ad that is not loaded does not show; a shown ad must be requested again.</summary>
    static void Show(string kind, string unitId, Action onClosed)
    {
        string key = kind + " " + unitId;
        bool ready = loaded.Remove(key);
        Host.Record.Add("Mintegral show " + key + (ready ? "" : " (not loaded)"));
        if (ready)
        {
            Host.Post(onClosed);
        }
    }
}

public static class MintegralManager
{
    public static event Action onInterstitialLoadedEvent;
    public static event Action<string> onInterstitialFailedEvent;
    public static event Action onInterstitialDismissedEvent;
    public static event Action<string> onInterstitialVideoLoadedEvent;
    public static event Action<string> onInterstitialVideoFailedEvent;
    public static event Action<string> onRewardedVideoFailedEvent;
    public static event Action<MintegralVideoResult> onRewardedVideoClosedEvent;

    static MintegralManager()
    {
        Host.Resetting += () =>
        {
            onInterstitialLoadedEvent = null;
            onInterstitialFailedEvent = null;
            onInterstitialDismissedEvent = null;
            onInterstitialVideoLoadedEvent = null;
            onInterstitialVideoFailedEvent = null;
            onRewardedVideoFailedEvent = null;
            onRewardedVideoClosedEvent = null;
        };
    }

    internal static void InterstitialLoaded(string unitId)
    {
        onInterstitialLoadedEvent?.Invoke();
    }

    internal static void InterstitialFailed(string error)
    {
        onInterstitialFailedEvent?.Invoke(error);
    }

    internal static void InterstitialDismissed()
    {
        onInterstitialDismissedEvent?.Invoke();
    }

    internal static void InterstitialVideoLoaded(string unitId)
    {
        onInterstitialVideoLoadedEvent?.Invoke(unitId);
    }

    internal static void InterstitialVideoFailed(string error)
    {
        onInterstitialVideoFailedEvent?.Invoke(error);
    }

    internal static void RewardedVideoFailed(string error)
    {
        onRewardedVideoFailedEvent?.Invoke(error);
    }

    internal static void RewardedVideoClosed(bool converted)
    {
        onRewardedVideoClosedEvent?.Invoke(new MintegralVideoResult { converted = converted });
    }
}

/// <summary>What a rewarded (or interstitial) video's close reports.</summary>
public sealed class MintegralVideoResult
{
    /// <summary>True when the viewer earned the reward.</summary>
    public bool converted;
}
