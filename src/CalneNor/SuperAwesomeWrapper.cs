/*
 * Adapts the SuperAwesome SDK to the AdService base. No settings are read; each ad's key is a
 * semicolon-separated list of integer placement ids. LoadAd loads a randomly chosen placement, and
 * ShowAd plays the first placement that reports an ad available. Callbacks receive only a numeric
 * placement id, so the first key string seen for each type after Init is kept and used to report
 * load results. The completed flag tracks whether the current ad reached the point that counts as
 * finished.
 */
using UnityEngine;
using tv.superawesome.sdk.publisher;

namespace CalneNor {

	public class SuperAwesomeWrapper : AdService {
		private bool completed;
		/// <summary>
		/// Filled by SelectKeyForLoad only while null, so after Init each field keeps the first key
		/// string loaded for its type.
		/// </summary>
		private string interstitial_key;
		private string rewarded_video_key;

		public SuperAwesomeWrapper() {
			service_id = 3;
			completed = false;
		}

		public override void Init() {
			// set ads
			AwesomeAds.init(true);

			// setup interstitial
			SAInterstitialAd.setConfigurationProduction();
			SAInterstitialAd.disableTestMode();
			SAInterstitialAd.setOrientationAny();
			SAInterstitialAd.setCallback(InterstitialEvent);

			// setup video
			SAVideoAd.setConfigurationProduction();
			SAVideoAd.disableTestMode();
			SAVideoAd.setOrientationAny();
			SAVideoAd.setCallback(RewardedVideoEvent);

			// reset keys
			interstitial_key = null;
			rewarded_video_key = null;

			// set state
			state = AD_SERVICE_STATE.LOADED;
		}

		public override bool LoadAd(AdData _ad) {
			if(_ad.state != AdData.STATE_EMPTY) { return false; }

			// Computed before the type check, so a key of an unknown type is still parsed and can
			// throw.
			int key = SelectKeyForLoad(_ad);

			if(_ad.type == "interstitial") {
				_ad.SetStartedLoading();
				SAInterstitialAd.load(key);
				return true;
			} else if(_ad.type == "video") {
				_ad.SetStartedLoading();
				SAVideoAd.load(key);
				return true;
			} else {
				return false;
			}
		}

		public override bool ShowAd(AdData _ad) {
			// When no listed placement has an ad ready, this is 0 and the availability check below
			// decides the outcome.
			int key = SelectKeyForShow(_ad);

			if(_ad.type == "interstitial") {
				// The slot is emptied even when nothing is available, so a false return leaves it
				// empty and ready for LoadAd.
				_ad.SetEmpty();

				if(SAInterstitialAd.hasAdAvailable(key)) {
					SAInterstitialAd.play(key);
					state = AD_SERVICE_STATE.BUSY;
					return true;
				}
			}
			else if(_ad.type == "video") {
				_ad.SetEmpty();

				if(SAVideoAd.hasAdAvailable(key)) {
					SAVideoAd.play(key);
					state = AD_SERVICE_STATE.BUSY;
					return true;
				}
			}
			return false;
		}

		private int SelectKeyForLoad(AdData _ad) {
			// if key is null, just set default
			if(interstitial_key == null && _ad.type == "interstitial") {
				interstitial_key = _ad.key;
			}
			if(rewarded_video_key == null && _ad.type == "video") {
				rewarded_video_key = _ad.key;
			}

			// Example: "101;202;303" becomes [101, 202, 303], and Random.Range with an exclusive
			// upper bound picks index 0, 1 or 2. An empty entry, such as one from a trailing ';',
			// makes int.Parse throw.
			string[] keys = _ad.key.Split(';');
			int[] placement_ids = parseStringArrToIntArr(keys);

			// pick a random one for LOAD
			return placement_ids[Random.Range(0, placement_ids.Length)];
		}

		private int SelectKeyForShow(AdData _ad) {
			string[] keys = _ad.key.Split(';');
			int[] placement_ids = parseStringArrToIntArr(keys);

			// pick ad with ads if available (needs to be loaded first tho)
			for(int i=0; i<placement_ids.Length; i++) {
				if(_ad.type == "interstitial" && SAInterstitialAd.hasAdAvailable(placement_ids[i])) {
					return placement_ids[i];
				}

				if(_ad.type == "video" && SAVideoAd.hasAdAvailable(placement_ids[i])) {
					return placement_ids[i];
				}
			}

			return 0;
		}

		private int[] parseStringArrToIntArr(string[] _strings_array) {
			int[] out_arr = new int[_strings_array.Length];
			for(int i=0; i<_strings_array.Length; i++) {
				// int.Parse throws FormatException on blank or non-numeric entries and
				// OverflowException on values outside the int range.
				out_arr[i] = int.Parse(_strings_array[i]);
			}
			return out_arr;
		}

		public void InterstitialEvent(int _placement_id, SAEvent _event) {
			switch (_event) {
				case SAEvent.adLoaded:
					// The placement id argument is not used; the stored key string identifies the
					// ad.
					SetAdLoaded(interstitial_key, "interstitial");
					TrackEvent(EVENT_LOADED, location_showing, "interstitial");
					break;
				
				case SAEvent.adEmpty:
					SetAdFailed(interstitial_key, "interstitial");
					break;
				
				case SAEvent.adFailedToLoad:
					SetAdFailed(interstitial_key, "interstitial");
					break;
				
				case SAEvent.adAlreadyLoaded: 
					SetAdLoaded(interstitial_key, "interstitial");
					break;
				
				case SAEvent.adShown:       
					TrackEvent(EVENT_SHOW, location_showing, "interstitial");
					AdStarted();
					// An interstitial counts as completed as soon as it is shown.
					completed = true;
					break;
				
				case SAEvent.adFailedToShow: 
					// A failed show is reported as not completed, with no start or finish
					// tracking.
					AdCompleted(false);
					break;
				
				case SAEvent.adClicked:
					TrackEvent(EVENT_CLICK, location_showing, "interstitial");
					break;
				
				case SAEvent.adEnded: 
					break;
				
				case SAEvent.adClosed:
					TrackEvent(EVENT_FINISHED, location_showing, "interstitial");
					AdCompleted(completed);
					break;
			}
        }

		public void RewardedVideoEvent(int _placement_id, SAEvent _event) {
			switch (_event) {
				case SAEvent.adLoaded:
					SetAdLoaded(rewarded_video_key, "video");
					TrackEvent(EVENT_LOADED, location_showing, "video");
					break;
				
				case SAEvent.adEmpty:
					SetAdFailed(rewarded_video_key, "video");
					break;
				
				case SAEvent.adFailedToLoad: 
					SetAdFailed(rewarded_video_key, "video");
					break;
				
				case SAEvent.adAlreadyLoaded:
					// In this case only, the placement id's string becomes the key instead of the
					// stored key.
					SetAdLoaded(_placement_id.ToString(), "video");
					break;
				
				case SAEvent.adShown:      
					TrackEvent(EVENT_SHOW, location_showing, "video");
					AdStarted();
					// Reset on show; only a later adEnded sets it, so a video closed early reports
					// false on adClosed.
					completed = false;
					break;
				
				case SAEvent.adFailedToShow: 
					AdCompleted(false);
					break;
				
				case SAEvent.adClicked:
					TrackEvent(EVENT_CLICK, location_showing, "video");
					break;

				case SAEvent.adEnded: 
					completed = true;
					break;
				
				case SAEvent.adClosed:
					TrackEvent(EVENT_FINISHED, location_showing, "video");
					AdCompleted(completed);
					break;
			}
        }

		public override void Update() {}
	}

}
