/*
 * Scrollbar that keeps the base behaviour and also calls one registered callback each on pointer
 * down, drag start, drag and pointer up. Each Register method replaces the previous callback.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIScrollBar : Scrollbar
{
    private Action _onPointerDown;
    private Action _onBeginDrag;
    private Action _onDrag;
    private Action _onEndDrag;

    public void RegisterPointerDownEvent(Action callback)
    {
        _onPointerDown = callback;
    }

    public void RegisterBeginDragEvent(Action callback)
    {
        _onBeginDrag = callback;
    }

    public void RegisterDragEvent(Action callback)
    {
        _onDrag = callback;
    }

    public void RegisterEndDragEvent(Action callback)
    {
        _onEndDrag = callback;
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        Vector2 _pos;
        // The begin-drag callback fires only when the press lands on the handle and the point
        // converts into the handle's space, so a drag started on the track does not trigger it.
        if (null != _onBeginDrag && RectTransformUtility.RectangleContainsScreenPoint(handleRect, eventData.position,
                eventData.enterEventCamera) &&
            RectTransformUtility.ScreenPointToLocalPointInRectangle(handleRect, eventData.position,
                eventData.pressEventCamera, out _pos))
        {
            _onBeginDrag();
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (null != _onDrag)
        {
            _onDrag();
        }
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        // Pointer up stands in for drag end, so this callback also fires after a click with no
        // drag.
        if (null != _onEndDrag)
        {
            _onEndDrag();
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if(null != _onPointerDown)
        {
            _onPointerDown();
        }
    }
}
