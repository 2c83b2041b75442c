// Stand-in for Unity's UnityEngine.Material: a shader and the property values set on it, kept in
// dictionaries so each Get returns what the matching Set stored; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        private Dictionary<string, Vector4> _vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
        private Dictionary<string, float[]> _floatArrays = new Dictionary<string, float[]>();
        private Dictionary<string, Vector4[]> _vectorArrays = new Dictionary<string, Vector4[]>();
        private HashSet<string> _keywords = new HashSet<string>();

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

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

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
            _vectors[name] = value;
        }

        public Vector4 GetVector(string name)
        {
            return _vectors.TryGetValue(name, out var v) ? v : Vector4.zero;
        }

        /// <summary>Colours and vectors share one store, as in Unity.</summary>
        public void SetColor(string name, Color value)
        {
            _vectors[name] = value;
        }

        public Color GetColor(string name)
        {
            return _vectors.TryGetValue(name, out var v) ? (Color)v : new Color(0f, 0f, 0f, 0f);
        }

        public void SetTexture(string name, Texture value)
        {
            _textures[name] = value;
        }

        public Texture GetTexture(string name)
        {
            return _textures.TryGetValue(name, out var v) ? v : null;
        }

        public void SetFloatArray(string name, float[] values)
        {
            _floatArrays[name] = (float[])values.Clone();
        }

        public void SetVectorArray(string name, Vector4[] values)
        {
            _vectorArrays[name] = (Vector4[])values.Clone();
        }

        public void EnableKeyword(string keyword)
        {
            _keywords.Add(keyword);
        }

        public void DisableKeyword(string keyword)
        {
            _keywords.Remove(keyword);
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
            _vectors = new Dictionary<string, Vector4>(source._vectors);
            _textures = new Dictionary<string, Texture>(source._textures);
            _floatArrays = new Dictionary<string, float[]>(source._floatArrays);
            _vectorArrays = new Dictionary<string, Vector4[]>(source._vectorArrays);
            _keywords = new HashSet<string>(source._keywords);
        }
    }
}
