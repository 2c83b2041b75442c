// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager. Scenes are not in the repo, so a
// load only records what was asked for (LastRequested) and keeps the names of the loaded and active
// scenes; creating the scene's objects is the host's part. LastRequested's setter is a stand-in
// member for the host, not Unity API.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly List<string> _loaded = new List<string> { "loading" };
        private static string _active = "loading";

        /// <summary>Stand-in: the scene the game last asked to load (the host may clear it).</summary>
        public static string LastRequested { get; set; }

        public static Scene GetActiveScene()
        {
            return new Scene(_active);
        }

        public static Scene GetSceneByName(string name)
        {
            foreach (var s in _loaded)
            {
                if (string.Equals(s, name, System.StringComparison.OrdinalIgnoreCase))
                {
                    return new Scene(s);
                }
            }
            return new Scene(null);
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.IsValid())
            {
                throw new System.ArgumentException("SceneManager.SetActiveScene failed; invalid scene");
            }
            if (!_loaded.Contains(scene.name))
            {
                return false;
            }
            _active = scene.name;
            return true;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Request(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Request(sceneName, mode);
            return new AsyncOperation(true);
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            return UnloadSceneAsync(scene.name);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (sceneName == null || !_loaded.Remove(sceneName))
            {
                return null;
            }
            if (_active == sceneName)
            {
                _active = _loaded.Count > 0 ? _loaded[0] : "";
            }
            return new AsyncOperation(true);
        }

        private static void Request(string sceneName, LoadSceneMode mode)
        {
            LastRequested = sceneName;
            if (mode == LoadSceneMode.Single)
            {
                _loaded.Clear();
                _loaded.Add(sceneName);
                _active = sceneName;
                Time.OnLevelLoaded();
            }
            else if (!_loaded.Contains(sceneName))
            {
                _loaded.Add(sceneName);
            }
        }
    }
}
