/*
 * Drives a recycled list inside a ScrollRect: _itemCount cloned slots are reused for
 * _totalItemCount data indices, and index i is placed in slot i % _itemCount. Init must be called
 * first; it reads the ScrollRect, picks pivots, anchors and axis coefficients for the scroll
 * direction, registers OnMove and creates the slots. Reload sets the data count, refreshes the
 * slots through OnItemUpdate, resizes the content and returns to the start. On each scroll, OnMove
 * works out which indices overlap the viewport, places their slots and asks OnItemUpdate to fill
 * them, while Update re-chains the slots every frame so each follows the one before it. Selection
 * highlighting goes through UIScrollView2Item on each slot.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIScrollView2 : MonoBehaviour
{
    /// <summary>
    /// Receives whether this is the first fill, an index and the slot object. Init, InitItem and
    /// UpdateItem use a true return to activate the slot, while OnMove ignores the return.
    /// </summary>
    public delegate bool ItemUpdateDeleget(bool init, int index, GameObject item);
    public int _itemCount = 3;               //同屏item数量
    public int _itemGap = 10;                //item间距
    public GameObject _item;                   //类型 

    [HideInInspector]
    public int _maxItemCount = 100;            // 滑动条最大次数

    [HideInInspector]
    public int _totalItemCount;                //总个数
    protected int _selectedIndex;
    public int SelectedIndex
    {
        get
        {
            return _selectedIndex;
        }
        // Stores the index. When slots and data exist and the template carries UIScrollView2Item,
        // it clears every slot's highlight and then highlights slot index % _itemCount only if
        // that slot's name parses to the index. A negative value leaves every slot unhighlighted.
        set
        {
            _selectedIndex = value;
            if (_items == null || _items.Count <= 0 || _totalItemCount <= 0)
                return;
            //选中点击之后 修改BG图片亮暗 类型加载时将BG赋值进去
            if (_item.GetComponent<UIScrollView2Item>() != null)
            {
                //先将所有选项暗掉
                foreach (RectTransform i in _items)
                {
                    i.GetComponent<UIScrollView2Item>().Selected(false);
                }
                //选择
                if (_selectedIndex >= 0 && int.Parse(_items[_selectedIndex % _itemCount].name) == _selectedIndex)
                {
                    _items[_selectedIndex % _itemCount].GetComponent<UIScrollView2Item>().Selected(true);
                }
            }
        }
    }
    [HideInInspector]
    public List<RectTransform> _items;         //xx_itemCount个item

    protected ItemUpdateDeleget OnItemUpdate;          //刷新活动显示的数据
    protected ScrollRect _scrollRect;                  //该组件
    protected RectTransform _scrollViewport;           //显示区域
    protected RectTransform _scrollContent;            //容器
    protected Vector2 _itemPivot;
    protected Vector2 _itemAnchorMin;
    protected Vector2 _itemAnchorMax;
    /// <summary>
    /// Chosen once in Init from the static pairs below. _positionCoefficient marks the scrolling
    /// axis with 1, and _positionCoefficientSigned also carries the direction: (0,-1) vertically,
    /// because rows advance downward.
    /// </summary>
    protected Vector2 _positionCoefficient = Vector2.zero;
    protected Vector2 _positionCoefficientSigned = Vector2.zero;

    //水平
    protected static Vector2 _itemPivot_Horizontal = new Vector2(0f, 0f);
    protected static Vector2 _itemAnchorMin_Horizontal = new Vector2(0f, 0f);
    protected static Vector2 _itemAnchorMax_Horizontal = new Vector2(0f, 0f);
    //垂直
    protected static Vector2 _itemPivot_Vertical = new Vector2(0f, 1f);
    protected static Vector2 _itemAnchorMin_Vertical = new Vector2(0f, 1f);
    protected static Vector2 _itemAnchorMax_Vertical = new Vector2(0f, 1f);

    //Position保存值
    protected static Vector2 _coefficient_Horizontal = new Vector2(1f, 0f);
    protected static Vector2 _coefficient_Vertical = new Vector2(0f, 1f);
    protected static Vector2 _coefficientSigned_Horizontal = new Vector2(1f, 0f);
    protected static Vector2 _coefficientSigned_Vertical = new Vector2(0f, -1f);

    /// <summary>
    /// First data index found inside the viewport by the latest OnMove; Update chains the slots
    /// from this index's slot.
    /// </summary>
    protected int _curId;
    /// <summary>
    /// Limits the full setup to the first Init call; later calls only rerun the init fill.
    /// </summary>
    protected bool _bInit;

    /// <summary>
    /// 在创建时调用
    /// 初始化显示状态
    /// </summary>
    /// <param name="onItemUpdate"> 刷新设备栏table</param>
    public void Init(ItemUpdateDeleget onItemUpdate)
    {
        OnItemUpdate = onItemUpdate;

        // On repeat calls, a slot whose init fill returns true is activated, and a slot that is
        // already active stays active even when the fill returns false.
        if (_bInit)
        {
            for (int i = 0; i < _items.Count; ++i)
            {
                if (OnItemUpdate != null && OnItemUpdate(true, i, _items[i].gameObject))
                {
                    _items[i].gameObject.SetActive(true);
                }
            }
            return;
        }

        _bInit = true;
        //获取显示区域
        this._scrollRect = this.GetComponent<ScrollRect>();
        this._scrollViewport = this._scrollRect.viewport;
        //获取容器
        this._scrollContent = _scrollRect.content;

        if (_scrollRect.movementType == ScrollRect.MovementType.Clamped)
        {
            _scrollRect.movementType = ScrollRect.MovementType.Elastic;
            _scrollRect.elasticity = 0f;
        }
        // The horizontal flag decides the axis: if both were enabled, horizontal wins and vertical
        // is turned off.
        _scrollRect.vertical = !_scrollRect.horizontal;
        _itemPivot = _scrollRect.horizontal ? _itemPivot_Horizontal : _itemPivot_Vertical;
        _itemAnchorMin = _scrollRect.horizontal ? _itemAnchorMin_Horizontal : _itemAnchorMin_Vertical;
        _itemAnchorMax = _scrollRect.horizontal ? _itemAnchorMax_Horizontal : _itemAnchorMax_Vertical;

        _positionCoefficient = _scrollRect.horizontal ? _coefficient_Horizontal : _coefficient_Vertical;
        _positionCoefficientSigned = _scrollRect.horizontal ? _coefficientSigned_Horizontal : _coefficientSigned_Vertical;
        // Drops listeners added earlier at runtime, so OnMove is the only one added through code.
        _scrollRect.onValueChanged.RemoveAllListeners();
        _scrollRect.onValueChanged.AddListener(OnMove);

        InitItem();
    }

    /// <summary>
    /// 设备栏 加载
    /// </summary>
    public void Reload(int totalItemCount)
    {
        // Order matters here. The slots are refreshed before InitItemPos, which stacks only active
        // slots, and the content is resized for the new total before OnMove maps the scroll
        // position to indices.
        _totalItemCount = totalItemCount;

        _curId = 0;

        // Going through the property clears every highlight.
        SelectedIndex = -1;

        //更新每条item
        UpdateItem();

        InitItemPos(Vector2.zero);
        //0 在最右下角 1最左上角
        _scrollRect.horizontalNormalizedPosition = 0f;
        _scrollRect.verticalNormalizedPosition = 1f;
        OnMove(new Vector2(_scrollRect.horizontalNormalizedPosition, _scrollRect.verticalNormalizedPosition));
    }

    /// <summary>
    /// 点击item后视效上显示变化等改动
    /// </summary>
    public void ReloadView()
    {
        UpdateItem();
    }

    /// <summary>
    /// Keeps the highlight in step with the selected slot, then maps the scroll position to a
    /// window along the content and updates each data index whose span overlaps that window.
    /// </summary>
    private void OnMove(Vector2 position)
    {
        //选中点击之后 修改BG图片亮暗 类型加载时将BG赋值进去
        if (_item.GetComponent<UIScrollView2Item>() != null && _selectedIndex >= 0)
        {
            // The selected index's slot may by now be showing another index, so its name decides
            // whether the highlight stays.
            if (int.Parse(_items[_selectedIndex % _itemCount].name) != _selectedIndex)
            {
                _items[_selectedIndex % _itemCount].GetComponent<UIScrollView2Item>().Selected(false);

            }
            else
            {
                _items[_selectedIndex % _itemCount].GetComponent<UIScrollView2Item>().Selected(true);
            }
        }

        //求显示视口的长款
        Vector2 width = Extension.Multiple(_positionCoefficient, new Vector2(_scrollViewport.rect.width, _scrollViewport.rect.height));

        //整个容器的总长度
        Vector2 height = Extension.Multiple(_positionCoefficient, new Vector2(_scrollContent.rect.width, _scrollContent.rect.height)); ;
        //显示区域的长度
        Vector2 contentOffset = (height - width) * (1 - position.y);
        // Vertical normalized position 1 is the top, so 1 - y is used there; horizontally 0 is the
        // left, so x is used directly. Example, vertical: content 1000, viewport 200 and y 0.5
        // give an offset of 400 and a lastPos of 600.
        if (_scrollRect.horizontal)
            contentOffset = (height - width) * position.x;
        //总长度-显示视口的长度
        Vector2 lastPos = contentOffset + width;

        bool start = false;
        // Each index i spans i * (length + gap) to (i + 1) * (length + gap), measured with slot
        // 0's size. In the example with 100-high slots and gap 10, index 3 spans 330 to 440,
        // reaching past 400, and index 5 starts at 550, before 600. So indices 3, 4 and 5 are
        // updated and _curId becomes 3, while index 6 starts at 660 and is skipped.
        for (int i = 0; i < _totalItemCount; ++i)
        {
            Vector2 itemHeight = new Vector2(_items[0].rect.width, _items[0].rect.height);
            Vector2 top = Extension.Multiple(_positionCoefficient, itemHeight) * i + (Extension.Multiple(_positionCoefficient, new Vector2(_itemGap, _itemGap)) * i);
            Vector2 bottom = Extension.Multiple(_positionCoefficient, itemHeight) * (i + 1) + (Extension.Multiple(_positionCoefficient, new Vector2(_itemGap, _itemGap)) * (i + 1));

            //非加载范围
            if (_scrollRect.horizontal)
            {
                if (bottom.x < contentOffset.x)
                    continue;
            }
            else
            {
                if (bottom.y < contentOffset.y)
                    continue;
            }
            if (_scrollRect.horizontal)
            {
                if (top.x > lastPos.x)
                    continue;
            }
            else
            {
                if (top.y > lastPos.y)
                    continue;
            }



            //上到下
            if (start == false)
            {
                start = true;
                _curId = i;
            }
            int k = i % _itemCount;
            RectTransform coin = _items[k];
            Vector2 pos = Vector2.zero;
            // top is flipped along the vertical axis by the signed coefficient, so index 3 in the
            // example lands at y -330 below the top anchor.
            pos = Extension.Multiple(_positionCoefficientSigned, top);

            coin.anchoredPosition = pos;
            // The return value is not used here, so slot active states stay as they were.
            OnItemUpdate(false, i, _items[k].gameObject);

        }
    }

    /// <summary>
    /// Each frame, starting from the slot that holds _curId, sets each following slot in cyclic
    /// order one slot length plus gap after the slot before it. A slot that would start at or past
    /// the content's end is pushed a further 10000 units out along the axis.
    /// </summary>
    private void Update()
    {
        //显示排序调整，解决最后一部分时没调整非最后一部分时的问题
        int baseIndex = (_curId) % _itemCount;
        for (int i = baseIndex + 1; i < baseIndex + _items.Count; ++i)
        {
            //在数据范围里的 超出范围的就取零位
            if (i < _totalItemCount)
            {
                RectTransform itemPre = _items[(i - 1) % _itemCount];
                Vector2 itemPos = Vector2.zero;
                itemPos.x = itemPre.anchoredPosition.x + (itemPre.rect.width + _itemGap) * _positionCoefficientSigned.x;
                itemPos.y = itemPre.anchoredPosition.y + (itemPre.rect.height + _itemGap) * _positionCoefficientSigned.y;

                if (this._scrollRect.horizontal)
                {
                    if (itemPos.x >= _scrollContent.sizeDelta.x)
                        itemPos.x += 10000f;
                }
                else
                {
                    if (itemPos.y <= -_scrollContent.sizeDelta.y)
                        itemPos.y -= 10000f;
                }

                _items[i % _itemCount].anchoredPosition = itemPos;
            }
        }
    }

    //加载新的item
    private void LoadNextItem(int newItemId, RectTransform item)
    {
        // Places item one slot length plus gap after the slot of newItemId - 1, in the signed
        // scroll direction.
        Vector2 height = _scrollContent.sizeDelta;
        RectTransform itemPre = _items[(newItemId - 1) % _itemCount];

        Vector2 itemPos = Vector2.zero;
        itemPos.x = itemPre.anchoredPosition.x + (itemPre.rect.width + _itemGap) * _positionCoefficientSigned.x;
        itemPos.y = itemPre.anchoredPosition.y + (itemPre.rect.height + _itemGap) * _positionCoefficientSigned.y;

        item.anchoredPosition = itemPos;
    }
    //加载新的item
    private void LoadPreItem(int newItemId, RectTransform item)
    {
        // Places item one slot length plus gap before the slot of newItemId + 1.
        Vector2 height = _scrollContent.sizeDelta;

        RectTransform itemPre = _items[(newItemId + 1) % _itemCount];

        Vector2 itemPos = Vector2.zero;
        itemPos.x = itemPre.anchoredPosition.x - (itemPre.rect.width + _itemGap) * _positionCoefficientSigned.x;
        itemPos.y = itemPre.anchoredPosition.y - (itemPre.rect.height + _itemGap) * _positionCoefficientSigned.y;

        item.anchoredPosition = itemPos;
    }

    /// <summary>
    /// _totalItemCount is set to the slot count, so the first content size covers only the slots
    /// until Reload sets the real total. Each clone is named by its slot number, which the
    /// selection checks parse. Scale is kept across SetParent, and a slot starts inactive, showing
    /// only if its init fill returns true.
    /// </summary>
    private void InitItem()
    {
        //初始化item
        _totalItemCount = _itemCount;
        _curId = 0;
        _items = new List<RectTransform>();
        for (int i = 0; i < _itemCount; i++)
        {
            RectTransform item = GameObject.Instantiate(_item).transform as RectTransform;
            Vector3 orgScale = item.localScale;
            item.name = i.ToString();
            item.SetParent(_scrollContent);
            item.localScale = orgScale;
            item.localRotation = Quaternion.identity;
            item.localPosition = Vector3.zero;
            item.gameObject.SetActive(false);
            //刷新显示
            if (OnItemUpdate != null && OnItemUpdate(true, i, item.gameObject))
            {
                item.gameObject.SetActive(true);
            }
            _items.Add(item);
        }

        InitItemPos(Vector2.zero);
    }

    /// <summary>
    /// 初始化容器大小区域
    /// </summary>
    private void InitItemPos(Vector2 startPos)
    {
        // Gives every slot the axis pivot and anchors, then stacks the active slots from startPos
        // in the signed direction, each after the previous by its size plus the gap. The second
        // loop adds the length of indices without a slot using slot 0's size, and the trailing gap
        // is removed. For example, 10 vertical indices 100 high with gap 10 give 10 * 110 - 10 =
        // 1090, which then sets the content size through the coefficient helpers.
        Vector2 pivot = _itemPivot;
        Vector2 coefficientSigned = _positionCoefficientSigned;
        startPos = Extension.Multiple(startPos, _positionCoefficient);

        for (int i = 0; i < _items.Count; i++)
        {
            RectTransform item = _items[i];
            item.changePivot(_itemPivot);
            item.anchorMin = _itemAnchorMin;
            item.anchorMax = _itemAnchorMax;
            if (item.gameObject.activeSelf)
            {
                item.anchoredPosition = startPos;
                startPos += Extension.Multiple(coefficientSigned, item.sizeDelta);
                startPos += _itemGap * coefficientSigned;
            }
        }

        for (int i = _items.Count; i < _totalItemCount; i++)
        {
            RectTransform item = _items[0];
            startPos += Extension.Multiple(coefficientSigned, item.sizeDelta);
            startPos += _itemGap * coefficientSigned;
        }
        startPos -= _itemGap * coefficientSigned;

        //设置contentSize
        Vector2 containerSize = _scrollContent.sizeDelta;
        startPos = Extension.Multiple(startPos, coefficientSigned);
        coefficientSigned = Extension.abs(coefficientSigned);
        coefficientSigned = Extension.reverse(coefficientSigned);
        containerSize = Extension.Multiple(containerSize, coefficientSigned);

        _scrollContent.sizeDelta = containerSize + startPos;
    }

    /// <summary>
    /// 更新信息显示
    /// </summary>
    private void UpdateItem()
    {
        for (int i = 0; i < _items.Count; ++i)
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

    /// <summary>
    /// 设置显示的位置
    /// </summary>
    public void SetPosition(int index)
    {
        // Spreads the indices over total - 1 steps: with 11 items, index 5 gives h 0.5 and v 0.5,
        // and with one item or none, h stays 0 and v stays 1. OnMove is then called directly with
        // the new position.
        float h = 0.0f;
        if (_totalItemCount > 1)
        {
            h = index * 1.0f / (_totalItemCount - 1);
        }

        float v = 1.0f;
        if (_totalItemCount > 1)
        {
            // Vertical counts down from 1 at the top; index 0 gives 1 and the last index gives 0.
            v = (_totalItemCount - 1 - index) * 1.0f / (_totalItemCount - 1);
        }

        this._scrollRect.horizontalNormalizedPosition = h;
        this._scrollRect.verticalNormalizedPosition = v;

        this.OnMove(new Vector2(_scrollRect.horizontalNormalizedPosition, _scrollRect.verticalNormalizedPosition));
    }

    /// <summary>
    /// Takes normalized values as they are, such as those returned by GetCurrentPosition or
    /// GetStartPosition.
    /// </summary>
    public void SetPosition(Vector2 pos)
    {
        this._scrollRect.horizontalNormalizedPosition = pos.x;
        this._scrollRect.verticalNormalizedPosition = pos.y;

        this.OnMove(new Vector2(_scrollRect.horizontalNormalizedPosition, _scrollRect.verticalNormalizedPosition));
    }

    public Vector2 GetCurrentPosition()
    {
        return new Vector2(this._scrollRect.horizontalNormalizedPosition, this._scrollRect.verticalNormalizedPosition);
    }

    /// <summary>
    /// 获取固定位置偏移信息
    /// 用于构造时，显示刚开始定位画面
    /// </summary>
    public Vector2 GetStartPosition(int index)
    {
        // Returns the normalized position at which the index's start meets the viewport's leading
        // edge: index * (length + gap) divided by the scrollable length, then clamped. Vertically,
        // with slots 100 high, gap 10, content 1090 and viewport 300, index 3 gives 1 - 330 / 790
        // ≈ 0.58. When the content fits the viewport, the axis value stays 0.
        Vector2 width = Extension.Multiple(_positionCoefficient, new Vector2(_scrollViewport.rect.width, _scrollViewport.rect.height));
        Vector2 height = Extension.Multiple(_positionCoefficient, new Vector2(_scrollContent.rect.width, _scrollContent.rect.height)) - width;

        Vector2 itemHeight = Extension.Multiple(_positionCoefficient, new Vector2(_items[0].rect.width + _itemGap, _items[0].rect.height + _itemGap));
        Vector2 offset = new Vector2(0, 0);

        if (this._scrollRect.horizontal)
        {
            if (height.x > 0)
            {
                offset.x = itemHeight.x * index / height.x;
            }

            if (offset.x > 1)
            {
                offset.x = 1;
            }
        }
        else
        {
            if (height.y > 0)
            {
                offset.y = 1 - itemHeight.y * index / height.y;
            }

            if (offset.y < 0)
            {
                offset.y = 0;
            }
        }

        return offset;
    }

    /// <summary>
    /// 强制刷新信息
    /// </summary>
    public void Refresh()
    {
        // Reruns OnMove at the current position, so the visible slots are placed and filled again.
        this.OnMove(new Vector2(_scrollRect.horizontalNormalizedPosition, _scrollRect.verticalNormalizedPosition));
    }
}
