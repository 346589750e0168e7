/*
 * A tab button with two child visuals, of which one is shown at a time. UIBag reads _enable's
 * active state to learn which tab is selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBagButton : MonoBehaviour
{
    public GameObject _enable;
    public GameObject _disable;

    public void SetButtonEnable()
    {
        Utility.SetActive(_enable, true);
        Utility.SetActive(_disable, false);
    }

    public void SetButtonDisable()
    {
        Utility.SetActive(_enable, false);
        Utility.SetActive(_disable, true);
    }
}
