/*
 * An opening animation reveals a sequence of pictures one by one, then fades the whole panel out
 * and hides itself. Open restores full alpha and hides every picture before starting the
 * coroutine. Each picture then waits its own interval and may hide the one before it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class UIStartAnim : UIBaseFullRect
{
    public UIStartAnimItem[] _picList;
    public CanvasGroup _canvasGroup;

    public override void Open(params object[] param)
    {
        base.Open(param);
        _canvasGroup.alpha = 1;
        foreach(UIStartAnimItem item in _picList)
        {
            Utility.SetActive(item.gameObject, false);
        }
        StartCoroutine(PlayAnim());
    }

    IEnumerator PlayAnim()
    {
        yield return new WaitForSeconds(0.3f);
        for (int i = 0; i < _picList.Length; i++)
        {
            // _hideFront hides the previous picture; it is ignored for the first.
            if (i > 0 && _picList[i]._hideFront)
            {
                _picList[i - 1].gameObject.SetActive(false);
            }
            _picList[i].gameObject.SetActive(true);
            yield return new WaitForSeconds(_picList[i]._intervalTime);
        }
        // A 2.5 s hold follows the last picture, then a 1 s fade; the panel is hidden once the
        // fade ends.
        yield return new WaitForSeconds(2.5f);
        _canvasGroup.DOFade(0, 1);
        yield return new WaitForSeconds(1);
        SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.StartAnim, UIManager.CanvasType.CanvasMessage);
    }
}
