/*
 * Drives the post-exploration result screen as a sequence of panels: start, an optional card
 * panel, a stack of reward items taken one at a time or all at once, a finish panel and, if a cat
 * was lost, a lost panel. Show stores the rewards and resets every panel, and OnGiftClick picks
 * the next step. ShowReward fills a queue of pooled items, and the take handlers drain it. Once
 * the queue is empty, EndRewardShow swaps in the finish panel after a delay. The lost-cat text
 * doubles as the flag that decides whether the lost panel appears.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIStationResult : MonoBehaviour
{
	public GameObject _startPanel;
	public GameObject _rewardPanel;
	public GameObject _cardPanel;
	public GameObject _finishPanel;
	public GameObject _lostPanel;
	public GameObject _takeButtons;

	public Text _giftAmount;
	public Text _cardAmount;
	public Text _lostText;
	public Image _lostImage;

	/// <summary>
	/// Pool of item views. The first entry is the template that GetRewardItem clones when every
	/// entry is in use.
	/// </summary>
	public List<UIStationResultItem> _rewardItems;
	protected List<ExploreData.ExploreRewardData> _rewards;
	protected int _getCard;
	protected UIStationResultItem _currentRewardItem;
	protected Queue<UIStationResultItem> _rewardItemsQueue;

	public void Show(List<ExploreData.ExploreRewardData> rewards, int card, string lostCat)
	{
		_rewards = rewards;
		_getCard = card;

		// Hides all pooled items so GetRewardItem treats each one as free again.
		foreach (UIStationResultItem item in _rewardItems)
		{
			Utility.SetActive(item.gameObject, false);
		}

		int gift = 0;
		int cardAmount = 0;
		foreach (ExploreData.ExploreRewardData reward in rewards)
		{
			if (reward.type == BagItemData.Type.Gift)
			{
				gift += 1;
			}
			else if (reward.type == BagItemData.Type.Card)
			{
				cardAmount += 1;
			}
		}
		_giftAmount.text = gift.ToString();
		_cardAmount.text = cardAmount.ToString();

		// An empty _lostText later tells OnFinishClick to skip the lost panel.
		if (!string.IsNullOrEmpty(lostCat))
		{
			_lostText.text = string.Format("<color=red>{0:S}</color>在路上遇见了一只吉普赛小猫咪，决定陪她一起去远方流浪...", lostCat);
		}
		else
		{
			_lostText.text = "";
		}

		gameObject.SetActive(true);
		_startPanel.SetActive(true);
		Utility.SetActive(_rewardPanel, false);
		Utility.SetActive(_cardPanel, false);
		Utility.SetActive(_finishPanel, false);
		Utility.SetActive(_lostPanel, false);
	}

	public void OnGiftClick()
	{
		_startPanel.SetActive(false);
		// A non-zero card id shows the card panel first; otherwise the rewards start at once.
		if (_getCard != 0)
		{
			_cardPanel.GetComponent<UICardInfo>().Show(_getCard);
			_cardPanel.SetActive(true);
		}
		else
			ShowReward();
	}

	public void ShowReward()
	{
		_rewardPanel.SetActive(true);
		_takeButtons.SetActive(true);

		// Items are queued in reward order, each offset and tilted by SetPrepare, and only the
		// dequeued head is straightened and brought to the front.
		_rewardItemsQueue = new Queue<UIStationResultItem>();
		for (int i = 0; i < _rewards.Count; ++i)
		{
			// item.Show activates the item, so the next GetRewardItem call skips it and returns a
			// different one.
			UIStationResultItem item = GetRewardItem();
			item.Show(_rewards[i]);
			item.SetPrepare();

			_rewardItemsQueue.Enqueue(item);
		}

		_currentRewardItem = _rewardItemsQueue.Dequeue();
		_currentRewardItem.SetReady();
	}

	public void OnTakeClick()
	{
		_currentRewardItem.SetGone();

		if (_rewardItemsQueue.Count > 0)
		{
			_currentRewardItem = _rewardItemsQueue.Dequeue();
			_currentRewardItem.SetReady();
		}
		else
			EndRewardShow();
	}

	public void OnTakeAllClick()
	{
		_takeButtons.SetActive(false);
		// The head item is already dequeued, so it is sent away here before the coroutine works
		// through the rest.
		_currentRewardItem.SetGone();

		if (_rewardItemsQueue.Count > 0)
		{
			StartCoroutine(TakeAllRewardsCO());
		}
		else
			EndRewardShow();
	}

	public void OnFinishClick()
	{
		// Empty text means no lost cat, so the result screen closes directly.
		if (string.IsNullOrEmpty(_lostText.text))
		{
			gameObject.SetActive(false);
		}
		else
		{
			_finishPanel.SetActive(false);
			if (null == _lostImage.sprite)
			{
				_lostImage.sprite = ResourceManager.Load<Sprite>("Texture/Notice/100");
			}
			_lostPanel.SetActive(true);
		}
	}

	public void OnLostConfirmClick()
	{
		gameObject.SetActive(false);
	}

	IEnumerator TakeAllRewardsCO()
	{
		// Each remaining item takes about 0.5 s: 0.1 s before it becomes ready and 0.4 s before
		// its fly-away starts.
		while (_rewardItemsQueue.Count > 0)
		{
			yield return new WaitForSeconds(0.1f);

			_currentRewardItem = _rewardItemsQueue.Dequeue();
			_currentRewardItem.SetReady();

			yield return new WaitForSeconds(0.4f);

			_currentRewardItem.SetGone();
		}

		EndRewardShow();
	}

	IEnumerator WaitToEndRewardShow(float time)
	{
		yield return new WaitForSeconds(time);

		_rewardPanel.SetActive(false);
		_finishPanel.SetActive(true);
	}

	protected void EndRewardShow()
	{
		_takeButtons.SetActive(false);
		// The 0.5 s delay matches the length of SetGone's tween, so the last item finishes leaving
		// before the finish panel replaces the reward panel.
		StartCoroutine(WaitToEndRewardShow(0.5f));
	}

    protected UIStationResultItem GetRewardItem()
    {
		// Returns the first inactive pooled item; if all are active, it clones the template under
		// the same parent and adds the clone to the pool.
		foreach (UIStationResultItem item in _rewardItems)
		{
			if (!item.gameObject.activeSelf)
				return item;
		}

        UIStationResultItem newItem = Instantiate(_rewardItems[0]);
		Utility.SetParent(newItem._rect, _rewardItems[0]._rect.parent);
		_rewardItems.Add(newItem);
		return newItem;
    }
}
