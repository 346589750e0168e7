/*
 * Sends the agent to tile (0,0) of the Coffee area with no countdown.
 */
using UnityEngine;

public class StateLodgerCoffee : StateBase {
	public override void EnterState() {
		_agent._areaTo = EnumArea.Coffee;
		_agent._positionTo = Vector2.zero;
		_actionTicks = -1;
	}

	public override void ExitState() {
	}

	public override void FinishState() {
	}
}
