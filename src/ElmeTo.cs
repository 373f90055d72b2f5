/*
 * Exposes a native ad plugin to Unity scripts through one persistent GameObject and a set of
 * static methods. The first ElmeTo to wake becomes the singleton, whether it was placed in a scene
 * or built by Instance through Create. That singleton is kept across scene loads and initializes
 * the shared ElmeToAndroid wrapper with its GameObject name, and any later copy destroys its own
 * GameObject. Public methods ending in Callback take a string message and, when anyone has
 * subscribed, raise the matching static event with whatever parseEvent returns. Static command
 * methods forward loading, showing, caching and capping settings to the wrapper only after
 * initialization and do nothing before it.
 */
using UnityEngine;

using CalneNor.Ads;

/// <summary>
/// All state lives in statics, so every member works through the one wrapper and flag no matter
/// which ElmeTo component is reached.
/// </summary>
public class ElmeTo : MonoBehaviour
{

    /// <summary>
    /// One wrapper for the whole process, created when the class is first used; nothing shown
    /// reassigns it, and the null checks below still guard every use.
    /// </summary>
    private static ElmeToAndroid elmeTo = new ElmeToAndroid();
    /// <summary>
    /// Becomes true only after elmeTo.Init has run once, and every static command checks it, so
    /// commands issued earlier are dropped rather than queued.
    /// </summary>
    private static bool is_initialized = false;

    /// <summary>
    /// The surviving ElmeTo component, set only through SetInstance from Awake or the Instance
    /// getter and never reset in the shown code.
    /// </summary>
    private static ElmeTo instance = null;

    /// <summary>
    /// Static events outlive scenes and instances, so the class keeps a reference to every handler
    /// until that handler unsubscribes itself.
    /// </summary>
    public static event System.Action<ElmeToEvent> OnInterstitialLoaded;
    public static event System.Action<ElmeToEvent> OnInterstitialOpened;
    public static event System.Action<ElmeToEvent> OnInterstitialClicked;
    public static event System.Action<ElmeToEvent> OnInterstitialClosed;
    public static event System.Action<ElmeToEvent> OnInterstitialNoFill;
    public static event System.Action<ElmeToEvent> OnInterstitialError;

    public static event System.Action<ElmeToEvent> OnInterstitialVideoLoaded;
    public static event System.Action<ElmeToEvent> OnInterstitialVideoOpened;
    public static event System.Action<ElmeToEvent> OnInterstitialVideoClosed;
    public static event System.Action<ElmeToEvent> OnInterstitialVideoCompleted;
    public static event System.Action<ElmeToEvent> OnInterstitialVideoClicked;
    public static event System.Action<ElmeToEvent> OnInterstitialVideoNoFill;
    public static event System.Action<ElmeToEvent> OnInterstitialVideoError;

    public static event System.Action<ElmeToEvent> OnRewardedVideoLoaded;
    public static event System.Action<ElmeToEvent> OnRewardedVideoOpened;
    public static event System.Action<ElmeToEvent> OnRewardedVideoClosed;
    public static event System.Action<ElmeToEvent> OnRewardedVideoCompleted;
    public static event System.Action<ElmeToEvent> OnRewardedVideoClicked;
    public static event System.Action<ElmeToEvent> OnRewardedVideoNoFill;
    public static event System.Action<ElmeToEvent> OnRewardedVideoError;

    public static event System.Action<ElmeToEvent> OnPanelLoaded;
    public static event System.Action<ElmeToEvent> OnPanelShow;
    public static event System.Action<ElmeToEvent> OnPanelClick;
    public static event System.Action<ElmeToEvent> OnPanelNoFill;
    public static event System.Action<ElmeToEvent> OnPanelError;

    /// <summary>
    /// Unity runs Awake synchronously inside AddComponent, so an object built by Create is already
    /// the singleton and initialized by the time Create returns.
    /// </summary>
    private void Awake()
    {
        // Unity's overloaded equality makes a destroyed singleton compare equal to null, so a new
        // component can take over; it then skips Init because is_initialized is still true.
        if (instance == null)
        {
            SetInstance(this);
            if (!is_initialized && elmeTo != null && instance != null)
            {
                // The GameObject name is handed to the wrapper once; with Create it is
                // ElmeToEvents, and renaming the object later is never reported to the wrapper.
                elmeTo.Init(instance.gameObject.name);
                is_initialized = true;
            }
        }
            
        else
        {
            // Destroys the duplicate's whole GameObject, not just this component, so any other
            // components on that object go with it.
            Destroy(gameObject);
        }
            
    }


    /// <summary>
    /// Lazily builds the singleton when none exists; reading it first ensures initialization has
    /// happened before the static commands are used.
    /// </summary>
    public static ElmeTo Instance
    {
        get
        {
            if (instance == null)
            {
                // Create triggers Awake, which already sets instance, so SetInstance assigns the
                // same object again and changes nothing; Create cannot return null here because
                // instance was null just above.
                SetInstance (Create ());
            }

            return instance;
        }
    }
    
    private static void SetInstance(ElmeTo _instance)
    {
        instance = _instance;
        // Keeps the object through scene changes; Unity applies DontDestroyOnLoad only to root
        // GameObjects, so a scene-placed ElmeTo needs to sit at the root.
        DontDestroyOnLoad(instance.gameObject);
    }


    /// <summary>
    /// Returns null when a singleton already exists, so callers other than Instance must check the
    /// result.
    /// </summary>
    public static ElmeTo Create()
    {
        if (instance == null)
        {
            GameObject gameObject = new GameObject("ElmeToEvents");
            return gameObject.AddComponent<ElmeTo>();
        }
        return null;
    }

    #region Interstitial Ad Callbacks
    /// <summary>
    /// Each Callback raises its event only when it has subscribers, so parseEvent is not called at
    /// all when nobody listens.
    /// </summary>
    public void OnInterstitialLoadedCallback(string _message)
    {
        if (OnInterstitialLoaded != null)
        {
            OnInterstitialLoaded(parseEvent(_message));
        }
    }

    public void OnInterstitialOpenedCallback(string _message)
    {
        if (OnInterstitialOpened != null)
        {
            OnInterstitialOpened(parseEvent(_message));
        }
    }

    public void OnInterstitialClickedCallback(string _message)
    {
        if (OnInterstitialClicked != null)
        {
            OnInterstitialClicked(parseEvent(_message));
        }
    }

    public void OnInterstitialClosedCallback(string _message)
    {
        if (OnInterstitialClosed != null)
        {
            OnInterstitialClosed(parseEvent(_message));
        }
    }
    public void OnInterstitialNoFillCallback(string _message)
    {
        if (OnInterstitialNoFill != null)
        {
            OnInterstitialNoFill(parseEvent(_message));
        }
    }
    public void OnInterstitialErrorCallback(string _message)
    {
        if (OnInterstitialError != null)
        {
            OnInterstitialError(parseEvent(_message));
        }
    }
    #endregion

    #region Interstitial Video Callbacks
    /// <summary>
    /// Interstitial video adds Completed to Loaded, Opened, Closed, Clicked, NoFill and Error, each
    /// callback mapped one to one onto the event with the same name.
    /// </summary>
    public void OnInterstitialVideoLoadedCallback(string _message)
    {
        if (OnInterstitialVideoLoaded != null)
        {
            OnInterstitialVideoLoaded(parseEvent(_message));
        }
    }
    public void OnInterstitialVideoOpenedCallback(string _message)
    {
        if (OnInterstitialVideoOpened != null)
        {
            OnInterstitialVideoOpened(parseEvent(_message));
        }
    }
    public void OnInterstitialVideoClosedCallback(string _message)
    {
        if (OnInterstitialVideoClosed != null)
        {
            OnInterstitialVideoClosed(parseEvent(_message));
        }
    }
    public void OnInterstitialVideoCompletedCallback(string _message)
    {
        if (OnInterstitialVideoCompleted != null)
        {
            OnInterstitialVideoCompleted(parseEvent(_message));
        }
    }
    public void OnInterstitialVideoClickedCallback(string _message)
    {
        if (OnInterstitialVideoClicked != null)
        {
            OnInterstitialVideoClicked(parseEvent(_message));
        }
    }
    public void OnInterstitialVideoNoFillCallback(string _message)
    {
        if (OnInterstitialVideoNoFill != null)
        {
            OnInterstitialVideoNoFill(parseEvent(_message));
        }
    }
    public void OnInterstitialVideoErrorCallback(string _message)
    {
        if (OnInterstitialVideoError != null)
        {
            OnInterstitialVideoError(parseEvent(_message));
        }
    }
    #endregion

    #region Rewarded Video Callbacks
    /// <summary>
    /// Rewarded video has the same seven callbacks as interstitial video, each routed to the
    /// matching OnRewardedVideo event.
    /// </summary>
    public void OnRewardedVideoLoadedCallback(string _message)
    {
        if (OnRewardedVideoLoaded != null)
        {
            OnRewardedVideoLoaded(parseEvent(_message));
        }
    }
    public void OnRewardedVideoOpenedCallback(string _message)
    {
        if (OnRewardedVideoOpened != null)
        {
            OnRewardedVideoOpened(parseEvent(_message));
        }
    }
    public void OnRewardedVideoClosedCallback(string _message)
    {
        if (OnRewardedVideoClosed != null)
        {
            OnRewardedVideoClosed(parseEvent(_message));
        }
    }
    public void OnRewardedVideoCompletedCallback(string _message)
    {
        if (OnRewardedVideoCompleted != null)
        {
            OnRewardedVideoCompleted(parseEvent(_message));
        }
    }
    public void OnRewardedVideoClickedCallback(string _message)
    {
        if (OnRewardedVideoClicked != null)
        {
            OnRewardedVideoClicked(parseEvent(_message));
        }
    }
    public void OnRewardedVideoNoFillCallback(string _message)
    {
        if (OnRewardedVideoNoFill != null)
        {
            OnRewardedVideoNoFill(parseEvent(_message));
        }
    }
    public void OnRewardedVideoErrorCallback(string _message)
    {
        if (OnRewardedVideoError != null)
        {
            OnRewardedVideoError(parseEvent(_message));
        }
    }
    #endregion

    #region Panel Callbacks
    /// <summary>
    /// Panel has five callbacks, with Show and Click in place of Opened and Clicked and no Closed
    /// event.
    /// </summary>
    public void OnPanelLoadedCallback(string _message)
    {
        if (OnPanelLoaded != null)
        {
            OnPanelLoaded(parseEvent(_message));
        }
    }
    public void OnPanelShowCallback(string _message)
    {
        if (OnPanelShow != null)
        {
            OnPanelShow(parseEvent(_message));
        }
    }

    public void OnPanelClickCallback(string _message)
    {
        if (OnPanelClick != null)
        {
            OnPanelClick(parseEvent(_message));
        }
    }

    public void OnPanelNoFillCallback(string _message)
    {
        if (OnPanelNoFill != null)
        {
            OnPanelNoFill(parseEvent(_message));
        }
    }

    public void OnPanelErrorCallback(string _message)
    {
        if (OnPanelError != null)
        {
            OnPanelError(parseEvent(_message));
        }
    }
    #endregion

    private ElmeToEvent parseEvent(string message)
    {
        return new ElmeToEvent(ElmeToEvent.eventId.INTERSTITIAL_CLICKED, string.Empty);
    }
    /// <summary>
    /// Needs an existing instance for its name; with none it returns without effect and
    /// is_initialized stays false, so read Instance first, and once Awake has initialized it does
    /// nothing.
    /// </summary>
    public static void Init()
    {
        if (!is_initialized && elmeTo != null && instance != null)
        {
            elmeTo.Init(instance.gameObject.name);
            is_initialized = true;
        }
    }
    /// <summary>
    /// The AutoCacheDelay setters pass the integer through unchanged; no range check happens on
    /// this side, so zero or negative values reach the wrapper as given.
    /// </summary>
    public static void AutoCacheDelayFailed(int _delay)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.AutoCacheDelayFailed(_delay);
        }
    }

    public static void AutoCacheDelayIdle(int _delay)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.AutoCacheDelayIdle(_delay);
        }
    }

    public static void AutoCacheDelaySuccess(int _delay)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.AutoCacheDelaySuccess(_delay);
        }
    }

    /// <summary>
    /// Forwarded the same way as the delays, unchecked and only after initialization.
    /// </summary>
    public static void ConnectionSpeedLimit(int _limit)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.ConnectionSpeedLimit(_limit);
        }
    }





    /// <summary>
    /// Load and Show calls give no return value and are silently skipped before initialization; any
    /// outcome arrives later through the Callback methods and events above.
    /// </summary>
    public static void LoadInterstitial()
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.LoadInterstitial();
        }
    }

    public static void ShowInterstitial()
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.ShowInterstitial();
        }
    }

    /// <summary>
    /// AutoCache flags and cache limits are set per ad type and nothing is remembered here, so
    /// settings made before initialization are lost and must be repeated afterwards.
    /// </summary>
    public static void AutoCacheInterstitial(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.AutoCacheInterstitial(_state);
        }
    }

    public static void InterstitialCacheLimit(int _limit)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.InterstitialCacheLimit(_limit);
        }
    }

    public static void LoadInterstitialVideo()
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.LoadInterstitialVideo();
        }
    }

    public static void ShowInterstitialVideo()
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.ShowInterstitialVideo();
        }
    }

    public static void AutoCacheInterstitialVideo(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.AutoCacheInterstitialVideo(_state);
        }
    }

    public static void InterstitialVideoCacheLimit(int _limit)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.InterstitialVideoCacheLimit(_limit);
        }
    }

    /// <summary>
    /// The duration is forwarded as a raw integer with no conversion or bounds on this side.
    /// </summary>
    public static void InterstitialVideoDuration(int _duration)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.InterstitialVideoDuration(_duration);
        }
    }

    public static void LoadRewardedVideo()
    {

        if (is_initialized && elmeTo != null)
        {
            elmeTo.LoadRewardedVideo();
        }
    }

    public static void ShowRewardedVideo()
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.ShowRewardedVideo();
        }
    }

    public static void AutoCacheRewardedVideo(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.AutoCacheRewardedVideo(_state);
        }
    }

    public static void RewardedVideoCacheLimit(int _limit)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.RewardedVideoCacheLimit(_limit);
        }
    }

    public static void SetCloseableVideo(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetCloseableVideo(_state);
        }
    }

    public static void LoadPanel()
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.LoadPanel();
        }
    }

    /// <summary>
    /// _animated is forwarded for both showing and hiding; neither method checks here whether a
    /// panel is loaded or currently shown.
    /// </summary>
    public static void ShowPanel(bool _animated)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.ShowPanel(_animated);
        }
    }

    public static void HidePanel(bool _animated)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.HidePanel(_animated);
        }
    }

    public static void AutoCachePanel(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.AutoCachePanel(_state);
        }
    }

    public static void PanelCacheLimit(int _limit)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.PanelCacheLimit(_limit);
        }
    }

    /// <summary>
    /// Strings are forwarded without a null or empty check, so a null id reaches the wrapper as
    /// null.
    /// </summary>
    public static void SetClientId(string _id)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetClientId(_id);
        }
    }

    public static void SetGoogleAnalyticsId(string _id)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetGoogleAnalyticsId(_id);
        }
    }

    /// <summary>
    /// Takes no arguments, and each call is forwarded separately to the wrapper.
    /// </summary>
    public static void TrackInstall()
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.TrackInstall();
        }
    }

    /// <summary>
    /// The capping switches come in campaign, creative and game triples: plain, InRow and MaxLoads
    /// states, each a bool forwarded straight to the wrapper under the same initialization gate.
    /// </summary>
    public static void SetCampaignCappingState(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetCampaignCappingState(_state);
        }
    }

    public static void SetCreativeCappingState(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetCreativeCappingState(_state);
        }
    }

    public static void SetGameCappingState(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetGameCappingState(_state);
        }
    }

    public static void SetCampaignInRowCappingState(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetCampaignInRowCappingState(_state);
        }
    }

    public static void SetCreativeInRowCappingState(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetCreativeInRowCappingState(_state);
        }
    }

    public static void SetGameInRowCappingState(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetGameInRowCappingState(_state);
        }
    }

    public static void SetCampaignMaxLoadsCappingState(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetCampaignMaxLoadsCappingState(_state);
        }
    }

    public static void SetCreativeMaxLoadsCappingState(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetCreativeMaxLoadsCappingState(_state);
        }
    }

    public static void SetGameMaxLoadsCappingState(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetGameMaxLoadsCappingState(_state);
        }
    }

    /// <summary>
    /// The CappedByAdType flags follow the same triple; plural and singular names differ between
    /// methods, but each maps to the wrapper method with the identical name.
    /// </summary>
    public static void SetCampaignsCappedByAdType(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetCampaignsCappedByAdType(_state);
        }
    }

    public static void SetCreativeCappedByAdType(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetCreativeCappedByAdType(_state);
        }
    }

    public static void SetGamesCappedByAdType(bool _state)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetGamesCappedByAdType(_state);
        }
    }

    /// <summary>
    /// InRow limits and per-item capping limits take integers forwarded unchanged; how they combine
    /// with the matching state flags is decided by the wrapper.
    /// </summary>
    public static void SetCampaignsInRowLimit(int _limit)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetCampaignsInRowLimit(_limit);
        }
    }

    public static void SetCreativeInRowLimit(int _limit)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetCreativeInRowLimit(_limit);
        }
    }

    public static void SetGameInRowLimit(int _limit)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetGameInRowLimit(_limit);
        }
    }

    public static void SetCappingPerCampaign(int _limit)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetCappingPerCampaign(_limit);
        }
    }

    public static void SetCappingPerCreative(int _limit)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetCappingPerCreative(_limit);
        }
    }

    /// <summary>
    /// Last of the capping setters; like the rest, it returns without effect before initialization.
    /// </summary>
    public static void SetCappingPerGame(int _limit)
    {
        if (is_initialized && elmeTo != null)
        {
            elmeTo.SetCappingPerGame(_limit);
        }
    }
}
