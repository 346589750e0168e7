/*
 * Runs a timed checking minigame layered over a separately instantiated scene. Init hides the
 * apartment, living-room and money UI and starts an intro that shows one word each second. Only
 * after the intro ends does the scene accept clicks and a 60-second countdown begin. When time
 * runs out, Finish asks the scene for correct and incorrect counts, turns them into a money gain
 * or loss and shows the result. EndGame restores the hidden UI and destroys both objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SGCheckManager : MonoBehaviour
{
    public SGCheckScene _scenePrefab;
    protected SGCheckScene _scene;

    public Text _txtTime;
    public GameObject _topPanel;
    public GameObject _wordsPanel;
    public GameObject[] _words;
    public GameObject _btnOK;
    public GameObject _btnBack;
    public GameObject _result;
    public Text _resultText;
    public Text _moneyAdd;
    public Text _moneyReduce;

    protected int _lodger;
    protected float _timer;
    protected bool _finished;

    private void Awake()
    {
        _result.SetActive(false);

        var rectTransform = GetComponent<RectTransform>();
        Utility.SetParent(rectTransform, UIManager.Instance.GetCanvas(UIManager.CanvasType.CanvasTop));
        rectTransform.sizeDelta = Vector2.zero;

        // The scene lives under the render manager, not under this UI object, so EndGame destroys
        // it separately.
        _scene = GameObject.Instantiate(_scenePrefab);
        Utility.SetParent(_scene.transform, GameRenderManager.Instance.transform);
    }

    public void Init(int room, int lodger)
    {
        _lodger = lodger;

        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.LivingRoomBack, UIManager.CanvasType.CanvasNormal);
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Apartment, UIManager.CanvasType.CanvasNormal);
        UIManager.Instance.Command(UIManager.UIOperate.Hide, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);

        // A negative timer keeps Update from counting down during the intro.
        _timer = -1;
        _topPanel.SetActive(false);
        _scene.Init(room, lodger);
        foreach (var o in _words)
        {
            o.SetActive(false);
        }
        PoolManager.Instance.RecycleAllAgent();
        StartCoroutine(StartCO());
    }

    IEnumerator StartCO()
    {
        for (int i = 0; i < _words.Length; ++i)
        {
            _words[i].SetActive(true);
            if (i > 0)
            {
                _words[i - 1].SetActive(false);
            }

            // On the last word the top panel appears and the backdrop fades out over one second
            // while that word is still shown.
            if (i == _words.Length - 1)
            {
                _topPanel.SetActive(true);
                _wordsPanel.GetComponent<Image>().DOFade(0f, 1f);
            }
            yield return new WaitForSeconds(1f);
        }
        _scene.Clickable = true;
        _timer = 60f;
        _wordsPanel.SetActive(false);
    }

    private void Update()
    {
        if (_finished)
            return;

        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
            if (_timer <= 0)
            {
                _timer = 0f;
            }
            _txtTime.text = _timer.ToString("00.00") + "s";
            if (_timer <= 0)
            {
                Finish();
            }
        }
    }

    public void Finish()
    {
        // Setting _finished stops Update, so the countdown cannot trigger this again.
        _finished = true;
        _scene.Clickable = false;

        int correct;
        int incorrect;
        _scene.Settle(out correct, out incorrect);

        // For example, 5 correct and 0 incorrect gives 5 times the correct value plus the bonus;
        // any mistake forfeits the bonus.
        int money = correct * StaticData.CHECKOUT_CORRECT_VALUE - incorrect * StaticData.CHECKOUT_INCORRECT_VALUE;
        if (incorrect == 0)
        {
            money += StaticData.CHECKOUT_BONUS;
        }
        // Losses are first capped at CHECKOUT_REDUCE_LIMIT.
        if (money < -StaticData.CHECKOUT_REDUCE_LIMIT)
        {
            money = -StaticData.CHECKOUT_REDUCE_LIMIT;
        }
        if (money > 0)
        {
            GameManager.Instance.game.Income(money);
        }
        if (money < 0)
        {
            //判断钱够不够赔
            if (-money > GameManager.Instance.game.Money)
            {
                // Capping at the balance means the expense never exceeds Money, so the shown loss
                // is what was actually taken.
                money = -GameManager.Instance.game.Money;
            }

            GameManager.Instance.game.Expend(-money);
        }

        _resultText.text = string.Format("正确:{0:D}，错误:{1:D}", correct, incorrect);

        // Zero counts as a gain, so the add panel shows 0 rather than the reduce panel.
        if (money >= 0)
        {
            _moneyAdd.text = money.ToString();
            _moneyAdd.transform.parent.gameObject.SetActive(true);
            _moneyReduce.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            _moneyReduce.text = (-money).ToString();
            _moneyAdd.transform.parent.gameObject.SetActive(false);
            _moneyReduce.transform.parent.gameObject.SetActive(true);
        }
        _result.SetActive(true);

        _btnBack.SetActive(true);
        _btnOK.SetActive(false);
    }

    private void OnFinish(UIMessageBoxBtnStat stat)
    {
    }

    public void EndGame()
    {
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Money, UIManager.CanvasType.CanvasTop);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.Apartment, UIManager.CanvasType.CanvasNormal);
        UIManager.Instance.Command(UIManager.UIOperate.Show, UIManager.UIType.LivingRoomBack, UIManager.CanvasType.CanvasNormal);

        // Destroy takes effect at frame end, so the back-click call below still runs.
        Destroy(_scene.gameObject);
        Destroy(gameObject);
        (UIManager.Instance.GetUI(UIManager.UIType.LivingRoomBack, UIManager.CanvasType.CanvasNormal) as UILivingRoomBack).OnBackClick();
    }
}
