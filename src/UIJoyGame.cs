/*
 * Menu of small games, each unlocked by a specific item being placed in the apartment. Open shows
 * a cover object over every game whose item id is not placed. Each click handler repeats the same
 * IsItemPlaced check before acting, and shows an OK-only message box when the game is locked.
 * Unlocked handlers either start a game through GameManager or open another top-canvas panel. The
 * ids are inspector fields, so changing one changes both the cover and the click check.
 */
using UnityEngine;

public class UIJoyGame : UIBaseFullRect
{
    //UI自身提供的显示信息
    public GameObject _hotdogDisable;
    public GameObject _footballDisable;
    public GameObject _eggDisable;
    public GameObject _shoppingDisable;
    public GameObject _nsDisable;
    public GameObject _peachDisable;
    public GameObject _iceDisable;

    /// <summary>
    /// Item ids passed to IsItemPlaced; each id drives both its game's cover in Open and its
    /// handler's lock check.
    /// </summary>
    public int _hotdogID = 12;
    public int _footballID = 38;
    public int _eggID = -1;
    public int _shoppingID = -1;
    public int _nsID = -1;
    public int _peachID = -1;
    public int _iceID = -1;

    #region 控制函数

    /// <summary>
    /// Covers are set only here, so an item placed while the menu stays open is not reflected until
    /// Open runs again; the click handlers still check live.
    /// </summary>
    public override void Open(params object[] param)
    {
        base.Open(param);
        Utility.SetActive(_hotdogDisable, !SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced(_hotdogID));
        Utility.SetActive(_footballDisable, !SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced(_footballID));
        Utility.SetActive(_eggDisable, !SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced(_eggID));
        Utility.SetActive(_shoppingDisable, !SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced(_shoppingID));
        Utility.SetActive(_nsDisable, !SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced(_nsID));
        Utility.SetActive(_peachDisable, !SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced(_peachID));
        Utility.SetActive(_iceDisable, !SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced(_iceID));
    }

    #endregion

    public void OnCloseClick()
    {
        // Hides this menu on the top canvas; OnNSClilck also calls it before starting its game.
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.JoyGame, UIManager.CanvasType.CanvasTop);
    }

    public void OnHotDogClick()
    {
        if (!SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced(_hotdogID))
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(
                UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "该游戏解锁需要\n公寓有台热狗车", UIMessageBoxBtnStat.ok, null);
            return;
        }
    }

    public void OnFootballClick()
    {
        if (!SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced(_footballID))
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(
                UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "该游戏解锁需要\n公寓有台足球机", UIMessageBoxBtnStat.ok, null);
            // Returning after the message keeps a locked game from starting.
            return;
        }
        SingletonMonoBehaviour<GameManager>.Instance.PlaySmallGameFootball();
    }

    public void OnEggClick()
    {
        if (!SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced(_eggID))
        {
            // Egg, shopping, NS, peach and ice all share this one lock message instead of naming
            // an item.
            SingletonMonoBehaviour<UIManager>.Instance.Command(
                UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "这个好像需要异次元召唤才能解锁呢", UIMessageBoxBtnStat.ok, null);
            return;
        }
        SingletonMonoBehaviour<GameManager>.Instance.PlaySmallGameFriedEgg();
    }

    public void OnShoppingClick()
    {
        if (!SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced(_shoppingID))
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(
                UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "这个好像需要异次元召唤才能解锁呢", UIMessageBoxBtnStat.ok, null);
            return;
        }
        
        // Shopping opens a separate top-canvas panel instead of starting a game, without hiding
        // this menu.
        SingletonMonoBehaviour<UIManager>.Instance.Command(
            UIManager.UIOperate.Show, UIManager.UIType.NFC_PhoneShopping, UIManager.CanvasType.CanvasTop);
    }

    public void OnNSClilck()
    {
        if(!SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced(_nsID))
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(
                UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "这个好像需要异次元召唤才能解锁呢", UIMessageBoxBtnStat.ok, null);
            return;
        }
        // This menu is hidden before the game starts, unlike the football, egg and ice handlers,
        // which leave it shown.
        OnCloseClick();
        SingletonMonoBehaviour<GameManager>.Instance.PlaySmallGameSwitch();
    }

    public void OnPeachClick()
    {
        if (!SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced(_peachID))
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(
                UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "这个好像需要异次元召唤才能解锁呢", UIMessageBoxBtnStat.ok, null);
            return;
        }
        // Like shopping, peach opens another top-canvas panel rather than a game.
        SingletonMonoBehaviour<UIManager>.Instance.Command(
            UIManager.UIOperate.Show, UIManager.UIType.NFC_PeachFlower, UIManager.CanvasType.CanvasTop);
    }

    public void OnIceClick()
    {
        if (!SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.Record.IsItemPlaced(_iceID))
        {
            SingletonMonoBehaviour<UIManager>.Instance.Command(
                UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "这个好像需要异次元召唤才能解锁呢", UIMessageBoxBtnStat.ok, null);
            return;
        }
        // Ice starts its game directly and leaves this menu shown.
        SingletonMonoBehaviour<GameManager>.Instance.PlaySmallGameIcecream();
    }
}
