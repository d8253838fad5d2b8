/*
 * Connects the Mintegral SDK to AdvertisementManager. On the first InitAdsMessage it initializes
 * the SDK only if Mintegral appears in any of the line-up's lists, wires SDK events so
 * interstitials and reward videos stay requested, and registers an AdBasicFunction.
 * useFullScreenVideoAsInterstitial chooses between the plain interstitial API and the
 * interstitial-video API for both loading and showing. Interstitial readiness comes from a flag
 * set by load events, while reward readiness is asked of the SDK. Failed loads retry after 5
 * seconds and closed ads are requested again at once.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;

namespace Ads
{
    /// <summary>
    /// Subscribes in its constructor, so it must exist before InitSdk publishes; MessageBroker does
    /// not replay earlier messages.
    /// </summary>
    public class MintegralAdvertisementManager
    {
        private MintegralAdSettings _st;

        /// <summary>
        /// Set by the load event and cleared by failure or close; this is the interstitial
        /// readiness reported to AdvertisementManager.
        /// </summary>
        private bool interstitialReady = false;

        // Constructors

        public MintegralAdvertisementManager(MintegralAdSettings st)
        {
            _st = st;

            // Take(1) handles only the first init message. ObserveOnMainThread defers the handler,
            // so the registration callback reaches AdvertisementManager after Publish has
            // returned.
            MessageBroker.Default.Receive<Message.InitAdsMessage>()
                .Take(1).ObserveOnMainThread().Subscribe(msg =>
                {
                    var logic = msg._AdLogic;

                    // Union merges the three lists. Without Mintegral in any of them, nothing is
                    // initialized and no callback is made, so the manager never lists this
                    // network.
                    if (logic.AdTypeLogic_Banner
                    .Union(logic.AdTypeLogic_Interstitial)
                    .Union(logic.AdTypeLogic_RewardVideo)
                    .Contains(AdType.Mintegral))
                    {
                        AdvertisementManager.ShowLog("init mintegral ads");
                        Mintegral.initMTGSDK(st.appId, st.appKey);

                        interstitialReady = false;

                        if (logic.AdTypeLogic_Interstitial.Contains(AdType.Mintegral))
                        {
                            // Two exclusive setups share the ready flag and retry timing. Only the
                            // one matching useFullScreenVideoAsInterstitial is subscribed, and
                            // LoadInterstitial makes the matching request.
                            if(!_st.useFullScreenVideoAsInterstitial)
                            {
                                MintegralManager.onInterstitialFailedEvent += (s) =>
                                {
                                    AdvertisementManager.ShowLog("Mintegral interstitial fail: " + s);
                                    interstitialReady = false;
                                    // Another failure schedules another timer, so requests repeat
                                    // every 5 seconds while loading keeps failing.
                                    Observable.Timer(TimeSpan.FromSeconds(5)).Subscribe(_ =>
                                    {
                                        LoadInterstitial();
                                    });
                                };
                                MintegralManager.onInterstitialLoadedEvent += () =>
                                {
                                    interstitialReady = true;
                                };
                                // The next ad is requested as soon as one is closed, so the flag
                                // goes false and turns true again on the next load.
                                MintegralManager.onInterstitialDismissedEvent += () =>
                                {
                                    interstitialReady = false;
                                    LoadInterstitial();
                                };
                                Mintegral.loadInterstitialPluginsForAdUnits(new MTGInterstitialInfo[]
                                {
                            new MTGInterstitialInfo()
                            {
                                adUnitId =  _st.interstitialId, //Mintegral 插页广告位ID
                                adCategory = MTGAdCategory.MTGAD_CATEGORY_ALL//支持所有广告（全屏视频+普通广告）
                            }
                                });
                            }
                            else
                            {
                                MintegralManager.onInterstitialVideoFailedEvent += (s) =>
                                {
                                    AdvertisementManager.ShowLog("Mintegral interstitial fail: " + s);
                                    interstitialReady = false;
                                    Observable.Timer(TimeSpan.FromSeconds(5)).Subscribe(_ =>
                                    {
                                        LoadInterstitial();
                                    });
                                };
                                MintegralManager.onInterstitialVideoLoadedEvent += (s) =>
                                {
                                    interstitialReady = true;
                                };
                                // In video mode the interstitial reloads on
                                // onRewardedVideoClosedEvent. If reward videos also use Mintegral,
                                // the reward handler below runs on the same event, so each close
                                // reloads both and may publish GetRewardMessage.
                                MintegralManager.onRewardedVideoClosedEvent += (d) =>
                                {
                                    interstitialReady = false;
                                    LoadInterstitial();
                                };
                                Mintegral.loadInterstitialVideoPluginsForAdUnits(new MTGInterstitialVideoInfo[]
                                {
                            new MTGInterstitialVideoInfo()
                            {
                                adUnitId = _st.interstitialId //Mintegral全屏视频广告位ID
                            }
                                });
                            }
                            // The first request, made after the ad units are registered above.
                            LoadInterstitial();
                        }

                        if (logic.AdTypeLogic_RewardVideo.Contains(AdType.Mintegral))
                        {
                            MintegralManager.onRewardedVideoFailedEvent += (s) =>
                            {
                                AdvertisementManager.ShowLog("Mintegral reward video fail : " + s);
                                Observable.Timer(TimeSpan.FromSeconds(5)).Subscribe(_ =>
                                {
                                    LoadRewardVideo();
                                });
                            };
                            // A reward is published only when the closed video reports converted,
                            // and AdvertisementManager's pending subscription picks it up. The
                            // next video is requested either way.
                            MintegralManager.onRewardedVideoClosedEvent += (e) =>
                            {
                                if (e.converted)
                                {
                                    MessageBroker.Default.Publish(new Message.GetRewardMessage());
                                }

                                LoadRewardVideo();
                            };
                            Mintegral.loadRewardedVideoPluginsForAdUnits(new string[] { _st.rewardVideoId });
                            LoadRewardVideo();
                        }

                        // Banner members are fixed as never ready with no-op show and hide, so the
                        // manager never picks Mintegral for banners.
                        msg._InitCallback(AdType.Mintegral, new AdBasicFunction()
                        {
                            _BannerReadyFunc = () => false,
                            _ShowBannerAction = () => { },
                            _HideBannerAction = () => { },
                            _InterstitialReadyFunc = () => interstitialReady,
                            _ShowInterstitialAction = () =>
                            {
                                if(_st.useFullScreenVideoAsInterstitial)
                                {
                                    Mintegral.showInterstitialVideoAd(_st.interstitialId);
                                }
                                else
                                {
                                    Mintegral.showInterstitialAd(_st.interstitialId);
                                }
                            },
                            _RewardVideoReadyFunc = () => Mintegral.isVideoReadyToPlay(_st.rewardVideoId),
                            _ShowRewardVideoAction = () =>
                            {
                                Mintegral.showRewardedVideo(_st.rewardVideoId, "", SystemInfo.deviceUniqueIdentifier);
                            }
                        });
                    }
                });
        }

        /// <summary>
        /// Called for the first load, after each close and after each retry timer; the call matches
        /// the configured interstitial kind.
        /// </summary>
        private void LoadInterstitial()
        {
            if(_st.useFullScreenVideoAsInterstitial)
            {
                Mintegral.requestInterstitialVideoAd(_st.interstitialId);
            }
            else
            {
                Mintegral.requestInterstitialAd(_st.interstitialId);
            }
        }

        private void LoadRewardVideo()
        {
            Mintegral.requestRewardedVideo(_st.rewardVideoId);
        }
    }

    /// <summary>
    /// interstitialId serves either interstitial kind, depending on
    /// useFullScreenVideoAsInterstitial.
    /// </summary>
    [Serializable]
    public class MintegralAdSettings
    {
        public string appId;
        public string appKey;
        public bool useFullScreenVideoAsInterstitial;
        public string interstitialId;
        public string rewardVideoId;
    }
}
