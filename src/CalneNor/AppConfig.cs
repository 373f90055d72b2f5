using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace CalneNor
{
    /// <summary>
    /// Data shapes of the downloaded configuration. The public field names and types must match its
    /// keys for Unity serialization to fill them.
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
        /// <summary>
        /// Held as one string, not a list; parsing is up to the reader.
        /// </summary>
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
        /// <summary>
        /// Parameters arrive as a single string per variant.
        /// </summary>
        public string parameters;
    }
}
