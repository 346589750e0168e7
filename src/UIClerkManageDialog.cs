/*
 * A confirmation dialog for hire, fire, replace and exchange actions started by dropping a clerk
 * card. Show stores the action and its arguments, picks the single, double or exchange layout, and
 * sets the prompt. OnConfirmClick passes the stored values back to UIClerkManage.DoManage. During
 * tutorial step 14 the dialog is skipped and the action is applied at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIClerkManageDialog : MonoBehaviour
{
	public UIClerkManage _manage;
	public GameObject _single;
	public GameObject _double;
	public GameObject _exchange;
	public UIAgentInfo _singleAgent;
	public UIAgentInfo _doubleNewAgent;
	public UIAgentInfo _doubleOldAgent;
	public UIAgentInfo _exchangeAgent1;
	public UIAgentInfo _exchangeAgent2;
	public Text _desc;
	public Button _btnConfirm;
	
	protected DialogType _type;
	/// <summary>
	/// First clerk: the dragged one.
	/// </summary>
	protected int _id1;
	/// <summary>
	/// Second clerk: the slot's current worker, or 0 when there is none.
	/// </summary>
	protected int _id2;
	/// <summary>
	/// Index into the game's available works. It is -1 for Fire.
	/// </summary>
	protected int _index;

	public enum DialogType
	{
		Hire,
		Fire,
		Replace,
		Exchange
	}

	public void Show(DialogType type, int id1, int id2, int index)
	{
		_type = type;
		_id1 = id1;
		_id2 = id2;
		_index = index;
		if (SingletonMonoBehaviour<GameManager>.Instance.IsTutorial(14))
		{
			_manage.DoManage(_type, _id1, _id2, _index);
			return;
		}

		// Hire and Fire show one clerk, Replace shows the new and old clerk, and Exchange shows
		// both clerks.
		Utility.SetActive(_single, type == DialogType.Fire || type == DialogType.Hire);
		Utility.SetActive(_double, type == DialogType.Replace);
		Utility.SetActive(_exchange, type == DialogType.Exchange);

		_btnConfirm.interactable = true;
		switch (type)
		{
			case DialogType.Hire:
				AgentClerkData clerkData = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkGet(id1);
				_singleAgent.Show(true, id1, false, null);
				// The hire prompt differs depending on whether the clerk already has a work, in
				// which case the action moves it to another work.
				if (clerkData._work != ApartmentData.WorkType.None)
				{
					_desc.text = "确定要更换猫咪的工作吗?";
				}
				else
				{
					_desc.text = "确定要安排这只猫咪吗?";
				}
				break;
			case DialogType.Fire:
				_singleAgent.Show(true, id1, false, null);
				_desc.text = "确定要解雇吗?";
				break;
			case DialogType.Replace:
				_doubleNewAgent.Show(true, id1, false, null);
				_doubleOldAgent.Show(true, id2, false, null);
				_desc.text = string.Format("确定要替换吗?", new object[0]);
				break;
			case DialogType.Exchange:
				_exchangeAgent1.Show(true, id1, false, null);
				_exchangeAgent2.Show(true, id2, false, null);
				_desc.text = "确定要交换两只猫咪的工作吗?";
				break;
		}
		
		gameObject.SetActive(true);
	}

	public void OnConfirmClick()
	{
		_manage.DoManage(_type, _id1, _id2, _index);
		gameObject.SetActive(false);
	}
}
