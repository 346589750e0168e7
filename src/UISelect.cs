/*
 * A selection dialog serves two modes chosen by the first Open argument: picking one of several
 * activities packed into one integer, or confirming the purchase of an item for a randomly chosen
 * apartment module. Open stores the mode, the packed parameter and the confirm and cancel
 * callbacks. OnSelectClick records which choice is highlighted and enables Confirm. OnConfirmClick
 * hides the dialog and passes either a decoded activity id or the item id combined with the module
 * to the confirm callback. Open must run before the click handlers, because they read the state it
 * stores.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UISelect : UIBaseFullRect
{
    public GameObject _activityPanel;
    public GameObject _itemPanel;
    public GameObject _itemNew;
    public GameObject _itemReplace;
    public List<Image> _activityImage;
    public Text _text;
    public Button _btnConfirm;

    protected string _selectType;
    protected int _param;
    /// <summary>
    /// _index is the highlighted choice; Open sets it to -1, meaning nothing is chosen yet.
    /// </summary>
    protected int _index;
    /// <summary>
    /// Module picked at random in Item mode; OnConfirmClick folds it into the value it passes on.
    /// </summary>
    protected int _module;

    protected UnityAction<int> _onConfirm;
    protected UnityAction _onCancel;

    public override void Open(params object[] param)
    {
        base.Open(param);
        _index = -1;
        _btnConfirm.interactable = false;
        // Arguments are positional: mode string, packed int parameter, int confirm callback,
        // cancel callback. The as casts yield null for a callback of the wrong type.
        _selectType = param[0].ToString();
        _param = (int)param[1];
        _onConfirm = param[2] as UnityAction<int>;
        _onCancel = param[3] as UnityAction;
        switch(_selectType)
        {
            case "Activity":
                Utility.SetActive(_activityPanel, true);
                Utility.SetActive(_itemPanel, false);
                SingletonMonoBehaviour<LuaManager>.Instance.GetCfgActivity(_param);
                _text.text = "你喜欢哪一个活动?";
                // A negative money balance switches activity art to the Soul/ subfolder.
                string prefix = SingletonMonoBehaviour<GameManager>.Instance.game.Money < 0 ? "Soul/" : "";
                for (int i = 0; i < _activityImage.Count; i++)
                {
                    // Slot 0 takes the low three digits and slot i divides by 1000*i; for _param
                    // 2005, slot 0 gives 5 and slot 1 gives 2.
                    int id = i == 0 ? _param % 1000 : _param / (1000 * i);
                    _activityImage[i].sprite = ResourceManager.Load<Sprite>(string.Format("Texture/Activity/{0:S}{1:S}", prefix, id.ToString()));
                    // The Button sits two levels above each image and is re-enabled on every open.
                    _activityImage[i].transform.parent.parent.GetComponent<Button>().interactable = true;
                }
                break;
            case "Item":
                Utility.SetActive(_activityPanel, false);
                Utility.SetActive(_itemPanel, true);
                LuaManager.CfgModuleItem item = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgModuleItem(_param);
                // In Item mode Confirm starts enabled only if the price fits current money, e.g.
                // price 50 with 40 money leaves it disabled.
                _btnConfirm.interactable = item.price <= SingletonMonoBehaviour<GameManager>.Instance.game.Money;
                _text.text = "";
                var listModule = SingletonMonoBehaviour<LuaManager>.Instance.GetItemAvaliableModule(_param);
                // Chooses one module at random from those that accept this item, using the game
                // manager's random source.
                _module = listModule[Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, listModule.Count)];
                var module = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._unlockedModules.Find(n => n.moduleID == _module);
                // Uses the plain new layout when the module isn't unlocked, the item has no tag,
                // or the module holds no item (itemID 0). Otherwise the replace layout shows the
                // new item beside the old one.
                if (module == null || string.IsNullOrEmpty(item.tag) || module.itemID == 0)
                {
                    Utility.SetActive(_itemNew, true);
                    Utility.SetActive(_itemReplace, false);
                    _itemNew.GetComponentInChildren<UIItemInfo>().Show(_param);
                    _itemNew.transform.Find("Text").GetComponent<Text>().text = "是否要在 " + StaticData.GetAreaNameStr(SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.GetModuleArea(_module)) + " 装修上这个？";
                }
                else
                {
                    Utility.SetActive(_itemNew, false);
                    Utility.SetActive(_itemReplace, true);
                    _itemReplace.transform.Find("New").GetComponentInChildren<UIItemInfo>().Show(_param);
                    _itemReplace.transform.Find("Old").GetComponentInChildren<UIItemInfo>().Show(module.itemID);
                    _itemReplace.transform.Find("Text").GetComponent<Text>().text = "我们升级一下，好吗？";
                }
                break;
        }
    }

    public void OnSelectClick(int index)
    {
        // Clicking the already highlighted choice does nothing.
        if (_index == index)
        {
            return;
        }
        _index = index;
        // Uses the same decoding as Open, so the prompt names the item or activity for that slot.
        int id = _index == 0 ? _param % 1000 : _param / (1000 * _index);
        if (_selectType == "Item")
        {
            LuaManager.CfgModuleItem item = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgModuleItem(id);
            _text.text = "装 " + item.name + " ?";
        }
        else if (_selectType == "Activity")
        {
            LuaManager.CfgActivity activity = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgActivity(id);
            _text.text = "举办 " + activity.name + " ?";
        }
        _btnConfirm.interactable = true;
    }

    public void OnConfirmClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);
        // The dialog is hidden before the callback runs, so the callback may open other UI.
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Select);
        if (_selectType == "Activity")
        {
            int index = _index == 0 ? _param % 1000 : _param / (1000 * _index);
            _onConfirm.Invoke(index);
        }
        else
        {
            LuaManager.CfgModuleItem item = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgModuleItem(_param);
            // In Item mode the price is charged before the callback is told.
            SingletonMonoBehaviour<GameManager>.Instance.game.Expend(item.price);
            // Packs the module above the item id: item 7 in module 3 gives 3007.
            _onConfirm.Invoke(_param + _module * 1000);
        }
    }

    public void OnCancelClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Select);
        // Cancel likewise hides the dialog first, then runs the stored cancel callback.
        _onCancel();
    }
}
