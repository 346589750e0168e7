/// <summary>
/// Lodger traits of CfgLodger. Conditions and effects compare them with config numbers as (int),
/// so the Lua tables give the traits without named members as numbers.
/// </summary>
public enum EnumLodger_Sex
{
    Male = 1,
    Female = 2,
}

/// <summary>
/// 1..5 from dirty to clean: a lodger makes (5 - hygiene)^2 garbage an hour.
/// </summary>
public enum EnumLodger_Hygiene
{
    Frowzy = 1,         //邋遢
    Slovenly = 2,
    Normal = 3,
    Clean = 4,
    Cleanliness = 5,    //洁癖
}

public enum EnumLodger_Type
{
}

public enum EnumLodger_WorkRest
{
}

public enum EnumLodger_Shopping
{
}

public enum EnumLodger_Noise
{
}

public enum EnumLodger_Marriage
{
}

public enum EnumLodger_Diet
{
}

/// <summary>
/// Behavior IDs (CfgBehaviorEvent.ID) that play a sound in the lodger's room.
/// </summary>
public enum EnumLodger_ApartmentBehaviorId
{
    Barbecue = 10009,
    Snore = 10012,          //睡觉
    TeethGrinding = 10021,  //刷牙
}

/// <summary>
/// Behavior IDs that play a sound; they share one switch with EnumLodger_ApartmentBehaviorId.
/// </summary>
public enum EnumLodger_GoApartmentBehaviorId
{
    Shower = 10003,         //泡澡
    Dog = 10006,
}
