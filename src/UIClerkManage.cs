/*
 * A full-screen panel for assigning clerks to work slots by drag and drop. Open and Refresh
 * rebuild two lists. One holds the slot views for the game's available works. The other holds
 * cards for clerks that are idle or exploring. A card's drag handlers call BeginDrag, Drag and
 * EndDrag, which move a floating copy of the clerk and, on drop, choose a dialog type. The dialog
 * calls back into DoManage to change the apartment data and redraw both lists. _dressChange is set
 * by the detail panel and checked on close to decide whether the apartment's agents are redrawn.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class UIClerkManage : UIBaseFullRect
{
	/// <summary>
	/// Slot views, one per available work. Entry 0 is also the template for any extra slots cloned
	/// at runtime, so the list must hold at least one view.
	/// </summary>
	public List<UIClerkWorkPosition> _works;
	/// <summary>
	/// Clerk cards in the same template pattern as _works: entry 0 is cloned when more cards are
	/// needed, and surplus cards are hidden.
	/// </summary>
	public List<UIAgentInfo> _agents;
	/// <summary>
	/// Floating copy of the dragged clerk. EndDrag uses its world position to find the slot it was
	/// dropped on.
	/// </summary>
	public UIAgentInfo _dragItem;
	public UIClerkManageDialog _dialog;
	public UIClerkManageDetail _detail;
	/// <summary>
	/// World-space radius around a slot's position within which a drop counts as landing on that
	/// slot.
	/// </summary>
	public float _setWorkDistance = 1.0f;

	[HideInInspector]
	public bool _dressChange;

	protected float _coef;

	void Awake()
	{
		// Converts screen pixels to units based on a 1080-wide reference. For example, a
		// 2160-pixel-wide screen gives 0.5, so a pointer at x = 1000 places the drag item at 500.
		_coef = 1080.0f / Screen.width;
		Utility.SetActive(_detail.gameObject, false);
	}

	public override void Open(params object[] param)
	{
		base.Open(param);
		_dressChange = false;
		Refresh();
	}

	public override void Refresh()
	{
		base.Refresh();
		RefreshWork();
		RefreshClerks();
	}
	
	private void RefreshWork()
	{
		// Each slot shows the work at the same index in _avaliableWorks. EndDrag relies on this
		// alignment when it turns a slot index back into a work type.
		for (int i = 0; i < SingletonMonoBehaviour<GameManager>.Instance.game._avaliableWorks.Count; i++)
		{
			if (i >= _works.Count)
			{
				UIClerkWorkPosition p = GameObject.Instantiate<UIClerkWorkPosition>(_works[0]);
				Utility.SetParent(p.transform, _works[0].transform.parent);
				_works.Add(p);
			}

			_works[i].Show(SingletonMonoBehaviour<GameManager>.Instance.game._avaliableWorks[i]);
		}
	}

	private void RefreshClerks()
	{
		List<int> clerkData = new List<int>();
		foreach (KeyValuePair<int, AgentClerkData> kvp in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllClerks())
		{
			// Only clerks with no work or on exploration get a card. Clerks already placed in a
			// slot appear in that slot instead.
			if (kvp.Value._work == ApartmentData.WorkType.None || kvp.Value._work == ApartmentData.WorkType.Explore)
			{
				clerkData.Add(kvp.Key);
			}
		}

		for (int i = 0; i < clerkData.Count; i++)
		{
			if (i >= _agents.Count)
			{
				UIAgentInfo p = GameObject.Instantiate<UIAgentInfo>(_agents[0]);
				Utility.SetParent(p.transform, _agents[0].transform.parent);
				_agents.Add(p);
			}

			// The card's name is set to the clerk ID so the card can be identified by ID.
			_agents[i].name = clerkData[i].ToString();
			_agents[i].Show(true, clerkData[i], false, null);
			_agents[i].gameObject.SetActive(true);
			_agents[i].GetComponentInChildren<UIClerkManageItem>().Show(clerkData[i]);
		}

		// Cards past the current clerk count are hidden rather than destroyed so they can be
		// reused on the next refresh.
		for (int i = clerkData.Count; i < _agents.Count; i++)
		{
			_agents[i].gameObject.SetActive(false);
		}
	}

	public void BeginDrag(int id)
	{
		// Exploring clerks cannot be dragged. EndDrag makes the same check, so the drag item is
		// neither shown nor needs hiding.
		if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetClerkWork(id) == ApartmentData.WorkType.Explore)
		{
			return;
		}
		_dragItem.Show(true, id, false, null);
		_dragItem.gameObject.SetActive(true);
	}

	public void Drag(PointerEventData data)
	{
		_dragItem.GetComponent<RectTransform>().anchoredPosition = new Vector2(data.position.x * _coef, data.position.y * _coef);
	}
	
	public void EndDrag(int id)
	{
		if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetClerkWork(id) == ApartmentData.WorkType.Explore)
		{
			return;
		}
		
		float distance = float.MaxValue;
		int workIndex = -1;
		// Finds the nearest slot and keeps its index only if it is within _setWorkDistance. For
		// example, with distances 3, 0.8 and 0.5 and a threshold of 1, the result is the third
		// slot. If every slot is farther than 1, the result stays at -1.
		for (int i = 0; i < _works.Count; i++)
		{
			float d = Vector3.Distance(_works[i].transform.position, _dragItem.transform.position);
			if (d < distance)
			{
				distance = d;
				if (distance <= _setWorkDistance)
				{
					workIndex = i;
				}
			}
		}
		
		if (workIndex >= 0)
		{
			int otherId = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetCurrentWorker(SingletonMonoBehaviour<GameManager>.Instance.game._avaliableWorks[workIndex]);
			// Dropping a clerk back on its own slot does nothing.
			if (otherId != id)
			{
				// A worker ID of 0 or less is treated as an empty slot.
				if (otherId > 0)
				{
					// An occupant of the slot plus a hired dragged cat means a swap; a dragged cat
					// no longer hired gets the replace dialog, which then leaves the slot as it is.
					if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(id) != null)
					{
						_dialog.Show(UIClerkManageDialog.DialogType.Exchange, id, otherId, workIndex);
					}
					else
					{
						_dialog.Show(UIClerkManageDialog.DialogType.Replace, id, otherId, workIndex);
					}
				}
				else
				{
					_dialog.Show(UIClerkManageDialog.DialogType.Hire, id, 0, workIndex);
				}
			}
		}
		else
		{
			// A drop away from every slot offers to fire only clerks who hold a real work. Idle or
			// exploring clerks dropped there are ignored. index is -1 here, and Fire does not use
			// it.
			switch (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetClerkWork(id))
			{
				case ApartmentData.WorkType.None:
				case ApartmentData.WorkType.Explore:
					break;
				default:
					_dialog.Show(UIClerkManageDialog.DialogType.Fire, id, 0, workIndex);
					break;
			}
		}

		_dragItem.gameObject.SetActive(false);
	}

	/// <summary>
	/// Applies the confirmed dialog action. id1 is the dragged clerk, id2 is the slot's current
	/// worker, and index selects the work in _avaliableWorks.
	/// </summary>
	public void DoManage(UIClerkManageDialog.DialogType type, int id1, int id2, int index)
	{
		switch (type)
		{
			case UIClerkManageDialog.DialogType.Hire:
				AgentClerkData clerkData = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(id1);
				if (clerkData != null)
				{
					SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.SetClerkWork(id1, SingletonMonoBehaviour<GameManager>.Instance.game._avaliableWorks[index]);
				}
				else
				{
					// A clerk not yet hired is added to the apartment before the work is assigned.
					SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkAdd(id1);
					SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.SetClerkWork(id1, SingletonMonoBehaviour<GameManager>.Instance.game._avaliableWorks[index]);
				}
				break;
			case UIClerkManageDialog.DialogType.Replace:
				if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(id1) == null)
				{
					break;
				}
				SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.SetClerkWork(id1, SingletonMonoBehaviour<GameManager>.Instance.game._avaliableWorks[index]);
				SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.SetClerkWork(id2, ApartmentData.WorkType.None);
				break;
			case UIClerkManageDialog.DialogType.Fire:
				SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.SetClerkWork(id1, ApartmentData.WorkType.None);
				break;
			case UIClerkManageDialog.DialogType.Exchange:
				// The dragged clerk's old work is read before it is overwritten, so the displaced
				// worker can take it over. Reversing these steps would give both clerks the new
				// work.
				ApartmentData.WorkType work = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetClerkWork(id1);
				SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.SetClerkWork(id1, SingletonMonoBehaviour<GameManager>.Instance.game._avaliableWorks[index]);
				SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.SetClerkWork(id2, work);
				break;
		}
		
		RefreshWork();
		RefreshClerks();
	}

	public void OnCloseClick()
	{
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
		SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.ClerkManage, UIManager.CanvasType.CanvasTop);
		// Agents in the rendered apartment are redrawn only if the detail panel changed a clerk's
		// dress or visibility while this panel was open.
		if (_dressChange)
		{
			SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.RefreshAgents();
		}
	}
}
