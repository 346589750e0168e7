/*
 * Opens the elevator door when any active pooled agent is within _distance of it, and hides both
 * door parts while the game's Money is negative.
 */
using UnityEngine;

/// <summary>
/// 电梯门
/// </summary>
public class ApartmentElevatorDoor : MonoBehaviour
{
    /// <summary>
    /// 感应范围
    /// </summary>
    public float _distance = 2f;
    /// <summary>
    /// 门动画1
    /// </summary>
    public Animator _anim;
    /// <summary>
    /// 门2
    /// </summary>
    public GameObject _door2;

    private void LateUpdate()
    {
        var on = GameManager.Instance.game.Money >= 0;

        Utility.SetActive(this._anim.gameObject, on);
        Utility.SetActive(this._door2, on);
        
        if (on)
        {
            foreach (var r in PoolManager.Instance._agentPool)
            {
                if (r.gameObject.activeSelf && Vector2.Distance(r.transform.position, this.transform.position) < _distance)
                {
                    // 处于门外
                    if (this._anim.GetCurrentAnimatorStateInfo(0).IsTag("Close"))
                    {
                        this._anim.Play("door_Open");
                    }
                    else if (this._anim.GetCurrentAnimatorStateInfo(0).IsTag("Opening"))
                    {
                        this._anim.Play("door_Opened");
                    }
                    break;
                }
            }
        }
    }
}
