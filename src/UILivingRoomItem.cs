/*
 * One room slot in the living room list. It shows the slot as locked or open, and on unlock it
 * charges the cost and builds a room at this slot's _index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;


public class UILivingRoomItem : MonoBehaviour
{
    public int _index = 0;
    public Animator _anim;

    public UILivingDetail _detail;


    private int _roomIndex = 0;

    /// <summary>
    /// none true means no room: the locked animation plays and the detail is hidden; otherwise the
    /// unlocked animation plays and the detail for _index is shown.
    /// </summary>
    public void ShowRoom(bool none)
    {
        Utility.SetActive(_detail.gameObject, !none);
        if (none)
        {
            _anim.Play("anim_locked");
            return;
        }
        _anim.Play("anim_unlocked");
        ShowDetail();
    }
    private void ShowDetail()
    {
        Utility.SetActive(_detail.gameObject, true);
        _detail.Show(_index);
    }
    public void OnUnlockClick()
    {
        int cost = StaticData.GetRoomUnlockCost();
        // With too little money a plain OK box explains the cost; otherwise a confirm box appears,
        // and only OK spends the money.
        if (SingletonMonoBehaviour<GameManager>.Instance.game.Money < cost)
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "要花费" + cost + "呢，没有足够的香蕉雇人来开洞啦！", UIMessageBoxBtnStat.ok, null);
        }
        else
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "要花费" + cost + "香蕉开启这个房间吗？", UIMessageBoxBtnStat.ok_cancel,
                new UIMessageBox.UIDialogCallBack((UIMessageBoxBtnStat stat) =>
                {

                    if (stat == UIMessageBoxBtnStat.ok)
                    {

                        SingletonMonoBehaviour<GameManager>.Instance.game.Expend(cost);
                        SingletonMonoBehaviour<UIManager>.Instance.ShowMoneyEffect(false, transform.position, null);
                        // The new room's level comes from DEFAULT_ROOMLEVEL indexed by the room
                        // count before building, e.g. with 2 rooms built the entry at index 2 is
                        // used.
                        SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.BuildRoom(SingletonMonoBehaviour<LuaManager>.Instance._cfgCommonMisc.DEFAULT_ROOMLEVEL[SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._rooms.Count], _index, true);
                        // Checked after BuildRoom, so the ladder reflects the state with the new
                        // room included.
                        if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.RoofUnlocked)
                        {
                            Utility.SetActive((SingletonMonoBehaviour<UIManager>.Instance.GetUI(UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop) as UILivingRoom)._ladder.gameObject, true);

                        }
                        _anim.Play("anim_open");

                        ShowDetail();
                    }

                }));
        }
    }
}
