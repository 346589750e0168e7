/*
 * Holds the settings for one tutorial step (dialog text, end-with-dialog flag, a custom
 * UnityEvent, size and background flags) and a set of public actions that put the game into the
 * state a step needs. NextTutorial adds one to the shared step counter in GameManager's game state
 * and shows the Tutorial UI again. The subclasses here call it from their per-frame checks once
 * their condition holds. OnDialogFinish sets _dialogDone, which a subclass can read to wait for
 * the dialog first. The actions reach the GameManager, UIManager and GameRenderManager singletons
 * and cast the UI they fetch to concrete panel types.
 */
using UnityEngine;
using DG.Tweening;

public class UITutorialData : MonoBehaviour
{
    public string _dialog;
    public bool _donotEndWithDialog;
    public UnityEngine.Events.UnityEvent _customCallback;

    /// <summary>
    /// Starts false and becomes true only through OnDialogFinish, which subclasses may override;
    /// UITutorialDataClerk waits on it before advancing.
    /// </summary>
    protected bool _dialogDone = false;
    virtual public void OnDialogFinish()
    {
        _dialogDone = true;
    }

    public bool _resetSize = true;
    public bool _useNormalBg = true;

    public void NextTutorial()
    {
        // FinishAllTutorial stores int.MaxValue to mark the whole tutorial as done, so the
        // increment is skipped there rather than wrapping to int.MinValue.
        if (GameManager.Instance.game._tutorialStep < int.MaxValue)
        {
            GameManager.Instance.game._tutorialStep++;
        }
        // Runs even when the counter was not incremented, so the Tutorial UI is shown again on the
        // message canvas either way.
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Tutorial, UIManager.CanvasType.CanvasMessage);
    }
    public void ShowSand()
    {
        (GameRenderManager.Instance._apartment._areas[EnumArea.Hall] as ApartmentAreaHall)._sandGO.SetActive(true);
    }
    public void ShowApartmentMenu()
    {
        (UIManager.Instance.GetUI(UIManager.UIType.Apartment, UIManager.CanvasType.CanvasNormal) as UIApartment).OnMenuOpenClick();
    }
    public void ShowClerkManage()
    {
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.ClerkManage, UIManager.CanvasType.CanvasTop);
    }
    public void ShowLivingRoom()
    {
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasMessage);
    }
    /// <summary>
    /// Like ShowLivingRoom, but first calls BuildRoom with fixed arguments before showing the
    /// LivingRoom UI.
    /// </summary>
    public void UnlockLivingRoom()
    {
        GameManager.Instance.game.Apartment.BuildRoom(1, 1, true);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasMessage);
    }
    public void ShowRoomSatisfication()
    {
        (UIManager.Instance.GetUI(UIManager.UIType.LivingRoomBack, UIManager.CanvasType.CanvasTop) as UILivingRoomBack).ShowSatisfication();
    }
    public void ShowCollection()
    {
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Collection, UIManager.CanvasType.CanvasTop);
    }
    public void ShowWorld()
    {
        GameRenderManager.Instance._apartment.CurrentArea.ExitToWorld();
    }
    public void CallCatBoat()
    {
        (UIManager.Instance.GetUI(UIManager.UIType.World, UIManager.CanvasType.CanvasTop) as UIWorld).OnBoatButtonClick();
    }
    public void ShowBag()
    {
        // The bag is shown first, then that same UI is fetched from the top canvas so its button 0
        // can be pressed.
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Bag, UIManager.CanvasType.CanvasTop);
        (UIManager.Instance.GetUI(UIManager.UIType.Bag, UIManager.CanvasType.CanvasTop) as UIBag).OnButtonClick(0);
    }
    /// <summary>
    /// Index selects an entry in the bag's fragment list, so an index outside the list throws. The
    /// compose panel's info component is chosen by the fragment's type. A type other than Clerk,
    /// Gift, Equip or Dress shows no info, but OnComposeClick still runs.
    /// </summary>
    public void ComposeFrag(int index)
    {
        GameObject go = (UIManager.Instance.GetUI(UIManager.UIType.Bag, UIManager.CanvasType.CanvasTop) as UIBag)._composePanel;
        BagItemData data = GameManager.Instance.game._bag._fragments[index];
        // The panel is renamed to the index as text, for example "3", before OnComposeClick runs.
        go.name = index.ToString();
        if (data._type == BagItemData.Type.Clerk)
        {
            go.GetComponent<UIAgentInfo>().Show(true, data._id, true);
        }
        else if (data._type == BagItemData.Type.Gift)
        {
            go.GetComponent<UIGiftInfo>().Show(data._id);
        }
        else if (data._type == BagItemData.Type.Equip)
        {
            go.GetComponent<UIEquipInfo>().Show(data._id);
        }
        else if (data._type == BagItemData.Type.Dress)
        {
            go.GetComponent<UIDressInfo>().Show(data._id);
        }
        (UIManager.Instance.GetUI(UIManager.UIType.Bag, UIManager.CanvasType.CanvasTop) as UIBag).OnComposeClick();
    }
    public void CloseCompose()
    {
        (UIManager.Instance.GetUI(UIManager.UIType.Bag, UIManager.CanvasType.CanvasTop) as UIBag)._composeResultPanel.SetActive(false);
    }
    public void CloseCatBoat()
    {
        (UIManager.Instance.GetUI(UIManager.UIType.CatBoat, UIManager.CanvasType.CanvasTop) as UICatBoat).OnCloseClick();
    }
    public void ShowStation()
    {
        // Switches the rendered area to Station first, then shows the Apartment UI on the normal
        // canvas.
        GameRenderManager.Instance.ShowArea(EnumArea.Station, false);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Apartment, UIManager.CanvasType.CanvasNormal);
    }
    public void LeaveStation()
    {
        // Same call as ShowWorld: leaves whichever area is current.
        GameRenderManager.Instance._apartment.CurrentArea.ExitToWorld();
    }

    public void CarCome()
    {
        GameManager.Instance.game._explore.CarCome();
    }
    public void OnCarSeatClilck()
    {
        (UIManager.Instance.GetUI(UIManager.UIType.Station, UIManager.CanvasType.CanvasTop) as UIStation).ShowSeat();
    }
    /// <summary>
    /// Passes null as the selection, then hides the station panel.
    /// </summary>
    public void OnCarCatSelect()
    {
        (UIManager.Instance.GetUI(UIManager.UIType.Station, UIManager.CanvasType.CanvasTop) as UIStation).OnCatSelect(null);
        (UIManager.Instance.GetUI(UIManager.UIType.Station, UIManager.CanvasType.CanvasTop) as UIStation).HidePanel();
    }
    public void OnCarBagClilck()
    {
        (UIManager.Instance.GetUI(UIManager.UIType.Station, UIManager.CanvasType.CanvasTop) as UIStation).ShowBag(true);
    }
    public void OnCarEquipSelect()
    {
        (UIManager.Instance.GetUI(UIManager.UIType.Station, UIManager.CanvasType.CanvasTop) as UIStation).OnEquipSelect(null);
        (UIManager.Instance.GetUI(UIManager.UIType.Station, UIManager.CanvasType.CanvasTop) as UIStation).HidePanel();
    }
    public void FinishExploreTutorial()
    {
        // The car is sent away before the explore tutorial is marked finished.
        GameManager.Instance.game._explore.CarLeave();
        GameManager.Instance.game._explore._tutorialFinished = true;
    }

    public void FinishAllTutorial()
    {
        // Stops further increments in NextTutorial.
        GameManager.Instance.game._tutorialStep = int.MaxValue;
    }
    public void CheckLodger1()
    {
        // Lodger 1 is moved in and given satisfaction 35 only when absent; if already present, its
        // satisfaction stays unchanged.
        if (!GameManager.Instance.game.Apartment.LodgerExits(1))
        {
            GameManager.Instance.game.Apartment.LodgerIn(1);
            GameManager.Instance.game.Apartment.LodgerGet(1).SetSatisfaction(35);
        }
    }
}
