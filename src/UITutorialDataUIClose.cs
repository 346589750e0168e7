/*
 * Advances when the _ui panel is absent or its object on the _canvas canvas is inactive.
 */
using UnityEngine;

public class UITutorialDataUIClose : UITutorialData
{
    public UIManager.UIType _ui;
    public UIManager.CanvasType _canvas;
    private void Update()
    {
        if (!UIManager.Instance.ExsitsUI(_ui) || !UIManager.Instance.GetUI(_ui, _canvas).gameObject.activeSelf)
        {
            NextTutorial();
        }
    }
}
