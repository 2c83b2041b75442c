// Stand-in for Unity's UnityEngine.MotionVectorGenerationMode.
namespace UnityEngine
{
    public enum MotionVectorGenerationMode
    {
        Object = 1,
        ForceNoMotion = 2
    }
}
