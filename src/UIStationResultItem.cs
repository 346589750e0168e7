/*
 * Animates one reward card in the result stack and fills it with the view that fits the reward
 * type. SetPrepare offsets and tilts it, SetReady straightens it and draws it on top, and SetGone
 * flies it off-screen and then deactivates it, which returns it to the pool.
 */
using DG.Tweening;
using UnityEngine;

public class UIStationResultItem : MonoBehaviour
{
	public RectTransform _rect;
	public GameObject _other;
	public GameObject _card;

	public UIGiftInfo _giftInfo;
	public UIEquipInfo _equipInfo;
	public UIDressInfo _dressInfo;
	public UICardInfo _cardInfo;

	public void SetPrepare()
	{
		_rect.anchoredPosition = new Vector2(0, 100);
		_rect.localEulerAngles = new Vector3(0, 0, 10);
	}

	public void SetReady()
	{
        _rect.localEulerAngles = Vector3.zero;
		// As the last sibling it renders above the other queued items.
		_rect.SetAsLastSibling();
	}

	public void SetGone()
	{
        _rect.DOLocalRotate(new Vector3(0, 0, 60), 0.5f);
		// Deactivating only after the 0.5 s tween lets the owner's pool reuse this item once it
		// has fully left.
		_rect.DOAnchorPos(new Vector2(-1000, 500), 0.5f).SetEase(Ease.InQuad).onComplete = () => { gameObject.SetActive(false); };
        
	}

	public void Show(ExploreData.ExploreRewardData data)
	{
		// Cards use their own sub-view; every other type shares _other, and a type other than
		// gift, equip or dress leaves it unfilled.
		if (data.type == BagItemData.Type.Card)
		{
			Utility.SetActive(_other, false);
			Utility.SetActive(_card, true);
			_cardInfo.Show(data.id);
		}
		else
		{
			Utility.SetActive(_other, true);
			Utility.SetActive(_card, false);
			
			if (data.type == BagItemData.Type.Gift)
			{
				_giftInfo.Show(data.id);
			}
			else if (data.type == BagItemData.Type.Equip)
			{
				_equipInfo.Show(data.id);
			}
			else if (data.type == BagItemData.Type.Dress)
			{
				_dressInfo.Show(data.id);
			}
		}

		gameObject.SetActive(true);
	}
}
