/*
 * Drives the ByteDance Union ad SDK on Android through JNI calls for banners, interstitials and
 * rewarded videos. The constructor waits for the first InitAdsMessage. If Toutiao is listed for
 * any ad type, it hands back ready-check and show closures, initializes the SDK, creates the ad
 * loader and starts loading each configured type. Nested listener classes receive the SDK
 * callbacks and write the manager's private ad objects and ready flags, which the closures read.
 * Every close, dismiss or error clears that state and starts the next load, so each configured
 * type keeps one ad in flight.
 */
using UnityEngine;
using ByteDance.Union;
using UniRx;
using System.Linq;
using Ads.Message;
using Ads;
using System;

namespace Ads
{
    public class ToutiaoAdvertisementManager
    {
        #region SomeProperty
        /// <summary>
        /// Unity's current Android activity, null until init; RequestPromission, SDK init and the
        /// banner view calls all need it.
        /// </summary>
        public AndroidJavaObject activity { get; private set; }
        /// <summary>
        /// Ad loader created after TTAdSdk.init; all four Load methods call it, so they must not
        /// run before init.
        /// </summary>
        public AdNative _adNative { get; private set; }

        /// <summary>
        /// Settings from the constructor, read by every size, id and orientation lookup.
        /// </summary>
        private ToutiaoAdSettings _st;

        public AdOrientation Orientation
        {
            get
            {
                return _st.AdOrientation;
            }
        }
        //参考屏幕高度，这里写的是横屏
        private int ScreenRefHeight
        {
            get
            {
                return _st.ScreenRefHeight;
            }
        }
        //横屏的长宽比
        private float AspectRatio
        {
            get
            {
                return _st.AspectRatio;
            }
        }

        /// <summary>
        /// Scales a height from the reference screen to the real one and rounds up: with
        /// ScreenRefHeight 720 on a 1080-pixel-high screen, 50 becomes ceil(50 * 1.5) = 75.
        /// ScreenRefHeight must be non-zero.
        /// </summary>
        public int GetActualHieght(int h)
        {
            return Mathf.CeilToInt(h * ((float)Screen.height / ScreenRefHeight));
        }

        /// <summary>
        /// Reference width is ScreenRefHeight * AspectRatio: 720 * 16/9 = 1280, so on a 1920-wide
        /// screen 320 becomes ceil(320 * 1.5) = 480.
        /// </summary>
        public int GetActualWidth(int w)
        {
            return Mathf.CeilToInt(w * ((float)Screen.width / (ScreenRefHeight * AspectRatio)));
        }

        /// <summary>
        /// Calls TTAdSdk.getAdManager().requestPermissionIfNecessary with the activity, so it needs
        /// activity to be set. It runs once at init and again before each rewarded show.
        /// </summary>
        public void RequestPromission()
        {
            new AndroidJavaClass("com.bytedance.sdk.openadsdk.TTAdSdk")
                .CallStatic<AndroidJavaObject>("getAdManager")
                .Call("requestPermissionIfNecessary", activity);
        }
        #endregion
        public ToutiaoAdvertisementManager(ToutiaoAdSettings settings)
        {
            _st = settings;
            // Take(1) handles only the first InitAdsMessage, and later ones are ignored.
            // ObserveOnMainThread runs the handler on Unity's main thread, where the JNI setup
            // below runs.
            MessageBroker.Default.Receive<InitAdsMessage>().Take(1).ObserveOnMainThread().Subscribe(msg =>
            {
                AdLogic adLogic = msg._AdLogic;
                // Toutiao is set up if any of the three per-type lists contains it; otherwise this
                // manager does nothing.
                if (adLogic.AdTypeLogic_Banner.Union(adLogic.AdTypeLogic_Interstitial).Union(adLogic.AdTypeLogic_RewardVideo).Contains(AdType.Toutiao))
                {
                    AdvertisementManager.ShowLog($"init toutiao ads");
                    // The closures are handed over before SDK setup. They read fields only when
                    // called, and report not ready until a listener has stored an ad and set its
                    // flag. Show actions use activity, which is assigned after this call returns,
                    // so they must not run inside the callback.
                    msg._InitCallback(AdType.Toutiao, new AdBasicFunction
                    {
                        _BannerReadyFunc = () => { return _bannerAd != null && _bannerReady; },
                        _ShowBannerAction = () =>
                        {
                            // Android views may only be changed on the UI thread, so banner work
                            // is posted with runOnUiThread.
                            activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                            {
                                // The banner view is added to the activity once; later shows reuse
                                // it by making it visible again.
                                if (bannerView == null)
                                {
                                    AndroidJavaObject layoutParams = new AndroidJavaObject("android.widget.FrameLayout$LayoutParams", -2, -2);
                                    // Layout size uses the same scaled banner size as the load
                                    // request, so 320x50 becomes 480x75 on the example screen.
                                    layoutParams.Set("width", GetActualWidth(_st.BannerWidth));
                                    layoutParams.Set("height", GetActualHieght(_st.BannerHeight));
                                    layoutParams.Set("gravity", 81);
                                    // This dereferences _bannerAd, so callers must check the
                                    // banner ready function before the first show.
                                    bannerView = _bannerAd.ad.Call<AndroidJavaObject>("getBannerView");
                                    activity.Call("addContentView", bannerView, layoutParams);
                                }
                                else bannerView.Call("setVisibility", 0);
                            }));
                        },
                        _HideBannerAction = () =>
                        {
                            // The null-conditional call makes hiding before the first show a
                            // no-op.
                            activity.Call("runOnUiThread", new AndroidJavaRunnable(() => bannerView?.Call("setVisibility", 4)));
                        },
                        _InterstitialReadyFunc = () => { return (_st.UseFullScreenVideoAsInterstitial ? (_fsvAd != null) : (_interAd != null)) && _interReady; },
                        _ShowInterstitialAction = () =>
                        {
                            // Shows whichever object the setting chose at load time; both kinds
                            // share _interReady.
                            if (_st.UseFullScreenVideoAsInterstitial) _fsvAd?.ShowFullScreenVideoAd();
                            else _interAd?.ShowInteractionAd();
                        },
                        _RewardVideoReadyFunc = () => { return _rvAd != null && _rvReady; },
                        _ShowRewardVideoAction = () =>
                        {
                            // Requests permission again each time before playing the rewarded
                            // video.
                            RequestPromission();
                            _rvAd?.ShowRewardVideoAd();
                        },
                    });

                    AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                    // Each builder method returns the builder, so every result is kept. build()
                    // finally replaces builder with the config object passed to init.
                    AndroidJavaObject builder = new AndroidJavaObject("com.bytedance.sdk.openadsdk.TTAdConfig$Builder");
                    builder = builder.Call<AndroidJavaObject>("appId", _st.AppID);
                    builder = builder.Call<AndroidJavaObject>("appName", _st.AppName);
                    // The network type list is a boxed Integer array made by CreateJavaIntArray.
                    builder = builder.Call<AndroidJavaObject>("directDownloadNetworkType", CreateJavaIntArray(3, 4, 5));
                    builder = builder.Call<AndroidJavaObject>("build");
                    new AndroidJavaClass("com.bytedance.sdk.openadsdk.TTAdSdk")
                        .CallStatic<AndroidJavaObject>("init", activity, builder);

                    _adNative = SDK.CreateAdNative();
                    RequestPromission();

                    // Only types whose list contains Toutiao are loaded. For interstitials, the
                    // setting picks full-screen video or an interaction ad.
                    if (adLogic.AdTypeLogic_RewardVideo.Contains(AdType.Toutiao)) LoadRewardAd();
                    if (adLogic.AdTypeLogic_Interstitial.Contains(AdType.Toutiao))
                    {
                        if (_st.UseFullScreenVideoAsInterstitial) LoadFullScreenVideoAd();
                        else LoadIntersititialAd();
                    }
                    if (adLogic.AdTypeLogic_Banner.Contains(AdType.Toutiao)) LoadBannerAd();
                    AdvertisementManager.ShowLog($"init toutiao finish");
                }
            });
        }

        #region LoadAdMethod
        private AndroidJavaObject bannerView;

        /// <summary>
        /// Each ad kind pairs an ad object with a ready flag, and its ready function needs both;
        /// the listeners set and clear them.
        /// </summary>
        private RewardVideoAd _rvAd;
        private bool _rvReady;
        /// <summary>
        /// Shared by both interstitial kinds. Only one of _fsvAd and _interAd is loaded, chosen by
        /// UseFullScreenVideoAsInterstitial.
        /// </summary>
        private bool _interReady;
        private bool _bannerReady;
        private FullScreenVideoAd _fsvAd;
        private InteractionAd _interAd;
        private BannerAd _bannerAd;

        /// <summary>
        /// Rewarded slot with a fixed 1080x1920 image size and the device's unique identifier as
        /// user id; results arrive on a new RewardVideoAdListener.
        /// </summary>
        private void LoadRewardAd()
        {
            AdSlot adSlot = new AdSlot.Builder()
                    .SetCodeId(_st.RewardVideoId)
                    .SetSupportDeepLink(true)
                    .SetImageAcceptedSize(1080, 1920)
                    .SetUserID(SystemInfo.deviceUniqueIdentifier)
                    .SetOrientation(_st.AdOrientation)
                    .Build();
            _adNative.LoadRewardVideoAd(adSlot, new RewardVideoAdListener(this));
        }
        /// <summary>
        /// The full-screen interstitial uses InterstitialId, the same id as the interaction ad, and
        /// the fixed 1080x1920 size.
        /// </summary>
        private void LoadFullScreenVideoAd()
        {
            AdSlot adSlot = new AdSlot.Builder()
                    .SetCodeId(_st.InterstitialId)//广告代码位ID
                    .SetSupportDeepLink(true)
                    .SetImageAcceptedSize(1080, 1920)
                    .SetOrientation(_st.AdOrientation)
                    .Build();
            _adNative.LoadFullScreenVideoAd(adSlot, new FullScreenVideoAdListener(this));
        }
        private void LoadIntersititialAd()
        {
            // Native interstitial sized from InterstitialWidth and InterstitialHeight scaled to
            // the screen, one ad per request.
            AdSlot adSlot = new AdSlot.Builder()
                    .SetCodeId(_st.InterstitialId)
                    .SetSupportDeepLink(true)
                    .SetImageAcceptedSize(GetActualWidth(_st.InterstitialWidth), GetActualHieght(_st.InterstitialHeight))
                    .SetAdCount(1)
                    .SetOrientation(_st.AdOrientation)
                    .Build();
            _adNative.LoadInteractionAd(adSlot, new InterstitialAdListener(this));
        }
        private void LoadBannerAd()
        {
            // Requests one banner at the same scaled size the banner layout uses when shown.
            AdSlot adSlot = new AdSlot.Builder()
                    .SetCodeId(_st.BannerId)
                    .SetSupportDeepLink(true)
                    .SetImageAcceptedSize(GetActualWidth(_st.BannerWidth), GetActualHieght(_st.BannerHeight))
                    .SetAdCount(1)
                    .SetOrientation(_st.AdOrientation)
                    .Build();

            _adNative.LoadBannerAd(adSlot, new BannerAdListener(this));
        }
        #endregion

        #region RewardAdCallback

        /// <summary>
        /// Receives rewarded load results. Each Load call creates a new one bound to the manager,
        /// and as a nested class it can write the manager's private fields.
        /// </summary>
        private class RewardVideoAdListener : IRewardVideoAdListener
        {
            ToutiaoAdvertisementManager _adm;
            public RewardVideoAdListener(ToutiaoAdvertisementManager adm) { _adm = adm; }
            /// <summary>
            /// Disposes and clears the old ad, then schedules a new load 10 seconds later; repeated
            /// failures keep retrying every 10 seconds.
            /// </summary>
            public void OnError(int code, string message)
            {
                AdvertisementManager.ShowLog("ToutiaoOnRewardError: " + message);
                _adm._rvAd?.Dispose();
                _adm._rvAd = null;
                _adm._rvReady = false;
                Observable.Timer(TimeSpan.FromSeconds(10f)).Subscribe(_ => _adm.LoadRewardAd());
            }

            /// <summary>
            /// Attaches the interaction listener before storing the ad, so close, error and reward
            /// events reach the manager. The ad is not ready until OnRewardVideoCached.
            /// </summary>
            public void OnRewardVideoAdLoad(RewardVideoAd ad)
            {
                AdvertisementManager.ShowLog("ToutiaoOnRewardVideoAdLoad");
                ad.SetRewardAdInteractionListener(new RewardAdInteractionListener(_adm));
                _adm._rvAd = ad;
            }

            public void OnRewardVideoCached()
            {
                AdvertisementManager.ShowLog("ToutiaoOnRewardVideoCached");
                // Second load stage: with the video cached, the reward ready function can return
                // true.
                _adm._rvReady = true;
            }
        }

        /// <summary>
        /// Playback events of a shown rewarded ad. Close and video error both clear the ad and load
        /// the next one at once, without the 10-second delay.
        /// </summary>
        private class RewardAdInteractionListener : IRewardAdInteractionListener
        {
            ToutiaoAdvertisementManager _adm;
            public RewardAdInteractionListener(ToutiaoAdvertisementManager adm) { _adm = adm; }
            public void OnAdShow()
            {
                AdvertisementManager.ShowLog("ToutiaoOnRewardVideoShow");
            }

            public void OnAdVideoBarClick()
            {
            }

            public void OnAdClose()
            {
                AdvertisementManager.ShowLog("ToutiaoOnRewardVideoClose");
                _adm._rvAd = null;
                _adm._rvReady = false;
                _adm.LoadRewardAd();
            }

            public void OnVideoComplete()
            {

            }

            public void OnVideoError()
            {
                _adm._rvAd = null;
                _adm._rvReady = false;
                _adm.LoadRewardAd();
            }

            /// <summary>
            /// Publishes an empty GetRewardMessage only when rewardVerify is true; amount and name
            /// are not passed on.
            /// </summary>
            public void OnRewardVerify(bool rewardVerify, int rewardAmount, string rewardName)
            {
                AdvertisementManager.ShowLog("ToutiaoOnRewardVideoReward");
                if (rewardVerify)
                {
                    MessageBroker.Default.Publish(new GetRewardMessage());
                }
            }
        }
        #endregion

        #region FullAdCallback
        /// <summary>
        /// Same two-stage load as rewarded video, for the full-screen interstitial.
        /// </summary>
        private class FullScreenVideoAdListener : IFullScreenVideoAdListener
        {
            ToutiaoAdvertisementManager _adm;
            public FullScreenVideoAdListener(ToutiaoAdvertisementManager adm) { _adm = adm; }
            public void OnError(int code, string message)
            {
                AdvertisementManager.ShowLog("ToutiaoOnFullScreenError: " + message);
                // Clears only the flag and leaves _fsvAd set. The ready function still reports
                // false since it needs _interReady, and a new load follows after 10 seconds.
                _adm._interReady = false;
                Observable.Timer(TimeSpan.FromSeconds(10f)).Subscribe(_ => _adm.LoadFullScreenVideoAd());
            }

            public void OnFullScreenVideoAdLoad(FullScreenVideoAd ad)
            {
                AdvertisementManager.ShowLog("ToutiaoOnFullScreenAdLoad");
                ad.SetFullScreenVideoAdInteractionListener(new FullScreenAdInteractionListener(_adm));
                _adm._fsvAd = ad;
            }

            public void OnFullScreenVideoCached()
            {
                AdvertisementManager.ShowLog("ToutaOnFullScreenVideoCached");
                _adm._interReady = true;
            }
        }
        /// <summary>
        /// Close and video error clear the full-screen ad and load the next one at once; completion
        /// and skip change nothing.
        /// </summary>
        private class FullScreenAdInteractionListener : IFullScreenVideoAdInteractionListener
        {
            ToutiaoAdvertisementManager _adm;
            public FullScreenAdInteractionListener(ToutiaoAdvertisementManager adm) { _adm = adm; }

            public void OnAdShow()
            {
                AdvertisementManager.ShowLog("toutiao fullScreenVideoAd show");
            }

            public void OnAdVideoBarClick()
            {
            }

            public void OnAdClose()
            {
                AdvertisementManager.ShowLog("toutiao fullScreenVideoAd close");
                _adm._interReady = false;
                _adm._fsvAd = null;
                _adm.LoadFullScreenVideoAd();
            }

            public void OnVideoComplete()
            {
            }

            public void OnVideoError()
            {
                AdvertisementManager.ShowLog("toutiao fullScreenVideoAd OnVideoError");
                _adm._interReady = false;
                _adm._fsvAd = null;
                _adm.LoadFullScreenVideoAd();
            }

            public void OnSkippedVideo()
            {
            }
        }
        #endregion

        #region InterstitialAdCallback

        /// <summary>
        /// Interaction ads arrive in one step, with no cached callback.
        /// </summary>
        private class InterstitialAdListener : IInteractionAdListener
        {
            ToutiaoAdvertisementManager _adm;
            public InterstitialAdListener(ToutiaoAdvertisementManager adm) { _adm = adm; }
            public void OnError(int code, string message)
            {
                AdvertisementManager.ShowLog("ToutiaoOnInterstitialError: " + message);
                _adm._interReady = false;
                _adm._interAd = null;
                Observable.Timer(TimeSpan.FromSeconds(10f)).Subscribe(_ => _adm.LoadIntersititialAd());
            }

            public void OnInteractionAdLoad(InteractionAd ad)
            {
                AdvertisementManager.ShowLog("ToutiaoOnInterstitialReady");
                _adm._interAd = ad;
                ad.SetAdInteractionListener(new InterstitialAdInteractionListener(_adm));
                // Ready is set at load time because this ad type has no separate cache stage.
                _adm._interReady = true;
            }
        }
        private class InterstitialAdInteractionListener : IInteractionAdInteractionListener
        {
            ToutiaoAdvertisementManager _adm;
            public InterstitialAdInteractionListener(ToutiaoAdvertisementManager adm) { _adm = adm; }
            public void OnAdClicked()
            {
            }

            /// <summary>
            /// Dismissal is the only reset after a shown interaction ad; the next one loads
            /// immediately.
            /// </summary>
            public void OnAdDismiss()
            {
                AdvertisementManager.ShowLog("OnInterstitialClose");
                _adm._interReady = false;
                _adm._interAd = null;
                _adm.LoadIntersititialAd();
            }

            public void OnAdShow()
            {
                AdvertisementManager.ShowLog("OnInterstitialShow");
            }
        }
        #endregion

        #region BannerAdCallback
        private class BannerAdListener : IBannerAdListener
        {
            ToutiaoAdvertisementManager _adm;
            public BannerAdListener(ToutiaoAdvertisementManager adm) { _adm = adm; }
            public void OnBannerAdLoad(BannerAd ad)
            {
                AdvertisementManager.ShowLog("ToutiaoOnBannerReady");
                // Stores the banner and marks it ready, setting its slide interval to 30*1000.
                _adm._bannerAd = ad;
                ad.SetSlideIntervalTime(30*1000);
                ad.SetBannerInteractionListener(new BannerAdInteractionListener());
                _adm._bannerReady = true;
            }

            public void OnError(int code, string message)
            {
                AdvertisementManager.ShowLog("ToutiaoOnBannerError: " + message);
                // Drops the loaded banner and retries after 10 seconds; a bannerView already added
                // to the activity stays attached.
                _adm._bannerReady = false;
                _adm._bannerAd = null;
                Observable.Timer(TimeSpan.FromSeconds(10f)).Subscribe(_ => _adm.LoadBannerAd());
            }
        }
        /// <summary>
        /// Its handlers do nothing; the banner load callback attaches one anyway.
        /// </summary>
        private class BannerAdInteractionListener : IBannerAdInteractionListener//无用
        {
            public BannerAdInteractionListener() { }

            public void OnAdClicked(int var2)
            {
            }

            public void OnAdShow(int var2)
            {
            }
        }
        #endregion


        /// <summary>
        /// Builds a Java Integer[] (boxed, not int[]) through java.lang.reflect.Array: newInstance
        /// allocates the array and set stores a new Integer in each slot. For (3, 4, 5) the result
        /// is an Integer[3] holding 3, 4, 5; no arguments give an empty array.
        /// </summary>
        public static AndroidJavaObject CreateJavaIntArray(params int[] values)
        {
            AndroidJavaClass arrayClass = new AndroidJavaClass("java.lang.reflect.Array");

            AndroidJavaObject intArray =
                arrayClass.CallStatic<AndroidJavaObject>("newInstance",
                                                          new AndroidJavaClass("java.lang.Integer"),
                                                          values.Length);

            for (int i = 0; i < values.Length; i++)
            {
                arrayClass.CallStatic("set", intArray, i,
                                      new AndroidJavaObject("java.lang.Integer", values[i]));
            }
            return intArray;
        }
    }
}
