/*
 * Sends a newly arrived clerk to a Hall tile derived from its templateID. Ticks of -1 mean
 * StateBase never calls FinishState, which would set Free.
 */
using UnityEngine;

public class StateClerkNewcome : StateBase {
	public override void EnterState() {
		// For templateID 10, row = 20/7 = 2 and col = 1 + 3*2 = 7, giving target (2, 7).
		int row = 2 * _agent.templateID / 7;
		int col = 1 + ( _agent.templateID % 7 ) * 2;
		_agent._areaTo = EnumArea.Hall;
		_agent._positionTo = new Vector2( row, col );
		_actionTicks = -1;
	}

	public override void ExitState() {
	}

	public override void FinishState() {
		_agent.SetState( AgentData.State.Free );                  // 到达指定位置后进入自由状态，到达前台
	}
}
