using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace CalneNor
{
    /// <summary>
    /// Sends events as Measurement Protocol hits. Hits wait in a queue and go out one at a time,
    /// each with the time it waited; a hit whose send fails stays first and is tried again later.
    /// </summary>
    public static class GoogleAnalytics
    {
        public const string DEFAULT_COLLECT_URL = "https://www.google-analytics.com/collect";
        const string CLIENT_ID_KEY = "ga_client_id";
        const float RETRY_DELAY = 5f;

        public static string collect_url = DEFAULT_COLLECT_URL;

        private static List<URLStackItem> queue = new List<URLStackItem>();
        private static UnityWebRequest request;
        private static float retry_timeout;

        /// <summary>
        /// Starts an empty queue whose hits go to _collect_url.
        /// </summary>
        public static void Init(string _collect_url)
        {
            collect_url = _collect_url;
            queue.Clear();
            request = null;
            retry_timeout = 0;
        }

        // Without a tracking id (none configured, or no config yet) no hit is made.
        public static void TrackEvent(string _category, string _action, string _label = null)
        {
            if (string.IsNullOrEmpty(AppConfig.settings.ga_id))
            {
                return;
            }
            string url = collect_url + "?v=1&t=event&tid=" + Escape(AppConfig.settings.ga_id) + "&cid=" + Escape(ClientId())
                + "&ec=" + Escape(_category) + "&ea=" + Escape(_action);
            if (_label != null)
            {
                url += "&el=" + Escape(_label);
            }
            queue.Add(new URLStackItem(url));
        }

        /// <summary>
        /// Called every frame: ages the queued hits and sends the first one.
        /// </summary>
        public static void Update()
        {
            foreach (URLStackItem item in queue)
            {
                item.time += Time.unscaledDeltaTime;
            }
            if (request != null)
            {
                if (!request.isDone)
                {
                    return;
                }
                if (string.IsNullOrEmpty(request.error))
                {
                    queue.RemoveAt(0);
                }
                else
                {
                    Debug.Log("GoogleAnalytics | send failed: " + request.error);
                    retry_timeout = RETRY_DELAY;
                }
                request = null;
            }
            retry_timeout -= Time.unscaledDeltaTime;
            if (queue.Count == 0 || retry_timeout > 0)
            {
                return;
            }
            // queue time in milliseconds
            request = UnityWebRequest.Get(queue[0].url + "&qt=" + (long)(queue[0].time * 1000));
            request.SendWebRequest();
        }

        // A random id made on first use and kept in the saved data.
        private static string ClientId()
        {
            string id = SavedData.GetString(CLIENT_ID_KEY);
            if (id == null)
            {
                id = Guid.NewGuid().ToString();
                SavedData.SetString(CLIENT_ID_KEY, id);
                SavedData.Save();
            }
            return id;
        }

        private static string Escape(string _value)
        {
            return Uri.EscapeDataString(_value == null ? "" : _value);
        }
    }
}
