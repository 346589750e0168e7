/*
 * Stacks this object's children in a column or row each LateUpdate, in edit mode too, and can
 * resize a container to their total length. Only active children add to the spacing, though every
 * child is positioned. The child list is built in Init, so children added later are left out until
 * Init runs again.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UIContentResize : MonoBehaviour {

	public bool _horizontal;//横向排列
	/// <summary>
	/// Per-child offset on the cross axis: x when stacking vertically, y when stacking
	/// horizontally.
	/// </summary>
	public float[] _posX = new float[0];
	List<RectTransform> _views;
	public RectTransform _container;//为ScrollView预留
	public int gap = 0;
	// Use this for initialization
	void Awake()
	{
		Init();
	}

	public void Init()
	{
		_views = new List<RectTransform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			_views.Add(transform.GetChild(i).GetComponent<RectTransform>());
		}
		LateUpdate();
	}

	void LateUpdate () {

		if (!_horizontal)
		{
			// Example with heights 50, 30 (inactive) and 40 and gap 5: children land at y 0, -55
			// and -55, and the container gets 55 + 45 - 5 = 95.
			for (int i=0; i < _views.Count; ++i)
			{
				float y = 0;
				for (int j = 0; j < i; ++j)
				{
					if (_views[j].gameObject.activeSelf)
					{
						y += _views[j].sizeDelta.y + gap;
					}
				}
				if (null != _posX && _posX.Length > i)
				{
					_views[i].anchoredPosition = new Vector2(_posX[i], -y);
				}
				else
				{
					_views[i].anchoredPosition = new Vector2(0, -y);
				}
			}
			if (_container != null)
			{
				float y = 0;
				for (int i = 0; i < _views.Count; ++i)
				{
					if (_views[i].gameObject.activeSelf)
					{
						y += _views[i].sizeDelta.y + gap;
					}
				}
				// The gap after the last active child is dropped.
				_container.sizeDelta = new Vector2(_container.sizeDelta.x, y - gap);
			}
		}
		else
		{
			for (int i = 0; i < _views.Count; ++i)
			{
				float x = 0;
				for (int j = 0; j < i; ++j)
				{
					if (_views[j].gameObject.activeSelf)
					{
						x += _views[j].sizeDelta.x + gap;
					}
				}
				if (null != _posX && _posX.Length > i)
				{
					_views[i].anchoredPosition = new Vector2(x, _posX[i]);
				}
				else
				{
					_views[i].anchoredPosition = new Vector2(x, 0);
				}
			}

			if (_container != null)
			{
				float x = 0;
				for (int i = 0; i < _views.Count; ++i)
				{
					if (_views[i].gameObject.activeSelf)
					{
						x += _views[i].sizeDelta.x + gap;
					}
				}
				_container.sizeDelta = new Vector2(x - gap, _container.sizeDelta.y);
			}
		}
	}
}
