/*
 * Sends the agent to the Outside area's access position. Ticks of -1 mean StateBase never calls
 * FinishState, so this state lasts until it is changed elsewhere.
 */
using UnityEngine;

public class StateAgentOut : StateBase {
	public override void EnterState() {
		_agent._areaTo = EnumArea.Outside;
		_agent._positionTo = SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData( _agent._areaTo ).GetAccessPosition( EnumArea.Outside );
		_actionTicks = -1;
	}

	public override void ExitState() {
	}

	public override void FinishState() {
	}
}
