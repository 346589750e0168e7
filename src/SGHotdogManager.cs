/*
 * Runs a timed hotdog mini-game. Init resets the order and cup, builds a shuffled list of at least
 * five lodger IDs, shows the first customer and starts a 100-second countdown, which Update lowers
 * until ShowResult ends the round at zero. Dragging is split across ReloadDragItem, UpdateDragItem
 * and ReleaseDragItem. The drop point decides whether the item adds to the order, clears the
 * hotdog or cup, or serves the current customer. A successful serve adds a point and five seconds,
 * and every serve pulls the next customer from a pooled agent list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class SGHotdogManager : SGGame
{
    /// <summary>
    /// Kind of item being dragged; ReleaseDragItem uses it to decide how each drop area reacts.
    /// </summary>
    public enum ElementType
    {
        Hotdog,
        Element,
        Drink
    }
    public GameObject _result;
    public Text _txtTime;
    public Text _txtScore;
    public RectTransform _readyArea;
    public RectTransform _recycleArea;
    public RectTransform _agentArea;
    public SGHotdogGroup _readyGroup;
    public Image _readyDrink;
    public SGHotdogDragItem _dragItem;
    public Sprite _drinkOringeSP;
    public Sprite _drinkColaSP;
    public Image _drinkImage;
    public GameObject _cupEmpty;
    public GameObject _cupOringe;
    public GameObject _cupCola;
    public List<SGHotdogAgent> _lodgers;
    /// <summary>
    /// Ingredient indices on the ready hotdog, in drop order; Add does no duplicate check, so the
    /// same ingredient can appear twice.
    /// </summary>
    public List<int> _selectedElements;
    /// <summary>
    /// 0 means no drink; 1 shows the "elements-cup1" sprite and any other value shows
    /// "elements-cup2".
    /// </summary>
    public int _selectedDrink;
    /// <summary>
    /// Count of successful serves, shown as the score and passed to reward settlement.
    /// </summary>
    public int _finishedAgents;
    protected SGHotdogAgent _currentLodger;
    protected List<int> _lodgerIDs;
    /// <summary>
    /// Position in _lodgerIDs of the next customer to show; GenerateLodger wraps it back to 0.
    /// </summary>
    protected int _currentLodgerIndex;
    bool _gaming;
    float _timer;
    Coroutine _drinkCO;
    /// <summary>
    /// Drink currently being poured, or 0 when none; it makes repeat clicks on the same drink
    /// button do nothing.
    /// </summary>
    int _drinkIndex;

    protected override void Awake()
    {
        base.Awake();
        _result.SetActive(false);
        // Update does nothing until Init sets _gaming.
        _gaming = false;
    }

    private void Update()
    {
        if (!_gaming) return;
        _timer -= Time.deltaTime;
        // Clamped so the label reads 0.0 rather than a negative time on the final frame.
        if (_timer < 0) _timer = 0;
        RefreshTime();
        // ShowResult clears _gaming, so it runs once per round.
        if (_timer <= 0)
            ShowResult();
    }

    void RefreshTime()
    {
        _txtTime.text = _timer.ToString("0.0");
    }

    void ShowResult()
    {
        _gaming = false;
        _result.SetActive(true);
        _result.transform.GetChild(0).Find("Result").GetComponent<Text>().text = "x" + _finishedAgents;
        int reward = 0;
        // A reward is settled only when HotdogReward is positive; otherwise reward stays 0 and the
        // reward label is blanked.
        if (SingletonSpawningMonoBehaviour<GameManager>.Instance.game._sggameData.HotdogReward > 0)
            reward = SingletonSpawningMonoBehaviour<GameManager>.Instance.game._sggameData.SettleReward(2, _finishedAgents, BagItemData.Type.Banana);
        if (reward > 0)
            _result.transform.GetChild(0).Find("Reward").GetComponent<Text>().text = "+" + reward + "香蕉";
        else
            _result.transform.GetChild(0).Find("Reward").GetComponent<Text>().text = "";
    }

    public void Init()
    {
        _selectedElements = new List<int>();
        _selectedDrink = 0;
        RefreshReadyGroup();
        RefreshReadyDrink();
        _cupEmpty.SetActive(true);
        _cupOringe.SetActive(false);
        _cupCola.SetActive(false);
        _drinkIndex = 0;
        _finishedAgents = 0;
        // Every pooled agent is hidden so GetLodger can reuse them from the start.
        foreach (SGHotdogAgent lodger in _lodgers)
        {
            Utility.SetActive(lodger.gameObject, false);
        }
        _currentLodgerIndex = 0;
        _lodgerIDs = new List<int>();
        foreach (var item in SingletonSpawningMonoBehaviour<GameManager>.Instance.game.Apartment.GetAllLodgers())
        {
            _lodgerIDs.Add(item.Key);
        }
        // Pads the list to five with unused IDs from 1 to 9, e.g. lodgers {3, 7} become {3, 7, 1,
        // 2, 4}; the inner break stops adding once five are present.
        while (_lodgerIDs.Count < 5)
        {
            for (int i = 1; i < 10; i++)
            {
                if (!_lodgerIDs.Contains(i))
                {
                    _lodgerIDs.Add(i);
                    if (_lodgerIDs.Count >= 5)
                        break;
                }
            }
        }
        _lodgerIDs = Utility.GetRandomList(_lodgerIDs);
        GenerateLodger();
        _timer = 100;
        _txtScore.text = "0";
        _gaming = true;
    }

    public void ReloadDragItem(RectTransform source, ElementType type, int index)
    {
        _dragItem.Reload(source, type, index);
    }

    public void ReleaseDragItem()
    {
        // Nothing happens unless a drag item was loaded. Areas are tested in order (ready,
        // recycle, agent) and the first match wins.
        if (null != _dragItem._rect)
        {
            if (CheckRect(_readyArea, _dragItem._rect))
            {
                // On the ready area a drink replaces the selected drink and an element is
                // appended; a dropped hotdog is ignored.
                if (_dragItem._type == ElementType.Drink)
                {
                    _selectedDrink = _dragItem._index;
                    RefreshReadyDrink();
                }
                else if (_dragItem._type == ElementType.Element)
                {
                    _selectedElements.Add(_dragItem._index);
                    RefreshReadyGroup();
                }
            }
            else if (CheckRect(_recycleArea, _dragItem._rect))
            {
                // On the recycle area a hotdog clears both ingredients and drink, while a drink
                // only empties the cup display.
                if (_dragItem._type == ElementType.Hotdog)
                {
                    _selectedElements = new List<int>();
                    _selectedDrink = 0;
                    RefreshReadyGroup();
                    RefreshReadyDrink();
                }
                else if (_dragItem._type == ElementType.Drink)
                {
                    _cupEmpty.SetActive(true);
                    _cupOringe.SetActive(false);
                    _cupCola.SetActive(false);
                    _drinkIndex = 0;
                }
            }
            else if (CheckRect(_agentArea, _dragItem._rect))
            {
                if (_dragItem._type == ElementType.Hotdog)
                {
                    // An empty order is ignored and the customer stays. Otherwise the order is
                    // cleared and the next customer is shown whether or not Settle succeeds.
                    if (_selectedDrink > 0 || _selectedElements.Count > 0)
                    {
                        if (_currentLodger.Settle())
                        {
                            _finishedAgents++;
                            _txtScore.text = _finishedAgents.ToString();
                            // Each success extends the clock, e.g. 12.3 s left becomes 17.3 s.
                            _timer += 5;
                        }
                        _selectedElements = new List<int>();
                        _selectedDrink = 0;
                        RefreshReadyGroup();
                        RefreshReadyDrink();
                        GenerateLodger();
                    }
                }
            }
            // The drag item is released after every drop, matched or not.
            _dragItem.Release();
        }
    }

    public void UpdateDragItem(Vector2 pos)
    {
        if (null != _dragItem)
        {
            _dragItem.UpdatePosition(pos);
        }
    }

    public void OnDrinkButtonClick(int index)
    {
        // Clicking the drink already being poured is ignored; a different drink stops the running
        // pour and restarts it.
        if (index == _drinkIndex)
            return;
        if (_drinkCO != null)
            StopCoroutine(_drinkCO);
        _drinkCO = StartCoroutine(DrinkCO(index));
    }

    /// <summary>
    /// Shows the pouring image for one second, then fills the cup: index 1 gives orange and any
    /// other index gives cola.
    /// </summary>
    IEnumerator DrinkCO(int index)
    {
        _drinkIndex = index;
        _drinkImage.sprite = index == 1 ? _drinkOringeSP : _drinkColaSP;
        _drinkImage.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        _drinkImage.gameObject.SetActive(false);
        _cupEmpty.SetActive(false);
        _cupOringe.SetActive(index == 1);
        _cupCola.SetActive(index != 1);
        _drinkIndex = 0;
    }

    /// <summary>
    /// Takes an inactive pooled agent and shows it with the next ID. With five IDs, the sixth
    /// customer repeats the first ID.
    /// </summary>
    protected void GenerateLodger()
    {
        _currentLodger = GetLodger();
        _currentLodger.Show(_lodgerIDs[_currentLodgerIndex]);
        _currentLodgerIndex++;
        if (_currentLodgerIndex >= _lodgerIDs.Count)
            _currentLodgerIndex = 0;
    }

    protected void RefreshReadyGroup()
    {
        _readyGroup.Show(_selectedElements);
    }

    protected void RefreshReadyDrink()
    {
        if (_selectedDrink == 0)
        {
            _readyDrink.gameObject.SetActive(false);
            return;
        }
        _readyDrink.sprite = ResourceManager.FindSprite("SmallGame/Hotdog/Texture/SGHotdog", _selectedDrink == 1 ? "elements-cup1" : "elements-cup2");
        _readyDrink.gameObject.SetActive(true);
    }

    /// <summary>
    /// True when the target's anchored position lies within half the source's size on both axes.
    /// For example, a source at (0,0) of size (200,100) accepts (90,-50) but not (0,60). The test
    /// only works when both anchored positions are in the same space.
    /// </summary>
    private bool CheckRect(RectTransform source, RectTransform target)
    {
        float distx = Mathf.Abs(source.anchoredPosition.x - target.anchoredPosition.x);
        float disty = Mathf.Abs(source.anchoredPosition.y - target.anchoredPosition.y);
        if (distx <= source.sizeDelta.x / 2 && disty <= source.sizeDelta.y / 2)
            return true;
        return false;
    }

    /// <summary>
    /// Returns the first inactive agent. When all are active it clones _lodgers[0] under the same
    /// parent and adds it to the pool, so the list must not be empty.
    /// </summary>
    SGHotdogAgent GetLodger()
    {
        foreach (SGHotdogAgent lodger in _lodgers)
        {
            if (!lodger.gameObject.activeSelf) return lodger;
        }
        var newLodger = Instantiate<SGHotdogAgent>(_lodgers[0]);
        Utility.SetParent(newLodger.transform, _lodgers[0].transform.parent);
        _lodgers.Add(newLodger);
        return newLodger;
    }

    /// <summary>
    /// Maps an ingredient index to a sprite name in the hotdog atlas. An unlisted index looks up
    /// the bare "elements-" name.
    /// </summary>
    public static Sprite GetElementSpriteByIndex(int index)
    {
        var resName = "elements-";
        switch (index)
        {
            case 11:
                resName += "bread1";
                break;
            case 12:
                resName += "bread2";
                break;
            case 21:
                resName += "sausage1";
                break;
            case 22:
                resName += "sausage2";
                break;
            case 31:
                resName += "vegetable1";
                break;
            case 32:
                resName += "vegetable2";
                break;
            case 41:
                resName += "slices1";
                break;
            case 42:
                resName += "slices2";
                break;
            case 51:
                resName += "sauce2_1-1";
                break;
            case 52:
                resName += "sauce2_2";
                break;
            default:
                break;
        }

        return ResourceManager.FindSprite("SmallGame/Hotdog/Texture/SGHotdog", resName);
    }

    /// <summary>
    /// Hands this game object to GameManager.EndSmallGame.
    /// </summary>
    public void EndGame()
    {
        SingletonSpawningMonoBehaviour<GameManager>.Instance.EndSmallGame(gameObject);
    }
}
