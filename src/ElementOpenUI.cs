/*
 * On click, shows the inspector-chosen UI, on the top canvas unless another canvas is set.
 */
using UnityEngine;

public class ElementOpenUI : MonoBehaviour, GameRender {
	public UIManager.UIType _uiType;
	public UIManager.CanvasType _canvasType = UIManager.CanvasType.CanvasTop;
	public void OnClick() {
		SingletonMonoBehaviour<UIManager>.Instance.Command( UIManager.UIOperate.Show, _uiType, _canvasType );
	}
}
