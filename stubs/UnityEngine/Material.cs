// Stand-in for Unity's UnityEngine.Material: a shader and its float properties, so each GetFloat or
// GetInt returns what was set; the other properties are not kept, as nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, float> _floats = new Dictionary<string, float>();

        /// <summary>The renderer whose own copy this is (see Renderer.material); null for a shared material.</summary>
        internal Renderer Owner;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            CopyFrom(source);
        }

        public Shader shader { get; set; }

        public int renderQueue { get; set; } = 2000;

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }

        public float GetFloat(string name)
        {
            return _floats.TryGetValue(name, out var v) ? v : 0f;
        }

        /// <summary>As in Unity, integers are kept as floats.</summary>
        public void SetInt(string name, int value)
        {
            _floats[name] = value;
        }

        public int GetInt(string name)
        {
            return (int)GetFloat(name);
        }

        public void SetVector(string name, Vector4 value)
        {
        }

        public void SetTexture(string name, Texture value)
        {
        }

        public void SetFloatArray(string name, float[] values)
        {
        }

        public void SetVectorArray(string name, Vector4[] values)
        {
        }

        public void EnableKeyword(string keyword)
        {
        }

        public void DisableKeyword(string keyword)
        {
        }

        internal override Object CloneAsset()
        {
            var copy = (Material)base.CloneAsset();
            copy.CopyFrom(this);
            return copy;
        }

        private void CopyFrom(Material source)
        {
            name = source.name;
            shader = source.shader;
            renderQueue = source.renderQueue;
            Owner = null;
            _floats = new Dictionary<string, float>(source._floats);
        }
    }
}
