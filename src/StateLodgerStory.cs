/*
 * Holds the agent with no new destination and no countdown; both hooks are empty.
 */
using UnityEngine;

public class StateLodgerStory : StateBase {
	public override void EnterState() {
		_actionTicks = -1;
	}

	public override void ExitState() {
	}

	public override void FinishState() {
	}
}
