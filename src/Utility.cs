/*
 * Static helpers: seeded random draws, number and date conversion, a serialization deep copy, list
 * shuffles, week numbering, scene-object helpers for activity, parenting, layers and sorting, a
 * square-ring cell walk, a number-to-Chinese-numeral converter and ICMP ping checks. Most random
 * helpers use a caller's System.Random; GetRandomList makes its own.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Serialization;

public static class Utility
{
    #region Tool

    /// <summary>
    /// Gives a value in [aMin, aMax) through the remainder of a non-negative Next(); for example, 1
    /// and 5 give 1 to 4. Equal bounds return aMin.
    /// </summary>
    public static int Random(this System.Random random, int aMin, int aMax)
    {
        int offset;
        if (aMax - aMin == 0)
        { offset = aMin; }
        else
        { offset = aMin + random.Next() % (aMax - aMin); }
        return offset;
    }

    public static float Random(this System.Random random, float aMin, float aMax)
    {
        float offset;
        if (aMax - aMin == 0)
        { offset = aMin; }
        else
        {
            offset = aMin + (float)random.NextDouble() * (aMax - aMin);
        }
        return offset;
    }

    public static bool RandomValid(System.Random random, int aMin, int aMax, int chance)
    {
        // True when the draw is at most chance; for example, bounds 0 and 100 with chance 30
        // accept 31 of the 100 possible values.
        return Random(random,aMin,aMax) <= chance;
    }

    public static bool RandomValid(System.Random random, float aMin, float aMax, float chance)
    {
        return Random(random, aMin, aMax) <= chance;
    }

    static string FormatNumber(long num)
    {
        // Keeps three significant digits. Worked: 123456 gives f 1000, so 123000 prints "123K";
        // 1234567 becomes 1230000, "1.23M"; 999 keeps f at 1 and prints "999".
        long f = (long)Math.Pow(10, (int)Math.Max(0, Math.Log10(num) - 2));
        num = (num / f) * f;
        if (num >= 1000000000)
            return (num / 1000000000D).ToString("0.##") + "B";
        if (num >= 1000000)
            return (num / 1000000D).ToString("0.##") + "M";
        if (num >= 1000)
            return (num / 1000D).ToString("0.##") + "K";
        return num.ToString("#,0");
    }

    public static DateTime FromUnixTime(uint inUnixTime)
    {
        // Counts seconds from the Unix epoch; the result has unspecified DateTimeKind, so no
        // time-zone conversion is made.
        DateTime dtime = new DateTime(1970, 1, 1);
        dtime = dtime.AddSeconds(inUnixTime);
        return dtime;
    }

    public static T DeepClone<T>(T source)
    {
        // The type check runs first, so a non-serializable T throws even when source is null.
        if(!typeof(T).IsSerializable)
        {
            throw new ArgumentException("The type must be serializable.", "source");
        }

        if(object.ReferenceEquals(source, null))
        {
            return default(T);
        }

        // Round-trips through an in-memory BinaryFormatter stream; every object reachable from
        // source must be serializable or Serialize throws.
        IFormatter formatter = new BinaryFormatter();
        Stream stream = new MemoryStream();
        using (stream)
        {
            formatter.Serialize(stream, source);
            stream.Seek(0, SeekOrigin.Begin);
            return (T)formatter.Deserialize(stream);
        }
    }

    /// <summary>
    /// 判断参数是否包含在指定的位数bit中 1为包含 大端存储
    /// </summary>
    public static bool ContainBinary(int number, int pos)
    {
        return (number & (1 << pos)) != 0;
    }

    public static void LogError(string log)
    {
        // Throws instead of logging, so execution stops unless a caller catches it.
        throw new Exception(log);
    }

    /// <summary>
    /// Returns the smallest power of two not below num and its exponent; 5 gives 8 with power 3,
    /// and 1 or less gives 1 with power 0.
    /// </summary>
    public static int GetMinPowerOf2(int num, out int power)
    {
        int ret = 1;
        power = 0;
        while (ret < num)
        {
            ret *= 2;
            power++;
        }
        return ret;
    }

    public static Vector2 ChangeArrayToVector(float[] array)
    {
        // Arrays shorter than two yield Vector2.zero; extra elements are ignored.
        if (array.Length > 1)
        {
            return new Vector2(array[0], array[1]);
        }
        else
        {
            return Vector2.zero;
        }
    }

    public static void Shuffle<T>(System.Random rand, ref List<T> list)
    {
        // Each element goes to a random index in [0, Count]. The first element is then moved
        // again; Remove deletes the first equal value, and an empty list is left empty.
        List<T> cloneList = new List<T>();
        foreach (var e in list)
        {
            cloneList.Insert(rand.Next(0, cloneList.Count + 1), e);
        }
        if (list.Count > 0)
        {
            cloneList.Remove(list[0]);
            cloneList.Insert(rand.Next(0, cloneList.Count + 1), list[0]);
        }
        // Only the caller's reference changes; the original list object keeps its order.
        list = cloneList;
    }

    /// <summary>
    /// Weeks run Monday to Sunday, and week 1 holds January 1. Worked, for a year starting on a
    /// Wednesday: firstWeekDayNum is 5, so days 1 to 5 are week 1, day 6 (theDays 1) and day 12
    /// (theDays 7) are week 2, and day 13 is week 3.
    /// </summary>
    public static int GetWeekOrderOfDate(DateTime Date, bool lastWeekAsFirst = false)
    {
        int year = Date.Year;
        DateTime firstDateOfMonth = new DateTime(year, 1, 1);

        //计算从1月1日到该日期的总天数，最后一周可以不是7天
        int beginWeekday = System.Convert.ToInt32(firstDateOfMonth.DayOfWeek);
        if (firstDateOfMonth.DayOfWeek == DayOfWeek.Sunday)
        {
            beginWeekday = 7;
        }

        //设置第一周包含1月1日
        int firstWeekDayNum = 8 - beginWeekday;
        int theDays = Date.DayOfYear - firstWeekDayNum;

        //根据标准计算周序，判断最后周是否超过一周，否则归为上一年最后一周
        if (!lastWeekAsFirst)
        {
            if (theDays > 0)
            {
                int week;
                if (theDays % 7 == 0)
                    week = theDays / 7;
                else
                    week = theDays / 7 + 1;
                return week + 1;
            }
            else//归为第一周
                return 1;
        }//根据严格标准计算
        else
        {
            DateTime lastWeekdate = new DateTime(year + 1, 1, 1).AddDays(-1);
            // lastWeekday is the day of the year of the final Sunday; later dates return 1, as the
            // first week of next year.
            int lastWeekday = (DateTime.IsLeapYear(year) ? 366 : 365) - System.Convert.ToInt32(lastWeekdate.DayOfWeek);
            if (theDays > 0)
            {
                if (lastWeekday >= Date.DayOfYear)
                {
                    int week;
                    if (theDays % 7 == 0)
                        week = theDays / 7;
                    else
                        week = theDays / 7 + 1;
                    return week + 1;
                }
                else//归为下年第一周
                    return 1;
            }
            else//归为第一周
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// 转换为时间戳
    /// </summary>
    public static long SecondsToStamp(int seconds)
    {
        // Ten million per second matches the 100-nanosecond ticks of DateTime and TimeSpan; the
        // long literal keeps the product from overflowing int.
        return seconds * 10000000L;
    }

    /// <summary>
    /// 时间戳转换为秒
    /// </summary>
    public static float StampToSeconds(long stamp)
    {
        return stamp / 10000000f;
    }

    #endregion Tool

    #region UIUtility

    public static void SetActive(GameObject inGameObject, bool inIsActive)
    {
        if (inGameObject == null)
        {
            return;
        }
        // Calls SetActive only on a real change and ignores a null object.
        if (inGameObject.activeSelf != inIsActive)
        {
            inGameObject.SetActive(inIsActive);
        }
    }

    public static void SetParent(Transform child, Transform parent)
    {
        // After reparenting, local position becomes zero and local scale one; rotation is kept.
        child.SetParent(parent);
        child.localPosition = Vector3.zero;
        child.localScale = Vector3.one;
    }

    public static void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;

        for (int i = 0; i < go.transform.childCount; i++)
        {
            Transform child = go.transform.GetChild(i);

            // Recurses through every descendant, so the whole hierarchy shares the layer.
            SetLayer(child.gameObject, layer);
        }
    }

    public static void SetSorting(GameObject go, int sort)
    {
        // Without arguments GetComponentsInChildren includes this object and skips inactive
        // children.
        SpriteRenderer[] srs = go.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in srs)
        {
            sr.sortingOrder = sort;
        }
    }

    #endregion UIUtility

    /// <summary>
    /// Lists the cells on the square ring at distance range around the truncated position: from the
    /// bottom-middle cell rightward, up the right side, left across the top, down the left side and
    /// back along the bottom. For range 1 around (0,0): (0,-1), (1,-1), (1,0), (1,1), (0,1),
    /// (-1,1), (-1,0), (-1,-1); range 1 or more gives 8 times range cells.
    /// </summary>
    public static List<Vector2> GetAroundPositionInSquare(Vector2 position, int range)
    {
        List<Vector2> positions = new List<Vector2>();
        int x = (int)position.x;
        int y = (int)position.y;

        positions.Add(new Vector2(x, y-range));

        for (int i = 1; i <= range - 1; ++i)
        {
            positions.Add(new Vector2(x + i, y - range));
        }

        for (int i = 0; i < range * 2 + 1; ++i)
        {
            positions.Add(new Vector2(x + range, y - range + i));
        }

        for (int i = 1; i < range * 2; ++i)
        {
            positions.Add(new Vector2(x + range - i, y + range));
        }

        for (int i = 0; i < range * 2 + 1; ++i)
        {
            positions.Add(new Vector2(x - range, y + range - i));
        }

        for (int i = 1; i <= range - 1; ++i)
        {
            positions.Add(new Vector2(x - range + i, y - range));
        }
        
        return positions;
    }

    public static float FloatArraySum(this float[] array, int size = 0)
    {
        float num = 0;
        // A size of zero or less, or past the end, sums the whole array.
        if (size <= 0 || size > array.Length)
        {
            size = array.Length;
        }
        for (int i = 0; i < size; ++i)
        {
            num += array[i];
        }
        return num;
    }

    public static List<int> GetRandomList(List<int> myList)
    {
        System.Random ran = new System.Random();
        int index = 0;
        int temp = 0;
        for (int i = 0; i < myList.Count; i++)
        {
            //乱序生成一个数做为下标 此方法是直接取当前下标的值  
            index = ran.Next(0, myList.Count);
            // Swaps in place, so the caller's list itself changes and is returned.
            if (index != i)
            {
                temp = myList[i];
                myList[i] = myList[index];
                myList[index] = temp;
            }
        }
        return myList;
    }

    public static string GetChineseWordByNumber(int number)
    {
        // Splits into tens and units; for example, 23 gives "二十三", 20 gives "二十" and 11 gives "十一".
        if (number > 10)
        {
            string tens = number / 10 == 1 ? "" : GetChineseWordByNumber(number / 10);
            return tens + "十" + (number % 10 == 0 ? "" : GetChineseWordByNumber(number % 10));
        }
        // Negative numbers reach the default case, which returns a fixed message string instead of
        // a numeral.
        switch (number)
        {
            case 10:
            case 0:
                return "十";
            case 1:
                return "一";
            case 2:
                return "二";
            case 3:
                return "三";
            case 4:
                return "四";
            case 5:
                return "五";
            case 6:
                return "六";
            case 7:
                return "七";
            case 8:
                return "八";
            case 9:
                return "九";
            default:
                return "只支持1-99的数字";
        }
    }

    public static bool PingIpOrDomainName(string strIpOrDName)
    {
        try
        {
            // Sends one ICMP echo with an empty payload, no fragmentation and a 120-millisecond
            // timeout; any status other than Success, or any exception, yields false.
            System.Net.NetworkInformation.Ping objPingSender = new System.Net.NetworkInformation.Ping();
            System.Net.NetworkInformation.PingOptions objPinOptions = new System.Net.NetworkInformation.PingOptions();
            objPinOptions.DontFragment = true;
            string data = "";
            byte[] buffer = System.Text.Encoding.UTF8.GetBytes(data);
            int intTimeout = 120;//ping的时间  
            System.Net.NetworkInformation.PingReply objPinReply = objPingSender.Send(strIpOrDName, intTimeout, buffer, objPinOptions);
            string strInfo = objPinReply.Status.ToString();//返回的状态  
            if (strInfo == "Success")
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

    public static bool MyPing(string url)
    {
        bool rel = true;
        System.Net.NetworkInformation.Ping p1 = new System.Net.NetworkInformation.Ping();
        try
        {
            // Uses the Ping defaults for timeout and payload; a failed status or an exception
            // returns false.
            System.Net.NetworkInformation.PingReply pr = p1.Send(url);
            if (pr.Status != System.Net.NetworkInformation.IPStatus.Success)
            {
                rel = false;
            }
        }
        catch (Exception)
        {
            rel = false;
        }
        return rel;
    }
}
