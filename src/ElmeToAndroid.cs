/*
 * Forwards ad, tracking and capping calls from C# to a Java bridge class through Unity's JNI
 * wrappers. Init must run first: it reads the current activity and its application context from
 * UnityPlayer, gets the bridge instance with that activity, initialises it, and then registers,
 * for each ad kind, one object name plus one callback method name per event. Every method after
 * Init returns silently while the bridge or activity is unset; otherwise it calls the Java static
 * method of the same name. Many of these calls pass the activity first, while the capping setters
 * and the video-duration setter pass only their value.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ElmeToAndroid : InterfaceNativeBridge
{
	
	/// <summary>
	/// Bridge instance returned by getInstance. CallStatic on an AndroidJavaObject invokes static
	/// methods of its Java class.
	/// </summary>
	AndroidJavaObject nativeBridge;
	/// <summary>
	/// The Unity player activity, passed as the first argument to many bridge calls. It stays null
	/// until Init, and while it is null every guarded method does nothing.
	/// </summary>
	AndroidJavaObject activity;
	/// <summary>
	/// Application context of that activity. Only LoadPanel, ShowPanel and HidePanel check for it
	/// or pass it.
	/// </summary>
	AndroidJavaObject context;

	/// <summary>
	/// Does no work. The Java objects are acquired only in Init, so a new instance ignores every ad
	/// call until Init has run.
	/// </summary>
	public ElmeToAndroid()
	{
	}

	/// <summary>
	/// _obj_name goes unchanged to all four event registrations, so the callbacks for every ad kind
	/// are addressed to the same name.
	/// </summary>
	public void Init( string _obj_name )
	{
		// The using block disposes only the class handle; the activity and context fetched inside
		// it stay in the fields.
		using (var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			activity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
			// Must come after the activity, because the context is read from it.
			context = activity.Call<AndroidJavaObject>("getApplicationContext");
		}
		
		using (var bridgeClass = new AndroidJavaClass("com.calnenor.ane.AirCalneNor.unity.UnityBridge"))
		{
			// getInstance and the bridge's Init both receive the activity fetched above, so the
			// UnityPlayer block has to run first.
			nativeBridge = bridgeClass.CallStatic<AndroidJavaObject>("getInstance", activity);
			
			nativeBridge.CallStatic("Init", activity);
			
			// These registrations run only after nativeBridge has been assigned; called earlier,
			// their own null guard would skip them and no events would be wired. The arguments are
			// positional, so each list must keep the order the Java method expects.
			setInterstitialEvents
			(
				_obj_name,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_INTERSTITIAL_LOADED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_INTERSTITIAL_OPENED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_INTERSTITIAL_CLICKED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_INTERSTITIAL_CLOSED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_INTERSTITIAL_NO_FILL,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_INTERSTITIAL_ERROR
			);
			
			setInterstitialVideoEvents
			(
				_obj_name,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_INTERSTITIAL_VIDEO_LOADED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_INTERSTITIAL_VIDEO_OPENED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_INTERSTITIAL_VIDEO_CLOSED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_INTERSTITIAL_VIDEO_COMPLETED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_INTERSTITIAL_VIDEO_CLICKED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_INTERSTITIAL_VIDEO_NO_FILL,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_INTERSTITIAL_VIDEO_ERROR
			);
			
			setRewardedVideoEvents
			(
				_obj_name,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_REWARDED_VIDEO_LOADED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_REWARDED_VIDEO_OPENED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_REWARDED_VIDEO_CLOSED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_REWARDED_VIDEO_COMPLETED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_REWARDED_VIDEO_CLICKED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_REWARDED_VIDEO_NO_FILL,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_REWARDED_VIDEO_ERROR
			);
			
			setPanelEvents
			(
				_obj_name,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_PANEL_LOADED,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_PANEL_SHOW,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_PANEL_CLICK,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_PANEL_NO_FILL,
				CalneNor.Ads.Utils.METHOD_NAME_EVENT_PANEL_ERROR
			);
		}
	}
	
	/// <summary>
	/// Each of the three delay setters forwards the raw integer. No range or unit is checked on
	/// this side, so zero or negative values reach Java as given.
	/// </summary>
	public void AutoCacheDelayFailed(int _delay)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("AutoCacheDelayFailed",activity, _delay);
	}
	
	public void AutoCacheDelayIdle(int _delay)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("AutoCacheDelayIdle",activity, _delay);
	}
	
	public void AutoCacheDelaySuccess(int _delay)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("AutoCacheDelaySuccess",activity, _delay);
	}

	public void ConnectionSpeedLimit(int _limit)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("ConnectionSpeedLimit",activity, _limit);
	}
	
	public void SetCloseableVideo(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetCloseableVideo",activity, _state);
	}
	
	/// <summary>
	/// Returns nothing. Callers learn the outcome, if at all, from the event callbacks registered
	/// in Init.
	/// </summary>
	public void LoadInterstitial()
	{
		if (nativeBridge==null || activity==null)  return;
		
		nativeBridge.CallStatic("LoadInterstitial",activity);
	}

	public void ShowInterstitial()
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("ShowInterstitial",activity);
	}

	public void AutoCacheInterstitial(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("AutoCacheInterstitial",activity, _state);
	}
	
	public void InterstitialCacheLimit(int _limit)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("InterstitialCacheLimit",activity, _limit);
	}

	public void LoadInterstitialVideo()
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("LoadInterstitialVideo", activity);
	}

	public void ShowInterstitialVideo()
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("ShowInterstitialVideo",activity);
	}

	public void AutoCacheInterstitialVideo(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("AutoCacheInterstitialVideo",activity, _state);
	}
	
	public void InterstitialVideoCacheLimit(int _limit)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("InterstitialVideoCacheLimit",activity, _limit);
	}
	
	/// <summary>
	/// Unlike its neighbours, this passes only the duration, so it binds to a Java static method
	/// taking a single int.
	/// </summary>
	public void InterstitialVideoDuration(int _duration)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("InterstitialVideoDuration", _duration);
	}

	public void LoadRewardedVideo()
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("LoadRewardedVideo", activity);
	}

	public void ShowRewardedVideo()
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("ShowRewardedVideo",activity);
	}

	public void AutoCacheRewardedVideo(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("AutoCacheRewardedVideo",activity, _state);
	}
	
	public void RewardedVideoCacheLimit(int _limit)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("RewardedVideoCacheLimit",activity, _limit);
	}

	/// <summary>
	/// Loading, showing and hiding panels also need the application context, so these three methods
	/// guard on it as well.
	/// </summary>
	public void LoadPanel()
	{
		if (nativeBridge==null || activity==null || context==null)  return;
		nativeBridge.CallStatic("LoadPanel",activity, context);
	}

	public void ShowPanel( bool _animated )
	{
		if (nativeBridge==null || activity==null || context==null)  return;
		nativeBridge.CallStatic("ShowPanel", activity, context, _animated);
	}
	
	public void HidePanel( bool _animated )
	{
		if (nativeBridge==null || activity==null || context==null)  return;
		nativeBridge.CallStatic("HidePanel", activity, context, _animated);
	}

	/// <summary>
	/// Checks only the bridge and the activity, so it still forwards when context is null.
	/// </summary>
	public void AutoCachePanel(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("AutoCachePanel",activity, _state);
	}
	
	public void PanelCacheLimit(int _limit)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("PanelCacheLimit",activity, _limit);
	}
	
	/// <summary>
	/// Forwards the string with the activity and does no validation here, so an empty id goes
	/// through unchanged.
	/// </summary>
	public void SetClientId(string _id)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetClientId",activity, _id);
	}

	public void SetGoogleAnalyticsId(string _id)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetGoogleAnalyticsId",activity, _id);
	}

	public void TrackInstall()
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("TrackInstall",activity);
	}

	/// <summary>
	/// From here on, the capping setters still require the activity in their guard but do not pass
	/// it; the Java methods receive only the flag or limit.
	/// </summary>
	public void SetCampaignCappingState(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetCampaignCappingState", _state);
	}

	public void SetCreativeCappingState(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetCreativeCappingState", _state);
	}

	public void SetGameCappingState(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetGameCappingState", _state);
	}

	public void SetCampaignInRowCappingState(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetCampaignInRowCappingState", _state);
	}

	public void SetCreativeInRowCappingState(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetCreativeInRowCappingState", _state);
	}

	public void SetGameInRowCappingState(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetGameInRowCappingState", _state);
	}
	/// <summary>
	/// The MaxLoads flags use the same value-only call shape as the in-row flags above.
	/// </summary>
	public void SetCampaignMaxLoadsCappingState(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetCampaignMaxLoadsCappingState", _state);
	}

	public void SetCreativeMaxLoadsCappingState(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetCreativeMaxLoadsCappingState", _state);
	}

	public void SetGameMaxLoadsCappingState(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetGameMaxLoadsCappingState", _state);
	}
	
	public void SetCampaignsCappedByAdType(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetCampaignsCappedByAdType", _state);
	}

	public void SetCreativeCappedByAdType(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetCreativeCappedByAdType", _state);
	}

	public void SetGamesCappedByAdType(bool _state)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetGamesCappedByAdType", _state);
	}
	
	/// <summary>
	/// The integer limits are forwarded unchecked, so zero or negative values reach Java as given
	/// and their meaning is decided there.
	/// </summary>
	public void SetCampaignsInRowLimit(int _limit)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetCampaignsInRowLimit", _limit);
	}

	public void SetCreativeInRowLimit(int _limit)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetCreativeInRowLimit", _limit);
	}

	public void SetGameInRowLimit(int _limit)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetGameInRowLimit", _limit);
	}

	public void SetCappingPerCampaign(int _limit)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetCappingPerCampaign", _limit);
	}

	public void SetCappingPerCreative(int _limit)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetCappingPerCreative", _limit);
	}

	public void SetCappingPerGame(int _limit)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic("SetCappingPerGame", _limit);
	}

	#region Set Events
	
	/// <summary>
	/// Sends the target name and six callback names without the activity. The Java side receives
	/// them in this parameter order, loaded first and error last.
	/// </summary>
	public void setInterstitialEvents
	( 
		string _object,
		string _interstitialLoadedMethodName,
		string _interstitialOpenedMethodName,
		string _interstitialClickedMethodName,
		string _interstitialClosedMethodName,
		string _interstitialNoFillMethodName,
		string _interstitialErrorMethodName
	)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic
		(
			"setInterstitialEvents",
			_object,
			_interstitialLoadedMethodName,
			_interstitialOpenedMethodName,
			_interstitialClickedMethodName,
			_interstitialClosedMethodName,
			_interstitialNoFillMethodName,
			_interstitialErrorMethodName
		);
	}
	
	/// <summary>
	/// Seven names. Here closed and completed come before clicked, unlike the interstitial list,
	/// and this matters because the binding is by position.
	/// </summary>
	public void setInterstitialVideoEvents
	( 
		string _object,
		string _interstitialVideoLoadedMethodName,
		string _interstitialVideoOpenedMethodName,
		string _interstitialVideoClosedMethodName,
		string _interstitialVideoCompletedMethodName,
		string _interstitialVideoClickedMethodName,
		string _interstitialVideoNoFillMethodName,
		string _interstitialVideoErrorMethodName
	)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic
		(
			"setInterstitialVideoEvents",
			_object,
			_interstitialVideoLoadedMethodName,
			_interstitialVideoOpenedMethodName,
			_interstitialVideoClosedMethodName,
			_interstitialVideoCompletedMethodName,
			_interstitialVideoClickedMethodName,
			_interstitialVideoNoFillMethodName,
			_interstitialVideoErrorMethodName
		);
	}
	
	/// <summary>
	/// Same seven-name shape and order as the interstitial video registration.
	/// </summary>
	public void setRewardedVideoEvents
	( 
		string _object,
		string _rewardedVideoLoadedMethodName,
		string _rewardedVideoOpenedMethodName,
		string _rewardedVideoClosedMethodName,
		string _rewardedVideoCompletedMethodName,
		string _rewardedVideoClickedMethodName,
		string _rewardedVideoNoFillMethodName,
		string _rewardedVideoErrorMethodName
	)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic
		(
			"setRewardedVideoEvents",
			_object,
			_rewardedVideoLoadedMethodName,
			_rewardedVideoOpenedMethodName,
			_rewardedVideoClosedMethodName,
			_rewardedVideoCompletedMethodName,
			_rewardedVideoClickedMethodName,
			_rewardedVideoNoFillMethodName,
			_rewardedVideoErrorMethodName
		);
	}

	/// <summary>
	/// Five names, with no opened, closed or completed events. Its parameters lack the MethodName
	/// suffix but play the same role as in the other three registrations.
	/// </summary>
	public void setPanelEvents
	(
		string _object,
		string _panelLoaded,
		string _panelShow,
		string _panelClick,
		string _panelNoFill,
		string _panelError
	)
	{
		if (nativeBridge==null || activity==null)  return;
		nativeBridge.CallStatic
		(
			"setPanelEvents",
			_object,
			_panelLoaded,
			_panelShow,
			_panelClick,
			_panelNoFill,
			_panelError
		);
	}
	
	#endregion
}
