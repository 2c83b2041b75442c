// Stand-in for Unity's UnityEngine.TrailRenderer: keeps its settings; no trail is drawn.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;

        public bool emitting { get; set; } = true;
    }
}
