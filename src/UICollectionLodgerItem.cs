/*
 * Sets up one slot of a lodger strip by index. Slots inside the data show the lodger image and
 * return it for the caller to fill. The slot right after the end shows the unknown image, and
 * later slots are hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UICollectionLodgerItem : MonoBehaviour
{
    public Image _lodger;
    public Image _unkonwn;

    public Image Show(int index, List<int> data)
    {
        if (index < data.Count)
        {
            Utility.SetActive(gameObject, true);
            Utility.SetActive(_lodger.gameObject, true);
            Utility.SetActive(_unkonwn.gameObject, false);
            return _lodger;
        }
        else if (index == data.Count)
        {
            Utility.SetActive(gameObject, true);
            Utility.SetActive(_lodger.gameObject, false);
            Utility.SetActive(_unkonwn.gameObject, true);
            SingletonMonoBehaviour<UIManager>.Instance.ResetUIDynamicImage(new List<Image>() { _unkonwn });
        }
        else
        {
            Utility.SetActive(gameObject, false);
        }
        return null;
    }
}
