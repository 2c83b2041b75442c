// Stand-in for Unity's UnityEngine.Rendering.ReflectionProbeUsage.
namespace UnityEngine.Rendering
{
    public enum ReflectionProbeUsage
    {
        Off = 0,
        BlendProbes = 1
    }
}
