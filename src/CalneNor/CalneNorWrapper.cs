/*
 * Connects the ElmeTo ad plugin to the AdService base for four ad types, named by the strings
 * interstitial, interstitial_video, video and panel. Init copies the ad-plugin values from
 * AppConfig.settings into ElmeTo and subscribes one handler per plugin event. LoadAd and ShowAd
 * turn an AdData's type into the matching plugin load or show call. The results come back
 * asynchronously through the handlers, which report to the base class with SetAdLoaded,
 * TrackEvent, AdStarted and AdCompleted. The completed field carries state from an ad's open and
 * completion events to its close event.
 */
using UnityEngine;
using CalneNor.Ads;

namespace CalneNor
{
    public class CalneNorWrapper: AdService
    {
        /// <summary>
        /// Shared by every ad type: it is set or cleared when an ad opens, set by a video Completed
        /// event, and passed to AdCompleted when the ad closes.
        /// </summary>
        private bool completed;

        public CalneNorWrapper() : base()
        {
            service_id = 17;
            completed = false;
        }

        /// <summary>
        /// Has to run after AppConfig has loaded, because it reads AppConfig.settings once and
        /// copies those values into ElmeTo; called earlier, it passes the defaults (zeros, false
        /// and a null ga_id). Each call subscribes every handler again, so after two calls one
        /// event reaches its handler twice.
        /// </summary>
        public override void Init()
        {
            //Initialize our plugin
            ElmeTo.Init();

            //set settings
            ElmeTo.SetClientId("0");
            ElmeTo.SetGoogleAnalyticsId(AppConfig.settings.ga_id);

            //Connection speed limit
            ElmeTo.ConnectionSpeedLimit(AppConfig.settings.adolf_connection_speed_limit);

            //Auto caching
            ElmeTo.AutoCacheInterstitial(AppConfig.settings.adolf_auto_interstitial_pre_cache);
            ElmeTo.AutoCacheInterstitialVideo(AppConfig.settings.adolf_auto_interstitial_video_pre_cache);
            ElmeTo.AutoCacheRewardedVideo(AppConfig.settings.adolf_auto_rewarded_video_pre_cache);

            //set amount of ads to pre cache
            ElmeTo.InterstitialCacheLimit(AppConfig.settings.adolf_interstitial_pre_cache_limit);
            ElmeTo.InterstitialVideoCacheLimit(AppConfig.settings.adolf_interstitial_video_pre_cache_limit);
            ElmeTo.RewardedVideoCacheLimit(AppConfig.settings.adolf_rewarded_video_pre_cache_limit);

            //change the time between caching requests
            ElmeTo.AutoCacheDelaySuccess(AppConfig.settings.adolf_precache_timeout_success);
            ElmeTo.AutoCacheDelayIdle(AppConfig.settings.adolf_precache_timeout_idle);
            ElmeTo.AutoCacheDelayFailed(AppConfig.settings.adolf_precache_timeout_failed);


            //auto caching of panel
            ElmeTo.AutoCachePanel(AppConfig.settings.adolf_auto_panel_pre_cache);
            //panel cache limit
            ElmeTo.PanelCacheLimit(AppConfig.settings.adolf_panel_pre_cache_limit);

            //Set if user can close a video before the end of the video stream
            ElmeTo.SetCloseableVideo(AppConfig.settings.adolf_closable_video_enabled);

            //set the interstitial video play duration
            ElmeTo.InterstitialVideoDuration(AppConfig.settings.adolf_interstitial_video_duration);
                
            // capping
            ElmeTo.SetCampaignCappingState(AppConfig.settings.adolf_capping_campaign_capping_enabled);
            ElmeTo.SetCreativeCappingState(AppConfig.settings.adolf_capping_creative_capping_enabled);
            ElmeTo.SetGameCappingState(AppConfig.settings.adolf_capping_game_capping_enabled);
                
            ElmeTo.SetCampaignInRowCappingState(AppConfig.settings.adolf_capping_campaigns_in_a_row_capping_enabled);
            ElmeTo.SetCreativeInRowCappingState(AppConfig.settings.adolf_capping_creative_in_a_row_capping_enabled);
            ElmeTo.SetGameInRowCappingState(AppConfig.settings.adolf_capping_game_in_a_row_capping_enabled);

            ElmeTo.SetCampaignMaxLoadsCappingState(AppConfig.settings.adolf_capping_max_campaigns_per_session_capping_enabled);
            ElmeTo.SetCreativeMaxLoadsCappingState(AppConfig.settings.adolf_capping_max_creatives_per_session_capping_enabled);
            ElmeTo.SetGameMaxLoadsCappingState(AppConfig.settings.adolf_capping_max_game_per_session_capping_enabled);

            ElmeTo.SetCampaignsCappedByAdType(AppConfig.settings.adolf_capping_campaigns_capped_by_ad_type);
            ElmeTo.SetCreativeCappedByAdType(AppConfig.settings.adolf_capping_creatives_capped_by_ad_type);
            ElmeTo.SetGamesCappedByAdType(AppConfig.settings.adolf_capping_games_by_ad_type);

            // Value of campaigns  that is allowed to show in a row in one play session for each ad type
            ElmeTo.SetCampaignsInRowLimit(AppConfig.settings.adolf_capping_limit_campaigns_in_a_row);
            ElmeTo.SetCreativeInRowLimit(AppConfig.settings.adolf_capping_limit_creatives_in_a_row);
            ElmeTo.SetGameInRowLimit(AppConfig.settings.adolf_capping_limit_games_in_row);

            // Value of campaigns,creative,game that is allowed to show  in one play session
            ElmeTo.SetCappingPerCampaign(AppConfig.settings.adolf_capping_by_campaign_limit);
            ElmeTo.SetCappingPerCreative(AppConfig.settings.adolf_capping_by_creative_limit);
            ElmeTo.SetCappingPerGame(AppConfig.settings.adolf_capping_by_game_limit);

            //all of our callbacks to receive events for interstitial, interstitial video, rewarded video and panels
            ElmeTo.OnInterstitialLoaded += OnInterstitialLoaded;
            ElmeTo.OnInterstitialOpened += OnInterstitialOpened;
            ElmeTo.OnInterstitialClicked += OnInterstitialClicked;
            ElmeTo.OnInterstitialClosed += OnInterstitialClosed;
            ElmeTo.OnInterstitialNoFill += OnInterstitialNoFill;
            ElmeTo.OnInterstitialError += OnInterstitialError;

            ElmeTo.OnInterstitialVideoLoaded += OnInterstitialVideoLoaded;
            ElmeTo.OnInterstitialVideoOpened += OnInterstitialVideoOpened;
            ElmeTo.OnInterstitialVideoClosed += OnInterstitialVideoClosed;
            ElmeTo.OnInterstitialVideoCompleted += OnInterstitialVideoCompleted;
            ElmeTo.OnInterstitialVideoClicked += OnInterstitialVideoClicked;
            ElmeTo.OnInterstitialVideoNoFill += OnInterstitialVideoNoFill;
            ElmeTo.OnInterstitialVideoError += OnInterstitialVideoError;

            ElmeTo.OnRewardedVideoLoaded += OnRewardedVideoLoaded;
            ElmeTo.OnRewardedVideoOpened += OnRewardedVideoOpened;
            ElmeTo.OnRewardedVideoClosed += OnRewardedVideoClosed;
            ElmeTo.OnRewardedVideoCompleted += OnRewardedVideoCompleted;
            ElmeTo.OnRewardedVideoClicked += OnRewardedVideoClicked;
            ElmeTo.OnRewardedVideoNoFill += OnRewardedVideoNoFill;
            ElmeTo.OnRewardedVideoError += OnRewardedVideoError;

            ElmeTo.OnPanelLoaded += OnPanelLoaded;
            ElmeTo.OnPanelShow += OnPanelShow;
            ElmeTo.OnPanelClick += OnPanelClick;
            ElmeTo.OnPanelNoFill += OnPanelNoFill;
            ElmeTo.OnPanelError += OnPanelError;

            state = AD_SERVICE_STATE.LOADED;
        }

        /// <summary>
        /// Starts a plugin load only for an ad that is STATE_EMPTY and has one of the four known
        /// types, marking it started and returning true. An ad that is past empty, or has an
        /// unknown type, returns false and is left untouched. The plugin's result arrives later
        /// through the matching Loaded handler.
        /// </summary>
        public override bool LoadAd(AdData _ad)
        {
            if (_ad.state != AdData.STATE_EMPTY)
            {
                return false;
            }
            if (_ad.type == "interstitial")
            {
                // The ad is marked before the plugin call, so it is no longer STATE_EMPTY and a
                // repeat LoadAd for it returns false while this load runs.
                _ad.SetStartedLoading();
                ElmeTo.LoadInterstitial();
                return true;
            }
			else if (_ad.type == "interstitial_video")
            {
                _ad.SetStartedLoading();
                ElmeTo.LoadInterstitialVideo();
				return true;
			}
			else if (_ad.type == "video")
            {
                _ad.SetStartedLoading();
                ElmeTo.LoadRewardedVideo();
				return true;
			}
			else if (_ad.type == "panel")
            {
                _ad.SetStartedLoading();
                ElmeTo.LoadPanel();
				return true;
			}
            return false;
        }

        /// <summary>
        /// Does not check that the ad is loaded. For the three full-screen types it empties the ad,
        /// asks the plugin to show and marks the service BUSY, returning true; a video ad, for
        /// example, goes to ShowRewardedVideo and is left STATE_EMPTY. For panel it shows the panel
        /// but falls through to return false, with neither the ad nor the service state changed.
        /// Unknown types show nothing and return false.
        /// </summary>
        public override bool ShowAd(AdData _ad)
        {
			if (_ad.type == "interstitial")
            {
                // The ad is emptied at show time so the same AdData can pass LoadAd's STATE_EMPTY
                // check for the next ad.
                _ad.SetEmpty();
                ElmeTo.ShowInterstitial();
                state = AD_SERVICE_STATE.BUSY;
				return true;
			}
			else if (_ad.type == "interstitial_video")
            {
                _ad.SetEmpty();
                ElmeTo.ShowInterstitialVideo();
                state = AD_SERVICE_STATE.BUSY;
				return true;
			}
			else if (_ad.type == "video")
            {
                _ad.SetEmpty();
                ElmeTo.ShowRewardedVideo();
                state = AD_SERVICE_STATE.BUSY;
				return true;
			}
			else if (_ad.type == "panel")
            {
                ElmeTo.ShowPanel(true);
			}
            return false;
        }

        /// <summary>
        /// Hides the panel through the plugin; no ad or service state changes here.
        /// </summary>
        public override void HidePanelAd() {
            ElmeTo.HidePanel(true);
        }

        private void OnInterstitialLoaded(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnInterstitialLoaded");
            // The ad is identified only by its type string, with null as the first argument, so
            // every Loaded handler must pass the same type name that LoadAd matched on.
            SetAdLoaded(null, "interstitial");
            // location_showing comes from the base class and is read when the event arrives, not
            // when LoadAd ran.
            TrackEvent(EVENT_LOADED, location_showing, "interstitial");
        }

        private void OnInterstitialOpened(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnInterstitialOpened");
            TrackEvent(EVENT_SHOW, location_showing, "interstitial");
            AdStarted();
            // Interstitials have no Completed handler here, so opening one counts as completed,
            // and closing it then passes true to AdCompleted.
            completed = true;
        }

        private void OnInterstitialClicked(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnInterstitialClicked");
            TrackEvent(EVENT_CLICK, location_showing, "interstitial");
        }

        private void OnInterstitialClosed(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnInterstitialClosed");
            TrackEvent(EVENT_FINISHED, location_showing, "interstitial");
            // Reports whatever value the last Opened or Completed handler left in the shared flag.
            AdCompleted(completed);
        }

        /// <summary>
        /// NoFill and Error handlers, for all four types, only log and call no base method.
        /// </summary>
        private void OnInterstitialNoFill(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnInterstitialNoFill");
        }

        private void OnInterstitialError(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnInterstitialError with message: " + _event.data);
        }

        private void OnInterstitialVideoLoaded(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnInterstitialVideoLoaded");
            SetAdLoaded(null, "interstitial_video");
            TrackEvent(EVENT_LOADED, location_showing, "interstitial_video");
        }

        private void OnInterstitialVideoOpened(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnInterstitialVideoOpened");
            TrackEvent(EVENT_SHOW, location_showing, "interstitial_video");
            AdStarted();
            // An interstitial video starts as not completed; only OnInterstitialVideoCompleted
            // sets the flag back to true, and that event must arrive before Closed to count.
            completed = false;
        }

        private void OnInterstitialVideoClosed(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnInterstitialVideoClosed");
            TrackEvent(EVENT_FINISHED, location_showing, "interstitial_video");
            // Example: Opened sets false and the user closes early with no Completed event, so
            // this passes false; if the video is watched to the end, Completed sets true first and
            // this passes true.
            AdCompleted(completed);
        }
        private void OnInterstitialVideoCompleted(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnInterstitialVideoCompleted");
            completed = true;
        }


        private void OnInterstitialVideoClicked(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnInterstitialVideoClicked");
            TrackEvent(EVENT_CLICK, location_showing, "interstitial_video");
        }

        private void OnInterstitialVideoNoFill(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnInterstitialVideoNoFill");
        }

        private void OnInterstitialVideoError(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnInterstitialVideoError with message: " + _event.data);
        }

        private void OnRewardedVideoLoaded(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnRewardedVideoLoaded");
            SetAdLoaded(null, "video");
            TrackEvent(EVENT_LOADED, location_showing, "video");
        }

        private void OnRewardedVideoOpened(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnRewardedVideoOpened");
            TrackEvent(EVENT_SHOW, location_showing, "video");
            AdStarted();
            // Same pattern as the interstitial video: the flag is cleared on open, set by
            // OnRewardedVideoCompleted and reported on close.
            completed = false;
        }

        private void OnRewardedVideoClosed(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnRewardedVideoClosed");
            TrackEvent(EVENT_FINISHED, location_showing, "video");
            AdCompleted(completed);
        }

        private void OnRewardedVideoCompleted(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnRewardedVideoCompleted");
            completed = true;
        }

        private void OnRewardedVideoClicked(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnRewardedVideoClicked");
            TrackEvent(EVENT_CLICK, location_showing, "video");
        }

        private void OnRewardedVideoNoFill(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnRewardedVideoNoFill");
        }

        private void OnRewardedVideoError(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnRewardedVideoError with message: " + _event.data);
        }

        /// <summary>
        /// Panels are marked loaded and tracked like the other types, but none of their handlers
        /// calls AdStarted or AdCompleted or touches the completed flag.
        /// </summary>
        private void OnPanelLoaded(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnPanelLoaded");
            SetAdLoaded(null, "panel");
            TrackEvent(EVENT_LOADED, location_showing, "panel");
        }

        private void OnPanelShow(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnPanelShow");
            TrackEvent(EVENT_SHOW, location_showing, "panel");
        }

        private void OnPanelClick(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnPanelClick");
            TrackEvent(EVENT_CLICK, location_showing, "panel");
        }

        private void OnPanelNoFill(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnPanelNoFill");
        }

        private void OnPanelError(ElmeToEvent _event)
        {
            Debug.Log("CalneNorWrapper | OnPanelError with message: " + _event.data);
        }

    }
}
