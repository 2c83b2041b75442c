// Stand-in for Unity's UnityEngine.Sprite: a rectangle of a texture with a pivot, as a two-triangle
// quad (vertices in local units, uv in the texture).
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        public Vector2 pivot { get; private set; }

        public float pixelsPerUnit { get; private set; }

        /// <summary>Corners bottom-left, bottom-right, top-left, top-right, relative to the pivot.</summary>
        public Vector2[] vertices
        {
            get
            {
                float x0 = -pivot.x / pixelsPerUnit, y0 = -pivot.y / pixelsPerUnit;
                float x1 = (rect.width - pivot.x) / pixelsPerUnit, y1 = (rect.height - pivot.y) / pixelsPerUnit;
                return new[] { new Vector2(x0, y0), new Vector2(x1, y0), new Vector2(x0, y1), new Vector2(x1, y1) };
            }
        }

        public Vector2[] uv
        {
            get
            {
                float w = texture != null && texture.width > 0 ? texture.width : 1f;
                float h = texture != null && texture.height > 0 ? texture.height : 1f;
                float u0 = rect.xMin / w, v0 = rect.yMin / h, u1 = rect.xMax / w, v1 = rect.yMax / h;
                return new[] { new Vector2(u0, v0), new Vector2(u1, v0), new Vector2(u0, v1), new Vector2(u1, v1) };
            }
        }

        public ushort[] triangles
        {
            get { return new ushort[] { 0, 2, 1, 2, 3, 1 }; }
        }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
                var center = new Vector3(rect.width * 0.5f - pivot.x, rect.height * 0.5f - pivot.y, 0f) / pixelsPerUnit;
                return new Bounds(center, size);
            }
        }

        /// <summary>pivot is given as a fraction of the rectangle, as in Unity; it is kept in pixels.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            var sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.pixelsPerUnit = pixelsPerUnit;
            sprite.name = texture != null ? texture.name : "";
            return sprite;
        }
    }
}
