/*
 * Lays out one object per data item in a row along the ScrollRect's single axis, with no
 * recycling. Init fixes the axis, pivot, anchors and direction and stores the callback. Reload
 * then hides all objects, creates any missing ones from the template, runs the callback's init and
 * update passes and scrolls to the start. Update restacks the objects end to end every frame from
 * their current sizes and sets the content length to match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScrollViewFixed : MonoBehaviour
{
    [HideInInspector]
    public int _totalItemCount = 0;

    #region public 
    public GameObject _item;
    public int _itemGap = 10;
    #endregion

    /// <summary>
    /// Grows to the largest count ever reloaded and never shrinks; index i always holds the object
    /// for item i.
    /// </summary>
    [HideInInspector]
    public List<RectTransform> _items;

    protected Vector2 _positionCoefficient = new Vector2(0, 0);
    /// <summary>
    /// Vertical lists step in negative y, so items stack downward from the top-left anchor.
    /// </summary>
    protected Vector2 _positionCoefficientSigned = new Vector2(0, 0);
    public delegate bool ItemUpdateDeleget(bool init, int index, GameObject item);

    protected ItemUpdateDeleget OnItemUpdate;

    protected ScrollRect _scrollRect;

    protected RectTransform _scrollViewport;

    protected RectTransform _scrollContent;

    #region 方向相关
    protected Vector2 _itemPivot;
    protected Vector2 _itemAnchorMin;
    protected Vector2 _itemAnchorMax;

    protected static Vector2 _itemPivot_Horizontal = new Vector2(0, 0);
    protected static Vector2 _itemAnchorMin_Horizontal = new Vector2(0, 0);
    protected static Vector2 _itemAnchorMax_Horizontal = new Vector2(0, 0);

    protected static Vector2 _itemPivot_Vertical = new Vector2(0, 1);
    protected static Vector2 _itemAnchorMin_Vertical = new Vector2(0, 1);
    protected static Vector2 _itemAnchorMax_Vertical = new Vector2(0, 1);

    protected static Vector2 _coefficient_Horizontal = new Vector2(1, 0);
    protected static Vector2 _coefficient_Vertical = new Vector2(0, 1);


    protected static Vector2 _coefficientSigned_Horizontal = new Vector2(1, 0);
    protected static Vector2 _coefficientSigned_Vertical = new Vector2(0, -1);
    #endregion

    /// <summary>
    /// Must run before Reload; the list it creates is what Reload fills and Update walks.
    /// </summary>
    public void Init(ItemUpdateDeleget onItemUpdate)
    {
        _scrollRect = GetComponent<ScrollRect>();
        _scrollViewport = _scrollRect.viewport;
        _scrollContent = _scrollRect.content;

        if (_scrollRect.movementType == ScrollRect.MovementType.Elastic)
        {
            _scrollRect.movementType = ScrollRect.MovementType.Clamped;
            _scrollRect.elasticity = 0;
        }

        // Only one axis scrolls; horizontal wins when both were set.
        _scrollRect.vertical = !_scrollRect.horizontal;

        _itemPivot = _scrollRect.horizontal ? _itemPivot_Horizontal : _itemPivot_Vertical;
        _itemAnchorMin = _scrollRect.horizontal ? _itemAnchorMin_Horizontal : _itemAnchorMin_Vertical;
        _itemAnchorMax = _scrollRect.horizontal ? _itemAnchorMax_Horizontal : _itemAnchorMax_Vertical;
        _positionCoefficient = _scrollRect.horizontal ? _coefficient_Horizontal : _coefficient_Vertical;
        _positionCoefficientSigned = _scrollRect.horizontal ? _coefficientSigned_Horizontal : _coefficientSigned_Vertical;

        _items = new List<RectTransform>();
        OnItemUpdate = onItemUpdate;
    }

    /// <summary>
    /// No refill is needed, since every item already has its own object.
    /// </summary>
    public void SetPosition(Vector2 pos)
    {
        _scrollRect.horizontalNormalizedPosition = pos.x;
        _scrollRect.verticalNormalizedPosition = pos.y;
    }

    public void Reload(int totalItemCount)
    {
        _totalItemCount = totalItemCount;
        // InitItem calls back with init true, then UpdateItem calls again with false for every
        // object within the current count.
        InitItem();
        UpdateItem();
        // Horizontal 0 and vertical 1 are the left and top ends.
        _scrollRect.horizontalNormalizedPosition = 0;
        _scrollRect.verticalNormalizedPosition = 1.0f;
    }

    public void Refresh()
    {
        UpdateItem();
    }

    private void Update()
    {
        // Runs every frame so items whose size changes re-stack. Hidden items are positioned too,
        // but only objects within the current count add to the content size.
        for (int i = 0; i < _items.Count; i++)
        {
            Vector2 newPos = Vector2.zero;
            // Example for a vertical list with heights 50 and 80 and a gap of 10: the y positions
            // are 0, -60 and -150.
            if (i > 0)
            {
                RectTransform preItem = _items[i - 1];
                newPos.x = preItem.anchoredPosition.x + (preItem.rect.width + _itemGap) * _positionCoefficientSigned.x;
                newPos.y = preItem.anchoredPosition.y + (preItem.rect.height + _itemGap) * _positionCoefficientSigned.y;
            }
            _items[i].anchoredPosition = newPos;
        }

        Vector2 contentSize = Vector2.zero;
        Vector2 anchor = _itemPivot;
        Vector2 factor = _positionCoefficientSigned;
        contentSize = contentSize.Multiple(_positionCoefficient);
        // Content length is the sum of the counted items' sizes and gaps, less one trailing gap:
        // three items 50 high with a gap of 10 give 170.
        for (int i = 0; i < Mathf.Min(_totalItemCount, _items.Count); i++)
        {
            RectTransform item = _items[i];
            contentSize = contentSize + factor.Multiple(item.sizeDelta);
            contentSize = contentSize + _itemGap * factor;
        }
        contentSize = contentSize - _itemGap * factor;
        Vector2 ParentContentSize = _scrollContent.sizeDelta;
        // The sign flip makes the length positive; the reversed absolute mask keeps the content's
        // cross-axis size and replaces only the scrolling length.
        contentSize = contentSize.Multiple(factor);
        factor = factor.abs();
        factor = factor.reverse();
        ParentContentSize = ParentContentSize.Multiple(factor);
        _scrollContent.sizeDelta = ParentContentSize + contentSize;
    }

    private void InitItem()
    {
        // Hiding everything first leaves objects beyond the new count hidden.
        foreach (RectTransform item in _items)
        {
            item.gameObject.SetActive(false);
        }

        for (int i = 0; i < _totalItemCount; i++)
        {
            RectTransform item = null;
            if (i < _items.Count)  //不需要新实例化直接复用
            {
                item = _items[i];
            }
            else  //把子UI复制到父UI下 
            {
                item = Instantiate(_item).transform as RectTransform;
                Vector3 tmpScale = item.localScale;
                // Named by item index when created; reused objects keep that name.
                item.name = i.ToString();
                item.SetParent(_scrollContent);
                item.localScale = tmpScale;
                item.localRotation = Quaternion.identity;
                item.localPosition = Vector3.zero;
                item.gameObject.SetActive(false);
                _items.Add(item);
            }

            // Reapplied on every Reload, including to reused objects.
            item.changePivot(_itemPivot);
            item.anchorMin = _itemAnchorMin;
            item.anchorMax = _itemAnchorMax;
            // Only objects the init callback accepts are shown here; UpdateItem then decides
            // again.
            if (OnItemUpdate != null && OnItemUpdate(true, i, item.gameObject))
            {
                item.gameObject.SetActive(true);
            }
        }
    }

    private void UpdateItem()
    {
        // Runs for every created object within the current count; surplus objects from an
        // earlier, larger Reload stay hidden. The callback has no null check here.
        for (int i = 0; i < Mathf.Min(_totalItemCount, _items.Count); i++)
        {
            if (OnItemUpdate(false, i, _items[i].gameObject))
            {
                _items[i].gameObject.SetActive(true);
            }
            else
            {
                _items[i].gameObject.SetActive(false);
            }
        }
    }
}
