/*
 * Chooses where a working clerk goes and for how long, based on its lazy flag and work type. A
 * lazy clerk wanders the Hall for 60 ticks. Activity and Solicit go to fixed module positions with
 * no countdown. Reform goes to a waiting spot when no module is set, otherwise to that module for
 * 10 ticks. Other work types walk to a random passable tile and finish one tick after arriving.
 * FinishState applies a completed reform and returns the clerk to Free.
 */
using UnityEngine;

public class StateClerkWork : StateBase {
	public override void EnterState() {
		AgentClerkData clerk = (AgentClerkData)_agent;
		if (clerk.IsLazy)
		{
			// 偷懒状态，那就在大厅转转
			_agent._areaTo = EnumArea.Hall;
			_agent._positionTo = SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData( _agent._areaTo ).GetPassablePosition(); ;
			_actionTicks = 60;
			return;
		}
		switch (clerk._work) {
			case ApartmentData.WorkType.Activity:
				EnumArea area = EnumArea.Hall;
				// GetModuleMapPosition replaces the Hall default through its out parameter with
				// the area that holds the position.
				_agent._positionTo = SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.GetModuleMapPosition( -3, out area );
				_agent._areaTo = area;
				_actionTicks = -1;
				break;
			case ApartmentData.WorkType.Solicit:
				EnumArea area2 = EnumArea.Hall;
				_agent._positionTo = SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.GetModuleMapPosition( -2, out area2 );
				_agent._areaTo = area2;
				_actionTicks = -1;
				break;
			case ApartmentData.WorkType.Reform: {
					if( clerk._reformModule == 0 ) {                            // 返回大厅等待
						EnumArea area3 = EnumArea.Hall;
						_agent._positionTo = SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.GetModuleMapPosition( -4, out area3 );
						_agent._areaTo = area3;
						_actionTicks = -1;
					}
					else                                                      // 到达模块的位置
					{
						EnumArea area3 = EnumArea.Hall;
						_agent._positionTo = SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.GetModuleMapPosition( clerk._reformModule, out area3 );
						_agent._areaTo = area3;
						_actionTicks = 10;
					}
				}
				break;
			default:
				// 勤劳状态，那就在其余地方转转
				_agent._areaTo = StaticData.GetRandomArea();
				_agent._positionTo = SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData( _agent._areaTo ).GetPassablePosition(); ;
				_actionTicks = 1;
				break;
		}
	}

	public override void ExitState() {
	}

	public override void FinishState() {
		AgentClerkData clerk = _agent as AgentClerkData;
		//改装工作签入重置状态
		if( clerk._work == ApartmentData.WorkType.Reform && clerk._reformModule > 0 ) {
			// Only a reform with a module set changes the apartment. The module receives
			// clerk._workParam, the rendered area is rebuilt, and InitWork resets the clerk's work
			// before Free is set.
			SingletonMonoBehaviour<GameManager>.Instance.game.ApartmentChangeItem( clerk._reformModule, clerk._workParam );
			SingletonMonoBehaviour<GameRenderManager>.Instance.RefreshArea();

			( _agent as AgentClerkData ).InitWork();
		}
		_agent.SetState( AgentData.State.Free );
	}
}
