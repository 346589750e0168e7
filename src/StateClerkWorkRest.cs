/*
 * Walks a clerk to a passable tile in the Station area and, 20 ticks after arrival, switches it to
 * the Rest state.
 */
using UnityEngine;

public class StateClerkWorkRest : StateBase {
	public override void EnterState() {
		AgentClerkData clerk = (AgentClerkData)_agent;
		// 回到车站休息
		_agent._areaTo = EnumArea.Station;
		_agent._positionTo = SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData( _agent._areaTo ).GetPassablePosition();
		_actionTicks = 20;
	}

	public override void ExitState() {
	}

	public override void FinishState() {
		_agent.SetState( AgentData.State.Rest );
	}
}
