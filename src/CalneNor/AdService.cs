using UnityEngine;

namespace CalneNor
{
    /// <summary>
    /// One ad network's slot of a location, from the configuration's ad.
    /// </summary>
    public class AdData
    {
        public const int STATE_EMPTY = 0;
        public const int STATE_LOADING = 1;
        public const int STATE_LOADED = 2;

        public int state;
        public string type;
        public string key;
        public int priority;
        public AdService service;

        public AdData(AppConfigAd _ad, AdService _service)
        {
            state = STATE_EMPTY;
            type = _ad.type;
            key = _ad.key;
            priority = _ad.priority;
            service = _service;
        }

        public void SetStartedLoading()
        {
            state = STATE_LOADING;
        }

        public void SetEmpty()
        {
            state = STATE_EMPTY;
        }
    }

    /// <summary>
    /// Base of the ad network wrappers. AdServices makes one for each enabled network, calls
    /// SetData then Init, and asks it to load and show the network's ads; the wrapper reports
    /// back through SetAdLoaded, AdStarted and AdCompleted.
    /// </summary>
    public abstract class AdService
    {
        public class AD_SERVICE_STATE
        {
            public const int NOT_READY = 0;
            public const int LOADED = 1;
            public const int BUSY = 2;
        }

        public const string EVENT_LOADED = "Ad Loaded";
        public const string EVENT_SHOW = "Ad Show";
        public const string EVENT_CLICK = "Ad Click";
        public const string EVENT_FINISHED = "Ad Finished";

        public int service_id;
        // ready to load and show once LOADED, BUSY while its full-screen ad is open
        public int state;
        public string location_showing;
        protected AppConfigAdNetwork data;

        protected AdService()
        {
            state = AD_SERVICE_STATE.NOT_READY;
        }

        public virtual void SetData(AppConfigAdNetwork _data)
        {
            data = _data;
        }

        public abstract void Init();
        public abstract bool LoadAd(AdData _ad);
        public abstract bool ShowAd(AdData _ad);

        public virtual void HidePanelAd()
        {
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// Marks this network's ads of _type loaded, only those of _key when one is given.
        /// </summary>
        protected void SetAdLoaded(string _key, string _type)
        {
            AdServices.OnAdLoaded(this, _key, _type);
        }

        /// <summary>
        /// Empties this network's loading ads of _type after a failed load, only those of _key
        /// when one is given, so they load again.
        /// </summary>
        protected void SetAdFailed(string _key, string _type)
        {
            AdServices.OnAdLoaded(this, _key, _type, AdData.STATE_EMPTY);
        }

        protected void AdStarted()
        {
            AdServices.OnAdStarted(this);
        }

        protected void AdCompleted(bool _completed)
        {
            AdServices.OnAdCompleted(this, _completed);
        }

        protected void TrackEvent(string _event, string _location, string _type)
        {
            GoogleAnalytics.TrackEvent(_event, _location, _type);
        }
    }
}
