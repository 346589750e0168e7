/*
 * Shows _hint while lodger 1 is in Room1 and the LivingRoom UI is active.
 */
using UnityEngine;

public class UITutorialDataLodger1Check : UITutorialData
{
    public GameObject _hint;
    private void Update()
    {
        // Looks up lodger 1 with no existence check.
        bool enter = GameManager.Instance.game.Apartment.LodgerGet(1)._areaCurrent == EnumArea.Room1;
        Utility.SetActive(_hint, enter && UIManager.Instance.ExsitsUI(UIManager.UIType.LivingRoom) && UIManager.Instance.GetUI(UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop).gameObject.activeSelf);

        // Advances once the rendered area is a living area whose room data is non-null and names
        // lodger 1 as its lodger, while that lodger is in Room1.
        if(GameRenderManager.Instance._apartment.CurrentArea is ApartmentAreaLiving)
        {
            var data = (GameRenderManager.Instance._apartment.CurrentArea as ApartmentAreaLiving).RoomData;
            if (data != null && data.Lodger == 1 && enter)
            {
                NextTutorial();
            }
        }
    }

    /// <summary>
    /// Hides the LivingRoom UI, shows room data 0 in the living area, switches the render to that
    /// area, then advances.
    /// </summary>
    public void ShowRoomDetail()
    {
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop);
        (GameRenderManager.Instance._apartment.GetArea(EnumArea.Living) as ApartmentAreaLiving).ShowRoom(GameManager.Instance.game.Apartment.GetRoomData(0), false);
        GameRenderManager.Instance.ShowArea(EnumArea.Living, false);
        NextTutorial();
    }
}
