/*
 * Lets the player pick a supplier from a row of buttons. The button at list index i-1 stands for
 * supplier ID i, so IDs start at 1. Open and SelectSupplier both end in RefreshPanel, which
 * disables the current supplier's button and moves the _select marker onto it. SelectSupplier
 * writes the ID straight into the apartment's game state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIApartmentSupplier : UIBaseFullRect
{
    public List<Button> _selections;
    public RectTransform _select;

    public override void Open(params object[] param)
    {
        base.Open(param);
        RefreshPanel();
    }

    private void RefreshPanel()
    {
        for (int i = 1; i <= _selections.Count; i++)
        {
            bool isCurrent = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._supplierID == i;
            _selections[i - 1].interactable = !isCurrent;
            if (isCurrent)
            {
                _select.anchoredPosition = _selections[i - 1].GetComponent<RectTransform>().anchoredPosition;
            }
        }
    }

    public void SelectSupplier(int id)
    {
        // An ID outside 1 to Count is still stored, but then no button is disabled and the marker
        // stays where it was.
        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._supplierID = id;
        RefreshPanel();
    }

    public void OnCloseClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.SupplierSelect, UIManager.CanvasType.CanvasTop);
    }
}
