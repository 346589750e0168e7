/*
 * On click, pulses the object up to scale 1.2 and back over two 0.25-second tweens, and has
 * AudioManager change the background music.
 */
using UnityEngine;
using DG.Tweening;

public class ElementMusicRender : MonoBehaviour, GameRender {
	public void OnClick() {
		transform.DOScale( new Vector3( 1.2f, 1.2f, 1.2f ), 0.25f ).SetEase( Ease.OutBack ).onComplete = delegate() {
			transform.DOScale( new Vector3( 1f, 1f, 1f ), 0.25f ).SetEase( Ease.OutBack );
		};
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.ChangeBGM();
	}
}
