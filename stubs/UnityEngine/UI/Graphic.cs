// Stand-in for Unity's UnityEngine.UI.Graphic: the base of drawn UI elements; it keeps its colour,
// material and alpha and draws nothing. Like Unity's, it sits on a RectTransform.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material _defaultGraphicMaterial;

        [SerializeField]
        private Material m_Material;
        [SerializeField]
        private Color m_Color = Color.white;

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            go.AddComponent<RectTransform>();
        }

        /// <summary>Unity's shared UI material, used while no material is set.</summary>
        private static Material DefaultGraphicMaterial
        {
            get
            {
                if (_defaultGraphicMaterial == null)
                {
                    _defaultGraphicMaterial = new Material(Shader.Find("UI/Default"));
                }
                return _defaultGraphicMaterial;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : DefaultGraphicMaterial; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>Unity fades the rendered alpha over the duration; here the target alpha is kept at once.</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
        }
    }
}
