/*
 * Wraps Android ad objects, held as AndroidJavaObject, so C# can call their Java methods by name,
 * and turns C# enums into the integers passed to Java. AdDislike also wraps a C# listener in
 * DislikeInteractionCallback, a proxy that Java calls back into. The proxy queues each event on
 * UnityDispatcher instead of invoking the listener inline. Each ToAndroid extension throws
 * NotSupportedException for any enum value it has no case for.
 */
using System;
using UnityEngine;

namespace ByteDance.Union
{
    public sealed class AdDislike
    {
        /// <summary>
        /// The Java object that every call is sent to by method name; it is set once, in the
        /// constructor.
        /// </summary>
        private readonly AndroidJavaObject ad;

        internal AdDislike(AndroidJavaObject ad)
        {
            this.ad = ad;
        }

        public void ShowDislikeDialog()
        {
            ad.Call("showDislikeDialog");
        }

        public void SetDislikeInteractionCallback(IDislikeInteractionListener listener)
        {
            var callback = new DislikeInteractionCallback(listener);
            // Java receives the proxy, not the listener, and calls the proxy's methods, which hand
            // each event on to the listener.
            ad.Call("setDislikeInteractionCallback", callback);
        }
    }

    /// <summary>
    /// AdOrientation.java
    /// </summary>
    internal static class AdOrientationAndroid
    {
        public static int ToAndroid(this AdOrientation orientation)
        {
            switch (orientation)
            {
                case AdOrientation.Vertical:
                    return 1;
                case AdOrientation.Horizontal:
                    return 2;
                default:
                    throw new NotSupportedException(string.Format("Unknown {0}: {1}", nameof(AdOrientation), orientation));
            }
        }
    }

    /// <summary>
    /// AdSlotType.java
    /// </summary>
    internal static class AdSlotTypeAndroid
    {
        /// <summary>
        /// The returned values skip 6; each case returns its literal rather than deriving it from
        /// the enum member, so keep each pair as written.
        /// </summary>
        public static int ToAndroid(this AdSlotType type)
        {
            switch (type)
            {
                case AdSlotType.Banner:
                    return 1;
                case AdSlotType.InteractionAd:
                    return 2;
                case AdSlotType.Splash:
                    return 3;
                case AdSlotType.CachedSplash:
                    return 4;
                case AdSlotType.Feed:
                    return 5;
                case AdSlotType.RewardVideo:
                    return 7;
                case AdSlotType.FullScreenVideo:
                    return 8;
                case AdSlotType.DrawFeed:
                    return 9;
                default:
                    throw new NotSupportedException(string.Format("Unknown {0}: {1}", nameof(AdSlotType), type));
            }
        }
    }

    internal sealed class DislikeInteractionCallback : AndroidJavaProxy
    {
        private readonly IDislikeInteractionListener listener;

        /// <summary>
        /// The string names the Java interface this proxy implements; the "$" separates a nested
        /// interface from its outer class in a JVM class name.
        /// </summary>
        public DislikeInteractionCallback(IDislikeInteractionListener listener)
            : base("com.bytedance.sdk.openadsdk.TTAdDislike$DislikeInteractionCallback")
        {
            this.listener = listener;
        }

        /// <summary>
        /// The lowercase names match the Java interface's methods, because AndroidJavaProxy finds
        /// handlers by name; renaming them stops these callbacks from arriving.
        /// </summary>
        public void onSelected(int position, string value)
        {
            // The lambda captures position and value, so the queued task still has them when it
            // runs.
            UnityDispatcher.PostTask(() => listener.OnSelected(position, value));
        }

        public void onCancel()
        {
            UnityDispatcher.PostTask(listener.OnCancel);
        }
    }

    /// <summary>
    /// TTDrawFeedAd.java
    /// </summary>
    public sealed class DrawFeedAd : FeedAd
    {
        internal DrawFeedAd(AndroidJavaObject ad)
            : base(ad)
        {
        }

        /// <summary>
        /// Uses the ad field inherited from FeedAd.
        /// </summary>
        public void SetCanInterruptVideoPlay(bool support)
        {
            ad.Call("setCanInterruptVideoPlay", support);
        }
    }
}
