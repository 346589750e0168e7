/*
 * ScrollRect that forwards drag, begin-drag and end-drag events to public callbacks after the base
 * handling. It also reports onValueChanged through MoveCallbacker.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIScrollRect : ScrollRect
{
    public DragCallback _dragCallbacker;
    public DragCallback _dragBeginCallbacker;
    public DragCallback _dragEndCallbacker;

    private MoveCallback _moveCallbacker;
    public MoveCallback MoveCallbacker
    {
        get{ return _moveCallbacker; }
        set
        {
            // Assigning clears every onValueChanged listener, then subscribes OnMove only when the
            // callback is not null. ScrollRect passes its normalized position to that listener.
            onValueChanged.RemoveAllListeners();
            _moveCallbacker = value;
            if (_moveCallbacker != null)
            {
                onValueChanged.AddListener(OnMove);
            }
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if(_dragCallbacker != null)
        {
            _dragCallbacker(eventData);
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        if (_dragBeginCallbacker != null)
        {
            _dragBeginCallbacker(eventData);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        if (_dragEndCallbacker != null)
        {
            _dragEndCallbacker(eventData);
        }
    }

    private void OnMove(Vector2 _speed)
    {
        if (MoveCallbacker != null)
        {
            MoveCallbacker(_speed);
        }
    }

    /// <summary>
    /// Exposes ScrollRect's protected viewRect.
    /// </summary>
    public RectTransform ViewRect()
    {
        return viewRect;
    }

    public delegate void DragCallback(PointerEventData eventData);
    public delegate void MoveCallback(Vector2 speed);
}
