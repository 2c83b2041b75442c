// Stand-in for Unity's UnityEngine.Application: paths, platform flags and the app's identity; the
// flags are settable so tests can take other paths; OpenURL and Quit are recorded, not carried out.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string _persistentDataPath;

        /// <summary>The build output folder (without a trailing separator), so dataPath + "/Resources/..." is the copied data.</summary>
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>
        /// Set here (stand-in setter), else the UNITY_PERSISTENT_DATA_PATH environment variable, else a
        /// folder "persistent" beside the running assembly; the folder is created on demand.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = _persistentDataPath;
                if (string.IsNullOrEmpty(path))
                {
                    path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                }
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(AppContext.BaseDirectory, "persistent");
                }
                path = Path.GetFullPath(path).TrimEnd('/', '\\');
                Directory.CreateDirectory(path);
                return path;
            }
            set { _persistentDataPath = value; }
        }

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static bool isMobilePlatform { get; set; } = true;

        public static bool isEditor { get; set; }

        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        public static string identifier { get; set; } = "com.example.game";

        public static string version { get; set; } = "1.0";

        public static string productName { get; set; } = "Game";

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Stand-in: true once the game called Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Stand-in: the last URL that the game handed to OpenURL.</summary>
        public static string LastOpenedURL { get; set; }

        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
        }

        public static void Quit()
        {
            QuitRequested = true;
        }
    }
}
