/*
 * Opening the achievement panel only shows a message box saying achievements are locked, then
 * hides the panel again.
 */
using UnityEngine;

public class UIAchivement : UIBaseFullRect
{
	public override void Open(params object[] param)
	{
		base.Open(param);
		object[] msgParam = new object[] { "成就尚未解锁", UIMessageBoxBtnStat.ok, null };
		SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, msgParam);

		SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Achivement, UIManager.CanvasType.CanvasTop);
	}
}
