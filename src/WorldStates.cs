/*
 * World event states: StateWorldEvent sends an agent to the spot for module -1 with an action tick
 * count of -1. StateWorldEventEnd sends it to the zero position outside for one tick, then removes
 * the NPC agent by its template id.
 */
using UnityEngine;

public class StateWorldEvent : StateBase
{
    public override void EnterState()
    {
        EnumArea area = EnumArea.Hall;
        // Unlike the wedding main state, _areaTo here takes the area returned by the lookup, not
        // the Hall value set just before.
        _agent._positionTo = GameRenderManager.Instance._apartment.GetModuleMapPosition(-1, out area);
        _agent._areaTo = area;
        _actionTicks = -1;
    }
    public override void ExitState()
    {

    }
    public override void UpdateState(int ticks)
    {
        base.UpdateState(ticks);
    }
    public override void FinishState()
    {

    }
}

public class StateWorldEventEnd : StateBase
{
    public override void EnterState()
    {
        EnumArea area = EnumArea.Outside;
        _agent._positionTo = Vector2.zero;
        _agent._areaTo = area;
        _actionTicks = 1;
    }
    public override void ExitState()
    {

    }
    public override void UpdateState(int ticks)
    {
        base.UpdateState(ticks);
    }
    public override void FinishState()
    {

        GameManager.Instance.game.Apartment.RemoveNPCAgent(_agent.templateID);
    }
}
