// Stand-in for Unity's UnityEngine.Canvas: the root of a UI; it only keeps its settings.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public float planeDistance { get; set; } = 100f;
    }
}
