/*
 * Advances when the cat boat amount is zero and the bag holds more than four Clerk fragments for
 * argument 5 and more than four Equip fragments for argument 1.
 */
using UnityEngine;

public class UITutorialDataCatBoat : UITutorialData
{
    private void Update()
    {
        if (GameManager.Instance.game._catBoat._amount == 0 && GameManager.Instance.game._bag.GetFragmentAmount(BagItemData.Type.Clerk, 5) > 4 && GameManager.Instance.game._bag.GetFragmentAmount(BagItemData.Type.Equip, 1) > 4)
        {
            NextTutorial();
        }
    }
}
