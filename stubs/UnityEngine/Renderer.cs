// Stand-in for Unity's UnityEngine.Renderer: keeps its materials and settings; draws nothing.
// Reading material/materials gives this renderer its own copies of the shared materials, as Unity does.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _sharedMaterials = new Material[0];

        public bool enabled { get; set; } = true;

        public int sortingOrder { get; set; }

        public int lightmapIndex { get; set; } = -1;

        public Vector4 lightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);

        public int realtimeLightmapIndex { get; set; } = -1;

        public Vector4 realtimeLightmapScaleOffset { get; set; } = new Vector4(1f, 1f, 0f, 0f);

        public bool receiveShadows { get; set; } = true;

        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;

        public LightProbeUsage lightProbeUsage { get; set; } = LightProbeUsage.BlendProbes;

        public ReflectionProbeUsage reflectionProbeUsage { get; set; } = ReflectionProbeUsage.BlendProbes;

        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; } = MotionVectorGenerationMode.Object;

        public bool allowOcclusionWhenDynamic { get; set; } = true;

        /// <summary>World-space box of what is drawn; a point at the object's position unless a subclass knows its shape.</summary>
        public virtual Bounds bounds
        {
            // Unity instead fits this box to the drawn geometry, so its size and centre can differ
            // from this stub's.
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        public Material sharedMaterial
        {
            get { return _sharedMaterials.Length > 0 ? _sharedMaterials[0] : null; }
            set
            {
                if (_sharedMaterials.Length == 0)
                {
                    _sharedMaterials = new Material[1];
                }
                _sharedMaterials[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])_sharedMaterials.Clone(); }
            set { _sharedMaterials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        public Material material
        {
            get { return _sharedMaterials.Length > 0 ? OwnCopy(0) : null; }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < _sharedMaterials.Length; i++)
                {
                    OwnCopy(i);
                }
                return (Material[])_sharedMaterials.Clone();
            }
            set { sharedMaterials = value; }
        }

        private Material OwnCopy(int index)
        {
            var m = _sharedMaterials[index];
            if (m != null && !ReferenceEquals(m.Owner, this))
            {
                m = new Material(m);
                m.name = _sharedMaterials[index].name + " (Instance)";
                m.Owner = this;
                _sharedMaterials[index] = m;
            }
            return m;
        }
    }
}
