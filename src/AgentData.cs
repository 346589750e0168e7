/*
 * Abstract base for clerk, lodger and NPC agents. It holds the template id, state, action and the
 * current, next and target map positions with a path. SetState changes the state, tells the state
 * machine, then either snaps to the target or plans a path. The state machine, state, action and
 * positions are not serialized, so InitTemp must rebuild _stateMachine before SetState or
 * ProceedAction are used.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public abstract class AgentData
{
    public enum AgentType
    {
        Clerk,
        Lodger,
        NPC
    }

    public enum State
    {
        None,
        NewCome,

        Free = 100,
        Work,
        Lazy,
        WorkAround,
        Rest,
        Explore,

        CheckIn = 200,
        Activity,
        Normal,
        Behavior = 210,
        CheckOut = 230,
        Visit = 240,
        Story = 250,
        Coffee,
        Emotion,
        Wish = 290,

        WorldEvent = 300,
        WorldEventEnd,

        WeddingJoin = 400,
        WeddingMain,

        Out = 1001,
        KeepOut,
    }

    public enum Action
    {
        Idle,
        Move,
        lazy,
        waiting,
        welcome = 10,
        clean,
        renovate,
        patrol,
        party,
        renovating,
        Click = 1000,
    }

    public enum HintType
    {
        None,

        WorkReform,
        WorkActivity,
        Salary,

        CheckIn = 101,
        Story,
        CheckOut,

        Purchase = 1001,
        IceCream,
        HotDog,
        Game,
        Apartment,
        Cultivation
    }

    public int templateID;
    [NonSerialized]
    protected StateManager _stateMachine;
    /// <summary>
    /// Not serialized, so a loaded agent reads None until a state is set.
    /// </summary>
    [NonSerialized]
    protected State _state;
    /// <summary>
    /// KeepOut stores its day count here; the field is serialized.
    /// </summary>
    public float _stateParam;
    /// <summary>
    /// KeepOut does nothing while the agent is in any of these states.
    /// </summary>
    public bool IsStateLocked
    {
        get
        {
            return (
                _state == State.NewCome ||
                _state == State.CheckIn ||
                _state == State.CheckOut ||
                _state == State.Visit ||
                _state == State.Coffee ||
                _state == State.Emotion ||
                _state == State.Story ||
                _state == State.Wish  ||
                _state == State.KeepOut);
        }
    }
    [NonSerialized]
    protected Action _action;

    [NonSerialized]
    public Vector2 _positionCurrent;
    [NonSerialized]
    public Vector2 _positionTo;
    [NonSerialized]
    public Vector2 _positionNext;
    public EnumArea _areaCurrent;
    public EnumArea _areaTo;
    public EnumArea _areaNext;
    [NonSerialized]
    public List<MapManager.PathPosition> _path;
    public AgentType agentType { get; protected set; }

    public virtual int agentID()
    {
        return (0);
    }

    public virtual string _replacedName
    {
        get
        {
            return string.Empty;
        }
        set
        {

        }
    }

    public virtual string Name
    {
        get
        {
            return _replacedName;
        }
    }

    public State state
    {
        get
        {
            return _state;
        }
        protected set
        {
            // Leaving Out spawns the agent again, but only when its current area is the one being
            // rendered.
            if (_state != value)
            {
                if (_state == State.Out)
                {
                    if (_areaCurrent == GameRenderManager.Instance._apartment.CurrentAreaType)
                    {
                        GameRenderManager.Instance.SpwanAgent(this);
                    }

                }
            }
            _state = value;
        }
    }
    /// <summary>
    /// Move is returned whenever the next position differs from the current one. An idle clerk at
    /// rest shows lazy; otherwise the work type decides. renovate is shown only when the clerk
    /// stands exactly on the module's position in its area. An idle lodger shows waiting.
    /// </summary>
    public Action ActionNow
    {
        get
        {
            Action action = _positionNext != _positionCurrent ? Action.Move : _action;

            if (agentType == AgentType.Clerk)
            {
                if (_state == State.Rest)
                {
                    if (action == Action.Idle)
                        action = Action.lazy;
                }
                else if (action == Action.Idle)
                {
                    ApartmentData.WorkType workType = ((AgentClerkData)this)._work;
                    switch (workType)
                    {
                        case ApartmentData.WorkType.Maintain:
                            action = Action.clean;
                            break;
                        case ApartmentData.WorkType.Reform:
                            EnumArea completeArea = EnumArea.Hall;
                            Vector2 complete = GameRenderManager.Instance._apartment.GetModuleMapPosition(((AgentClerkData)this)._reformModule, out completeArea);
                            if (_areaCurrent == completeArea && _positionCurrent == complete)
                                action = Action.renovate;
                            break;
                        case ApartmentData.WorkType.Solicit:
                            action = Action.welcome;
                            break;
                        case ApartmentData.WorkType.Patrol:
                            action = Action.patrol;
                            break;
                    }
                }
            }
            else if(agentType == AgentType.Lodger)
            {
                if(action == Action.Idle)
                {
                    action = Action.waiting;
                }
            }
                return action;
        }
    }

    /// <summary>
    /// Requires exact equality of area and position.
    /// </summary>
    public bool Ariving
    {
        get
        {
            return _areaCurrent == _areaTo &&
                    _positionCurrent == _positionTo;
        }
    }

    /// <summary>
    /// Example: a clerk with template 12 gives "Clerk_12".
    /// </summary>
    public string AnimName
    {
        get
        {
            return agentType.ToString() + "_" + templateID.ToString();
        }
    }

    public virtual bool IsSleep
    {
        get
        {
            return false;
        }
    }

    public virtual HintType IsHint()
    {
        return HintType.None;
    }

    public virtual bool DoHint()
    {
        return true;
    }

    public virtual void Proceed(TimeData timeChanged)
    {
    }

    public virtual void ProceedState(TimeData timeChanged, bool finalState = false)
    {
    }

    public virtual void ProceedAction(int ticks)
    {
        _stateMachine.UpdateState(ticks);
    }

    public virtual void ProceedFinal()
    {

    }

    /// <summary>
    /// State and ChangeState come first, so the target fields are read as they stand after
    /// ChangeState. With finalState true, all positions snap to the target, the path clears, the
    /// state machine finishes unless the agent is NewCome, and the agent spawns if its area is
    /// visible. Otherwise a path from current to target is computed.
    /// </summary>
    public virtual void SetState(State state, bool finalState = false)
    {
        this.state = state;
        _stateMachine.ChangeState();
        if (finalState)
        {
            _areaCurrent = _areaTo;
            _positionCurrent = _positionTo;
            _areaNext = _areaTo;
            _positionNext = _positionTo;
            _path = new List<MapManager.PathPosition>();
            if (_state != State.NewCome)
            {
                _stateMachine.FinishState();
            }
            if (GameRenderManager.Instance._apartment.CurrentAreaType == _areaCurrent)
            {
                GameRenderManager.Instance.SpwanAgent(this);
            }
        }
        else
        {
            _path = GameManager.Instance.map.GetPath(_areaCurrent, _positionCurrent, _areaTo, _positionTo);
        }
    }

    /// <summary>
    /// Only goes through the state setter; the state machine and path are left as they are.
    /// </summary>
    public virtual void ForceSetState(State state)
    {
        this.state = state;
    }

    public virtual void ForceReset()
    {
        _areaCurrent = _areaTo;
        _positionCurrent = _positionTo;
        _positionNext = _positionTo;
        _areaNext = _areaCurrent;
        _path = new List<MapManager.PathPosition>();
    }

    public virtual void ForceResetAction()
    {

    }

    public virtual void InitTemp()
    {
        _stateMachine = new StateManager(this);
    }

    /// <summary>
    /// Locked states ignore the call. The day count is stored after SetState. Example: KeepOut(3)
    /// holds a clerk out for three day ticks.
    /// </summary>
    public void KeepOut(int days)
    {
        if (IsStateLocked)
            return;

        SetState(State.KeepOut, false);
        _stateParam = days;
    }
}
