// Stand-in for Unity's UnityEngine.AssetBundleCreateRequest: a finished load of an asset bundle.
namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle) : base(true)
        {
            assetBundle = bundle;
        }

        public AssetBundle assetBundle { get; private set; }
    }
}
