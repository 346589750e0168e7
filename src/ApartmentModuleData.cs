[System.Serializable]
public class ApartmentModuleData
{
    public int moduleID;
    public int itemID;
    public int param;

    /// <summary>
    /// Excluded from serialization, so a purchase in progress is never written to the save and
    /// reloads as false.
    /// </summary>
    [System.NonSerialized]
    public bool purchasing;
}
