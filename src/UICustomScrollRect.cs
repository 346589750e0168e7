/*
 * Scrolls a long data list with a fixed pool of itemCount item objects, reusing them as the
 * content moves. Data id n is shown by the copy in slot n % itemCount, and mCurId is the id in the
 * window's last slot, so the window covers ids mCurId - itemCount + 1 through mCurId. Start calls
 * reloadView, which runs initParams, builds the pool through initItems and lays it out. After
 * that, the UIScrollRect move callback drives moveScrollView, which loads the id before or after
 * the window into the slot leaving the view. invokeUpdateItemCallback fills each item, and a
 * positive return means the id had data.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class UICustomScrollRect : MonoBehaviour
{
    /// <summary>
    /// Shape of a callback that fills item _go with data for _index; _isInit is true during the
    /// first build.
    /// </summary>
    public delegate bool LoadScrollViewItem(int _index, GameObject _go, bool _isInit = false);
    /// <summary>
    /// Per-axis constants that initParams picks from: item pivots are the leading corner,
    /// coefficients select the scroll axis, and signed coefficients point the way items advance,
    /// right or down.
    /// </summary>
    protected static Vector2 sScrollItemPivot_Horizontal = new Vector2(0f, 0f);
	protected static Vector2 sScrollItemPivot_Vertical = new Vector2(0f, 1f);
	protected static Vector2 sScrollCoefficient_Horizontal = new Vector2(1f, 0f);
	protected static Vector2 sScrollCoefficient_Vertical = new Vector2(0f, 1f);
	protected static Vector2 sScrollSignedCoefficient_Horizontal = new Vector2(1f, 0f);
	protected static Vector2 sScrollSignedCoefficient_Vertical = new Vector2(0f, -1f);
	protected static Vector2 sScrollMinGap = new Vector2(-0.1f, 0.1f);
	/// <summary>
	/// Largest _speed magnitude that OnMove has received; it only grows.
	/// </summary>
	private float mMaxSpeedOfScroll;

	/// <summary>
	/// Largest UIScrollRect.velocity magnitude seen in OnMove; it only grows.
	/// </summary>
	private float mMaxVelocity;

	private const float cScrollViewSpeedLimit = 17000f;

	public GameObject goItem;

	/// <summary>
	/// The pool, itemCount long once built; every access maps a data id to slot id % itemCount.
	/// </summary>
	protected RectTransform[] mItems;

	public float gap = 10f;

	public int itemCount = 3;

	public bool customContainerPos;

	protected UIScrollRect mScrollRect;

	protected RectTransform mScrollView;

	protected RectTransform mContainer;

	protected UICustomScrollRect.LoadScrollViewItem scrollUpdateItemCallback;

	protected string scrollUpdateItemCallbackInLua = string.Empty;

	/// <summary>
	/// Id held by the window's last slot; -1 until initItemsPos sets it to itemCount - 1.
	/// </summary>
	protected int mCurId = -1;

	/// <summary>
	/// Set when a forward load finds no data; it blocks forward loading in moveScrollView until a
	/// backward load clears it.
	/// </summary>
	protected bool mTouchBottom;

	/// <summary>
	/// Set when no earlier id can be loaded; it blocks backward loading until a forward load clears
	/// it.
	/// </summary>
	protected bool mTouchTop;

	protected bool mCannotMove;

	protected bool mIsDuringDrag;

	protected float mContainerMovele;

	/// <summary>
	/// Distance along the scroll axis from the view's pivot to its leading edge, added to the
	/// content position so item positions are measured from that edge.
	/// </summary>
	protected float mContainerLerpByPivot;

	/// <summary>
	/// Length of the view along the scroll axis, found by CalcRealScrollViewSize.
	/// </summary>
	protected float mScrollViewRectForCalc;

	/// <summary>
	/// Space along the scroll axis taken by children already in the content before the pool, plus
	/// gap; the first pooled item starts there.
	/// </summary>
	protected Vector2 mPreItemSize;

	protected Vector3 mContainerLastlp = Vector3.zero;

	protected Vector2 mScrollItemPivot = UICustomScrollRect.sScrollItemPivot_Horizontal;

	protected Vector2 mScrollCoefficient = Vector2.zero;

	protected Vector2 mScrollSignedCoefficient = Vector2.zero;
    protected virtual void Start()
	{
		this.reloadView();
	}

	protected virtual void LateUpdate()
	{
		if (this.mIsDuringDrag)
		{
			return;
		}
	}

	/// <summary>
	/// Walks from the view up through its parents, summing sizeDelta, until it reaches a rect that
	/// does not stretch on the scroll axis or that has a Canvas. There it adds that rect's size, or
	/// the canvas scaler's reference or pixel size, and projects the sum onto the scroll axis. For
	/// a stretched rect, sizeDelta is only the difference from the parent, so the sum gives the
	/// real size: a view with sizeDelta (0, -40) inside a fixed 800 x 600 parent gives 560 when
	/// vertical. If no such rect is found, the old value stays.
	/// </summary>
	public void CalcRealScrollViewSize()
	{
		bool checkHorizontal = this.mScrollCoefficient.x != 0f;
		bool checkVertical = this.mScrollCoefficient.y != 0f;
		Vector2 size = Vector2.zero;
		RectTransform rectTransform = this.mScrollView;
		while ((checkHorizontal || checkVertical) && null != rectTransform)
		{
			Canvas canvas = rectTransform.GetComponent<Canvas>();
			if (rectTransform.anchorMin == rectTransform.anchorMax || (rectTransform.anchorMin.x == rectTransform.anchorMax.x && checkHorizontal) || (rectTransform.anchorMin.y == rectTransform.anchorMax.y && checkVertical) || null != canvas)
			{
				CanvasScaler canvasScaler = rectTransform.GetComponent<CanvasScaler>();
				if (null != canvasScaler && CanvasScaler.ScaleMode.ScaleWithScreenSize == canvasScaler.uiScaleMode)
				{
					size += canvasScaler.referenceResolution;
				}
				else if (null != canvas && null != canvasScaler && CanvasScaler.ScaleMode.ConstantPixelSize == canvasScaler.uiScaleMode && RenderMode.WorldSpace != canvas.renderMode)
				{
					size += canvas.pixelRect.size / canvasScaler.scaleFactor;
				}
				else if (null != canvas && null != canvasScaler && CanvasScaler.ScaleMode.ConstantPhysicalSize == canvasScaler.uiScaleMode)
				{
					size.x = canvasScaler.defaultSpriteDPI;
					size.y = canvasScaler.fallbackScreenDPI;
				}
				else
				{
					size += rectTransform.sizeDelta;
				}
				this.mScrollViewRectForCalc = size.dot(this.mScrollCoefficient);
				checkVertical = false;
				checkHorizontal = false;
			}
			else
			{
				size += rectTransform.sizeDelta;
				rectTransform = (rectTransform.parent as RectTransform);
			}
		}
	}

	/// <summary>
	/// Resets the touch flags, hooks OnMove to the scroll rect and picks the axis constants. It
	/// returns false and sets mCannotMove if goItem or the content is missing. Only one axis
	/// scrolls, because vertical is forced to the opposite of horizontal.
	/// </summary>
	protected virtual bool initParams()
	{
		this.mCannotMove = false;
		this.mTouchTop = false;
		this.mTouchBottom = false;
		this.mScrollRect = base.gameObject.GetComponent<UIScrollRect>();
		this.mScrollRect.MoveCallbacker = new UIScrollRect.MoveCallback(this.OnMove);
		this.mContainer = this.mScrollRect.content;
		this.mScrollView = this.mScrollRect.ViewRect();
		if (null == this.goItem || null == this.mContainer)
		{
			this.mCannotMove = true;
			return false;
		}
		this.mScrollRect.vertical = !this.mScrollRect.horizontal;
		this.mScrollItemPivot = (this.mScrollRect.horizontal ? UICustomScrollRect.sScrollItemPivot_Horizontal : UICustomScrollRect.sScrollItemPivot_Vertical);
		this.mScrollCoefficient = (this.mScrollRect.horizontal ? UICustomScrollRect.sScrollCoefficient_Horizontal : UICustomScrollRect.sScrollCoefficient_Vertical);
		this.mScrollSignedCoefficient = (this.mScrollRect.horizontal ? UICustomScrollRect.sScrollSignedCoefficient_Horizontal : UICustomScrollRect.sScrollSignedCoefficient_Vertical);
		this.CalcRealScrollViewSize();
		Vector2 pivotOffset = this.mScrollView.pivot;
		pivotOffset -= this.mScrollItemPivot;
		// Example: vertical, view pivot (0.5, 0.5), item pivot (0, 1): the offset (0.5, -0.5) on y
		// gives -0.5, and times a 560 view length that is -280.
		this.mContainerLerpByPivot = pivotOffset.dot(this.mScrollCoefficient);
		this.mContainerLerpByPivot *= this.mScrollViewRectForCalc;
		return true;
	}

	public virtual void startLoadView()
	{
		if (!this.initParams())
		{
			DebugManager.DebugError("CustomScrollRect, goItem is null");
			return;
		}
		this.mContainer.changePivot(this.mScrollItemPivot);
		this.initItems();
	}

	/// <summary>
	/// Destroys the pool at once; Object.Destroy would leave the copies as content children until
	/// the end of the frame, and calcPreItemSize in the following startLoadView would count them.
	/// </summary>
	public virtual void reloadView()
	{
		if (!this.initParams())
		{
			DebugManager.DebugError("CustomScrollRect, goItem is null");
			return;
		}
		if (this.mItems != null)
		{
			RectTransform[] items = this.mItems;
			for (int i = 0; i < items.Length; i++)
			{
				RectTransform rectTransform = items[i];
				UnityEngine.Object.DestroyImmediate(rectTransform.gameObject);
			}
		}
		this.mItems = null;
		if (!this.customContainerPos)
		{
			this.mContainer.anchoredPosition = Vector2.zero;
		}
		this.startLoadView();
	}

	/// <summary>
	/// Refetches data for the current window after the list changes, and trims the window when
	/// fewer ids remain. It loads ids upward from the window's first id, placing each one after the
	/// one before, until the callback returns zero.
	/// </summary>
	public virtual bool ReloadItems()
	{
		if (this.mItems == null || this.mCurId < 0 || this.itemCount <= 0)
		{
			return false;
		}
		if (this.mCurId < this.itemCount - 1)
		{
			this.mCurId = this.itemCount - 1;
		}
		int loadedCount = 0;
		int successCount = 0;
		loadedCount = 0;
		while (loadedCount < this.itemCount && 0 < (successCount = this.invokeUpdateItemCallback(this.mCurId - this.itemCount + 1 + loadedCount, false)))
		{
			if (loadedCount != 0)
			{
				this.loadNextItem((this.mCurId - this.itemCount + 1 + loadedCount - 1) % this.itemCount, (this.mCurId - this.itemCount + 1 + loadedCount) % this.itemCount, successCount);
			}
			this.mItems[(this.mCurId - this.itemCount + 1 + loadedCount) % this.itemCount].gameObject.SetActive(true);
			loadedCount++;
		}
		if (loadedCount == this.itemCount)
		{
			this.calcContainerSize(this.mItems[this.mCurId % this.itemCount]);
			this.mCannotMove = false;
			return true;
		}
		// The window starts at id 0, so the list holds fewer ids than slots: unused slots are
		// hidden and the content ends at the last loaded item, or at the leading children if none
		// loaded.
		if (this.mCurId == this.itemCount - 1)
		{
			this.mCannotMove = true;
			for (int i = loadedCount; i < this.itemCount; i++)
			{
				this.mItems[(this.mCurId - this.itemCount + 1 + i) % this.itemCount].gameObject.SetActive(false);
			}
			if (loadedCount == 0)
			{
				this.mContainer.sizeDelta = this.mPreItemSize.Multiple(this.mScrollSignedCoefficient);
			}
			else
			{
				this.calcContainerSize(this.mItems[(this.mCurId - this.itemCount + 1 + loadedCount - 1) % this.itemCount]);
			}
		}
		else
		{
			// The window had scrolled past the new end, so the last loaded id becomes mCurId and
			// earlier ids are placed before the first. Example: itemCount 3, old mCurId 10, ids 0
			// to 8 left. Id 8 loads and 9 fails, so mCurId becomes 8, then ids 7 and 6 go into
			// slots 1 and 0 ahead of id 8.
			int i = this.mCurId;
			this.mCurId = this.mCurId - this.itemCount + 1 + loadedCount - 1;
			while (i > this.mCurId && i - this.itemCount >= 0)
			{
				successCount = this.invokeUpdateItemCallback(i - this.itemCount, false);
				this.mItems[(i - this.itemCount) % this.itemCount].gameObject.SetActive(true);
				this.loadPreItem((i - this.itemCount + 1) % this.itemCount, (i - this.itemCount) % this.itemCount, successCount);
				i--;
			}
			// Slots that no earlier id could fill are hidden.
			while (i > this.mCurId)
			{
				this.mCannotMove = true;
				this.mItems[i % this.itemCount].gameObject.SetActive(false);
				i--;
			}
			this.calcContainerSize(this.mItems[this.mCurId % this.itemCount]);
		}
		return true;
	}

	/// <summary>
	/// Closes the gap left by a removed id by reloading each id from _itemIndex up to mCurId, each
	/// placed after the one before; the first reuses the removed item's slot and position.
	/// </summary>
	public virtual bool removeItem(int _itemIndex)
	{
		// Only an index inside the visible window can be removed.
		if (_itemIndex > this.mCurId || _itemIndex < 0 || _itemIndex <= this.mCurId - this.itemCount)
		{
			return false;
		}
		int oldCurId = this.mCurId;
		int itemSlot = _itemIndex % this.itemCount;
		Vector2 sizeDelta = this.mItems[itemSlot].sizeDelta;
		int i = _itemIndex;
		while (i <= this.mCurId)
		{
			int successCount = this.invokeUpdateItemCallback(i, false);
			if (successCount <= 0)
			{
				break;
			}
			if (i != _itemIndex)
			{
				this.loadNextItem((i - 1) % this.itemCount, i % this.itemCount, successCount);
			}
			i++;
		}
		if (i <= this.mCurId)
		{
			if (i >= this.itemCount)
			{
				this.mCurId = i - 1;
			}
			else
			{
				// Fewer ids than slots: slot i is hidden and the content ends at the last loaded
				// item, or at the leading children when even id 0 failed.
				this.mCurId = this.itemCount - 1;
				this.mCannotMove = true;
				this.mItems[i % this.itemCount].gameObject.SetActive(false);
				if (i <= 0)
				{
					this.mContainer.sizeDelta = this.mPreItemSize.Multiple(this.mScrollSignedCoefficient);
				}
				else
				{
					this.calcContainerSize(this.mItems[(i - 1) % this.itemCount]);
				}
				return true;
			}
		}
		else
		{
			this.calcContainerSize(this.mItems[this.mCurId % this.itemCount]);
			return true;
		}
		// Loads the id before the old window into the old last slot, now free, and places it ahead
		// of the old first item.
		if (oldCurId >= this.itemCount)
		{
			int successCount = this.invokeUpdateItemCallback(oldCurId - this.itemCount, false);
			if (successCount > 0)
			{
				this.loadPreItem((oldCurId - this.itemCount + 1) % this.itemCount, (oldCurId - this.itemCount) % this.itemCount, successCount);
			}
		}
		this.calcContainerSize(this.mItems[this.mCurId % this.itemCount]);
		return true;
	}

	/// <summary>
	/// Sets the content's scroll-axis length to the far edge of _lastRtf and takes the other
	/// component from the view's sizeDelta. Example, vertical: an item at y -450 with height 100
	/// ends at -550, so the content height becomes 550.
	/// </summary>
	protected virtual void calcContainerSize(RectTransform _lastRtf)
	{
		Vector2 sizeDelta = this.mContainer.sizeDelta;
		RectTransform item = _lastRtf;
		Vector2 crossCoefficient = this.mScrollCoefficient.reverse();
		Vector2 lastEnd = Vector2.zero;
		lastEnd.x = item.localPosition.x + item.rect.width * this.mScrollSignedCoefficient.x;
		lastEnd.y = item.localPosition.y + item.rect.height * this.mScrollSignedCoefficient.y;
		sizeDelta.x = lastEnd.x * this.mScrollSignedCoefficient.x + this.mScrollView.sizeDelta.x * crossCoefficient.x;
		sizeDelta.y = lastEnd.y * this.mScrollSignedCoefficient.y + this.mScrollView.sizeDelta.y * crossCoefficient.y;
		this.mContainer.sizeDelta = sizeDelta;
	}

	/// <summary>
	/// Creates itemCount copies of goItem under the content and fills ids 0 upward with isInit
	/// true. Scale is read before SetParent and restored after it, because parenting keeps the
	/// world transform and would change the local scale.
	/// </summary>
	protected virtual void initItems()
	{
		Vector2 startPos = this.calcPreItemSize();
		Vector3 localScale = Vector3.zero;
		this.mItems = new RectTransform[this.itemCount];
		int successCount = 0;
		for (int i = 0; i < this.itemCount; i++)
		{
			this.mItems[i] = (UnityEngine.Object.Instantiate<GameObject>(this.goItem).transform as RectTransform);
			localScale = this.mItems[i].localScale;
			this.mItems[i].SetParent(this.mContainer);
			this.mItems[i].localScale = localScale;
			this.mItems[i].localRotation = Quaternion.identity;
			this.mItems[i].localPosition = Vector3.zero;
			this.mItems[i].gameObject.SetActive(true);
			successCount += this.invokeUpdateItemCallback(i, true);
		}
		// Results are summed, so they count as 0 or 1 with failures only at the end: with 5 slots
		// and 3 successes, slots 3 and 4 are hidden.
		if (successCount != this.itemCount)
		{
			this.mCannotMove = true;
			for (int i = successCount; i < this.itemCount; i++)
			{
				this.mItems[i].gameObject.SetActive(false);
			}
		}
		this.initItemsPos(startPos);
	}

	/// <summary>
	/// Takes the furthest right and lowest bottom edge of the children already in the content, adds
	/// gap if any were found and keeps the scroll-axis part. Example, vertical: a child at y 0 with
	/// height 80 gives -80, and with a gap of 10 that becomes (0, -90).
	/// </summary>
	protected virtual Vector2 calcPreItemSize()
	{
		this.mPreItemSize = Vector2.zero;
		for (int i = 0; i < this.mContainer.childCount; i++)
		{
			RectTransform rectTransform = this.mContainer.GetChild(i) as RectTransform;
			if (this.mPreItemSize.x < rectTransform.localPosition.x + rectTransform.sizeDelta.x)
			{
				this.mPreItemSize.x = rectTransform.localPosition.x + rectTransform.sizeDelta.x;
			}
			if (this.mPreItemSize.y > rectTransform.localPosition.y - rectTransform.sizeDelta.y)
			{
				this.mPreItemSize.y = rectTransform.localPosition.y - rectTransform.sizeDelta.y;
			}
		}
		if (this.mPreItemSize.magnitude > 0f)
		{
			this.mPreItemSize += this.mScrollSignedCoefficient * this.gap;
		}
		this.mPreItemSize = this.mPreItemSize.Multiple(this.mScrollCoefficient);
		return this.mPreItemSize;
	}

	/// <summary>
	/// Stacks the active items from _startPos with gap between them, then sizes the content to that
	/// length. Example, vertical, start -90, three items of height 100, gap 10: the items sit at
	/// -90, -200 and -310, and the content height is 410.
	/// </summary>
	protected virtual void initItemsPos(Vector2 _startPos)
	{
		Vector2 pivot = this.mScrollItemPivot;
		Vector2 direction = this.mScrollSignedCoefficient;
		_startPos = _startPos.Multiple(this.mScrollCoefficient);
		RectTransform[] items = this.mItems;
		for (int i = 0; i < items.Length; i++)
		{
			RectTransform item = items[i];
			item.changePivot(pivot);
			if (item.gameObject.activeSelf)
			{
				item.localPosition = _startPos;
				_startPos += direction.Multiple(item.sizeDelta);
				_startPos += this.gap * direction;
			}
		}
		_startPos -= this.gap * direction;
		Vector2 sizeDelta = this.mScrollView.sizeDelta;
		_startPos = _startPos.Multiple(direction);
		direction = direction.abs();
		direction = direction.reverse();
		sizeDelta = sizeDelta.Multiple(direction);
		this.mContainer.sizeDelta = sizeDelta + _startPos;
		// The window is taken to end at slot itemCount - 1 whether or not every slot was filled.
		this.mCurId = this.itemCount - 1;
	}

	/// <summary>
	/// The two overloads exclude each other: setting one clears the other.
	/// </summary>
	public void addUpdateItemCallback(UICustomScrollRect.LoadScrollViewItem _callbacker)
	{
		this.scrollUpdateItemCallbackInLua = string.Empty;
		this.scrollUpdateItemCallback = _callbacker;
	}

	public void addUpdateItemCallback(string _callbackerInLua)
	{
		this.scrollUpdateItemCallback = null;
		this.scrollUpdateItemCallbackInLua = _callbackerInLua;
	}

	/// <summary>
	/// Callers treat a positive return as data loaded. This base version only logs and returns 1,
	/// so every id counts as loaded unless a subclass overrides it.
	/// </summary>
	public virtual int invokeUpdateItemCallback(int _id, bool _isInit = false)
	{
		_ = _id % this.itemCount;
		DebugManager.DebugWarning("scrollRect do not have callback");
		return 1;
	}

	protected virtual void OnDrag(PointerEventData eventData)
	{
	}

	protected virtual void OnBeginDrag(PointerEventData eventData)
	{
		this.mIsDuringDrag = true;
	}

	protected virtual void OnEndDrag(PointerEventData eventData)
	{
		this.mIsDuringDrag = false;
		this.mContainerLastlp = this.mContainer.localPosition;
	}

	/// <summary>
	/// UIScrollRect calls this through MoveCallbacker, set in initParams.
	/// </summary>
	protected virtual void OnMove(Vector2 _speed)
	{
		if (_speed.magnitude > this.mMaxSpeedOfScroll)
		{
			this.mMaxSpeedOfScroll = _speed.magnitude;
		}
		if (this.mScrollRect.velocity.magnitude > this.mMaxVelocity)
		{
			this.mMaxVelocity = this.mScrollRect.velocity.magnitude;
		}
		this.moveScrollView();
		Debug.Log("move");
	}

	/// <summary>
	/// From the last slot this gives the window's first slot.
	/// </summary>
	protected virtual int getNextItemIndex(int _curIndex)
	{
		return (_curIndex + 1) % this.itemCount;
	}

	protected virtual void moveToPreId()
	{
		this.mCurId--;
	}

	/// <summary>
	/// Places slot _nextFirstItemId one item length plus gap before the first item. Example,
	/// vertical: a first item at y -200, height 100, gap 10 gives y -90.
	/// </summary>
	protected virtual bool loadPreItem(int _curFirstItemIndex, int _nextFirstItemId, int _updateItemSuccessCount)
	{
		RectTransform firstItem = this.mItems[_curFirstItemIndex];
		Vector2 pos = Vector2.zero;
		RectTransform preItem = this.mItems[_nextFirstItemId % this.itemCount];
		pos.x = firstItem.localPosition.x - (preItem.rect.width + this.gap) * this.mScrollSignedCoefficient.x;
		pos.y = firstItem.localPosition.y - (preItem.rect.height + this.gap) * this.mScrollSignedCoefficient.y;
		preItem.localPosition = pos;
		return true;
	}

	/// <summary>
	/// Places slot _nextLastItemId one length of the last item plus gap beyond it, and grows the
	/// content, never shrinking it, when the new item reaches past its end. Example, vertical: a
	/// last item at y -310, height 100, gap 10 puts the next at -420, and a content height of 410
	/// grows to 520.
	/// </summary>
	protected virtual bool loadNextItem(int _curLastItemIndex, int _nextLastItemId, int _updateItemSuccessCount)
	{
		Vector2 sizeDelta = this.mContainer.sizeDelta;
		RectTransform nextItem = this.mItems[_nextLastItemId % this.itemCount];
		RectTransform lastItem = this.mItems[_curLastItemIndex];
		Vector2 nextPos = Vector2.zero;
		nextPos.x = lastItem.localPosition.x + (lastItem.rect.width + this.gap) * this.mScrollSignedCoefficient.x;
		nextPos.y = lastItem.localPosition.y + (lastItem.rect.height + this.gap) * this.mScrollSignedCoefficient.y;
		float containerLength = this.mContainer.sizeDelta.dot(this.mScrollCoefficient);
		float nextOffset = nextPos.dot(this.mScrollCoefficient);
		float itemLength = nextItem.sizeDelta.dot(this.mScrollCoefficient);
		if (nextOffset.abs() + itemLength > containerLength)
		{
			sizeDelta.x = nextPos.x + nextItem.rect.width * this.mScrollSignedCoefficient.x;
			sizeDelta.y = nextPos.y * this.mScrollSignedCoefficient.y + nextItem.rect.height;
			this.mContainer.sizeDelta = sizeDelta;
			containerLength = sizeDelta.dot(this.mScrollCoefficient);
		}
		nextItem.localPosition = nextPos;
		return true;
	}

	protected virtual void moveToNextId()
	{
		this.mCurId++;
	}

	/// <summary>
	/// This id maps to mCurId's slot, so loading it reuses the last item.
	/// </summary>
	protected virtual int getItemBeforeFirstItemId()
	{
		return this.mCurId - this.itemCount;
	}

	protected virtual int getItemAfterLastItemId()
	{
		return this.mCurId + 1;
	}

	/// <summary>
	/// containerPos is the content's leading edge measured from the view's leading edge, so
	/// containerPos plus an item's position gives that item's start in the view. The first loop
	/// runs while the window's first item starts inside the view: it loads the id before the window
	/// into the last slot, places it ahead and steps mCurId back. The second loop runs while the
	/// last item starts within the view length: it loads the next id into the first slot and steps
	/// forward.
	/// </summary>
	protected virtual void moveScrollView()
	{
		int curIndex = this.mCurId % this.itemCount;
		float itemPos = this.mItems[curIndex].localPosition.dot(this.mScrollCoefficient);
		float containerPos = this.mContainer.localPosition.dot(this.mScrollCoefficient);
		containerPos += this.mContainerLerpByPivot;
		float direction = this.mScrollSignedCoefficient.sum();
		float preItemLength = this.mPreItemSize.dot(this.mScrollCoefficient);
		int nextItemIndex = this.getNextItemIndex(curIndex);
		itemPos = this.mItems[nextItemIndex].localPosition.dot(this.mScrollCoefficient);
		while ((containerPos + itemPos) * direction > 0f && !this.mTouchTop)
		{
			int itemBeforeFirstItemId = this.getItemBeforeFirstItemId();
			// Also needs preItemLength + direction * containerPos below zero and an id of at least
			// 0; otherwise mTouchTop ends the loop.
			if (preItemLength + direction * containerPos < 0f && 0 <= itemBeforeFirstItemId)
			{
				int updateItemSuccessCount = this.invokeUpdateItemCallback(itemBeforeFirstItemId, false);
				this.loadPreItem(nextItemIndex, itemBeforeFirstItemId, updateItemSuccessCount);
				this.moveToPreId();
				curIndex = this.mCurId % this.itemCount;
				nextItemIndex = this.getNextItemIndex(curIndex);
				itemPos = this.mItems[nextItemIndex].localPosition.dot(this.mScrollCoefficient);
				this.mTouchBottom = false;
			}
			else
			{
				this.mTouchTop = true;
			}
		}
		curIndex = this.mCurId % this.itemCount;
		itemPos = this.mItems[curIndex].localPosition.dot(this.mScrollCoefficient);
		// A start within 0.1 of the view's far end does not load another item.
		while (-1f * (containerPos + itemPos) * direction + this.mScrollViewRectForCalc > 0.1f && !this.mTouchBottom)
		{
			int itemAfterLastItemId = this.getItemAfterLastItemId();
			int successCount = this.invokeUpdateItemCallback(itemAfterLastItemId, false);
			if (0 < successCount)
			{
				this.loadNextItem(curIndex, itemAfterLastItemId, successCount);
				this.moveToNextId();
				curIndex = this.mCurId % this.itemCount;
				itemPos = this.mItems[curIndex].localPosition.dot(this.mScrollCoefficient);
				this.mTouchTop = false;
			}
			else
			{
				this.mTouchBottom = true;
			}
		}
	}
}
