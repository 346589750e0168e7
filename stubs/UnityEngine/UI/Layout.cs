// Stand-in for Unity's CanvasScaler, GridLayoutGroup and VerticalLayoutGroup (UnityEngine.UI): their
// settings as plain state; a GridLayoutGroup lays its active children out in one row of cells each
// frame, the others scale and arrange nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        [SerializeField]
        private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField]
        private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField]
        private float m_ScaleFactor = 1f;
        [SerializeField]
        private float m_FallbackScreenDPI = 96f;
        [SerializeField]
        private float m_DefaultSpriteDPI = 96f;

        public ScaleMode uiScaleMode
        {
            get { return m_UiScaleMode; }
            set { m_UiScaleMode = value; }
        }

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; }
        }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set { m_ScaleFactor = System.Math.Max(0.01f, value); }
        }

        public float fallbackScreenDPI
        {
            get { return m_FallbackScreenDPI; }
            set { m_FallbackScreenDPI = value; }
        }

        public float defaultSpriteDPI
        {
            get { return m_DefaultSpriteDPI; }
            set { m_DefaultSpriteDPI = System.Math.Max(1f, value); }
        }
    }

    public class GridLayoutGroup : UIBehaviour
    {
        [SerializeField]
        private Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField]
        private Vector2 m_Spacing = Vector2.zero;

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

        private void LateUpdate()
        {
            int cell = 0;
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                if (child.gameObject.activeSelf)
                {
                    // Children keep their own size and y stays 0, whereas Unity's grid also sizes
                    // each child to cellSize, wraps into rows and honours padding and alignment.
                    child.localPosition = new Vector3(cell++ * (m_CellSize.x + m_Spacing.x), 0f, 0f);
                }
            }
        }
    }

    public class VerticalLayoutGroup : UIBehaviour
    {
    }
}
