/*
 * Places an extra ByteDance Union banner on Android over a UI RectTransform, separate from the
 * main banner. Awake converts the rect's corners to screen pixels and requests the banner, then
 * polls every frame whether the rect's GameObject is active. On each show it adds the native view
 * to the activity the first time and otherwise toggles its visibility. While shown it can hold a
 * lock that hides AdvertisementManager's main banner. An AdRemovedMessage stops the polling and
 * hides the view, and load errors retry every 10 seconds.
 */
using UnityEngine;
using System.Linq;
using ByteDance.Union;
using System;
using Ads;
using UniRx;
using Zenject;

namespace Ads
{
    public class ToutiaoAdditionalBannerController : MonoBehaviour
    {
        [Inject]
        private ToutiaoAdvertisementManager _adm_toutiao;
        [Inject]
        private AdvertisementManager _adm;

        public Camera cam;
        /// <summary>
        /// Only one of these two flags applies, picked by UseChineseVersion when Awake runs; that
        /// value is false before InitSdk, which selects UseOnInternationalVersion.
        /// </summary>
        public bool UseOnChineseVersion;
        public bool UseOnInternationalVersion;

        public bool _HideNormalBannerWhenShowing;
        public string _AdditionalBannerId;
        public RectTransform _ReferenceRect;

        /// <summary>
        /// Written by the SDK listener; bannerShowing tracks what this script last asked the native
        /// view to do.
        /// </summary>
        private bool _bannerReady;
        private bool bannerShowing;
        private BannerAd _bannerAd;
        /// <summary>
        /// Obtained and added to the activity on the first show; later shows and hides only change
        /// its visibility.
        /// </summary>
        private AndroidJavaObject bannerView;
        private int width;
        private int height;
        private Vector2Int pos;

        void Awake()
        {
            // With ads already removed nothing is requested or polled. Removal later on is handled
            // by the AdRemovedMessage subscription.
            if(_adm.AdRemoved)
            {
                return;
            }

            if ((_adm.UseChineseVersion ? UseOnChineseVersion : UseOnInternationalVersion) && _ReferenceRect)
            {
                _bannerReady = false;
                bannerShowing = false;

                Vector3[] corners = new Vector3[4];
                _ReferenceRect.GetWorldCorners(corners);
                var list = corners.Select(n => Vector3Int.RoundToInt(RectTransformUtility.WorldToScreenPoint(cam, n))).ToList();
                // GetWorldCorners gives bottom-left, top-left, top-right, bottom-right. Width is
                // right x minus left x, and height is top y minus bottom y. Screen y grows upward
                // but Android margins count down from the top, so the top-left y is flipped: a top
                // at 1700 on a 1920 px screen gives a margin of 220.
                width = list[3].x - list[0].x;
                height = list[1].y - list[0].y;
                pos = new Vector2Int(list[1].x, Screen.height - list[1].y);

                // Must follow the size calculation, since the request passes width and height.
                RequestBanner();
                
                // Reads activeSelf, not activeInHierarchy, of the reference rect every frame.
                // AddTo(this) ends the polling when this object is destroyed.
                IDisposable obj = Observable.EveryUpdate()
                    .Select(_ => _ReferenceRect.gameObject.activeSelf)
                    .Subscribe(a =>
                    {
                        if (a)
                        {
                            if (_bannerReady && !bannerShowing)
                            {
                                // View calls are queued on Android's UI thread, while the flags
                                // and lock change at once on the Unity thread.
                                _adm_toutiao.activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                                {
                                    if (bannerView == null)
                                    {
                                        // set layout paramaters
                                        AndroidJavaObject layoutParams = new AndroidJavaObject("android.widget.FrameLayout$LayoutParams", -2, -2); // MATCH_PARENT = -1,WRAP_CONTENT = -2

                                        layoutParams.Set<int>("width", width);

                                        layoutParams.Set<int>("height", height);

                                        // Left and top margins put the view at pos, the rect's
                                        // top-left corner in screen pixels.
                                        layoutParams.Call("setMargins", pos.x, pos.y, 0, 0); 

                                        bannerView = _bannerAd.ad.Call<AndroidJavaObject>("getBannerView");
                                        _adm_toutiao.activity.Call("addContentView", bannerView, layoutParams);
                                    }
                                    else
                                    {
                                        bannerView.Call("setVisibility", 0); // 0 visible , 4 invisible
                                    }
                                }));


                                bannerShowing = true;
                                if (_HideNormalBannerWhenShowing)
                                {
                                    // The key is this instance ID, the same key the hide branch
                                    // and the removal handler pass to RemoveBannerLock.
                                    _adm.AddBannerLock(GetInstanceID());
                                }
                            }
                        }
                        else
                        {
                            if (bannerShowing)
                            {
                                _adm_toutiao.activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                                {
                                    bannerView?.Call("setVisibility", 4);
                                }));

                                bannerShowing = false;
                                if (_HideNormalBannerWhenShowing)
                                {
                                    _adm.RemoveBannerLock(GetInstanceID());
                                }
                            }
                        }
                    }).AddTo(this);

                // Stops the polling and hides the view if shown; tied to this object's lifetime by
                // AddTo.
                MessageBroker.Default.Receive<Ads.Message.AdRemovedMessage>()
                    .Subscribe(_ =>
                    {
                        obj?.Dispose();
                        if(bannerShowing && bannerShowing)
                        {
                            _adm_toutiao.activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
                            {
                                bannerView?.Call("setVisibility", 4);
                            }));

                            bannerShowing = false;
                            if (_HideNormalBannerWhenShowing)
                            {
                                _adm.RemoveBannerLock(GetInstanceID());
                            }
                        }
                    }).AddTo(this);
            }
        }

        private void RequestBanner()
        {
            AdSlot adSlot1 = new AdSlot.Builder()
            .SetCodeId(_AdditionalBannerId) //广告位id
            .SetSupportDeepLink(true)
            .SetImageAcceptedSize(width, height)
            .SetAdCount(1) //请求广告数量为1到3条
            .SetOrientation(_adm_toutiao.Orientation)//必填参数，期望视频的播放方向：AdOrientation.HORIZONTAL 或 AdOrientation.VERTICAL
            .Build();

            // The listener keeps this controller and writes its fields from SDK callbacks.
            _adm_toutiao._adNative.LoadBannerAd(adSlot1, new BannerAdListener(this));
        }

        private sealed class BannerAdListener : IBannerAdListener
        {
            private ToutiaoAdditionalBannerController _adm;

            public BannerAdListener(ToutiaoAdditionalBannerController adm)
            {
                _adm = adm;
            }

            public void OnBannerAdLoad(BannerAd ad)
            {
                AdvertisementManager.ShowLog("ToutiaoOnAdditionalBannerReady");
                _adm._bannerAd = ad;
                ad.SetSlideIntervalTime(30 * 1000);
                ad.SetBannerInteractionListener(new BannerAdInteractionListener());
                // Ready is set last, after the ad is stored, so the polling never sees ready
                // without an ad.
                _adm._bannerReady = true;
            }

            public void OnError(int code, string message)
            {
                AdvertisementManager.ShowLog("ToutiaoOnAdditionalBannerError: "+ message);
                _adm._bannerReady = false;
                _adm._bannerAd = null;

                // The whole request is repeated; while errors continue, this recurs every 10
                // seconds.
                Observable.Timer(TimeSpan.FromSeconds(10)).Subscribe(_ => _adm.RequestBanner());
            }
        }

        /// <summary>
        /// Interaction callbacks are accepted and ignored.
        /// </summary>
        private sealed class BannerAdInteractionListener : IBannerAdInteractionListener
        {
            public void OnAdClicked(int type)
            {
            }

            public void OnAdShow(int type)
            {
            }
        }
    }
}
