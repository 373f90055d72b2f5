// Stand-in for the Kidoz SDK (KidozSDK): no ads are fetched. A load reports ready once init has
// had a developer id and token (else it fails; while a test sets no_fill, no offers), and a show
// reports opened (and video started), done for a video, then closed, each on a later frame.
using System;
using UnityEngine;

namespace KidozSDK
{
    public static class Kidoz
    {
        public static event Action<string> interstitialOpen;
        public static event Action<string> interstitialClose;
        public static event Action<string> interstitialReady;
        public static event Action<string> interstitialOnLoadFail;
        public static event Action<string> interstitialOnNoOffers;
        public static event Action<string> onRewardedDone;
        public static event Action<string> onRewardedVideoStarted;
        public static event Action<string> rewardedOpen;
        public static event Action<string> rewardedClose;
        public static event Action<string> rewardedReady;
        public static event Action<string> rewardedOnLoadFail;
        public static event Action<string> rewardedOnNoOffers;
        public static bool no_fill;
        private static bool initialized;

        public static void init(string developerID, string token)
        {
            initialized = !string.IsNullOrEmpty(developerID) && !string.IsNullOrEmpty(token);
        }

        public static void loadInterstitialAd(bool autoShow)
        {
            Engine.Later(() => Load(interstitialReady, interstitialOnLoadFail, interstitialOnNoOffers));
        }

        public static void loadRewardedAd(bool autoShow)
        {
            Engine.Later(() => Load(rewardedReady, rewardedOnLoadFail, rewardedOnNoOffers));
        }

        private static void Load(Action<string> ready, Action<string> fail, Action<string> no_offers)
        {
            if (!initialized) { fail?.Invoke("not initialized"); }
            else if (no_fill) { no_offers?.Invoke(""); }
            else { ready?.Invoke(""); }
        }

        public static void showInterstitial()
        {
            Engine.Later(() => interstitialOpen?.Invoke(""), 1);
            Engine.Later(() => interstitialClose?.Invoke(""), 2);
        }

        public static void showRewarded()
        {
            Engine.Later(() => { rewardedOpen?.Invoke(""); onRewardedVideoStarted?.Invoke(""); }, 1);
            Engine.Later(() => onRewardedDone?.Invoke(""), 2);
            Engine.Later(() => rewardedClose?.Invoke(""), 3);
        }
    }
}
