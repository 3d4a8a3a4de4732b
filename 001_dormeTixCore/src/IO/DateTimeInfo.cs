/*
 * Carries date and time parts as plain ints, so a pattern can fill only some of them. The DateTime
 * constructor fills every part, and CompareTo orders values part by part without checking ranges.
 */
using System;

namespace dormeTix.Core.IO;

/// <summary>
/// パターンから読み取った日時の各部分を保持します。パターンに無い部分は 0 のままです。
/// </summary>
public struct DateTimeInfo
{
    public int Year;
    public int Month;
    public int Day;
    public int Hour;
    public int Minute;
    public int Second;
    /// <summary>
    /// Fraction of the second in nanoseconds, from 0 to 999999999; a value made from a DateTime
    /// moves in steps of 100.
    /// </summary>
    public int Nanoseconds;

    /// <summary>すべての部分が 0 の値です。</summary>
    public static readonly DateTimeInfo Empty = new DateTimeInfo();

    /// <summary>
    /// Example: 10:15:30 plus 1234567 ticks gives Second 30 and Nanoseconds 123456700.
    /// </summary>
    public DateTimeInfo(DateTime dateTime)
    {
        Year = dateTime.Year;
        Month = dateTime.Month;
        Day = dateTime.Day;
        Hour = dateTime.Hour;
        Minute = dateTime.Minute;
        Second = dateTime.Second;
        // One tick is 100 ns.
        Nanoseconds = (int)(dateTime.Ticks % TimeSpan.TicksPerSecond) * 100;
    }

    /// <summary>
    /// Compares field by field from Year down to Nanoseconds.
    /// </summary>
    public readonly int CompareTo(DateTimeInfo other)
    {
        int val;
        if ((val = Year.CompareTo(other.Year)) != 0) return val;
        if ((val = Month.CompareTo(other.Month)) != 0) return val;
        if ((val = Day.CompareTo(other.Day)) != 0) return val;
        if ((val = Hour.CompareTo(other.Hour)) != 0) return val;
        if ((val = Minute.CompareTo(other.Minute)) != 0) return val;
        if ((val = Second.CompareTo(other.Second)) != 0) return val;
        // Parts compare in order, so an unset 0 sorts first: Year 2024 with Month 0 comes before
        // 2024-01.
        return Nanoseconds.CompareTo(other.Nanoseconds);
    }

    public static bool operator <(DateTimeInfo x, DateTimeInfo y) => x.CompareTo(y) < 0;

    public static bool operator >(DateTimeInfo x, DateTimeInfo y) => x.CompareTo(y) > 0;
}
