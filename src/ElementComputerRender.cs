/*
 * On click, opens the clerk management UI on the top canvas.
 */
using UnityEngine;

//处理计算机物件的点击
public class ElementComputerRender : MonoBehaviour, GameRender {
	public void OnClick() {
		SingletonMonoBehaviour<UIManager>.Instance.Command( UIManager.UIOperate.Show, UIManager.UIType.ClerkManage, UIManager.CanvasType.CanvasTop );
	}
}
