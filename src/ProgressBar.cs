/*
 * Moves a UI bar toward a target value. Callers set the target through SetProgress, ProgressTo or
 * ProgressFromTo, and Update eases the drawn value showProgress toward it each frame, either at a
 * fixed fraction of maxProgress per second or at a rate chosen when the target is set. An optional
 * lag bar trails the main bar after a delay when the value falls, and follows it when the value
 * rises. Awake sets anchors, pivot and fill settings once for the chosen Direction, and picks
 * between resizing the bar's RectTransform and setting its Image fillAmount. UpdateShowProgress
 * then redraws size or fill, floor colors, gradient color, pointer and text from the two drawn
 * values.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Awake reads direction, bar and both color arrays once, so changing them later does not re-anchor
/// the bar or rebuild the floor layer.
/// </summary>
public class ProgressBar : UIBehaviour
{
    /// <summary>
    /// Linear values anchor the bar at one edge. Every radial value forces a filled Image whose
    /// fill starts at the top, bottom, left or right and turns clockwise or anticlockwise.
    /// </summary>
    public enum Direction
    {
        LeftToRight,
        RightToLeft,
        BottomToTop,
        TopToBottom,
        RadialTopClickwise,
        RadialTopAntiClickwise,
        RadialBottomClickwise,
        RadialBottomAntiClickwise,
        RadialLeftClickwise,
        RadialLeftAntiClickwise,
        RadialRightClickwise,
        RadialRightAntiClickwise,
    };

    // 变化方式  Speed==按单位时间单位百分比变化  Timing==按总时间变化
    public enum ChangeType
    {
        Speed,
        Timing,
    }
    
    /// <summary>
    /// When this is null, Awake sets nothing up and Update returns at once.
    /// </summary>
    public RectTransform bar;

    //落后进度条
    public RectTransform barLag;
    /// <summary>
    /// Optional marker moved along the bar's axis to the drawn value. Awake reparents it to this
    /// object, so its anchored position is measured inside this rect.
    /// </summary>
    public RectTransform pointer;
    public Direction direction;
        
    public ChangeType changeType;
    /// <summary>
    /// In Speed mode this is the fraction of maxProgress crossed per second: 0.5 with a max of 100
    /// moves 50 units per second. In Timing mode it is the reciprocal of the move's duration. Zero
    /// or less makes the bar jump straight to the target.
    /// </summary>
    public float changeSpeed;
    /// <summary>
    /// Same meaning as changeSpeed, but for the lag bar. When it is zero or less, the lag bar snaps
    /// to the target once the delay has passed.
    /// </summary>
    public float lagSpeed;
    /// <summary>
    /// Seconds that currLagDelayTime must reach before the lag bar moves.
    /// </summary>
    public float lagDelayTime;

    /// <summary>
    /// Awake sets this to 1 for any radial direction, or when the bar's Image is already Filled.
    /// Otherwise it stays 0 and the length is drawn through sizeDelta.
    /// </summary>
    private int barFillType = 0; // 0 UI拉伸方式  1 UI填充方式

    public Text progressText;
    /// <summary>
    /// Target value, in the same units as maxProgress, that the drawn value moves toward.
    /// </summary>
    public float progress = 0;
    public bool percentShow = false; // 是否显示成百分数
    /// <summary>
    /// With one color, the bar fades from white to that color. With more, maxProgress is split into
    /// Length-1 equal stages and the color blends across them.
    /// </summary>
    public Color[] gradualColors;
    /// <summary>
    /// With two or more entries, the range is split into stacked floors, one per color. Floor 0 is
    /// the top slice of the range.
    /// </summary>
    public Color[] floorsColors; //分块颜色
        
    /// <summary>
    /// Value currently drawn by the main bar. lagShowProgress below plays the same role for the lag
    /// bar.
    /// </summary>
    private float showProgress = 0;
    private float lagShowProgress = 0;
    private Image barImg;
    private Image lagImg;
    private RectTransform barTransform;
    private RectTransform lagTransform;
    /// <summary>
    /// Full bar length taken from this object's rect width or height. It is zero for radial
    /// directions.
    /// </summary>
    private float baseSideLength;
    /// <summary>
    /// Timing-mode rate in units per second, set by ProgressTo.
    /// </summary>
    private float progressPreSecond = 0;
    private float lagProgressPreSecond = 0;
    private int totalColorStage;
    private float progressPreStage;
    private float currLagDelayTime = 0; //当前延迟时间
    public float maxProgress = 100f;//进度条最大值
    private int progressFloors = 1;
    private float perFloorProgress;
    /// <summary>
    /// Floor index counted from the top, so a full bar is on floor 0.
    /// </summary>
    private int currFloor = 0;
    /// <summary>
    /// Starts at 100, so the first UpdateFloorsColor call applies colors without raising
    /// endFloorEvent.
    /// </summary>
    private int lastFloor = 100;
    /// <summary>
    /// Copy of the bar drawn behind it, showing the color of the floor below the current one.
    /// </summary>
    private GameObject nextFloorObj;
    private Image nextFloorImg;
        
    // 时间延长
    public delegate void EndFloorDelegate();
    /// <summary>
    /// Raised when the drawn value drops into a lower floor.
    /// </summary>
    public event EndFloorDelegate endFloorEvent;

    protected override void Awake()
    {
        if(bar != null)
        {
            barTransform = bar.transform as RectTransform;
            barImg = bar.GetComponent<Image>();
                
            if (gradualColors != null && gradualColors.Length > 1)
            {
                totalColorStage = gradualColors.Length - 1;
                // Example: with 3 colors and a max of 100, there are 2 stages of 50 each. This
                // uses maxProgress as it is when Awake runs.
                progressPreStage = maxProgress / totalColorStage;
            }

            if (floorsColors != null && floorsColors.Length > 1)
            {
                progressFloors = floorsColors.Length;
                // Example: with 4 colors and a max of 100, each floor spans 25.
                perFloorProgress = maxProgress / progressFloors;
                    
                nextFloorObj = Instantiate(bar.gameObject);
                nextFloorObj.transform.SetParent(bar.parent);
                // Sibling index 0 makes the copy render first, and so behind the bar.
                nextFloorObj.transform.SetSiblingIndex(0);
                nextFloorObj.transform.localScale = bar.transform.localScale;
                nextFloorImg = nextFloorObj.GetComponent<Image>();
                    
                barImg.color = floorsColors[currFloor];
                if (currFloor < progressFloors - 1)
                {
                    nextFloorImg.color = floorsColors[currFloor + 1];
                }
            }

            // Applies the starting gradient color before any progress is drawn.
            UpdateProgressColor();

            var rt = gameObject.transform as RectTransform;
            if (pointer != null)
                pointer.SetParent(transform);

            switch (direction)
            {
                case Direction.LeftToRight:
                    // Anchoring and pivoting at the left edge makes a growing sizeDelta.x extend
                    // the bar rightward. The other linear cases use their own starting edge the
                    // same way.
                    barTransform.anchorMax = new Vector2(0, 0.5f);
                    barTransform.anchorMin = new Vector2(0, 0.5f);
                    barTransform.pivot = new Vector2(0, 0.5f);
                    baseSideLength = rt.sizeDelta.x;
                        
                    if (pointer != null)
                    {
                        pointer.anchorMax = new Vector2(0, 0.5f);
                        pointer.anchorMin = new Vector2(0, 0.5f);
                    }
                    break;
                case Direction.RightToLeft:
                    barTransform.anchorMax = new Vector2(1, 0.5f);
                    barTransform.anchorMin = new Vector2(1, 0.5f);
                    barTransform.pivot = new Vector2(1, 0.5f);
                    baseSideLength = rt.sizeDelta.x;
                        
                    if (pointer != null)
                    {
                        pointer.anchorMax = new Vector2(1, 0.5f);
                        pointer.anchorMin = new Vector2(1, 0.5f);
                    }
                    break;
                case Direction.BottomToTop:
                    barTransform.anchorMax = new Vector2(0.5f, 0);
                    barTransform.anchorMin = new Vector2(0.5f, 0);
                    barTransform.pivot = new Vector2(0.5f, 0);
                    baseSideLength = rt.sizeDelta.y;
                        
                    if (pointer != null)
                    {
                        pointer.anchorMax = new Vector2(0.5f, 0);
                        pointer.anchorMin = new Vector2(0.5f, 0);
                    }
                    break;
                case Direction.TopToBottom:
                    barTransform.anchorMax = new Vector2(0.5f, 1);
                    barTransform.anchorMin = new Vector2(0.5f, 1);
                    barTransform.pivot = new Vector2(0.5f, 1);
                    baseSideLength = rt.sizeDelta.y;
                        
                    if (pointer != null)
                    {
                        pointer.anchorMax = new Vector2(0.5f, 1);
                        pointer.anchorMin = new Vector2(0.5f, 1);
                    }
                    break;
                // Radial directions center the bar and need a filled Image, because a radial bar
                // cannot be drawn by stretching.
                default:
                    barTransform.anchorMax = new Vector2(0.5f, 0.5f);
                    barTransform.anchorMin = new Vector2(0.5f, 0.5f);
                    barTransform.pivot = new Vector2(0.5f, 0.5f);
                    baseSideLength = 0;
                    barFillType = 1; //圆形进度条只有填充方式
                    if (barImg != null && barImg.type != Image.Type.Filled)
                    {
                        barImg.type = Image.Type.Filled;
                    }

                    break;
            }

            // Origin values follow Unity's enums. For Horizontal, 0 is left and 1 is right. For
            // Vertical, 0 is bottom and 1 is top. For Radial360, 0 is bottom, 1 is right, 2 is top
            // and 3 is left.
            if (barImg != null && barImg.type == Image.Type.Filled)
            {
                barFillType = 1;
                switch (direction)
                {
                    case Direction.LeftToRight:
                        barImg.fillMethod = Image.FillMethod.Horizontal;
                        barImg.fillOrigin = 0;
                        break;
                    case Direction.RightToLeft:
                        barImg.fillMethod = Image.FillMethod.Horizontal;
                        barImg.fillOrigin = 1;
                        break;
                    case Direction.BottomToTop:
                        barImg.fillMethod = Image.FillMethod.Vertical;
                        barImg.fillOrigin = 0;
                        break;
                    case Direction.TopToBottom:
                        barImg.fillMethod = Image.FillMethod.Vertical;
                        barImg.fillOrigin = 1;
                        break;
                    case Direction.RadialTopClickwise:
                        barImg.fillMethod = Image.FillMethod.Radial360;
                        barImg.fillOrigin = 2;
                        barImg.fillClockwise = true;
                        break;
                    case Direction.RadialTopAntiClickwise:
                        barImg.fillMethod = Image.FillMethod.Radial360;
                        barImg.fillOrigin = 2;
                        barImg.fillClockwise = false;
                        break;
                    case Direction.RadialBottomClickwise:
                        barImg.fillMethod = Image.FillMethod.Radial360;
                        barImg.fillOrigin = 0;
                        barImg.fillClockwise = true;
                        break;
                    case Direction.RadialBottomAntiClickwise:
                        barImg.fillMethod = Image.FillMethod.Radial360;
                        barImg.fillOrigin = 0;
                        barImg.fillClockwise = false;
                        break;
                    case Direction.RadialLeftClickwise:
                        barImg.fillMethod = Image.FillMethod.Radial360;
                        barImg.fillOrigin = 3;
                        barImg.fillClockwise = true;
                        break;
                    case Direction.RadialLeftAntiClickwise:
                        barImg.fillMethod = Image.FillMethod.Radial360;
                        barImg.fillOrigin = 3;
                        barImg.fillClockwise = false;
                        break;
                    case Direction.RadialRightClickwise:
                        barImg.fillMethod = Image.FillMethod.Radial360;
                        barImg.fillOrigin = 1;
                        barImg.fillClockwise = true;
                        break;
                    case Direction.RadialRightAntiClickwise:
                        barImg.fillMethod = Image.FillMethod.Radial360;
                        barImg.fillOrigin = 1;
                        barImg.fillClockwise = false;
                        break;
                    default:
                        break;
                }
            }
              
            // The lag bar copies the bar's anchors, pivot and fill settings so both grow from the
            // same origin.
            if(barLag != null && barLag.GetComponent<Image>() != null)
            {
                lagTransform = barLag.transform as RectTransform;

                lagTransform.anchorMax = barTransform.anchorMax;
                lagTransform.anchorMin = barTransform.anchorMin;
                lagTransform.pivot = barTransform.pivot;
                lagImg = barLag.GetComponent<Image>();
                if (barFillType == 1)
                {
                    lagImg.fillMethod = barImg.fillMethod;
                    lagImg.fillOrigin = barImg.fillOrigin;
                    lagImg.fillClockwise = barImg.fillClockwise;
                }
            }
        }
    }
        
    protected override void Start()
    {
    }
        
    // 更新显示处理
    protected void Update()
    {
        // Nothing is redrawn once both drawn values have reached the target. A maxProgress of zero
        // or less is skipped to avoid dividing by it.
        if (bar == null || ((showProgress == progress && lagShowProgress == progress) || maxProgress <= 0)) return;

        // 计算显示进度
        if (changeSpeed > 0)
        {
            // Steps toward the target, then clamps so the value never overshoots. Example in Speed
            // mode: changeSpeed 0.5, max 100 and deltaTime 0.02 give 1 unit per frame.
            if (showProgress > progress)
            {
                if (changeType == ChangeType.Timing)
                {
                    showProgress -= progressPreSecond * Time.deltaTime;
                }
                else
                {
                    showProgress -= changeSpeed * maxProgress * Time.deltaTime;
                }
                if (showProgress < progress)
                {
                    showProgress = progress;
                }
            }
            else if (showProgress < progress)
            {
                if (changeType == ChangeType.Timing)
                {
                    showProgress += progressPreSecond * Time.deltaTime;
                }
                else
                {
                    showProgress += changeSpeed * maxProgress * Time.deltaTime;
                }

                if (showProgress > progress)
                {
                    showProgress = progress;
                }
            }
        }
        else
        {
            // A changeSpeed of zero or less makes the bar jump to the target.
            showProgress = progress;
        }

        if (barLag != null)
        {
            // This timer counts every frame while Update runs. It is reset only by ProgressTo in
            // Timing mode when changeSpeed is above zero.
            currLagDelayTime += Time.deltaTime;

            if (lagSpeed > 0 && currLagDelayTime >= lagDelayTime)
            {
                // When the lag bar is above the target, it shrinks at its own rate and is clamped
                // at the target.
                if (lagShowProgress > progress)
                {
                    if (changeType == ChangeType.Timing)
                    {
                        lagShowProgress -= lagProgressPreSecond * Time.deltaTime;
                    }
                    else
                    {
                        lagShowProgress -= lagSpeed * maxProgress * Time.deltaTime;
                    }

                    if (lagShowProgress < progress)
                    {
                        lagShowProgress = progress;
                    }
                }
                else if (lagShowProgress < progress)
                {
                    // When the value rises, the lag bar tracks the main bar instead of running
                    // ahead of it.
                    lagShowProgress = showProgress;
                }
            }
            else if (currLagDelayTime >= lagDelayTime)
            {
                // With no lag speed, the lag bar snaps to the target once the delay has passed.
                lagShowProgress = progress;
            }
        }

        UpdateShowProgress();
    }

    private void UpdateShowProgress()
    {
        // Mode 0 resizes RectTransforms along the bar's axis. Mode 1 sets fillAmount on the
        // Images.
        if (barFillType == 0)
        {
            if (barTransform != null)
            {
                switch (direction)
                {
                    case Direction.LeftToRight:
                    case Direction.RightToLeft:
                        var length = 0f;
                        if (progressFloors > 1)
                        {
                            // Example: max 100, 4 floors of 25 and a drawn value of 60.
                            // (100-60)/25 gives floor 1. The bar length is (60-2*25)/25 = 0.4 of
                            // the full length, with the floor below shown whole behind it.
                            currFloor = Math.Min((int) ((maxProgress - showProgress) / perFloorProgress), progressFloors - 1);
                            length = (showProgress - (progressFloors - 1 - currFloor) * perFloorProgress) *
                                     baseSideLength / perFloorProgress;
                            // The copy is kept at full length, so the floor below shows through
                            // the part the bar does not cover.
                            nextFloorObj.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(baseSideLength,barTransform.sizeDelta.y);
                        }
                        else
                        {
                            // Example: a drawn value of 30 with a max of 100 on a 200-wide rect
                            // gives a length of 60.
                            length = showProgress * baseSideLength / maxProgress;
                        }
                        // Clamp to the range from 0 to the full length, so values outside the
                        // range of progress do not overdraw.
                        length = length > baseSideLength ? baseSideLength : length;
                        length = length < 0 ? 0 : length;
                        barTransform.sizeDelta = new Vector2(length, barTransform.sizeDelta.y);
                        if (lagTransform != null)
                        {
                            // The lag bar ignores floors and is scaled against the whole
                            // maxProgress.
                            length = lagShowProgress * baseSideLength / maxProgress;
                            length = length > baseSideLength ? baseSideLength : length;
                            length = length < 0 ? 0 : length;
                            lagTransform.sizeDelta = new Vector2(length, lagTransform.sizeDelta.y);
                        }

                        break;
                    case Direction.BottomToTop:
                    case Direction.TopToBottom:
                        length = 0f;
                        if (progressFloors > 1)
                        {
                            currFloor = Math.Min((int) ((maxProgress - showProgress) / perFloorProgress), progressFloors - 1);
                            length = (showProgress - (progressFloors - 1 - currFloor) * perFloorProgress) *
                                     baseSideLength / perFloorProgress;
                            nextFloorObj.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(barTransform.sizeDelta.x, baseSideLength);
                        }
                        else
                        {
                            length = showProgress * baseSideLength / maxProgress;
                        }

                        length = length > baseSideLength ? baseSideLength : length;
                        length = length < 0 ? 0 : length;
                        barTransform.sizeDelta = new Vector2(barTransform.sizeDelta.x, length);
                        if (lagTransform != null)
                        {
                            length = lagShowProgress * baseSideLength / maxProgress;
                            length = length > baseSideLength ? baseSideLength : length;
                            length = length < 0 ? 0 : length;
                            lagTransform.sizeDelta = new Vector2(lagTransform.sizeDelta.x, length);
                        }

                        if (pointer != null)
                        {
                            // UpdatePointer runs afterwards and sets the pointer again from
                            // showProgress.
                            Vector2 v = pointer.anchoredPosition;
                            if (direction == Direction.BottomToTop)
                            {
                                v.y = length;
                            }
                            else
                            {
                                v.y = -length;
                            }

                            pointer.anchoredPosition = v;
                        }

                        break;
                }
            }
        }
        else if (barImg != null)
        {
            if (progressFloors > 1)
            {
                // Same floor math as in the resize path. The bar fills the fraction of the current
                // floor, while the copy stays completely filled.
                currFloor = Math.Min((int) ((maxProgress - showProgress) / perFloorProgress), progressFloors - 1);
                var curr = showProgress - (progressFloors - 1 - currFloor) * perFloorProgress;
                
                barImg.fillAmount = curr / perFloorProgress;
                nextFloorImg.fillAmount = 1;
            }
            else
            {
                barImg.fillAmount = showProgress / maxProgress;
            }
            if (lagImg != null)
            {
                // Like the resize path, the lag fill uses the whole range, not the floors.
                lagImg.fillAmount = lagShowProgress / maxProgress;
            }
        }
        
        // UpdateProgressColor runs after UpdateFloorsColor. When gradualColors has entries, its
        // color is the one left on the bar.
        UpdateFloorsColor();
        UpdateProgressColor();
        UpdatePointer();

        if (progressText == null)
            return;
        if (percentShow)
        {
            // Example: a drawn value of 33.7 with a max of 100 shows "33%", because the cast
            // truncates.
            progressText.text = string.Format("{0:D}%", (int)(100f * showProgress / maxProgress));
        }
        else
        {
            // A max of 1 or less shows up to two decimals, such as "0.5/1". Larger maxima show
            // whole numbers, such as "42/100".
            if (maxProgress <= 1)
            {
                progressText.text = string.Format("{0:0.##}/{1:0.##}", showProgress, maxProgress);
            }
            else
            {
                progressText.text = string.Format("{0:0}/{1:0}", showProgress, maxProgress);
            }
        }
    }

    /// <summary>
    /// Places the pointer from showProgress over the whole range, ignoring floors. For radial
    /// directions no axis is set, so the pointer stays where it is.
    /// </summary>
    void UpdatePointer()
    {
        if (pointer == null) return;
        Vector2 v = pointer.anchoredPosition;
        float length = 0;
        length = showProgress * baseSideLength / maxProgress;
        length = length > baseSideLength ? baseSideLength : length;
        length = length < 0 ? 0 : length;
        switch (direction)
        {
            case Direction.LeftToRight:
                v.x = length;
                break;
            case Direction.RightToLeft:
                v.x = -length;
                break;
            case Direction.BottomToTop:
                v.y = length;
                break;
            case Direction.TopToBottom:
                v.y = -length;
                break;
        }

        pointer.anchoredPosition = v;
    }

    private void UpdateFloorsColor()
    {
        // Acts only when the floor index has changed and lies inside the range of floors.
        if (progressFloors <= 1 || nextFloorImg == null || currFloor == lastFloor || currFloor < 0 || currFloor >= progressFloors)
            return;
        // 时间延长
        if (endFloorEvent != null && currFloor > 0 && lastFloor < currFloor)
        {
            // Fires only when moving down to a higher floor index other than 0. The first call is
            // excluded because lastFloor starts at 100.
            endFloorEvent();
        }
        lastFloor = currFloor;
        barImg.color = floorsColors[currFloor];
        if (currFloor < progressFloors - 1)
        {
            if (!nextFloorObj.activeSelf)
            {
                nextFloorObj.SetActive(true);
            }
            // The copy behind the bar takes the next floor's color, so the bar looks stacked.
            nextFloorImg.color = floorsColors[currFloor + 1];
            barImg.color = floorsColors[currFloor];
        }
        else
        {
            // On the last floor there is nothing below, so the copy is hidden.
            nextFloorObj.SetActive(false);
        }
    }
        
    // 更新进度条颜色
    void UpdateProgressColor()
    {
        // Needs a bar Image and at least one gradient color. Otherwise the bar's color is left as
        // it is.
        if (barImg == null || gradualColors == null  || gradualColors.Length == 0) return;

        // 只有一种颜色
        if (gradualColors.Length == 1)
        {
            // Example: at half of maxProgress, the color is halfway between white and the single
            // color.
            barImg.color = Color.Lerp(Color.white, gradualColors[0], showProgress / maxProgress);
            return;
        }

        Color cc = Color.white;
        // Index of the stage the drawn value falls in. With stages of 50, a value of 75 gives 1.
        int pp = (int)(showProgress / progressPreStage);

        // Negative values use the first color, and values at or past the last stage use the last
        // color.
        if (showProgress < 0)
        {
            cc = gradualColors[0];
        }
        else if (pp >= totalColorStage)
        {
            cc = gradualColors[totalColorStage];
        }
        else
        {
            // Example: for a value of 75 with stages of 50, the color lerps between colors 1 and 2
            // at (75-50)/50 = 0.5.
            cc = Color.Lerp(gradualColors[pp], gradualColors[pp + 1], (showProgress - progressPreStage * pp) / progressPreStage);
        }

        barImg.color = cc;
    }
    //设置当前进度（只适用于本身进度值为0的情况）
    public void ProgressTo(float toProgress)
    {
        // In Speed mode, only the target changes. Update then moves toward it at a fixed rate.
        progress = toProgress;

        if (changeType == ChangeType.Timing)
        {
            if (changeSpeed > 0)
            {
                // The rate is set so the gap closes in 1/changeSpeed seconds. Example: going from
                // 20 to 80 with changeSpeed 0.5 gives 30 units per second, which takes 2 seconds.
                progressPreSecond = Math.Abs(showProgress - toProgress) * changeSpeed;

                if (lagSpeed > 0 && barLag != null)
                {
                    lagProgressPreSecond = Math.Abs(lagShowProgress - toProgress) * lagSpeed;
                }

                // Restarts the lag delay, so the lag bar waits lagDelayTime again before moving.
                currLagDelayTime = 0;
            }
        }
    }

    public void SetProgress(float tarProgress)
    {
        progress = tarProgress;
        // All three values jump together, so Update has nothing left to animate and the bar is
        // redrawn at once.
        showProgress = tarProgress;
        lagShowProgress = tarProgress;
        UpdateShowProgress();
    }

    // 设置进度
    public void ProgressFromTo(float fromProgress, float toProgress)
    {
        // Jumps to the start value first, so ProgressTo measures its Timing rate from that value.
        SetProgress(fromProgress);
        ProgressTo(toProgress);
    }

    public void SetMaxProgress(float maxProgress)
    {
        this.maxProgress = maxProgress;
        if (progressFloors > 1)
        {
            // Floor size follows the new maximum, and the bar is then redrawn against it.
            perFloorProgress = maxProgress / progressFloors;
        }
        UpdateShowProgress();
    }
        
    public void SetLevelMax(string _str)
    {
        // Stretches the bar to full length on the x axis and replaces the label text. Both
        // barTransform and progressText must exist when this is called.
        barTransform.sizeDelta = new Vector2(baseSideLength, barTransform.sizeDelta.y);
        progressText.text = _str;
    }

    public bool IsProgressFull()
    {
        // Compares the target, not the drawn value, so this can be true while the bar is still
        // moving.
        if (progress >= maxProgress)
        {
            return true;
        }
        return false;
    }
        
    //获得进度条比例
    public float GetProgressRatio()
    {
        // Returns a percentage of the target. Example: a progress of 30 with a max of 60 returns
        // 50.
        return progress*100 / maxProgress;
    }
}
