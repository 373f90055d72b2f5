/*
 * Wraps one ad event as an eventId plus an untyped payload. The enum covers four ad kinds
 * (interstitial, interstitial video, rewarded video and panel), each with its own lifecycle and
 * failure values.
 */
using UnityEngine;

namespace CalneNor.Ads
{
	public class ElmeToEvent
	{
		public enum eventId
		{
			INTERSTITIAL_LOADED,
			INTERSTITIAL_OPENED,
			INTERSTITIAL_CLICKED,
			INTERSTITIAL_CLOSED,
			INTERSTITIAL_NOFILL,
			INTERSTITIAL_ERROR,
			INTERSTITIAL_VIDEO_LOADED,
			INTERSTITIAL_VIDEO_OPENED,
			INTERSTITIAL_VIDEO_CLOSED,
			INTERSTITIAL_VIDEO_COMPLETED,
			INTERSTITIAL_VIDEO_CLICKED,
			INTERSTITIAL_VIDEO_NOFILL,
			INTERSTITIAL_VIDEO_ERROR,
			REWARDED_VIDEO_LOADED,
			REWARDED_VIDEO_OPENED,
			REWARDED_VIDEO_CLOSED,
			REWARDED_VIDEO_COMPLETED,
			REWARDED_VIDEO_CLICKED,
			REWARDED_VIDEO_NOFILL,
			REWARDED_VIDEO_ERROR,
			PANEL_LOADED,
			PANEL_SHOW,
			PANEL_CLICK,
			PANEL_NOFILL,
			PANEL_ERROR
		} 
		public ElmeToEvent(eventId _id, object _data)
		{
			id = _id;
			data = _data;
		}
		
		
		//ELMETO EVENT --> PROPERTIES
		public eventId id { get; set; }
		/// <summary>
		/// Typed as object, so readers must cast it; nothing here restricts its type or rules out
		/// null.
		/// </summary>
		public object data { get; set; }
	}
}
