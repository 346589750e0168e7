/*
 * Walks a clerk to a random passable tile in a random area and switches it to Free one tick after
 * it arrives.
 */
using UnityEngine;

public class StateClerkWorkAround : StateBase {
	public override void EnterState() {
		AgentClerkData clerk = (AgentClerkData)_agent;
		// 勤劳状态，那就在其余地方转转
		_agent._areaTo = StaticData.GetRandomArea();
		_agent._positionTo = SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData( _agent._areaTo ).GetPassablePosition(); ;
		_actionTicks = 1;
	}

	public override void ExitState() {
	}

	public override void FinishState() {
		_agent.SetState( AgentData.State.Free );
	}
}
