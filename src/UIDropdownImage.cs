/*
 * A Dropdown that passes its template to _onShown, when one is set, after the base class handles a
 * submit or a click.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIDropdownImage : Dropdown
{
	public Action<RectTransform> _onShown;

	public override void OnSubmit(BaseEventData eventData)
	{
		base.OnSubmit(eventData);
		if (this._onShown != null)
		{
			this._onShown(base.template);
		}
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		base.OnPointerClick(eventData);
		if (this._onShown != null)
		{
			this._onShown(base.template);
		}
	}
}
