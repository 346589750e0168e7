/*
 * A paged roster showing hired clerks first, then each configured clerk not yet hired, with a hire
 * or fire button per card. Show rebuilds the ID list and resets to page 0. PageNext and PagePre
 * move between pages, and ShowCleck fills the cards for the current page. The hire and fire
 * handlers change the apartment, rebuild the list, and step forward again to return to the page
 * that was open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIClerkManageCleck : MonoBehaviour
{
	public List<UIAgentInfo> _clerks;
	public GameObject _btnPrePage;
	public GameObject _btnNextPage;

	/// <summary>
	/// Clerk IDs in display order: hired clerks first, then configured clerks not yet hired, with
	/// no duplicates.
	/// </summary>
	protected List<int> _clerkData;
	protected int _pageIndex;
	protected int _pageMax;

	public void Show(bool show)
	{
		Utility.SetActive(gameObject, show);
		if (!show)
		{
			return;
		}
		
		_clerkData = new List<int>();
		foreach (KeyValuePair<int, AgentClerkData> kvp in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllClerks())
		{
			_clerkData.Add(kvp.Key);
		}
		foreach (LuaManager.CfgClerk cfg in SingletonMonoBehaviour<LuaManager>.Instance.GetAllCfgClerk())
		{
			if (!_clerkData.Contains(cfg.ID))
			{
				_clerkData.Add(cfg.ID);
			}
		}

		_pageIndex = 0;
		// Last page index, with one page per _clerks.Count IDs. For example, 10 IDs on 4 cards
		// gives 9 / 4 = 2, so pages 0 to 2. The clamp below covers an empty list with a single
		// card, where -1 / 1 = -1.
		_pageMax = (_clerkData.Count - 1) / _clerks.Count;
		if (_pageMax < 0)
		{
			_pageMax = 0;
		}
		
		ShowCleck();
	}

	public void PageNext()
	{
		if (_pageIndex >= _pageMax)
		{
			return;
		}
		
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Page);
		_pageIndex++;
		ShowCleck();
	}

	public void PagePre()
	{
		if (_pageIndex <= 0)
		{
			return;
		}
		
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Page);
		_pageIndex--;
		ShowCleck();
	}

	private void ShowCleck()
	{
		for (int i = 0; i < _clerks.Count; i++)
		{
			// Maps a card slot to a position in the ID list. On page 2 with 4 cards, card 1 shows
			// ID number 9.
			int index = _clerks.Count * _pageIndex + i;
			if (index < _clerkData.Count)
			{
				_clerks[i].Show(true, _clerkData[index], false, null);
				Utility.SetActive(_clerks[i].gameObject, true);
				_clerks[i].name = _clerkData[index].ToString();
				bool hired = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(_clerkData[index]) != null;
				// A clerk counts as hired when ClerkGet returns data for the ID. Exactly one of
				// the hire and fire buttons is shown.
				_clerks[i].transform.Find("Operate/BtnHire").gameObject.SetActive(! hired);
				_clerks[i].transform.Find("Operate/BtnFire").gameObject.SetActive(hired);
			}
			else
			{
				Utility.SetActive(_clerks[i].gameObject, false);
			}
		}
		_btnPrePage.SetActive(_pageIndex > 0);
		_btnNextPage.SetActive((_pageIndex < _pageMax));
	}

	public void OnHireClick(GameObject clerk)
	{
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
		// The card's name holds the clerk ID, set by ShowCleck.
		int id = Int32.Parse(clerk.name);
		SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkAdd(id);
		int index = _pageIndex;
		// Show(true) rebuilds the list and resets to page 0. The loop then steps forward to the
		// earlier page, and PageNext stops at _pageMax if the list now has fewer pages. Each step
		// also plays the page sound.
		Show(true);
		if (index > 0)
		{
			for (int i = 0; i < index; i++)
			{
				PageNext();
			}
		}
	}

	public void OnFireClick(GameObject clerk)
	{
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
		int id = Int32.Parse(clerk.name);
		SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkRemove(id);
		int index = _pageIndex;
		Show(true);
		if (index > 0)
		{
			for (int i = 0; i < index; i++)
			{
				PageNext();
			}
		}
	}
}
