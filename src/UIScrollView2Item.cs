/*
 * Tints a background Image between two colours to show selection and raises callbacks on each
 * call; UIScrollView2 calls Selected on its slots.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class UIScrollView2Item : MonoBehaviour
{
    public Image _bg;
    protected bool _selected;
    public Color _normalColor;
    public Color _selectedColor;

    /// <summary>
    /// OnSelected and SelectEvent fire only when selecting, and UnSelectEvent only when clearing.
    /// </summary>
    public virtual void Selected(bool value)
    {
        _selected = value;
        if (_selected)
        {
            _bg.color = _selectedColor;
            if (OnSelected != null)
                OnSelected();
            if (SelectEvent != null)
                SelectEvent.Invoke();
        }
        else
        {
            _bg.color = _normalColor;
            if (UnSelectEvent != null)
                UnSelectEvent.Invoke();
        }
    }

    public UnityAction OnSelected;
    public UnityEvent SelectEvent;
    public UnityEvent UnSelectEvent;
}
