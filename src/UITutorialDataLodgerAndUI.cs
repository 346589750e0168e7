/*
 * Advances when lodger _lodger is in any state other than CheckIn and the _ui panel is either
 * absent or inactive on the message canvas.
 */
using UnityEngine;

public class UITutorialDataLodgerAndUI : UITutorialData
{
    public int _lodger = 1;
    public UIManager.UIType _ui;
    private void Update()
    {
        if (GameManager.Instance.game.Apartment.LodgerGet(_lodger)._lodgerState != global::AgentLodgerData.LodgerState.CheckIn)
        {
            if (!UIManager.Instance.ExsitsUI(_ui) || !UIManager.Instance.GetUI(_ui, UIManager.CanvasType.CanvasMessage).gameObject.activeSelf)
            {
                NextTutorial();
            }
        }
    }
}
