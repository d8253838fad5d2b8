/*
 * Serializable Unity Ads settings: game id, test mode flag, and placement id strings per ad type.
 */
using System;

namespace Ads
{
    [Serializable]
    public class UnityAdSettings
    {
        // Config
        public bool TestMode;


        public string AppID;
        public string BannerReplacement;
        public string InterstitialReplacement;
        public string RewardVedioReplacement;
    }
}
