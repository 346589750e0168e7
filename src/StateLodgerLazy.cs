/*
 * Sends the agent to a random passable Hall tile and sets Free 60 ticks after it arrives.
 */
using UnityEngine;

public class StateLodgerLazy : StateBase {
    public override void EnterState() {
        _agent._areaTo = EnumArea.Hall;
        _agent._positionTo = SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData( _agent._areaTo ).GetPassablePosition();
        _actionTicks = 60;
    }

    public override void ExitState() {
    }

    public override void FinishState() {
        _agent.SetState( AgentData.State.Free );
    }
}
