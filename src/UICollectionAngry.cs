/*
 * Moves its rect to a random anchored position inside the box from _lb to _rt. This happens on
 * enable and again every _rate seconds, using the game manager's random source.
 */
using UnityEngine;

public class UICollectionAngry : MonoBehaviour
{
    public Vector2 _lb;
    public Vector2 _rt;
    public float _rate = 2;

    private RectTransform _rect;
    private float _timer;
    private void OnEnable()
    {
        // The rect is looked up on the first enable and reused after that.
        if (null == _rect)
        {
            _rect = GetComponent<RectTransform>();
        }

        Show();
    }

    private void Update()
    {
        _timer -= Time.deltaTime;
        if (_timer <= 0)
        {
            Show();
        }
    }

    void Show()
    {
        // Restarting the timer here keeps the interval at _rate seconds.
        _timer = _rate;
        _rect.anchoredPosition = new Vector2(Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random,_lb.x, _rt.x), Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random,_lb.y, _rt.y));
    }
}
