/*
 * Click target for a decorable module. It looks up the apartment's current Reform worker and opens
 * a message box, and the answer in that box decides the job. With no worker, the box leads to
 * clerk management. If the worker is busy on this module, confirming cancels the job. Otherwise
 * confirming assigns this module through SetDecorationWork. _agent keeps the worker id between the
 * click and the dialog callback.
 */
using UnityEngine;

public class DecorationRender : MonoBehaviour, GameRender {
	// Show 和 Agent，通过模块判断猫咪
	[HideInInspector] public int _module;
	
	// 记录当前装修的猫
	protected int _agent;
	//点击安排猫咪装修这里
	public void OnClick() {
		// 没有猫咪装修工
		_agent = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetCurrentWorker(ApartmentData.WorkType.Reform);
		// An id of 0 means no reform worker is assigned.
		if( _agent == 0 ) {
			SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage
				, "需要安排一个负责装修的猫咪!", UIMessageBoxBtnStat.ok, new UIMessageBox.UIDialogCallBack( OnMessageNoAgentClick ) );
			return;
		}

		// If ClerkGet finds no clerk for the id, the click does nothing.
		AgentClerkData agent = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet( _agent );
		if( null != agent ) {
			// 当前正在改造
			if( agent._workTimer > 0 ) {
				// 当前正在改造这个地方
				if( agent._reformModule == _module) {
					SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage
						, "猫咪正在装修这里，要取消吗?", UIMessageBoxBtnStat.ok_cancel, new UIMessageBox.UIDialogCallBack( OnMessageEndAgentClick ) );
				}
				else {
					SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage
						, "猫咪正在装修另一个地方，确定要改为装修这里?", UIMessageBoxBtnStat.ok_cancel, new UIMessageBox.UIDialogCallBack( OnMessageChangeAgentClick ) );
				}
			}
			else {
				SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.MessageBox, UIManager.CanvasType.CanvasMessage
					, "确定要让猫咪装修这里?", UIMessageBoxBtnStat.ok_cancel, new UIMessageBox.UIDialogCallBack( OnMessageDoAgentClick ) );
			}
		}
	}

	//没有猫咪，无法进入装修，打开员工管理去安排任务
	private void OnMessageNoAgentClick(UIMessageBoxBtnStat stat) {
		// Opens ClerkManage whichever button was pressed.
		SingletonMonoBehaviour<UIManager>.Instance.Command( UIManager.UIOperate.Show, UIManager.UIType.ClerkManage, UIManager.CanvasType.CanvasTop );
	}
	private void OnMessageEndAgentClick(UIMessageBoxBtnStat stat) {
		if( stat == UIMessageBoxBtnStat.ok ) {
			// Setting the timer to zero ends the job; the clerk is looked up again from the stored
			// id.
			SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet( _agent )._workTimer = 0;
		}
	}
	private void OnMessageChangeAgentClick(UIMessageBoxBtnStat stat) {
		if( stat == UIMessageBoxBtnStat.ok ) {
			SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet( _agent ).SetDecorationWork( _module );
		}
	}
	private void OnMessageDoAgentClick(UIMessageBoxBtnStat stat) {
		if( stat == UIMessageBoxBtnStat.ok ) {
			SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet( _agent ).SetDecorationWork( _module );
		}
	}
}
