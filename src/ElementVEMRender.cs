/*
 * Opens the SupplierSelect UI on click and hides it again whenever this object is disabled.
 */
using UnityEngine;

public class ElementVEMRender : MonoBehaviour, GameRender {
	private void OnDisable() {
		// When no UIManager instance is available, the hide is skipped.
		if( null != SingletonMonoBehaviour<UIManager>.Instance ) {
			SingletonMonoBehaviour<UIManager>.Instance.Command( UIManager.UIOperate.Hide, UIManager.UIType.SupplierSelect, UIManager.CanvasType.CanvasTop );
		}
	}

	public void OnClick() {
		SingletonMonoBehaviour<UIManager>.Instance.Command( UIManager.UIOperate.Show, UIManager.UIType.SupplierSelect, UIManager.CanvasType.CanvasTop );
	}
}
