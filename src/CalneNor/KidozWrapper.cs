/*
 * Adapts the Kidoz SDK to the shared AdService base. SetData stores the developer id and token,
 * and Init passes them to Kidoz.init and subscribes the interstitial and rewarded callbacks.
 * LoadAd and ShowAd ask Kidoz for one ad of each type and never pass a placement key. For that
 * reason every load callback hands a null key with the type to SetAdLoaded or SetAdFailed. The
 * completed flag carries a rewarded video's outcome from its start to its close.
 */
using UnityEngine;
using KidozSDK;

namespace CalneNor {

	public class KidozWrapper : AdService {
		private bool completed;
		private string dev_id;
		private string token;

		public KidozWrapper() {
			service_id = 4;
			completed = false;
		}

		public override void SetData(AppConfigAdNetwork _data) {
			base.SetData(_data);

			// set data
			dev_id = _data.settings.key1;
			// key1 holds the developer id and key2 the token; Init reads both, so SetData runs
			// first.
			token = _data.settings.key2;
		}

		public override void Init() {
			Kidoz.init(dev_id, token);

			// interstitial
			Kidoz.interstitialOpen += InterstitialOpened;
			Kidoz.interstitialClose += InterstitialClosed;
			Kidoz.interstitialReady += InterstitialLoaded;
			Kidoz.interstitialOnLoadFail += InterstitialFailedToLoad;
			Kidoz.interstitialOnNoOffers += InterstitialNoFill;

			// rewarded video
			Kidoz.onRewardedDone += RewardedVideoCompleted;
			Kidoz.onRewardedVideoStarted += RewardedVideoStarted;
			Kidoz.rewardedOpen += RewardedVideoOpened;
			Kidoz.rewardedClose += RewardedVideoClosed;
			Kidoz.rewardedReady += RewardedVideoLoaded;
			Kidoz.rewardedOnLoadFail += RewardedVideoFailedToLoad;
			Kidoz.rewardedOnNoOffers += RewardedVideoNoFill;
			// The service is marked loaded right after subscribing, without waiting for any Kidoz
			// callback.
			state = AD_SERVICE_STATE.LOADED;
		}

		public override bool LoadAd(AdData _ad) {
			if(_ad.state != AdData.STATE_EMPTY) { return false; }

			if(_ad.type == "interstitial") {
				// The ad's key is not used; Kidoz loads by type only.
				_ad.SetStartedLoading();
				Kidoz.loadInterstitialAd(false);
				return true;
			} else if(_ad.type == "video") {
				_ad.SetStartedLoading();
				Kidoz.loadRewardedAd(false);
				return true;
			} else {
				return false;
			}
		}

		public override bool ShowAd(AdData _ad) {
			if(_ad.type == "interstitial") {
				// The slot is emptied before display so it can be reloaded later; the service
				// stays BUSY while the ad plays.
				_ad.SetEmpty();
				Kidoz.showInterstitial();
				state = AD_SERVICE_STATE.BUSY;
				return true;
			} else if(_ad.type == "video") {
				_ad.SetEmpty();
				Kidoz.showRewarded();
				state = AD_SERVICE_STATE.BUSY;
				return true;
			} else {
				return false;
			}
		}
		
		private void InterstitialOpened(string _value) {
			TrackEvent(EVENT_SHOW, location_showing, "interstitial");
			AdStarted();
			// An interstitial counts as completed once it opens, so the close handler reports true
			// after any open.
			completed = true;
		}

		private void InterstitialClosed(string _value) {
			TrackEvent(EVENT_FINISHED, location_showing, "interstitial");
			AdCompleted(completed);
		}

		private void InterstitialLoaded(string _value) {
			// Kidoz gives no placement key here, so null is passed along with the type.
			SetAdLoaded(null, "interstitial");
			TrackEvent(EVENT_LOADED, location_showing, "interstitial");
		}

		private void InterstitialFailedToLoad(string _value) {
			SetAdFailed(null, "interstitial");
		}

		/// <summary>
		/// A no-offers result is handled the same way as a load failure.
		/// </summary>
		private void InterstitialNoFill(string _value) {
			SetAdFailed(null, "interstitial");
		}

		private void RewardedVideoCompleted(string _value) {
			// Set between start and close; only this makes RewardedVideoClosed report a completed
			// video.
			completed = true;
		}

		private void RewardedVideoStarted(string _value) {
			TrackEvent(EVENT_SHOW, location_showing, "video");
			AdStarted();
			// Reset on start so a true left over from an interstitial does not count for this
			// video.
			completed = false;
		}

		private void RewardedVideoOpened(string _value) {
			
		}

		private void RewardedVideoClosed(string _value) {
			TrackEvent(EVENT_FINISHED, location_showing, "video");
			AdCompleted(completed);
		}

		private void RewardedVideoLoaded(string _value) {
			SetAdLoaded(null, "video");
			TrackEvent(EVENT_LOADED, location_showing, "video");
		}

		private void RewardedVideoFailedToLoad(string _value) {
			SetAdFailed(null, "video");
		}

		private void RewardedVideoNoFill(string _value) {
			SetAdFailed(null, "video");
		}

		public override void Update() {}
	}

}
