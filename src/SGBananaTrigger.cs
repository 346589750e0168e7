/*
 * Forwards 2D trigger entries to _onTrigger, which must be assigned first.
 */
using UnityEngine;
using UnityEngine.Events;

public class SGBananaTrigger : MonoBehaviour
{
    public UnityAction<Collider2D> _onTrigger;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        _onTrigger(collision);
    }
}
