// Stand-in for Unity's UnityEngine.AudioClip: a named sound asset with a length; holds no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
    }
}
