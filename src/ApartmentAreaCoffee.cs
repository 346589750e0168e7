/*
 * Shows or hides a love scene on the coffee area, loading and parenting the prefab on first use
 * and afterwards only toggling that one instance.
 */
using UnityEngine;

public class ApartmentAreaCoffee : ApartmentArea
{
    protected GameObject _loveScene;

    public void ChangeToLoveScene()
    {
        if (null == _loveScene)
        {
            _loveScene = GameObject.Instantiate(ResourceManager.Load<GameObject>("Apartment/Element/CoffeeLove"));
            Utility.SetParent(_loveScene.transform, transform);
        }

        _loveScene.SetActive(true);
    }

    public void ChangeFromLoveScene()
    {
        if (null != _loveScene)
        {
            // Hiding before the first show does nothing.
            _loveScene.SetActive(false);
        }
    }
}
