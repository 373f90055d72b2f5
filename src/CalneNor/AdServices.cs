using System.Collections.Generic;
using UnityEngine;

namespace CalneNor
{
    /// <summary>
    /// The location keywords the game shows ads at.
    /// </summary>
    public class AdLocation
    {
        public static string[] all_locations = { "start_panel", "between_scenes", "movie_theater", "purchase_branch" };
    }

    /// <summary>
    /// Runs the ad networks of the configuration and shows ads by location. The static members
    /// are the game's API. The component is held once by the first scene on an object of its
    /// own and kept across scene loads: it starts the configuration download and Flurry, and
    /// ticks the configuration, the networks and the analytics queue every frame.
    /// </summary>
    public class AdServices : MonoBehaviour
    {
        public enum AD_SERVICES_STATE
        {
            IDLE,
            SHOWING_AD
        }

        // where the configuration comes from and where analytics hits go
        public string config_url = AppConfig.DefaultURL();
        public string collect_url = GoogleAnalytics.DEFAULT_COLLECT_URL;

        // SHOWING_AD while a full-screen ad is open
        public static AD_SERVICES_STATE state;
        // whether the last full-screen ad ran to its end
        public static bool ad_completed;
        // seconds left, restarted from the settings after each full-screen ad
        public static float forced_ads_timeout;
        public static float forced_location_branch_end_timeout;

        private static AdServices instance;
        private static bool services_made;
        private static List<AdService> services = new List<AdService>();
        // each location's ads, highest priority first
        private static Dictionary<string, List<AdData>> locations = new Dictionary<string, List<AdData>>();
        private static System.Action<bool> show_callback;

        void Awake()
        {
            // the first scene loaded again brings a second copy
            if (instance != null)
            {
                Destroy(this);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
            services_made = false;
            services.Clear();
            locations.Clear();
            state = AD_SERVICES_STATE.IDLE;
            ad_completed = false;
            show_callback = null;
        }

        void Start()
        {
            if (instance != this)
            {
                return;
            }
            GoogleAnalytics.Init(collect_url);
            AppConfig.Load(config_url);
            FlurryWrapper.Init();
        }

        void Update()
        {
            if (instance != this)
            {
                return;
            }
            if (!services_made)
            {
                AppConfig.Update();
                if (AppConfig.state == AppConfig.STATE_VALID)
                {
                    MakeServices();
                }
            }
            else
            {
                foreach (AdService service in services)
                {
                    service.Update();
                }
                LoadAds();
                forced_ads_timeout = Mathf.Max(0f, forced_ads_timeout - Time.deltaTime);
                forced_location_branch_end_timeout = Mathf.Max(0f, forced_location_branch_end_timeout - Time.deltaTime);
            }
            FlurryWrapper.Update();
            GoogleAnalytics.Update();
        }

        private static void MakeServices()
        {
            services_made = true;
            foreach (AppConfigAdNetwork network in AppConfig.data.ad_networks)
            {
                AdService service = NewService(network.ad_network_id);
                if (service == null || network.settings == null || !network.settings.enabled)
                {
                    continue;
                }
                if (service is CalneNorWrapper)
                {
                    // the receiver sets up ElmeTo's native bridge, which Init configures
                    ElmeTo receiver = ElmeTo.Instance;
                }
                service.SetData(network);
                service.Init();
                services.Add(service);
            }
            foreach (AppConfigLocation location in AppConfig.data.ads)
            {
                List<AdData> ads = new List<AdData>();
                foreach (AppConfigAd ad in location.ad)
                {
                    AdService service = services.Find(s => s.service_id == ad.ad_network_id);
                    if (ad.enabled && service != null)
                    {
                        ads.Add(new AdData(ad, service));
                    }
                }
                ads.Sort((a, b) => b.priority.CompareTo(a.priority));
                locations[location.keyword] = ads;
            }
            RestartTimeouts();
        }

        private static AdService NewService(int _network_id)
        {
            switch (_network_id)
            {
                case 1: return new ChartboostWrapper();
                case 3: return new SuperAwesomeWrapper();
                case 4: return new KidozWrapper();
                case 17: return new CalneNorWrapper();
            }
            return null;
        }

        // Ready networks load every empty ad.
        private static void LoadAds()
        {
            foreach (List<AdData> ads in locations.Values)
            {
                foreach (AdData ad in ads)
                {
                    if (ad.state == AdData.STATE_EMPTY && ad.service.state == AdService.AD_SERVICE_STATE.LOADED)
                    {
                        ad.service.LoadAd(ad);
                    }
                }
            }
        }

        // The loaded ad of highest priority at _location whose network is ready, or null.
        private static AdData LoadedAd(string _location)
        {
            List<AdData> ads;
            if (state == AD_SERVICES_STATE.SHOWING_AD || !locations.TryGetValue(_location, out ads))
            {
                return null;
            }
            return ads.Find(ad => ad.state == AdData.STATE_LOADED && ad.service.state == AdService.AD_SERVICE_STATE.LOADED);
        }

        private static void RestartTimeouts()
        {
            forced_ads_timeout = AppConfig.settings.forced_ads_timeout;
            forced_location_branch_end_timeout = AppConfig.settings.forced_location_branch_end_timeout;
        }

        public static bool CanShowAd(string _location)
        {
            return LoadedAd(_location) != null;
        }

        /// <summary>
        /// Shows the ad of _location; true when a full-screen ad has started. _callback hears
        /// whether it was completed once it closes.
        /// </summary>
        public static bool ShowAd(string _location, System.Action<bool> _callback = null)
        {
            AdData ad = LoadedAd(_location);
            if (ad == null)
            {
                Debug.Log("AdServices | no ad loaded at " + _location);
                return false;
            }
            ad.service.location_showing = _location;
            if (!ad.service.ShowAd(ad))
            {
                return false;
            }
            state = AD_SERVICES_STATE.SHOWING_AD;
            show_callback = _callback;
            return true;
        }

        // The networks hide their panels with their own animation.
        public static void HidePanelAd(bool _animated = false)
        {
            foreach (AdService service in services)
            {
                service.HidePanelAd();
            }
        }

        // Networks made by an earlier start report to nothing here. A failed load empties only
        // ads still loading.
        internal static void OnAdLoaded(AdService _service, string _key, string _type, int _state = AdData.STATE_LOADED)
        {
            foreach (List<AdData> ads in locations.Values)
            {
                foreach (AdData ad in ads)
                {
                    if (ad.service == _service && ad.type == _type && (_key == null || ad.key == _key) && (_state == AdData.STATE_LOADED || ad.state == AdData.STATE_LOADING))
                    {
                        ad.state = _state;
                    }
                }
            }
        }

        internal static void OnAdStarted(AdService _service)
        {
            if (services.Contains(_service))
            {
                state = AD_SERVICES_STATE.SHOWING_AD;
            }
        }

        internal static void OnAdCompleted(AdService _service, bool _completed)
        {
            if (!services.Contains(_service))
            {
                return;
            }
            _service.state = AdService.AD_SERVICE_STATE.LOADED;
            state = AD_SERVICES_STATE.IDLE;
            ad_completed = _completed;
            RestartTimeouts();
            System.Action<bool> callback = show_callback;
            show_callback = null;
            if (callback != null)
            {
                callback(_completed);
            }
        }
    }
}
