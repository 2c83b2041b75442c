// Stand-in for Unity's UnityEngine.AnimationEvent: the function a clip calls at a time (fired by Animation).
namespace UnityEngine
{
    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";

        public string stringParameter { get; set; } = "";

        public float time { get; set; }
    }
}
