/*
 * Draws a bar of cells: a background grid for the total, a filled grid for the current amount, and
 * masks whose widths cut both grids at fractional points. ShowCostBar calls ShowBar, then lays
 * shine pieces over the filled cells to mark a cost, counting back from the end of the fill. Cell
 * objects are created on demand and reused on later calls.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIExpBar : MonoBehaviour
{
	public int _itemTotalCount;

	public Color _useColor;

	public RectTransform _mask;

	public RectTransform _bgMask;

	public GridLayoutGroup _front;

	public GridLayoutGroup _bg;

	public GameObject _frontItem;

	public GameObject _bgItem;

	public RectTransform _shine;

	public bool _showHint;

	protected List<RectTransform> _shineList;
	/// <summary>
	/// Hides every background cell, creates copies of _bgItem up to _itemTotalCount, and shows that
	/// many.
	/// </summary>
	private void ShowBg()
	{
		for (int i = 0; i < this._bg.transform.childCount; i++)
		{
			Utility.SetActive(this._bg.transform.GetChild(i).gameObject, false);
		}
		for (int j = 0; j < this._itemTotalCount; j++)
		{
			if (j >= this._bg.transform.childCount)
			{
				RectTransform rectTransform = UnityEngine.Object.Instantiate<RectTransform>(this._bgItem.GetComponent<RectTransform>(), Vector3.zero, Quaternion.identity);
				rectTransform.SetParent(this._bg.transform);
				rectTransform.localScale = Vector3.one;
				rectTransform.localPosition = Vector3.zero;
			}
			Utility.SetActive(this._bg.transform.GetChild(j).gameObject, true);
		}
	}

	public void ShowBar(float currentCellCount, float totalCellCount)
	{
		if (currentCellCount < 0f)
		{
			currentCellCount = 0f;
		}
		// A whole total prints without decimals and parses: 5 gives 5 cells. 5.5 fails and gives 6
		// cells, the last one partly shown.
		bool isWhole = int.TryParse(totalCellCount.ToString(), out this._itemTotalCount);
		if (!isWhole)
		{
			this._itemTotalCount = (int)totalCellCount + 1;
		}
		this.ShowBg();
		int fullCount = (int)currentCellCount;
		float fraction = currentCellCount - fullCount;
		fullCount++;
		if (currentCellCount >= 0f)
		{
			for (int i = 0; i < fullCount; i++)
			{
				if (i >= this._front.transform.childCount)
				{
					RectTransform rectTransform = UnityEngine.Object.Instantiate<RectTransform>(this._frontItem.GetComponent<RectTransform>(), Vector3.zero, Quaternion.identity);
					rectTransform.SetParent(this._front.transform);
					rectTransform.localScale = Vector3.one;
					rectTransform.localPosition = Vector3.zero;
				}
				Utility.SetActive(this._front.transform.GetChild(i).gameObject, true);
			}
		}
		float cellWidth = this._front.cellSize.x;
		float spacing = this._front.spacing.x;
		// Example: current 2.5, cell 20, spacing 4: three cells are active and the mask is 24 * 2
		// + 10 = 58 wide.
		float width = (cellWidth + spacing) * (float)(fullCount - 1) + cellWidth * fraction;
		this._mask.sizeDelta = new Vector2(width, this._mask.sizeDelta.y);
		float remainder = totalCellCount - this._itemTotalCount;
		// For a total of 5.5: 24 * 6 - 10 - 4 = 130.
		width = (cellWidth + spacing) * (float)this._itemTotalCount + cellWidth * remainder - spacing;
		if (null != this._bgMask)
		{
			this._bgMask.sizeDelta = new Vector2(width, this._bgMask.sizeDelta.y);
		}
		if (this._shine != null)
		{
			this._shine.gameObject.SetActive(false);
		}
		if (this._shineList != null)
		{
			foreach (RectTransform shine in this._shineList)
			{
				Utility.SetActive(shine.gameObject, false);
			}
		}
	}

	/// <summary>
	/// The cost is made positive and capped at the current amount.
	/// </summary>
	public void ShowCostBar(float currentCellCount, int totalCellCount, float costCellCount)
	{
		this.ShowBar(currentCellCount, (float)totalCellCount);
		if (this._shine == null)
		{
			return;
		}
		costCellCount = Mathf.Abs(costCellCount);
		if (costCellCount > currentCellCount)
		{
			costCellCount = currentCellCount;
		}
		int fullCount = (int)currentCellCount;
		float fraction = currentCellCount - fullCount;
		fullCount++;
		float cellWidth = this._front.cellSize.x;
		List<float> shineSizes = new List<float>();
		// Splits the cost into pieces, one per cell, starting at the partly filled cell: current
		// 2.5 and cost 1.8 give 0.5, 1 and 0.3.
		if (fraction >= costCellCount)
		{
			shineSizes.Add(costCellCount);
		}
		else if (fraction < costCellCount)
		{
			shineSizes.Add(fraction);
			float restCost = costCellCount - fraction;
			int wholeCount = (int)restCost;
			for (int i = 0; i < wholeCount; i++)
			{
				shineSizes.Add(1f);
			}
			float restFraction = restCost - wholeCount;
			if (restFraction >= 0f)
			{
				shineSizes.Add(restFraction);
			}
		}
		if (this._shine != null)
		{
			if (this._shineList == null)
			{
				this._shineList = new List<RectTransform>();
			}
			foreach (RectTransform shine in this._shineList)
			{
				Utility.SetActive(shine.gameObject, false);
			}
			// Piece j goes onto filled cell fullCount - j - 1; pieces left with no cell stay
			// hidden.
			for (int j = 0; j < shineSizes.Count; j++)
			{
				while (j >= this._shineList.Count)
				{
					RectTransform rectTransform = UnityEngine.Object.Instantiate<RectTransform>(this._shine, Vector3.zero, Quaternion.identity);
					rectTransform.SetParent(this._shine.transform);
					rectTransform.localScale = Vector3.one;
					rectTransform.localPosition = Vector3.zero;
					this._shineList.Add(rectTransform);
				}
				if (fullCount - j - 1 >= 0)
				{
					Utility.SetActive(this._shineList[j].gameObject, true);
					this._shineList[j].sizeDelta = new Vector2(shineSizes[j] * cellWidth, this._shine.sizeDelta.y);
					this._shineList[j].SetParent(this._front.transform.GetChild(fullCount - j - 1));
					this._shineList[j].localScale = Vector3.one;
					this._shineList[j].localPosition = Vector3.zero;
					// The first piece ends at the fill edge: a 0.2 piece in a 20-wide cell filled
					// to 0.5 starts at 6.
					if (j == 0)
					{
						float offset = (fraction - shineSizes[j]) * cellWidth;
						this._shineList[j].anchoredPosition = new Vector2(offset, 0f);
					}
					if (j > 0 && j == shineSizes.Count - 1)
					{
						float offset = (1f - shineSizes[j]) * cellWidth;
						this._shineList[j].anchoredPosition = new Vector2(offset, 0f);
					}
				}
			}
		}
	}
}
