// Stand-in for the AwesomeAds SDK (tv.superawesome.sdk.publisher): no ads are fetched. A load
// makes the placement available and reports adLoaded (adEmpty while a test sets no_fill); play
// reports adShown, adEnded (videos) and adClosed, each on a later frame. The SDK's enums
// (SAEnums.cs, kept in src/) compile here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace tv.superawesome.sdk.publisher
{
    public static class AwesomeAds
    {
        public static bool no_fill;

        public static void init(bool loggingEnabled)
        {
        }
    }

    // What SAInterstitialAd and SAVideoAd share: the placements loaded and the callback.
    class SAPlacements
    {
        private HashSet<int> available = new HashSet<int>();
        private Action<int, SAEvent> callback;
        private bool video;

        public SAPlacements(bool _video)
        {
            video = _video;
        }

        public void SetCallback(Action<int, SAEvent> _callback)
        {
            callback = _callback;
        }

        public bool Has(int _id)
        {
            return available.Contains(_id);
        }

        public void Load(int _id)
        {
            if (AwesomeAds.no_fill) { Engine.Later(() => Report(_id, SAEvent.adEmpty)); return; }
            Engine.Later(() => { available.Add(_id); Report(_id, SAEvent.adLoaded); });
        }

        public void Play(int _id)
        {
            available.Remove(_id);
            Engine.Later(() => Report(_id, SAEvent.adShown), 1);
            if (video)
            {
                Engine.Later(() => Report(_id, SAEvent.adEnded), 2);
            }
            Engine.Later(() => Report(_id, SAEvent.adClosed), 3);
        }

        private void Report(int _id, SAEvent _event)
        {
            callback?.Invoke(_id, _event);
        }
    }

    public class SAInterstitialAd
    {
        private static SAPlacements placements = new SAPlacements(false);

        public static void setCallback(Action<int, SAEvent> value) { placements.SetCallback(value); }
        public static void setConfigurationProduction() { }
        public static void disableTestMode() { }
        public static void setOrientationAny() { }
        public static void load(int placementId) { placements.Load(placementId); }
        public static bool hasAdAvailable(int placementId) { return placements.Has(placementId); }
        public static void play(int placementId) { placements.Play(placementId); }
    }

    public class SAVideoAd
    {
        private static SAPlacements placements = new SAPlacements(true);

        public static void setCallback(Action<int, SAEvent> value) { placements.SetCallback(value); }
        public static void setConfigurationProduction() { }
        public static void disableTestMode() { }
        public static void setOrientationAny() { }
        public static void load(int placementId) { placements.Load(placementId); }
        public static bool hasAdAvailable(int placementId) { return placements.Has(placementId); }
        public static void play(int placementId) { placements.Play(placementId); }
    }
}
