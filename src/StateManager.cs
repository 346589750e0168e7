/*
 * Keeps one agent's current behaviour state and maps the agent's state enum to a state object.
 * ChangeState exits the old state, finds or creates the object for _agent.state, initialises and
 * enters it, and then sets the agent's next step from the path that EnterState left. FinishState
 * and UpdateState only forward to the current state and do nothing when there is none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class StateManager
{
    /// <summary>
    /// GetState searches this list first and matches entries on their _state value.
    /// </summary>
    protected List<StateBase> _states;
    protected StateBase _currentstate;
    protected AgentData _agent;

    public StateManager(AgentData agent)
    {
        _agent = agent;
        _states = new List<StateBase>();
    }

    /// <summary>
    /// The old state is exited before the new one is looked up. Switching to a state with no
    /// object, such as None, still runs ExitState and leaves _currentstate null.
    /// </summary>
    public void ChangeState()
    {
        if (_currentstate != null)
        {
            _currentstate.ExitState();
        }

        _currentstate = GetState(_agent.state);
        if (_currentstate != null)
        {
            _currentstate.Init(_agent);
            _currentstate.EnterState();

            // With two or more path entries the next step is the second entry, so a path [A, B, C]
            // gives B. With exactly one entry the next step is that entry. With a null or empty
            // path the agent stays at its current position and _areaNext keeps its old value.
            if (_agent._path != null && _agent._path.Count > 0)
            {
                if (_agent._path.Count > 1)
                {
                    _agent._positionNext = _agent._path[1].position;
                    _agent._areaNext = _agent._path[1].area;
                }
                else
                {
                    _agent._positionNext = _agent._path[0].position;
                    _agent._areaNext = _agent._path[0].area;
                }
            }
            else
            {
                _agent._positionNext = _agent._positionCurrent;
            }
        }
    }

    public void FinishState()
    {
        if (_currentstate != null)
        {
            _currentstate.FinishState();
        }
    }

    public void UpdateState(int ticks)
    {
        if (_currentstate != null)
        {
            _currentstate.UpdateState(ticks);
        }
    }

    /// <summary>
    /// Returns the first matching object in _states. Otherwise it builds a new one from the switch,
    /// or returns null for None and for any state the switch does not list.
    /// </summary>
    protected StateBase GetState(AgentData.State state)
    {
        StateBase r = null;
        foreach (var e in _states)
        {
            if (e._state == state)
            {
                r = e;
                break;
            }
        }

        if (r == null)
        {
            switch (state)
            {
                case AgentData.State.None:
                    break;
                case AgentData.State.Work:
                    r = new StateClerkWork();
                    break;
                case AgentData.State.NewCome:
                    r = new StateClerkNewcome();
                    break;
                case AgentData.State.Lazy:
                    r = new StateLodgerLazy();
                    break;
                case AgentData.State.WorkAround:
                    r = new StateClerkWorkAround();
                    break;
                case AgentData.State.Rest:
                    r = new StateClerkWorkRest();
                    break;
                case AgentData.State.Explore:
                    r = new StateClerkExplore();
                    break;
                case AgentData.State.CheckIn:
                    r = new StateLodgerCheckIn();
                    break;
                case AgentData.State.Activity:
                    r = new StateLodgerActivity();
                    break;
                case AgentData.State.Normal:
                    r = new StateLodgerNormal();
                    break;
                case AgentData.State.CheckOut:
                    r = new StateLodgerCheckOut();
                    break;
                case AgentData.State.Coffee:
                    r = new StateLodgerCoffee();
                    break;
                // Story and Behavior both get a StateLodgerStory, and Wish and Out below both get
                // a StateAgentOut.
                case AgentData.State.Story:
                    r = new StateLodgerStory();
                    break;
                case AgentData.State.Behavior:
                    r = new StateLodgerStory();
                    break;
                case AgentData.State.Visit:
                    r = new StateLodgerVisit();
                    break;
                case AgentData.State.Wish:
                    r = new StateAgentOut();
                    break;
                case AgentData.State.WorldEvent:
                    r = new StateWorldEvent();
                    break;
                case AgentData.State.WorldEventEnd:
                    r = new StateWorldEventEnd();
                    break;
                case AgentData.State.Out:
                    r = new StateAgentOut();
                    break;
                case AgentData.State.WeddingJoin:
                    r = new StateWeddingJoin();
                    break;
                case AgentData.State.WeddingMain:
                    r = new StateWeddingMain();
                    break;
            }
        }
        return r;
    }
}
