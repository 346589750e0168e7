/*
 * Scroll list that snaps a selected item onto a benchmark point and tilts the items around z.
 * dragEnd finds which item lies under the point. reCalcItems reports a new selection and turns on
 * the snap, and Update carries out the snap by moving the container.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIScrollList : UIScrollView {
    public int minStep = 10;

    public int benchmarkLocationIndex = 0;

    public ItemSelected selectedCallbacker;

    [SerializeField]
    protected int mCurSelectedItemIndex = 0;
    [SerializeField]
    protected Vector3 mBenchmarkPoint = Vector3.zero;
    [SerializeField]
    protected bool isMoveToBenchmarkPoint = false;

    public Vector3 center;

    /// <summary>
    /// Returns a cell code from 0 to 8: the x band (0 left, 1 inside the width, 2 right) plus 3
    /// times the y band (0 above, 1 inside the height, 2 below), with y measured downward. For
    /// example, an item at (0,-100) sized 100 by 50 with point (10,-120) gives 4.
    /// </summary>
    protected int compare(Vector2 _pos, RectTransform _rtf) {
        int _ret = 0;
        Vector3 _p = _rtf.localPosition;
        float _x = _pos.x - _p.x;
        float _y = -_pos.y + _p.y;
        if(_x < 0.0f) {
            _ret = 0;
        } else if(_x < _rtf.rect.width) {
            _ret = 1;
        } else {
            _ret = 2;
        }
        if(_y < 0.0f) {
            _ret += 0;
        } else if(_y < _rtf.rect.height) {
            _ret += 3;
        } else {
            _ret += 6;
        }
        return _ret;
    }

    protected void dragEnd(PointerEventData _eventData) {
        if(isHorizontalOrNot) {
            calcHorizontalSelectedItem();
        } else {
            calcVerticalSelectedItem();
        }
    }
    private void calcVerticalSelectedItem() {
        // Subtracting the container offset puts the benchmark in the items' own coordinates.
        Vector2 _tempPos = mBenchmarkPoint - mContainer.localPosition;
        int _tempIndex = mCurSelectedItemIndex;
        int _tempStep = 1;
        RectTransform _tempRtf = mItems[_tempIndex].transform as RectTransform;
        int _tempComPareValue = compare(_tempPos, _tempRtf);
        _tempComPareValue = _tempComPareValue / 3;
        // If the selected item still covers the point, only the snap restarts. Otherwise the walk
        // goes up when the point is above the item and down when it is below.
        if(1 == _tempComPareValue) {
            reCalcItems(false);
            return;
        } else if(_tempComPareValue == 0) {
            _tempStep = -1;
        }
        _tempIndex = _tempIndex + _tempStep;

        while(0 <= _tempIndex && _tempIndex < itemCount) {
            _tempRtf = mItems[_tempIndex].transform as RectTransform;
            _tempComPareValue = compare(_tempPos, _tempRtf);
            _tempComPareValue = _tempComPareValue / 3;
            // The walk stops on an item covering the point, or on one the point has already passed
            // (band 2 going up, band 0 going down). Running off either end clamps to the first or
            // last item.
            if(1 == _tempComPareValue || 1 == _tempComPareValue + _tempStep) {
                break;
            }
            _tempIndex += _tempStep;
        }

        if(_tempIndex < 0) {
            _tempIndex = 0;
        } else if(_tempIndex >= itemCount) {
            _tempIndex = itemCount - 1;
        }
        mCurSelectedItemIndex = _tempIndex;
        reCalcItems(true);
    }

    private void calcHorizontalSelectedItem() {
        Vector2 _tempPos = mBenchmarkPoint - mContainer.localPosition;
        int _tempIndex = mCurSelectedItemIndex;
        int _tempStep = 1;
        RectTransform _tempRtf = mItems[_tempIndex].transform as RectTransform;
        int _tempComPareValue = compare(_tempPos, _tempRtf);
        // Modulo 3 keeps only the x band. As in the vertical search, the nearest end item is
        // selected when no item matches.
        _tempComPareValue = _tempComPareValue % 3;
        if(1 == _tempComPareValue) {
            reCalcItems(false);
            return;
        } else if(_tempComPareValue == 0) {
            _tempStep = -1;
        }
        _tempIndex += _tempStep;
        while(0 <= _tempIndex && _tempIndex < itemCount) {
            _tempRtf = mItems[_tempIndex].transform as RectTransform;
            _tempComPareValue = compare(_tempPos, _tempRtf);
            _tempComPareValue = _tempComPareValue % 3;
            if(1 == _tempComPareValue || 1 == _tempComPareValue + _tempStep) {
                mCurSelectedItemIndex = _tempIndex;
                reCalcItems(true);
                return;
            }
            _tempIndex += _tempStep;
        }
        mCurSelectedItemIndex = Mathf.Clamp(_tempIndex, 0, itemCount - 1);
        reCalcItems(true);
    }

    protected void dragStart(PointerEventData _eventData) {
        // A new drag cancels any snap in progress.
        isMoveToBenchmarkPoint = false;
        Debug.LogWarning("dragStart");
    }

    protected void scroll(PointerEventData _eventData) {
        Debug.LogWarning("scroll");
    }

    /// <summary>
    /// Always restarts the snap. The callback and container resize run only when the selection
    /// changed.
    /// </summary>
    protected virtual void reCalcItems(bool isSelectedItemChanged = true) {
        isMoveToBenchmarkPoint = true;
        if(null != selectedCallbacker & isSelectedItemChanged) {
            selectedCallbacker(mCurSelectedItemIndex, mItems[mCurSelectedItemIndex]);
            calcContainerSize();
        }
    }

    protected override void initScrollRect() {
        base.initScrollRect();
    }

    protected override void loadFirstScrollItem(int _count) {
        base.loadFirstScrollItem(_count);

        // A negative minStep falls back to gap, and out-of-range indices fall back to 0.
        if(minStep < 0) minStep = gap;

        if(benchmarkLocationIndex < 0 || benchmarkLocationIndex >= itemCount) benchmarkLocationIndex = 0;
        if(mCurSelectedItemIndex < 0 || mCurSelectedItemIndex >= itemCount) mCurSelectedItemIndex = 0;

        // get benchmark point
        mBenchmarkPoint = Vector2.zero;
        // Sums the sizes plus gap of the earlier items along the axis and copies their cross-axis
        // coordinate. For example, vertical items of height 100 with gap 10 and index 2 give y
        // -220.
        for(int i = 0; i < benchmarkLocationIndex; i++) {
            RectTransform _rtf = mItems[i].transform as RectTransform;
            mBenchmarkPoint.x = isHorizontalOrNot ? mBenchmarkPoint.x + _rtf.rect.width + gap : _rtf.localPosition.x;
            mBenchmarkPoint.y = isHorizontalOrNot ? _rtf.localPosition.y : mBenchmarkPoint.y + -(_rtf.rect.height + gap);
        }

        if(null != selectedCallbacker) {
            selectedCallbacker(mCurSelectedItemIndex, mItems[mCurSelectedItemIndex]);
        }

        isMoveToBenchmarkPoint = true;
    }

    public void itemClicked(int _index) {
        if(0 <= _index && _index < itemCount) {
            mCurSelectedItemIndex = _index;
            reCalcItems(true);
        }
    }

    private void Update() {
        center.x = -200;
        center.y = mBenchmarkPoint.y;
        center.z = 0;

        if(isMoveToBenchmarkPoint) {
            // The container moves half the remaining offset each frame and stops once that half is
            // no more than minStep. For example, with minStep 10 an offset of 80 moves 40, then
            // 20, then stops when the half is 10.
            Vector3 _tm = mBenchmarkPoint - mItems[mCurSelectedItemIndex].transform.localPosition - mContainer.localPosition;
            float _tp = (isHorizontalOrNot ? _tm.x : _tm.y) / 2;
            if(Mathf.Abs(_tp) > minStep) {
                Vector3 _p = mContainer.localPosition;
                if(isHorizontalOrNot) {
                    _p.x += _tp;
                } else {
                    _p.y += _tp;
                }
                mContainer.localPosition = _p;
            } else {
                isMoveToBenchmarkPoint = false;
            }
        }

        foreach(GameObject roll in mItems) {
            Vector3 _itemPerfectPos = roll.transform.localPosition + mContainer.localPosition;

            Vector3 _tempBenchmark = mBenchmarkPoint - _itemPerfectPos;

            // Vector3.Angle is unsigned, so items below the benchmark get the negated angle.
            float _zRotation = Vector3.Angle(new Vector3(center.x, 0, 0), center - _itemPerfectPos);

            if(_tempBenchmark.y > 0) _zRotation = -_zRotation;
            roll.transform.localRotation = Quaternion.Euler(0, 0, _zRotation);
        }
    }

    public delegate void ItemSelected(int _itemIndex, GameObject _obj);
}
