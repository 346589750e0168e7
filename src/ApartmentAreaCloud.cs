/*
 * Moves the object along x by _speed per second each late frame, jumping back to _from once x
 * reaches or passes _to.
 */
using UnityEngine;

public class ApartmentAreaCloud : MonoBehaviour
{
    public float _from;
    public float _to;
    public float _speed;

    // Update is called once per frame
    private void LateUpdate()
    {
        Vector3 position = transform.position;
        position.x += _speed * Time.deltaTime;

        if (position.x >= _to)
            position.x = _from;

        transform.position = position;
    }
}
