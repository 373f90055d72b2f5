// Stand-in for the Chartboost SDK (ChartboostSDK): no ads are fetched. A cache reports the
// location cached (or, while a test sets no_fill, that no ad was found), and a show reports
// display, completion (videos) and dismissal, each on a later frame.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public enum CBImpressionError
    {
        Internal,
        NoAdFound
    }

    public class CBLocation
    {
        private string name;

        public static CBLocation locationFromName(string name)
        {
            CBLocation location = new CBLocation();
            location.name = name;
            return location;
        }

        public override string ToString()
        {
            return name;
        }
    }

    public static class CBSettings
    {
        public static void SetAsAmazon()
        {
        }
    }

    public static class Chartboost
    {
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation> didClickRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> willDisplayVideo;
        public static bool no_fill;

        /// <summary>
        /// Only logs the app id; the Chartboost SDK starts its ad service with the id and signature
        /// here.
        /// </summary>
        public static void CreateWithAppId(string appId, string appSignature)
        {
            Debug.Log("Chartboost | CreateWithAppId " + appId);
        }

        /// <summary>
        /// Reports the cache on a later frame without fetching any ad.
        /// </summary>
        public static void cacheInterstitial(CBLocation location)
        {
            if (no_fill) { Engine.Later(() => didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound)); return; }
            Engine.Later(() => didCacheInterstitial?.Invoke(location));
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            if (no_fill) { Engine.Later(() => didFailToLoadRewardedVideo?.Invoke(location, CBImpressionError.NoAdFound)); return; }
            Engine.Later(() => didCacheRewardedVideo?.Invoke(location));
        }

        public static void showInterstitial(CBLocation location)
        {
            bool shown = false;
            // Display is decided on the first later frame; the dismiss and close events follow
            // only if it was allowed.
            Engine.Later(() => shown = shouldDisplayInterstitial == null || shouldDisplayInterstitial(location), 1);
            Engine.Later(() => { if (shown) { didDismissInterstitial?.Invoke(location); didCloseInterstitial?.Invoke(location); } }, 2);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            bool shown = false;
            Engine.Later(() => {
                shown = shouldDisplayRewardedVideo == null || shouldDisplayRewardedVideo(location);
                if (shown) { willDisplayVideo?.Invoke(location); }
            }, 1);
            Engine.Later(() => { if (shown) { didCompleteRewardedVideo?.Invoke(location, 1); } }, 2);
            Engine.Later(() => { if (shown) { didDismissRewardedVideo?.Invoke(location); didCloseRewardedVideo?.Invoke(location); } }, 3);
        }
    }
}
