/*
 * Scales _target toward _maxScale while the pointer is over this object and back toward
 * _defalutScale after it leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIHoverEffect : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public RectTransform _target;
    public float _speed = 0.02f;

    public float _defalutScale = 1f;
    public float _maxScale = 1.2f;

    private float _currentScale;
    private float _targetScale;

    private void Awake()
    {
        _currentScale = _targetScale = _defalutScale;
    }

    private void Update()
    {
        // The fixed Lerp factor covers a share of the remaining gap each frame, so the speed
        // depends on frame rate. For example, going from 1 toward 1.2 the first frame gives 1.004.
        _currentScale = Mathf.Lerp(_currentScale, _targetScale, _speed);
        _target.localScale = Vector3.one * _currentScale;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        _targetScale = _maxScale;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _targetScale = _defalutScale;
    }
}
