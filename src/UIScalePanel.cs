/*
 * Collapsible panel that eases _target's height toward _heightShow or _heightStart and turns
 * _arrow to 270 or 0 degrees to match _show. OnSelected toggles the state, while OnEnable and
 * ReSetPanel snap the height at once. Update resets _heightShow when the summed heights of
 * _targetContents change.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIScalePanel : MonoBehaviour
{
    public RectTransform _arrow;
    public RectTransform _target;
    public List<RectTransform> _targetContents;
    public int _heightStart;
    public int _heightShow;
    public bool _show;

    [HideInInspector]
    public int _currentHeight;

    private void Awake()
    {
        if (_show)
        {
            _currentHeight = _heightShow;
            _arrow.localEulerAngles = new Vector3(0, 0, 270);
        }
        else
        {
            _currentHeight = _heightStart;
            _arrow.localEulerAngles = new Vector3(0, 0, 0);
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
            _currentHeight = _heightShow;
            _arrow.localEulerAngles = new Vector3(0, 0, 270);
        }
        else
        {
            _currentHeight = _heightStart;
            _arrow.localEulerAngles = new Vector3(0, 0, 0);
        }
    }
    
    /// <summary>
    /// _show is set to the inverse of the wanted state and then toggled. So ReSetPanel() ends open
    /// and ReSetPanel(true) ends closed, with the height snapped.
    /// </summary>
    public void ReSetPanel(bool hide = false)
    {
        _show = hide;
        OnSelected();
        Vector2 curSize = _target.sizeDelta;
        _target.sizeDelta = new Vector2(curSize.x, _currentHeight);
    }

    private void Update()
    {
        // 预处理 判断是否内部大小发生改变
        if(null!= _targetContents && _targetContents.Count>0)
        {
            float tempHeight = 0;
            for (int i = 0; i < _targetContents.Count;++i)
            {
                tempHeight += _targetContents[i].sizeDelta.y;
            }
            if ((int)tempHeight != _heightShow)
            {
                _heightShow = (int)tempHeight;
                // Passing !_show keeps the current open or closed state while snapping to the new
                // height.
                ReSetPanel(!_show);
            }
        }

        Vector2 curSize = _target.sizeDelta;
        // MoveTowards changes the height by at most 50 units per frame, not scaled by frame time.
        Vector2 curSizeMove = Vector2.MoveTowards(curSize, new Vector2(curSize.x, _currentHeight),50);
        _target.sizeDelta = curSizeMove;        
    }
}
