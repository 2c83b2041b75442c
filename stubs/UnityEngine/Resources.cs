// Stand-in for Unity's UnityEngine.Resources. A TextAsset is read from
// <Application.dataPath>/Resources/<path> (the build output; a test may move dataPath, as the
// editor's Assets folder holds Resources) with a text extension (.json, .txt, ...) or that exact
// name. Anything else (prefabs, sprites, clips) comes back only if the host put it there with the
// stand-in methods Place(path, asset) or CreatePrefab(path), which are not Unity API; otherwise null.
// As in Unity, paths ignore letter case.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
        private static readonly Dictionary<string, Object> _placed = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                return null;
            }
            string key = Key(path);
            if (_placed.TryGetValue(key, out var asset) && Object.IsAlive(asset) && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
            {
                return LoadText(key);
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation(true);
        }

        /// <summary>Stand-in: makes Load(path) give this asset (null removes it).</summary>
        public static void Place(string path, Object asset)
        {
            string key = Key(path);
            if (ReferenceEquals(asset, null))
            {
                _placed.Remove(key);
            }
            else
            {
                _placed[key] = asset;
            }
        }

        /// <summary>Stand-in: an empty prefab (an asset object: not in the scene, no Awake), placed at path.</summary>
        public static GameObject CreatePrefab(string path)
        {
            string key = Key(path);
            int slash = key.LastIndexOf('/');
            var go = new GameObject(slash >= 0 ? key.Substring(slash + 1) : key, true);
            Place(key, go);
            return go;
        }

        private static string Key(string path)
        {
            return path.Replace('\\', '/').Trim('/');
        }

        private static TextAsset LoadText(string key)
        {
            string root = Path.Combine(Application.dataPath, "Resources");
            string name = Path.GetFileName(key);
            foreach (var ext in TextExtensions)
            {
                string file = Find(root, key + ext);
                if (file != null)
                {
                    return new TextAsset(name, File.ReadAllBytes(file));
                }
            }
            string exact = Find(root, key);
            return exact == null ? null : new TextAsset(Path.GetFileNameWithoutExtension(key), File.ReadAllBytes(exact));
        }

        /// <summary>The file at root/relative; as in Unity, letter case does not matter.</summary>
        private static string Find(string root, string relative)
        {
            string exact = Path.Combine(root, relative);
            if (File.Exists(exact))
            {
                return exact;
            }
            string dir = root;
            var parts = relative.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(dir))
                {
                    return null;
                }
                bool last = i == parts.Length - 1;
                string match = null;
                foreach (var entry in last ? Directory.GetFiles(dir) : Directory.GetDirectories(dir))
                {
                    if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase))
                    {
                        match = entry;
                        break;
                    }
                }
                if (match == null)
                {
                    return null;
                }
                dir = match;
            }
            return dir;
        }
    }
}
