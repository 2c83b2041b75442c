// Stand-in for Unity's UnityEngine.SpriteRenderer: keeps its sprite and colour; bounds come from the sprite.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public override Bounds bounds
        {
            get { return sprite != null ? Mesh.ToWorld(sprite.bounds, transform) : base.bounds; }
        }
    }
}
