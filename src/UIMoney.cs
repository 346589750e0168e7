/*
 * Shows the game's money as text, set on Open and again whenever Refresh is called.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
public class UIMoney : UIBaseFullRect {
    public Text _txtMoney;

    public override void Open(params object[] param)
    {
        base.Open(param);
        ShowMoney();
    }

    private void ShowMoney()
    {
        _txtMoney.text = SingletonMonoBehaviour<GameManager>.Instance.game.Money.ToString();
    }
    public override void Refresh()
    {
        ShowMoney();
    }
}
