/*
 * Connects Unity Ads to the shared ad flow. On the first InitAdsMessage that lists Unity for any
 * ad type, it initializes Monetization with the configured id and test mode. It then returns
 * closures that check readiness and show each placement by its configured id. A finished rewarded
 * video publishes GetRewardMessage.
 */
using Ads.Message;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Monetization;
using UniRx;
using System.Linq;
using ShowResult = UnityEngine.Monetization.ShowResult;

namespace Ads
{
    public class UnityAdvertisementManager
    {
        UnityAdSettings _st;
        public UnityAdvertisementManager(UnityAdSettings st)
        {
            _st = st;
            MessageBroker.Default.Receive<InitAdsMessage>().Take(1).ObserveOnMainThread().Subscribe(msg =>
            {
                AdLogic adLogic = msg._AdLogic;
                if (adLogic.AdTypeLogic_Banner.Union(adLogic.AdTypeLogic_Interstitial).Union(adLogic.AdTypeLogic_RewardVideo).Contains(AdType.Unity))
                {
                    AdvertisementManager.ShowLog($"init unity ads");
                    // Initialization happens before the closures are handed over; until a
                    // placement is ready, IsReady reports false.
                    Monetization.Initialize(_st.AppID, _st.TestMode);
                    msg._InitCallback(AdType.Unity, new AdBasicFunction
                    {
                        _BannerReadyFunc = () => { return Monetization.IsReady(_st.BannerReplacement); },
                        _ShowBannerAction = () =>
                        {
                            // Banner readiness is checked through Monetization, but the banner is
                            // shown and hidden through the Advertisement banner API, using the
                            // same placement id.
                            Advertisement.Banner.Show(_st.BannerReplacement);
                        },
                        _HideBannerAction = () =>
                        {
                            Advertisement.Banner.Hide();
                        },
                        _InterstitialReadyFunc = () => { return Monetization.IsReady(_st.InterstitialReplacement); },
                        _ShowInterstitialAction = () =>
                        {
                            // Shows nothing when the placement content is not a
                            // ShowAdPlacementContent, including when it is null.
                            if (Monetization.GetPlacementContent(_st.InterstitialReplacement) is ShowAdPlacementContent ad) ad.Show();
                        },
                        _RewardVideoReadyFunc = () => { return Monetization.IsReady(_st.RewardVedioReplacement); },
                        _ShowRewardVideoAction = () =>
                        {
                            var options = new ShowAdCallbacks();
                            options.finishCallback = HandleShowResult;
                            if (Monetization.GetPlacementContent(_st.RewardVedioReplacement) is ShowAdPlacementContent ad)
                                ad.Show(options);
                        },
                    });
                }
            });
        }

        /// <summary>
        /// Only Finished counts; skipped or failed playback publishes no reward.
        /// </summary>
        private void HandleShowResult(ShowResult result)
        {
            if (result == ShowResult.Finished) MessageBroker.Default.Publish(new GetRewardMessage());
        }
    }
}
