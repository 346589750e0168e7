/*
 * Sends a lodger to a passable tile in its room area, picked by room Level with Living as the
 * fallback. It holds there with no countdown, and FinishState does nothing.
 */
using UnityEngine;

//退房
public class StateLodgerCheckOut : StateBase {
	public override void EnterState() {
		_agent._areaTo = EnumArea.Living;
		switch( SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetLodgerRoom( _agent.templateID ).Level ) {
			case 1: _agent._areaTo = EnumArea.Room1; break;
			case 2: _agent._areaTo = EnumArea.Room2; break;
			case 3: _agent._areaTo = EnumArea.Room3; break;
		}

		_agent._positionTo = SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData( _agent._areaTo ).GetPassablePosition();
		_actionTicks = -1;
	}

	public override void ExitState() {
	}

	public override void FinishState() {
	}
}
