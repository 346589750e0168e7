/*
 * Acts as a virtual joystick for the snake game. Dragging places the knob at the pointer relative
 * to its container, and Update clamps the knob to a 140-unit radius. Direction changes are
 * forwarded to the snake, and ending the drag recentres the knob.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SGSwitchRocker : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public SGSwitchSnake _snake;
    public RectTransform _rect;
    public RectTransform _container;
    private int _lastDir = 0;

    private void Awake()
    {
    }

    void Update()
    {
        float dis = Vector2.Distance(Vector2.zero, _rect.anchoredPosition);
        // Knob positions beyond 140 are scaled back onto the circle, e.g. (210, 0) becomes (140,
        // 0).
        if (dis > 140)
        {
            Vector2 pos = _rect.anchoredPosition;
            pos.x *= 140 / dis;
            pos.y *= 140 / dis;
            _rect.anchoredPosition = pos;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Both axes are scaled by screen width to a 1080-wide space, e.g. on a 2160-wide screen
        // the pointer (1080, 540) becomes (540, 270) before the container offset is subtracted.
        _rect.anchoredPosition = new Vector2(
            eventData.position.x * 1080 / Screen.width,
            eventData.position.y * 1080 / Screen.width)
            - _container.anchoredPosition;
        // The dominant axis picks the direction: 4 right, 3 left, 1 up, 2 down. It is sent only
        // when it changes during a drag.
        if (Mathf.Abs(_rect.anchoredPosition.x) > Mathf.Abs(_rect.anchoredPosition.y))
        {
            if (_rect.anchoredPosition.x > 0)
            {
                SendDir(4);
            }
            else
            {
                SendDir(3);
            }
        }
        else
        {
            if (_rect.anchoredPosition.y > 0)
            {
                SendDir(1);
            }
            else
            {
                SendDir(2);
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        _rect.anchoredPosition = Vector2.zero;
        // Clearing _lastDir makes the next drag send its first direction even if it matches the
        // previous one.
        _lastDir = 0;
    }

    private void SendDir(int dir)
    {
        if (dir == _lastDir) return;
        _lastDir = dir;
        _snake.OnClick_BtnFangXiang(dir);
    }
}
