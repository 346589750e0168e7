/*
 * A detail window for one bag item, opened with its type and integer ID as the first two
 * parameters. Open casts them and shows the matching gift, equipment or dress info. Any other type
 * shows only the empty window.
 */
using UnityEngine;

public class UIItemDetail : UIBaseFullRect
{
    public UIGiftInfo _gift;
    public UIEquipInfo _equip;
    public UIDressInfo _dress;

    public override void Open(params object[] param)
    {
        base.Open(param);
        BagItemData.Type type = (BagItemData.Type)param[0];
        int id = (int)param[1];
        switch (type)
        {
            case BagItemData.Type.Gift:
                _gift.Show(id);
                break;
            case BagItemData.Type.Equip:
                _equip.Show(id);
                break;
            case BagItemData.Type.Dress:
                _dress.Show(id);
                break;
        }
    }

    public void OnCloseClick()
    {
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.BagItem, UIManager.CanvasType.CanvasTop);
    }
}
