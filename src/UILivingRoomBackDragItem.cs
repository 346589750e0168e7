/*
 * Holds the plain and outlined icon copies moved during a gift drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;


public class UILivingRoomBackDragItem : MonoBehaviour
{
    public UIGiftInfo _normal;
    public UIGiftInfo _outline;
}
