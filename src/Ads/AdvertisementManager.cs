/*
 * Chooses one of two configured ad line-ups and asks every ad network, over the message broker, to
 * initialize. It then sends banner, interstitial and rewarded-video requests to the first ready
 * network in that line-up. Initialize picks the line-up from the settings, or by a one-time web
 * probe whose result is cached in PlayerPrefs. InitSdk then publishes an InitAdsMessage, and its
 * callback fills the per-network function table. The banner shows only while the reactive set of
 * lock keys is empty and ads are not removed. Optional interstitial pacing sends requests through
 * a counter that a throttled pipeline watches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using UniRx;

namespace Ads
{
    public class AdvertisementManager : IInitializable
    {
        private AdsSettings _st;
        private AdLogic _logic;

        /// <summary>
        /// Set at the end of InitSdk. Until then every Ready property returns false, so the Show
        /// methods only log "not ready"; in the probe branch this can last up to the 4-second
        /// timeout.
        /// </summary>
        private bool _initDone = false;
        /// <summary>
        /// One entry per network that called back through InitAdsMessage. A second report for the
        /// same type is ignored, so the first function set stays.
        /// </summary>
        private Dictionary<AdType, AdBasicFunction> _adBasicFuncDic = new Dictionary<AdType, AdBasicFunction>();

        /// <summary>
        /// Together with _showingBannerType, records which network's banner is up, so HideBanner
        /// calls hide on that network even if another network has since become ready.
        /// </summary>
        private bool _bannerShowing = false;
        private AdType _showingBannerType;

        /// <summary>
        /// The single pending reward subscription; each ShowRewardVideo disposes the previous one,
        /// so only the latest callback can fire.
        /// </summary>
        private IDisposable rewardCallbackReveiver;
        /// <summary>
        /// The single wait for a banner to become ready. Each not-ready ShowBanner replaces it, and
        /// HideBanner disposes it when nothing is showing.
        /// </summary>
        private IDisposable bannerReadyReveiver;

        /// <summary>
        /// Only bumped when pacing is on. The pipeline reacts to changes of the value, which is
        /// polled once per frame, so several bumps within one frame count as one request.
        /// </summary>
        private int interstitialCounter = 0;

        public bool AdRemoved
        {
            get
            {
                // The first operand uses Condition's bool conversion, so with no condition
                // assigned ads are never treated as removed.
                return _st.RemoveAdsCondition && _st.RemoveAdsCondition.IsComplete;
            }
        }

        /// <summary>
        /// Set of lock keys (BannerLockerScript uses instance IDs); while it is non-empty the main
        /// banner stays hidden.
        /// </summary>
        public ReactiveCollection<int> BannerLock = new ReactiveCollection<int>();

        /// <summary>
        /// Set by InitSdk; it is false until then. ToutiaoAdditionalBannerController reads it in
        /// Awake.
        /// </summary>
        public bool UseChineseVersion
        {
            get;
            private set;
        }

        public static AdvertisementManager Instance;

        // Constructors

        public AdvertisementManager(AdsSettings st)
        {
            _st = st;

            Instance = this;
        }

        // Methods

        public void Initialize()
        {
            // Runtime choice: a GET with a 4-second timeout decides. An error or timeout stores 0
            // and selects the Chinese line-up, and a response stores 1 and selects the
            // international one. Later launches read Ad_Version and skip the probe.
            if (_st.AdDecisionMethod == AdLogicType.根据判断选择逻辑)
            {
                if(!PlayerPrefs.HasKey("Ad_Version"))
                {
                    ShowLog("deciding ad version");
                    ObservableWWW.Get("https://www.google.com/")
                        .Timeout(TimeSpan.FromSeconds(4))
                        .DoOnError(e =>
                        {
                            PlayerPrefs.SetInt("Ad_Version", 0);
                            InitSdk(true);
                        })
                        .Do(n =>
                        {
                            PlayerPrefs.SetInt("Ad_Version", 1);
                            InitSdk(false);
                        })
                        .AsUnitObservable()
                        .Subscribe();
                }
                else
                {
                    InitSdk(PlayerPrefs.GetInt("Ad_Version") == 0);
                }
               
                return;
            }
            else if (_st.AdDecisionMethod == AdLogicType.只使用国内版逻辑)
            {
                // The 只使用国内版逻辑 setting always takes the Chinese line-up and any other setting the
                // international one, with no probe and no PlayerPrefs entry.
                InitSdk(true);
            }
            else
            {
                InitSdk(false);
            }
        }

        /// <summary>
        /// Stores the chosen line-up and publishes InitAdsMessage, so each network manager
        /// subscribed to it can register its AdBasicFunction. A subscriber may call back after this
        /// method returns (Mintegral's handler is deferred to the main thread), so the table can
        /// still be empty when the pipelines below start.
        /// </summary>
        private void InitSdk(bool useChinesesVersion)
        {
            ShowLog($"init ad manager with {(useChinesesVersion?"chineses":"international")} version logic");
            UseChineseVersion = useChinesesVersion;
            _logic = useChinesesVersion ? _st.AdLogic_ChineseVersion : _st.AdLogic_InternationalVersion;
            MessageBroker.Default.Publish(new Message.InitAdsMessage()
            {
                _AdLogic = _logic,
                _InitCallback = (type, func) =>
                {
                    ShowLog($"{type.ToString()} ad init done");
                    if (!_adBasicFuncDic.ContainsKey(type))
                    {
                        _adBasicFuncDic.Add(type, func);
                    }
                }
            });

            // Where drops the initial 0. Skip(time) drops requests in the first StartGameFreeTime
            // seconds after this subscription, Skip(count) then drops SkipCount more, and
            // ThrottleFirst passes one and ignores others for ShowInterval seconds. Example with
            // 60, 2, 30: requests at 10, 70, 80, 90 and 100 s. The 10 s one falls to the time skip
            // and 70 and 80 to the count skip; 90 shows and 100 is ignored.
            if(_st.UseInterstitialMessage)
            {
                interstitialCounter = 0;

                this.ObserveEveryValueChanged(_ => interstitialCounter)
                    .Where(n => n != 0)
                    .Do(_ => ShowLog("use interstitial control"))
                    .Skip(TimeSpan.FromSeconds(_st.InterstitialMessage_StartGameFreeTime))
                    .Skip(_st.InterstitialMessage_SkipCount)
                    .ThrottleFirst(TimeSpan.FromSeconds(_st.InterstitialMessage_ShowInterval))
                    .Subscribe(_ =>
                    {
                        ShowLog("interstitial control passed");

                        // Readiness may have dropped since the request, so it is asked again here;
                        // a throw would end this subscription for the rest of the session. Listed
                        // types that never reported back are skipped.
                        if (!InterstitialReady)
                        {
                            ShowLog("interstitial not ready");
                            return;
                        }
                        var type = _logic.AdTypeLogic_Interstitial.First(n => _adBasicFuncDic.ContainsKey(n) && _adBasicFuncDic[n]._InterstitialReadyFunc.Invoke());
                        ShowLog($"show {type.ToString()} interstitial");
                        _adBasicFuncDic[type]._ShowInterstitialAction.Invoke();
                    });
            }

            // Wired only when a banner line-up exists and ads are not already removed at init.
            // Otherwise no banner shows this session and AdRemovedMessage is never published.
            if (_logic.AdTypeLogic_Banner.Count>0 && !AdRemoved)
            {
                // Fires on each add and remove: the banner shows when the count returns to 0, and
                // any non-zero count calls HideBanner again.
                BannerLock.ObserveCountChanged().Subscribe(count =>
                {
                    if(count==0)
                    {
                        ShowBanner();
                    }
                    else
                    {
                        HideBanner();
                    }
                });

                // A lock added before this subscription fired no count change, so it is read here.
                if (BannerLock.Count == 0)
                {
                    // Runs before _initDone is set, so BannerReady is false here. ShowBanner
                    // therefore installs the wait that shows the banner once a registered network
                    // reports ready.
                    ShowBanner();
                }

                // AdRemoved is polled each frame. The first time it turns true, the banner is
                // hidden and AdRemovedMessage is sent once; ToutiaoAdditionalBannerController
                // listens for it.
                this.ObserveEveryValueChanged(_ => AdRemoved)
                    .Where(n => n)
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        HideBanner();
                        MessageBroker.Default.Publish(new Message.AdRemovedMessage());
                    });
            }

            _initDone = true;
            ShowLog("ad manager init done");
        }

        public bool BannerReady
        {
            get
            {
                // Only tests whether any registered banner network in the line-up is ready; which
                // one to show is chosen later by line-up order. The two properties below follow
                // the same pattern.
                return _initDone && _adBasicFuncDic.Any(n => _logic.AdTypeLogic_Banner.Contains(n.Key) && n.Value._BannerReadyFunc.Invoke());
            }
        }

        public bool InterstitialReady
        {
            get
            {
                return _initDone && _adBasicFuncDic.Any(n => _logic.AdTypeLogic_Interstitial.Contains(n.Key) && n.Value._InterstitialReadyFunc.Invoke());
            }
        }

        public bool RewardVideoReady
        {
            get
            {
                return _initDone && _adBasicFuncDic.Any(n => _logic.AdTypeLogic_RewardVideo.Contains(n.Key) && n.Value._RewardVideoReadyFunc.Invoke());
            }
        }

        /// <summary>
        /// Ignores repeat calls while a banner is up. Otherwise it shows the first ready network,
        /// or waits by polling BannerReady and calls itself again once it is true. A lock added
        /// meanwhile runs HideBanner, which cancels that wait.
        /// </summary>
        private void ShowBanner()
        {
            ShowLog("show banner");
            if(AdRemoved)
            {
                ShowLog("ad removed");
                return;
            }

            if(!_bannerShowing)
            {
                if(BannerReady)
                {
                    // Line-up order is the priority: the first ready network in the list wins, and
                    // a listed network that never reported back is skipped.
                    var type = _logic.AdTypeLogic_Banner.First(n => _adBasicFuncDic.ContainsKey(n) && _adBasicFuncDic[n]._BannerReadyFunc.Invoke());

                    ShowLog($"show {type.ToString()} banner");
                    _adBasicFuncDic[type]._ShowBannerAction.Invoke();
                    _bannerShowing = true;
                    _showingBannerType = type;
                }
                else
                {
                    bannerReadyReveiver?.Dispose();
                    bannerReadyReveiver = this.ObserveEveryValueChanged(n => BannerReady)
                        .Where(n => n)
                        .Take(1)
                        .Subscribe(_ => ShowBanner());
                    ShowLog("banner not ready");
                }
            }
            else
            {
                ShowLog("banner already show");
            }
        }

        /// <summary>
        /// Hides through the network recorded at show time. With nothing shown, it cancels any
        /// pending ready-wait so a lock added during the wait keeps the banner hidden.
        /// </summary>
        private void HideBanner()
        {
            ShowLog("hide banner");
            if (_bannerShowing)
            {
                ShowLog($"hide {_showingBannerType.ToString()} banner");
                _adBasicFuncDic[_showingBannerType]._HideBannerAction.Invoke();
                _bannerShowing = false;
            }
            else
            {
                bannerReadyReveiver?.Dispose();
                ShowLog("no banner to hide");
            }
        }

        /// <summary>
        /// Keys stay unique, so one RemoveBannerLock frees a key. Re-adding a present key changes
        /// no count and triggers nothing.
        /// </summary>
        public void AddBannerLock(int Key)
        {
            if(!BannerLock.Contains(Key))
            {
                BannerLock.Add(Key);
            }
        }

        /// <summary>
        /// Removing an absent key changes no count and so triggers no show or hide.
        /// </summary>
        public void RemoveBannerLock(int Key)
        {
            BannerLock.Remove(Key);
        }

        public void ShowInterstitial()
        {
            ShowLog("show interstitial");
            if(AdRemoved)
            {
                ShowLog("ad removed");
                return;
            }

            if(InterstitialReady)
            {
                // With pacing on, an accepted request only bumps the counter; the pipeline in
                // InitSdk decides whether and when an ad shows.
                if(_st.UseInterstitialMessage)
                {
                    interstitialCounter++;
                }
                else
                {
                    var type = _logic.AdTypeLogic_Interstitial.First(n => _adBasicFuncDic.ContainsKey(n) && _adBasicFuncDic[n]._InterstitialReadyFunc.Invoke());

                    ShowLog($"show {type.ToString()} interstitial");
                    _adBasicFuncDic[type]._ShowInterstitialAction.Invoke();
                }
            }
            else
            {
                ShowLog("interstitial not ready");
            }
        }

        public void ShowRewardVideo(Action RewardCallback)
        {
            ShowLog("show reward video");

            // Unlike banners and interstitials, AdRemoved is not checked here.
            if(RewardVideoReady)
            {
                rewardCallbackReveiver?.Dispose();
                // Bound to the next GetRewardMessage, which a network publishes when the reward is
                // earned. If a video closes without one, this stays armed until the next
                // ShowRewardVideo replaces it.
                rewardCallbackReveiver = MessageBroker.Default.Receive<Message.GetRewardMessage>()
                    .Take(1)
                    .Subscribe(_ => RewardCallback?.Invoke());

                var type = _logic.AdTypeLogic_RewardVideo.First(n => _adBasicFuncDic.ContainsKey(n) && _adBasicFuncDic[n]._RewardVideoReadyFunc.Invoke());

                ShowLog($"show {type.ToString()} reward video");
                _adBasicFuncDic[type]._ShowRewardVideoAction.Invoke();
            }
            else
            {
                ShowLog("reward video not ready");
            }
        }

        public static void ShowLog(string s)
        {
            // For example, "show banner" is logged as
            // Ads:------------------show_banner------------------.
            s = s.Replace(' ', '_');
            Debug.Log($"Ads:------------------{s}------------------");
        }
    }

    /// <summary>
    /// Inspector data. The properties expose the private fields and clamp the three pacing numbers
    /// at 0, so a configured -5 reads as 0 and the Skip and ThrottleFirst calls never get negative
    /// values.
    /// </summary>
    [Serializable]
    public class AdsSettings
    {
        public Condition RemoveAdsCondition;

        [Space(10)]
        [SerializeField]
        private AdLogicType 广告逻辑判断方法;
        [SerializeField]
        private AdLogic 国内版广告逻辑;
        [SerializeField]
        private AdLogic 国际版广告逻辑;

        [Space(10)]
        [SerializeField]
        private bool 控制插页显示;
        [Header("时间参数以秒为单位")]
        [SerializeField]
        private float 游戏开始后_不接收插页的时间;
        [SerializeField]
        private int 游戏开始后_插页开始接收后_跳过几次本该显示的插页;
        [SerializeField]
        private float 第一次显示插页后_插页显示最小间隔;

        public AdLogicType AdDecisionMethod
        {
            get
            {
                return 广告逻辑判断方法;
            }
        }

        public AdLogic AdLogic_ChineseVersion
        {
            get
            {
                return 国内版广告逻辑;
            }
        }

        public AdLogic AdLogic_InternationalVersion
        {
            get
            {
                return 国际版广告逻辑;
            }
        }

        public bool UseInterstitialMessage
        {
            get
            {
                return 控制插页显示;
            }
        }

        public float InterstitialMessage_StartGameFreeTime
        {
            get
            {
                return 游戏开始后_不接收插页的时间 > 0 ? 游戏开始后_不接收插页的时间 : 0;
            }
        }

        public int InterstitialMessage_SkipCount
        {
            get
            {
                return 游戏开始后_插页开始接收后_跳过几次本该显示的插页 > 0 ? 游戏开始后_插页开始接收后_跳过几次本该显示的插页 : 0;
            }
        }

        public float InterstitialMessage_ShowInterval
        {
            get
            {
                return 第一次显示插页后_插页显示最小间隔 > 0 ? 第一次显示插页后_插页显示最小间隔 : 0;
            }
        }
    }

    /// <summary>
    /// Three ordered network lists, one per format. The order is the priority used by the First
    /// lookups in AdvertisementManager, and a network manager checks membership in any list before
    /// it initializes.
    /// </summary>
    [Serializable]
    public class AdLogic
    {
        [SerializeField]
        private List<AdType> Banner逻辑;
        [SerializeField]
        private List<AdType> 插页逻辑;
        [SerializeField]
        private List<AdType> 激励视频逻辑;

        public List<AdType> AdTypeLogic_Banner
        {
            get
            {
                return Banner逻辑;
            }
        }

        public List<AdType> AdTypeLogic_Interstitial
        {
            get
            {
                return 插页逻辑;
            }
        }

        public List<AdType> AdTypeLogic_RewardVideo
        {
            get
            {
                return 激励视频逻辑;
            }
        }
    }

    /// <summary>
    /// Handed back through the InitAdsMessage callback. AdvertisementManager invokes members
    /// without null checks, so a network must fill all seven even for formats it lacks.
    /// </summary>
    public class AdBasicFunction
    {
        public Func<bool> _BannerReadyFunc;
        public Action _ShowBannerAction;
        public Action _HideBannerAction;

        public Func<bool> _InterstitialReadyFunc;
        public Action _ShowInterstitialAction;

        public Func<bool> _RewardVideoReadyFunc;
        public Action _ShowRewardVideoAction;
    }

    /// <summary>
    /// Keeps the main banner hidden while this component is enabled, using its instance ID as the
    /// lock key.
    /// </summary>
    public class BannerLockerScript : MonoBehaviour
    {
        [Inject]
        private AdvertisementManager _adm;

        void OnEnable()
        {
            _adm.AddBannerLock(GetInstanceID());
        }

        void OnDisable()
        {
            _adm.RemoveBannerLock(GetInstanceID());
        }
    }
}
