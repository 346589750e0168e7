/*
 * A slide-up panel for one clerk's dress and name. Show loads the clerk, copies its equipped
 * dresses into a temporary selection, and fills a scroll list with the dress category picked by
 * the tab buttons. Clicking a dress toggles it in the temporary selection only. Hide then equips
 * and unequips whatever differs and refreshes the manage panel. Refresh redraws the name, the
 * preview and the work bonuses. The bonus list is built from the clerk's equipped dresses, not
 * from the temporary selection.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIClerkManageDetail : MonoBehaviour
{
	public UIClerkManage _manage;
	public GameObject _showDress;
	public GameObject _hideDress;
	public RectTransform _panel;
	public List<UIBagButton> _buttons;
	public UIAgentInfo _clerkAnim;
	public GameObject _bonusEmpty;
	public List<Transform> _bonusItems;
	public UIScrollView2 _dressScroll;
	public Text _name;
	public InputField _input;

	protected int _id;
	/// <summary>
	/// Dress category tab, starting at 1. Dress IDs carry their category as ID / 1000: 1 is
	/// glasses, 2 is hat and 3 is neck tie.
	/// </summary>
	protected int _typeIndex;
	protected AgentClerkData _clerk;
	/// <summary>
	/// Dresses listed in the scroll for the current category.
	/// </summary>
	protected List<int> _avaliableDresses;
	protected List<BonusData> _bonusData;
	/// <summary>
	/// Pending dress choice as [hat, neck tie, glasses]. Hide compares it index by index with
	/// GetDresses(), so both must use the same slot order.
	/// </summary>
	protected List<int> _tempDressData;

	void Awake()
	{
		_input.onEndEdit.AddListener(OnInputEnd);
		_dressScroll.Init(OnDressItemUpdate);
		_typeIndex = 1;
		for (int i = 0; i < _buttons.Count; i++)
		{
			// Tabs are counted from 1 and buttons from 0, so button i is lit when it matches
			// _typeIndex - 1.
			if (i == (_typeIndex - 1))
			{
				_buttons[i].SetButtonEnable();
			}
			else
			{
				_buttons[i].SetButtonDisable();
			}
		}
	}

	/// <summary>
	/// Scroll item callback. During initialisation it hides the item. Otherwise it fills the item
	/// when index falls inside _avaliableDresses, and returns true only when the item is shown.
	/// </summary>
	protected bool OnDressItemUpdate(bool init, int index, GameObject item)
	{
		if (init)
		{
			Utility.SetActive(item, false);
			return false;
		}

		if (index < _avaliableDresses.Count)
		{
			item.name = _avaliableDresses[index].ToString();
			item.GetComponent<UIDressInfo>().Show(_avaliableDresses[index]);
			Image[] imgs = item.transform.Find("Select").GetComponentsInChildren<Image>();
			foreach (Image img in imgs)
			{
				// The selection marker shows when this dress is part of the pending choice, not
				// only when it is already equipped.
				img.enabled = _tempDressData.Contains(_avaliableDresses[index]);
			}
			Utility.SetActive(item, true);
			return true;
		}
		
		Utility.SetActive(item, false);
		return false;
	}

	protected void Refresh()
	{
		_name.text = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(_id).Name;
		_clerkAnim.Show(true, _id, false, _tempDressData);
		_dressScroll.Refresh();

		_bonusData = new List<BonusData>();
		foreach (int dress in _clerk.GetDresses())
		{
			if (dress <= 0)
			{
				continue;
			}

			LuaManager.CfgExploreDress cfg = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreDress(dress);
			if (cfg == null)
			{
				continue;
			}

			if (cfg.type == ApartmentData.WorkType.None)
			{
				continue;
			}
			
			// Keeps one entry per work type with the highest star found. For example, two patrol
			// dresses with 1 and 2 stars give one patrol entry with 2 stars.
			BonusData bd = _bonusData.Find(n => n._type == cfg.type);
			if (bd != null)
			{
				if (cfg.star > bd._star)
				{
					bd._star = cfg.star;
				}
			}
			else
			{
				_bonusData.Add(new BonusData(cfg.type, cfg.star));
			}
		}
		
		Utility.SetActive(_bonusEmpty, _bonusData.Count == 0);
		for (int i = 0; i < _bonusData.Count; i++)
		{
			if (i >= _bonusItems.Count)
			{
				Transform item = GameObject.Instantiate<Transform>(_bonusItems[0]);
				Utility.SetParent(item, _bonusItems[0].parent);
				_bonusItems.Add(item);
			}
			
			_bonusItems[i].GetComponent<Text>().text = StaticData.GetWorkNameStr(_bonusData[i]._type);
			// Children 1 and 2 of a bonus row are star images. A 2-star bonus lights both, and a
			// 1-star bonus lights only child 1.
			for (int j = 1; j < 3; j++)
			{
				_bonusItems[i].GetChild(j).GetComponent<Image>().enabled = _bonusData[i]._star >= j;
			}
			Utility.SetActive(_bonusItems[i].gameObject, true);
		}
		
		for (int i = _bonusData.Count; i < _bonusItems.Count; i++)
		{
			Utility.SetActive(_bonusItems[i].gameObject, false);
		}
	}

	protected void ReloadScroll()
	{
		_avaliableDresses = new List<int>();
		switch (_typeIndex)
		{
			// The dress currently equipped in this category is listed first when the clerk has
			// one.
			case 1:
				if (_clerk._equipGlasses != 0)
				{
					_avaliableDresses.Add(_clerk._equipGlasses);
				}
				break;
			case 2:
				if (_clerk._equipHat != 0)
				{
					_avaliableDresses.Add(_clerk._equipHat);
				}
				break;
			case 3:
				if (_clerk._equipNeckTie != 0)
				{
					_avaliableDresses.Add(_clerk._equipNeckTie);
				}
				break;
		}
		
		foreach (BagItemData itemData in SingletonMonoBehaviour<GameManager>.Instance.game._bag._dresses)
		{
			// Bag dresses are added when their category matches the tab. For example, with tab 2,
			// dress 2005 is added because 2005 / 1000 = 2.
			if (!_avaliableDresses.Contains(itemData._id) && itemData._id / 1000 == _typeIndex)
			{
				_avaliableDresses.Add(itemData._id);
			}
		}
		
		_dressScroll.Reload(_avaliableDresses.Count);
	}

	public void Show(int id)
	{
		_id = id;
		_clerk = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(_id);
		_tempDressData = new List<int>(){_clerk._equipHat, _clerk._equipNeckTie, _clerk._equipGlasses};
		// Killing tweens stops a running Hide slide, so its completion callback cannot deactivate
		// the panel just after it reopens.
		_panel.DOKill();
		_panel.anchoredPosition = new Vector2(0.0f, -510.0f);
		_input.gameObject.SetActive(false);
		gameObject.SetActive(true);
		// Slides the panel from y = -510 up to 510 over 0.3 seconds.
		_panel.DOAnchorPosY(510.0f, 0.3f).SetEase(Ease.OutBack);
		Utility.SetActive(_showDress, _clerk._hideDress);
		Utility.SetActive(_hideDress, !_clerk._hideDress);
		ReloadScroll();
		Refresh();
	}

	public void OnDressClick(GameObject dress)
	{
		int dressID = Int32.Parse(dress.name);
		// Clicking a selected dress clears its slot to 0. Clicking an unselected dress puts it in
		// the slot for its category and replaces any earlier pick.
		if (_tempDressData.Contains(dressID))
		{
			for (int i = 0; i < _tempDressData.Count; i++)
			{
				if (_tempDressData[i] == dressID)
				{
					_tempDressData[i] = 0;
					break;
				}
			}
		}
		else
		{
			switch (dressID / 1000)
			{
				case 1:
					// Category 1 (glasses) lives at index 2 of the pending selection, category 2
					// (hat) at index 0, and category 3 (neck tie) at index 1.
					_tempDressData[2] = dressID;
					break;
				case 2:
					_tempDressData[0] = dressID;
					break;
				case 3:
					_tempDressData[1] = dressID;
					break;
			}
		}
		Refresh();
		_manage._dressChange = true;
	}

	public void Hide()
	{
		// The panel deactivates only after the slide-down finishes, while the dress changes below
		// apply at once.
		_panel.DOAnchorPosY(-510.0f, 0.25f).SetEase(Ease.Linear).onComplete = delegate ()
		{
			gameObject.SetActive(false);
		};
		for (int i = 0; i < 3; i++)
		{
			int curDress = _clerk.GetDresses()[i];
			int newDress = _tempDressData[i];
			if (curDress != newDress)
			{
				// The old dress comes off before the new one goes on. An empty slot (0) skips the
				// matching call.
				if (curDress > 0)
				{
					_clerk.DressDown(curDress);
				}
				if (newDress > 0)
				{
					_clerk.DressUp(newDress);
				}
			}
		}
		_manage.Refresh();
	}

	public void OnHideDressClick()
	{
		_clerk._hideDress = ! _clerk._hideDress;
		_manage._dressChange = true;
	}

	public void OnButtonClick(int index)
	{
		_typeIndex = index;
		for (int i = 0; i < _buttons.Count; i++)
		{
			if (i == (_typeIndex - 1))
			{
				_buttons[i].SetButtonEnable();
			}
			else
			{
				_buttons[i].SetButtonDisable();
			}
		}
		ReloadScroll();
	}

	public void OnInputClick()
	{
		_input.text = _name.text;
		// The label is cleared while the input field shows the name in its place.
		_name.text = "";
		_input.gameObject.SetActive(true);
		_input.Select();
	}

	public void OnInputEnd(string name)
	{
		// Empty input keeps the current name. Refresh then re-reads the name from the clerk data.
		if (! string.IsNullOrEmpty(_input.text))
		{
			SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(_id)._replacedName = _input.text;
		}
		_input.gameObject.SetActive(false);
		Refresh();
	}

	/// <summary>
	/// Best star level found for one work type among the clerk's equipped dresses.
	/// </summary>
	public class BonusData
	{
		public ApartmentData.WorkType _type;
		public int _star;
		
		public BonusData(ApartmentData.WorkType type, int star)
		{
			_type = type;
			_star = star;
		}
	}
}
