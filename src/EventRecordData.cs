/// <summary>
/// Serializable record of an event ID, day, chosen option and choices.
/// </summary>
[System.Serializable]
public class EventRecordData
{
    public int eventID;
    public int day;
    public int choice;
    public int[] choices;
}
