/*
 * Starts a Flurry Analytics session once the app config has loaded. Init only arms the class, and
 * Update must be polled after that. On the first poll that finds the config valid, a null or empty
 * flurry_id disables the class. Otherwise the session starts with that id passed as both key
 * arguments. Before Init, state is 0, so Update does nothing.
 */
using UnityEngine;

using KHD;



namespace CalneNor
{
    public class FlurryWrapper
    {
        public static bool send_crash_reports = true;
        public static bool enable_ios_iap_reporting = true;
    
        const int STATE_DISABLED = 0;
        const int STATE_INITIALIZING = 1;
        const int STATE_ENABLED = 2;
        private static int state;

        public FlurryWrapper() {

        }
    
        static public void Init()
        {
            state = STATE_INITIALIZING;
        }

        static public void Update()
        {
            if (state == STATE_INITIALIZING && AppConfig.state == AppConfig.STATE_VALID)
            {
                Debug.Log("FlurryWrappr initializing: " + AppConfig.settings.flurry_id);

                if (AppConfig.settings.flurry_id == null || AppConfig.settings.flurry_id == string.Empty)
                {
                    state = STATE_DISABLED;
                    return;
                }

                var app_key = AppConfig.settings.flurry_id;

                //init Flurry Analytics
                FlurryAnalytics.Instance.SetDebugLogEnabled(true);
                // The concatenation yields the fixed string "Unity_v1".
                FlurryAnalytics.Instance.SetAppVersion("Unity_v" + 1);
                FlurryAnalytics.Instance.StartSession(app_key, app_key, send_crash_reports);

                state = STATE_ENABLED;
            }
        }
    }
}
