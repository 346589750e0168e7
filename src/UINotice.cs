/*
 * Pages through the apartment's notices one item width at a time. Open marks every notice as read
 * and grows the pooled item and page-dot lists by cloning their first entries when needed. It
 * fills the items newest first and hides any surplus entries. A finished drag calls
 * OnScrollDragEnd, which turns the drag distance into a page index, clamps it and snaps the
 * content through RefreshView.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UINotice : UIBaseFullRect
{
	public GameObject _empty;
	public List<UINoticeItem> _notices;
	public List<GameObject> _points;
	public ScrollRectCustom _scroll;
	public RectTransform _contentRect;
	public float _moveValue = 50;

	private int _index = 0;
	private int _max = 0;
	private float _itemWidth = 0;
	private float _scrollLastPosX = 0;

	void Awake()
	{
		// The page width comes from the first pooled item, so _notices and _points must each start
		// with at least one entry. The drag listener is added once here, not on every Open.
		_itemWidth = _notices[0].GetComponent<RectTransform>().sizeDelta.x;
		_scroll._onDragEnd.AddListener(OnScrollDragEnd);
	}

	public override void Open(params object[] param)
	{	
		base.Open(param);
		var notices = new List<ApartmentNoticeData>();
		// A null list is treated as empty, which shows the empty placeholder and leaves _max at 0.
		if (SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._notices != null)
		{
			notices = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment._notices;
		}

		Utility.SetActive(_empty, notices.Count == 0);
		_max = notices.Count;
		for (int i = 0; i < notices.Count; ++i)
		{
			if (notices != null)
			{
				notices[i]._read = true;
			}

			if (i >= _points.Count)
			{
				GameObject clone = Instantiate(_points[0]);
				Utility.SetParent(clone.transform, _points[0].transform.parent);
				_points.Add(clone);
			}
			Utility.SetActive(_points[i], true);

			if (i >= _notices.Count)
			{
				UINoticeItem clone = Instantiate(_notices[0]);
				Utility.SetParent(clone.transform, _notices[0].transform.parent);
				_notices.Add(clone);
			}
			// Item i shows notice Count-1-i, so with three notices item 0 shows the last one in
			// the list.
			_notices[i].Show(notices[notices.Count - 1 - i]);
			Utility.SetActive(_notices[i].gameObject, true);
		}
		for (int i = notices.Count; i < _points.Count; ++i)
		{
			Utility.SetActive(_points[i], false);
		}
		for (int i = notices.Count; i < _notices.Count; ++i)
		{
			Utility.SetActive(_notices[i].gameObject, false);
		}
		// Resetting the drag reference and the index makes each Open start on the first page.
		_scrollLastPosX = 0;
		_index = 0;
		RefreshView();
	}

	protected void RefreshView()
	{
		for (int i = 0; i < _points.Count; ++i)
		{
			if (_points[i].activeSelf)
			{
				// The first child of the current page's dot is the highlight. Only active dots are
				// updated.
				Utility.SetActive(_points[i].transform.GetChild(0).gameObject, i == _index);
			}
		}
		// Page i is shown by shifting the content left by i widths. For example, page 2 with a
		// width of 600 sits at x -1200.
		_contentRect.anchoredPosition = new Vector2(-_index * _itemWidth, 0);
	}

	protected void OnScrollDragEnd()
	{
		bool left = _contentRect.anchoredPosition.x < _scrollLastPosX;
		// Whole pages dragged, forward for a drag left and back for a drag right, plus one more if
		// the leftover exceeds _moveValue: with width 600 and a 700 drag left, 1 page plus
		// 100 ≥ 50 gives 2; the same drag right gives -2.
		int index = (int)((_scrollLastPosX - _contentRect.anchoredPosition.x) / _itemWidth);
		float deltaX = (_contentRect.anchoredPosition.x - _scrollLastPosX) % _itemWidth;
		if (deltaX < 0)
		{
			deltaX = -deltaX;
		}
		if (deltaX >= _moveValue)
		{
			if (left)
			{
				index++;
			}
			else
			{
				index--;
			}
		}
		_index += index;
		// The index is clamped to the last page, or to 0 when there are no notices. The reference
		// position then becomes the snapped page, so the next drag is measured from there.
		_index = Mathf.Clamp(_index, 0, Mathf.Max(0, _max - 1));
		_scrollLastPosX = -_index * _itemWidth;
		RefreshView();
	}

	public void OnCloseClick()
	{
		SingletonSpawningMonoBehaviour<AudioManager>.Instance.PlayAudioEffect(AudioNameEnum.Click);
		SingletonMonoBehaviour<UIManager>.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Notice, UIManager.CanvasType.CanvasTop);
	}
}
