/*
 * Plays a parade of clerk figures and then lodger figures that slide across the screen. Open reads
 * the two ID lists from its parameters, hides every pooled figure and starts ExecuteActivity. The
 * coroutine shows each ID on a pooled figure and tweens it from _fromX to _toX over _moveTime,
 * with a random pause between figures. After the last figure it waits one more crossing time and
 * hides the panel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class UIActivityEffect : UIBaseFullRect
{
    public List<UIActivityEffectLodger> _lodgers;
    public List<UIClerkAnimation> _clerks;

    public float _moveTime = 2;
    public float _animSpeed = 5;
    public float _fromX = 800;
    public float _toX = -800;
    public float _intervalMin = 0.2f;
    public float _intervalMax = 0.5f;

    protected List<int> _clerkID;
    protected List<int> _lodgerID;

    public override void Open(params object[] param)
    {
        base.Open(param);

        // Both lists must be List<int>; with the as cast, any other value becomes null.
        _clerkID = param[0] as List<int>;
        _lodgerID = param[1] as List<int>;

        foreach(var clerk in _clerks)
        {
            Utility.SetActive(clerk.gameObject, false);
        }

        foreach (var lodger in _lodgers)
        {
            Utility.SetActive(lodger.gameObject, false);
        }

        StartCoroutine(ExecuteActivity());
    }

    private IEnumerator ExecuteActivity()
    {
        for (int i = 0; i < _clerkID.Count; i++)
        {
            // When there are more IDs than figures, the pool grows by cloning its first entry, so
            // each list needs at least one figure.
            if(i >= _clerks.Count)
            {
                UIClerkAnimation clerk = GameObject.Instantiate(_clerks[0]);
                Utility.SetParent(clerk.transform, _clerks[0].transform.parent);

                _clerks.Add(clerk);
            }

            Utility.SetActive(_clerks[i].gameObject, true);
            _clerks[i].Show(_clerkID[i], "party", _animSpeed, true);
            // Killing any earlier tween lets a figure reused from a previous run restart cleanly
            // from _fromX.
            _clerks[i].GetComponent<RectTransform>().DOKill();
            _clerks[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(_fromX, 0);
            _clerks[i].GetComponent<RectTransform>().DOAnchorPosX(_toX, _moveTime).SetEase(Ease.Linear);
            yield return new WaitForSeconds(Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, _intervalMin, _intervalMax));
        }

        for (int i = 0; i < _lodgerID.Count; i++)
        {
            if (i >= _lodgers.Count)
            {
                UIActivityEffectLodger lodger = GameObject.Instantiate(_lodgers[0]);
                Utility.SetParent(lodger.transform, _lodgers[0].transform.parent);

                _lodgers.Add(lodger);
            }

            _lodgers[i].Show(_lodgerID[i], _animSpeed);
            _lodgers[i]._rect.DOKill();
            _lodgers[i]._rect.anchoredPosition = new Vector2(_fromX, 0);
            _lodgers[i]._rect.DOAnchorPosX(_toX, _moveTime).SetEase(Ease.Linear);
            // Lodger pauses are halved: with the defaults, 0.2 to 0.5 seconds becomes 0.1 to 0.25.
            yield return new WaitForSeconds(Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, _intervalMin, _intervalMax) / 2);
        }

        // Waiting one full crossing lets the last figure reach _toX before the panel hides.
        yield return new WaitForSeconds(_moveTime);

        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.ActivityEffect, UIManager.CanvasType.CanvasMessage);
    }
}
