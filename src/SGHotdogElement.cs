/*
 * A draggable ingredient in the hotdog UI that passes its begin, move and end drag events to the
 * manager, sending its own rect, type and index when a drag starts.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SGHotdogElement : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public SGHotdogManager _manager;

    public SGHotdogManager.ElementType _type;
    public int _index;

    public bool _releaseOnDisable;

    protected RectTransform _rect;

    void Awake()
    {
        _rect = GetComponent<RectTransform>();
    }

    private void OnDisable()
    {
        // When the flag is set, disabling the element also asks the manager to release the drag
        // copy.
        if (_releaseOnDisable)
        {
            _manager.ReleaseDragItem();
        }
    }

    #region EventSystem
    public void OnBeginDrag(PointerEventData eventData)
    {
        _manager.ReloadDragItem(_rect, _type, _index);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Converts screen pixels to a centre-origin space 1080 units wide, scaling y by the width
        // as well, e.g. on a 1920x1080 screen the point (1440, 540) maps to (270, 0).
        Vector2 position = new Vector2((eventData.position.x - 0.5f * Screen.width) * 1080.0f / Screen.width, (eventData.position.y - 0.5f * Screen.height) * 1080.0f / Screen.width);
        _manager.UpdateDragItem(position);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _manager.ReleaseDragItem();
    }
    #endregion
}
