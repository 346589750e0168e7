/*
 * On click, switches the scene to the area set in the inspector.
 */
using UnityEngine;

public class ElementOpenArea : MonoBehaviour, GameRender {
	public EnumArea _area;
	public void OnClick() {
		SingletonMonoBehaviour<GameRenderManager>.Instance.ShowArea( _area, false );
	}
}
