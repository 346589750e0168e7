/// <summary>
/// Tutorial steps (GameData._tutorialStep) passed to GameManager.IsTutorial.
/// </summary>
public static class TutorialNode
{
    public const int Dialog_station = 25;
}

public static class TutorialCondition
{
    public const int BuildCoffee32 = 32;
}
