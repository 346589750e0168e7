/*
 * Click target that runs the UnityEvent assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class SceneRender : MonoBehaviour, GameRender {
	public UnityEvent _action;

	//得到点击事件
	public void OnClick() {
		_action.Invoke();
	}
}
