/*
 * A station screen manages boarding an exploration car: it loads equipment into the car's bag
 * slots and seats idle clerks. Open hides the subpanels and shows any car reward. ShowBag and
 * ShowSeat size their slot lists to the current car's capacity, clone the first slot as needed and
 * hide extras. Select and unselect handlers move equipment between the player's bag and the
 * explore data, and move clerks in and out of seats while charging or refunding the ticket price,
 * then redraw. Slot and list GameObjects carry their id in their name, which the handlers parse
 * back; a name of "0" marks an empty slot, and a car id of 0 means no car is present.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIStation : UIBaseFullRect
{
    public UIStationResult _result;
    public GameObject _bagPanel;
    public GameObject _seatPanel;
    public GameObject _equipSelectPanel;
    public List<UIStationBagItem> _bags;
    public List<UIStationSeatItem> _seats;
    public UIScrollView2 _scrollSeat;
    public UIScrollView2 _scrollEquips;

    protected List<int> _equipData;
    /// <summary>
    /// Ids of clerks with no work that aren't already exploring; ShowSeat rebuilds the list and the
    /// seat scroll view reads it.
    /// </summary>
    protected List<int> _catData;

    // pending select
    int _selectID;

    private void Awake()
    {
        // When a car leaves while this screen is active, any open subpanel closes.
        SingletonMonoBehaviour<GameManager>.Instance.game._explore._onCarCame += OnCarCome;
        SingletonMonoBehaviour<GameManager>.Instance.game._explore._onCarLeft += OnCarLeft;
        // The scroll views call these per item; init calls return false without filling anything.
        _scrollSeat.Init(OnSeatUpdate);
        _scrollEquips.Init(OnEquipUpdate);
    }

    protected void OnCarCome()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
    }

    protected void OnCarLeft()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        HidePanel();
    }

    protected bool OnBagUpdate(bool init, int index, GameObject item)
    {
        if (init)
        {
            return false;
        }
        // Rows past the data are hidden and return false; other rows show their item and store the
        // id in the object name.
        if (index >= _equipData.Count)
        {
            item.SetActive(false);
            return false;
        }
        item.GetComponentInChildren<UIEquipInfo>().Show(_equipData[index]);
        item.name = _equipData[index].ToString();
        item.SetActive(true);
        return true;
    }

    protected bool OnSeatUpdate(bool init, int index, GameObject item)
    {
        if (init)
        {
            return false;
        }
        if (index >= _catData.Count)
        {
            Utility.SetActive(item, false);
            return false;
        }
        item.GetComponentInChildren<UIAgentInfo>().Show(true, _catData[index]);
        item.name = _catData[index].ToString();
        Utility.SetActive(item, true);
        return true;
    }

    protected bool OnEquipUpdate(bool init, int index, GameObject item)
    {
        if (init)
        {
            return false;
        }
        if (index >= SingletonMonoBehaviour<GameManager>.Instance.game._bag._equips.Count)
        {
            Utility.SetActive(item, false);
            return false;
        }
        // The object name stores the equipment id so OnEquipSelect can parse it back.
        var equip = SingletonMonoBehaviour<GameManager>.Instance.game._bag._equips[index]._id;
        item.GetComponent<UIEquipInfo>().Show(equip);
        item.name = equip.ToString();
        Utility.SetActive(item, true);
        return true;
    }

    public override void Open(params object[] param)
    {
        base.Open(param);
        HidePanel();
        // CarReward also returns stamina and a message through out parameters; the result view
        // shows only if the reward list isn't empty.
        List<ExploreData.ExploreRewardData> reward = SingletonMonoBehaviour<GameManager>.Instance.game._explore.CarReward(out int stamina, out string msg);
        if (reward.Count > 0)
        {
            _result.Show(reward, stamina, msg);
        }
        else
        {
            Utility.SetActive(_result.gameObject, false);
        }
    }

    public void HidePanel()
    {
        Utility.SetActive(_bagPanel, false);
        Utility.SetActive(_seatPanel, false);
        Utility.SetActive(_equipSelectPanel, false);
    }


    /// <summary>
    /// With doubleHide, calling again while the bag is open closes it; handlers pass false to just
    /// redraw.
    /// </summary>
    public void ShowBag(bool doubleHide = true)
    {
        int currentCar = SingletonMonoBehaviour<GameManager>.Instance.game._explore._currentCar;
        if (currentCar == 0)
        {
            return;
        }
        if (doubleHide && _bagPanel.gameObject.activeSelf)
        {
            _bagPanel.SetActive(false);
            return;
        }
        _seatPanel.SetActive(false);
        _bagPanel.SetActive(true);

        var car = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreCar(currentCar);
        // Grows _bags to the car's capacity by cloning slot 0 under the same parent, so at least
        // one slot must exist; e.g. capacity 4 with 2 slots clones two more.
        for (int i = 0; i < car.bag; i++)
        {
            if (i >= _bags.Count)
            {
                var slot = Instantiate(_bags[0]);
                Utility.SetParent(slot.transform, _bags[0].transform.parent);
                _bags.Add(slot);
            }
            // Slots up to the loaded count show equipment; the rest get 0, which UIStationBagItem
            // renders as an empty slot.
            if (SingletonMonoBehaviour<GameManager>.Instance.game._explore._equips.Count > i)
            {
                _bags[i].name = SingletonMonoBehaviour<GameManager>.Instance.game._explore._equips[i].ToString();
                _bags[i].Show(SingletonMonoBehaviour<GameManager>.Instance.game._explore._equips[i]);
            }
            else
            {
                _bags[i].name = "0";
                _bags[i].Show(0);
            }
        }
        // Slots beyond this car's capacity, left over from a larger car, are hidden.
        for (int i = car.bag; i < _bags.Count; i++)
        {
            _bags[i].Hide();
        }
    }

    public void ShowSeat()
    {
        int currentCar = SingletonMonoBehaviour<GameManager>.Instance.game._explore._currentCar;
        if (currentCar == 0)
        {
            return;
        }
        _bagPanel.SetActive(false);
        _seatPanel.SetActive(true);

        var car = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreCar(currentCar);
        for (int i = 0; i < car.seat; i++)
        {
            if (i >= _seats.Count)
            {
                var slot = Instantiate(_seats[0]);
                Utility.SetParent(slot.transform, _seats[0].transform.parent);
                _seats.Add(slot);
            }
            if (SingletonMonoBehaviour<GameManager>.Instance.game._explore._cats.Count > i)
            {
                _seats[i].name = SingletonMonoBehaviour<GameManager>.Instance.game._explore._cats[i].ToString();
                _seats[i].Show(SingletonMonoBehaviour<GameManager>.Instance.game._explore._cats[i]);
            }
            else
            {
                _seats[i].name = "0";
                _seats[i].Show(0);
            }
        }
        for (int i = car.seat; i < _seats.Count; i++)
        {
            _seats[i].Hide();
        }
        // Rebuilt on every call, so seated clerks drop out of the list and unseated ones return.
        _catData = new List<int>();
        foreach(var it in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllClerks())
        {
            if (it.Value._work == ApartmentData.WorkType.None &&
                !SingletonMonoBehaviour<GameManager>.Instance.game._explore.IsClerkExploring(it.Key))
            {
                _catData.Add(it.Key);
            }
        }

        _scrollSeat.Reload(_catData.Count);
    }

    public void ShowEquipSelect()
    {
        _equipSelectPanel.SetActive(true);
        _scrollEquips.Reload(SingletonMonoBehaviour<GameManager>.Instance.game._bag._equips.Count);
    }

    public void OnEquipUnSelect(GameObject equip)
    {
        // A slot named "0" is empty, so the click is ignored.
        int id = int.Parse(equip.name);
        if (id == 0)
        {
            return;
        }
        SingletonMonoBehaviour<GameManager>.Instance.game._explore.RemoveEquip(id);
        // Unloading returns one unit to the bag.
        SingletonMonoBehaviour<GameManager>.Instance.game._bag.ChangeBagItem(BagItemData.Type.Equip, id, 1);
        ShowBag(false);
    }

    public void OnCatUnSelect(GameObject cat)
    {
        int id = int.Parse(cat.name);
        if (id == 0)
        {
            return;
        }
        SingletonMonoBehaviour<GameManager>.Instance.game._explore.RemoveCat(id);
        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(id).SetWork(ApartmentData.WorkType.None);
        // Unseating refunds the ticket price that boarding charged.
        SingletonMonoBehaviour<GameManager>.Instance.game.Income(SingletonMonoBehaviour<LuaManager>.Instance._cfgExplore.price);
        ShowSeat();
    }

    public void OnEquipSelect(GameObject equip)
    {
        // Ignored when the bag is full, e.g. capacity 3 with 3 items already loaded.
        if (SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreCar(SingletonMonoBehaviour<GameManager>.Instance.game._explore._currentCar).bag <=
            SingletonMonoBehaviour<GameManager>.Instance.game._explore._equips.Count)
        {
            return;
        }
        int id = int.Parse(equip.name);
        SingletonMonoBehaviour<GameManager>.Instance.game._explore.AddEquip(id);
        // Loading removes one unit from the bag before the bag view redraws.
        SingletonMonoBehaviour<GameManager>.Instance.game._bag.ChangeBagItem(BagItemData.Type.Equip, id, -1);
        _equipSelectPanel.SetActive(false);
        ShowBag(false);
    }

    public void OnCatSelect(GameObject cat)
    {
        // While IsTutorial(52) holds, the first available clerk boards at once, with no capacity
        // check, price or confirmation.
        if (SingletonMonoBehaviour<GameManager>.Instance.IsTutorial(52))
        {
            // auto add hum to explore
            _selectID = _catData[0];
            SingletonMonoBehaviour<GameManager>.Instance.game._explore.AddCat(_selectID);
            SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(_selectID).SetWork(ApartmentData.WorkType.Explore);
            ShowSeat();
        }
        else
        {
            // normal case
            if (SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreCar(SingletonMonoBehaviour<GameManager>.Instance.game._explore._currentCar).seat <=
                SingletonMonoBehaviour<GameManager>.Instance.game._explore._cats.Count)
            {
                return;
            }
            // _selectID carries the chosen clerk to OnCatSelectCallback, which runs after the
            // message box closes.
            _selectID = int.Parse(cat.name);
            // Asks for confirmation only when money covers the ticket; otherwise shows a notice
            // with no callback.
            if (SingletonMonoBehaviour<GameManager>.Instance.game.Money >= SingletonMonoBehaviour<LuaManager>.Instance._cfgExplore.price)
            {
                SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage,
                    "花费" + SingletonMonoBehaviour<LuaManager>.Instance._cfgExplore.price + "香蕉买票上车？", UIMessageBoxBtnStat.ok_cancel, new UIMessageBox.UIDialogCallBack(OnCatSelectCallback));
            }
            else
            {
                SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage,
                    "香蕉不足，购买车票需要" + SingletonMonoBehaviour<LuaManager>.Instance._cfgExplore.price + "香蕉...", UIMessageBoxBtnStat.ok, null);
            }
        }
    }

    private void OnCatSelectCallback(UIMessageBoxBtnStat stat)
    {
        if (stat == UIMessageBoxBtnStat.ok)
        {
            // Checked again because the car may have left while the dialog was open.
            if (SingletonMonoBehaviour<GameManager>.Instance.game._explore._currentCar == 0)
            {
                SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage,
                    "动作太慢啦，车子已经开走了呀。", UIMessageBoxBtnStat.ok, null);
            }
            else
            {
                SingletonMonoBehaviour<GameManager>.Instance.game._explore.AddCat(_selectID);
                SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(_selectID).SetWork(ApartmentData.WorkType.Explore);
                // The ticket is charged only after the clerk is seated and set to explore work.
                SingletonMonoBehaviour<GameManager>.Instance.game.Expend(SingletonMonoBehaviour<LuaManager>.Instance._cfgExplore.price);
                ShowSeat();
            }
        }
    }
}

public class UIStationBagItem : MonoBehaviour
{
    public UIEquipInfo _equip;
    public void Show(int equip)
    {
        // Id 0 hides the inner equipment view but keeps the slot visible as an empty slot.
        if (0 == equip)
        {
            Utility.SetActive(_equip.gameObject, false);
        }
        else
        {
            _equip.Show(equip);
            Utility.SetActive(_equip.gameObject, true);
        }
        Utility.SetActive(gameObject, true);
    }

    public void Hide()
    {
        Utility.SetActive(gameObject, false);
    }
}
