/*
 * Extends Unity's ScrollRect to fire an inspector-assignable event each time a drag on it ends.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ScrollRectCustom : ScrollRect, IEndDragHandler
{
    public UnityEvent _onDragEnd;

    public override void OnEndDrag(PointerEventData eventData)
    {
        // Base handling runs first, so listeners see the scroll rect already out of its dragging
        // state.
        base.OnEndDrag(eventData);

        if (_onDragEnd != null)
        {
            _onDragEnd.Invoke();
        }
    }
}
