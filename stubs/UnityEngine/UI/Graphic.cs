// Stand-in for Unity's Graphic, VertexHelper, CanvasUpdate and ICanvasElement (UnityEngine.UI): a UI
// element with a colour, whose mesh (a list of vertices) is rebuilt through OnPopulateMesh when it is
// marked dirty while active.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public enum CanvasUpdate
    {
        Prelayout = 0
    }

    public interface ICanvasElement
    {
        void Rebuild(CanvasUpdate executing);
        Transform transform { get; }
        void LayoutComplete();
        void GraphicUpdateComplete();
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();

        public int currentVertCount
        {
            get { return m_Vertices.Count; }
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = m_Vertices[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_Vertices[i] = vertex;
        }

        internal void Clear()
        {
            m_Vertices.Clear();
        }

        // A quad with its corners in Unity's order: top-left, top-right, bottom-right, bottom-left.
        internal void AddQuad(float xMin, float yMin, float xMax, float yMax)
        {
            AddVert(new Vector3(xMin, yMax, 0f));
            AddVert(new Vector3(xMax, yMax, 0f));
            AddVert(new Vector3(xMax, yMin, 0f));
            AddVert(new Vector3(xMin, yMin, 0f));
        }

        private void AddVert(Vector3 position)
        {
            UIVertex vertex = new UIVertex();
            vertex.position = position;
            m_Vertices.Add(vertex);
        }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;
        [SerializeField]
        private bool m_RaycastTarget = true;

        private CanvasRenderer m_CanvasRenderer;
        private Coroutine m_Fade;
        private readonly VertexHelper m_Mesh = new VertexHelper();

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                m_Color = value;
                SetAllDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null)
                    {
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                    }
                }
                return m_CanvasRenderer;
            }
        }

        internal RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        public virtual void SetAllDirty()
        {
            // Only the mesh is marked here, whereas Unity's SetAllDirty also marks layout and
            // material dirty.
            SetVerticesDirty();
        }

        // Rebuilds the mesh at once (Unity waits for the canvas update); an inactive graphic waits for OnEnable.
        public virtual void SetVerticesDirty()
        {
            if (!IsActive())
            {
                return;
            }
            m_Mesh.Clear();
            OnPopulateMesh(m_Mesh);
        }

        public virtual void SetNativeSize()
        {
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            // Only four positions are added, with no colour and no triangles, whereas Unity's
            // default mesh tints its quad with the graphic's colour and adds two triangles.
            vh.AddQuad(r.x, r.y, r.x + r.width, r.y + r.height);
        }

        // Fades the canvas renderer's alpha over duration seconds of frame time.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (m_Fade != null)
            {
                StopCoroutine(m_Fade);
                m_Fade = null;
            }
            if (duration <= 0f || !IsActive())
            {
                canvasRenderer.SetAlpha(alpha);
                return;
            }
            // ignoreTimeScale is never read, so the fade always runs on Time.deltaTime, whereas
            // Unity uses unscaled time when it is true.
            m_Fade = StartCoroutine(Fade(canvasRenderer.GetColor().a, alpha, duration));
        }

        private IEnumerator Fade(float from, float to, float duration)
        {
            for (float t = 0f; t < duration; t += Time.deltaTime)
            {
                canvasRenderer.SetAlpha(Mathf.Lerp(from, to, t / duration));
                yield return null;
            }
            canvasRenderer.SetAlpha(to);
            m_Fade = null;
        }
    }
}
