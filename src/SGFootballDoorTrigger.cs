/*
 * Reports a goal for its side to the manager when the object named Ball enters this trigger.
 */
using UnityEngine;

public class SGFootballDoorTrigger : MonoBehaviour
{
    public SGFootballManager _game;

    public bool _isPlayer;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name == "Ball")
        {
            _game.Goal(_isPlayer);
        }
    }
}
