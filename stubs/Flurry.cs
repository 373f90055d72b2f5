// Stand-in for the Flurry analytics plugin (KHD): nothing is sent; each call logs what it is given.
using UnityEngine;

namespace KHD
{
    public class FlurryAnalytics
    {
        private static FlurryAnalytics instance;

        public static FlurryAnalytics Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FlurryAnalytics();
                }
                return instance;
            }
        }

        public void SetDebugLogEnabled(bool enabled)
        {
            Debug.Log("FlurryAnalytics | SetDebugLogEnabled " + enabled);
        }

        public void SetAppVersion(string appVersion)
        {
            Debug.Log("FlurryAnalytics | SetAppVersion " + appVersion);
        }

        /// <summary>
        /// Only logs the Android key; the Flurry plugin starts an analytics session here.
        /// </summary>
        public void StartSession(string apiKeyIOS, string apiKeyAndroid, bool sendCrashReports)
        {
            Debug.Log("FlurryAnalytics | StartSession " + apiKeyAndroid + " crash reports " + sendCrashReports);
        }
    }
}
