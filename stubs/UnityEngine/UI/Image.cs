// Stand-in for Unity's Image (UnityEngine.UI): a graphic showing a sprite, with the fill settings kept
// as plain state.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public enum Type
        {
            Simple,
            Filled = 3
        }

        public enum FillMethod
        {
            Horizontal,
            Vertical,
            Radial360 = 4
        }

        [SerializeField]
        private Sprite m_Sprite;
        [SerializeField]
        private Type m_Type = Type.Simple;
        [SerializeField]
        private bool m_PreserveAspect;
        [SerializeField]
        private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField]
        private float m_FillAmount = 1f;
        [SerializeField]
        private bool m_FillClockwise = true;
        [SerializeField]
        private int m_FillOrigin;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Type type
        {
            get { return m_Type; }
            set { m_Type = value; }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; }
        }

        public FillMethod fillMethod
        {
            get { return m_FillMethod; }
            set { m_FillMethod = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp(value, 0f, 1f); }
        }

        public bool fillClockwise
        {
            get { return m_FillClockwise; }
            set { m_FillClockwise = value; }
        }

        public int fillOrigin
        {
            get { return m_FillOrigin; }
            set { m_FillOrigin = value; }
        }

        // The rect takes the sprite's pixel size.
        public override void SetNativeSize()
        {
            if (m_Sprite == null)
            {
                return;
            }
            Rect r = m_Sprite.rect;
            // Unity divides the sprite size by the pixels-per-unit ratio and sets anchorMax to
            // anchorMin, whereas this stub copies the pixel size and leaves the anchors as they
            // are.
            rectTransform.sizeDelta = new Vector2(r.width, r.height);
            SetAllDirty();
        }
    }
}
