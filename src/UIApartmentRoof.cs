/*
 * Handles the roof-area screen's close action: it plays a click sound, hides itself, brings back
 * the apartment HUD and living-room panel on their canvases, and switches the rendered area back
 * to the hall.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIApartmentRoof : UIBaseFullRect
{
	#region Unity Method

	#endregion

	#region Base Method
	public override void Open(params System.Object[] param)
	{
		base.Open(param);
	}

	public void OnCloseClick()
	{
		AudioManager.Instance.PlayAudioEffect(AudioNameEnum.Click, false, 0, 1);

		UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.AreaRoof, UIManager.CanvasType.CanvasTop);
		UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Apartment, UIManager.CanvasType.CanvasNormal);
		UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.LivingRoom, UIManager.CanvasType.CanvasTop);
		GameRenderManager.Instance.ShowArea(EnumArea.Hall, false);
	}
	#endregion
}
