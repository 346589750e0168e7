/*
 * Advances once the game's _worldMap check is true and the WorldConversation UI is absent or
 * inactive on the top canvas.
 */
using UnityEngine;

public class UITutorialDataWorldCheck : UITutorialData
{
    private void Update()
    {
        if (GameManager.Instance.game._worldMap)
        {
            if (!UIManager.Instance.ExsitsUI(UIManager.UIType.WorldConversation) ||
                !UIManager.Instance.GetUI(UIManager.UIType.WorldConversation, UIManager.CanvasType.CanvasTop).gameObject.activeSelf)
            {
                NextTutorial();
            }
        }
    }
}
