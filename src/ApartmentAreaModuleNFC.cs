/*
 * Runs a clicked apartment module's action, chosen by its NFC kind: Egg, Switch and Icecream start
 * small games, Phone and Peach open panels on the top canvas, and Money collects bananas from the
 * money tree.
 */
using System;
using UnityEngine;

public class ApartmentAreaModuleNFC : ApartmentAreaModule
{
    public enum NFC
    {
        Peach,
        Money,
        Phone,
        Egg,
        Switch,

        Icecream
    }
    public NFC _nfc;

    public override void OnClick()
    {
        switch (_nfc)
        {
            case NFC.Egg:
                GameManager.Instance.PlaySmallGameFriedEgg();
                break;

            case NFC.Switch:
                GameManager.Instance.PlaySmallGameSwitch();
                break;

            case NFC.Phone:
                UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.NFC_PhoneShopping, UIManager.CanvasType.CanvasTop);
                break;

            case NFC.Peach:
                UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.NFC_PeachFlower, UIManager.CanvasType.CanvasTop);
                break;

            case NFC.Money:
                {
                    // Without SelfSave the Money click does nothing at all, with no reward and no
                    // hint.
                    if (!GameManager.Instance.SelfSave)
                        break;

                    int count = 0;
                    // Game ID 6 is the money tree's reward slot; with score 1, SettleReward pays
                    // the reward of the highest phase whose threshold is at most 1, or the last
                    // phaseReward entry if none is.
                    if (GameManager.Instance.game._sggameData.MoneyTreeReward > 0)
                    {
                        count = GameManager.Instance.game._sggameData.SettleReward(6, 1, BagItemData.Type.Banana);
                    }

                    // A count of zero means the remaining limit was empty or the config paid
                    // nothing, so a hint message is shown instead of the money effect.
                    if (count > 0)
                    {
                        AudioManager.Instance.PlayAudioEffect(AudioNameEnum.CollectMoney);
                        UIManager.Instance.ShowMoneyEffectWorld(true, transform.position, null);
                    }
                    else
                    {
                        UIManager.Instance.ShowHint("摇钱树都秃噜了，没得香蕉啦！等等再来吧~");
                    }
                }
                break;

            case NFC.Icecream:
                GameManager.Instance.PlaySmallGameIcecream();
                break;
        }
    }
}
