/*
 * A Selectable on/off control whose state is shown only through the alpha of m_ChangeImage. Left
 * clicks and submit events flip the state through isOn, which fires onValueChanged, while IsOn
 * sets state and graphic without firing it. OnEnable and Start snap the graphic to the stored
 * state with no fade.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

[RequireComponent(typeof(RectTransform))]
public class UIToggle : Selectable, IPointerClickHandler, ISubmitHandler, ICanvasElement
{
    public enum ToggleTransition
    {
        None,
        Fade
    }

    [Serializable]
    public class ToggleEvent : UnityEvent<bool> { }

    public Graphic m_ChangeImage;

    /// <summary>
    /// Also loads values serialized under the field name m_IsActive.
    /// </summary>
    [SerializeField, FormerlySerializedAs("m_IsActive")]
    private bool m_IsOn;

    protected UIToggle() { }


    public bool isOn
    {
        get { return m_IsOn; }

        set
        {
            Set(value);
        }
    }

    /// <summary>
    /// This setter goes through the three-argument Set, which updates state and graphic but never
    /// invokes onValueChanged.
    /// </summary>
    public bool IsOn
    {
        get
        {
            return m_IsOn;
        }

        set
        {
            Set(value, value, value);
        }
    }

    public ToggleTransition toggleTransition = ToggleTransition.Fade;

    /// <summary>
    /// Uses the standard Toggle.ToggleEvent type, so listeners written for a built-in Toggle fit.
    /// </summary>
    public Toggle.ToggleEvent onValueChanged = new Toggle.ToggleEvent();

    public virtual void Rebuild(CanvasUpdate executing)
    {
        // Only the Prelayout pass re-sends the current value; other canvas passes do nothing.
        if (executing != CanvasUpdate.Prelayout)
            return;

        onValueChanged.Invoke(m_IsOn);
    }

    public virtual void LayoutComplete()
    { }

    public virtual void GraphicUpdateComplete()
    { }

    protected override void OnEnable()
    {
        base.OnEnable();
        PlayEffect(true);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    void Set(bool value)
    {
        Set(value, true);
    }

    void Set(bool value, bool sendCallback)
    {
        // Assigning the value already held returns at once, with no fade and no callback.
        if (m_IsOn == value)
            return;

        m_IsOn = value;

        // The fade is instant when the transition is None and lasts 0.1 seconds otherwise.
        PlayEffect(toggleTransition == ToggleTransition.None);
        if (!sendCallback)
            return;

        onValueChanged.Invoke(m_IsOn);
    }

    void Set(bool value, bool sendCallback, bool call)
    {
        if (m_IsOn == value)
            return;

        m_IsOn = value;

        PlayEffect(toggleTransition == ToggleTransition.None);
    }

    void InternalToggle()
    {
        // Inactive or non-interactable toggles ignore clicks and submits.
        if (!IsActive() || !IsInteractable() )
            return;

        isOn = !isOn;
    }

    /// <summary>
    /// React to clicks.
    /// </summary>
    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
            return;

        InternalToggle();
    }

    /// <summary>
    /// React to submit events.
    /// </summary>
    public virtual void OnSubmit(BaseEventData eventData)
    {
        InternalToggle();
    }


    protected override void OnDidApplyAnimationProperties()
    {
        // Check if isOn has been changed by the animation.
        if (m_ChangeImage != null)
        {
            // Treats any alpha not approximately zero on the graphic's renderer as on.
            bool oldValue = !Mathf.Approximately(m_ChangeImage.canvasRenderer.GetColor().a, 0);
            if (m_IsOn != oldValue)
            {
                m_IsOn = oldValue;
                Set(!oldValue);
            }
        }
        base.OnDidApplyAnimationProperties();
    }

    void PlayEffect(bool instant)
    {
        if (m_ChangeImage == null)
            return;

        // Outside play mode the alpha is written straight to the renderer instead of crossfading.
        if (!Application.isPlaying)
        {
            m_ChangeImage.canvasRenderer.SetAlpha(m_IsOn ? 1f : 0f);
            return;
        }

        // The final true makes the fade run on unscaled time.
        m_ChangeImage.CrossFadeAlpha(m_IsOn ? 1 : 0f, instant ? 0f : 0.1f, true);
    }

    protected override void Start()
    {
        PlayEffect(true);
    }

    Transform ICanvasElement.transform
    {
        get { return transform; }
    }
}
