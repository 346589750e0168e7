/*
 * Holds the copy shown while dragging: Reload clones a source rect under this object and records
 * its element type and index, UpdatePosition moves the copy, and Release destroys it and clears
 * the reference.
 */
using UnityEngine;
using UnityEngine.UI;

public class SGHotdogDragItem : MonoBehaviour
{
    public RectTransform _rect;
    public SGHotdogManager.ElementType _type;
    public int _index;

    public void Reload(RectTransform source, SGHotdogManager.ElementType type, int index)
    {
        _rect = GameObject.Instantiate(source);
        Utility.SetParent(_rect, transform);

        _type = type;
        _index = index;
    }

    public void Release()
    {
        if (null != _rect)
        {
            GameObject.Destroy(_rect.gameObject);
            _rect = null;
        }
    }

    public void UpdatePosition(Vector2 pos)
    {
        if (null != _rect)
            _rect.anchoredPosition = pos;
    }
}
