/*
 * Loading screen. Callers set a target with UpdateProgress, and LateUpdate eases the bar toward
 * it, keeps the cat on the bar's pivot and spins the ball.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class UILoading : UIBaseFullRect {
    public RectTransform _progress;
    public RectTransform _progressPivot;
    public RectTransform _loadingCat;
    public RectTransform _loadingBall;

    protected float _progressValue = 0;

    private void LateUpdate()
    {
        // -360 per second turns the ball clockwise once a second.
        _loadingBall.Rotate(0, 0, -360 * Time.deltaTime);

        // Moves 10% of the remaining gap each frame, e.g. from 0 toward 1 it goes 0.1, then 0.19;
        // the value is an x scale, so 0 to 1 runs from empty to full.
        _progress.localScale = Vector3.Lerp(_progress.localScale, new Vector3(_progressValue, 1, 1), 0.1f);
        _loadingCat.position = _progressPivot.position;
    }

    public override void Open(params object[] param)
    {
        base.Open(param);

        // The bar starts empty each time the screen opens.
        _progress.localScale = new Vector3(0, 1, 1);
        _loadingCat.position = _progressPivot.position;

    }

    public void UpdateProgress(float progress)
    {
        _progressValue = progress;
    }
}
