/*
 * Picks the monkey's next target: the unlocked money-adding module with param at or below zero
 * that has the shortest path, or else a random passable spot in a random area. On finish, if a
 * module was chosen and the monkey is in the area now shown, it adds that module's money times a
 * multiplier to the apartment's monkey money, which the monkey's hint later pays out. It then
 * marks the module with param 10 and starts the search again.
 */
using System;
using System.Collections.Generic;

public class StateMonkeySearch : StateBase
{
    public override void EnterState()
    {
        EnumArea searchArea = EnumArea.NONE;
        UnityEngine.Vector2 searchPosition = UnityEngine.Vector2.zero;
        int walk = int.MaxValue;
        int screenID = 0;

        foreach (ApartmentModuleData module in GameManager.Instance.game.Apartment._unlockedModules)
        {
            // Modules with a positive param are skipped; FinishState sets param to 10 after
            // collecting from a module.
            if (module.param > 0)
                continue;

            LuaManager.CfgModuleItem cfgItem = LuaManager.Instance.GetCfgModuleItem(module.itemID);
            if (null == cfgItem)
                continue;

            if (cfgItem.effect != EnumItemEffect.MoneyAdd)
                continue;

            // 摄像头可收获
            EnumArea area = EnumArea.Hall;
            UnityEngine.Vector2 position = GameRenderManager.Instance._apartment.GetModuleMapPosition(module.moduleID, out area);
            List<MapManager.PathPosition> path = GameManager.Instance.map.GetPath(_agent._areaCurrent, _agent._positionCurrent, area, position);

            // The shortest path by step count wins, and a tie keeps the module found first.
            if (path.Count < walk)
            {
                walk = path.Count;
                searchArea = area;
                searchPosition = position;

                // FinishState checks _moduleID > 0 to know a module was chosen; 0 is stored when
                // none was.
                screenID = module.moduleID;
            }
        }
        
        // 寻摄像头
        if (EnumArea.NONE != searchArea)
        {
            _agent._positionTo = searchPosition;
            _agent._areaTo = searchArea;
            _actionTicks = 3;

            (_agent as AgentMonkeyData)._moduleID = screenID;
        }
        // 寻目标区域
        else
        {
            // With no eligible module the monkey wanders to a random passable position.
            _agent._areaTo = StaticData.GetRandomArea(false);
            _agent._positionTo = LuaManager.Instance.GetAreaMapData(_agent._areaTo).GetPassablePosition();
            _actionTicks = 3;

            (_agent as AgentMonkeyData)._moduleID = 0;
        }
    }

    public override void ExitState()
    {

    }

    public override void FinishState()
    {
        // 寻摄像头
        if ((_agent as AgentMonkeyData)._moduleID > 0 && _agent._areaCurrent == GameRenderManager.Instance._apartment.CurrentAreaType)
        {
            ApartmentModuleData module = GameManager.Instance.game.Apartment.GetModuleData((_agent as AgentMonkeyData)._moduleID);
            if (module.param <= 0)
            {
                LuaManager.CfgModuleItem cfgItem = LuaManager.Instance.GetCfgModuleItem(module.itemID);
                if (null != cfgItem && cfgItem.effect == EnumItemEffect.MoneyAdd)
                {
                    // The multiplier grows by one for each full 10 below zero: param 0 gives 1 and
                    // -25 gives 3.
                    int multi = -module.param / 10 + 1;
                    GameManager.Instance.game.Apartment._monkeyMoney += (int)cfgItem.param * multi;

                    // Param 10 keeps this module out of searches until it is 0 or below again.
                    module.param = 10;
                }
            }
        }

        // Resets to Free, then enters MonkeySearch again so the monkey keeps searching.
        _agent.ForceSetState(AgentData.State.Free);
        _agent.SetState(AgentData.State.MonkeySearch, false);
    }
}
