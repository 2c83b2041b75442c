// Stand-in for Unity's UnityEngine.PlayerPrefs: the values live in "playerprefs.json" under
// Application.persistentDataPath, read on first use (again when that path changes) and written on
// every change, so a second run finds them.
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every Set rewrites the whole file straight away, whereas Unity keeps changes in memory until
    /// Save or quit. An unreadable file is logged and treated as empty, so the next write replaces
    /// it.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.json";
        private static readonly object _lock = new object();
        private static JObject _values;
        private static string _loadedFrom;

        public static int GetInt(string key, int defaultValue)
        {
            lock (_lock)
            {
                var token = Values()[key];
                return token != null && token.Type == JTokenType.Integer ? token.Value<int>() : defaultValue;
            }
        }

        public static void SetInt(string key, int value)
        {
            Set(key, new JValue(value));
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            lock (_lock)
            {
                var token = Values()[key];
                return token != null && token.Type == JTokenType.String ? token.Value<string>() : defaultValue;
            }
        }

        public static void SetString(string key, string value)
        {
            Set(key, new JValue(value ?? ""));
        }

        public static void Save()
        {
            lock (_lock)
            {
                Values();
                Write();
            }
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        private static void Set(string key, JValue value)
        {
            lock (_lock)
            {
                Values()[key] = value;
                Write();
            }
        }

        private static JObject Values()
        {
            string path = FilePath;
            if (_values == null || path != _loadedFrom)
            {
                _loadedFrom = path;
                _values = new JObject();
                if (File.Exists(path))
                {
                    try
                    {
                        using (var reader = new JsonTextReader(new StringReader(File.ReadAllText(path))))
                        {
                            reader.FloatParseHandling = FloatParseHandling.Double;
                            reader.DateParseHandling = DateParseHandling.None;
                            reader.Culture = CultureInfo.InvariantCulture;
                            _values = JObject.Load(reader);
                        }
                    }
                    catch (JsonException e)
                    {
                        Debug.LogWarning("PlayerPrefs: unreadable " + path + ": " + e.Message);
                    }
                }
            }
            return _values;
        }

        private static void Write()
        {
            File.WriteAllText(_loadedFrom, _values.ToString(Formatting.Indented));
        }
    }
}
