/*
 * Shows a date-result panel that slides in from the left, and hides it by sliding it out to the
 * right before deactivating the object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIAppointment : MonoBehaviour
{
    public RectTransform _successPanel;
    public RectTransform _failPanel;
    public Image _bg;
    protected RectTransform _target;

    public void Show(bool success, string lodger1, string lodger2)
    {
        // The background becomes a raycast target while shown and stops being one in Hide.
        _bg.raycastTarget = true;
        gameObject.SetActive(true);
        Utility.SetActive(_successPanel.gameObject, success);
        Utility.SetActive(_failPanel.gameObject, !success);
        _target = success ? _successPanel : _failPanel;
        if (success)
        {
            _target.GetComponentInChildren<Text>().text = string.Format("{0:S}和{1:S}\n约会得<color=red>很顺利</color>", lodger1, lodger2);
        }
        else
        {
            _target.GetComponentInChildren<Text>().text = string.Format("{0:S}和{1:S}\n约会得<color=green>一塌糊涂</color>", lodger1, lodger2);
        }
        // Killing the running tween stops a pending Hide's onComplete from deactivating the object
        // right after it is re-shown.
        _target.DOKill();
        _target.anchoredPosition = new Vector2(-1000, 0);
        _target.DOAnchorPosX(0f, 0.3f).SetEase(Ease.OutBack);
        // Last sibling draws above its siblings.
        transform.SetAsLastSibling();
    }

    public void Hide()
    {
        _bg.raycastTarget = false;
        // If Show never ran there is no panel to animate, so the object is deactivated at once.
        if (null != _target)
        {
            _target.DOKill();
            _target.DOAnchorPosX(1000f, 0.3f).SetEase(Ease.OutBack).onComplete = () => gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
