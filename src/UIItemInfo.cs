/*
 * Fills optional icon, name, price and description widgets for one module item ID. The icon path
 * is built from the current scene image type and the ID, and the texts come from the item config.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIItemInfo : MonoBehaviour
{
	public bool _nativeSize = false;
	public Image _icon;
	public Text _name;
	public Text _cost;
	public Text _desc;

	public void Show(int id)
	{
		// Unassigned widgets are skipped. If the ID has no config, only the icon changes and the
		// texts keep their previous values.
		if (null != _icon)
		{
			_icon.sprite = ResourceManager.Load<Sprite>(string.Format("Texture/Item/{0:S}/{1:S}", SingletonMonoBehaviour<GameManager>.Instance.GetImageSceneType(), id.ToString()));
			if (_nativeSize)
			{
				_icon.SetNativeSize();
			}
		}
		var cfgModuleItem = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgModuleItem(id);
		if (cfgModuleItem != null)
		{
			if (null != _name)
			{
				_name.text = cfgModuleItem.name;
			}
			if (null != _cost)
			{
				_cost.text = cfgModuleItem.price.ToString();
			}
			if (null != _desc)
			{
				// The description depends on the item's effect, and only MoneyAdd inserts the
				// config's param value into the text.
				switch (cfgModuleItem.effect)
				{
				case EnumItemEffect.MoneyAdd:
					_desc.text = "每十分钟可以产出" + cfgModuleItem.param + "香蕉";
					break;
				case EnumItemEffect.PurchaseAdd:
					_desc.text = "可以卖东西给住客，赚点小外快";
					break;
				default:
					_desc.text = "没什么特别的。";
					break;
				}
			}
		}
	}
}
