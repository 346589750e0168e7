/*
 * Draws progress over a bar split into equal segments given by _split. Show finds the segment
 * holding the fraction and sets the fill to that segment's start plus its filled part. test steps
 * Show from 0 to 1 in tenths, one per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICustomProgressBarSplit : MonoBehaviour
{
	public RectTransform _container;
	public RectTransform[] _split;

	public RectTransform _progress;
	float[] _splitWeight;

	IEnumerator test()
	{
		Show(0);
		yield return new WaitForSeconds(1f);
		Show(.1f);
		yield return new WaitForSeconds(1f);
		Show(.2f);
		yield return new WaitForSeconds(1f);
		Show(.3f);
		yield return new WaitForSeconds(1f);
		Show(.4f);
		yield return new WaitForSeconds(1f);
		Show(.5f);
		yield return new WaitForSeconds(1f);
		Show(.6f);
		yield return new WaitForSeconds(1f);
		Show(.7f);
		yield return new WaitForSeconds(1f);
		Show(.8f);
		yield return new WaitForSeconds(1f);
		Show(.9f);
		yield return new WaitForSeconds(1f);
		Show(1f);
		yield return new WaitForSeconds(1f);
		
	}
	private void OnEnable()
	{
	}

	public void Show(float progress)
	{
		_splitWeight = new float[_split.Length];
		for (int i = 0; i < _splitWeight.Length; ++i)
		{
			_splitWeight[i] = 1f / (_splitWeight.Length);
		}
		progress = Mathf.Clamp(progress, 0, 1);

		// With 4 segments and progress 0.6, two segments are passed, leaving 0.1 in segment 2, so
		// the width is that segment's x plus 0.4 of its width.
		int PreSplit = 0;
		for (int i = 0; i < _splitWeight.Length; ++i)
		{
			if (progress <= _splitWeight[i])
			{
				break;
			}
			PreSplit = i + 1;
			progress -= _splitWeight[i];
			// If rounding leaves a remainder just above the last weight, the last segment is shown
			// full.
			if(i == _splitWeight.Length-1)
			{
				PreSplit  = i;
				progress = _splitWeight[i];
				break; 
			}
		}
		_progress.sizeDelta = new Vector2(_split[PreSplit].anchoredPosition.x + _split[PreSplit].sizeDelta.x * _splitWeight.Length * progress, _progress.sizeDelta.y);

	}
}
