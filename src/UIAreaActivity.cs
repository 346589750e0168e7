/*
 * Shows the icon of the apartment's active activity, loaded from Texture/Activity/ plus its ID. On
 * close, if the view is on that activity's area, it returns to the hall.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIAreaActivity : UIBaseFullRect
{
    public Image _icon;

    public override void Open(params object[] param)
    {
        base.Open(param);
        int id = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetActivedActivity();
        _icon.sprite = ResourceManager.Load<Sprite>("Texture/Activity/" + id);
    }

    public void OnCloseClick()
    {
        int id = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetActivedActivity();
        LuaManager.CfgActivity cfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgActivity(id);
        // The config is looked up again here rather than kept from Open. A null config skips the
        // area switch, but the panel still closes.
        if (cfg != null && cfg.area == SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentAreaType)
        {
            SingletonMonoBehaviour<GameRenderManager>.Instance.ShowArea(EnumArea.Hall);
        }
        Close();
    }

    private void Close()
    {
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.AreaActivity, UIManager.CanvasType.CanvasNormal);
    }
}
