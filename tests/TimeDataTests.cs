/*
 * Checks seconds carrying into and borrowing from the five-hour day, and TimeDiff's symmetry.
 */
using Xunit;

public class TimeDataTests
{
    [Fact]
    public void SecondsCarryIntoTheFiveHourDayAndBorrowWhenNegative()
    {
        var time = new TimeData(0, 0, 0, 4, 59, 30);
        // 4:59:30 + 45 s = 5:00:15, which is day 1 at 0:0:15.
        time.AddSecond(45);
        Assert.Equal("0-0-1 0:0:15", time.TimeString);

        // 0:0:15 − 61 s borrows the day back.
        time.AddSecond(-61);
        Assert.Equal("0-0-0 4:59:14", time.TimeString);
    }

    [Fact]
    public void TimeDiffIsTheAbsoluteDifference()
    {
        var a = new TimeData(0, 0, 1, 2);
        var b = new TimeData(0, 0, 0, 0, 0, 10);
        // One day plus two hours is 18000 + 7200 = 25200 s.
        Assert.Equal(25200 - 10, a.TimeDiff(b).TotalSeconds);
        Assert.Equal(a.TimeDiff(b).TimeString, b.TimeDiff(a).TimeString);
    }
}
