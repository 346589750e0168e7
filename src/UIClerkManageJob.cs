/*
 * A paged grid of every hired clerk, sorted by templateID, with three cells per row and a state
 * icon for each working clerk. Selecting a cell moves a shared operate panel just below that
 * cell's row. Picking a work button there calls SetClerkWork with a work type parsed from the
 * button's name. ShowPage redraws the current page and hides the operate panel, so the panel must
 * be opened again after each page change or successful assignment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIClerkManageJob : MonoBehaviour
{
	public List<GameObject> _rows;
	public GameObject _operate;
	public GameObject _btnPrePage;
	public GameObject _btnNextPage;
	
	/// <summary>
	/// Hired clerks sorted by templateID. Later lookups use templateID as the clerk key.
	/// </summary>
	protected List<AgentClerkData> _clerkData;
	protected int _pageIndex;
	protected int _pageMax;
	
	public void Show(bool show)
	{
		Utility.SetActive(gameObject, show);
		if (!show)
		{
			return;
		}
		
		_clerkData = new List<AgentClerkData>();
		foreach (KeyValuePair<int, AgentClerkData> kvp in SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllClerks())
		{
			_clerkData.Add(kvp.Value);
		}
		_clerkData.Sort((AgentClerkData x, AgentClerkData y) => x.templateID.CompareTo(y.templateID));

		_pageIndex = 0;
		// A page holds three clerks per row. For example, 2 rows give 6 per page, so 13 clerks
		// give (13 - 1) / 6 = 2, which means pages 0 to 2.
		_pageMax = (_clerkData.Count - 1) / (_rows.Count * 3);
		if (_pageMax < 0)
		{
			_pageMax = 0;
		}
		
		ShowPage();
	}

	public void SelectClerk(GameObject clerk)
	{
		// The operate panel takes the clerk cell's name, which ShowPage set to the templateID, so
		// SetWork can parse it back.
		_operate.name = clerk.name;
		// Placing the panel right after the clicked row makes it appear between that row and the
		// next.
		_operate.transform.SetSiblingIndex(clerk.transform.parent.GetSiblingIndex() + 1);
		_operate.SetActive(true);
		for (int i = 0; i < 3; i++)
		{
			Transform tran = _operate.transform.GetChild(0).GetChild(i);
			if (null != tran)
			{
				// Only the operate child whose index matches the cell's column (0 to 2) is shown,
				// to point at the selected clerk.
				tran.gameObject.SetActive(clerk.transform.GetSiblingIndex() == i);
			}
		}
	}

	public void SetWork(GameObject work)
	{
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
		// The work button's name must be the integer value of a WorkType. The page is redrawn only
		// when SetClerkWork reports success.
		if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.SetClerkWork(Int32.Parse(_operate.name), (ApartmentData.WorkType)Int32.Parse(work.name)))
		{
			ShowPage();
		}
	}

	public void PageNext()
	{
		if (_pageIndex >= _pageMax)
		{
			return;
		}
		
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Page);
		_pageIndex++;
		ShowPage();
	}

	public void PagePre()
	{
		if (_pageIndex <= 0)
		{
			return;
		}
		
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Page);
		_pageIndex--;
		ShowPage();
	}
	
	private void ShowPage()
	{
		string language = SingletonMonoBehaviour<GameManager>.Instance.GetImageSceneType();
		
		for (int i = 0; i < _rows.Count; i++)
		{
			// Index of the first clerk in row i. For example, with 2 rows on page 1, row 1 starts
			// at 2 * 3 * 1 + 1 * 3 = 9.
			int index = _rows.Count * 3 * _pageIndex + i * 3;
			if (index >= _clerkData.Count)
			{
				_rows[i].gameObject.SetActive(false);
			}
			else
			{
				_rows[i].gameObject.SetActive(true);
				for (int j = 0; j < 3; j++)
				{
					int k = index + j;
					if (k < _clerkData.Count)
					{
						AgentClerkData clerkData = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(_clerkData[k].templateID);
						if (null != clerkData)
						{
							if (clerkData._work != ApartmentData.WorkType.None)
							{
								_rows[i].transform.GetChild(j).Find("State").gameObject.SetActive(true);
								// The icon comes from a language-specific sprite atlas, with the
								// sprite name chosen by the clerk's work.
								_rows[i].transform.GetChild(j).Find("State").Find("Icon").GetComponent<Image>().sprite = 
									ResourceManager.FindSprite("Texture/UI/computer_" + language, GetStateSpriteName(clerkData._work));
							}
							else
							{
								_rows[i].transform.GetChild(j).Find("State").gameObject.SetActive(false);
							}
						}

						UIAgentInfo info = _rows[i].transform.GetChild(j).GetComponent<UIAgentInfo>();
						info.Show(true, _clerkData[k].templateID, false, null);
						info._agent.SetNativeSize();
						
						Utility.SetActive(_rows[i].transform.GetChild(j).gameObject, true);
						_rows[i].transform.GetChild(j).gameObject.name = _clerkData[k].templateID.ToString();
					}
					else
					{
						Utility.SetActive(_rows[i].transform.GetChild(j).gameObject, false);
					}
				}
			}
		}

		_operate.SetActive(false);
		_btnPrePage.SetActive(_pageIndex > 0);
		_btnNextPage.SetActive((_pageIndex < _pageMax));
	}
	
	/// <summary>
	/// Maps a work type to its state-icon sprite name. Any type without a case returns an empty
	/// string.
	/// </summary>
	public static string GetStateSpriteName(ApartmentData.WorkType workType)
	{
		switch (workType)
		{
			case ApartmentData.WorkType.Activity:
				return "e_activity";
			case ApartmentData.WorkType.Maintain:
				return "e_clean";
			case ApartmentData.WorkType.Patrol:
				return "e_onduty";
			case ApartmentData.WorkType.Reform:
				return "e_decorate";
			case ApartmentData.WorkType.Solicit:
				return "e_solicit";
		}

		return "";
	}
}
