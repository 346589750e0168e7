// Stand-in for Unity's Text (UnityEngine.UI): a graphic holding a string. There is no font: each
// character is a quad, half the font size wide (a full size for CJK and other wide characters),
// laid out line by line from the rect's top-left corner.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField]
        private string m_Text = "";
        [SerializeField]
        private int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? "";
                if (m_Text == value)
                {
                    return;
                }
                m_Text = value;
                SetAllDirty();
            }
        }

        // The width of the longest line.
        public virtual float preferredWidth
        {
            get
            {
                float max = 0f;
                foreach (string line in (m_Text ?? "").Split('\n'))
                {
                    float width = 0f;
                    foreach (char c in line)
                    {
                        width += CharWidth(c);
                    }
                    max = System.Math.Max(max, width);
                }
                return max;
            }
        }

        private float CharWidth(char c)
        {
            return c >= '\u2E80' ? m_FontSize : m_FontSize * 0.5f;
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            Rect r = rectTransform.rect;
            string[] lines = (m_Text ?? "").Split('\n');
            for (int l = 0; l < lines.Length; l++)
            {
                float x = r.x;
                float top = r.y + r.height - l * m_FontSize;
                foreach (char c in lines[l])
                {
                    float w = CharWidth(c);
                    if (!char.IsWhiteSpace(c))
                    {
                        toFill.AddQuad(x, top - m_FontSize, x + w, top);
                    }
                    x += w;
                }
            }
        }
    }
}
