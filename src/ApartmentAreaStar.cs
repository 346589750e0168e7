/*
 * Blinks a star by toggling it between its start position and one unit further along z every _time
 * seconds, after an initial _delay.
 */
using UnityEngine;

public class ApartmentAreaStar : MonoBehaviour
{
    public float _time = 5.0f;
    public float _delay;
    protected float _timer;
    protected Vector3 _initPos;

    private void Awake()
    {
        _initPos = transform.position;
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        _timer -= Time.deltaTime;

        if (_timer <= 0.0f)
        {
            if (transform.position == _initPos)
                transform.position = _initPos + new Vector3(0.0f, 0.0f, 1.0f);
            else
                transform.position = _initPos;

            _timer = _time;
        }
    }

    private void OnEnable()
    {
        // Re-enabling restarts the cycle and puts the star back at its start, so the first toggle
        // waits _delay plus _time, e.g. 2 + 5 = 7 seconds.
        _timer = _delay + _time;
        transform.position = _initPos;
    }
}
