/*
 * Plays a looping two-frame walk animation on a UI image. Show sets the sprite path and frame
 * interval, then LateUpdate swaps in the matching sprite each time the interval passes.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class UIActivityEffectLodger : MonoBehaviour
{
    public RectTransform _rect;
    public Image _lodger;
    protected int _lodgerID;
    protected int _index;
    protected float _time;
    protected float _timer;
    protected string _animStr;

    public void Show(int lodger, float animSpeed)
    {
        _lodgerID = lodger;
        _index = 0;
        // A faster animSpeed gives a shorter interval. For example, animSpeed 2 gives 0.25 s per
        // frame.
        _time = 0.5f / animSpeed;
        _timer = 0;
        _animStr = "Animations/Agent/Lodger_" + _lodgerID + "_" + "Day";

        Utility.SetActive(this.gameObject, true);
    }

    void LateUpdate()
    {
        _timer += Time.deltaTime;
        if (_timer >= _time)
        {
            _timer = 0;
            ++_index;
            // Frames cycle 1, 2, 1, 2. Index 0 is only the reset value, so the first sprite loaded
            // is Move-1.
            if (_index > 2)
                _index = 1;

            _lodger.sprite = ResourceManager.FindSprite(_animStr, "Move-" + _index);
        }
    }
}
