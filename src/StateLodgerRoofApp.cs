/*
 * Walks a lodger to a roof spot picked from the room of the lodger named in _roofAppParam. On
 * finish it settles the roof app through the apartment unless that lodger is the agent itself,
 * then releases the roof app and clears the agent's state.
 */
using System;

public class StateLodgerRoofApp : StateBase
{
    public override void EnterState()
    {
        _agent._areaTo = EnumArea.Roof; // 在楼顶找一个位置给NPC抛物
        // E.g. room index 3 gives (25, 62) when the param is the agent's own template ID and (25,
        // 64) otherwise.
        _agent._positionTo = new UnityEngine.Vector2(25, 50 + GameManager.Instance.game.Apartment.GetLodgerRoom((_agent as AgentLodgerData)._roofAppParam).Index * 4 + ((_agent as AgentLodgerData)._roofAppParam == _agent.templateID ? 0 : 2));
        _agent._path = GameManager.Instance.map.GetPath(_agent._areaCurrent, _agent._positionCurrent, _agent._areaTo, _agent._positionTo);
        _actionTicks = 600;
    }

    public override void ExitState()
    {

    }

    public override void FinishState()
    {
        if ((_agent as AgentLodgerData)._roofAppParam != _agent.templateID)
        {
            GameManager.Instance.game.Apartment.SettleRoofApp(_agent as AgentLodgerData);
        }

        (_agent as AgentLodgerData).ReleaseRoofApp();
        _agent.SetState(AgentData.State.None, false);
    }
}
