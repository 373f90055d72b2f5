/*
 * Declares the calls a native ad bridge must provide: setup and auto-cache delays, then loading,
 * showing, caching and cache limits for interstitial, interstitial video, rewarded video and panel
 * ads. It also covers client and analytics IDs, install tracking, and capping switches and limits.
 * Event registration passes an object name and method names as strings, so callbacks are addressed
 * by name rather than through C# delegates. Being internal, the interface is visible only within
 * its own assembly.
 */
using UnityEngine;

internal interface InterfaceNativeBridge
{
  #region BUBBL_Common

  void Init(string _obj_name);


  void AutoCacheDelayFailed(int _delay);


  void AutoCacheDelayIdle(int _delay);


  void AutoCacheDelaySuccess(int _delay);


  void ConnectionSpeedLimit(int _limit);

  #endregion

  #region BUBBL_Interstitial

  void LoadInterstitial();


  void ShowInterstitial();


  void AutoCacheInterstitial(bool _state);


  void InterstitialCacheLimit(int _limit);


  void LoadInterstitialVideo();


  void ShowInterstitialVideo();


  void AutoCacheInterstitialVideo(bool _state);


  void InterstitialVideoCacheLimit(int _limit);


  void InterstitialVideoDuration(int _duration);

  #endregion

  #region BUBBL_RewardedVideo

  void LoadRewardedVideo();


  void ShowRewardedVideo();


  void AutoCacheRewardedVideo(bool _state);


  void RewardedVideoCacheLimit(int _limit);


  void SetCloseableVideo(bool _state);

  #endregion

  #region BUBBL_Panel

  void LoadPanel();


  /// <summary>
  /// The _animated flag is passed on to implementers, here and in HidePanel.
  /// </summary>
  void ShowPanel(bool _animated);


  void HidePanel(bool _animated);


  void AutoCachePanel(bool _state);


  void PanelCacheLimit(int _limit);

  #endregion

  #region BUBBL_Tracker

  void SetClientId(string _id);


  void SetGoogleAnalyticsId(string _id);


  void TrackInstall();

  #endregion

  #region BUBBL_Capping

  void SetCampaignCappingState(bool _state);


  void SetCreativeCappingState(bool _state);


  void SetGameCappingState(bool _state);


  void SetCampaignInRowCappingState(bool _state);


  void SetCreativeInRowCappingState(bool _state);


  void SetGameInRowCappingState(bool _state);


  void SetCampaignMaxLoadsCappingState(bool _state);


  void SetCreativeMaxLoadsCappingState(bool _state);


  void SetGameMaxLoadsCappingState(bool _state);


  void SetCampaignsCappedByAdType(bool _state);


  void SetCreativeCappedByAdType(bool _state);


  void SetGamesCappedByAdType(bool _state);


  /// <summary>
  /// The limit setters take plain ints and the interface puts no range on them, so handling of zero
  /// or negative values is left to each implementer.
  /// </summary>
  void SetCampaignsInRowLimit(int _limit);


  void SetCreativeInRowLimit(int _limit);


  void SetGameInRowLimit(int _limit);


  void SetCappingPerCampaign(int _limit);


  void SetCappingPerCreative(int _limit);


  void SetCappingPerGame(int _limit);

  #endregion

  #region BUBBL_Delegates

  /// <summary>
  /// Each string after _object names one handler, in this order: loaded, opened, clicked, closed,
  /// no-fill, error.
  /// </summary>
  void setInterstitialEvents(string _object,
      string _interstitialLoadedMethodName,
      string _interstitialOpenedMethodName,
      string _interstitialClickedMethodName,
      string _interstitialClosedMethodName,
      string _interstitialNoFillMethodName,
      string _interstitialErrorMethodName);


  /// <summary>
  /// Unlike setInterstitialEvents, this adds a completed handler and puts clicked after completed,
  /// so implementers must map the arguments by position with care.
  /// </summary>
  void setInterstitialVideoEvents(string _object,
      string _interstitialVideoLoadedMethodName,
      string _interstitialVideoOpenedMethodName,
      string _interstitialVideoClosedMethodName,
      string _interstitialVideoCompletedMethodName,
      string _interstitialVideoClickedMethodName,
      string _interstitialVideoNoFillMethodName,
      string _interstitialVideoErrorMethodName);


  void setRewardedVideoEvents(string _object,
      string _rewardedVideoLoadedMethodName,
      string _rewardedVideoOpenedMethodName,
      string _rewardedVideoClosedMethodName,
      string _rewardedVideoCompletedMethodName,
      string _rewardedVideoClickedMethodName,
      string _rewardedVideoNoFillMethodName,
      string _rewardedVideoErrorMethodName);


  /// <summary>
  /// Panel registration has no closed or completed handler, only loaded, show, click, no-fill and
  /// error.
  /// </summary>
  void setPanelEvents(string _object,
      string _panelLoaded,
      string _panelShow,
      string _panelClick,
      string _panelNoFill,
      string _panelError);

  #endregion
}
