using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CalneNor
{
    /// <summary>
    /// The player's saved values by key. They live in memory; Save writes them to a file under
    /// Application.persistentDataPath, which the first use reads back.
    /// </summary>
    public static class SavedData
    {
        const string FILE_NAME = "saved_data.json";

        private static Dictionary<string, string> values;
        // The folder the values came from; another folder means another player's data.
        private static string loaded_path;

        /// <summary>
        /// Reads the values from the saved file, or starts empty without one.
        /// </summary>
        public static void Load()
        {
            values = new Dictionary<string, string>();
            loaded_path = Application.persistentDataPath;
            string path = Path.Combine(loaded_path, FILE_NAME);
            if (!File.Exists(path))
            {
                return;
            }
            SavedDataParserPairs data = JsonUtility.FromJson<SavedDataParserPairs>(File.ReadAllText(path));
            if (data != null && data.pairs != null)
            {
                foreach (SavedDataParserPair pair in data.pairs)
                {
                    values[pair.k] = pair.v;
                }
            }
        }

        private static Dictionary<string, string> Values()
        {
            if (values == null || loaded_path != Application.persistentDataPath)
            {
                Load();
            }
            return values;
        }

        public static int GetInt(string _key, int _default)
        {
            int value;
            return int.TryParse(GetString(_key), out value) ? value : _default;
        }

        public static void SetInt(string _key, int _value)
        {
            SetString(_key, _value.ToString());
        }

        // null when the key was never set
        public static string GetString(string _key)
        {
            string value;
            return Values().TryGetValue(_key, out value) ? value : null;
        }

        public static void SetString(string _key, string _value)
        {
            Values()[_key] = _value;
        }

        public static string GetJSON(string _key)
        {
            return GetString(_key);
        }

        public static void SetJSON(string _key, string _json)
        {
            SetString(_key, _json);
        }

        public static void Save()
        {
            SavedDataParserPairs data = new SavedDataParserPairs();
            data.pairs = new List<SavedDataParserPair>();
            foreach (KeyValuePair<string, string> value in Values())
            {
                SavedDataParserPair pair = new SavedDataParserPair();
                pair.k = value.Key;
                pair.v = value.Value;
                data.pairs.Add(pair);
            }
            Directory.CreateDirectory(loaded_path);
            File.WriteAllText(Path.Combine(loaded_path, FILE_NAME), JsonUtility.ToJson(data));
        }
    }
}
