/*
 * Sends a lodger to a passable tile in the apartment's activity area and keeps it there with no
 * countdown. ExitState resets the destination to Living and calls ForceReset.
 */
using UnityEngine;

//活动
public class StateLodgerActivity : StateBase {
	public override void EnterState() {
		_agent._areaTo = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetActivityArea();
		_agent._positionTo = SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData( _agent._areaTo ).GetPassablePosition();
		_actionTicks = -1;   // 因为没有创建像其他NPC那样的交互图块，所以需要用时间控制器长时间持有该行为
	}

	public override void ExitState() {
		_agent._areaTo = EnumArea.Living;       // 离开改行为需要回到房间
		_agent.ForceReset();                    // 活动状态不能只行动一格
	}

	public override void FinishState() {
	}
}
