/*
 * Clickable object that forwards a click to its inspector-set UnityEvent.
 */
using UnityEngine;
using UnityEngine.Events;

//可视化的元素
public class CustomCollider : MonoBehaviour, GameRender {
	public UnityEvent _event;
	//得到响应事件
	public void OnClick() { 
		if( _event != null ) {
			_event.Invoke();
		}
	}
}
