// Stand-in for the Pangle (ByteDance) ad SDK's C# side that src/ByteDance/Union does not hold: a
// plain stand-in, own code written from what src/ calls. Loads report through their listener on
// the frame loop; shows play through to the end and report to the interaction listener. Loads and
// shows are written to Host.Record.
using System;
using UnityEngine;

namespace ByteDance.Union
{
    public static class SDK
    {
        /// <summary>
        /// Host switch: the next load of any kind reports OnError instead of an ad, so the
        /// managers' retry paths run. It clears itself on that load.
        /// </summary>
        public static bool FailNextLoad;

        static SDK()
        {
            Host.Resetting += () => FailNextLoad = false;
        }

        public static AdNative CreateAdNative()
        {
            return new AdNative();
        }
    }

    public static class UnityDispatcher
    {
        /// <summary>Runs the task on the frame loop.</summary>
        public static void PostTask(Action task)
        {
            Host.Post(task);
        }
    }

    public sealed class AdNative
    {
        internal AdNative()
        {
        }

        public void LoadRewardVideoAd(AdSlot adSlot, IRewardVideoAdListener listener)
        {
            Load("reward video", adSlot, listener.OnError, () =>
            {
                listener.OnRewardVideoAdLoad(new RewardVideoAd(adSlot.codeId));
                listener.OnRewardVideoCached();
            });
        }

        public void LoadFullScreenVideoAd(AdSlot adSlot, IFullScreenVideoAdListener listener)
        {
            Load("full screen video", adSlot, listener.OnError, () =>
            {
                listener.OnFullScreenVideoAdLoad(new FullScreenVideoAd(adSlot.codeId));
                listener.OnFullScreenVideoCached();
            });
        }

        public void LoadInteractionAd(AdSlot adSlot, IInteractionAdListener listener)
        {
            Load("interaction ad", adSlot, listener.OnError, () => listener.OnInteractionAdLoad(new InteractionAd(adSlot.codeId)));
        }

        public void LoadBannerAd(AdSlot adSlot, IBannerAdListener listener)
        {
            Load("banner", adSlot, listener.OnError, () => listener.OnBannerAdLoad(new BannerAd()));
        }

        static void Load(string kind, AdSlot adSlot, Action<int, string> onError, Action onLoad)
        {
            bool fail = SDK.FailNextLoad;
            SDK.FailNextLoad = false;
            Host.Record.Add("Pangle load " + kind + " " + adSlot.codeId + (fail ? " (fails)" : ""));
            if (fail)
            {
                Host.Post(() => onError(-1, "load failed (SDK.FailNextLoad)"));
            }
            else
            {
                Host.Post(onLoad);
            }
        }
    }

    public sealed class AdSlot
    {
        internal string codeId;

        public sealed class Builder
        {
            readonly AdSlot slot = new AdSlot();
            readonly AndroidJavaObject builder = new AndroidJavaObject("com.bytedance.sdk.openadsdk.AdSlot$Builder");

            public Builder SetCodeId(string codeId)
            {
                slot.codeId = codeId;
                return this;
            }

            // These settings only shape the ad the real SDK picks, so they are not kept.
            public Builder SetSupportDeepLink(bool support)
            {
                return this;
            }

            public Builder SetImageAcceptedSize(int width, int height)
            {
                return this;
            }

            public Builder SetUserID(string userId)
            {
                return this;
            }

            // The orientation goes to the Java slot builder as the glue's Android code.
            public Builder SetOrientation(AdOrientation orientation)
            {
                builder.Call("setOrientation", orientation.ToAndroid());
                return this;
            }

            public Builder SetAdCount(int count)
            {
                return this;
            }

            public AdSlot Build()
            {
                return slot;
            }
        }
    }

    public sealed class RewardVideoAd
    {
        readonly string codeId;
        IRewardAdInteractionListener listener;

        internal RewardVideoAd(string codeId)
        {
            this.codeId = codeId;
        }

        public void SetRewardAdInteractionListener(IRewardAdInteractionListener listener)
        {
            this.listener = listener;
        }

        public void ShowRewardVideoAd()
        {
            Host.Record.Add("Pangle show reward video " + codeId);
            IRewardAdInteractionListener l = listener;
            if (l != null)
            {
                Host.Post(() =>
                {
                    l.OnAdShow();
                    l.OnVideoComplete();
                    l.OnRewardVerify(true, 1, "reward");
                    l.OnAdClose();
                });
            }
        }

        public void Dispose()
        {
        }
    }

    public sealed class FullScreenVideoAd
    {
        readonly string codeId;
        IFullScreenVideoAdInteractionListener listener;

        internal FullScreenVideoAd(string codeId)
        {
            this.codeId = codeId;
        }

        public void SetFullScreenVideoAdInteractionListener(IFullScreenVideoAdInteractionListener listener)
        {
            this.listener = listener;
        }

        public void ShowFullScreenVideoAd()
        {
            Host.Record.Add("Pangle show full screen video " + codeId);
            IFullScreenVideoAdInteractionListener l = listener;
            if (l != null)
            {
                Host.Post(() =>
                {
                    l.OnAdShow();
                    l.OnVideoComplete();
                    l.OnAdClose();
                });
            }
        }
    }

    public sealed class InteractionAd
    {
        readonly string codeId;
        IInteractionAdInteractionListener listener;

        internal InteractionAd(string codeId)
        {
            this.codeId = codeId;
        }

        public void SetAdInteractionListener(IInteractionAdInteractionListener listener)
        {
            this.listener = listener;
        }

        public void ShowInteractionAd()
        {
            Host.Record.Add("Pangle show interaction ad " + codeId);
            IInteractionAdInteractionListener l = listener;
            if (l != null)
            {
                Host.Post(() =>
                {
                    l.OnAdShow();
                    l.OnAdDismiss();
                });
            }
        }
    }

    /// <summary>
    /// The banner's view is shown and hidden through Android calls on ad, which the engine
    /// stand-in records.
    /// </summary>
    public sealed class BannerAd
    {
        public AndroidJavaObject ad { get; } = new AndroidJavaObject("com.bytedance.sdk.openadsdk.TTBannerAd");

        internal BannerAd()
        {
        }

        public void SetSlideIntervalTime(int interval)
        {
            ad.Call("setSlideIntervalTime", interval);
        }

        // Banner shows and clicks happen on the Android side, which nothing here plays, so the
        // listener is never called.
        public void SetBannerInteractionListener(IBannerAdInteractionListener listener)
        {
        }
    }

    public class FeedAd
    {
        internal AndroidJavaObject ad { get; }

        internal FeedAd(AndroidJavaObject ad)
        {
            this.ad = ad;
        }
    }

    public sealed class NativeAd
    {
    }

    public sealed class SplashAd
    {
    }
}
