/*
 * Offers the same public methods as the Android bridge, but every method body is empty. On a build
 * that uses it, nothing is loaded or shown, no setting takes effect, and, because Init registers
 * no callbacks, no ad event reaches the named object from this class. It holds no fields, so the
 * order of calls does not matter here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ElmeToIOS : InterfaceNativeBridge
{
	/// <summary>
	/// Keeps no state, so there is nothing to initialise.
	/// </summary>
	public ElmeToIOS() {}

	/// <summary>
	/// The object name is accepted and discarded, so no callback target is recorded.
	/// </summary>
	public void Init( 	string _obj_name )
	{
	}
	
	public void AutoCacheDelayFailed(int _delay)
	{
	}
	
	public void AutoCacheDelayIdle(int _delay)
	{
	}
	
	public void AutoCacheDelaySuccess(int _delay)
	{
	}

	public void ConnectionSpeedLimit(int _limit)
	{
	}
	
	/// <summary>
	/// Returns at once, so a caller waiting for a loaded event after this call gets none from this
	/// class.
	/// </summary>
	public void LoadInterstitial()
	{
	}

	public void ShowInterstitial()
	{
	}

	public void AutoCacheInterstitial(bool _state)
	{
	}
	
	public void InterstitialCacheLimit(int _limit)
	{
	}

	public void LoadInterstitialVideo()
	{
	}

	public void ShowInterstitialVideo()
	{
	}

	public void AutoCacheInterstitialVideo(bool _state)
	{
	}
	
	public void InterstitialVideoCacheLimit(int _limit)
	{
	}
	
	public void InterstitialVideoDuration(int _duration)
	{
	}

	public void LoadRewardedVideo()
	{
	}

	public void ShowRewardedVideo()
	{
	}

	public void AutoCacheRewardedVideo(bool _state)
	{
	}
	
	public void RewardedVideoCacheLimit(int _limit)
	{
	}

	public void SetCloseableVideo(bool _state)
	{
	}
	
	/// <summary>
	/// Panel calls need no activity or context here, so there is no guard to fail and no call to
	/// make.
	/// </summary>
	public void LoadPanel()
	{
	}

	public void ShowPanel( bool _animated )
	{
	}
	
	public void HidePanel( bool _animated )
	{
	}

	public void AutoCachePanel(bool _state)
	{
	}
	
	public void PanelCacheLimit(int _limit)
	{
	}
	
	public void SetClientId(string _id)
	{
	}

	public void SetGoogleAnalyticsId(string _id)
	{
	}

	public void TrackInstall()
	{
	}

	/// <summary>
	/// This and all the capping flags and limits below are ignored; no value passed to them is
	/// stored or forwarded.
	/// </summary>
	public void SetCampaignCappingState(bool _state)
	{
	}

	public void SetCreativeCappingState(bool _state)
	{
	}

	public void SetGameCappingState(bool _state)
	{
	}

	public void SetCampaignInRowCappingState(bool _state)
	{
	}

	public void SetCreativeInRowCappingState(bool _state)
	{
	}

	public void SetGameInRowCappingState(bool _state)
	{
	}
	public void SetCampaignMaxLoadsCappingState(bool _state)
	{
	}

	public void SetCreativeMaxLoadsCappingState(bool _state)
	{
	}

	public void SetGameMaxLoadsCappingState(bool _state)
	{
	}
	
	public void SetCampaignsCappedByAdType(bool _state)
	{
	}

	public void SetCreativeCappedByAdType(bool _state)
	{
	}

	public void SetGamesCappedByAdType(bool _state)
	{
	}
	
	public void SetCampaignsInRowLimit(int _limit)
	{
	}

	public void SetCreativeInRowLimit(int _limit)
	{
	}

	public void SetGameInRowLimit(int _limit)
	{
	}

	public void SetCappingPerCampaign(int _limit)
	{
	}

	public void SetCappingPerCreative(int _limit)
	{
	}

	public void SetCappingPerGame(int _limit)
	{
	}

	#region Set Events
	
	/// <summary>
	/// The registrations do nothing, so the callback names passed here are never delivered
	/// anywhere.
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
	}
	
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
	}
	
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
	}

	/// <summary>
	/// Matches the Android panel registration's signature exactly and, like the other registrations
	/// here, stores nothing.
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
	}
	
	#endregion
}
