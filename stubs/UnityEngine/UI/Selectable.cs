// Stand-in for Unity's Selectable, Button, Toggle, InputField, Scrollbar and Dropdown (UnityEngine.UI):
// controls that take pointer events while interactable; their state is plain fields and their
// UnityEvents call the listeners.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            return m_Interactable;
        }

        // Keyboard focus; the host types through EventSystem.Type, so focus changes nothing here.
        public virtual void Select()
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string m_Text = "";
        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }
    }

    public class Scrollbar : Selectable, IBeginDragHandler, IDragHandler
    {
        [SerializeField]
        private RectTransform m_HandleRect;

        public RectTransform handleRect
        {
            get { return m_HandleRect; }
            set { m_HandleRect = value; }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }
    }

    // Opening shows a copy of the template named "Dropdown List" under the dropdown; Hide removes it.
    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [SerializeField]
        private RectTransform m_Template;

        private GameObject m_List;

        public RectTransform template
        {
            get { return m_Template; }
            set { m_Template = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Show();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Show();
        }

        private void Show()
        {
            if (!IsActive() || !IsInteractable() || m_Template == null || m_List != null)
            {
                return;
            }
            m_List = Instantiate(m_Template.gameObject);
            m_List.name = "Dropdown List";
            m_List.transform.SetParent(transform);
            m_List.SetActive(true);
        }

        // Like Unity the list is destroyed at the end of the frame, so a second click in the same frame does not reopen it.
        public void Hide()
        {
            if (m_List == null)
            {
                return;
            }
            m_List.SetActive(false);
            Destroy(m_List);
        }
    }
}
