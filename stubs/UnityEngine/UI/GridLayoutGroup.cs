// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup: keeps its grid settings; children are not
// laid out.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's, which derives from LayoutGroup, this derives from UIBehaviour directly, so
    /// padding, childAlignment, startAxis and constraintCount are absent.
    /// </summary>
    public class GridLayoutGroup : UIBehaviour
    {
        public enum Corner
        {
            UpperLeft = 0,
            UpperRight = 1,
            LowerLeft = 2,
            LowerRight = 3
        }

        public enum Constraint
        {
            Flexible = 0,
            FixedColumnCount = 1,
            FixedRowCount = 2
        }

        [SerializeField]
        private Corner m_StartCorner = Corner.UpperLeft;
        [SerializeField]
        private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField]
        private Vector2 m_Spacing = Vector2.zero;
        [SerializeField]
        private Constraint m_Constraint = Constraint.Flexible;

        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            go.AddComponent<RectTransform>();
        }

        public Corner startCorner
        {
            get { return m_StartCorner; }
            set { m_StartCorner = value; }
        }

        public Vector2 cellSize
        {
            get { return m_CellSize; }
            set { m_CellSize = value; }
        }

        public Vector2 spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }

        public Constraint constraint
        {
            get { return m_Constraint; }
            set { m_Constraint = value; }
        }
    }
}
