/*
 * Each frame sets this object's sizeDelta to the target's sizeDelta plus _deltaSize.
 */
using UnityEngine;

public class UIKeepSizeWithTarget : MonoBehaviour
{
    public RectTransform _target;
    public Vector2 _deltaSize ;

    private RectTransform _self;

    private void Awake()
    {
        _self = GetComponent<RectTransform>();
    }

    private void Update()
    {
        _self.sizeDelta = _target.sizeDelta + _deltaSize;
    }
}
