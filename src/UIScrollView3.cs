/*
 * Shows a long list of items in a ScrollRect with a fixed pool of line objects, each holding
 * several item children, and reuses those lines as the view scrolls. Init fixes the scroll axis,
 * direction constants and the onValueChanged hook, then clones the pool. Reload sets the item
 * count, sizes the content to the full list and scrolls to the start. On every scroll, OnMove
 * finds the lines overlapping the viewport, moves pool slot line % _lineCount to each one and asks
 * the callback to fill its children. Update then restacks the slots after the first visible one
 * each frame from their current sizes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 活用X、Y轴，只保持显示的物体的回收
/// 优点就是几个固定物体进行循环利用
/// </summary>
public class UIScrollView3 : MonoBehaviour
{
    /// <summary>
    /// Lines needed for the current item count, found by a ceiling division in Reload; InitItem
    /// sets it to _lineCount until then.
    /// </summary>
    [HideInInspector]
    public int _totalLineCount;

    [HideInInspector]
    public int _totalItemCount = 0;

    #region public 
    public GameObject _item;
    /// <summary>
    /// Size of the line pool. Line i is always drawn by slot i % _lineCount, so this must be at
    /// least the number of lines that can overlap the viewport at once, or a later line takes over
    /// a slot that is still on screen.
    /// </summary>
    public int _lineCount = 3;
    /// <summary>
    /// Children per line; a flat item index maps to line index / _itemInLineCount and child index %
    /// _itemInLineCount.
    /// </summary>
    public int _itemInLineCount = 1;
    public int _itemGap = 10;
    /// <summary>
    /// Only read when InitItem clones extra children into the template; zero falls back to a gap of
    /// 10.
    /// </summary>
    public float _itemInLineGap = 0;
    [HideInInspector]
    public int _maxItemCount = 100;
    #endregion
    [HideInInspector]
    public List<RectTransform> _items;

    /// <summary>
    /// (1,0) when horizontal and (0,1) when vertical; it is combined with sizes and offsets so that
    /// only the scrolling axis counts.
    /// </summary>
    protected Vector2 _positionCoefficient = Vector2.zero;
    /// <summary>
    /// Direction along the axis: vertical lines step in negative y, so they stack downward from the
    /// top anchor, while horizontal lines step in positive x.
    /// </summary>
    protected Vector2 _positionCoefficientSigned = Vector2.zero;

    /// <summary>
    /// Arguments are the init flag, the flat item index and one child object. The return value
    /// decides whether the child is shown in Init, InitItem and UpdateItem; OnMove ignores it.
    /// </summary>
    public delegate bool ItemUpdateDeleget(bool init, int index, GameObject item);

    protected ItemUpdateDeleget OnItemUpdate;

    protected ScrollRect _scrollRect;

    protected RectTransform _scrollViewport;

    protected RectTransform _scrollContent;

    #region 方向相关
    protected Vector2 _itemPivot;
    protected Vector2 _itemAnchorMin;
    protected Vector2 _itemAnchorMax;

    /// <summary>
    /// Horizontal lines anchor and pivot at the bottom-left of the content and vertical ones at the
    /// top-left, so both grow away from the scroll start.
    /// </summary>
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
    /// First line found overlapping the viewport in the last OnMove; Update restacks the pool from
    /// its slot.
    /// </summary>
    protected int _curId;

    /// <summary>
    /// Guards the one-time setup in Init.
    /// </summary>
    protected bool _bInit = false;

    /// <summary>
    /// When false, the setter stores SelectedIndex but changes no highlight.
    /// </summary>
    public bool _enableSelectedIndex = false;

    protected int _selectedIndex = 0;

    /// <summary>
    /// Flat item index of the highlighted child; -1 means none.
    /// </summary>
    public int SelectedIndex
    {
        get {
            return _selectedIndex;
        }
        set {
            _selectedIndex = value;

            // The value is already stored when this check returns early, so a selection set before
            // the pool exists is kept.
            if (_items == null || _items.Count <= 0 || _totalLineCount <= 0)
                return;

            if (_enableSelectedIndex)
            {
                foreach (var item in _items)
                {
                    var itemLine = item.GetComponentsInChildren<UIScrollView2Item>();
                    foreach(var lineItem in itemLine)
                    {
                        lineItem.Selected(false);
                    }
                }

                if (_selectedIndex >= 0)
                    _items[(int)(_selectedIndex / _itemInLineCount) % _lineCount].GetChild((int)(_selectedIndex % _itemInLineCount)).GetComponent<UIScrollView2Item>().Selected(true);
            }
        }
    }

    /// <summary>
    /// Must run before Reload, which uses the ScrollRect, direction values and pool set up here.
    /// </summary>
    public void Init(ItemUpdateDeleget onItemUpdate)
    {
        OnItemUpdate = onItemUpdate;
        // Later calls only swap the callback and rerun its init pass over every existing child,
        // numbered in slot order. They never hide children the callback rejects.
        if (_bInit)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (OnItemUpdate != null)
                {
                    for (int j = 0; j < _itemInLineCount; j++)
                    {
                        var index = i * _itemInLineCount + j;
                        if (OnItemUpdate(true, index, _items[i].GetChild(j).gameObject))
                        {
                            _items[i].GetChild(j).gameObject.SetActive(true);
                        }
                    }
                }
            }
            return;
        }
        _bInit = true;

        _scrollRect = GetComponent<ScrollRect>();
        // Clamping keeps the normalized position within 0 to 1, the range that OnMove and
        // SetPosition turn into offsets.
        if(_scrollRect.movementType == ScrollRect.MovementType.Elastic)
        {
            _scrollRect.movementType = ScrollRect.MovementType.Clamped;
            _scrollRect.elasticity = 0;
        }
        _scrollViewport = _scrollRect.viewport;
        _scrollContent = _scrollRect.content;

        // Only one axis scrolls; horizontal wins when both were set.
        _scrollRect.vertical = !_scrollRect.horizontal;

        _itemPivot = _scrollRect.horizontal ? _itemPivot_Horizontal : _itemPivot_Vertical;
        _itemAnchorMin = _scrollRect.horizontal ? _itemAnchorMin_Horizontal : _itemAnchorMin_Vertical;
        _itemAnchorMax = _scrollRect.horizontal ? _itemAnchorMax_Horizontal : _itemAnchorMax_Vertical;
        _positionCoefficient = _scrollRect.horizontal ? _coefficient_Horizontal : _coefficient_Vertical;
        _positionCoefficientSigned = _scrollRect.horizontal ? _coefficientSigned_Horizontal : _coefficientSigned_Vertical;

        // Clearing first keeps a repeated setup from adding OnMove twice; it also drops any other
        // listeners on this event.
        _scrollRect.onValueChanged.RemoveAllListeners();
        _scrollRect.onValueChanged.AddListener(OnMove);

        InitItem();
    }

    public void Reload(int totalItemCount)
    {
        _totalItemCount = totalItemCount;
        // Ceiling division: 10 items with 3 per line give 3 + 1 = 4 lines, and 9 items give 3.
        _totalLineCount = totalItemCount / _itemInLineCount + ((totalItemCount % _itemInLineCount == 0) ? 0 : 1);
        _curId = 0;
        // -1 clears every highlight when selection is enabled.
        SelectedIndex = -1;
        // UpdateItem activates the slots below the new line count first, because InitItemPos only
        // places active slots and then sizes the content from them.
        UpdateItem();
        InitItemPos(Vector2.zero);
        // Horizontal 0 and vertical 1 are the left and top ends; OnMove then places and fills the
        // lines visible there.
        _scrollRect.horizontalNormalizedPosition = 0f;
        _scrollRect.verticalNormalizedPosition = 1.0f;
        OnMove(new Vector2(_scrollRect.horizontalNormalizedPosition, _scrollRect.verticalNormalizedPosition));
    }

    public void ReloadView()
    {
        UpdateItem();
    }

    /// <summary>
    /// Maps a line index linearly over the scroll range: with 5 lines, index 2 gives horizontal 0.5
    /// and vertical (5 - 1 - 2) / 4 = 0.5. A single line keeps the start position.
    /// </summary>
    public void SetPosition(int index)
    {
        float horizontalPosition = 0f;
        if (_totalLineCount > 1)
        {
            horizontalPosition = (float)index / (float)(_totalLineCount - 1);
        }

        float verticalPosition = 1f;
        if (_totalLineCount > 1)
        {
            verticalPosition = (float)(_totalLineCount - 1 - index) / (float)(_totalLineCount - 1);
        }

        _scrollRect.horizontalNormalizedPosition = horizontalPosition;
        _scrollRect.verticalNormalizedPosition = verticalPosition;

        OnMove(new Vector2(_scrollRect.horizontalNormalizedPosition, _scrollRect.verticalNormalizedPosition));
    }

    public void SetPosition(Vector2 pos)
    {
        _scrollRect.horizontalNormalizedPosition = pos.x;
        _scrollRect.verticalNormalizedPosition = pos.y;

        OnMove(new Vector2(_scrollRect.horizontalNormalizedPosition, _scrollRect.verticalNormalizedPosition));
    }

    public Vector2 GetCurrentPosition()
    {
        return new Vector2(_scrollRect.horizontalNormalizedPosition, _scrollRect.verticalNormalizedPosition);
    }

    public Vector2 GetStartPosition(int index)
    {
        Vector2 viewSize = _positionCoefficient.Multiple(new Vector2(_scrollViewport.rect.width, _scrollViewport.rect.height));
        Vector2 totalSize = _positionCoefficient.Multiple(new Vector2(_scrollContent.rect.width, _scrollContent.rect.height));
        Vector2 MaxPosition = totalSize - viewSize;
        Vector2 itemSize = _positionCoefficient.Multiple(new Vector2(_items[0].rect.width + _itemGap, _items[0].rect.height + _itemGap));
        Vector2 rate = new Vector2(0, 0);

        if (_scrollRect.horizontal)
        {
            if (MaxPosition.x > 0)
            {
                rate.x = itemSize.x * index / MaxPosition.x;
            }

            if (rate.x > 1f)
            {
                rate.x = 1f;
            }
        }
        else
        {
            if (MaxPosition.y > 0)
            {
                rate.y = 1 - itemSize.y * index / MaxPosition.y;
            }
            if (rate.y < 0f)
            {
                rate.y = 0f;
            }
        }

        return rate;
    }

    public void Refresh()
    {
        OnMove(new Vector2(_scrollRect.horizontalNormalizedPosition, _scrollRect.verticalNormalizedPosition));
    }

    private void OnMove(Vector2 position)
    {
        // Reapplies the highlight on slot _selectedIndex % _lineCount by comparing that slot's
        // name, set to its pool index in InitItem, with the selection.
        if(_item.GetComponent<UIScrollView2Item>() != null)
        {
            if (_selectedIndex >= 0)
            {
                if (int.Parse(_items[_selectedIndex % _lineCount].name) != _selectedIndex)
                {
                    _items[_selectedIndex % _lineCount].GetComponent<UIScrollView2Item>().Selected(false);
                }
                else
                {
                    _items[_selectedIndex % _lineCount].GetComponent<UIScrollView2Item>().Selected(true);
                }
            }
        }
        
        Vector2 viewSize = _positionCoefficient.Multiple(new Vector2(_scrollViewport.rect.width, _scrollViewport.rect.height));
        Vector2 totalSize = _positionCoefficient.Multiple(new Vector2(_scrollContent.rect.width, _scrollContent.rect.height));
        // Pixel offset of the viewport start into the content; vertical normalized 1 is the top,
        // hence 1 - y.
        Vector2 curPosition = (totalSize - viewSize) * (1 - position.y);
        if (_scrollRect.horizontal)
            curPosition = (totalSize - viewSize) * position.x;
        Vector2 endPosition = curPosition + viewSize;
        bool firstIn = false;


        for (int i = 0; i < _totalLineCount; i++)
        {
            Vector2 itemSize = new Vector2(_items[0].rect.width, _items[0].rect.height);
            Vector2 itemStart = _positionCoefficient.Multiple(itemSize) + _positionCoefficient.Multiple(new Vector2(_itemGap, _itemGap));
            itemStart = itemStart * i;
            Vector2 itemEnd = (_positionCoefficient.Multiple(itemSize) + _positionCoefficient.Multiple(new Vector2(_itemGap, _itemGap))) * (i + 1);
            if (_scrollRect.horizontal)
            {
                if (itemEnd.x < curPosition.x)
                {
                    continue;
                }
            }
            else
            {
                if (itemEnd.y < curPosition.y)
                {
                    continue;
                }
            }

            if (_scrollRect.horizontal)
            {
                if (itemStart.x > endPosition.x)
                {
                    continue;
                }
            }
            else
            {
                if (itemStart.y > endPosition.y)
                {
                    continue;
                }
            }

            if (!firstIn)
            {
                firstIn = true;
                _curId = i;
            }

            int itemIndex = i % _lineCount;

            RectTransform item = _items[itemIndex];

            Vector2 newPos = Vector2.zero;
            // itemStart is positive along the axis; the signed coefficient turns it into a
            // downward y for vertical lists.
            newPos = _positionCoefficientSigned.Multiple(itemStart);
            item.anchoredPosition = newPos;

            for(int j = 0; j < _itemInLineCount; j++)
            {
                int inlineIndex = i * _itemInLineCount + j;

                // Children past the item count, in a partial last line, are hidden and not passed
                // to the callback.
                if(inlineIndex < _totalItemCount)
                {
                    _items[itemIndex].GetChild(j).gameObject.SetActive(true);
                    OnItemUpdate(false, inlineIndex, _items[itemIndex].GetChild(j).gameObject);
                }
                else
                {
                    _items[itemIndex].GetChild(j).gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Each frame, walks the pool in cyclic order from the slot after _curId's and puts each slot
    /// right after the previous one, using current rect sizes plus _itemGap, so a line whose size
    /// changed pushes the following ones along.
    /// </summary>
    private void Update()
    {
        int curItemId = _curId % _lineCount;
        // The counter i, not a line id, is compared with _totalLineCount, so fewer slots are moved
        // when there are few lines.
        for (int i = curItemId + 1; i < curItemId + _items.Count; i++)
        {
            if (i < _totalLineCount)
            {
                RectTransform preItem = _items[(i - 1) % _lineCount];
                Vector2 newPos = Vector2.zero;
                newPos.x = preItem.anchoredPosition.x + (preItem.rect.width + _itemGap) * _positionCoefficientSigned.x;
                newPos.y = preItem.anchoredPosition.y + (preItem.rect.height + _itemGap) * _positionCoefficientSigned.y;
                if (_scrollRect.horizontal)
                {
                    // A position at or past the end of the content is shifted 10000 further out,
                    // beyond the visible area.
                    if (newPos.x >= _scrollContent.sizeDelta.x)
                    {
                        newPos.x += 10000;
                    }
                }
                else
                {
                    if (newPos.y <= -_scrollContent.sizeDelta.y)
                    {
                        newPos.y -= 10000;
                    }
                }
                _items[i % _lineCount].anchoredPosition = newPos;
            }
        }
    }

    /// <summary>
    /// Places item one step, size plus gap, after the slot before newItemId in the scroll
    /// direction.
    /// </summary>
    private void LoadNextItem(int newItemId, RectTransform item)
    {
        Vector2 contentSize = _scrollContent.sizeDelta;

        RectTransform preItem = _items[(newItemId - 1) % _lineCount];
        Vector2 newPos = Vector2.zero;
        newPos.x = preItem.anchoredPosition.x + (preItem.rect.width + _itemGap) * _positionCoefficientSigned.x;
        newPos.y = preItem.anchoredPosition.y + (preItem.rect.height + _itemGap) * _positionCoefficientSigned.y;
        item.anchoredPosition = newPos;
    }

    /// <summary>
    /// Mirror of LoadNextItem: places item one step before the slot after newItemId.
    /// </summary>
    private void LoadPreItem(int newItemId, RectTransform item)
    {
        Vector2 contentSize = _scrollContent.sizeDelta;

        RectTransform nextItem = _items[(newItemId + 1) % _lineCount];
        Vector2 newPos = Vector2.zero;
        newPos.x = nextItem.anchoredPosition.x - (nextItem.rect.width + _itemGap) * _positionCoefficientSigned.x;
        newPos.y = nextItem.anchoredPosition.y - (nextItem.rect.height + _itemGap) * _positionCoefficientSigned.y;
        item.anchoredPosition = newPos;
    }

    /// <summary>
    /// Builds the pool once. It makes sure the template has _itemInLineCount children, clones
    /// _lineCount lines from it under the content and runs the callback's init pass on each child.
    /// </summary>
    private void InitItem()
    {
        _totalLineCount = _lineCount;
        _curId = 0;

        // Missing children are cloned from the first one and laid out to the right of the previous
        // child, one width plus the gap apart; a template with no children aborts setup.
        if(_item.transform.childCount < _itemInLineCount)
        {
            if(_item.transform.childCount == 0)
            {
                Debug.LogError("Line Item Missing !!! ");
                return;
            }

            for(int i = _item.transform.childCount; i < _itemInLineCount; ++i)
            {
                var obj = Instantiate(_item.transform.GetChild(0)) as RectTransform;
                obj.SetParent(_item.transform);
                obj.localScale = Vector3.one;
                obj.localPosition = Vector3.zero;
                float gap = _itemInLineGap == 0 ? 10f : _itemInLineGap;
                obj.anchoredPosition = (_item.transform.GetChild(i - 1) as RectTransform).anchoredPosition + new Vector2((obj.sizeDelta.x + gap), 0);
            }
        }

        _items = new List<RectTransform>();
        for (int i = 0; i < _lineCount; i++)
        {
            // Scale is read after instantiation and restored after SetParent, which keeps world
            // scale and so can change local scale.
            RectTransform item = Instantiate(_item).transform as RectTransform;
            Vector3 tmpScale = item.localScale;
            // OnMove parses this name back into an integer, so it must stay the slot number.
            item.name = i.ToString();
            item.SetParent(_scrollContent);
            item.localScale = tmpScale;
            item.localRotation = Quaternion.identity;
            item.localPosition = Vector3.zero;
            // Lines stay hidden until UpdateItem activates those within the line count; their
            // children still get the init call.
            item.gameObject.SetActive(false);

            if (OnItemUpdate != null)
            {
                for(int j = 0; j < _itemInLineCount; j++)
                {
                    var index = i * _itemInLineCount + j;
                    if (OnItemUpdate(true, index, item.GetChild(j).gameObject))
                    {
                        item.GetChild(j).gameObject.SetActive(true);
                    }
                }
            }
            _items.Add(item);
        }
        InitItemPos(Vector2.zero);
    }

    /// <summary>
    /// Gives every slot the direction's pivot and anchors, stacks the active slots from startPos,
    /// then sets the content length along the axis to cover every line.
    /// </summary>
    private void InitItemPos(Vector2 startPos)
    {
        Vector2 pivot = _itemPivot;
        Vector2 itemCoe = _positionCoefficientSigned;
        startPos = startPos.Multiple(_positionCoefficient);
        for (int i = 0; i < _items.Count; i++)
        {
            RectTransform item = _items[i];
            item.changePivot(_itemPivot);
            item.anchorMin = _itemAnchorMin;
            item.anchorMax = _itemAnchorMax;
            // Inactive slots are left where they are and add no length.
            if (item.gameObject.activeSelf)
            {
                item.anchoredPosition = startPos;
                startPos = startPos + itemCoe.Multiple(item.sizeDelta);
                startPos = startPos + _itemGap * itemCoe;
            }
        }

        // Each line beyond the pool adds slot 0's size and the gap, so the content covers the
        // whole list while only the pool exists.
        for(int i = _items.Count; i < _totalLineCount; i++)
        {
            var item = _items[0];
            startPos = startPos + itemCoe.Multiple(item.sizeDelta);
            startPos = startPos + _itemGap * itemCoe;
        }

        startPos = startPos - _itemGap * itemCoe;
        Vector2 contentSize = _scrollContent.sizeDelta;
        // The signed coefficient makes the length positive again; the reversed absolute mask keeps
        // the content's cross-axis size and replaces only the length along the axis.
        startPos = startPos.Multiple(itemCoe);
        itemCoe = itemCoe.abs();
        itemCoe = itemCoe.reverse();
        contentSize = contentSize.Multiple(itemCoe);
        _scrollContent.sizeDelta = contentSize + startPos;
    }

    /// <summary>
    /// Fills each child of each slot as if slot i shows line i, using flat index i *
    /// _itemInLineCount + j. This holds at the start position that Reload scrolls to.
    /// </summary>
    private void UpdateItem()
    {
        for(int i = 0; i < _items.Count; i++)
        {
            for(int j = 0; j < _itemInLineCount; j++)
            {
                int index = i * _itemInLineCount + j;

                if (index < _totalItemCount)
                {
                    if (OnItemUpdate(false, index, _items[i].GetChild(j).gameObject))
                    {
                        _items[i].GetChild(j).gameObject.SetActive(true);
                    }
                    else
                    {
                        _items[i].GetChild(j).gameObject.SetActive(false);
                    }
                    
                }
                else
                {
                    _items[i].GetChild(j).gameObject.SetActive(false);
                }
            }
            // Slots beyond the line count are hidden, so a list shorter than the pool shows only
            // its own lines.
            _items[i].gameObject.SetActive(i < _totalLineCount);
            
        }
    }
}
