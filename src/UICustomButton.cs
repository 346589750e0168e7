/*
 * A Button that also raises press and release events after the base handling, and clears all three
 * of its events in one call.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UICustomButton : Button
{
	public UnityEvent onPointerDown
	{
		get;
		set;
	}

	public UnityEvent onPointerUp
	{
		get;
		set;
	}

	/// <summary>
	/// The events are created here, so they are null before Awake runs.
	/// </summary>
	protected override void Awake()
	{
		onPointerDown = new UnityEvent();
		onPointerUp = new UnityEvent();
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		base.OnPointerDown(eventData);
		if(null!= onPointerDown)
		{
			onPointerDown.Invoke();
		}
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		base.OnPointerUp(eventData);
		if (null != onPointerUp)
		{
			onPointerUp.Invoke();
		}
	}

	public void RemoveAllListeners()
	{
		onClick.RemoveAllListeners();
		onPointerDown.RemoveAllListeners();
		onPointerUp.RemoveAllListeners();
	}
}
