using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game console: its four buttons go to the game on screen (SGSwitchSnake binds them), it
/// shows the score, and at game over it shows the result and settles the switch reward once.
/// </summary>
public class SGSwitchManager : SGGame
{
    public enum Game
    {
        Snake,
    }

    public static SGSwitchManager Instance { get; private set; }

    public Text _txtScore;
    public GameObject _result;
    public Text _resultText;

    public Action _onLeftDown;
    public Action _onRightDown;
    public Action _onUpClick;
    public Action _onDownClick;

    protected int _score;
    protected bool _gaming;

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
        GameManager.Instance.smallGaming = true;
        Utility.SetActive(_result, false);
        UpdateScore(0);
        _gaming = true;
    }

    public void OnLeftDown()
    {
        if (_onLeftDown != null)
            _onLeftDown();
    }

    public void OnRightDown()
    {
        if (_onRightDown != null)
            _onRightDown();
    }

    public void OnUpClick()
    {
        if (_onUpClick != null)
            _onUpClick();
    }

    public void OnDownClick()
    {
        if (_onDownClick != null)
            _onDownClick();
    }

    public void UpdateScore(int score)
    {
        _score = score;
        _txtScore.text = score.ToString();
    }

    /// <summary>
    /// Switch is game 4 of SmallGameData; the score settles bananas while its allowance lasts.
    /// A game may report its end more than once, so only the first report counts.
    /// </summary>
    public void ShowGameResult(Game game)
    {
        if (!_gaming)
            return;
        _gaming = false;

        int reward = 0;
        if (GameManager.Instance.game._sggameData.SwitchReward > 0)
            reward = GameManager.Instance.game._sggameData.SettleReward(4, _score, BagItemData.Type.Banana);
        _resultText.text = "x" + _score + (reward > 0 ? "\n+" + reward + "香蕉" : "");
        Utility.SetActive(_result, true);
    }

    public void EndGame()
    {
        GameManager.Instance.EndSmallGame(gameObject);
    }
}
