using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Table football in turns: the player drags back from one of his pieces and lets go to shoot
/// (SGFootballAction), then the opponent shoots its piece nearest the ball. A ball in a goal
/// (SGFootballDoorTrigger) scores for the other side and the pieces go back to the kick-off for
/// the next round.
/// After _roundLimit rounds the result shows and the player's goals settle the football reward.
/// </summary>
public class SGFootballManager : SGGame
{
    public RectTransform _footArea;
    public SGFootballAction _action;
    public List<SGFootballAgent> _players;
    public List<SGFootballAgent> _opponents;
    public RectTransform _ball;
    public Text _txtScore;
    public Text _txtRound;
    public GameObject _result;
    public Text _resultText;

    public int _roundLimit = 5;
    public float _actionTime = 2f;
    public float _touchRadius = 80f;
    public float _opponentPower = 200f;

    protected State _state;
    protected int _round;
    protected int _playerScore;
    protected int _opponentScore;
    protected Dictionary<RectTransform, Vector2> _startPositions;
    protected bool _kickOff;

    protected override void Awake()
    {
        base.Awake();
        GameManager.Instance.smallGaming = true;
        Utility.SetActive(_result, false);
        _action.gameObject.SetActive(false);

        // The player's side shows his clerks, the other side his lodgers.
        var clerks = new List<int>(GameManager.Instance.game.Apartment.GetAllClerks().Keys);
        var lodgers = new List<int>(GameManager.Instance.game.Apartment.GetAllLodgers().Keys);
        _startPositions = new Dictionary<RectTransform, Vector2>();
        _startPositions[_ball] = _ball.anchoredPosition;
        for (int i = 0; i < _players.Count; ++i)
        {
            _players[i].SetSide(true);
            _players[i].Init(clerks.Count > 0 ? clerks[i % clerks.Count] : i + 1, clerks.Count > 0);
            _startPositions[_players[i]._rect] = _players[i]._rect.anchoredPosition;
        }
        for (int i = 0; i < _opponents.Count; ++i)
        {
            _opponents[i].SetSide(false);
            _opponents[i].Init(lodgers.Count > 0 ? lodgers[i % lodgers.Count] : i + 1, false);
            _startPositions[_opponents[i]._rect] = _opponents[i]._rect.anchoredPosition;
        }

        _round = _playerScore = _opponentScore = 0;
        RefreshUI();
        PlayerTurn();
    }

    private void Update()
    {
        if (State.Player != _state)
            return;

        if (Input.GetMouseButtonDown(0))
        {
            var pos = ScreenToFootAreaPosition(Input.mousePosition);
            foreach (var agent in _players)
            {
                if (Vector2.Distance(pos, agent._rect.anchoredPosition) <= _touchRadius)
                {
                    _action.Show(agent);
                    break;
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            _action.Finish();
        }
    }

    /// <summary>
    /// A screen point in the pitch's space, on the 1080-wide reference the UI uses.
    /// </summary>
    public Vector2 ScreenToFootAreaPosition(Vector3 screenPos)
    {
        return new Vector2(screenPos.x * 1080f / Screen.width, screenPos.y * 1080f / Screen.width) - _footArea.anchoredPosition;
    }

    /// <summary>
    /// The player has shot; the opponent answers once the pieces have rolled.
    /// </summary>
    public void DoAtion()
    {
        if (State.Player != _state)
            return;

        _state = State.Waiting;
        foreach (var agent in _players)
            agent.EndShineEffect();
        StartCoroutine(OpponentCO());
    }

    IEnumerator OpponentCO()
    {
        yield return new WaitForSeconds(_actionTime);
        if (_opponents.Count > 0)
        {
            SGFootballAgent shooter = _opponents[0];
            foreach (var agent in _opponents)
            {
                if (Vector2.Distance(agent._rect.anchoredPosition, _ball.anchoredPosition) < Vector2.Distance(shooter._rect.anchoredPosition, _ball.anchoredPosition))
                    shooter = agent;
            }
            var direction = _ball.anchoredPosition - shooter._rect.anchoredPosition;
            if (direction.magnitude > 0)
                shooter.AddPower(direction * (_opponentPower / direction.magnitude));
        }
        yield return new WaitForSeconds(_actionTime);

        _round++;
        RefreshUI();
        if (_round >= _roundLimit)
            ShowResult();
        else
            PlayerTurn();
    }

    /// <summary>
    /// isPlayer tells whose goal the ball entered, so the other side scores.
    /// </summary>
    public void Goal(bool isPlayer)
    {
        if (State.End == _state)
            return;

        if (isPlayer)
            _opponentScore++;
        else
            _playerScore++;
        foreach (var agent in isPlayer ? _opponents : _players)
            agent.WinEfect(1f);
        _kickOff = true;
        RefreshUI();
    }

    void PlayerTurn()
    {
        if (_kickOff)
        {
            foreach (var pair in _startPositions)
                pair.Key.anchoredPosition = pair.Value;
            _kickOff = false;
        }
        _state = State.Player;
        foreach (var agent in _players)
            agent.ShineEffect();
    }

    void RefreshUI()
    {
        _txtScore.text = _playerScore + ":" + _opponentScore;
        _txtRound.text = _round + "/" + _roundLimit;
    }

    /// <summary>
    /// Football is game 1 of SmallGameData; bananas are paid while its allowance lasts.
    /// </summary>
    void ShowResult()
    {
        _state = State.End;
        int reward = 0;
        if (GameManager.Instance.game._sggameData.FootballReward > 0)
            reward = GameManager.Instance.game._sggameData.SettleReward(1, _playerScore, BagItemData.Type.Banana);
        _resultText.text = _playerScore + ":" + _opponentScore + (reward > 0 ? "\n+" + reward + "香蕉" : "");
        Utility.SetActive(_result, true);
    }

    public void EndGame()
    {
        GameManager.Instance.EndSmallGame(gameObject);
    }

    public enum State
    {
        Player,
        Waiting,
        End,
    }
}
