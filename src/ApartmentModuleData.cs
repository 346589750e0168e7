[System.Serializable]
public class ApartmentModuleData
{
    public int moduleID;
    public int itemID;
    public int param;
    public int itemSkin;

    /// <summary>
    /// The skin shown: the chosen skin, or the placed item when none is chosen.
    /// </summary>
    public int Skin
    {
        get { return itemSkin > 0 ? itemSkin : itemID; }
    }

    /// <summary>
    /// Excluded from serialization, so a purchase in progress is never written to the save and
    /// reloads as false.
    /// </summary>
    [System.NonSerialized]
    public bool purchasing;
}
