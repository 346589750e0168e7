/*
 * Works like UIScalePanel without the arrow or content measuring. OnSelected toggles between
 * _heightStart and _heightEnd, and Update moves toward the chosen height by at most 50 units per
 * frame.
 */
using UnityEngine;

public class UIScalePanel2 : MonoBehaviour
{
    public RectTransform _target;
    public int _heightStart;
    public int _heightEnd;

    private int _currentHeight;
    private bool _show;
    
    private void Awake()
    {
        if(_show)
        {
            _currentHeight = _heightEnd;
        }
        else
        {
            _currentHeight = _heightStart;
        }
    }

    void OnEnable()
    {
        Vector2 curSize = _target.sizeDelta;
        _target.sizeDelta = new Vector2(curSize.x, _currentHeight);
    }

    public void OnSelected()
    {
        _show = !_show;

        if (_show)
        {
            _currentHeight = _heightEnd;
        }
        else
        {
            _currentHeight = _heightStart;
        }
    }

    public void ReSetPanel()
    {
        // Setting true before the toggle leaves the panel closed at _heightStart, snapped without
        // easing.
        _show = true;
        OnSelected();
        Vector2 curSize = _target.sizeDelta;
        _target.sizeDelta = new Vector2(curSize.x, _currentHeight);
    }

    private void Update()
    {
        Vector2 curSize = _target.sizeDelta;
        Vector2 curSizeMove = Vector2.MoveTowards(curSize, new Vector2(curSize.x, _currentHeight),50);
        _target.sizeDelta = curSizeMove;
    }
}
