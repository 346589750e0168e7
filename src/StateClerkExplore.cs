/*
 * Sends a clerk to tile (0,0) of the Car area, and 1000 ticks after arrival sets Explore again, so
 * exploring repeats.
 */
using UnityEngine;

public class StateClerkExplore : StateBase {
	public override void EnterState() {
		AgentClerkData clerk = (AgentClerkData)_agent;
		_agent._areaTo = EnumArea.Car;
		_agent._positionTo = new Vector2( 0, 0 );
		_actionTicks = 1000;	//探险
	}

	public override void ExitState() {
	}

	public override void FinishState() {
		_agent.SetState( AgentData.State.Explore );   // 探险结束返回的继续探险
	}
}
