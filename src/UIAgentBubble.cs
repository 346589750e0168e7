/*
 * Draws a timed speech bubble over the game view, in one of two modes. Show(agent) follows a live
 * agent and takes its text from the caller, the lodger config or the clerk's state; NPCs get no
 * default text. Show(pos) pins the bubble to a fixed world point. LateUpdate converts the world
 * point to viewport space and then to a 1080-wide canvas each frame, and hides the object when the
 * timer runs out. OnDisable clears the mode so the pooled bubble can be reused either way.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIAgentBubble : MonoBehaviour
{
    public const float TIME = 2.0f;

    public GameObject _left;
    public GameObject _right;
    public Text _leftText;
    public Text _rightText;
    public Image _bgLeft;
    public Image _bgRight;

    protected RectTransform _rectTransform;
    protected RectTransform _rectText;
    protected RectTransform _rectBg;
    protected AgentRender _agent;
    protected float _timer;
    protected int _agentID;
    /// <summary>
    /// True while the bubble is pinned to _agentOffPos rather than following _agent.
    /// </summary>
    protected bool _agnetOff;
    protected Vector3 _agentOffPos;
    /// <summary>
    /// Reference canvas width. _height keeps the screen's aspect ratio at this width; on a
    /// 1080x1920 screen it is 1920.
    /// </summary>
    private float _width = 1080f;
    private float _height;

    public void Show(AgentRender agent, string content = null)
    {
        _agent = agent;
        _agentID = agent._data.templateID;

        // Lazy clerks get the caught line, and other clerks get a line chosen by their current
        // work type.
        if (string.IsNullOrEmpty(content))
            if (agent._data.agentType == AgentData.AgentType.Lodger)
            {
                content = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgLodger(agent._data.templateID).bubble;
            }
            else if (agent._data.agentType == AgentData.AgentType.NPC)
                return;
            else if ((agent._data as AgentClerkData).IsLazy)
                content = "哎呀，被发现了呢...";
            else
                switch ((agent._data as AgentClerkData)._work)
                {
                    case ApartmentData.WorkType.Activity:
                        content = "大家注意啦，下次活动就要开始啦~";
                        break;
                    case ApartmentData.WorkType.Maintain:
                        content = "我发现一个真相，垃圾永远打扫不完!";
                        break;
                    case ApartmentData.WorkType.None:
                        content = "没有工作什么的真舒服~";
                        break;
                    case ApartmentData.WorkType.Patrol:
                        content = "夜猫子，夜猫子，偷偷摸摸的人别想跑!";
                        break;
                    case ApartmentData.WorkType.Reform:
                        content = "嗯..下次装个啥玩意儿呢？";
                        break;
                    case ApartmentData.WorkType.Solicit:
                        content = "住了这里你就不想走~";
                        break;
                }
    
        _leftText.text = _rightText.text = content;
        _timer = TIME;
        // Both sides start hidden. LateUpdate picks the side on the next frame.
        Utility.SetActive(_left, false);
        Utility.SetActive(_right, false);
        gameObject.SetActive(true);
    }

    public void Show(Vector3 pos, string content, float time = 5f)
    {
        // Covers a call made before Awake has run on this object.
        if (null == _rectTransform)
        {
            _rectTransform = GetComponent<RectTransform>();
            _height = (float)Screen.height / (float)Screen.width * _width;
        }

        _agnetOff = true;
        _agentOffPos = pos;
        var position = SingletonMonoBehaviour<GameRenderManager>.Instance._gameCamera.WorldToViewportPoint(pos);
        _rectTransform.anchoredPosition = new Vector2(1080 * position.x, _height * position.y);

        // A point on the right half of the screen uses the left-facing variant, which keeps the
        // bubble on screen. Only this mode records _rectText and _rectBg for LateUpdate.
        if (position.x > 0.5f)
        {
            Utility.SetActive(_left, true);
            Utility.SetActive(_right, false);
            _rectText = _leftText.GetComponent<RectTransform>();
            _rectBg = _bgLeft.GetComponent<RectTransform>();
        }
        else
        {
            Utility.SetActive(_left, false);
            Utility.SetActive(_right, true);
            _rectText = _rightText.GetComponent<RectTransform>();
            _rectBg = _bgRight.GetComponent<RectTransform>();
        }

        _leftText.text = _rightText.text = content;
        _timer = time;
        gameObject.SetActive(true);
    }


    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        _height = (float)Screen.height / (float)Screen.width * _width;
    }

    void LateUpdate()
    {
        if (!_agnetOff)
        {
            if (null == _agent || !_agent.gameObject.activeSelf)
            {
                gameObject.SetActive(false);
                return;
            }

            // The render object was reused for another agent, so the bubble no longer belongs to
            // it.
            if (_agent._data.templateID != _agentID)
            {
                gameObject.SetActive(false);
                return;
            }

            var position = SingletonMonoBehaviour<GameRenderManager>.Instance._gameCamera.WorldToViewportPoint(_agent.TopViewPosition);
            _rectTransform.anchoredPosition = new Vector2(1080 * position.x, _height * position.y);
            // Side is chosen again every frame, so the bubble flips as the agent crosses the
            // screen centre.
            Utility.SetActive(_left, position.x > 0.5f);
            Utility.SetActive(_right, position.x <= 0.5f);
        }
        else
        {
            // Background height is text height plus 62, with a minimum of 174.5. Text 150 gives
            // 212, while text 100 gives 162, which is raised to 174.5.
            var y = _rectText.sizeDelta.y + 62f;
            if (y > 174.5f)
                _rectBg.sizeDelta = new Vector2(_rectBg.sizeDelta.x, y);
            else
                _rectBg.sizeDelta = new Vector2(_rectBg.sizeDelta.x, 174.5f);

            var position = SingletonMonoBehaviour<GameRenderManager>.Instance._gameCamera.WorldToViewportPoint(_agentOffPos);
            _rectTransform.anchoredPosition = new Vector2(1080 * position.x, _height * position.y);
        }

        // The timer counts down in both modes. Show(agent) always uses TIME, and Show(pos) uses
        // the caller's time.
        _timer -= Time.deltaTime;
        if (_timer <= 0f)
        {
            gameObject.SetActive(false);
            return;
        }

    }

    void OnDisable()
    {
        // Resetting the mode flag means a later Show(agent) starts in follow mode.
        _agent = null;
        _agnetOff = false;
    }
}
