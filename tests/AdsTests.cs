/*
 * Drives the ad system through whole simulated scenes. Each test resets the host, registers a
 * scene holding an ads installer, boots it and runs a tenth of a second, then reads the
 * AdvertisementManager singleton. The optional configure callback runs while that scene is built,
 * so reordered lists, failure flags and prefs set there are already in place when the networks
 * start. Results are read from Host.Logs, from Host.Record (the trace of network and Java calls)
 * and from counts of exact entries, so each asserted string must match the recorded text character
 * for character.
 */
using System;
using System.Linq;
using Ads;
using ByteDance.Union;
using UniRx;
using UnityEngine;
using Xunit;

/// <summary>Jobs 12 and 18: the ad system over its three networks, and the Pangle glue.</summary>
public class AdsTests
{
    /// <summary>A scene holding the ads installer, its settings filled as Scenes fills them.</summary>
    static AdvertisementManager Start(AdLogicType method, Action<AdsInstaller> configure = null)
    {
        // Resetting first gives each test a fresh host. The Zenject stub also drops its container
        // on reset, so this scene's installer builds a new container instead of reusing one from
        // an earlier test.
        Host.Reset();
        Host.RegisterScene(0, () =>
        {
            var ads = Scenes.AddAds(new GameObject("Ads"));
            Scenes.Set(ads.adsSettings, "广告逻辑判断方法", method);
            configure?.Invoke(ads);
        });
        Host.Boot(0);
        // This tenth of a second is where later timings start: the throttle test's first request
        // falls at 0.1 s.
        Host.Run(0.1f);
        return AdvertisementManager.Instance;
    }

    /// <summary>
    /// Counts exact matches, so tests can tell one show or request from two rather than only
    /// checking that one happened.
    /// </summary>
    static int Count(string record)
    {
        return Host.Record.Count(r => r == record);
    }

    /// <summary>
    /// Rows with stored version -1 write no Ad_Version pref. In the last two rows only the pref
    /// differs: 0 is expected to give the Chinese line-up and 1 the international one.
    /// </summary>
    [Theory]
    [InlineData(AdLogicType.只使用国内版逻辑, -1, true)]
    [InlineData(AdLogicType.只使用国际版逻辑, -1, false)]
    [InlineData(AdLogicType.根据判断选择逻辑, 0, true)]
    [InlineData(AdLogicType.根据判断选择逻辑, 1, false)]
    public void EachDecisionMethodInitializesItsLineUp(AdLogicType method, int storedVersion, bool chinese)
    {
        AdvertisementManager adm = Start(method, ads =>
        {
            if (storedVersion >= 0)
            {
                PlayerPrefs.SetInt("Ad_Version", storedVersion);
            }
        });
        Assert.Equal(chinese, adm.UseChineseVersion);
        // Mintegral initializes in either line-up, while Toutiao is expected only with the Chinese
        // one and Unity Ads only with the international one.
        Assert.Contains("Ads:------------------Mintegral_ad_init_done------------------", Host.Logs);
        Assert.Equal(chinese, Host.Logs.Contains("Ads:------------------Toutiao_ad_init_done------------------"));
        Assert.Equal(!chinese, Host.Logs.Contains("Ads:------------------Unity_ad_init_done------------------"));
        Assert.True(adm.RewardVideoReady);
        Assert.True(adm.InterstitialReady);
        Play.NoErrors();
    }

    [Fact]
    public void InterstitialShowsOnTheFirstReadyNetworkAndMintegralRetries()
    {
        AdvertisementManager adm = Start(AdLogicType.只使用国际版逻辑, ads =>
        {
            // After the reversal Mintegral comes first, but its failed first request leaves only
            // Unity Ads ready for the first show.
            ads.adsSettings.AdLogic_InternationalVersion.AdTypeLogic_Interstitial.Reverse();
            Mintegral.FailNextRequest = true;
        });
        adm.ShowInterstitial();
        Assert.Equal(1, Count("UnityAds show video"));
        // After 5.1 s Mintegral has retried, so two requests are recorded. The second show then
        // goes to Mintegral and the Unity Ads count stays at 1.
        Host.Run(5.1f);
        adm.ShowInterstitial();
        Host.Frame();
        Assert.Equal(1, Count("UnityAds show video"));
        Assert.Equal(1, Count("Mintegral show interstitial 200001"));
        Assert.Equal(2, Count("Mintegral request interstitial 200001"));
    }

    [Fact]
    public void ThrottledInterstitialsSkipTheFreeTimeThenACountThenKeepAnInterval()
    {
        AdvertisementManager adm = Start(AdLogicType.只使用国际版逻辑, ads =>
        {
            Scenes.Set(ads.adsSettings, "控制插页显示", true);
            Scenes.Set(ads.adsSettings, "游戏开始后_不接收插页的时间", 10f);
            Scenes.Set(ads.adsSettings, "游戏开始后_插页开始接收后_跳过几次本该显示的插页", 1);
            Scenes.Set(ads.adsSettings, "第一次显示插页后_插页显示最小间隔", 5f);
        });
        // Each wait runs after its show, so the requests fall at 0.1, 1.1, 11.1, 12.1, 13.1 and
        // 18.1 s. 13.1 s is 1 s after the show at 12.1 s, under the 5 s minimum, while 18.1 s is 6
        // s after it.
        foreach (float wait in new[] { 1f, 10f, 1f, 1f, 5f, 1f })
        {
            adm.ShowInterstitial();
            Host.Run(wait);
        }
        // Requests at 0.1 s and 1.1 s fall in the free time, 11.1 s is skipped, 12.1 s shows,
        // 13.1 s falls in the interval and 18.1 s is past it.
        Assert.Equal(2, Count("UnityAds show video"));
    }

    [Fact]
    public void BannerHidesUnderLocksAndComesBackWhenTheLastGoes()
    {
        AdvertisementManager adm = Start(AdLogicType.只使用国际版逻辑);
        // The banner is shown once at start, before any locker exists.
        Assert.Equal(1, Count("UnityAds banner show banner"));
        var first = new GameObject("Popup1").AddComponent<BannerLockerScript>();
        var second = new GameObject("Popup2").AddComponent<BannerLockerScript>();
        // Two lockers give a single hide: a second lock on an already hidden banner does not hide
        // it again.
        Assert.Equal(1, Count("UnityAds banner hide"));
        first.gameObject.SetActive(false);
        // Deactivating the first locker's object still leaves one lock, so no new show is
        // recorded.
        Assert.Equal(1, Count("UnityAds banner show banner"));
        second.enabled = false;
        // Disabling the second locker's component, not its object, also releases its lock, and the
        // last release shows the banner again.
        Assert.Equal(2, Count("UnityAds banner show banner"));
        Assert.Equal(0, adm.BannerLock.Count);
    }

    [Fact]
    public void TheRewardGoesOnceToTheLatestCaller()
    {
        AdvertisementManager adm = Start(AdLogicType.只使用国际版逻辑);
        int first = 0, latest = 0;
        adm.ShowRewardVideo(() => first++);
        // Both calls come before any video ends. Only the latest callback is paid, once, and the
        // interstitial afterwards pays nothing more.
        adm.ShowRewardVideo(() => latest++);
        Host.Run(0.1f);
        adm.ShowInterstitial();
        Host.Run(0.1f);
        Assert.Equal(0, first);
        Assert.Equal(1, latest);
    }

    [Fact]
    public void NothingShowsOnceAdsAreRemoved()
    {
        AdvertisementManager adm = Start(AdLogicType.只使用国际版逻辑);
        Assert.False(adm.AdRemoved);
        int removed = 0;
        MessageBroker.Default.Receive<Ads.Message.AdRemovedMessage>().Subscribe(_ => removed++);
        // The pref change is noticed within one frame. The manager flags the removal, publishes
        // exactly one AdRemovedMessage through the UniRx broker and hides the banner.
        PlayerPrefs.SetInt("RemoveAds", 6);
        Host.Frame();
        Assert.True(adm.AdRemoved);
        Assert.Equal(1, removed);
        Assert.Equal(1, Count("UnityAds banner hide"));
        // Once ads are removed, an interstitial request records no show at all.
        adm.ShowInterstitial();
        Host.Frame();
        Assert.Equal(0, Count("UnityAds show video"));
    }

    [Fact]
    public void ToutiaoRetriesAFailedLoadAndRewardsOnVerify()
    {
        AdvertisementManager adm = Start(AdLogicType.只使用国内版逻辑, ads =>
        {
            // With Mintegral taken out of the Chinese reward list, Toutiao is the only reward
            // network, so readiness depends on its load alone and the forced failure leaves
            // nothing ready.
            ads.adsSettings.AdLogic_ChineseVersion.AdTypeLogic_RewardVideo.Remove(AdType.Mintegral);
            SDK.FailNextLoad = true;
        });
        Assert.False(adm.RewardVideoReady);
        Host.Run(10.1f);
        Assert.True(adm.RewardVideoReady);
        int coins = 0;
        adm.ShowRewardVideo(() => coins += 3);
        Host.Run(0.1f);
        Assert.Equal(3, coins);
        // Two loads are recorded for that slot, the failed one and its retry, and the video reads
        // ready again after paying out.
        Assert.Equal(2, Count("Pangle load reward video 900000003"));
        Assert.True(adm.RewardVideoReady);
    }

    [Fact]
    public void TheAdditionalBannerShowsOverItsRectAndLocksTheMainBanner()
    {
        AdvertisementManager adm = Start(AdLogicType.只使用国内版逻辑);
        ToutiaoAdditionalBannerController extra = null;
        // A later scene: the container and the network managers exist by then.
        Host.RegisterScene(1, () =>
        {
            GameObject rect = Scenes.Pic("BannerRect", null);
            ((RectTransform)rect.transform).sizeDelta = new Vector2(600, 100);
            rect.transform.position = new Vector3(960, 540, 0);
            extra = Scenes.Add<ToutiaoAdditionalBannerController>(new GameObject("Extra"), c =>
            {
                c.UseOnChineseVersion = true;
                c._HideNormalBannerWhenShowing = true;
                c._AdditionalBannerId = "900000009";
                c._ReferenceRect = (RectTransform)rect.transform;
            });
        });
        // Scene 1's batch reaches the container made by scene 0, which only injects it: installers
        // install only in the first batch that holds one.
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
        Host.Run(0.1f);
        Assert.Contains("Pangle load banner 900000009", Host.Record);
        Assert.Contains("java com.unity3d.player.UnityPlayer.currentActivity.addContentView(com.bytedance.sdk.openadsdk.TTBannerAd.getBannerView, android.widget.FrameLayout$LayoutParams)", Host.Record);
        // The margins are the rect's position less half its size: 960 − 600/2 = 660 and 540 −
        // 100/2 = 490.
        Assert.Contains("java android.widget.FrameLayout$LayoutParams.setMargins(660, 490, 0, 0)", Host.Record);
        // Showing the extra banner with _HideNormalBannerWhenShowing adds one lock on the main
        // banner.
        Assert.Equal(1, adm.BannerLock.Count);
        // Deactivating the reference rect removes that lock and sets the extra banner's Java view
        // visibility.
        extra._ReferenceRect.gameObject.SetActive(false);
        Host.Run(0.1f);
        Assert.Equal(0, adm.BannerLock.Count);
        Assert.Contains(Host.Record, r => r.EndsWith(".setVisibility(4)"));
        Play.NoErrors();
    }

    /// <summary>
    /// Appends every callback to one string, so the test can check both the order of delivery and
    /// the arguments.
    /// </summary>
    sealed class Dislike : IDislikeInteractionListener
    {
        public string said = string.Empty;

        public void OnSelected(int var1, string var2)
        {
            said += var1 + var2;
        }

        public void OnCancel()
        {
            said += "cancel";
        }
    }

    [Fact]
    public void TheUnionGlueSendsCodesAndCallsBackOnTheFrameLoop()
    {
        Start(AdLogicType.只使用国内版逻辑);
        // This orientation call is recorded during initialization, before any ad is shown.
        Assert.Contains("java com.bytedance.sdk.openadsdk.AdSlot$Builder.setOrientation(2)", Host.Record);
        Assert.Equal(7, AdSlotType.RewardVideo.ToAndroid());
        Assert.Equal(9, AdSlotType.DrawFeed.ToAndroid());
        // A value with no Android code throws NotSupportedException instead of passing an unmapped
        // number through.
        Assert.Throws<NotSupportedException>(() => ((AdSlotType)8).ToAndroid());

        var listener = new Dislike();
        var callback = new DislikeInteractionCallback(listener);
        callback.Invoke("onSelected", new object[] { 2, "boring" });
        callback.Invoke("onCancel", new object[0]);
        // Calls arriving from the Java side are queued, so the listener sees nothing until the
        // next frame and then gets both calls in their original order.
        Assert.Equal(string.Empty, listener.said);
        Host.Frame();
        Assert.Equal("2boringcancel", listener.said);

        new AdDislike(new AndroidJavaObject("TTAdDislike")).SetDislikeInteractionCallback(listener);
        new DrawFeedAd(new AndroidJavaObject("TTDrawFeedAd")).SetCanInterruptVideoPlay(true);
        Assert.Contains(Host.Record, r => r.StartsWith("java TTAdDislike.setDislikeInteractionCallback("));
        // The record shows the boolean as True because .NET formats a bool that way.
        Assert.Contains("java TTDrawFeedAd.setCanInterruptVideoPlay(True)", Host.Record);
    }
}
