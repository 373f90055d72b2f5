/*
 * Downloads the app configuration as JSON and publishes it through static fields. Load resets
 * state to 0 and starts a UnityWebRequest. Update has to be polled after that. Once the request is
 * done, Update parses the text with JsonUtility and requires ads, ad_networks and settings to be
 * present. Only then are data and settings replaced and state set to STATE_VALID. A download
 * error, a parse exception or a missing section is logged and leaves the previous values in place.
 * The other Serializable classes give the JSON its shape.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace CalneNor
{
    /// <summary>
    /// The app's configuration (ad locations, ad networks and settings), downloaded at start.
    /// </summary>
    public static class AppConfig
    {
        /// <summary>
        /// state takes this value only after a download has parsed and passed the section check in
        /// Update; FlurryWrapper waits for it before starting.
        /// </summary>
        public const int STATE_VALID = 1;

        // 0 until a configuration has loaded, STATE_VALID after.
        public static int state;
        public static string platform_name = "android";
        public static AppConfigData data;
        /// <summary>
        /// Starts as a default instance, so code that reads settings before any config loads gets
        /// null strings, zeros and false rather than a null reference; Update replaces it only on
        /// success.
        /// </summary>
        public static AppConfigSettings settings = new AppConfigSettings();

        /// <summary>
        /// The pending download; Update sets it back to null once it finishes, so each result is
        /// handled once.
        /// </summary>
        private static UnityWebRequest request;

        /// <summary>
        /// The configuration that ships with the game, next to its assembly.
        /// </summary>
        public static string DefaultURL()
        {
            string folder = Path.GetDirectoryName(typeof(AppConfig).Assembly.Location);
            return new Uri(Path.Combine(folder, "app_config.json")).AbsoluteUri;
        }

        public static void Load(string _url)
        {
            // Reset before the request starts, so readers see the config as not yet valid, while
            // data and settings keep their previous values until a new load succeeds. Calling Load
            // again replaces request, and the earlier download is no longer read.
            state = 0;
            request = UnityWebRequest.Get(_url);
            request.SendWebRequest();
        }

        /// <summary>
        /// Called every frame; reads the configuration once its download has ended.
        /// </summary>
        public static void Update()
        {
            if (request == null || !request.isDone)
            {
                return;
            }
            // The field is cleared before any check, so every exit below, failures included, ends
            // this attempt; nothing retries, and a new Load is needed.
            UnityWebRequest done = request;
            request = null;
            if (!string.IsNullOrEmpty(done.error))
            {
                Debug.Log("AppConfig | download failed: " + done.error);
                return;
            }
            AppConfigData loaded;
            try
            {
                loaded = JsonUtility.FromJson<AppConfigData>(done.downloadHandler.text);
            }
            catch (Exception e)
            {
                Debug.Log("AppConfig | unreadable config: " + e.Message);
                return;
            }
            // A config missing any of these three sections is rejected as a whole, which keeps the
            // previous data and settings and leaves state at 0.
            if (loaded == null || loaded.ads == null || loaded.ad_networks == null || loaded.settings == null)
            {
                Debug.Log("AppConfig | config lacks ads, ad_networks or settings");
                return;
            }
            data = loaded;
            settings = loaded.settings;
            state = STATE_VALID;
        }
    }

    /// <summary>
    /// The JSON root; JsonUtility maps keys to public fields by exact name, so renaming a field
    /// stops its key from being read.
    /// </summary>
    [Serializable]
    public class AppConfigData
    {
        public AppConfigInfo info;
        public List<AppConfigLocation> ads;
        public AppConfigSettings settings = null;
        public List<AppConfigAdNetwork> ad_networks;
    }

    [Serializable]
    public class AppConfigInfo {
        public string bundle_id;
        public string title;
        public string updated;
        public string updated_readable;
        public string production_app_id;
        public string app_version;
        public string platform;
        public string country;
    }

    [Serializable]
    public class AppConfigLocation {
        public string keyword;
        public int location_id;
        public List<AppConfigAd> ad;
    }

    [Serializable]
    public class AppConfigAd {
        public int campaign_id;
        public int ad_id;
        public int ad_network_id;
        public int fill_rate;
        public int priority;
        public bool enabled;
        public string key;
        public string type;
    }

    [Serializable]
    public class AppConfigSettings {
        /// <summary>
        /// ga_id goes to ElmeTo.SetGoogleAnalyticsId in CalneNorWrapper.Init; a null or empty
        /// flurry_id makes FlurryWrapper disable itself.
        /// </summary>
        public string ga_id;
        public string flurry_id;

        // seconds counted down between forced ads, and after a location branch ends
        public float forced_ads_timeout;
        public float forced_location_branch_end_timeout;

        // settings of the CalneNor ad plugin
        public int adolf_connection_speed_limit;
        public bool adolf_auto_interstitial_pre_cache;
        public bool adolf_auto_interstitial_video_pre_cache;
        public bool adolf_auto_rewarded_video_pre_cache;
        public bool adolf_auto_panel_pre_cache;
        public int adolf_interstitial_pre_cache_limit;
        public int adolf_interstitial_video_pre_cache_limit;
        public int adolf_rewarded_video_pre_cache_limit;
        public int adolf_panel_pre_cache_limit;
        /// <summary>
        /// Passed to AutoCacheDelaySuccess, AutoCacheDelayIdle and AutoCacheDelayFailed in
        /// CalneNorWrapper.Init.
        /// </summary>
        public int adolf_precache_timeout_success;
        public int adolf_precache_timeout_idle;
        public int adolf_precache_timeout_failed;
        public bool adolf_closable_video_enabled;
        public int adolf_interstitial_video_duration;
        /// <summary>
        /// Each flag and limit from here down is handed unchanged to a matching ElmeTo capping
        /// setter in CalneNorWrapper.Init.
        /// </summary>
        public bool adolf_capping_campaign_capping_enabled;
        public bool adolf_capping_creative_capping_enabled;
        public bool adolf_capping_game_capping_enabled;
        public bool adolf_capping_campaigns_in_a_row_capping_enabled;
        public bool adolf_capping_creative_in_a_row_capping_enabled;
        public bool adolf_capping_game_in_a_row_capping_enabled;
        public bool adolf_capping_max_campaigns_per_session_capping_enabled;
        public bool adolf_capping_max_creatives_per_session_capping_enabled;
        public bool adolf_capping_max_game_per_session_capping_enabled;
        public bool adolf_capping_campaigns_capped_by_ad_type;
        public bool adolf_capping_creatives_capped_by_ad_type;
        public bool adolf_capping_games_by_ad_type;
        public int adolf_capping_limit_campaigns_in_a_row;
        public int adolf_capping_limit_creatives_in_a_row;
        public int adolf_capping_limit_games_in_row;
        public int adolf_capping_by_campaign_limit;
        public int adolf_capping_by_creative_limit;
        public int adolf_capping_by_game_limit;
    }

    [Serializable]
    public class AppConfigAdPriorities {
        public string type;
        public int campaign_id;
        public string campaign_title;
        public int campaign_priority;
        public List<int> ad_networks;
    }

    [Serializable]
    public class AppConfigAdNetwork {
        public int ad_network_id;
        public string keyword;
        public string title;
        public AppConfigAdNetworkSettings settings;
    }

    [Serializable]
    public class AppConfigAdNetworkSettings {
        public bool enabled;
        public string key1;
        public string key2;
        public int test_mode;
    }

    [Serializable]
    public class AppConfigABTests {
        public string enabled_countries;
        public List<AppConfigABTest> tests;
    }

    [Serializable]
    public class AppConfigABTest {
        public int test_id;
        public double percentage;
        public List<AppConfigABTestVariant> variants;
    }

    [Serializable]
    public class AppConfigABTestVariant {
        public int variant_id;
        public string parameters;
    }
}
