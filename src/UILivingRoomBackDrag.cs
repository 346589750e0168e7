/*
 * Forwards the drag events of one gift list item to the owning UILivingRoomBack, tagged with the
 * gift id that OnGiftUpdate wrote into _id.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;


public class UILivingRoomBackDrag : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public UILivingRoomBack _manage;

    /// <summary>
    /// Written by UILivingRoomBack.OnGiftUpdate, so it is kept out of the Inspector.
    /// </summary>
    [HideInInspector]
    public int _id = 0;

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

    }
}
