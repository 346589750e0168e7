/*
 * Base for agent states. A subclass's EnterState picks a destination and an action-tick budget.
 * UpdateState, called per tick, walks the agent's path and then counts the budget down. Init must
 * run first because it binds the AgentData.
 */
using UnityEngine;

//一个猫咪状态下的系列动作
public abstract class StateBase {
	public AgentData.State _state;
	protected AgentData _agent;
	protected int _actionTicks;
	public static int TILES_PER_TICK = 3;

	public abstract void EnterState();
	public abstract void ExitState();
	public abstract void FinishState();

	//初始化
	public virtual void Init( AgentData agent ) {
		_agent = agent;
		_actionTicks = 0;
	}
	//更新
	public virtual void UpdateState( int ticks ) {
		// Up to TILES_PER_TICK steps are taken per call. For a path A to E, the first call ends on
		// C facing D, and the second ends on E with next E and the path empty.
		if( _agent._path.Count > 0 ) {
			//每次tick的行动单元
			for( int i = 0; i < TILES_PER_TICK; ++i ) {
				bool areaChange = _agent._areaCurrent != _agent._path[0].area;
				_agent._areaCurrent = _agent._path[0].area;
				_agent._positionCurrent = _agent._path[0].position;
				if( _agent._path.Count > 1 ) {
					_agent._positionNext = _agent._path[1].position;
					_agent._areaNext = _agent._path[1].area;
				}
				else {
					_agent._positionNext = _agent._path[0].position;
					_agent._areaNext = _agent._path[0].area;
				}
				//在不同区域正在显示时，生成代理
				if( areaChange == true && SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.CurrentAreaType == _agent._path[0].area ) {
					SingletonMonoBehaviour<GameRenderManager>.Instance.SpwanAgent( _agent );
				}
				_agent._path.RemoveAt( 0 );
				if( _agent._path.Count <= 0 ) {
					break;
				}
			}
		}
		else {
			// The countdown starts only once the path is empty; a budget of 0 or -1 never reaches
			// FinishState.
			if( _actionTicks > 0 ) {
				_actionTicks--;
				if( _actionTicks == 0 ) {
					FinishState();
				}
			}
		}
	}
}
