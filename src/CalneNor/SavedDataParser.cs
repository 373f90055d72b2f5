/*
 * Two serializable classes model a list of string key and value pairs, wrapped in one object.
 */
using System.Collections.Generic;
using UnityEngine;
namespace CalneNor
{
    [System.Serializable]
    public class SavedDataParserPairs
    {
        public List<SavedDataParserPair> pairs;
    }

    [System.Serializable]
    public class SavedDataParserPair
    {
        public string k;
        public string v;
    }
}
