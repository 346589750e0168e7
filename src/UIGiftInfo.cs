/*
 * Fills optional gift widgets from one gift id: the sprite found by the id as text, the name and
 * description from the gift config, and the bag count shown as "x" plus the number. Any widget
 * left unassigned is skipped.
 */
using System;
using UnityEngine.UI;
using UnityEngine;

public class UIGiftInfo : MonoBehaviour
{
    public Image _icon;
    public Text _name;
    public Text _amount;
    public Text _desc;
    public bool _nativeSize = true;

    public void Show(int id)
    {
        if (null != _icon)
        {
            _icon.sprite = ResourceManager.FindSprite("Texture/Gift/Gift", id.ToString());
            if (_nativeSize)
            {
                // Skipped when _nativeSize is false, so the layout's own size is kept.
                _icon.SetNativeSize();
            }
        }
        if (null != _name)
        {
            _name.text = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgGift(id).name;
        }
        if (null != _amount)
        {
            _amount.text = "x" + SingletonMonoBehaviour<GameManager>.Instance.game._bag.GetBagItemAmount(BagItemData.Type.Gift, id);
        }
        if (null != _desc)
        {
            _desc.text = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgGift(id).desc;
        }
    }
    void OnPostRender()
    {
    }
}
