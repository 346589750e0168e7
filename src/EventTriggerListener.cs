using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Pointer enter and exit of a UI object as delegates; Get adds the listener once per object.
/// </summary>
public class EventTriggerListener : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public delegate void VoidDelegate(GameObject go);
    public VoidDelegate onEnter;
    public VoidDelegate onExit;

    public static EventTriggerListener Get(GameObject go)
    {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (null == listener)
            listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (onEnter != null)
            onEnter(gameObject);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (onExit != null)
            onExit(gameObject);
    }
}
