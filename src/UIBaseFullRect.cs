/*
 * After moving to its canvas, the panel sets sizeDelta to zero so its rect matches its anchors
 * exactly.
 */
using UnityEngine;

public class UIBaseFullRect : UIBase
{
    public override void SetCanvas(UIManager.CanvasType canvas)
    {
        base.SetCanvas(canvas);
        GetComponent<RectTransform>().sizeDelta = Vector2.zero;
    }
}
