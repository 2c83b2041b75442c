// Stand-in for Unity's UnityEngine.TextMesh: keeps its text settings; nothing is laid out or drawn.
namespace UnityEngine
{
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";

        public Color color { get; set; } = Color.white;

        public Font font { get; set; }

        public int fontSize { get; set; }

        public TextAnchor anchor { get; set; }

        /// <summary>A TextMesh needs a MeshRenderer, as its [RequireComponent] makes Unity add one.</summary>
        internal override void Attach(GameObject go)
        {
            base.Attach(go);
            if (go.GetComponent<MeshRenderer>() == null)
            {
                go.AddComponent<MeshRenderer>();
            }
        }
    }
}
