/*
 * Shows a stack of ingredient sprites from a list of element indexes. It hides every Image slot,
 * then takes slots in list order and clones the first slot when none are free. Each element after
 * the first sits left of the previous one by its own width divided by 7.5, at the same height.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SGHotdogGroup : MonoBehaviour
{
    public List<Image> _elements;

    public void Show(List<int> indexes)
    {
        // 隐藏都显示的
        foreach (Image element in _elements)
        {
            Utility.SetActive(element.gameObject, false);
        }
        
        // 自下而上显示
        for (int i = 0; i < indexes.Count; ++i)
        {
            // 获取一个空闲的元素
            Image element = GetElement();

            // 刷新
            element.sprite = SGHotdogManager.GetElementSpriteByIndex(indexes[i]);
            element.SetNativeSize();

            // 设置位置
            if (i > 0)
            {
                RectTransform newElementRect = element.GetComponent<RectTransform>();
                // After all slots are hidden, GetElement hands them out in list order, so element
                // i is slot i and slot i-1 holds the previous element.
                RectTransform lastElementRect = _elements[i - 1].GetComponent<RectTransform>();
                // E.g. a width of 150 places it 20 units left of the previous element; the first
                // element keeps its prefab position.
                newElementRect.anchoredPosition = new Vector2(lastElementRect.anchoredPosition.x - (newElementRect.sizeDelta.x / 7.5f), lastElementRect.anchoredPosition.y);
            }

            // 显示
            element.gameObject.SetActive(true);
        }
    }

    private Image GetElement()
    {
        // 遍历判断是否存在空闲元素
        foreach (Image element in _elements)
        {
            if (!element.gameObject.activeSelf)
                return element;
        }

        // 获取不到的话，就克隆第一个元素
        Image newElement = GameObject.Instantiate(_elements[0]);
        Utility.SetParent(newElement.transform, _elements[0].transform.parent);
        _elements.Add(newElement);

        return newElement;
    }
}
