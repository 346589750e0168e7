/// <summary>
/// Serializable state of one apartment room: its index and level, the current lodger (zero or less
/// means empty), a day counter and a maintenance counter. Changing the lodger resets the day
/// counter, UseOneDay advances it by one, and maintenance is required once MainTainDays reaches 2.
/// </summary>
[System.Serializable]
public class ApartmentRoomData
{
    public int MainTainDays;
    public int Days
    {
        get;
        set;
    }

    public int Index
    {
        get;
        private set;
    }

    public int Level
    {
        get;
        private set;
    }

    public bool MainTainRequire
    {
        get
        {
            return MainTainDays >= 2;
        }
    }

    public bool IsEmpty
    {
        get
        {
            return Lodger <= 0;
        }
    }

    public int Lodger
    {
        get;
        set;
    }

    public ApartmentRoomData(int index, int level)
    {
        this.Index = index;
        this.Level = level;
    }

    public void UseOneDay()
    {
        this.Days++;
    }

    public void ChangeLodger(int lodger)
    {
        this.Lodger = lodger;
        ResetDays();
    }

    public void ResetDays()
    {
        Days = 0;
    }

    public void ChangeLevel(int level)
    {
        if (this.Level != level)
            this.Level = level;
    }
}
