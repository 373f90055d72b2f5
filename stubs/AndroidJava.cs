// Stand-in for Unity's Java interop on Android (UnityEngine.AndroidJavaClass and
// AndroidJavaObject): no Java runs. The two Java classes the game names resolve to stand-ins:
// the Unity player (its current activity and that activity's context) and the ad plugin's
// bridge, UnityBridge below, which records what it is given and reports ad events back.
using System;
using System.Collections.Generic;
using com.calnenor.ane.AirCalneNor.unity;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected string class_name;

        public AndroidJavaObject(string className, params object[] args)
        {
            class_name = className;
        }

        // the activity's getApplicationContext
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)(object)new AndroidJavaObject("android.content.Context");
        }

        // UnityPlayer.currentActivity
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return (FieldType)(object)new AndroidJavaObject("android.app.Activity");
        }

        // UnityBridge.getInstance
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)(object)new AndroidJavaObject(class_name);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            if (class_name == UnityBridge.CLASS_NAME)
            {
                UnityBridge.Call(methodName, args);
            }
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}

namespace com.calnenor.ane.AirCalneNor.unity
{
    using UnityEngine;

    // The ad plugin's Java bridge: no ads are fetched. A load reports loaded; a show reports
    // opened, completed (videos) and closed, each on a later frame, by UnitySendMessage to the
    // receiver object and callback names given by the set*Events calls.
    public static class UnityBridge
    {
        public const string CLASS_NAME = "com.calnenor.ane.AirCalneNor.unity.UnityBridge";

        // the last value each other call was given, by method name
        public static Dictionary<string, object> settings = new Dictionary<string, object>();
        // the receiver and callback names, by ad type ("Interstitial", "InterstitialVideo", "RewardedVideo", "Panel")
        public static Dictionary<string, string[]> events = new Dictionary<string, string[]>();
        public static bool panel_showing;
        // set by the host: the next video is closed before its end
        public static bool close_next_video_early;

        public static void Call(string _method, object[] _args)
        {
            switch (_method)
            {
                case "setInterstitialEvents":
                case "setInterstitialVideoEvents":
                case "setRewardedVideoEvents":
                case "setPanelEvents":
                    events[_method.Substring(3, _method.Length - 9)] = Array.ConvertAll(_args, _arg => (string)_arg);
                    break;
                // callback positions: 1 loaded, then interstitial 2 opened, 4 closed;
                // videos 2 opened, 3 closed, 4 completed; panel 2 show
                case "LoadInterstitial": Send("Interstitial", 1, 1); break;
                case "LoadInterstitialVideo": Send("InterstitialVideo", 1, 1); break;
                case "LoadRewardedVideo": Send("RewardedVideo", 1, 1); break;
                case "LoadPanel": Send("Panel", 1, 1); break;
                case "ShowInterstitial": Send("Interstitial", 2, 1); Send("Interstitial", 4, 2); break;
                case "ShowInterstitialVideo": ShowVideo("InterstitialVideo"); break;
                case "ShowRewardedVideo": ShowVideo("RewardedVideo"); break;
                case "ShowPanel": panel_showing = true; Send("Panel", 2, 1); break;
                case "HidePanel": panel_showing = false; break;
                default: settings[_method] = _args.Length > 0 ? _args[_args.Length - 1] : null; break;
            }
        }

        private static void ShowVideo(string _type)
        {
            Send(_type, 2, 1);
            if (!close_next_video_early)
            {
                Send(_type, 4, 2);
            }
            close_next_video_early = false;
            Send(_type, 3, 3);
        }

        // UnitySendMessage(receiver, callback, "") on a later frame
        private static void Send(string _type, int _callback, int _frames)
        {
            string[] names;
            if (!events.TryGetValue(_type, out names))
            {
                return;
            }
            Engine.Later(() => {
                GameObject receiver = GameObject.Find(names[0]);
                if (receiver != null)
                {
                    receiver.SendMessage(names[_callback], "");
                }
            }, _frames);
        }
    }
}
