/*
 * Deactivates its GameObject once _time seconds have passed since it was last enabled; enabling it
 * again restarts the count.
 */
using UnityEngine;
public class DelayHide : MonoBehaviour{
    public float _time = 1f;
    private float _timer;
    void OnEnable()
    {
        _timer = 0f;
    }
    void Update()
    {
        _timer += Time.deltaTime;
        if (_timer >= _time)
        {
            gameObject.SetActive(false);
        }
    }
}
