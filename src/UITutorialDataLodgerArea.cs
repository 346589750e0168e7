/*
 * Advances when lodger _lodger's current area equals _area or, with _invert set, when it differs
 * from _area.
 */
using UnityEngine;

public class UITutorialDataLodgerArea : UITutorialData
{
    public int _lodger = 1;
    public EnumArea _area;
    public bool _invert;
    private void Update()
    {
        if(_invert ? GameManager.Instance.game.Apartment.LodgerGet(_lodger)._areaCurrent != _area : GameManager.Instance.game.Apartment.LodgerGet(_lodger)._areaCurrent == _area)
        {
            NextTutorial();
        }
    }
}
