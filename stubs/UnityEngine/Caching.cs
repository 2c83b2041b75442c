// Stand-in for Unity's UnityEngine.Caching: there is no asset-bundle cache; clearing is recorded.
namespace UnityEngine
{
    public static class Caching
    {
        /// <summary>Stand-in: how many times the game cleared the cache.</summary>
        public static int ClearCount { get; set; }

        public static bool ClearCache()
        {
            ClearCount++;
            return true;
        }
    }
}
