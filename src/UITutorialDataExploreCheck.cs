/*
 * Runs in LateUpdate. While in the Station area with the station result shown, it advances when
 * the card panel is active (index 1) or the reward panel is active (index 2).
 */
using UnityEngine;

public class UITutorialDataExploreCheck : UITutorialData
{
    public int index;
    private void LateUpdate()
    {
        if (GameRenderManager.Instance._apartment.CurrentAreaType == EnumArea.Station && (UIManager.Instance.GetUI(UIManager.UIType.Station, UIManager.CanvasType.CanvasTop) as UIStation)._result.gameObject.activeSelf)
        {
            // Any index other than 1 or 2 never advances.
            if (index == 1 && (UIManager.Instance.GetUI(UIManager.UIType.Station, UIManager.CanvasType.CanvasTop) as UIStation)._result._cardPanel.activeSelf)
            {
                NextTutorial();
            }
            else if (index == 2 && (UIManager.Instance.GetUI(UIManager.UIType.Station, UIManager.CanvasType.CanvasTop) as UIStation)._result._rewardPanel.activeSelf)
            {
                NextTutorial();
            }
        }
    }
}
