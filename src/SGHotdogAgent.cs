/*
 * Drives one customer in the hotdog mini-game. Show picks the customer sprite, generates a random
 * order, slides the customer in and reveals the order bubbles one by one. Settle compares the
 * order with the manager's selected elements and drink, shows a win or fail mark and slides the
 * customer out, after which the object deactivates itself. Orders get longer and more often
 * include a drink or an extra element as the manager's count of finished customers grows.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SGHotdogAgent : MonoBehaviour
{
    public SGHotdogManager _manager;

    public SGHotdogGroup _groupSingle;
    public SGHotdogGroup _groupMulti;
    public Image _drinkMulti;

    public RectTransform _rect;
    public Image _agentImage;
    public List<GameObject> _bubbles;

    public GameObject _win;
    public GameObject _fail;

    // 客人配置
    public List<int> _requiredElements;
    /// <summary>
    /// 0 means no drink; 1 or 2 picks one of the two cup sprites shown in the bubble.
    /// </summary>
    public int _requiredDrink;

    public void Show(int agent)
    {
        gameObject.SetActive(true);

        Utility.SetActive(_win, false);
        Utility.SetActive(_fail, false);

        _agentImage.sprite = ResourceManager.FindSprite("SmallGame/Hotdog/Texture/SGHotdog_Lodgers", agent.ToString());
        _agentImage.SetNativeSize();

        // Starts off-screen on the left at x -600; the tweens below bob y between -275 and -255
        // and walk x to 0 over two seconds.
        _rect.anchoredPosition = new Vector2(-600.0f, -275.0f);
        foreach(GameObject bubble in _bubbles)
        {
            Utility.SetActive(bubble, false);
        }

        GenerateRequire();

        // Kills tweens left from a previous customer so that bobbing and walking do not stack.
        _rect.DOKill();

        _rect.DOAnchorPosY(-255.0f, 0.4f).SetLoops(-1, LoopType.Yoyo);
        // On arrival every tween on the rect is killed, including the endless bob, so the customer
        // stands still while waiting.
        _rect.DOAnchorPosX(0.0f, 2.0f).onComplete = () => { _rect.DOKill(); };

        StartCoroutine(ShowBubble());
    }

    public bool Settle()
    {
        // The result is decided before the bubbles are hidden; the customer then resets y to -275,
        // bobs again and walks out to x 600 after a 0.1 second delay, and deactivates itself.
        bool win = CheckRequire();

        Utility.SetActive(_win, win);
        Utility.SetActive(_fail, !win);

        foreach (GameObject bubble in _bubbles)
        {
            Utility.SetActive(bubble, false);
        }

        _rect.DOKill();
        _rect.anchoredPosition = new Vector2(_rect.anchoredPosition.x, -275.0f);

        _rect.DOAnchorPosY(-255.0f, 0.4f).SetDelay(0.1f).SetLoops(-1, LoopType.Yoyo);
        _rect.DOAnchorPosX(600.0f, 2.0f).SetDelay(0.1f).onComplete = () => { gameObject.SetActive(false); };

        return win;
    }

    private bool CheckRequire()
    {
        // 简易判断：元素种类、顺序均相同即可，VER 2 可增加相近评定
        if (_requiredElements.Count != _manager._selectedElements.Count)
            return false;

        // A customer without a drink needs the selected drink to be 0 as well.
        if (_requiredDrink != _manager._selectedDrink)
            return false; // 喝的不对

        for (int i = 0; i < _requiredElements.Count; ++i)
        {
            if (_requiredElements[i] != _manager._selectedElements[i])
                return false;
        }

        return true;
    }

    private void GenerateRequire()
    {
        // prob rises by 0.05 per finished customer beyond the first: 0 after one, 0.25 after six,
        // and -0.05 when none are finished.
        float prob = (_manager._finishedAgents - 1) * 0.05f;

        // The drink check uses twice prob as its threshold, e.g. 0.5 when prob is 0.25.
        if (Utility.RandomValid(SingletonSpawningMonoBehaviour<GameManager>.Instance.random, 0.0f, 1.0f, prob * 2.0f))
        {
            int value = Utility.Random(SingletonSpawningMonoBehaviour<GameManager>.Instance.random, 1, 3);
            _requiredDrink = value;
        }
        else
        {
            _requiredDrink = 0;
        }

        _requiredElements = new List<int>();
        // Both bounds rise by one every three finished customers, e.g. six finished gives bounds 4
        // and 6; the count is raised to at least 3 so there is room for two breads and one
        // filling.
        int elementCount = Utility.Random(SingletonSpawningMonoBehaviour<GameManager>.Instance.random, 2 + _manager._finishedAgents / 3, 3 + _manager._finishedAgents / 3 + 1);
        if (elementCount < 3)
            elementCount = 3;
        
        // Holds the previous filling's base type (20, 30 or 40); 0 matches none of them, so the
        // first filling may be any type.
        int lastRequired = 0;
        for (int i = 0; i < elementCount; ++i)
        {
            if (0 == i || elementCount - 1 == i) // 生成并添加面包sandwich_bread
            {
                // Bread is 11 or 12, chosen separately for the first and the last slot.
                if (Utility.RandomValid(SingletonSpawningMonoBehaviour<GameManager>.Instance.random, 0.0f, 1.0f, 0.5f))
                    _requiredElements.Add(11);
                else
                    _requiredElements.Add(12);
            }
            else // 生成并添加食材
            {
                // 决定本轮要生成何种食材
                List<int> elementTypes = new List<int>(){ 20, 30, 40 };
                elementTypes.Remove(lastRequired); // 防止相邻两个食材相同
                lastRequired = elementTypes[Utility.Random(SingletonSpawningMonoBehaviour<GameManager>.Instance.random, 0, elementTypes.Count)];
                // An element ID is its base plus 1 or 2, e.g. base 30 gives 31 or 32.
                if (Utility.RandomValid(SingletonSpawningMonoBehaviour<GameManager>.Instance.random, 0.0f, 1.0f, 0.5f))
                    _requiredElements.Add(lastRequired + 1);
                else
                    _requiredElements.Add(lastRequired + 2);
            }
        }

        // 按概率添加1个哨兵
        if (Utility.RandomValid(SingletonSpawningMonoBehaviour<GameManager>.Instance.random, 0.0f, 1.0f, prob))
        {
            // The extra 51 or 52 goes after the closing bread, so it ends the order; its chance
            // uses prob itself, half the drink threshold.
            if (Utility.RandomValid(SingletonSpawningMonoBehaviour<GameManager>.Instance.random, 0.0f, 1.0f, 0.5f))
                _requiredElements.Add(51);
            else
                _requiredElements.Add(52);
        }
    }

    /// <summary>
    /// Clears both groups and the cup, reveals the bubbles 0.4 seconds apart, then draws the order
    /// into the multi group with a cup when a drink is required, or else into the single group.
    /// </summary>
    IEnumerator ShowBubble()
    {
        // Empty lists hide any elements left over from the previous order.
        _groupSingle.Show(new List<int>());
        _groupMulti.Show(new List<int>());
        _drinkMulti.gameObject.SetActive(false);

        for (int i = 0; i < _bubbles.Count; ++i)
        {
            _bubbles[i].SetActive(true);

            yield return new WaitForSeconds(0.4f);
        }

        // 判断单多客
        if (_requiredDrink > 0)
        {
            _groupMulti.Show(_requiredElements);
            _drinkMulti.sprite = ResourceManager.FindSprite("SmallGame/Hotdog/Texture/SGHotdog", _requiredDrink == 1 ? "elements-cup1" : "elements-cup2");
            _drinkMulti.gameObject.SetActive(true);
        }
        else
        {
            _groupSingle.Show(_requiredElements);
        }
    }
}
