/*
 * Each click toggles the linked light object on or off.
 */
using UnityEngine;

public class ElementLightSwitch : MonoBehaviour, GameRender {
	public GameObject _light;
	public void OnClick() {
		_light.SetActive( !_light.activeSelf );
	}
}
