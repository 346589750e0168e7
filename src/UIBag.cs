/*
 * A paged inventory window with four tabs: fragments, gifts, equipment and dresses from the
 * player's bag. RefreshBag picks the list for the current tab, fills one page of up to nine slots
 * and sets the paging buttons. Open, tab clicks and page clicks set or move _pageIndex and then
 * call RefreshBag. Each visible slot's GameObject name is set to its index into _data, and the
 * click handlers parse that name back, so they depend on the list from the latest refresh.
 * Clicking a fragment with enough pieces opens a compose panel. Composing grants the item, spends
 * the fragments and redraws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBag : UIBaseFullRect
{
    public UIBagButton _fragButton;
    public UIBagButton _giftButton;
    public UIBagButton _equipButton;
    public UIBagButton _dressButton;
    public GameObject _fragPanel;
    public GameObject _giftPanel;
    public List<GameObject> _fragItems;
    public List<GameObject> _giftItems;
    public Button _btnLeft;
    public Button _btnRight;
    public GameObject _composePanel;
    public GameObject _composeResultPanel;

    /// <summary>
    /// Slots per page. The slot lists grow by cloning their first entry until they hold this many.
    /// </summary>
    private int _numPerPage = 9;

    /// <summary>
    /// Tab chosen by OnButtonClick: 0 is fragments, 1 gifts, 2 equipment, and any other value
    /// dresses. RefreshBag decides the fragment tab from _fragButton's visual state, not from this
    /// field.
    /// </summary>
    private int _typeIndex;
    /// <summary>
    /// Zero-based page. Slot i on page p shows _data[p * 9 + i].
    /// </summary>
    private int _pageIndex;
    /// <summary>
    /// The bag list currently on screen. It is the same list object the bag holds, so clicks index
    /// straight into game state.
    /// </summary>
    private List<BagItemData> _data;

    private void RefreshBag()
    {
        // The fragment tab counts as selected when its button shows the enabled visual. So
        // OnButtonClick must update the buttons before calling this.
        if (_fragButton._enable.activeSelf)
        {
            _data = SingletonMonoBehaviour<GameManager>.Instance.game._bag._fragments;
            _fragPanel.SetActive(true);
            _giftPanel.SetActive(false);
            for (int i = 0; i < _numPerPage; ++i)
            {
                // Slots are added lazily as clones of slot 0 under the same parent, so the scene
                // must wire at least one slot.
                if (i >= _fragItems.Count)
                {
                    GameObject item = GameObject.Instantiate(_fragItems[0]);
                    Utility.SetParent(item.transform, _fragItems[0].transform.parent);
                    _fragItems.Add(item);
                }
                // Example: page 2, slot 4 gives 9 * 2 + 4 = 22. If _data holds 22 or fewer items,
                // this slot is hidden.
                int index = _numPerPage * _pageIndex + i;
                if (index < _data.Count)
                {
                    // OnFragItemClick reads this index back from the name.
                    _fragItems[i].name = index.ToString();
                    if (_data[index]._type == BagItemData.Type.Clerk)
                    {
                        _fragItems[i].GetComponent<UIAgentInfo>().Show(true, _data[index]._id, true);
                    }
                    else if (_data[index]._type == BagItemData.Type.Gift)
                    {
                        _fragItems[i].GetComponent<UIGiftInfo>().Show(_data[index]._id);
                    }
                    else if (_data[index]._type == BagItemData.Type.Equip)
                    {
                        _fragItems[i].GetComponent<UIEquipInfo>().Show(_data[index]._id);
                    }
                    else if (_data[index]._type == BagItemData.Type.Dress)
                    {
                        _fragItems[i].GetComponent<UIDressInfo>().Show(_data[index]._id);
                    }
                    // COMPOSE_COST is indexed by the item type's integer value. The Composable
                    // badge shows once the amount reaches that cost. The Amount label reads, for
                    // example, 7/10 for 7 pieces of a type that costs 10.
                    _fragItems[i].transform.Find("Composable").gameObject.SetActive(_data[index]._amount >= StaticData.COMPOSE_COST[(int)_data[index]._type]);
                    _fragItems[i].transform.Find("Amount").GetComponent<Text>().text = _data[index]._amount + "/" + StaticData.COMPOSE_COST[(int)_data[index]._type];
                    Utility.SetActive(_fragItems[i], true);
                }
                else
                {
                    Utility.SetActive(_fragItems[i], false);
                }
            }
        }
        else
        {
            // The non-fragment tabs share the gift panel and its slots. Only the list and the info
            // component differ.
            if (_typeIndex == 1)
            {
                _data = SingletonMonoBehaviour<GameManager>.Instance.game._bag._gifts;
            }
            else if (_typeIndex == 2)
            {
                _data = SingletonMonoBehaviour<GameManager>.Instance.game._bag._equips;
            }
            else
            {
                _data = SingletonMonoBehaviour<GameManager>.Instance.game._bag._dresses;
            }
            _fragPanel.gameObject.SetActive(false);
            _giftPanel.gameObject.SetActive(true);
            for (int i = 0; i < _numPerPage; ++i)
            {
                if (i >= _giftItems.Count)
                {
                    GameObject item = GameObject.Instantiate(_giftItems[0]);
                    Utility.SetParent(item.transform, _giftItems[0].transform.parent);
                    _giftItems.Add(item);
                }
                int index = _numPerPage * _pageIndex + i;
                if (index < _data.Count)
                {
                    _giftItems[i].name = index.ToString();
                    if (_typeIndex == 1)
                    {
                        _giftItems[i].GetComponent<UIGiftInfo>().Show(_data[index]._id);
                    }
                    else if (_typeIndex == 2)
                    {
                        _giftItems[i].GetComponent<UIEquipInfo>().Show(_data[index]._id);
                    }
                    else
                    {
                        _giftItems[i].GetComponent<UIDressInfo>().Show(_data[index]._id);
                    }
                    // Tab 3 icons keep full scale; icons on the other tabs are shrunk to 0.8.
                    _giftItems[i].transform.Find("Image").localScale = (_typeIndex == 3 ? Vector3.one : new Vector3(0.8f, 0.8f, 1f));
                    Utility.SetActive(_giftItems[i], true);
                }
                else
                {
                    Utility.SetActive(_giftItems[i], false);
                }
            }
        }
        // Right is enabled only while a later page has items. With 9 items on page 0, 9 < 9 is
        // false; with 10 items it is true.
        _btnLeft.interactable = _pageIndex > 0;
        _btnRight.interactable = (_pageIndex + 1) * _numPerPage < _data.Count;
    }

    public override void Open(params object[] param)
    {
        base.Open(param);
        // Open keeps the last tab but always starts on the first page.
        _pageIndex = 0;
        RefreshBag();
    }

    public void OnButtonClick(int index)
    {
        // The tab is stored before refreshing because the non-fragment branch reads it.
        _typeIndex = index;
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
        // All four tab visuals are cleared, then only the chosen one is enabled. An index outside
        // 0 to 3 leaves all of them disabled, and RefreshBag then treats it as a non-fragment tab.
        _fragButton.SetButtonDisable();
        _giftButton.SetButtonDisable();
        _equipButton.SetButtonDisable();
        _dressButton.SetButtonDisable();
        switch (index)
        {
            case 0:
                _fragButton.SetButtonEnable();
                break;
            case 1:
                _giftButton.SetButtonEnable();
                break;
            case 2:
                _equipButton.SetButtonEnable();
                break;
            case 3:
                _dressButton.SetButtonEnable();
                break;
        }
        _pageIndex = 0;
        RefreshBag();
    }

    public void OnLeftClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
        // This stays in range only because RefreshBag disables Left on page 0 and Right on the
        // last page.
        _pageIndex--;
        RefreshBag();
    }

    public void OnRightClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
        _pageIndex++;
        RefreshBag();
    }

    public void OnFragItemClick(GameObject item)
    {
        // The slot name holds the index into _data that RefreshBag wrote.
        int index = int.Parse(item.name);
        // Clicks on fragments below their compose cost do nothing.
        if (_data[index]._amount >= StaticData.COMPOSE_COST[(int)_data[index]._type])
        {
            // The chosen index reaches OnComposeClick through the compose panel's name.
            _composePanel.name = item.name;
            _composePanel.SetActive(true);
            if (_data[index]._type == BagItemData.Type.Clerk)
            {
                // Clerk fragments cannot be composed once the apartment holds 20 clerks. The panel
                // closes again and a limit message box appears instead.
                if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllClerks().Count >= 20)
                {
                    _composePanel.SetActive(false);
                    SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "公寓最多只能容纳20只biu，\n已经到上限啦！", UIMessageBoxBtnStat.ok);
                    return;
                }
                _composePanel.GetComponent<UIAgentInfo>().Show(true, _data[index]._id, true);
            }
            else if (_data[index]._type == BagItemData.Type.Gift)
            {
                _composePanel.GetComponent<UIGiftInfo>().Show(_data[index]._id);
            }
            else if (_data[index]._type == BagItemData.Type.Equip)
            {
                _composePanel.GetComponent<UIEquipInfo>().Show(_data[index]._id);
            }
            else if (_data[index]._type == BagItemData.Type.Dress)
            {
                _composePanel.GetComponent<UIDressInfo>().Show(_data[index]._id);
            }
        }
    }

    public void OnComposeClick()
    {
        // Reads the index stored by OnFragItemClick. _data must still be the list that index came
        // from.
        int index = int.Parse(_composePanel.name);
        if (_data[index]._type == BagItemData.Type.Gift)
        {
            SingletonMonoBehaviour<GameManager>.Instance.game._bag.ChangeBagItem(BagItemData.Type.Gift, _data[index]._id, 1);
            _composeResultPanel.GetComponent<UIGiftInfo>().Show(_data[index]._id);
            _composeResultPanel.GetComponentInChildren<Text>().text = "获得礼物 " + SingletonMonoBehaviour<LuaManager>.Instance.GetCfgGift(_data[index]._id).name;
        }
        else if (_data[index]._type == BagItemData.Type.Clerk)
        {
            // Clerk fragments add a clerk to the apartment instead of an item to the bag, and the
            // result text uses the new clerk's name.
            AgentClerkData clerk = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkAdd(_data[index]._id);
            _composeResultPanel.GetComponent<UIAgentInfo>().Show(true, _data[index]._id, true);
            _composeResultPanel.GetComponentInChildren<Text>().text = "新的可用店员 " + clerk.Name;
        }
        else if (_data[index]._type == BagItemData.Type.Equip)
        {
            SingletonMonoBehaviour<GameManager>.Instance.game._bag.ChangeBagItem(BagItemData.Type.Equip, _data[index]._id, 1);
            _composeResultPanel.GetComponent<UIEquipInfo>().Show(_data[index]._id);
            _composeResultPanel.GetComponentInChildren<Text>().text = "获得探险装备 " + SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreEquip(_data[index]._id).name;
        }
        else if (_data[index]._type == BagItemData.Type.Dress)
        {
            SingletonMonoBehaviour<GameManager>.Instance.game._bag.ChangeBagItem(BagItemData.Type.Dress, _data[index]._id, 1);
            _composeResultPanel.GetComponent<UIDressInfo>().Show(_data[index]._id);
            _composeResultPanel.GetComponentInChildren<Text>().text = "获得服饰 " + SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreDress(_data[index]._id).name;
        }
        // Fragments are spent after the item is granted. Exactly the compose cost of that type is
        // removed.
        SingletonMonoBehaviour<GameManager>.Instance.game._bag.ChangeFragment(_data[index]._type, _data[index]._id, -StaticData.COMPOSE_COST[(int)_data[index]._type]);
        // Redraws so amounts and badges show the spent fragments before the result panel appears.
        RefreshBag();
        _composePanel.SetActive(false);
        _composeResultPanel.SetActive(true);
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Compose);
    }

    public void OnGiftItemClick(GameObject item)
    {
        // Passes the item's type and then its ID, the order in which UIItemDetail.Open reads them.
        int index = int.Parse(item.name);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.BagItem, UIManager.CanvasType.CanvasTop, _data[index]._type, _data[index]._id);
    }

    public void OnCloseClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Bag, UIManager.CanvasType.CanvasTop);
    }
}
