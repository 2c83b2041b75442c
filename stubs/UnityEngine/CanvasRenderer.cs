// Stand-in for Unity's UnityEngine.CanvasRenderer: keeps the materials set on it; nothing is
// drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class CanvasRenderer : Component
    {
        private readonly List<Material> _materials = new List<Material>();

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

        /// <summary>
        /// Color, mesh and texture are dropped here; Unity keeps them for drawing the element.
        /// </summary>
        public void SetColor(Color color)
        {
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
        }

        public void SetTexture(Texture texture)
        {
        }
    }
}
