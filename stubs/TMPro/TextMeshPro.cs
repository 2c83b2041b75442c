// Stand-in for TextMesh Pro's TMPro.TextMeshPro (the 3D text component): keeps its text, colour,
// font size and alignment as serialized fields; nothing is laid out or drawn.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        [SerializeField]
        private string m_text = "";

        [SerializeField]
        private Color m_fontColor = Color.white;

        [SerializeField]
        private float m_fontSize = 36f;

        [SerializeField]
        private TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public Color color
        {
            get { return m_fontColor; }
            set { m_fontColor = value; }
        }

        public float fontSize
        {
            get { return m_fontSize; }
            set { m_fontSize = value; }
        }

        public TextAlignmentOptions alignment
        {
            get { return m_textAlignment; }
            set { m_textAlignment = value; }
        }
    }
}
