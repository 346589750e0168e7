/*
 * Runs a lodger's everyday behaviour from the event config selected by its _behavior. The event
 * gives either a module to walk to or candidate areas, plus how many ticks to stay. For one event
 * ID, a one-in-ten roll can send the lodger to an available purchase module instead, marking the
 * module and the lodger as purchasing. ExitState settles the sale. UpdateState ends the state
 * early if the module's item changes during the visit.
 */
using UnityEngine;

public class StateLodgerNormal : StateBase {
	protected ApartmentModuleData _purchaseModule;
	protected int _purchaseItem;    //购买项目在购买过程中发生变化

	public override void EnterState() {
		LuaManager.CfgBehaviorEvent evt = SingletonMonoBehaviour<LuaManager>.Instance.GetCfgBehaviorEvent( ( _agent as AgentLodgerData )._behavior );
		if( null != evt ) {
			// 有模块ID的限制条件
			EnumArea targetArea = EnumArea.NONE;
			if( evt.module != 0 ) {
				int module = evt.module;
				// Values above 10000 pack one three-digit module id per room level. For example,
				// 101102103 gives 101 for level 1, 102 for level 2 and 103 for level 3.
				if( module > 10000 ) {  // 对应房间编号ID
					switch( SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetLodgerRoom( _agent.templateID ).Level ) {
						case 1: module = module / 1000000 % 1000; break;
						case 2: module = module / 1000 % 1000; break;
						case 3: module = module % 1000; break;
					}
				}
				_agent._positionTo = SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.GetModuleMapPosition( module, out targetArea );
				if( null!=evt.offset && evt.offset.Length > 1) {
					// offset[1] is added to x and offset[0] to y.
					_agent._positionTo += new Vector2( evt.offset[1], evt.offset[0] );
				}
			}
			// targetArea stays NONE unless the module lookup set it. In that case a configured
			// area is picked at random, or any random area when the list is empty.
			if( targetArea == EnumArea.NONE ) {
				if( null != evt.areas && evt.areas.Count > 0 ) {
					_agent._areaTo = evt.areas[Utility.Random( SingletonMonoBehaviour<GameManager>.Instance.random, 0, evt.areas.Count )];
				} else {
					_agent._areaTo = StaticData.GetRandomArea();
				}
			}
			else {
				_agent._areaTo = targetArea;
			}
			// A Living target is narrowed to the lodger's own room by its room Level.
			if( _agent._areaTo == EnumArea.Living ) {
				switch( SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetLodgerRoom( _agent.templateID ).Level ) {
					case 1: _agent._areaTo = EnumArea.Room1; break;
					case 2: _agent._areaTo = EnumArea.Room2; break;
					case 3: _agent._areaTo = EnumArea.Room3; break;
				}
			}
			// Without a module, the tile is any passable one in the chosen area; with a module,
			// the position set above is kept.
			if( evt.module == 0 ) {
				_agent._positionTo = SingletonMonoBehaviour<LuaManager>.Instance.GetAreaMapData( _agent._areaTo ).GetPassablePosition();
			}
			_actionTicks = evt.repeatTime;    // 持有行为时间

			// 10% 概率性购买商品
			if( evt.ID == 10020 && Random.Range( 0,10 ) < 1 ) {	
				_purchaseItem = 0;
				_purchaseModule = SingletonMonoBehaviour<GameManager>.Instance.game.Apartment.GetAvaliablePurchaseItem();
				// When no purchase module is available, the event's own target and tick count stay
				// in force.
				if( _purchaseModule != null ) {
					_agent._positionTo = SingletonMonoBehaviour<GameRenderManager>.Instance._apartment.GetModuleMapPosition( _purchaseModule.moduleID, out targetArea );
					_agent._areaTo = targetArea;
					_actionTicks = 10;
					// Item 11 shows the ice cream hint, 12 the hot dog hint, and any other item
					// the generic purchase hint.
					if( _purchaseModule.itemID == 11 ) {
						( _agent as AgentLodgerData )._purchasing = AgentData.HintType.IceCream;
					}
					else if( _purchaseModule.itemID == 12 ) {
						( _agent as AgentLodgerData )._purchasing = AgentData.HintType.HotDog;
					}
					else {
						( _agent as AgentLodgerData )._purchasing = AgentData.HintType.Purchase;
					}
					_purchaseModule.purchasing = true;
					// The item id is remembered so UpdateState can detect a swap of the module's
					// item during the visit.
					_purchaseItem = _purchaseModule.itemID;
				}
			}
		}
	}

	public override void UpdateState(int ticks) {
		base.UpdateState(ticks);
		//正在购买时，购买项目发生变化，立即结束自己
		if( _purchaseModule != null && _purchaseModule.itemID != _purchaseItem ) {
			// This check runs after the base step each tick, and a changed item returns the lodger
			// to Normal at once.
			_agent.SetState( AgentData.State.Normal );
		}
	}

	public override void ExitState() {
		//退出时确认销售
		if( null != _purchaseModule ) {
			// Settles the sale: one unit is taken from the module's param, its purchasing flag is
			// cleared, and the item config's param is added as income.
			_purchaseModule.param--;
			_purchaseModule.purchasing = false;
			SingletonMonoBehaviour<GameManager>.Instance.game.Income( SingletonMonoBehaviour<LuaManager>.Instance.GetCfgModuleItem( _purchaseModule.itemID ).param );
			( _agent as AgentLodgerData )._purchasing = AgentData.HintType.None;
		}
	}

	public override void FinishState() {
		_agent.SetState( AgentData.State.Normal );
	}
}
