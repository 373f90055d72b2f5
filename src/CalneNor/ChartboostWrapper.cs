/*
 * Adapts the Chartboost SDK to the shared AdService base. SetData takes the app id and signature
 * from the network settings, and Init, which needs them, creates the SDK and subscribes every
 * callback. LoadAd and ShowAd then cache and display ads by location name. The SDK reports back
 * through the callbacks: cache and load failures mark the matching ad loaded or failed by
 * location, the should-display hooks start tracking, and dismissal ends it with AdCompleted. The
 * completed flag links a rewarded video's display, completion and dismiss callbacks.
 */
using UnityEngine;
using ChartboostSDK;

namespace CalneNor {

	public class ChartboostWrapper : AdService {
		/// <summary>
		/// Shared across callbacks: reset to false when a rewarded video is about to display, and
		/// set true on video completion or interstitial dismissal.
		/// </summary>
		private bool completed;
		private string app_id;
		private string app_signature;

		public ChartboostWrapper() {
			// Numeric id that identifies this network to the base class; the other wrappers here
			// use 3 and 4.
			service_id = 1;
			completed = false;
		}

		public override void SetData(AppConfigAdNetwork _data) {
			base.SetData(_data);

			// Init passes these two values to CreateWithAppId, so SetData has to run before Init.
			app_id = _data.settings.key1;
			app_signature = _data.settings.key2;
		}

		public override void Init() {
			// if amazon set special appstore
			if(AppConfig.platform_name == "amazon") { CBSettings.SetAsAmazon(); }

			// Create chartboost with init data
			Chartboost.CreateWithAppId(app_id, app_signature);

			// interstitial events
			Chartboost.shouldDisplayInterstitial += ShouldDisplayInterstitial;
			Chartboost.didCacheInterstitial += DidCacheInterstitial;
			Chartboost.didClickInterstitial += DidClickInterstitial;
			Chartboost.didCloseInterstitial += DidCloseInterstitial;
			Chartboost.didDismissInterstitial += DidDismissInterstitial;
			Chartboost.didFailToLoadInterstitial += DidFailToLoadInterstitial;

			// rewarded video events
			Chartboost.shouldDisplayRewardedVideo += ShouldDisplayRewardedVideo;
			Chartboost.didCacheRewardedVideo += DidCacheRewardedVideo;
			Chartboost.didClickRewardedVideo += DidClickRewardedVideo;
			Chartboost.didCloseRewardedVideo += DidCloseRewardedVideo;
			Chartboost.didDismissRewardedVideo += DidDismissRewardedVideo;
			Chartboost.didCompleteRewardedVideo += DidCompleteRewardedVideo;
			Chartboost.didFailToLoadRewardedVideo += DidFailToLoadVideo;
			Chartboost.willDisplayVideo += WillDisplayVideo;
			// Set as soon as the handlers are attached; no SDK ready event is awaited.
			state = AD_SERVICE_STATE.LOADED;
		}

		public override bool LoadAd(AdData _ad) {
			// Only an empty slot starts a load; one already loading or loaded returns false, so
			// the same ad is not requested twice.
			if(_ad.state != AdData.STATE_EMPTY) { return false; }

			if(_ad.type == "interstitial") {
				_ad.SetStartedLoading();
				// The ad key is used as a Chartboost location name; DidCacheInterstitial and
				// DidFailToLoadInterstitial report results by that location's string.
				Chartboost.cacheInterstitial(CBLocation.locationFromName(_ad.key));
				Debug.Log("Chartboost loading interstitial: " + _ad.key);
				return true;
			} else if(_ad.type == "video") {
				_ad.SetStartedLoading();
				Chartboost.cacheRewardedVideo(CBLocation.locationFromName(_ad.key));
				Debug.Log("Chartboost loading interstitial: " + _ad.key);
				return true;
			} else {
				return false;
			}
		}

		public override bool ShowAd(AdData _ad) {
			if(_ad.type == "interstitial") {
				// The slot is emptied before display so a later LoadAd can refill it, and the
				// service is marked BUSY while the ad runs.
				_ad.SetEmpty();
				Chartboost.showInterstitial(CBLocation.locationFromName(_ad.key));
				state = AD_SERVICE_STATE.BUSY;
				return true;
			} else if(_ad.type == "video") {
				_ad.SetEmpty();
				Chartboost.showRewardedVideo(CBLocation.locationFromName(_ad.key));
				state = AD_SERVICE_STATE.BUSY;
				return true;
			} else {
				return false;
			}
		}

		/// <summary>
		/// Returning true lets Chartboost go on with the display; this hook is also where the
		/// showing is tracked and AdStarted is raised.
		/// </summary>
		public bool ShouldDisplayInterstitial(CBLocation _cb_location) {
			TrackEvent(EVENT_SHOW, location_showing, "interstitial");
			AdStarted();
			return true;
		}
		
		public void DidCacheInterstitial(CBLocation _cb_location) {
			// The location's string form serves as the ad key, matching the location name that
			// LoadAd requested.
			string key = _cb_location.ToString();
			SetAdLoaded(key, "interstitial");
			TrackEvent(EVENT_LOADED, location_showing, "interstitial");
		}

		public void DidClickInterstitial(CBLocation _cb_location) {
			TrackEvent(EVENT_CLICK, location_showing, "interstitial");
		}

		public void DidCloseInterstitial(CBLocation _cb_location) {
			
		}

		/// <summary>
		/// Dismissal alone counts as completion for an interstitial, so AdCompleted receives true
		/// here.
		/// </summary>
		public void DidDismissInterstitial(CBLocation _cb_location) {
			TrackEvent(EVENT_FINISHED, location_showing, "interstitial");
			completed = true;
			AdCompleted(completed);
		}

		public void DidFailToLoadInterstitial(CBLocation _cb_location, CBImpressionError _error) {
			Debug.Log("Chartboost failed to load interstitial: " + _cb_location.ToString() + ", " + _error.ToString());
			SetAdFailed(_cb_location.ToString(), "interstitial");
		}

		public bool ShouldDisplayRewardedVideo(CBLocation _cb_location) {
			TrackEvent(EVENT_SHOW, location_showing, "video");
			AdStarted();
			// Cleared so that a true left over from an earlier interstitial does not mark this
			// video as watched.
			completed = false;
			return true;
		}
		
		public void DidCacheRewardedVideo(CBLocation _cb_location) {
			string key = _cb_location.ToString();
			SetAdLoaded(key, "video");
			TrackEvent(EVENT_LOADED, location_showing, "video");
		}

		public void DidClickRewardedVideo(CBLocation _cb_location) {
			TrackEvent(EVENT_CLICK, location_showing, "video");
		}

		public void DidCloseRewardedVideo(CBLocation _cb_location) {
			
		}

		public void DidDismissRewardedVideo(CBLocation _cb_location) {
			TrackEvent(EVENT_FINISHED, location_showing, "video");
			// Reports true only if DidCompleteRewardedVideo fired after the display began; a video
			// that is skipped reports false.
			AdCompleted(completed);
		}

		/// <summary>
		/// The reward amount is ignored; only the fact of completion is recorded.
		/// </summary>
		public void DidCompleteRewardedVideo(CBLocation _cb_location, int _reward) {
			completed = true;
		}

		public void DidFailToLoadVideo(CBLocation _cb_location, CBImpressionError _error) {
			Debug.Log("Chartboost failed to load rewarded video: " + _cb_location.ToString() + ", " + _error.ToString());
			SetAdFailed(_cb_location.ToString(), "video");
		}
		
		public void WillDisplayVideo(CBLocation _cb_location) {
			
		}

		public override void Update() {}
	}

}
