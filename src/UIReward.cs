/*
 * Shows a list of rewards one at a time on a full-screen panel. Open adds every reward to the
 * game's bag first, then ShowReward displays the entry at _index through the widget that matches
 * its type. Each OnConfirmClick moves to the next entry, and once the index passes the end the
 * panel asks UIManager to hide itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIReward : UIBaseFullRect {

    public UIAgentInfo _agent;
    public UIEquipInfo _equip;
    public UIGiftInfo _gift;
    public UIDressInfo _dress;
    public UIItemInfo _item;
    public Sprite _bananaSprite;

    private List<BagItemData> _rewardData;
    /// <summary>
    /// Position in _rewardData of the reward on screen; reaching Count ends the sequence.
    /// </summary>
    private int _index;

    protected void ShowReward() {
        if (_index >= _rewardData.Count) {
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Reward, UIManager.CanvasType.CanvasMessage);
            return;
        }

        switch (_rewardData[_index]._type)
        {
            case BagItemData.Type.Clerk:
                _agent.Show(true, _rewardData[_index]._id, true, null);
                break;
            case BagItemData.Type.Gift:
                _gift.Show(_rewardData[_index]._id);
                break;
            case BagItemData.Type.Equip:
                _equip.Show(_rewardData[_index]._id);
                break;
            case BagItemData.Type.Dress:
                _dress.Show(_rewardData[_index]._id);
                break;
            case BagItemData.Type.Item:
                _item.Show(_rewardData[_index]._id);
                break;
            case BagItemData.Type.Banana:
                // Banana rewards reuse the equip widget's image and name fields without calling
                // its Show, so an amount of 5 displays "x5".
                _equip._image.sprite = _bananaSprite;
                _equip._image.SetNativeSize();
                _equip._name.text = "x" + _rewardData[_index]._amount;
                break;
        }
    }

    public override void Open(params object[] param) {
        base.Open(param);

        // With no reward list passed, the panel hides immediately.
        if (param.Length < 1) {
            SingletonMonoBehaviour<UIManager>.Instance.Command
                (
                    UIManager.UIOperate.Hide,
                    UIManager.UIType.Reward,
                    UIManager.CanvasType.CanvasMessage
            );

            return;
        }

        _rewardData = param[0] as List<BagItemData>;
        _index = 0;

        // Rewards are added to the bag here, before any are shown, so the number of confirm clicks
        // does not change what is granted.
        foreach(BagItemData one in _rewardData) {
            SingletonSpawningMonoBehaviour<GameManager>.Instance.game._bag.GetReward(one);
        }

        ShowReward();
    }

    /// <summary>
    /// After the last reward, the incremented index equals Count and ShowReward hides the panel.
    /// </summary>
    public void OnConfirmClick() {
        _index++;
        ShowReward();
    }
}
