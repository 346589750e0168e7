/*
 * Drives a lodger through a visit one step at a time: walk to the living area, walk to a room spot
 * and stay there, walk back, then settle and leave the state. EnterState starts at step 0. Each
 * FinishState call moves on one step and sets the next target, path and tick count. The local
 * _step and the agent's _visitStep are reset and incremented together, so they stay equal.
 */
using UnityEngine;

public class StateLodgerVisit : StateBase
{
    // 0.移动去家里 1.等待主人 2.回到前台 3.结束
    private int _step = 0; 
    public override void EnterState()
    {
        (_agent as AgentLodgerData)._visitStep = _step = 0;
        _agent._areaTo = EnumArea.Living;
        _agent._positionTo = new Vector2(1, 1);
        _agent._path = GameManager.Instance.map.GetPath(_agent._areaCurrent, _agent._positionCurrent, _agent._areaTo, _agent._positionTo);
        _actionTicks = 1;
    }
    public override void ExitState()
    {
    }

    public override void FinishState()
    {
        _step++;
        (_agent as AgentLodgerData)._visitStep++;
        // Step 1 looks up the lodger config for _visitParam. A room_require of 1, 2 or 3 picks the
        // room area and one of two module spots, depending on whether the visited id is the
        // agent's own template id. Any other level keeps the Living (1,1) target from step 0.
        if (_step == 1)
        {
            // 等待居民
            var id = (_agent as AgentLodgerData)._visitParam;
            var roomLevel = LuaManager.Instance.GetCfgLodger(id).room_require;
            switch (roomLevel)
            {
                case 1:
                    {
                        _agent._areaTo = EnumArea.Room1;
                        EnumArea tmpArea;
                        _agent._positionTo
                         = GameRenderManager.Instance._apartment.GetModuleMapPosition((id == _agent.templateID) ? -101 : -102, out tmpArea);
                    }
                    break;
                case 2:
                    {
                        _agent._areaTo = EnumArea.Room2;
                        EnumArea tmpArea;
                        _agent._positionTo
                         = GameRenderManager.Instance._apartment.GetModuleMapPosition((id == _agent.templateID) ? -111 : -112, out tmpArea);
                    }
                    break;
                case 3:
                    {
                        _agent._areaTo = EnumArea.Room3;
                        EnumArea tmpArea;
                        _agent._positionTo
                         = GameRenderManager.Instance._apartment.GetModuleMapPosition((id == _agent.templateID) ? -121 : -122, out tmpArea);
                    }
                    break;
            }
            _agent._path = GameManager.Instance.map.GetPath(_agent._areaCurrent, _agent._positionCurrent, _agent._areaTo, _agent._positionTo);
            // This step gets 600 action ticks, while both walking steps get 1.
            _actionTicks = 600;
        }
        else if (_step == 2)
        {
            // 返回前台
            _agent._areaTo = EnumArea.Living;
            _agent._positionTo = new Vector2(1, 1);
            _agent._path = GameManager.Instance.map.GetPath(_agent._areaCurrent, _agent._positionCurrent, _agent._areaTo, _agent._positionTo);
            _actionTicks = 1;
        }
        else
        {
            // 访客被领走使视为访客完成
            if ((_agent as AgentLodgerData)._visitParam != _agent.templateID)
            {
                GameManager.Instance.game.Apartment.SettleVisit(_agent as AgentLodgerData);
            }
            (_agent as AgentLodgerData).ReleaseVisit();
            _agent.SetState(AgentData.State.None, false);
        }
    }
}
