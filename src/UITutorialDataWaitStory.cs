/*
 * Waits until story _storyID is in the finished list. Because && binds tighter than ||, it then
 * advances at once if no Conversation UI exists, or else only when both that UI and the dream
 * effect are inactive.
 */
using UnityEngine;

public class UITutorialDataWaitStory : UITutorialData
{
    public int _storyID;

    private void Update()
    {
        if (GameManager.Instance.game.Apartment._finishedStoryEventList.Contains(_storyID))
        {
            if (!UIManager.Instance.ExsitsUI(UIManager.UIType.Conversation) || 
                !UIManager.Instance.GetUI(UIManager.UIType.Conversation, UIManager.CanvasType.CanvasTop).gameObject.activeSelf && !UIManager.Instance._dreamEffect.gameObject.activeSelf)
            {
                NextTutorial();
            }
        }
    }
}
