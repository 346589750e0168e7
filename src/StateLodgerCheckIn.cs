/*
 * Sends a lodger to its room, chosen by room Level: 1 to 3 map to Room1 to Room3, and any other
 * level leaves Living. It builds the path at once and switches to Normal one tick after arrival.
 */
using UnityEngine;

public class StateLodgerCheckIn : StateBase {
	public override void EnterState() {
		// 分配房间号
		EnumArea written = EnumArea.Living;
		switch( SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetLodgerRoom( _agent.templateID ).Level ) {
			case 1: written = EnumArea.Room1; break;
			case 2: written = EnumArea.Room2; break;
			case 3: written = EnumArea.Room3; break;
		}
		_agent._areaTo = written;
		_agent._positionTo = SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData( _agent._areaTo ).GetPassablePosition();
		// Because the path exists here, the next UpdateState call starts walking it.
		_agent._path = SingletonMonoBehaviour<GameManager>.Instance.map.GetPath( _agent._areaCurrent, _agent._positionCurrent, _agent._areaTo, _agent._positionTo );  // 住宿需要强制转向， 第一次状态持有忽略行动力
		_actionTicks = 1;
	}

	public override void ExitState() {
	}

	public override void FinishState() {
		_agent.SetState( AgentData.State.Normal );                                  // 使用完毕回到普通状态
	}
}
