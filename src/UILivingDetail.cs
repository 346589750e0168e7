/*
 * Shows one apartment room's detail card: the room picture for its level, the lodger's badge, an
 * optional visiting lodger, and at most one action button. Show binds the room and its lodger, and
 * LateUpdate then rebuilds the card every frame from that shared state, so Show must run before
 * the first LateUpdate. Click handlers act on the bound room and lodger: collecting rent, checking
 * out, rebuilding, opening the room in the living area, or paying for maintenance.
 */
using System;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class UILivingDetail : MonoBehaviour
{
    public Image _roomImage;
    public GameObject _detail;

    public GameObject _btnRebuild;
    public GameObject _btnRenovate;
    public GameObject _rent;
    public GameObject _leave;
    public GameObject _dialog;
    public GameObject _letter;
    public GameObject _diary;
    public GameObject _wish;
    public GameObject _old;

    public UIAgentInfo _brand;
    public UIAgentInfo _visitor;
    public Image _brandBg;
    public Image _brandCircle;

    /// <summary>
    /// Set by Show and read every frame; _lodger is null-checked before use, so an empty room is
    /// handled.
    /// </summary>
    ApartmentRoomData _room;
    AgentLodgerData _lodger;

    private void LateUpdate()
    {
        ShowDetail();
    }

    private void ShowDetail()
    {
        Utility.SetActive(_btnRenovate, _room.MainTainDays > 0);
        Utility.SetActive(_old, _room.MainTainRequire);

        // All action buttons are cleared first so the chain below can turn on exactly one of them,
        // or none.
        Utility.SetActive(_rent, false);
        Utility.SetActive(_leave, false);
        Utility.SetActive(_dialog, false);
        Utility.SetActive(_letter, false);
        Utility.SetActive(_diary, false);
        Utility.SetActive(_wish, false);

        // With no lodger, or a lodger whose _lodgerState is CheckIn, the detail panel is hidden
        // and nothing else is updated.
        if (null == _lodger || _lodger._lodgerState == AgentLodgerData.LodgerState.CheckIn)
        {
            Utility.SetActive(_detail, false);
            return;
        }
        else
        {
            Utility.SetActive(_detail, true);
        }

        _brand.Show(false, _lodger.templateID);
        // Badge tint, where the first match wins: half-transparent red for a checked-out lodger
        // whose area enum value is above 100, dark when the current area's name lacks "Room", dark
        // when visiting a lodger other than itself, otherwise clear.
        if (_lodger.state == AgentData.State.CheckOut && (int)_lodger._areaCurrent > 100)
        {
            _brandBg.color = new Color(1, 0, 0, 0.5f);
        }
        else if (!_lodger._areaCurrent.ToString().Contains("Room"))
        {
            _brandBg.color = new Color(0, 0, 0, 0.5f);
        }
        else if (_lodger._visitStep > 0 && _lodger._visitParam != _lodger.templateID)
        {
            _brandBg.color = new Color(0, 0, 0, 0.5f);
        }
        else
        {
            _brandBg.color = Color.clear;
        }

        Utility.SetActive(_visitor.gameObject, false);
        // Shows the first other lodger whose _visitParam points at this one, but only if that
        // lodger is at _visitStep 1; any other step ends the search with the visitor hidden.
        if (_lodger._visitStep > 0)
        {
            foreach (var pair in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
            {
                if (pair.Key != _lodger.templateID && pair.Value._visitParam == _lodger.templateID)
                {
                    if (pair.Value._visitStep != 1)
                    {
                        break;
                    }

                    Utility.SetActive(_visitor.gameObject, true);
                    _visitor.Show(false, pair.Key);
                    break;
                }
            }
        }

        _brandCircle.color = StaticData.GetSatisficationColor(_lodger.Satisfaction);
        // Button precedence is leave, then rent, then wish, then dialog.
        if (_lodger.state == AgentData.State.CheckOut)
        {
            Utility.SetActive(_leave, true);
        }
        else if (_lodger.state != AgentData.State.CheckIn && !SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.IsStop && _lodger.RentDays * StaticData.GetRoomRent(_room.Level) >= 10)
        {
            // Rent shows when the apartment is not stopped, the lodger is not checked in, and
            // RentDays times the level's rent is at least 10. For example, 4 days at 3 gives 12
            // and shows the button; 3 days gives 9 and does not.
            Utility.SetActive(_rent, true);
        }
        else if (_lodger.state == AgentData.State.Wish)
        {
            Utility.SetActive(_wish, true);
        }
        else if (_lodger.state == AgentData.State.Story && _lodger.Ariving && (int)_lodger._areaCurrent > 100)
        {
            Utility.SetActive(_dialog, true);
        }
    }

    public void Show(int roomIndex)
    {
        // Re-reads the room and its lodger each time, so calling Show again picks up changes such
        // as reset maintenance days.
        _room = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetRoomData(roomIndex);
        _roomImage.sprite = ResourceManager.FindSprite("Texture/UI/UIRoom_Day", "r" + _room.Level);
        _lodger = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerGet(_room.Lodger);

        ShowDetail();
    }

    public void OnBuildRoomClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Building, UIManager.CanvasType.CanvasTop);
    }

    public void OnRoomDetailClick()
    {
        // Ignored while the Dialog_station tutorial node is active.
        if (SingletonMonoBehaviour<GameManager>.Instance.IsTutorial(TutorialNode.Dialog_station))
        {
            return;
        }

        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
        // Hides this panel, has the living area show the bound room, then switches the renderer to
        // the living area.
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop);

        (SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.GetArea(EnumArea.Living) as ApartmentAreaLiving).ShowRoom(_room);
        SingletonMonoBehaviour<GameRenderManager>.Instance.ShowArea(EnumArea.Living);
    }

    //租金
    public void OnRentClick()
    {
        if (null != _lodger)
        {
            SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.CollectMoney);
            SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetLodgerRent(_lodger);
            // Hidden at once; the next LateUpdate decides from the lodger's state whether it comes
            // back.
            _rent.SetActive(false);
            SingletonMonoBehaviour<UIManager>.Instance.ShowMoneyEffect(true, _rent.transform.position, null, 5);
        }
    }

    //退房
    public void OnCheckOut()
    {
        if (null == _lodger)
        {
            return;
        }
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);

        // Rent is collected first, and LodgerOut runs last, so the lodger's templateID is still
        // used for the check game before removal.
        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetLodgerRent(_lodger);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop);

        (SingletonMonoBehaviour<GameRenderManager>.Instance.ShowArea(EnumArea.Living) as ApartmentAreaLiving).ShowRoom(_room, true);
        SingletonMonoBehaviour<GameManager>.Instance.PlaySmallGameCheck(_room.Level, _lodger.templateID);
        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerOut(_lodger.templateID);
    }

    //重建
    public void OnRebuildClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.ReBuilding, UIManager.CanvasType.CanvasTop, _room);
    }

    public void OnCleanClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);

        // Cost grows with neglected days; for example, a maintenance cost of 20 and 3 days gives
        // 60.
        int require = StaticData.GetRoomMaintainCost() * _room.MainTainDays;
        // Money is compared when the dialog opens; confirming resets the days, spends the amount,
        // and calls Show to refresh the card.
        if (require <= SingletonMonoBehaviour<GameManager>.Instance.game.Money)
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(
                UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "房间需要维护了，要花费" + require + "香蕉来翻新一下吗？", UIMessageBoxBtnStat.ok_cancel,
                new UIMessageBox.UIDialogCallBack((stat) =>
                {
                    if (stat == UIMessageBoxBtnStat.ok)
                    {
                        _room.MainTainDays = 0;
                        SingletonMonoBehaviour<UIManager>.Instance.ShowMoneyEffect(false, this.transform.position, null, 5);
                        SingletonMonoBehaviour<GameManager>.Instance.game.Expend(require);
                        Show(_room.Index);
                    }
                }));
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(
                UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "房间需要维护了，要花费" + require + "香蕉，没有足够的香蕉来支付啊...", UIMessageBoxBtnStat.ok, null);
        }
    }
}
