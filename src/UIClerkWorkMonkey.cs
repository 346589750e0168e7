/*
 * Shows the monkey as unlocked (white, unlock marker) or locked (dark translucent tint, lock
 * marker) according to the apartment's _monkeyUnlocked flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIClerkWorkMonkey : MonoBehaviour
{
    public Image _monkey;
    public GameObject _lock;
    public GameObject _unlock;

    public void Show()
    {
        if(SingletonSpawningMonoBehaviour<GameManager>.Instance.game.Apartment._monkeyUnlocked)
        {
            _monkey.color = Color.white;
            Utility.SetActive(_lock, false);
            Utility.SetActive(_unlock, true);
        }
        else
        {
            _monkey.color = new Color(0, 0, 0, 0.7372549f);
            Utility.SetActive(_lock, true);
            Utility.SetActive(_unlock, false);
        }
    }
}
