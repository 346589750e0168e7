/*
 * Fills a UI panel with a clerk's or a lodger's portrait, name, description and habit text. Show
 * reads the scene type from GameManager and picks sprite paths from it. For clerks it looks up the
 * apartment record, may lay dress images over the portrait, and loads the sprite by template ID.
 * For lodgers it reads the config and any saved record. Awake clears the portrait's children
 * first, and the three dress images are created only once and reused on later Show calls.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIAgentInfo : MonoBehaviour
{
	public Image _agent;

	public bool _nativeSize = false;

	public Text _name;

	public Text _desc;

	public Text _habit;

	public bool _showClerkDress = false;

	public bool _ignoreHideDress = false;

	public int ID { get; private set; }

	protected List<Image> _dresses;

	/// <summary>
	/// Destroys the portrait's existing children and resets _dresses to null, so the next dressed
	/// Show builds fresh dress images.
	/// </summary>
	void Awake()
	{
		_dresses = null;
		for (int i = _agent.transform.childCount - 1; i >= 0; i--)
		{
			Destroy(_agent.transform.GetChild(i).gameObject);
		}
	}
	/// <summary>
	/// With template true the apartment lookup is skipped and clerk stays null: no dresses or name
	/// are set, and the portrait uses id as its sprite key.
	/// </summary>
	public void Show(bool isClerk, int id,bool template = false, List<int> tempDressData = null)
	{
		ID = id;

		string scene = SingletonMonoBehaviour<GameManager>.Instance.GetImageSceneType();

		if (isClerk)
		{
			//actor clerk
			AgentClerkData clerk = null;
			if (!template)
			{
				clerk = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(id);
			}
			
			if (null != clerk)
			{
				// Clerk sprites are keyed by template ID, not by the instance id passed in.
				ID = clerk.templateID;

				if (_showClerkDress && (clerk._hideDress == false || _ignoreHideDress == true))
				{
					if (_dresses == null)
					{
						_dresses = new List<Image>();
						for ( int i = 0; i < 3; i++)
						{
							Image DRESS = new GameObject().AddComponent<Image>();
							Utility.SetParent(DRESS.transform, _agent.transform);
							_dresses.Add(DRESS);
						}
					}
					// The clerk's size moves every dress: "big" raises it by 27.5 and "special"
					// shifts it 7 left. Example: a dress uioffset of (3,4) on a big clerk lands at
					// (3,31.5).
					Vector2 offset = new Vector2(0, 0);
					switch (clerk.ClerkConfig.size)
					{
						case "big":
							offset.y = 27.5f;
							break;
						case "special":
							offset.x = -7f;
							break;
					}
					{
						// tempDressData, when given, replaces the clerk's stored dresses; entry i
						// drives dress image i, and a zero hides that image.
						var dressList = tempDressData==null? clerk.GetDresses() : tempDressData;
						for (int i = 0; i < dressList.Count; i++)
						{
							if (dressList[i] != 0)
							{
								_dresses[i].sprite = ResourceManager.FindSprite("Texture/Explore/Dress", dressList[i].ToString());
								_dresses[i].SetNativeSize();
								Utility.SetActive(_dresses[i].gameObject, true);
								_dresses[i].GetComponent<RectTransform>().anchoredPosition = Utility.ChangeArrayToVector(SingletonMonoBehaviour<LuaManager>.Instance.GetCfgExploreDress(dressList[i]).uioffset) + offset;
							}
							else
							{
								Utility.SetActive(_dresses[i].gameObject, false);
							}
						}
					}
					
				}
				else { if (_dresses != null) { foreach (var item in _dresses) { Utility.SetActive(item.gameObject, false); } } }
			}

			if (null != _agent)
			{
				// The Soul scene shows one shared clerk sprite whatever the ID.
				if (scene == "Soul")
				{
					_agent.sprite = ResourceManager.Load<Sprite>("Animations/Agent/Clerk_Soul");
				}
				else
				{
					_agent.sprite = ResourceManager.FindSprite("Animations/Agent/Clerks_"+scene, ID.ToString());
				}
				if (_nativeSize) { _agent.SetNativeSize(); }
			}

			if (null != _name && null != clerk)
			{
				_name.text = clerk.Name;
			}
		}
		else
		{
			//actor lodger
			if (null != _agent)
			{
				if (scene == "Soul")
				{
					_agent.sprite = ResourceManager.Load<Sprite>("Animations/Agent/Lodger_Soul");
				}
				else
				{
					// Lodger sprites sit in a folder per id and scene, and the sprite named Idle-1
					// is shown.
					_agent.sprite = ResourceManager.FindSprite("Animations/Agent/Lodger_"+id+"_"+scene, "Idle-1");
				}
				if (_nativeSize) { _agent.SetNativeSize(); }
			}

			if (null != _name)
			{
				// A saved record's name wins; the config name is used only when no record exists.
				var record = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.LodgerRecordGet(id, false);
				if (record == null)
				{
					_name.text = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgLodger(id).name;
				}
				else
				{
					_name.text = record.Name;
				}
			}
			
			if (null != _desc)
			{
				_desc.text = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgLodger(id).desc;
			}
			
			if (null != _habit)
			{
				var data = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgLodger(id);
				// The job goes on the first line and a hygiene label is appended; a hygiene value
				// with no case leaves just the job line.
				_habit.text = data.job + "\n";
				switch (data.hygiene)
				{
					case EnumLodger_Hygiene.Frowzy:
						_habit.text += "邋遢";
						break;
					case EnumLodger_Hygiene.Slovenly:
						_habit.text += "不讲究";
						break;
					case EnumLodger_Hygiene.Normal:
						_habit.text += "一般般";
						break;
					case EnumLodger_Hygiene.Clean:
						_habit.text += "干净";
						break;
					case EnumLodger_Hygiene.Cleanliness:
						_habit.text += "洁癖";
						break;
				}
			}
		}

		
	}
	
}
