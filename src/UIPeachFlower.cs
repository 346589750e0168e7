/*
 * Animated scene that picks two random lodgers and shows their relation value. Open hides the
 * money bar, resets the flowers, result and groups, and starts _fengling1 and _fengling2 swaying
 * with no end. OnFenglingClick stops the sway, plays particles and swings both. When the swing of
 * _fengling1 completes, a chain of rotations starts whose last step calls ShowAgent. ShowAgent
 * fades in two distinct lodgers and then shows their relation, or shows the fail view when there
 * are fewer than two lodgers. OnBackClick hides the panel and restores the money bar.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIPeachFlower : UIBaseFullRect
{
    public RectTransform _fengling1;
    public RectTransform _fengling2;
    public GameObject _back;
    public GameObject _shake;
    public GameObject _fail;
    public Text _textResult;
    public ParticleSystem _particle;
    public RectTransform _flower1;
    public RectTransform _flower2;
    public UIAgentInfo _agent1;
    public UIAgentInfo _agent2;
    public CanvasGroup _group1;
    public CanvasGroup _group2;

    public override void Open(params object[] param)
    {
        base.Open(param);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);

        _shake.SetActive(true);
        _back.SetActive(true);
        _fail.SetActive(false);
        _textResult.gameObject.SetActive(false);

        _particle.Stop();

        // Killing tweens first stops any animation left over from an earlier opening, including
        // delayed flower moves and pending fades, before the state is reset.
        _flower1.DOKill();
        _flower2.DOKill();
        _flower1.gameObject.SetActive(false);
        _flower2.gameObject.SetActive(false);

        _group1.DOKill();
        _group2.DOKill();
        _group1.alpha = _group2.alpha = 0;

        _fengling1.DOKill();
        // Each starts at +N degrees and yoyos to -N over 1 second with infinite loops (-1), so
        // _fengling1 swings between 3 and -3 degrees and _fengling2 between 5 and -5.
        _fengling1.localEulerAngles = new Vector3(0, 0, 3);
        _fengling1.DORotate(new Vector3(0, 0, -3), 1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InQuad);
        _fengling2.DOKill();
        _fengling2.localEulerAngles = new Vector3(0, 0, 5);
        _fengling2.DORotate(new Vector3(0, 0, -5), 1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InQuad);
    }

    private void ShowAgent()
    {
        if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers().Count >= 2)
        {
            List<AgentLodgerData> allLodgers = new List<AgentLodgerData>(SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers().Values);

            // Removing the first pick before drawing again keeps the two lodgers distinct.
            int get = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, allLodgers.Count);
            AgentLodgerData lodger1 = allLodgers[get];
            allLodgers.RemoveAt(get);
            get = Utility.Random(SingletonMonoBehaviour<GameManager>.Instance.random, 0, allLodgers.Count);
            AgentLodgerData lodger2 = allLodgers[get];

            _agent1.Show(false, lodger1.templateID);
            _agent2.Show(false, lodger2.templateID);

            // The fade callback captures relation and writes it as text once the 1-second fade of
            // _group2 ends.
            int relation = lodger1.GetRelation(lodger2.templateID);

            allLodgers.Clear();

            _group1.DOFade(1, 1);
            _group2.DOFade(1, 1).onComplete = delegate ()
            {
                // _back comes back only when the fade completes, together with the result text.
                _back.SetActive(true);
                _textResult.text = relation.ToString();
                _textResult.gameObject.SetActive(true);
            };
        }
        else
        {
            // With fewer than two lodgers the fail view appears at once and both flowers shrink to
            // nothing over 0.3 seconds.
            _back.SetActive(true);
            _fail.SetActive(true);
            _flower1.DOScale(0, 0.3f);
            _flower2.DOScale(0, 0.3f);
        }
    }

    public void OnFenglingClick()
    {
        // _back and _shake stay hidden during the animation. ShowAgent is what turns _back on
        // again.
        _back.SetActive(false);
        _shake.SetActive(false);
        _particle.Play();

        _fengling1.DOKill();
        // This rotates 30 degrees past the current angle over 3 seconds. Only when it finishes do
        // the flowers appear and the chained rotations begin.
        _fengling1.DORotate(new Vector3(0, 0, _fengling1.localEulerAngles.z - 30), 3).SetEase(Ease.OutBack).onComplete = delegate ()
        {
            _flower1.gameObject.SetActive(true);
            _flower2.gameObject.SetActive(true);
            // The flowers start at half scale at fixed positions, then after a 1-second delay they
            // grow to 1.5 and move to their final spots over 1 second.
            _flower1.localScale = _flower2.localScale = new Vector3(0.5f, 0.5f, 1);
            _flower1.anchoredPosition = new Vector2(920, 840);
            _flower2.anchoredPosition = new Vector2(1060, 230);
            _flower1.DOScale(new Vector3(1.5f, 1.5f, 1), 1).SetDelay(1);
            _flower2.DOScale(new Vector3(1.5f, 1.5f, 1), 1).SetDelay(1);
            _flower1.DOAnchorPos(new Vector2(-231, 0), 1).SetDelay(1);
            _flower2.DOAnchorPos(new Vector2(156, 0), 1).SetDelay(1);
            // This runs alongside the flower delay. It turns to -20 over 1 second, then to -90
            // over 1 second, then takes 0.5 seconds to reach -180 while ShowAgent starts, about 2
            // seconds after the 3-second swing ends.
            _fengling1.DORotate(new Vector3(0, 0, -20), 1).onComplete = delegate()
            {
                _fengling1.DORotate(new Vector3(0, 0, -90), 1).onComplete = delegate()
                {
                    _fengling1.DORotate(new Vector3(0, 0, -180), 0.5f);

                    ShowAgent();
                };
            };
        };
        _fengling2.DOKill();
        // _fengling2 swings only once and takes no part in the chain.
        _fengling2.DORotate(new Vector3(0, 0, _fengling2.localEulerAngles.z - 30), 3).SetEase(Ease.OutBack);
    }

    public void OnBackClick()
    {
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.NFC_PeachFlower, UIManager.CanvasType.CanvasTop);
        // This restores the money bar that Open hid.
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);
    }
}
