/*
 * On click, only shows an OK message box saying the new apartment is still being prepared.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

//新楼功能
public class ElementNewApartmentRender : MonoBehaviour, GameRender {
	public void OnClick() {
		SingletonMonoBehaviour<UIManager>.Instance.Command( UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "新公寓楼还在筹建中，再等等吧", UIMessageBoxBtnStat.ok, null );
	}
}
