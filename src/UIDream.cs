/*
 * A slide-in banner announcing that a lodger's wish is unlocked or fulfilled. Show resets the
 * finish effects and slides the frame in from x = -1000. When the slide ends, it plays either the
 * finish effect and sound or the start sound. Hide slides the frame back out and then deactivates
 * the object. Both kill running tweens on the frame first, so a Show right after Hide cancels the
 * pending deactivation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIDream : MonoBehaviour
{
    public UIAgentInfo _agent;
    public RectTransform _frame;
    public Image _bg;
    public GameObject _finishEffect;
    public GameObject _finishLight;

    public void Show(AgentLodgerRecordData lodger)
    {
        // The background blocks clicks while the banner is up. Hide turns this off at once, before
        // the slide-out ends.
        _bg.raycastTarget = true;
        gameObject.SetActive(true);
        _finishEffect.SetActive(false);
        _finishLight.SetActive(false);
        _frame.DOKill();
        _frame.anchoredPosition = new Vector2(-1000f, 0f);
        _frame.DOAnchorPosX(0f, 0.3f).SetEase(Ease.OutBack).onComplete = delegate()
        {
            if (lodger._wish == AgentLodgerData.LodgerWish.Finish)
            {
                _finishEffect.SetActive(true);
                _finishLight.SetActive(true);
                SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.WishFinish);
            }
            else
            {
                SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.WishStart);
            }
        };
        _agent.Show(false, lodger._lodgerID, false);
        // Only the Active and Finish states set the text; any other state keeps the previous text.
        if (lodger._wish == AgentLodgerData.LodgerWish.Active)
        {
            _frame.Find("Text").GetComponent<Text>().text = string.Format("{0:S}的<color=red>心愿</color>已解锁", lodger.Name);
        }
        else if (lodger._wish == AgentLodgerData.LodgerWish.Finish)
        {
            _frame.Find("Text").GetComponent<Text>().text = string.Format("{0:S}的<color=red>心愿</color>已达成", lodger.Name);
        }
        transform.SetAsLastSibling();
    }

    public void Hide()
    {
        _bg.raycastTarget = false;
        _frame.DOKill();
        _frame.DOAnchorPosX(-1000f, 0.3f).SetEase(Ease.InBack).onComplete = delegate()
        {
            gameObject.SetActive(false);
        };
    }
}
