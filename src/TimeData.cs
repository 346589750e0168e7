/// <summary>
/// Holds an in-game calendar with 60-second minutes, 60-minute hours, 5-hour days, 30-day months
/// and 12-month years. Each Add method adds to its field and normalizes it, carrying or borrowing
/// into the next larger unit. It calls that larger unit with eventHandle false, so one outer call
/// raises onTimeChanged at most once. AddSecond has no flag and raises the event on every call. The
/// Total properties flatten the fields through the same unit sizes. The event is not serialized, so
/// a deserialized instance raises nothing until RegisterEvent is called again.
/// </summary>
[System.Serializable]
public class TimeData
{
    public enum TimeType
    {
        Second, Minute, Hour, Day, Month, Year
    }

    [System.NonSerialized]
    protected UnityEngine.Events.UnityEvent onTimeChanged;

    public int Year { get; private set; }
    public int Month { get; private set; }
    public int Day { get; private set; }
    public int Hour { get; private set; }
    public int Minute { get; private set; }
    public int Second { get; private set; }

    public int TotalSeconds
    {
        get
        {
            // Day 1, Hour 2 and nothing else gives (2 + 1×5) × 60 × 60 = 25200.
            return Second + ((Minute + ((Hour + ((Day + ((Month + (Year * 12)) * 30)) * 5)) * 60)) * 60);
        }
    }
    public int TotalMinutes
    {
        get
        {
            return Minute + (Hour + (Day + (Month + Year * 12) * 30) * 5) * 60;
        }
    }
    public int TotalHours
    {
        get
        {
            return Hour + (Day + (Month + Year * 12) * 30) * 5;
        }
    }
    public int TotalDays
    {
        get
        {
            return Day + (Month + Year * 12) * 30;
        }
    }
    public int TodaySeconds
    {
        get
        {
            return Second + (Minute + Hour * 60) * 60;
        }
    }
    public bool IsNight
    {
        get
        {
            // Hours 0 and 4 are night, which is two of the five hours in each day.
            return (Hour == 0 || Hour == 4);
        }
    }
    public bool IsEmpty
    {
        get
        {
            // Second is left out, so a time of only a few seconds still counts as empty.
            return (Year == 0 && Month == 0 && Day == 0 && Hour == 0 && Minute == 0);
        }
    }
    public string TimeString
    {
        get
        {
            // Fields are printed without padding, so 1-2-3 4:5:6 is a possible result.
            return string.Format("{0:D}-{1:D}-{2:D} {3:D}:{4:D}:{5:D}", Year, Month, Day, Hour, Minute, Second);
        }
    }

    public TimeData(int year, int month, int day, int hour = 0, int minute = 0, int second = 0)
    {
        Year = year;
        Month = month;
        Day = day;
        Hour = hour;
        Minute = minute;
        Second = second;
    }

    public TimeData(TimeData timeData)
    {
        Year = timeData.Year;
        Month = timeData.Month;
        Day = timeData.Day;
        Hour = timeData.Hour;
        Minute = timeData.Minute;
        Second = timeData.Second;
    }

    public void RegisterEvent(UnityEngine.Events.UnityEvent timeEvent)
    {
        onTimeChanged = timeEvent;
    }

    public TimeData TimeDiff(TimeData other)
    {
        // The direction is dropped, and the absolute gap is rebuilt by carrying it up from zero.
        // For example, 3700 seconds becomes Hour 1, Minute 1, Second 40.
        int deltaTime = other.TotalSeconds - TotalSeconds;
        if (deltaTime < 0) deltaTime *= -1;
        TimeData temp = new TimeData(0, 0, 0, 0, 0, 0);
        temp.AddSecond(deltaTime);

        return temp;
    }

    public void AddSecond(int time)
    {
        Second += time;
        if (Second >= 60)
        {
            AddMinute(Second / 60, false);
            Second %= 60;
        }
        else if (Second < 0)
        {
            if (Second % 60 == 0)
            {
                AddMinute(Second / 60, false);
                Second = 0;
            }
            else
            {
                AddMinute((Second / 60) - 1, false);
                Second = 60 - ((-Second) % 60);
            }
        }

        if (onTimeChanged != null) onTimeChanged.Invoke();
    }
    public void AddMinute(int time, bool eventHandle = true)
    {
        Minute += time;
        if (Minute >= 60)
        {
            AddHour(Minute / 60, false);
            Minute %= 60;
        }
        else if (Minute < 0)
        {
            if (Minute % 60 == 0)
            {
                AddHour(Minute / 60, false);
                Minute = 0;
            }
            else
            {
                AddHour((Minute / 60) - 1, false);
                Minute = 60 - ((-Minute) % 60);
            }
        }

        if (onTimeChanged != null && eventHandle) onTimeChanged.Invoke();
    }
    public void AddHour(int time, bool eventHandle = true)
    {
        Hour += time;
        // The carry is at 5 because a day has five hours: Hour 3 + 4 = 7 becomes Day + 1, Hour 2.
        if (Hour >= 5)
        {
            AddDay(Hour / 5, false);
            Hour %= 5;
        }
        else if (Hour < 0)
        {
            if (Hour % 5 == 0)
            {
                AddDay(Hour / 5, false);
                Hour = 0;
            }
            else
            {
                AddDay((Hour / 5) - 1, false);
                Hour = 5 - ((-Hour) % 5);
            }
        }

        if (onTimeChanged != null && eventHandle) onTimeChanged.Invoke();
    }
    public void AddDay(int time, bool eventHandle = true)
    {
        Day += time;
        if (Day >= 30)
        {
            AddMonth(Day / 30, false);
            Day %= 30;
        }
        else if (Day < 0)
        {
            if (Day % 30 == 0)
            {
                AddMonth(Day / 30, false);
                Day = 0;
            }
            else
            {
                AddMonth((Day / 30) - 1, false);
                Day = 30 - ((-Day) % 30);
            }
        }

        if (onTimeChanged != null && eventHandle) onTimeChanged.Invoke();
    }
    public void AddMonth(int time, bool eventHandle = true)
    {
        Month += time;
        if (Month >= 12)
        {
            AddYear(Month / 12, false);
            Month %= 12;
        }
        // After the carry above, Month is already in 0..11, so this branch is reached only by a
        // negative sum.
        if (Month < 0)
        {
            if (Month % 12 == 0)
            {
                AddYear(Month / 12, false);
                Month = 0;
            }
            else
            {
                AddYear((Month / 12) - 1, false);
                Month = 12 - ((-(Month)) % 12);
            }
        }

        if (onTimeChanged != null && eventHandle) onTimeChanged.Invoke();
    }
    public void AddYear(int time, bool eventHandle = true)
    {
        // Year is not normalized and can become negative.
        Year += time;

        if (onTimeChanged != null && eventHandle) onTimeChanged.Invoke();
    }

    public TimeData TimeChanged(int seconds)
    {
        // The copy has no event registered, so advancing it notifies nobody.
        TimeData temp = new TimeData(Year, Month, Day, Hour, Minute, Second);
        temp.AddSecond(seconds);
        // Each field of the result holds the whole difference in that unit's total, not a
        // normalized time; the constructor keeps the values as given. At 4:59:30, adding 60
        // seconds gives Day 1, Hour 1, Minute 1, Second 60.
        temp = new TimeData(0, 0,
            temp.TotalDays - TotalDays, temp.TotalHours - TotalHours,
            temp.TotalMinutes - TotalMinutes, temp.TotalSeconds - TotalSeconds);
        return temp;
    }
    public int SecondsToNextTime(int timeIndex)
    {
        int minteToNextTime = 0;
        int secondsToNextTime = 0;


        // Exactly on the target hour with zero minutes and seconds, the result is 0.
        if (Hour == timeIndex && Minute == 0 && Second == 0)
        {
            return 0;
        }

        // At or past the target hour, the target moves to the same hour of the next day, 5 hours
        // on.
        if (Hour >= timeIndex)
        {
            timeIndex += 5;
        }

        int hourToNextTime = timeIndex - Hour - 1;
        minteToNextTime = 60 - Minute - 1;
        secondsToNextTime = 60 - Second;

        // Counts the remaining full hours and minutes plus the seconds left in the current minute.
        // Hour 1, 30:00 to timeIndex 3 gives (1×60 + 29)×60 + 60 = 5400.
        return (hourToNextTime * 60 + minteToNextTime) * 60 + secondsToNextTime;
    }
}
