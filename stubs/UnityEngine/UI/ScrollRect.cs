// Stand-in for Unity's ScrollRect (UnityEngine.UI): dragging moves the content inside the viewport.
// The content is taken to be anchored at the viewport's top-left corner: anchoredPosition (0, 0) shows
// its top-left part (normalized position (0, 1)); the content stays inside the viewport (an elastic
// overshoot snaps back when the drag ends) and there is no inertia.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType
        {
            Unrestricted,
            Elastic,
            Clamped
        }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        [SerializeField]
        private RectTransform m_Content;
        [SerializeField]
        private bool m_Horizontal = true;
        [SerializeField]
        private bool m_Vertical = true;
        [SerializeField]
        private MovementType m_MovementType = MovementType.Elastic;
        [SerializeField]
        private float m_Elasticity = 0.1f;
        [SerializeField]
        private float m_ScrollSensitivity = 1f;
        [SerializeField]
        private RectTransform m_Viewport;
        [SerializeField]
        private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        private Vector2 m_PointerStart;
        private Vector2 m_ContentStart;
        private bool m_Dragging;

        public RectTransform content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool horizontal
        {
            get { return m_Horizontal; }
            set { m_Horizontal = value; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
            set { m_Vertical = value; }
        }

        public MovementType movementType
        {
            get { return m_MovementType; }
            set { m_MovementType = value; }
        }

        public float elasticity
        {
            get { return m_Elasticity; }
            set { m_Elasticity = value; }
        }

        public float scrollSensitivity
        {
            get { return m_ScrollSensitivity; }
            set { m_ScrollSensitivity = value; }
        }

        public RectTransform viewport
        {
            get { return m_Viewport; }
            set { m_Viewport = value; }
        }

        public ScrollRectEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public Vector2 velocity { get; set; }

        protected RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
        }

        // How far the content reaches beyond the viewport on each axis (0 when it fits).
        private Vector2 Hidden
        {
            get
            {
                Vector2 size = m_Content.rect.size;
                Vector3 scale = m_Content.localScale;
                Vector2 view = viewRect.rect.size;
                return new Vector2(Math.Max(0f, size.x * scale.x - view.x), Math.Max(0f, size.y * scale.y - view.y));
            }
        }

        public float horizontalNormalizedPosition
        {
            get
            {
                float hidden = m_Content == null ? 0f : Hidden.x;
                return hidden > 0f ? -m_Content.anchoredPosition.x / hidden : 0f;
            }
            set
            {
                if (m_Content != null)
                {
                    Vector2 p = m_Content.anchoredPosition;
                    SetContentPosition(new Vector2(-Mathf.Clamp(value, 0f, 1f) * Hidden.x, p.y), true);
                }
            }
        }

        public float verticalNormalizedPosition
        {
            get
            {
                float hidden = m_Content == null ? 0f : Hidden.y;
                return hidden > 0f ? 1f - m_Content.anchoredPosition.y / hidden : 1f;
            }
            set
            {
                if (m_Content != null)
                {
                    Vector2 p = m_Content.anchoredPosition;
                    SetContentPosition(new Vector2(p.x, (1f - Mathf.Clamp(value, 0f, 1f)) * Hidden.y), true);
                }
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
            {
                return;
            }
            m_PointerStart = LocalPoint(eventData);
            m_ContentStart = m_Content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }
            Vector2 before = m_Content.anchoredPosition;
            Vector2 target = m_ContentStart + OnAxes(LocalPoint(eventData) - m_PointerStart);
            // Elastic drags move unclamped and unresisted, and elasticity is never read, whereas
            // Unity damps an Elastic overshoot with a rubber-band factor.
            SetContentPosition(target, m_MovementType == MovementType.Clamped);
            velocity = Time.deltaTime > 0f ? (m_Content.anchoredPosition - before) / Time.deltaTime : Vector2.zero;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (!m_Dragging)
            {
                return;
            }
            m_Dragging = false;
            velocity = Vector2.zero;
            // The snap back happens at once, whereas Unity eases an Elastic overshoot back over
            // time in LateUpdate.
            if (m_MovementType != MovementType.Unrestricted)
            {
                SetContentPosition(m_Content.anchoredPosition, true);
            }
        }

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || m_Content == null)
            {
                return;
            }
            Vector2 delta = data.scrollDelta;
            // Scroll events count down as positive, the UI counts up as positive.
            delta.y *= -1f;
            // Elastic scrolling is clamped at once, and a vertical-only view ignores horizontal
            // wheel movement, whereas Unity then uses the larger axis for vertical scrolling.
            SetContentPosition(m_Content.anchoredPosition + OnAxes(delta * m_ScrollSensitivity), m_MovementType != MovementType.Unrestricted);
        }

        private Vector2 LocalPoint(PointerEventData eventData)
        {
            Vector2 local;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out local);
            return local;
        }

        private Vector2 OnAxes(Vector2 delta)
        {
            return new Vector2(m_Horizontal ? delta.x : 0f, m_Vertical ? delta.y : 0f);
        }

        private void SetContentPosition(Vector2 position, bool clamp)
        {
            Vector2 old = m_Content.anchoredPosition;
            if (clamp)
            {
                Vector2 hidden = Hidden;
                position.x = Mathf.Clamp(position.x, -hidden.x, 0f);
                position.y = Mathf.Clamp(position.y, 0f, hidden.y);
            }
            if (position == old)
            {
                return;
            }
            m_Content.anchoredPosition = position;
            // Listeners hear each change as it happens, whereas Unity reports changes from
            // LateUpdate, at most once a frame.
            m_OnValueChanged.Invoke(new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition));
        }
    }
}
