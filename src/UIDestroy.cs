/*
 * Confirmation panel for removing the item from an apartment module. Open takes the module data
 * from param[0] and shows its item, confirming zeroes that item ID and redraws the area, and
 * closing only hides the panel.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIDestroy : UIBaseFullRect
{
	public UIItemInfo _info;
	protected ApartmentModuleData _itemData;

	public override void Open(params object[] param)
	{
		base.Open(param);
		_itemData = (ApartmentModuleData)param[0];
		_info.Show(_itemData.itemID);
	}

	public void OnConfirmClick()
	{
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
		SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Destroy, UIManager.CanvasType.CanvasTop);
		// The ID is cleared after the hide command and before RefreshArea, so the redraw sees the
		// module with no item.
		_itemData.itemID = 0;
		SingletonMonoBehaviour<GameRenderManager>.Instance.RefreshArea();
	}

	public void OnCloseClick()
	{
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
		SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Destroy, UIManager.CanvasType.CanvasTop);
	}
}
