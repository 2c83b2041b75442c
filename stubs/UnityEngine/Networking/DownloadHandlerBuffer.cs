// Stand-in for Unity's UnityEngine.Networking.DownloadHandlerBuffer: the body kept in memory.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
