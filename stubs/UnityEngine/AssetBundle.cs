// Stand-in for Unity's UnityEngine.AssetBundle: bundles cannot be read here, so a bundle holds no
// assets; loading from a file gives a bundle only when the file exists.
using System.IO;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal AssetBundle(string name)
        {
            this.name = name;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            Destroyed = true;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            AssetBundle bundle = null;
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                bundle = new AssetBundle(Path.GetFileName(path));
            }
            else
            {
                Debug.LogError("Unable to open archive file: " + path);
            }
            return new AssetBundleCreateRequest(bundle);
        }
    }
}
