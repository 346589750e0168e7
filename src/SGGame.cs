/*
 * Base for mini-game panels that, on Awake, puts itself under the message canvas and zeroes its
 * size delta.
 */
using UnityEngine;

public class SGGame : MonoBehaviour
{
    protected virtual void Awake()
    {
        var rect = GetComponent<RectTransform>();
        Utility.SetParent(rect, SingletonMonoBehaviour<UIManager>.Instance.GetCanvas(UIManager.CanvasType.CanvasMessage));
        rect.sizeDelta = Vector2.zero;
    }
}
