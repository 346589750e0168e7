/*
 * Timing data for one start-animation picture: previous-picture hiding and delay.
 */
using UnityEngine;

public class UIStartAnimItem : MonoBehaviour
{
    public bool _hideFront;
    public float _intervalTime = 0.5f;
}
