/*
 * Holds the string constants for the ad bridge: an object name, one callback method name per ad
 * event in the same order as the eventId values, and the two Java class names used on Android. The
 * class has no access modifier, so it is internal and only this assembly sees these values.
 */
using UnityEngine;

namespace CalneNor.Ads
{
	class Utils
	{
		internal const string ELMETO_OBJECT_NAME  = "ElmeToEvents";
		/// <summary>
		/// Init passes these to the native side grouped by ad kind and by position, so each group
		/// here must match the parameter order of the set*Events call that carries it.
		/// </summary>
		internal const string METHOD_NAME_EVENT_INTERSTITIAL_LOADED  = "OnInterstitialLoadedCallback";
		internal const string METHOD_NAME_EVENT_INTERSTITIAL_OPENED = "OnInterstitialOpenedCallback";
		internal const string METHOD_NAME_EVENT_INTERSTITIAL_CLICKED = "OnInterstitialClickedCallback";
		internal const string METHOD_NAME_EVENT_INTERSTITIAL_CLOSED = "OnInterstitialClosedCallback";
		internal const string METHOD_NAME_EVENT_INTERSTITIAL_NO_FILL = "OnInterstitialNoFillCallback";
		internal const string METHOD_NAME_EVENT_INTERSTITIAL_ERROR = "OnInterstitialErrorCallback";
		internal const string METHOD_NAME_EVENT_INTERSTITIAL_VIDEO_LOADED  = "OnInterstitialVideoLoadedCallback";
		internal const string METHOD_NAME_EVENT_INTERSTITIAL_VIDEO_OPENED = "OnInterstitialVideoOpenedCallback";
		internal const string METHOD_NAME_EVENT_INTERSTITIAL_VIDEO_CLOSED = "OnInterstitialVideoClosedCallback";
		internal const string METHOD_NAME_EVENT_INTERSTITIAL_VIDEO_COMPLETED = "OnInterstitialVideoCompletedCallback";
		internal const string METHOD_NAME_EVENT_INTERSTITIAL_VIDEO_CLICKED = "OnInterstitialVideoClickedCallback";
		internal const string METHOD_NAME_EVENT_INTERSTITIAL_VIDEO_NO_FILL = "OnInterstitialVideoNoFillCallback";
		internal const string METHOD_NAME_EVENT_INTERSTITIAL_VIDEO_ERROR = "OnInterstitialVideoErrorCallback";
		internal const string METHOD_NAME_EVENT_REWARDED_VIDEO_LOADED = "OnRewardedVideoLoadedCallback";
		internal const string METHOD_NAME_EVENT_REWARDED_VIDEO_OPENED = "OnRewardedVideoOpenedCallback";
		internal const string METHOD_NAME_EVENT_REWARDED_VIDEO_CLOSED = "OnRewardedVideoClosedCallback";
		internal const string METHOD_NAME_EVENT_REWARDED_VIDEO_COMPLETED = "OnRewardedVideoCompletedCallback";
		internal const string METHOD_NAME_EVENT_REWARDED_VIDEO_CLICKED = "OnRewardedVideoClickedCallback";
		internal const string METHOD_NAME_EVENT_REWARDED_VIDEO_NO_FILL = "OnRewardedVideoNoFillCallback";
		internal const string METHOD_NAME_EVENT_REWARDED_VIDEO_ERROR = "OnRewardedVideoErrorCallback";
		internal const string METHOD_NAME_EVENT_PANEL_LOADED = "OnPanelLoadedCallback";
		internal const string METHOD_NAME_EVENT_PANEL_SHOW = "OnPanelShowCallback";
		internal const string METHOD_NAME_EVENT_PANEL_CLICK = "OnPanelClickCallback";
		internal const string METHOD_NAME_EVENT_PANEL_NO_FILL = "OnPanelNoFillCallback";
		internal const string METHOD_NAME_EVENT_PANEL_ERROR = "OnPanelErrorCallback";
		/// <summary>
		/// Must name the Java bridge class. ElmeToAndroid.Init writes the same class name as a
		/// literal, so a rename has to change both places.
		/// </summary>
		internal const string ANDROID_NATIVE_BRIDGE_CLASS = "com.calnenor.ane.AirCalneNor.unity.UnityBridge";
		/// <summary>
		/// The player class whose static currentActivity field Init reads. Init also spells this
		/// name as a literal.
		/// </summary>
		internal const string UNITY_ACTIVITY_CLASS = "com.unity3d.player.UnityPlayer";
	}
}
