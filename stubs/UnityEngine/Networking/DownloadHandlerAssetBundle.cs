// Stand-in for Unity's UnityEngine.Networking.DownloadHandlerAssetBundle: the body is downloaded
// but bundles cannot be read here, so there is never an asset bundle.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        public DownloadHandlerAssetBundle(string url, uint version, uint crc)
        {
        }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return null;
        }
    }
}
