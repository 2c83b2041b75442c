// Stand-in for Unity's UnityEngine.Touch: one finger on the screen, as Input reports it; its
// members are settable, as in Unity, so the host can build touches.
namespace UnityEngine
{
    public struct Touch
    {
        public Vector2 position { get; set; }

        public Vector2 rawPosition { get; set; }

        public Vector2 deltaPosition { get; set; }

        public TouchPhase phase { get; set; }
    }
}
