// Stand-in for Unity's UnityEngine.CanvasRenderer: keeps the colour, mesh, texture and materials
// set on it; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private readonly List<Material> _materials = new List<Material>();
        private Color _color = Color.white;
        private Mesh _mesh;
        private Texture _texture;

        public int materialCount
        {
            get { return _materials.Count; }
            set
            {
                while (_materials.Count < value)
                {
                    _materials.Add(null);
                }
                if (value >= 0 && _materials.Count > value)
                {
                    _materials.RemoveRange(value, _materials.Count - value);
                }
            }
        }

        public void SetColor(Color color)
        {
            _color = color;
        }

        public void SetMaterial(Material material, int index)
        {
            if (index >= _materials.Count)
            {
                materialCount = index + 1;
            }
            _materials[index] = material;
        }

        public Material GetMaterial()
        {
            return _materials.Count > 0 ? _materials[0] : null;
        }

        public void SetMesh(Mesh mesh)
        {
            _mesh = mesh;
        }

        public void SetTexture(Texture texture)
        {
            _texture = texture;
        }
    }
}
