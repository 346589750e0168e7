/*
 * Shows a longer list through a fixed pool of item objects inside a ScrollRect, moving items from
 * one end of the content to the other as it scrolls. Awake sets the ScrollRect's axis and pivot
 * and builds the pool; Start has the callback fill each item, sizes the content container and
 * subscribes the handler for the chosen axis. mCur is the list index of the last-placed item, and
 * mItems[mCur % itemCount] is its object. mTouchTop and mTouchBottom stop moves at each end until
 * the other direction moves an item, and mCannotMove turns recycling off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollView : MonoBehaviour
{

	public static Vector2 HorizontalScrollItemPivot = new Vector2(0, 0.5f);
	public static Vector2 VerticalScrollItemPivot = new Vector2(0.5f, 1);

	/// <summary>
	/// Receives the list index, the pooled object to fill and true during the first fill; a result
	/// of 0 or less means that index has no data.
	/// </summary>
	public delegate int LoadScrollViewItem(int _index, GameObject _go, bool isInit = false);

	public int gap = 10;
	public GameObject goItem;
	public int itemCount = 3;
	public LoadScrollViewItem scrollUpdateItemCallback;

	public bool isEndlessMode = true;
	public bool isHorizontalOrNot = false;

	protected UnityEngine.UI.ScrollRect mScroll;
	protected RectTransform mScrollView = null;
	protected RectTransform mContainer = null;

	protected GameObject[] mItems = null;

	protected int mCur = -1;

	protected bool mTouchBottom = false;
	protected bool mTouchTop = false;
	protected bool mCannotMove = false;

	/// <summary>
	/// Moves the pivot without moving the rect on screen, shifting localPosition by the pivot
	/// change times the size; e.g. pivot (0.5,0.5) to (0.5,1) with height 100 gives vy = -0.5, so y
	/// rises by 50.
	/// </summary>
	public void changePivot(Vector2 _old, Vector2 _new, RectTransform _rtf)
	{
		float vx = _old.x - _new.x;
		float vy = _old.y - _new.y;
		Vector3 pos = _rtf.localPosition;
		pos.x -= vx * _rtf.rect.width;
		pos.y -= vy * _rtf.rect.height;
		_rtf.localPosition = pos;
		_rtf.pivot = _new;
	}

	/// <summary>
	/// Gets or adds the ScrollRect, enables only one axis, and repivots the view to left-middle or
	/// top-center so item offsets start at the origin.
	/// </summary>
	protected virtual void initScrollRect()
	{
		mScroll = gameObject.GetComponent<UnityEngine.UI.ScrollRect>();
		if (null == mScroll)
		{
			mScroll = gameObject.AddComponent<UnityEngine.UI.ScrollRect>();
		}
		mScrollView = mScroll.transform as RectTransform;
		mScroll.vertical = !isHorizontalOrNot;
		mScroll.horizontal = isHorizontalOrNot;

		var rtf = mScroll.transform as RectTransform;
		changePivot(rtf.pivot, isHorizontalOrNot ? HorizontalScrollItemPivot : VerticalScrollItemPivot, rtf);
	}

	/// <summary>
	/// Items are laid out first so their positions are known; the container restarts at the view's
	/// size and only grows.
	/// </summary>
	protected virtual void calcContainerSize()
	{
		initItemsPos();

		mContainer.sizeDelta = mScrollView.sizeDelta; // 还原
		Vector2 tSize = mContainer.rect.size;

		RectTransform tRtf;
		foreach (var item in mItems)
		{
			// A hidden item means the callback had no data for it, so the list is shorter than the
			// pool and recycling stays off.
			if (!item.activeSelf)
			{
				mCannotMove = true;
				continue;
			}
			tRtf = item.transform as RectTransform;
			// Only grows along the scroll axis, and only for items whose far edge passes the current
			// size.
			if (isHorizontalOrNot && Mathf.Abs(tRtf.localPosition.x) + tRtf.rect.width > tSize.x)
			{
				tSize.x = Mathf.Abs(tRtf.localPosition.x) + tRtf.rect.width;
			}
			else if (!isHorizontalOrNot && Mathf.Abs(tRtf.localPosition.y) + tRtf.rect.height > tSize.y)
			{
				tSize.y = Mathf.Abs(tRtf.localPosition.y) + tRtf.rect.height;
			}
		}
		mContainer.sizeDelta = tSize;
	}

	/// <summary>
	/// The pool comes from itemCount copies of goItem, otherwise from the content's children,
	/// trimmed or extended by cloning the last child; with no pool itemCount becomes 0, which makes
	/// Start skip all setup.
	/// </summary>
	protected virtual void initItems()
	{
		if (null != goItem && 0 < itemCount)
		{
			mItems = new GameObject[itemCount];
			for (int i = 0; i < itemCount; ++i)
			{
				mItems[i] = UnityEngine.GameObject.Instantiate(goItem) as GameObject;
			}
		}

		if (null != mScroll.content)
		{
			if (gameObject != mScroll.content.parent.gameObject)
			{
				mScroll.content.parent = gameObject.transform;
			}
			mContainer = mScroll.content;

			if (null == mItems && 0 != mContainer.childCount)
			{
				if (itemCount < mContainer.childCount)
				{
					// Destroy is deferred to the end of the frame, so childCount does not drop
					// while this loop and the next one run.
					for (int i = itemCount; i < mContainer.childCount; ++i)
						Destroy(mContainer.GetChild(i).gameObject);
				}

				mItems = new GameObject[itemCount];
				for (int i = 0; i < itemCount; ++i)
				{
					if (i < mContainer.childCount)
						mItems[i] = mContainer.GetChild(i).gameObject;
					else
						mItems[i] = Instantiate(mContainer.GetChild(mContainer.childCount - 1).gameObject);
				}
			}
		}
		else if (null != mItems)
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

		if (null == mItems)
		{
			itemCount = 0;
		}
	}

	/// <summary>
	/// Places items end to end from the origin: with heights of 100 and gap 10, vertical items sit
	/// at y = 0, -110, -220.
	/// </summary>
	protected virtual void initItemsPos()
	{
		Vector3 scale = Vector3.zero;
		Vector3 pos = Vector3.zero;

		// 初始化位置
		for (int i = 0; i < itemCount; ++i)
		{
			var rtf = mItems[i].transform as RectTransform;
			scale = rtf.localScale;
			// SetParent keeps world placement and can change localScale, so the saved scale is put
			// back.
			rtf.SetParent(mContainer);
			rtf.localScale = scale;
			rtf.anchoredPosition = isHorizontalOrNot ? HorizontalScrollItemPivot : VerticalScrollItemPivot;
			changePivot(rtf.pivot, rtf.anchoredPosition, rtf);
			var localPos = rtf.localPosition;
			localPos.x = pos.x;
			localPos.y = pos.y;
			rtf.localPosition = localPos;
			pos.x = isHorizontalOrNot ? pos.x + rtf.rect.width + gap : 0;
			pos.y = isHorizontalOrNot ? 0 : pos.y - rtf.rect.height - gap;
		}
	}

	/// <summary>
	/// Items whose index has no data are hidden and disable recycling; with no callback recycling
	/// is off as well.
	/// </summary>
	protected virtual void loadFirstScrollItem(int _count)
	{
		if (null != scrollUpdateItemCallback)
		{
			for (int i = 0; i < _count; ++i)
			{
				if (0 >= scrollUpdateItemCallback(i, mItems[i], true))
				{
					// 滚动时有错位，直接设置item不可见， 等待上滚到指定item时显示
					mItems[i].SetActive(false);
					mCannotMove = true;
					continue;
				}
			}
		}
		else
		{
			mCannotMove = true;
		}
	}

	// Use this for initialization
	void Awake()
	{
		initScrollRect();

		initItems();
	}

	void Start()
	{
		if (0 < itemCount)
		{
			loadFirstScrollItem(itemCount);

			calcContainerSize();

			// The last pooled item holds the highest index, itemCount - 1.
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

	public virtual void onHorizontalScrollUpdate(Vector2 _v2)
	{
		if (mCannotMove)
		{
			return;
		}

		// With 3 items and mCur 5 the pool holds indices 3, 4, 5; i is the object holding 5 and j
		// the one holding 3, the first in the row.
		int i = mCur % itemCount;
		var r = mItems[i].transform as RectTransform;
		int j = (i + 1) % itemCount;
		RectTransform r2 = mItems[j].transform as RectTransform;
		// The first item's left edge has come into the view, so the last item is moved in front of
		// it and takes index mCur - itemCount.
		while (r2.localPosition.x + mContainer.localPosition.x > 0 && !mTouchTop)
		{
			var pos = r.localPosition;
			pos.x = r2.localPosition.x - r2.rect.width - gap;
			// A position below about zero would lie before the start of the content, which marks
			// the top.
			if (pos.x > -0.1f)
			{
				if (isEndlessMode && null != scrollUpdateItemCallback)
				{
					// 更新要上面的item;
					if (0 <= mCur - itemCount)
					{
						scrollUpdateItemCallback(mCur - itemCount, r.gameObject);
					}
				}
				r.localPosition = pos;
				--mCur;
				mTouchBottom = false;
				i = mCur % itemCount;
				r = mItems[i].transform as RectTransform;
				j = (i + 1) % itemCount;
				r2 = mItems[j].transform as RectTransform;
			}
			else
			{
				mTouchTop = true;
			}
		}


		i = mCur % itemCount;
		r = mItems[i].transform as RectTransform;
		// While the view's right edge is past the last item's left edge, the first item moves
		// after the last one and takes index mCur + 1.
		while (mContainer.localPosition.x * -1 + mScrollView.rect.width > r.localPosition.x && !mTouchBottom)
		{
			j = (i + 1) % itemCount;
			Transform t = mItems[j].transform;
			var pos = t.localPosition;
			pos.x = r.localPosition.x + r.rect.width + gap;
			if (isEndlessMode && null != scrollUpdateItemCallback)
			{
				// With no data for mCur + 1 the container is cut to end at the last item; with a
				// non-negative gap the check below then fails and sets mTouchBottom.
				if (0 >= scrollUpdateItemCallback(mCur + 1, t.gameObject))
				{
					// 字数少导致可容纳itemcount减小
					Vector2 s = mContainer.rect.size;
					s.x = Mathf.Abs(r.localPosition.x) + r.rect.width;
					mContainer.sizeDelta = s;
				}
				else
				{
					// 刷新容器
					if (Mathf.Abs(pos.x) + r.rect.width >= mContainer.rect.width)
					{
						Vector2 s = mContainer.rect.size;
						s.x = Mathf.Abs(pos.x) + r.rect.width;
						mContainer.sizeDelta = s;
					}
				}

			}
			// Without endless mode or a callback the container never grows, so items are placed
			// only within its existing width.
			if (Mathf.Abs(pos.x) < mContainer.rect.width)
			{
				t.localPosition = pos;
				++mCur;
				mTouchTop = false;
				i = mCur % itemCount;
				r = mItems[i].transform as RectTransform;
			}
			else
			{
				mTouchBottom = true;
			}
		}
	}

	/// <summary>
	/// Mirrors the horizontal handler along y, where positions grow more negative downward.
	/// </summary>
	public virtual void onVerticalScrollUpdate(Vector2 _v2)
	{
		if (mCannotMove)
		{
			return;
		}

		int i = mCur % itemCount;
		var r = mItems[i].transform as RectTransform;
		int j = (i + 1) % itemCount;
		RectTransform r2 = mItems[j].transform as RectTransform;
		// The first item's top has dropped below the view's top, so the last item moves above it.
		while (r2.localPosition.y + mContainer.localPosition.y < 0 && !mTouchTop)
		{
			var pos = r.localPosition;
			pos.y = r2.localPosition.y + r2.rect.height + gap;
			if (pos.y <= 0.1f)
			{
				if (isEndlessMode && null != scrollUpdateItemCallback)
				{
					// 更新要下面的item;
					if (0 <= mCur - itemCount)
					{
						scrollUpdateItemCallback(mCur - itemCount, r.gameObject);
					}
				}
				r.localPosition = pos;
				--mCur;
				mTouchBottom = false;
				i = mCur % itemCount;
				r = mItems[i].transform as RectTransform;
				j = (i + 1) % itemCount;
				r2 = mItems[j].transform as RectTransform;
			}
			else
			{
				mTouchTop = true;
			}
		}

		i = mCur % itemCount;
		r = mItems[i].transform as RectTransform;
		// Runs while the last item's top is still above the view's bottom edge.
		while (r.localPosition.y + mContainer.localPosition.y + mScrollView.rect.height > 0 && !mTouchBottom)
		{
			j = (i + 1) % itemCount;
			Transform t = mItems[j].transform;
			var pos = t.localPosition;
			pos.y = r.localPosition.y - r.rect.height - gap;
			if (isEndlessMode && null != scrollUpdateItemCallback)
			{
				if (0 >= scrollUpdateItemCallback(mCur + 1, t.gameObject))
				{
					// 字数少导致可容纳itemcount减小
					Vector2 s = mContainer.rect.size;
					s.y = Mathf.Abs(r.localPosition.y) + r.rect.height;
					mContainer.sizeDelta = s;
				}
				else
				{
					// 刷新容器
					if (Mathf.Abs(pos.y) + r.rect.height >= mContainer.rect.height)
					{
						Vector2 s = mContainer.rect.size;
						s.y = Mathf.Abs(pos.y) + r.rect.height;
						mContainer.sizeDelta = s;
					}
				}


			}
			if (Mathf.Abs(pos.y) < mContainer.rect.height)
			{
				t.localPosition = pos;
				++mCur;
				mTouchTop = false;
				i = mCur % itemCount;
				r = mItems[i].transform as RectTransform;
			}
			else
			{
				mTouchBottom = true;
			}
		}
	}
}
