/// <summary>
/// Monkey state that sets one action tick and does nothing on exit or finish.
/// </summary>
public class StateMonkeyCollect : StateBase
{
    public override void EnterState()
    {
        _actionTicks = 1;
    }

    public override void ExitState()
    {

    }

    public override void FinishState()
    {
    }
}
