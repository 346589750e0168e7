/*
 * Lists every configured lodger in a scroll view. Lodgers that have a record come first, in config
 * order, followed by the rest. OnItemUpdate names each item object after its lodger id.
 * OnItemClick reads that name back and opens the detail screen for a recorded lodger, or a locked
 * panel showing the required room level. The money bar is hidden on open and shown again on close.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UICollection : UIBaseFullRect
{
    public UIScrollView3 _scroll;
    public UIAgentInfo _lockedPanel;

    /// <summary>
    /// Lodger ids in display order, rebuilt on every Open.
    /// </summary>
    private List<int> _data;

    public override void Refresh()
    {
        base.Refresh();
        _scroll.Refresh();
    }

    public override void Open(params object[] param)
    {
        base.Open(param);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);

        var records = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgerRecord();
        _data = new List<int>();
        // The first pass adds the lodgers that have a record, in config order.
        foreach (var item in SingletonMonoBehaviour<LuaManager>.Instance.GetAllCfgLodgers())
        {
            AgentLodgerRecordData record;
            if(records.TryGetValue(item.ID, out record))
            {
                _data.Add(record._lodgerID);
            }
        }
        // The second pass appends each config id not yet listed. For example, configs 1, 2 and 3
        // with a record only for 2 (whose _lodgerID is 2) give [2, 1, 3]. Contains scans the list,
        // so this pass grows with the square of the lodger count.
        foreach (var item in SingletonMonoBehaviour<LuaManager>.Instance.GetAllCfgLodgers())
        {
            if(!_data.Contains(item.ID))
            {
                _data.Add(item.ID);
            }
        }

        _scroll.Init(OnItemUpdate);
        _scroll.Reload(_data.Count);
    }

    public void OnCloseClick()
    {
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Collection, UIManager.CanvasType.CanvasTop);
    }

    public void OnItemClick(GameObject item)
    {
        // int.Parse needs the item name that OnItemUpdate set to the lodger id.
        int lodgerId = int.Parse(item.name);
        if(SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordExits(lodgerId))
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.ColletionItem, UIManager.CanvasType.CanvasTop, lodgerId);
        }
        else
        {
            _lockedPanel.Show(false, lodgerId);
            // The locked panel reuses the agent info view and writes the room requirement from the
            // lodger config into its RoomLevel child text.
            _lockedPanel.transform.Find("RoomLevel").GetComponent<Text>().text = StaticData.GetRoomLevelString(SingletonMonoBehaviour<LuaManager>.Instance.GetCfgLodger(lodgerId).room_require);
            _lockedPanel.gameObject.SetActive(true);
        }
    }

    bool OnItemUpdate(bool init, int index, GameObject item)
    {
        // Init calls and indexes past the data hide the item and return false. Otherwise the item
        // is filled, named and shown, and true is returned.
        if(init || index >= _data.Count)
        {
            item.SetActive(false);
            return false;
        }
        item.GetComponent<UICollectionItem>().Show(_data[index]);
        item.name = _data[index].ToString();
        item.SetActive(true);
        return true;
    }
}
