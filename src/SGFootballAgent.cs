/*
 * Holds one football agent's display and physics: side colour, head info, force on its 2D
 * rigidbody, and tween-based win and shine effects.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SGFootballAgent : MonoBehaviour
{
    public RectTransform _rect;

    public UIAgentInfo _head;

    public Image _bg;

    public Rigidbody2D _rigidbody2D;

    public bool IsPlayer
    {
        get;
        private set;
    }

    public void SetSide(bool isPlayer)
    {
        IsPlayer = isPlayer;
        _bg.color = (isPlayer ? Color.green : Color.red);
    }

    public void Init(int id, bool isClerk)
    {
        _head.Show(isClerk, id, false, null);
        EndShineEffect();
        _rect.localScale = Vector3.one;
    }

    public void AddPower(Vector2 power)
    {
        _rigidbody2D.AddForce(power);
    }

    public void WinEfect(float time)
    {
        _rect.localScale = new Vector3(0.8f, 0.8f, 1f);
        // Starts at 0.8 and yoyos to 1.2 four times, each loop a quarter of time, then returns to
        // normal scale.
        _rect.DOScale(new Vector3(1.2f, 1.2f, 1f), time / 4f).SetLoops(4, LoopType.Yoyo).onComplete = delegate
        {
            _rect.localScale = Vector3.one;
        };
    }

    public void ShineEffect()
    {
        // Loops forever until EndShineEffect kills it.
        _bg.DOFade(0.5f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void EndShineEffect()
    {
        // Full alpha is restored before the fade tween is killed, so the background does not stay
        // part-faded.
        Color color = _bg.color;
        color.a = 1f;
        _bg.color = color;
        _bg.DOKill();
    }
}
