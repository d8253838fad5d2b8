/*
 * Declares the C# callback interfaces of the ByteDance Union ad SDK. Load listeners share
 * OnError(code, message) plus a method that receives the loaded ad or list of ads. Interaction
 * listeners report show, click, close and playback events for a shown ad. Rewarded and full-screen
 * video loads have two stages: the ad object first, then a cached notification.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ByteDance.Union
{
    public interface IAppDownloadListener
    {
        void OnIdle();
        void OnDownloadActive(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadPaused(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadFailed(long totalBytes, long currBytes, string fileName, string appName);
        void OnDownloadFinished(long totalBytes, string fileName, string appName);
        void OnInstalled(string fileName, string appName);
    }

    public interface IBannerAdInteractionListener
    {
        /// <summary>
        /// The int argument is passed unnamed; the manager's implementation ignores it.
        /// </summary>
        void OnAdClicked(int var2);
        void OnAdShow(int var2);
    }

    public interface IBannerAdListener
    {
        void OnError(int code, string message);
        /// <summary>
        /// The manager stores the banner and marks it ready here; errors lead to a retry after 10
        /// seconds.
        /// </summary>
        void OnBannerAdLoad(BannerAd ad);
    }

    public interface IDislikeInteractionListener
    {
        void OnSelected(int var1, string var2);
        void OnCancel();
    }

    public interface IDrawFeedAdListener
    {
        void OnError(int code, string message);
        void OnDrawFeedAdLoad(IReadOnlyList<DrawFeedAd> ads);
    }

    public interface IFeedAdListener
    {
        void OnError(int code, string message);
        void OnFeedAdLoad(IReadOnlyList<FeedAd> ads);
    }

    public interface IFullScreenVideoAdInteractionListener
    {
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnSkippedVideo();
        void OnVideoError();
    }

    public interface IFullScreenVideoAdListener
    {
        void OnError(int code, string message);
        void OnFullScreenVideoAdLoad(FullScreenVideoAd ad);
        /// <summary>
        /// In ToutiaoAdvertisementManager the full-screen interstitial counts as ready only after
        /// this call, not on load.
        /// </summary>
        void OnFullScreenVideoCached();
    }

    public interface IInteractionAdInteractionListener
    {
        void OnAdClicked();
        void OnAdShow();
        void OnAdDismiss();
    }

    public interface IInteractionAdListener
    {
        void OnError(int code, string message);
        /// <summary>
        /// Interaction ads have no cached stage; the manager treats this load call as ready.
        /// </summary>
        void OnInteractionAdLoad(InteractionAd ad);
    }

    public interface INativeAdListener
    {
        void OnError(int code, string message);
        void OnNativeAdLoad(AndroidJavaObject list, NativeAd ad);
    }

    public interface IRewardAdInteractionListener
    {
        void OnAdShow();
        void OnAdVideoBarClick();
        void OnAdClose();
        void OnVideoComplete();
        void OnVideoError();
        /// <summary>
        /// rewardVerify gates the reward in ToutiaoAdvertisementManager; amount and name are not
        /// used there.
        /// </summary>
        void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName);
    }

    public interface IRewardVideoAdListener
    {
        void OnError(int code, string message);
        void OnRewardVideoAdLoad(RewardVideoAd ad);
        /// <summary>
        /// Marks the rewarded video ready in ToutiaoAdvertisementManager.
        /// </summary>
        void OnRewardVideoCached();
    }

    public interface ISplashAdInteractionListener
    {
        void OnAdClicked(int var2);
        void OnAdShow(int var2);
        void OnAdSkip();
        void OnAdTimeOver();
    }

    public interface ISplashAdListener
    {
        void OnError(int code, string message);
        void OnSplashAdLoad(SplashAd ad);
    }

    public interface IVideoAdListener
    {
        void OnVideoLoad(FeedAd feedAd);
        void OnVideoError(int var1, int var2);
        void OnVideoAdStartPlay(FeedAd feedAd);
        void OnVideoAdPaused(FeedAd feedAd);
        void OnVideoAdContinuePlay(FeedAd feedAd);
    }
}
