/// <summary>
/// Effect of an explore equipment ("Type_p1_p2..." in CfgExploreEquip), applied by ExploreData.
/// </summary>
public enum EnumExploreEffect
{
    ReachArea,
    ChangeAreaWeight,
    ChangeTime,
    ChangeTimePercent,
}
