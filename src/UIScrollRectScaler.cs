/*
 * ScrollRect whose mouse wheel zooms content instead of scrolling. Wheel y times scrollSensitivity
 * is added to a uniform scale clamped between 0.4 and 1.0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIScrollRectScaler : ScrollRect
{
    float normal = 0.5f;
    float max = 1.0f;
    private float min = 0.4f;

    public override void OnScroll(PointerEventData data)
    {
        if (!IsActive())
            return;
        Vector2 delta = data.scrollDelta;
        // Only x is checked because all axes move together. For example, scale 0.9 with delta 1
        // and sensitivity 1 gives 1.9, which is clamped to 1.0.
        content.localScale += Vector3.one * delta.y * scrollSensitivity;
        if (content.localScale.x > max)
            content.localScale = Vector3.one * max;
        if (content.localScale.x < min)
            content.localScale = Vector3.one * min;
    }
    public void ResetContent()
    {
        content.localScale = Vector3.one * normal;
    }
}
