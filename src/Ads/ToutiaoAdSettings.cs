/*
 * Serializable Toutiao settings: app identity, a reference screen whose height and aspect ratio
 * scale configured pixel sizes to the device, orientation, and per-type slot ids and sizes.
 */
using ByteDance.Union;
using System;
using UnityEngine;

namespace Ads
{
    [Serializable]
    public class ToutiaoAdSettings
    {
        public string AppID;
        public string AppName;
        public int ScreenRefHeight;
        public float AspectRatio;
        public AdOrientation AdOrientation;
        public string BannerId;
        public int BannerHeight;
        public int BannerWidth;
        public bool UseFullScreenVideoAsInterstitial;
        public string InterstitialId;
        [Header("原生插页参数,全屏视频不用管")]
        public int InterstitialHeight;
        public int InterstitialWidth;
        public string RewardVideoId;
    }
}
