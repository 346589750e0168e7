/// <summary>
/// Effect of a module item (CfgModuleItem.effect). None is 0, so an item without an effect field
/// has none.
/// </summary>
public enum EnumItemEffect
{
    None = 0,
    MoneyAdd = 1,       //产出金币，点击收取
    PurchaseAdd = 2,    //住户购买
}
