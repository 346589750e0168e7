/*
 * Sends a burst of flying items between a target point and the money UI's icon, reusing inactive
 * UIEffectFly objects from a pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEffectMoney : MonoBehaviour
{
    public List<UIEffectFly> _bananas;

    public int _flyCount = 5;

    /// <summary>
    /// When toMoney is true, items fly from target to the first grandchild of the Money UI; when
    /// false, they fly the other way. Only the first item carries the callback, so it runs once per
    /// Show.
    /// </summary>
    public void Show(bool toMoney, Vector3 target, UnityEngine.Events.UnityAction callback, int count = 5)
    {
        Vector3 from, to;
        if (toMoney)
        {
            to = SingletonMonoBehaviour<UIManager>.Instance.GetUI(UIManager.UIType.Money, UIManager.CanvasType.CanvasTop).transform.GetChild(0).GetChild(0).position;
            from = target;
        }
        else
        {
            to = target;
            from = SingletonMonoBehaviour<UIManager>.Instance.GetUI(UIManager.UIType.Money, UIManager.CanvasType.CanvasTop).transform.GetChild(0).GetChild(0).position;
        }

        for (int i = 0; i < count; i++)
        {
            GetFly().Fly(from, to, i == 0 ? callback : null);
        }

        transform.SetAsLastSibling();
    }

    /// <summary>
    /// Returns the first inactive pooled item. When all are busy, it clones _bananas[0] under the
    /// same parent and adds the clone, so the pool grows but never shrinks. An empty list throws.
    /// </summary>
    UIEffectFly GetFly()
    {
        foreach (UIEffectFly ef in _bananas)
        {
            if (!ef.gameObject.activeSelf)
                return ef;
        }
        var _newBanana = UnityEngine.Object.Instantiate(_bananas[0]);
        Utility.SetParent(_newBanana.transform, _bananas[0].transform.parent);
        _bananas.Add(_newBanana);
        return _newBanana;
    }
}
