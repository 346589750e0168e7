/*
 * Shows a login notice. Open splits the notice content on '/' into dialog pages and grants all
 * rewards at once. ShowNotice shows one page per call and passes itself as the dialog callback, so
 * pages advance in a chain. After the last page it opens the reward panel if there are rewards, or
 * hides the window. ShowReward then displays one reward per call and hides the window after the
 * last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UILoginNotice : UIBaseFullRect {
	public UITutorialDialog _dialog;
	public GameObject _rewardPanel;
	public Sprite _bananaSprite;
	public Image _image;
	public Text _text;
	public UIAgentInfo _agent;
	public UIGiftInfo _gift;
	public UIEquipInfo _equip;
	public UIDressInfo _dress;

	protected LuaManager.CfgNotice _notice;
	protected int _noticeIndex;
	protected int _rewardIndex;
	protected string[] _noticeStr;
	protected List<int> _clerks;

	override public void Open (params object[] param) {
		base.Open(param);
		_notice = param[0] as LuaManager.CfgNotice;
		_noticeStr = _notice.content.Split('/');
		Utility.SetActive(_dialog.gameObject, true);
		Utility.SetActive(_rewardPanel, false);
		// Both start at -1 so the first increment shows index 0.
		_noticeIndex = _rewardIndex = -1;
		ShowNotice();
		// 发放奖励
		_clerks = new List<int>();
		foreach (var reward in _notice.rewards) {
			switch (reward._type) {
				case BagItemData.Type.Clerk:
					// Clerk IDs are kept in grant order so ShowReward can display them in the same
					// order.
					_clerks.Add(SingletonSpawningMonoBehaviour<GameManager>.Instance.game.Apartment.ClerkAdd(reward._id).clerkID);
					break;
				case BagItemData.Type.Gift:
				case BagItemData.Type.Equip:
				case BagItemData.Type.Dress:
					SingletonSpawningMonoBehaviour<GameManager>.Instance.game._bag.ChangeBagItem(reward._type, reward._id, reward._amount);
					break;
				case BagItemData.Type.Banana:
					SingletonSpawningMonoBehaviour<GameManager>.Instance.game.Income(reward._amount);
					break;
				default:
					break;
			}
		}
	}

	protected void ShowNotice () {
		_noticeIndex++;
		// For content "a/b", calls show pages 0 and 1, and the third call moves on to rewards.
		if (_noticeIndex >= _noticeStr.Length) {
			Utility.SetActive(_dialog.gameObject, false);
			if (_notice.rewards.Count > 0) {
				Utility.SetActive(_rewardPanel, true);
				ShowReward();
			} else {
				SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.LoginNotice, UIManager.CanvasType.CanvasMessage);
			}
		} else {
			_dialog.Show(true, _noticeStr[_noticeIndex], ShowNotice);
		}
	}

	// 展示奖励
	public void ShowReward () {
		_rewardIndex++;
		if (_rewardIndex >= _notice.rewards.Count) {
			SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.LoginNotice, UIManager.CanvasType.CanvasMessage);
			return;
		}	
		var info = _notice.rewards[_rewardIndex];
		switch (info._type) {
			case BagItemData.Type.Clerk:
				// Clerk entries consume _clerks from the front; if none are left, nothing is shown
				// for that entry.
				if (_clerks.Count > 0) {
					_agent.Show(true, _clerks[0]);
					_clerks.RemoveAt(0);
				}
				break;
			case BagItemData.Type.Gift:
				_gift.Show(info._id);
				break;
			case BagItemData.Type.Equip:
				_equip.Show(info._id);
				break;
			case BagItemData.Type.Dress:
				_dress.Show(info._id);
				break;
			case BagItemData.Type.Banana:
				// Banana rewards show a fixed sprite at native size with the amount, e.g. "x50".
				_image.sprite = _bananaSprite;
				_image.SetNativeSize();
				_text.text = "x" + info._amount;
				break;
			default:
				break;
		}
		return;
	}
}
