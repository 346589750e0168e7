/// <summary>
/// Effect of a clerk dress ("Type_p1_p2..." in CfgExploreDress), applied by AgentClerkData.
/// </summary>
public enum EnumDressEffect
{
    ChangeMaintainAbility,
    ChangeSolicitTimePercent,
    ChangeActivityResult,
    ChangePatrolResult,
}
