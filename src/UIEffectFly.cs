/*
 * Moves an object along an arc between two points and hides it on arrival. Fly sets the endpoints
 * and picks random offsets. LateUpdate then slerps around a shifted center, so the path bends
 * instead of running straight. UIEffectFlyRect does the same in anchored 2D coordinates, stays
 * active on arrival and passes its own GameObject to the callback.
 */
using UnityEngine;

public class UIEffectFly : MonoBehaviour
{
    public float speed = 1f;

    public float minF1 = -2, maxF1 = 2;
    public float minF2 = 0, maxF2 = 0.5f;

    protected Vector3 from, to;
    private float mF1, mF2, mFloat;

    private UnityEngine.Events.UnityAction _callback;

    public void Fly(Vector3 from,Vector3 to,UnityEngine.Events.UnityAction callback = null)
    {
        this.from = from;
        this.to = to;
        _callback = callback;

        mFloat = 0f;
        // mF1 shifts the arc center vertically and mF2 horizontally; the random values give each
        // flight a different curve.
        mF1 = UnityEngine.Random.Range(minF1, maxF1);
        mF2 = UnityEngine.Random.Range(minF2, maxF2);

        this.transform.position = from;
        this.gameObject.SetActive(true);
    }

    void LateUpdate()
    {
        mFloat += Time.deltaTime * speed;

        // The center is the midpoint moved by (-mF2, -mF1). Example: from (0,0) to (4,0) with mF1
        // = 1 and mF2 = 0 puts the center at (2,-1); halfway, the object is near (2, 1.24), above
        // the straight line.
        var mCenter = (from + to) * 0.5f;
        mCenter -= new Vector3(mF2, mF1,0f);

        var _fromTarget = (from - mCenter);
        var _toTarget = (to - mCenter);

        var _p = Vector3.Slerp(_fromTarget, _toTarget, mFloat) + mCenter;

        // z is forced to -0.1 whatever the z of from and to.
        _p.z = -0.1f;
        this.transform.position = _p;

        // Vector3.Slerp clamps t, so the final frame lands exactly on the target; the callback
        // runs before the object hides.
        if (mFloat >= 1f)
        {
            if(_callback != null)
            {
                _callback();
            }
            this.gameObject.SetActive(false);
        }
    }
}

#region RectTransform
public class UIEffectFlyRect : MonoBehaviour
{
    public float speed = 1f;

	public float minF1 = -2, maxF1 = 2;
    public float minF2 = 0, maxF2 = 0.5f;

    protected Vector2 from, to;
    private float mF1, mF2, mFloat;
    private RectTransform _rect;

    private UnityEngine.Events.UnityAction<GameObject> _callback;

    public void Fly(Vector2 from,Vector2 to,UnityEngine.Events.UnityAction<GameObject> callback)
    {
        if(null == _rect)
        {
            _rect = this.GetComponent<RectTransform>();
        }

        this.from = from;
        this.to = to;
        _callback = callback;

        mFloat = 0f;
        mF1 = UnityEngine.Random.Range(minF1, maxF1);
        mF2 = UnityEngine.Random.Range(minF2, maxF2);


        _rect.anchoredPosition = from;
        this.gameObject.SetActive(true);
    }

    void LateUpdate()
    {
        // Once t reaches 1, the object stays at the target and the callback has already run
        // exactly once.
        if (mFloat >= 1f)
            return;

        mFloat += Time.deltaTime * speed;

        var mCenter = (from + to) * 0.5f;
		mCenter -= new Vector2(mF2, mF1);

		var _fromTarget = (from - mCenter);
		var _toTarget = (to - mCenter);

		var _p = (Vector2)Vector3.Slerp(_fromTarget, _toTarget, mFloat);
        _p += mCenter;

        _rect.anchoredPosition = _p;

        if (mFloat >= 1f && _callback != null)
        {
            _callback(this.gameObject);
        }
    }
}
#endregion
