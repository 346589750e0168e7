/*
 * Runs a timed catching minigame on the top UI canvas. Items of random kinds fall from a start
 * height, and the player sprite walks toward where the screen was last clicked. Each item reaching
 * the player adds a point. Items are pooled per prefab and reused once trigger callbacks
 * deactivate them. Progress through the time limit speeds up the animator and, through two curves,
 * sets the fall speed and spawn interval. EndGame pays score times a per-score rate and hands
 * control back to the game manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SGBananaManager : MonoBehaviour
{
    public Animator _anim;
    public GameObject _result;
    public Text _txtScore;
    public Text _txtTime;
    public List<RectTransform> _dropItemPrefab;
    public RectTransform _dropStart;
    public RectTransform _player;
    public List<RectTransform> _playerIdles;
    public SGBananaTrigger _playerTrigger;
    public SGBananaTrigger _dropTrigger;

    public float _timeSecondLimit = 60f;
    public float _dropSpeed = 100f;
    public float _dropDelta = 0.2f;
    public float _moveSpeed = 50f;
    public AnimationCurve _dropSpeedCurve;
    public AnimationCurve _dropDeltaCurve;

    protected State _state;
    protected Camera _uiCamera;
    /// <summary>
    /// One list per prefab in _dropItemPrefab at the same index; inactive entries are free for
    /// reuse.
    /// </summary>
    protected List<List<RectTransform>> _dropItemPool;
    protected int _score;
    protected float _timer;
    protected float _dropTimer;
    protected int _playerIdleIndex;
    protected Vector2 _playerPosition;
    protected float _screenWidth;

    private void Awake()
    {
        var rectTransform = GetComponent<RectTransform>();
        Utility.SetParent(rectTransform, UIManager.Instance.GetCanvas(UIManager.CanvasType.CanvasTop));
        rectTransform.sizeDelta = Vector2.zero;

        Init();
    }

    public void Init()
    {
        GameManager.Instance.smallGaming = true;
        _screenWidth = Screen.width;
        _uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        Utility.SetActive(_result, false);

        _playerTrigger._onTrigger = OnPlayerTrigger;
        _dropTrigger._onTrigger = OnDropTrigger;

        InitDropItemPool();
        _score = 0;
        _timer = _timeSecondLimit;
        _playerIdleIndex = 0;
        _playerPosition = _player.anchoredPosition;
        RefreshUI();
        _anim.Play("Act");
        _state = State.Gaming;

        // Cycles the idle frames every 0.1 seconds, independent of the play state.
        InvokeRepeating("PlayPlayerAnim", 0f, 0.1f);
    }

    private void Update()
    {
        if (State.Gaming != _state)
            return;

        _timer -= Time.deltaTime;

        // When time runs out the timer is clamped to zero for display and the result panel shows
        // the reward. Update returns before spawning or moving anything.
        if (_timer <= 0)
        {
            _timer = 0;
            RefreshUI();
            _anim.Play("Idle");
            Utility.SetActive(_result, true);
            _result.transform.Find("Text").GetComponent<Text>().text = string.Format("经过一番努力，挣到了{0:S}香蕉。", (_score * StaticData.BANANA_MONEY_PER_SCORE).ToString());
            return;
        }

        ProceedDrop();
        ProceedPlayer();
        RefreshUI();
    }

    private void InitDropItemPool()
    {
        _dropItemPool = new List<List<RectTransform>>();
        for (int i = 0; i < _dropItemPrefab.Count; ++i)
        {
            Utility.SetActive(_dropItemPrefab[i].gameObject, false);

            var typePool = new List<RectTransform>();

            _dropItemPool.Add(typePool);
        }
    }

    private RectTransform GetRandomDropItem()
    {
        RectTransform rectransform = null;
        int index = Utility.Random(GameManager.Instance.random, 0, _dropItemPool.Count);
        foreach (var o in _dropItemPool[index])
        {
            if (!o.gameObject.activeSelf)
            {
                rectransform = o;
                break;
            }
        }
        if (null == rectransform)
        {
            rectransform = Instantiate(_dropItemPrefab[index]);
            Utility.SetParent(rectransform, _dropItemPrefab[index].parent);
            _dropItemPool[index].Add(rectransform);
        }

        // X is random between 30 and 1050 on the same 1080-unit width used for click input; Y is
        // the start marker's height.
        rectransform.anchoredPosition = new Vector2(Utility.Random(GameManager.Instance.random, 30f, 1050f), _dropStart.anchoredPosition.y);
        Utility.SetActive(rectransform.gameObject, true);
                
        return rectransform;
    }

    private void RefreshUI()
    {
        _txtScore.text = _score.ToString();
        _txtTime.text = _timer.ToString("00.00") + "s";
    }

    private void PlayPlayerAnim()
    {
        for (int i = 0; i < _playerIdles.Count; ++i)
        {
            // Only the current frame keeps x scale 1; the rest are flattened to 0 so one frame is
            // visible at a time.
            _playerIdles[i].localScale = new Vector3(i == _playerIdleIndex ? 1 : 0, 1, 1);
        }
        _playerIdleIndex++;
        if (_playerIdleIndex >= _playerIdles.Count)
        {
            _playerIdleIndex = 0;
        }
    }

    private void ProceedDrop()
    {
        // perCent runs from 0 to 1 as time elapses. With a 60 s limit and 45 s left it is 0.25, so
        // the animator plays at speed 1.25 and both curves are sampled at 0.25.
        float perCent = 1f - _timer / _timeSecondLimit;
        _anim.speed = 1f + perCent;

        _dropTimer += Time.deltaTime;
        // Spawns when accumulated time reaches the base interval scaled by the curve. At most one
        // item spawns per frame, and leftover time is discarded on reset.
        if (_dropTimer >= _dropDelta * _dropDeltaCurve.Evaluate(perCent))
        {
            GetRandomDropItem();
            _dropTimer = 0f;
        }

        foreach (var i in _dropItemPool)
        {
            foreach (var j in i)
            {
                if (!j.gameObject.activeSelf)
                    continue;

                var pos = j.anchoredPosition;
                j.anchoredPosition = new Vector2(pos.x, pos.y - _dropSpeed * _dropSpeedCurve.Evaluate(perCent) * Time.deltaTime);
            }
        }
    }

    private void ProceedPlayer()
    {
        var pos = _player.anchoredPosition;
        if (Input.GetMouseButtonDown(0))
        {
            var mp = Input.mousePosition;
            // Screen pixels map to 1080 layout units: a click at x 360 on a 720-pixel-wide screen
            // targets 540, and y stays the current one.
            _playerPosition = new Vector2(mp.x / _screenWidth * 1080f, pos.y);

            // Facing flips to -1 when the target is to the right or straight ahead.
            var yScale = _playerPosition.x < pos.x ? 1 : -1;
            _player.localScale = new Vector3(yScale, 1, 1);
        }
        // The step is _moveSpeed/60 per frame, not scaled by frame time.
        _player.anchoredPosition = Vector2.MoveTowards(pos, _playerPosition, _moveSpeed / 60f);
    }

    private void OnPlayerTrigger(Collider2D drop)
    {
        // Deactivation returns the item to its pool for GetRandomDropItem to reuse.
        drop.gameObject.SetActive(false);
        ++_score;
    }

    private void OnDropTrigger(Collider2D drop)
    {
        drop.gameObject.SetActive(false);
    }

    public void EndGame()
    {
        GameManager.Instance.game.Income(_score * StaticData.BANANA_MONEY_PER_SCORE);
        GameManager.Instance.EndSmallGame(gameObject);
    }

    public enum State
    {
        PreStart,
        Gaming,
        End,
    }
}
