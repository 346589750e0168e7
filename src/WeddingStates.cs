/*
 * Two wedding states: guests walk to random passable spots in the wedding area, and the main agent
 * goes to a module spot chosen by its _weddingParam.
 */
using System;
using UnityEngine;

public class StateWeddingJoin : StateBase
{
    public override void EnterState()
    {
        _agent._areaTo = EnumArea.Wedding;
        _agent._positionTo = LuaManager.Instance.GetAreaMapData(_agent._areaTo).GetPassablePosition();
        _actionTicks = Utility.Random(GameManager.Instance.random, 10, 50);
    }
    public override void ExitState()
    {
    }

    /// <summary>
    /// Asks for WeddingJoin again instead of moving to another state.
    /// </summary>
    public override void FinishState()
    {
        _agent.SetState(AgentData.State.WeddingJoin, false);
    }
}

public class StateWeddingMain : StateBase
{
    public override void EnterState()
    {
        EnumArea area = EnumArea.Wedding;
        _agent._areaTo = area;
        // The area written through out is thrown away, because _areaTo was already set to Wedding.
        _agent._positionTo = GameRenderManager.Instance._apartment.GetModuleMapPosition((_agent as AgentLodgerData)._weddingParam, out area);
        _actionTicks = -1;
    }
    public override void ExitState()
    {

    }
    public override void FinishState()
    {

    }
}
