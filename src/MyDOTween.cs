using DG.Tweening;
using UnityEngine;

/// <summary>
/// Swings its object to and fro while enabled (the notice bell). Disabling stops the swing; the
/// owner then resets the rotation.
/// </summary>
public class MyDOTween : MonoBehaviour
{
    public float _angle = 15f;
    public float _duration = 0.2f;

    private void OnEnable()
    {
        transform.DOLocalRotate(new Vector3(0f, 0f, _angle), _duration).SetLoops(-1, LoopType.Yoyo);
    }

    private void OnDisable()
    {
        transform.DOKill();
    }
}
