/*
 * On click, opens the NFC UI on the top canvas. If the cat boat has appeared or holds an NFC id
 * above zero, an OK message box is shown instead.
 */
using UnityEngine;

public class ElementNFCRender : MonoBehaviour, GameRender {
	public void OnClick() {
		if( SingletonMonoBehaviour<GameManager>.Instance.game._catBoat._appear == true || SingletonMonoBehaviour<GameManager>.Instance.game._catBoat._nfcID > 0 ) {
			SingletonMonoBehaviour<UIManager>.Instance.Command( UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage, "港口里已经停靠了猫船了哦，要空出来才能召唤呢", UIMessageBoxBtnStat.ok, null );
			return;
		}
		SingletonMonoBehaviour<UIManager>.Instance.Command( UIManager.UIOperate.Show, UIManager.UIType.NFC, UIManager.CanvasType.CanvasTop );
	}
}
