/*
 * Hides the Dropdown on this object when a click arrives while its child "Dropdown List", the open
 * list, is active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Timers;

public class UIDropdownClose : MonoBehaviour, IPointerClickHandler
{
    private Dropdown _dropdown;

    private void Awake()
    {
        _dropdown = GetComponent<Dropdown>();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (null != _dropdown)
        {
            var list = _dropdown.transform.Find("Dropdown List");
            if (null != list && list.gameObject.activeSelf)
            {
                _dropdown.Hide();
            }
        }
    }
}
