/*
 * A toast whose frame drops from y = 100 to -512, holds for three seconds, then rises back and
 * deactivates.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIHint : MonoBehaviour
{
    public Text _text;
    public RectTransform _frame;

    public void Show(string text)
    {
        gameObject.SetActive(true);
        _text.text = UIConversation.GetPatternText(text);
        _frame.DOKill();
        _frame.anchoredPosition = new Vector2(0f, 100f);
        _frame.DOAnchorPosY(-512f, 0.5f).SetEase(Ease.OutBack);
        // Both tweens start at once, and the delay lets the drop finish first. DOKill in the next
        // Show cancels this deactivation.
        _frame.DOAnchorPosY(100f, 0.3f).SetEase(Ease.InBack).SetDelay(3f).onComplete = delegate()
        {
            gameObject.SetActive(false);
        };
    }
}
