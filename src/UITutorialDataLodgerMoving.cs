/*
 * Advances while the lodger's Ariving flag differs from _moving. The default true waits until
 * Ariving is false.
 */
using UnityEngine;

public class UITutorialDataLodgerMoving : UITutorialData
{
    public int _lodger = 1;
    public bool _moving = true;
    private void Update()
    {
        if(_moving != GameManager.Instance.game.Apartment.LodgerGet(_lodger).Ariving)
        {
            NextTutorial();
        }
    }
}
