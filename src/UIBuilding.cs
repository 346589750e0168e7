/*
 * A room-building window with three room levels. It shows each level's cost, coloured by whether
 * the player can afford it. The player confirms through a message box, and on OK the room is built
 * in the first free slot. _level holds the picked level as 1 to 3, with 0 meaning nothing is
 * picked yet, and it selects the room name and cost. Confirm is enabled only when CanBuild holds
 * for the picked level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBuilding : UIBaseFullRect
{
    public List<GameObject> _rooms;
    public List<Text> _textCost;
    public List<Text> _textRequire;
    public List<GameObject> _selects;
    public Button _btnConfirm;

    /// <summary>
    /// The picked room level, one more than the clicked index. It is 0 after Open.
    /// </summary>
    protected int _level;
    /// <summary>
    /// Room names indexed by level minus one, used in the confirmation text.
    /// </summary>
    protected List<string> _roomStr = new List<string>() { "普通房", "高级房", "豪华房" };
    /// <summary>
    /// True when money covers the picked level's cost and the apartment holds fewer rooms than
    /// ROOM_LIMIT.
    /// </summary>
    private bool CanBuild { get { return SingletonMonoBehaviour<GameManager>.Instance.game.Money >= StaticData.GetRoomBuildCost(_level) && SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._rooms.Count < StaticData.ROOM_LIMIT; } }

    protected void ShowButtons()
    {
        float money = SingletonMonoBehaviour<GameManager>.Instance.game.Money;
        // Costs are read for levels 1 to 3, and labels beyond _textCost's count are skipped. An
        // unaffordable cost turns red; the others use a brown tone.
        for (int i = 0; i < 3; ++i)
        {
            float cost = StaticData.GetRoomBuildCost(i + 1);
            if (i < _textCost.Count)
            {
                _textCost[i].text = cost.ToString();
                _textCost[i].color = (money >= cost ? new Color(104f / 255f, 59f / 255f, 36f / 255f) : Color.red);
            }
        }
    }

    public override void Open(params object[] param)
    {
        base.Open(param);
        // In the early phase only the first room option is shown.
        if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.InEarlyPhase)
        {
            for (int i = 0; i < _rooms.Count; ++i)
            {
                Utility.SetActive(_rooms[i], i == 0);
            }
        }
        else
        {
            for (int i = 0; i < _rooms.Count; ++i)
            {
                Utility.SetActive(_rooms[i], true);
            }
        }
        foreach (GameObject go in _selects)
        {
            Utility.SetActive(go, false);
        }
        _level = 0;
        ShowButtons();
        _btnConfirm.interactable = false;
    }

    public void OnBuildingClick(int index)
    {
        // Clicking the option that is already picked changes nothing.
        if (index == _level - 1)
        {
            return;
        }
        _level = index + 1;
        for (int i = 0; i < _selects.Count; ++i)
        {
            Utility.SetActive(_selects[i], i == index);
        }
        _btnConfirm.interactable = CanBuild;
    }

    public void OnConfirmClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
        // The message box gets the text, OK/Cancel buttons and BuildMessageCallback. _level must
        // be at least 1 for the room name lookup, which holds because Confirm stays disabled until
        // an option is picked.
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "确定要花费" + StaticData.GetRoomBuildCost(_level) + "修建" + _roomStr[_level - 1] + "吗？", UIMessageBoxBtnStat.ok_cancel, new UIMessageBox.UIDialogCallBack(BuildMessageCallback));
    }

    public void OnCloseClick()
    {
        SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Building, UIManager.CanvasType.CanvasNormal);
    }

    public void BuildMessageCallback(UIMessageBoxBtnStat stat)
    {
        if (stat == UIMessageBoxBtnStat.ok)
        {
            // After building, the panel closes and the living-room panel opens on the top canvas.
            // The room goes into the first free slot.
            int index = 0;
            // Example: with slots 0 and 1 filled and slot 2 empty, the index is 2. A gap at slot 0
            // gives 0 even if later slots are filled.
            while (null != SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetRoomData(index))
            {
                ++index;
            }
            SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.BuildRoom(_level, index, false);
            // Costs and Confirm are refreshed for the new balance even though the panel hides
            // next.
            ShowButtons();
            _btnConfirm.interactable = CanBuild;
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Building, UIManager.CanvasType.CanvasNormal);
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop);
        }
    }
}
