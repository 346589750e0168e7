/*
 * Drag and click input for one clerk card in the manage panel. Show records the clerk ID and
 * updates the new-clerk marker and the exploring marker. Drag events are forwarded to
 * UIClerkManage. A click opens the detail panel and stores a PlayerPrefs key so the new-clerk
 * marker stays hidden afterwards.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIClerkManageItem : MonoBehaviour, IPointerClickHandler, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public UIClerkManage _manage;
	public GameObject _redPoint;
	public GameObject _exploring;

	protected int _id;

	public void Show(int id)
	{
		_id = id;
		if (null != _redPoint)
		{
			// The marker shows until the key "ClerkInfo_" followed by the clerk ID exists in
			// PlayerPrefs. Only OnPointerClick writes that key.
			Utility.SetActive(_redPoint, !PlayerPrefs.HasKey("ClerkInfo_" + _id));
		}

		if (null != _exploring)
		{
			Utility.SetActive(_exploring, SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetClerkWork(id) == ApartmentData.WorkType.Explore);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		_manage.BeginDrag(_id);
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		_manage.Drag(eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		_manage.EndDrag(_id);
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// During tutorial step 13 the click does not open details, while drags still work.
		if (SingletonMonoBehaviour<GameManager>.Instance.IsTutorial(13))
		{
			return;
		}
		
		_manage._detail.Show(_id);
		if (null != _redPoint)
		{
			Utility.SetActive(_redPoint, false);
		}
		
		PlayerPrefs.SetInt("ClerkInfo_" + _id, 1);
	}
}
