/*
 * Renders one module's item slots, one child per configured item, marking which are bought and
 * which skin is worn. Clicking a bought, unworn slot sets that item as the module's skin and
 * refreshes the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlaceManageItem : MonoBehaviour {
	protected int _module;

	public void Show (LuaManager.CfgModule cfg) {
		_module = cfg.ID;
		var placeManageData = SingletonSpawningMonoBehaviour<GameManager>.Instance.game.Apartment.GetModuleData(cfg.ID);
		// exist turns false after the slot matching itemID, e.g. items [a, b, c] with itemID b
		// show a and b bright, while c is faded and marked unbought.
		var exist = null != placeManageData;
		for (int i = 0; i < cfg.items.Length; i++) {
			// The item needs at least as many children as cfg.items has entries.
			Transform child = transform.GetChild(i);
			child.gameObject.name = cfg.items[i].ToString();
			var itemInfo = child.GetComponent<UIItemInfo>();
			var itemInfoRect = itemInfo._icon.GetComponent<RectTransform>();
			var isDress = false;
			Utility.SetActive(child.GetChild(4).gameObject, !exist); // 未购买
			itemInfo.Show(cfg.items[i]);
			// The icon is capped at 170×170 after Show sizes it.
			if (itemInfoRect.sizeDelta.x > 170 || itemInfoRect.sizeDelta.y > 170)
				itemInfoRect.sizeDelta = new Vector2(170, 170);
			if (exist) {
				itemInfo._icon.color = Color.white;
				isDress = placeManageData.Skin == cfg.items[i];
				if (placeManageData.itemID == cfg.items[i])
					exist = false;
			} else {
				itemInfo._icon.color = new Color(1, 1, 1, 0.2f);
			}
			Utility.SetActive(child.GetChild(0).gameObject, isDress); // 当前装扮中
			Utility.SetActive(child.GetChild(3).gameObject, isDress); // 可更换皮肤标记
		}
	}

	public void OnItemClick (GameObject item) {
		// Clicks are ignored unless SelfSave is set.
		if (!SingletonSpawningMonoBehaviour<GameManager>.Instance.SelfSave)
			return;
		if (item.transform.GetChild(0).gameObject.activeSelf) // 装扮中
			return;
		if (item.transform.GetChild(4).gameObject.activeSelf) // 未购买
			return;
		// The slot name set in Show holds the item ID, which is parsed back here.
		SingletonSpawningMonoBehaviour<GameManager>.Instance.game.Apartment.GetModuleData(_module).itemSkin = int.Parse(item.name);
		Show(SingletonSpawningMonoBehaviour<LuaManager>.Instance.GetCfgModule(_module));
		SingletonMonoBehaviour<GameRenderManager>.Instance.RefreshArea();
	}
}
