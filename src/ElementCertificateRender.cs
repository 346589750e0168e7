/*
 * On click, hides the World UI on the top canvas and switches the scene to the Achive area.
 */
using UnityEngine;

public class ElementCertificateRender : MonoBehaviour, GameRender {
	public void OnClick() {
		SingletonMonoBehaviour<UIManager>.Instance.Command( UIManager.UIOperate.Hide, UIManager.UIType.World, UIManager.CanvasType.CanvasTop );
		SingletonMonoBehaviour<GameRenderManager>.Instance.ShowArea( EnumArea.Achive, false );
	}
}
