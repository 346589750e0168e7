/*
 * On click, shows the Station area and then opens the Apartment UI on the normal canvas.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

//猫记功能
public class ElementCatYardRender : MonoBehaviour, GameRender {
	public void OnClick() {
		SingletonMonoBehaviour<GameRenderManager>.Instance.ShowArea( EnumArea.Station, false );
		SingletonMonoBehaviour<UIManager>.Instance.Command( UIManager.UIOperate.Show, UIManager.UIType.Apartment, UIManager.CanvasType.CanvasNormal );
	}
}
