/*
 * Sets the fill's width to the container's width times the given fraction, unclamped, keeping the
 * fill's height.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICustomProgressBar : MonoBehaviour
{
	public RectTransform _container;
	public RectTransform _progress;

	public void Show(float progress)
	{
		_progress.sizeDelta = new Vector2(_container.sizeDelta.x * progress, _progress.sizeDelta.y);
	}
}
