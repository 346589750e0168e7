/*
 * Shop panel that lists the game's shop entries in a recycled scroll view and shows the selected
 * entry in detail. Each entry is split on '_' into a type (Gift, Dress or Equip), an item ID and a
 * sold flag. For example, "Gift_12_0" is gift 12 and still for sale. The selection lives in
 * _currentIndex and is matched against item names, which OnItemUpdate sets to each item's index.
 * Buying spends the fixed price, updates the shop data, adds one item to the bag and redraws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIPhoneShopping : UIBaseFullRect
{
    public UIScrollView2 _scroll;
    public UIGiftInfo _gift;
    public UIDressInfo _dress;
    public UIEquipInfo _equip;
    public Button _btnBuy;
    public Text _itemType;
    public Text _price;
    /// <summary>
    /// One price is shown and charged for every entry.
    /// </summary>
    public int price = 500;
    public GameObject _saled;
    public GameObject _saling;

    private List<string> _items;
    private int _currentIndex;

    public override void Open(params object[] param)
    {
        base.Open(param);
        // The selection resets to the first entry on every Open, so ShowItem needs at least one
        // shop entry.
        _currentIndex = 0;
        _price.text = price.ToString();
        ShowItems();
        ShowItem();
    }

    public override void OnApartmentReset()
    {
        base.OnApartmentReset();
        // The list reloads after an apartment reset, while _currentIndex and the detail view stay
        // as they were.
        ShowItems();
    }

    private void ShowItem()
    {
        string[] ss = _items[_currentIndex].Split('_');
        switch (ss[0])
        {
            case "Gift":
                _gift.Show(int.Parse(ss[1]));
                _itemType.text = "礼物";
                break;
            case "Dress":
                _dress.Show(int.Parse(ss[1]));
                _itemType.text = "服饰";
                break;
            case "Equip":
                _equip.Show(int.Parse(ss[1]));
                _itemType.text = "装备";
                break;
        }
        // Any third field other than "0" counts as sold. The money check below can still disable
        // Buy for an entry that is for sale.
        if (ss[2] == "0")
        {
            _btnBuy.interactable = true;
            Utility.SetActive(_saled, false);
            Utility.SetActive(_saling, true);
        }
        else
        {
            _btnBuy.interactable = false;
            Utility.SetActive(_saled, true);
            Utility.SetActive(_saling, false);
        }
        if (SingletonMonoBehaviour<GameManager>.Instance.game.Money < price)
        {
            _btnBuy.interactable = false;
        }
    }

    private void ShowItemSmall(GameObject item, int index)
    {
        // Child 0 is the unselected look of a small item and child 1 is the selected look.
        Utility.SetActive(item.transform.GetChild(0).gameObject, index != _currentIndex);
        Utility.SetActive(item.transform.GetChild(1).gameObject, index == _currentIndex);

        string[] ss = _items[index].Split('_');
        switch (ss[0])
        {
            case "Gift":
                item.GetComponent<UIGiftInfo>().Show(int.Parse(ss[1]));
                break;
            case "Dress":
                item.GetComponent<UIDressInfo>().Show(int.Parse(ss[1]));
                break;
            case "Equip":
                item.GetComponent<UIEquipInfo>().Show(int.Parse(ss[1]));
                break;
        }
    }

    private void ShowItems()
    {
        // _shopData is read again on each call before the view is reloaded with its count.
        _items = SingletonMonoBehaviour<GameManager>.Instance.game._shopData;
        _scroll.Init(OnItemUpdate);
        _scroll.Reload(_items.Count);
    }

    bool OnItemUpdate(bool init, int index, GameObject item)
    {
        // Init calls hide the view and report it unused. Later calls fill indexes that are in
        // range and hide the rest.
        if (init)
        {
            Utility.SetActive(item, false);
            return false;
        }
        if (index < _items.Count)
        {
            // The index is stored in the object's name so OnItemClick can parse it back.
            item.name = index.ToString();
            ShowItemSmall(item, index);
            Utility.SetActive(item, true);
            return true;
        }
        else
        {
            Utility.SetActive(item, false);
            return false;
        }
    }

    public void OnItemClick(GameObject item)
    {
        // Clicking the item that is already selected does nothing. Otherwise the detail and the
        // list are redrawn to move the highlight.
        if (_currentIndex.ToString() == item.name)
        {
            return;
        }
        _currentIndex = int.Parse(item.name);
        ShowItem();
        _scroll.ReloadView();
    }

    public void OnBuyClick()
    {
        // This is reachable only while ShowItem left the button interactable, which requires an
        // unsold entry and enough money.
        SingletonMonoBehaviour<UIManager>.Instance.ShowMoneyEffect(false, _btnBuy.transform.position);
        SingletonMonoBehaviour<GameManager>.Instance.game.Expend(price);
        SingletonMonoBehaviour<GameManager>.Instance.game.OnShopDataChange(_currentIndex);
        string[] ss = _items[_currentIndex].Split('_');
        // The type field is parsed as a BagItemData.Type member name, so shop type strings must
        // match that enum's names exactly.
        SingletonMonoBehaviour<GameManager>.Instance.game._bag.ChangeBagItem((BagItemData.Type)System.Enum.Parse(typeof(BagItemData.Type), ss[0]), int.Parse(ss[1]), 1);
        // ShowItem reads the entry again to refresh the sold state and the button after the
        // purchase.
        ShowItem();
        _scroll.ReloadView();
    }

    public void OnCloseClick()
    {
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.NFC_PhoneShopping, UIManager.CanvasType.CanvasTop);
    }
}
