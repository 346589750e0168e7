/*
 * Moves the banana along a parabola from pointA toward pointB on each physics step, restarting
 * from pointA whenever it is enabled.
 */
using UnityEngine;

public class SGMakeVowBanana : MonoBehaviour
{
    public float ShotSpeed = 200f;  // 斜射初速度
    public float time = 2f;    // 屏幕中命中目标的时间
    float g = -200; // 重力加速度
    public float coef = 4f; // 重力倍数
    public RectTransform rect;
    public RectTransform pointA;
    public RectTransform pointB;
    Vector2 speed;
    Vector2 Gravity;
    float dTime;
    private void OnEnable() {
        dTime = 0;
        // With the defaults, time = -2·200/-200 = 2 s; horizontal speed covers A to B in that
        // time, and vertical speed 800 against gravity -800/s² returns to start height at about 2
        // s.
        time = -2 * ShotSpeed / g;
        rect.anchoredPosition = pointA.anchoredPosition;
        speed = new Vector2((pointB.anchoredPosition.x - pointA.anchoredPosition.x) / time, ShotSpeed * coef);
        Gravity = Vector2.zero;
    }
    void FixedUpdate() {
        Gravity.y = coef * g * (dTime += Time.fixedDeltaTime);
        rect.anchoredPosition += (speed + Gravity) * Time.fixedDeltaTime;
    }
}
