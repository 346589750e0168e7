/// <summary>
/// Effect kinds applied by ActionManager.TakeEffect.
/// </summary>
public enum EnumEffect
{
    /// <summary>
    /// Members carry no explicit values, so each takes its position from 0: AddAvailableClerk is 0
    /// and WorldEventChoiceSet is 23. Inserting, removing or reordering a member changes the number
    /// of every member after it, so any stored or compared number would then name a different
    /// effect.
    /// </summary>
    AddAvailableClerk,
    AllLodgersSatisfactionChange,
    ApartmentGarbageClear,
    ApartmentStopWork,
    MoneyChangePercent,
    MoneyChangeValue,
    SpecificAgeLodgerSatisfactionChange,
    SpecificDietLodgerSatisfactionChange,
    SpecificHygieneLodgerSatisfactionChange,
    SpecificIncomeLodgerSatisfactionChange,
    SpecificLodgerKeepOut,
    SpecificLodgerLeaveApartment,
    SpecificLodgerSatisfactionChange,
    SpecificSexLodgerKeepOut,
    SpecificSexLodgerSatisfactionChange,
    SpecificShoppingLodgerSatisfactionChange,
    SpecificTypeLodgerSatisfactionChange,
    SpecificWorkRestLodgerSatisfactionChange,
    StoryEventChoiceSet,
    TutorialNextStep,
    UnlockLodgerWish,
    UnlockWorkPosition,
    UnlockWorldMap,
    WorldEventChoiceSet,
}
