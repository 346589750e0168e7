/*
 * Advances the tutorial each frame in which the rendered apartment's current area equals _area.
 */
using UnityEngine;

public class UITutorialDataArea : UITutorialData
{
    public EnumArea _area;
    private void Update()
    {
        if(GameRenderManager.Instance._apartment.CurrentAreaType == _area)
        {
            // In the Hall, waits while the LivingRoom UI exists and is active; ExsitsUI is checked
            // first, so GetUI is not reached when it is absent.
            if(_area == EnumArea.Hall && UIManager.Instance.ExsitsUI(UIManager.UIType.LivingRoom) && UIManager.Instance.GetUI(UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop).gameObject.activeSelf)
            {
                return;
            }
            NextTutorial();
        }
    }
}
