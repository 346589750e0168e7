/*
 * Runs a recycling scroll list in which a fixed set of item objects stands in for a longer run of
 * data indices, with data index i shown by the object in slot i % itemCount. Awake sets up the
 * ScrollRect and gathers the slot objects, either cloned from goItem or reused from the content's
 * children. Start asks scrollUpdateItemCallback to fill each slot, lays the slots out in a row or
 * column and sizes the container. After that, every scroll event runs the handler for the chosen
 * axis, which moves the slot at one end to the other end and asks the callback to refill it. mCur,
 * mTouchTop and mTouchBottom carry the recycling state between events, and mCannotMove turns
 * recycling off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Called with a data index and the slot object to fill; a return above 0 means data was
    /// loaded, and 0 or less means the index has no data. isInit is true only for the first fill
    /// from Start.
    /// </summary>
    public delegate int LoadScrollViewItem(int _index, GameObject _go, bool isInit = false);

    /// <summary>
    /// Pivots given to the scroll view and to every slot: left-middle for a horizontal row,
    /// top-centre for a vertical column.
    /// </summary>
    public static Vector2 HorizontalScrollItemPivot = new Vector2(0f, 0.5f);
    public static Vector2 VerticalScrollItemPivot = new Vector2(0.5f, 1f);

    public int gap = 10;
    public int itemCount = 3;
    public GameObject goItem;
    public LoadScrollViewItem scrollUpdateItemCallback;
    public bool isHorizontalOrNot;
    /// <summary>
    /// When false, or when no callback is set, the handlers still move slots but never refill them
    /// or resize the container.
    /// </summary>
    public bool isEndlessMode = true;
    protected ScrollRect mScroll;
    protected RectTransform mScrollView;
    protected RectTransform mContainer;
    protected GameObject[] mItems;
    /// <summary>
    /// Data index held by the last slot in scroll order (rightmost or lowest); the first slot then
    /// holds mCur - itemCount + 1. Start sets it to itemCount - 1.
    /// </summary>
    protected int mCur = -1;
    /// <summary>
    /// Set when the far or near end of the container is reached, so that the matching loop stops;
    /// each flag is cleared when a slot moves the other way.
    /// </summary>
    protected bool mTouchBottom;
    protected bool mTouchTop;
    /// <summary>
    /// Set when any slot got no data at start or no callback exists; the handlers then return at
    /// once and the slots stay where Start put them.
    /// </summary>
    protected bool mCannotMove;

    /// <summary>
    /// Shifts localPosition to make up for the pivot change, so the rect stays where it was.
    /// Example: width 100, height 50, pivot from (0.5,0.5) to (0,1) gives dx 0.5 and dy -0.5, so x
    /// drops by 50 and y rises by 25, the old left and top edges.
    /// </summary>
    public void changePivot(Vector2 _old, Vector2 _new, RectTransform _rtf)
    {
        var dx = _old.x - _new.x;
        var dy = _old.y - _new.y;
        Vector3 pos = _rtf.localPosition;
        pos.x -= (dx * _rtf.rect.width);
        pos.y -= (dy * _rtf.rect.height);
        _rtf.localPosition = pos;
        _rtf.pivot = _new;
    }

    /// <summary>
    /// Reuses or adds a ScrollRect, enables only the chosen axis with elastic movement, and
    /// repivots the scroll view to the axis pivot.
    /// </summary>
    protected virtual void initScrollRect()
    {
        mScroll = gameObject.GetComponent<ScrollRect>();
        if (null == mScroll)
        {
            mScroll = gameObject.AddComponent<ScrollRect>();
        }
        mScrollView = mScroll.transform as RectTransform;
        mScroll.movementType = ScrollRect.MovementType.Elastic;
        mScroll.vertical = !isHorizontalOrNot;
        mScroll.horizontal = isHorizontalOrNot;
        var tmpRtf = mScroll.transform as RectTransform;
        changePivot(tmpRtf.pivot, isHorizontalOrNot ? HorizontalScrollItemPivot : VerticalScrollItemPivot, tmpRtf);
    }

    /// <summary>
    /// Starts the container at the scroll view's sizeDelta and grows only the scrolling axis to
    /// reach the far edge of the farthest active slot. For three vertical slots 100 high with gap
    /// 10, the last one at -220 gives 220 + 100 = 320. Inactive slots set mCannotMove instead of
    /// counting.
    /// </summary>
    protected virtual void calcContainerSize()
    {
        initItemsPos();
        mContainer.sizeDelta = mScrollView.sizeDelta;
        Vector2 tmpSize = mContainer.rect.size;
        foreach (var go in mItems)
        {
            if (!go.activeSelf)
            {
                mCannotMove = true;
            }
            else
            {
                var rtf = go.transform as RectTransform;
                if (isHorizontalOrNot && Mathf.Abs(rtf.localPosition.x) + rtf.rect.width > tmpSize.x)
                {
                    tmpSize.x = Mathf.Abs(rtf.localPosition.x) + rtf.rect.width;
                }
                else if (!isHorizontalOrNot && Mathf.Abs(rtf.localPosition.y) + rtf.rect.height > tmpSize.y)
                {
                    tmpSize.y = Mathf.Abs(rtf.localPosition.y) + rtf.rect.height;
                }
            }
        }
        mContainer.sizeDelta = tmpSize;
    }

    /// <summary>
    /// mItems comes from itemCount clones of goItem when a template is set; otherwise it comes from
    /// the content's existing children. Without a content, the slots are destroyed. Whenever no
    /// slots exist, itemCount becomes 0, so Start does nothing.
    /// </summary>
    protected virtual void initItems()
    {
        if (null != goItem && 0 < itemCount)
        {
            mItems = new GameObject[itemCount];
            for (int i = 0; i < itemCount; i++)
            {
                mItems[i] = Instantiate(goItem);
            }
        }
        if (null != mScroll.content)
        {
            // The content is made a direct child of this object, the frame in which the handlers
            // compare positions.
            if (gameObject != mScroll.content.parent.gameObject)
            {
                mScroll.content.parent = this.gameObject.transform;
            }
            mContainer = mScroll.content;
            if (null == mItems && 0 != mContainer.childCount)
            {
                // Children beyond itemCount are destroyed; the first itemCount children become
                // slots, and when there are fewer children, the last one is cloned for the rest.
                if (itemCount < mContainer.childCount)
                {
                    for (int i = itemCount; i < mContainer.childCount; i++)
                    {
                        Destroy(mContainer.GetChild(i).gameObject);
                    }
                };
                mItems = new GameObject[itemCount];
                for (int i = 0; i < itemCount; i++)
                {
                    if (i < mContainer.childCount)
                    {
                        mItems[i] = mContainer.GetChild(i).gameObject;
                    }
                    else
                    {
                        mItems[i] = Instantiate(mContainer.GetChild(mContainer.childCount - 1).gameObject);
                    }
                }
            }
        }
        else
        {
            if (null != mItems)
            {
                foreach (var item in mItems)
                {
                    if (null != item)
                    {
                        Destroy(item);
                    }
                }
                mItems = null;
            }
        }
        if (null == mItems)
        {
            itemCount = 0;
        }
    }

    /// <summary>
    /// Reparents each slot into the container, restoring the scale that SetParent may change, gives
    /// it the axis pivot and stacks it after the previous one. Vertical slots 100 high with gap 10
    /// land at y 0, -110 and -220; horizontal slots advance x by width plus gap.
    /// </summary>
    protected virtual void initItemsPos()
    {
        Vector3 tmpScale = Vector3.zero;
        Vector3 tmpPos = Vector3.zero;
        for (int i = 0; i < itemCount; i++)
        {
            var rtf = mItems[i].transform as RectTransform;

            tmpScale = rtf.localScale;
            rtf.SetParent(mContainer);
            rtf.localScale = tmpScale;

            // anchoredPosition briefly holds the axis pivot constant, which is then read back as
            // the new pivot; the position itself is replaced a few lines below.
            rtf.anchoredPosition = isHorizontalOrNot ? HorizontalScrollItemPivot : VerticalScrollItemPivot;
            changePivot(rtf.pivot, rtf.anchoredPosition, rtf);
            var tmpLocalPos = rtf.localPosition;
            tmpLocalPos.x = tmpPos.x;
            tmpLocalPos.y = tmpPos.y;
            tmpLocalPos.z = tmpPos.z;
            rtf.localPosition = tmpLocalPos;
            tmpPos.x = isHorizontalOrNot ? tmpPos.x + rtf.rect.width + this.gap : 0f;
            tmpPos.y = isHorizontalOrNot ? 0f : tmpPos.y - rtf.rect.height - this.gap;
        }
    }

    /// <summary>
    /// Fills slots 0 to _count - 1 with the data indices of the same number. A slot whose callback
    /// returns 0 or less is hidden and turns recycling off, and having no callback does the same.
    /// </summary>
    protected virtual void loadFirstScrollItem(int _count)
    {
        if (null != scrollUpdateItemCallback)
        {
            for (int i = 0; i < _count; i++)
            {
                if (0 < scrollUpdateItemCallback(i, mItems[i], true))
                {
                    continue;
                }
                mItems[i].SetActive(false);
                mCannotMove = true;
            }
        }
        else
        {
            mCannotMove = true;
        }
    }

    private void Awake()
    {
        initScrollRect();
        initItems();
    }

    /// <summary>
    /// Runs only when initItems produced slots. The fill must come before calcContainerSize,
    /// because only active slots count toward the container size.
    /// </summary>
    private void Start()
    {
        if (0 < itemCount)
        {
            loadFirstScrollItem(itemCount);
            calcContainerSize();
            mCur = itemCount - 1;
            if (isHorizontalOrNot)
            {
                mScroll.onValueChanged.AddListener(onHorizontalScrollUpdate);
            }
            else
            {
                mScroll.onValueChanged.AddListener(onVerticalScrollUpdate);
            }
            mTouchBottom = false;
            mTouchTop = false;
        }
    }

    /// <summary>
    /// m is the slot of mCur (rightmost) and n the next slot in cyclic order, which is the
    /// leftmost. The first loop runs while the leftmost slot's left edge sits right of the
    /// viewport's left edge: the rightmost slot moves to its left and takes data index mCur -
    /// itemCount. The second loop runs while the rightmost slot's left edge is left of the
    /// viewport's right edge: the leftmost slot moves to its right and takes mCur + 1.
    /// </summary>
    public virtual void onHorizontalScrollUpdate(Vector2 _v2)
    {
        if (mCannotMove) { return; };
        var m = mCur % itemCount;
        var itemR = mItems[m].transform as RectTransform;
        var n = (m + 1) % itemCount;
        var rtfR = mItems[n].transform as RectTransform;

        while ((0 < rtfR.localPosition.x + mContainer.localPosition.x) && !mTouchTop)//child
        {
            var pos = itemR.localPosition;
            pos.x = rtfR.localPosition.x - rtfR.rect.width - gap;
            // A slot may move left only while its new x stays at the container origin or beyond,
            // with -0.1 allowing for float error; otherwise the near end has been reached.
            if (pos.x > -0.1f)
            {
                if (isEndlessMode && null != scrollUpdateItemCallback)
                {
                    // Negative data indices are never requested, and the callback's return is not
                    // checked in this direction.
                    if (0 <= (mCur - itemCount))
                    {
                        scrollUpdateItemCallback(mCur - itemCount, itemR.gameObject);
                    }
                }
                itemR.localPosition = pos;
                --mCur;
                mTouchBottom = false;

                m = mCur % itemCount;
                itemR = mItems[m].transform as RectTransform;
                n = (m + 1) % itemCount;
                rtfR = mItems[n].transform as RectTransform;
            }
            else
            {
                mTouchTop = true;
            }
        }

        m = mCur % itemCount;
        itemR = mItems[m].transform as RectTransform;
        while ((0 < mScrollView.rect.width + mContainer.localPosition.x * -1f - itemR.localPosition.x) && !mTouchBottom)//contend
        {
            n = (m + 1) % itemCount;
            var rightTrf = mItems[n].transform;
            var pos = rightTrf.localPosition;
            pos.x = itemR.localPosition.x + itemR.rect.width + gap;
            if (isEndlessMode && null != scrollUpdateItemCallback)
            {
                // A return of 0 or less means there is no data at mCur + 1. The container is cut
                // to end at the current rightmost slot's right edge, so the test below fails and
                // mTouchBottom stops the loop. Otherwise the container grows when the new slot
                // would pass its end.
                if (0 >= scrollUpdateItemCallback(mCur + 1, rightTrf.gameObject))
                {
                    Vector2 tmpSize = mContainer.rect.size;
                    tmpSize.x = Mathf.Abs(itemR.localPosition.x) + itemR.rect.width;
                    mContainer.sizeDelta = tmpSize;
                }
                else
                {
                    if ((Mathf.Abs(pos.x) + itemR.rect.width) >= mContainer.rect.width)
                    {
                        Vector2 tmpSize = mContainer.rect.size;
                        tmpSize.x = Mathf.Abs(pos.x) + itemR.rect.width;
                        mContainer.sizeDelta = tmpSize;
                    }
                }
            }
            // Without endless mode, a slot moves only inside the existing container width.
            if (Mathf.Abs(pos.x) < mContainer.rect.width)
            {
                rightTrf.localPosition = pos;
                ++mCur;
                mTouchTop = false;

                m = mCur % itemCount;
                itemR = mItems[m].transform as RectTransform;
            }
            else
            {
                mTouchBottom = true;
            }
        }
    }

    /// <summary>
    /// Mirrors the horizontal handler, with y falling from 0 downward. The first loop moves the
    /// lowest slot above the top slot while the top slot's upper edge lies below the viewport's
    /// top. The second loop moves the top slot under the lowest while the lowest slot's upper edge
    /// lies above the viewport's bottom.
    /// </summary>
    public virtual void onVerticalScrollUpdate(Vector2 _v2)
    {
        if (mCannotMove) { return; };
        int m = mCur % itemCount;
        var itemR = mItems[m].transform as RectTransform;
        int n = (m + 1) % itemCount;
        var rtfR = mItems[n].transform as RectTransform;

        while ((0 > rtfR.localPosition.y + mContainer.localPosition.y) && !mTouchTop)//child
        {
            var pos = itemR.localPosition;
            pos.y = rtfR.localPosition.y + rtfR.rect.height + gap;
            // A new y above 0.1 would lie above the container origin, so mTouchTop is set; the
            // continue re-tests the loop condition, which now fails.
            if (pos.y > 0.1f)
            {
                mTouchTop = true;
                continue;
            }
            if (isEndlessMode && null != scrollUpdateItemCallback)
            {
                if (0 <= (mCur - itemCount))
                {
                    scrollUpdateItemCallback(mCur - itemCount, itemR.gameObject);
                }
            }
            itemR.localPosition = pos;
            --mCur;
            mTouchBottom = false;

            m = mCur % itemCount;
            itemR = mItems[m].transform as RectTransform;
            n = (m + 1) % itemCount;
            rtfR = mItems[n].transform as RectTransform;
        }

        m = mCur % itemCount;
        itemR = mItems[m].transform as RectTransform;
        while ((0 < (itemR.localPosition.y + mContainer.localPosition.y) + mScrollView.rect.height) && !mTouchBottom)//contend
        {
            n = (m + 1) % itemCount;
            var bottomTrf = mItems[n].transform;
            var pos = bottomTrf.localPosition;
            pos.y = itemR.localPosition.y - itemR.rect.height - gap;
            if (isEndlessMode && null != scrollUpdateItemCallback)
            {
                // As in the horizontal handler, no data cuts the container height at the current
                // lowest slot's bottom edge, and data extends it when the new slot would pass the
                // end.
                if (0 >= scrollUpdateItemCallback(mCur + 1, bottomTrf.gameObject))
                {
                    Vector2 tmpSize = mContainer.rect.size;
                    tmpSize.y = Mathf.Abs(itemR.localPosition.y) + itemR.rect.height;
                    mContainer.sizeDelta = tmpSize;
                }
                else
                {
                    if ((Mathf.Abs(pos.y) + itemR.rect.height) >= mContainer.rect.height)
                    {
                        Vector2 tmpSize = mContainer.rect.size;
                        tmpSize.y = Mathf.Abs(pos.y) + itemR.rect.height;
                        mContainer.sizeDelta = tmpSize;
                    }
                }
            }
            // Like the horizontal handler, this test excludes the boundary itself.
            if (Mathf.Abs(pos.y) < mContainer.rect.height)
            {
                bottomTrf.localPosition = pos;
                ++mCur;
                mTouchTop = false;

                m = mCur % itemCount;
                itemR = mItems[m].transform as RectTransform;
            }
            else
            {
                mTouchBottom = true;
            }
        }
    }
}
