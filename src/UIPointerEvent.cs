/*
 * Forwards pointer enter and exit on this UI object to two UnityEvents. An event that is null is
 * skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UIPointerEvent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public UnityEvent _onPionterEnter;
    public UnityEvent _onPionterExit;

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(null != _onPionterEnter)
        {
            _onPionterEnter.Invoke();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (null != _onPionterExit)
        {
            _onPionterExit.Invoke();
        }
    }
}
