/*
 * A panel with only a close handler, which hides the area-unlock UI on the top canvas.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIAreaUnlock : UIBaseFullRect
{
    public void OnCloseClick()
    {
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.AreaUnlock, UIManager.CanvasType.CanvasTop);
    }
}
