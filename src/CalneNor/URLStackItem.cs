/*
 * Holds a URL together with a time value that starts at zero.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace CalneNor
{
    class URLStackItem {
        public string url;
        public double time;
        public URLStackItem(string _url) {
            url = _url;
            time = 0;
        }
    }
}
