/*
 * Lays pooled items out as lines of itemColumnCount items placed side by side, with lines stacked
 * along the scroll axis, and recycles whole lines as the container scrolls. initItems sizes the
 * pool before the base setup runs. initItemsPos places each line from its middle items outward.
 * Both scroll updates share mCur, the data index whose slot anchors the last placed line, the
 * mTouchTop and mTouchBottom end flags, and mIsShowItems, which carries the callback results to
 * SetActive.
 */
using UnityEngine;

public class UIGridView : UIScrollView
{
    /// <summary>
    /// One flag per column, refilled for each line recycled forward in endless mode. A flag is true
    /// when the callback returned a positive value for that column's item.
    /// </summary>
    protected bool[] mIsShowItems;

    public float columnGap = 5;
    public int itemColumnCount = 3, itemRowCount = 4;

    protected override void initItems()
    {
        // When both counts are non-positive the pool is empty and mIsShowItems is not allocated.
        // Otherwise the pool holds every line, for example 3 columns by 4 rows gives 12 items, and
        // the count is set before base.initItems runs.
        if(itemColumnCount <= 0 && itemRowCount <= 0) {
            itemCount = 0;
        } else {
            itemCount = itemColumnCount * itemRowCount;
            mIsShowItems = new bool[itemColumnCount];
        }
        base.initItems();
    }

    protected override void initItemsPos()
    {
        Vector2 pos = Vector2.zero;
        // pos holds the current line's main-axis position. It starts at zero and advances after
        // each line.
        for(int i = 0; i < itemCount; i += itemColumnCount) {
            // These are the line's two middle slots. With 4 columns they are i + 2 and i + 1, and
            // with 3 columns both are i + 1. The placer then fills (itemColumnCount - 1) / 2 items
            // outward from each: higher slots go to the positive side and lower slots to the
            // negative side.
            RectTransform rtf = mItems[i + itemColumnCount / 2].transform as RectTransform;
            RectTransform rtf1 = mItems[i + (itemColumnCount - 1) / 2].transform as RectTransform;

            // set pos parent pivot anchoredPosition
            setItemLocalTransformInfoExcludePos(rtf);
            setItemLocalTransformInfoExcludePos(rtf1);

            // set pos default position [start i / 2]
            rtf.localPosition = new Vector3(0, 0, rtf.localPosition.z);
            rtf1.localPosition = new Vector3(0, 0, rtf1.localPosition.z);
            // rtf is offset by half its size plus half columnGap to one side and rtf1 to the
            // other. For example, width 100 and columnGap 5 give 52.5 and -52.5 on the cross axis.
            Vector3 _pos = rtf.localPosition;
            _pos.x += isHorizontalOrNot ? pos.x : (rtf.rect.width + columnGap) / 2;
            _pos.y += isHorizontalOrNot ? (rtf.rect.height + columnGap) / 2 : pos.y;
            rtf.localPosition = _pos;
            _pos = rtf1.localPosition;
            _pos.x += isHorizontalOrNot ? pos.x : (rtf1.rect.width + columnGap) / -2;
            _pos.y += isHorizontalOrNot ? (rtf1.rect.height + columnGap) / -2 : pos.y;
            rtf1.localPosition = _pos;
            // With an odd column count the same item took both offsets. The cross-axis halves
            // cancel, but the main-axis position was added twice, so halving restores it: -210
            // became -420 and returns to -210.
            if(rtf1 == rtf) {
                if(isHorizontalOrNot) _pos.x /= 2;
                else _pos.y /= 2;
                rtf1.localPosition = _pos;
            }

            // init [start i + i / 2, ( size - 1 ) / 2, + 1]
            initItemPosDependentOnLastPos(mItems, i + itemColumnCount / 2, (itemColumnCount - 1) / 2, 1);

            // init [start i + (size - 1) / 2, ( size - 1 ) / 2, - 1]
            initItemPosDependentOnLastPos(mItems, i + (itemColumnCount - 1) / 2, (itemColumnCount - 1) / 2, -1);

            // get next item position [start i]
            pos.x = isHorizontalOrNot ? pos.x + rtf1.rect.width + gap : 0;
            // The next line starts rtf1's size plus gap further on. That is rightward in a
            // horizontal grid and downward, in negative y, in a vertical one.
            pos.y = isHorizontalOrNot ? 0 : pos.y - rtf1.rect.height - gap;
        }
    }
    //-1,1
    private void initItemPosDependentOnLastPos(GameObject[] _items, int _lastPos, int _count, int _ratio)
    {
        // Recursion depth equals _count, which callers set to (itemColumnCount - 1) / 2. A value
        // of zero or less stops at once.
        if(_count <= 0) return;

        if(_ratio < 0) _ratio = -1; else _ratio = 1;
        RectTransform l = _items[_lastPos].transform as RectTransform;
        RectTransform c = _items[_lastPos + _ratio].transform as RectTransform;
        setItemLocalTransformInfoExcludePos(c);
        Vector3 _pos = c.localPosition;
        // Centres are half the two sizes plus columnGap apart on the cross axis, and the main-axis
        // coordinate is shared. For example, 52.5 with both widths 100 and columnGap 5 gives
        // 157.5.
        _pos.x = isHorizontalOrNot ? l.localPosition.x : l.localPosition.x + ((l.rect.width + c.rect.width) / 2 + columnGap) * _ratio;
        _pos.y = isHorizontalOrNot ? l.localPosition.y + ((l.rect.height + c.rect.height) / 2 + columnGap) * _ratio : l.localPosition.y;
        c.localPosition = _pos;
        initItemPosDependentOnLastPos(_items, _lastPos + _ratio, _count -= 1, _ratio);
    }

    private void setItemLocalTransformInfoExcludePos(RectTransform _rtf)
    {
        // SetParent keeps world placement by default, which can alter localScale, so the saved
        // scale is put back.
        Vector3 scl = _rtf.localScale;
        _rtf.SetParent(mContainer);
        _rtf.localScale = scl;
        // The anchored position comes from the inherited pivot value for the current direction and
        // is passed with the pivot to changePivot. localPosition is set afterwards by the caller.
        _rtf.anchoredPosition = isHorizontalOrNot ? HorizontalScrollItemPivot : VerticalScrollItemPivot;
        changePivot(_rtf.pivot, _rtf.anchoredPosition, _rtf);
    }

    public override void onHorizontalScrollUpdate(Vector2 _v2)
    {
        if(mCannotMove) return;

        Vector3 pos = Vector3.zero;
        Vector3 itemNextPos = Vector3.zero;
        // idx is the slot holding data index mCur, that is, the last placed line. The loops treat
        // a slot as a line's highest index and reach down through slot - i. (idx +
        // itemColumnCount) % itemCount wraps round to the first line.
        int idx = mCur % itemCount;
        RectTransform rtf = mItems[idx].transform as RectTransform;
        int endIdx = (idx + itemColumnCount) % itemCount;
        RectTransform endRtf = mItems[endIdx].transform as RectTransform;

        // < 0 update
        while(endRtf.localPosition.x + mContainer.localPosition.x > 0 && !mTouchTop) {
            pos = rtf.localPosition;
            pos.x = endRtf.localPosition.x - endRtf.rect.width - gap;
            // A target x at or below -0.1 would fall before the content start. In that case
            // mTouchTop is set and the loop ends; the 0.1 allows for float error.
            if(pos.x > -0.1f) {
                if(isEndlessMode && null != scrollUpdateItemCallback) {
                    // In endless mode the moved slots are refilled with data one full pool
                    // earlier, but only when that index is not negative.
                    if(0 <= mCur - itemCount) {
                        for(int i = 0; i < itemColumnCount; i++) {
                            scrollUpdateItemCallback(mCur - itemCount - i, mItems[idx - i], false);
                            mItems[idx - i].SetActive(true);
                        }
                    }
                }
                for(int i = 0; i < itemColumnCount; i++) {
                    itemNextPos = mItems[idx - i].transform.localPosition;
                    itemNextPos.x = pos.x;
                    mItems[idx - i].transform.localPosition = itemNextPos;
                }
                mCur -= itemColumnCount;
                mTouchBottom = false;
                idx = mCur % itemCount;
                rtf = mItems[idx].transform as RectTransform;
                endIdx = (idx + itemColumnCount) % itemCount;
                endRtf = mItems[endIdx].transform as RectTransform;
            } else {
                mTouchTop = true;
            }
        }

        bool anItemIsUpdated = false;
        idx = mCur % itemCount;
        rtf = mItems[idx].transform as RectTransform;
        // Runs while the last placed line starts left of the view's right edge. Each pass moves
        // the first line of the ring to just after it.
        while(-mContainer.localPosition.x + mScrollView.rect.width > rtf.localPosition.x && !mTouchBottom) {
            int nextIndex = (idx + itemColumnCount) % itemCount;
            Transform itemTransform = mItems[nextIndex].transform;
            pos = itemTransform.localPosition;
            pos.x = rtf.localPosition.x + rtf.rect.width + gap;
            // Slot nextIndex - i receives data index mCur + itemColumnCount - i.
            if(isEndlessMode && null != scrollUpdateItemCallback) {
                anItemIsUpdated = false;
                for(int i = 0; i < itemColumnCount; i++) {
                    if(scrollUpdateItemCallback(mCur + itemColumnCount - i, mItems[nextIndex - i], false) > 0) {
                        mIsShowItems[i] = true;
                        anItemIsUpdated = true;
                    } else mIsShowItems[i] = false;
                }
                // With no data the container width is cut to end at the last placed line.
                // Otherwise the container only grows, for example a new line at x 660 and width
                // 200 needs 860.
                if(!anItemIsUpdated) {
                    Vector2 sizeDelta = mContainer.rect.size;
                    sizeDelta.x = Mathf.Abs(rtf.localPosition.x) + rtf.rect.width;
                    mContainer.sizeDelta = sizeDelta;
                } else {
                    if(Mathf.Abs(pos.x) + rtf.rect.width >= mContainer.rect.width) {
                        Vector2 sizeDelta = mContainer.rect.size;
                        sizeDelta.x = Mathf.Abs(pos.x) + rtf.rect.width;
                        mContainer.sizeDelta = sizeDelta;
                    }
                }
            }
            // A line is placed only if it starts inside the container. A line with no data
            // therefore fails here after the cut above and sets mTouchBottom.
            if(Mathf.Abs(pos.x) < mContainer.rect.width) {
                for(int i = 0; i < itemColumnCount; i++) {
                    itemNextPos = mItems[nextIndex - i].transform.localPosition;
                    itemNextPos.x = pos.x;
                    mItems[nextIndex - i].transform.localPosition = itemNextPos;
                    // Outside endless mode, or without a callback, every moved item is active.
                    mItems[nextIndex - i].SetActive(!(isEndlessMode && null != scrollUpdateItemCallback) || mIsShowItems[i]);
                }
                itemTransform.localPosition = pos;
                mCur += itemColumnCount;
                mTouchTop = false;
                idx = mCur % itemCount;
                rtf = mItems[idx].transform as RectTransform;
            } else {
                mTouchBottom = true;
            }
        }
    }

    public override void onVerticalScrollUpdate(Vector2 _v2)
    {
        if(mCannotMove) return;

        Vector3 pos = Vector3.zero;
        Vector3 itemNextPos = Vector3.zero;
        int idx = mCur % itemCount;
        RectTransform rtf = mItems[idx].transform as RectTransform;
        int endIdx = (idx + itemColumnCount) % itemCount;
        RectTransform endRtf = mItems[endIdx].transform as RectTransform;

        // < 0 update
        while(endRtf.localPosition.y + mContainer.localPosition.y < 0 && !mTouchTop) {
            itemNextPos = rtf.localPosition;
            itemNextPos.y = endRtf.localPosition.y + endRtf.rect.height + gap;
            // A target y above 0.1 would fall before the content start, so that case sets
            // mTouchTop.
            if(itemNextPos.y <= 0.1f) {
                if(isEndlessMode && null != scrollUpdateItemCallback) {
                    if(0 <= mCur - itemCount) {
                        for(int i = 0; i < itemColumnCount; i++) {
                            scrollUpdateItemCallback(mCur - itemCount - i, mItems[idx - i], false);
                            mItems[idx - i].SetActive(true);
                        }
                    }
                }
                for(int i = 0; i < itemColumnCount; i++) {
                    pos = mItems[idx - i].transform.localPosition;
                    pos.y = itemNextPos.y;
                    mItems[idx - i].transform.localPosition = pos;
                }
                mCur -= itemColumnCount;
                mTouchBottom = false;
                idx = mCur % itemCount;
                rtf = mItems[idx].transform as RectTransform;
                endIdx = (idx + itemColumnCount) % itemCount;
                endRtf = mItems[endIdx].transform as RectTransform;
            } else {
                mTouchTop = true;
            }
        }

        bool anItemIsUpdated = false;
        idx = mCur % itemCount;
        rtf = mItems[idx].transform as RectTransform;
        while(rtf.localPosition.y + mContainer.localPosition.y + mScrollView.rect.height > 0 && !mTouchBottom) {
            int nextIndex = (idx + itemColumnCount) % itemCount;
            itemNextPos = mItems[nextIndex].transform.localPosition;
            itemNextPos.y = rtf.localPosition.y - rtf.rect.height - gap;
            if(isEndlessMode && null != scrollUpdateItemCallback) {
                anItemIsUpdated = false;
                for(int i = 0; i < itemColumnCount; i++) {
                    if(scrollUpdateItemCallback(mCur + itemColumnCount - i, mItems[nextIndex - i], false) > 0) {
                        mIsShowItems[i] = true;
                        anItemIsUpdated = true;
                    } else mIsShowItems[i] = false;
                }
                // Uses the same sizing as the horizontal case, applied to height.
                if(!anItemIsUpdated) {
                    Vector2 sizeDelta = mContainer.rect.size;
                    sizeDelta.y = Mathf.Abs(rtf.localPosition.y) + rtf.rect.height;
                    mContainer.sizeDelta = sizeDelta;
                } else {
                    if(Mathf.Abs(itemNextPos.y) + rtf.rect.height >= mContainer.rect.height) {
                        Vector2 sizeDelta = mContainer.rect.size;
                        sizeDelta.y = Mathf.Abs(itemNextPos.y) + rtf.rect.height;
                        mContainer.sizeDelta = sizeDelta;
                    }
                }
            }
            if(Mathf.Abs(itemNextPos.y) < mContainer.rect.height) {
                for(int i = 0; i < itemColumnCount; i++) {
                    pos = mItems[nextIndex - i].transform.localPosition;
                    pos.y = itemNextPos.y;
                    mItems[nextIndex - i].transform.localPosition = pos;
                    mItems[nextIndex - i].SetActive(!(isEndlessMode && null != scrollUpdateItemCallback) || mIsShowItems[i]);
                }
                mCur += itemColumnCount;
                mTouchTop = false;
                idx = mCur % itemCount;
                rtf = mItems[idx].transform as RectTransform;
            } else {
                mTouchBottom = true;
            }
        }
    }
}
