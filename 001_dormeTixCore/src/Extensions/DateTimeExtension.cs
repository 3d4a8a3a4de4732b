using System;
using dormeTix.Core.Types;

namespace dormeTix.Core.Extensions
{
    public static class DateTimeExtension
    {
        /// <summary>
        /// Sets every part finer than unit to its lowest value and keeps Kind. For example,
        /// 2024-05-17 10:15:30 truncated to Day gives 2024-05-17 00:00:00. None gives
        /// DateTime.MinValue for every input, and units finer than the 100-ns tick change nothing.
        /// </summary>
        public static DateTime Truncate(this DateTime dateTime, DateTimeUnit unit)
        {
            switch (unit)
            {
                case DateTimeUnit.None:
                    return DateTime.MinValue;
                case DateTimeUnit.Year:
                    return new DateTime(dateTime.Year, 1, 1, 0, 0, 0, dateTime.Kind);
                case DateTimeUnit.Month:
                    return new DateTime(dateTime.Year, dateTime.Month, 1, 0, 0, 0, dateTime.Kind);
            }
            long ticks;
            switch (unit)
            {
                case DateTimeUnit.Day: ticks = TimeSpan.TicksPerDay; break;
                case DateTimeUnit.Hour: ticks = TimeSpan.TicksPerHour; break;
                case DateTimeUnit.Minute: ticks = TimeSpan.TicksPerMinute; break;
                case DateTimeUnit.Second: ticks = TimeSpan.TicksPerSecond; break;
                case DateTimeUnit.Millisecond100: ticks = 1000000; break;
                case DateTimeUnit.Millisecond10: ticks = 100000; break;
                case DateTimeUnit.Millisecond: ticks = TimeSpan.TicksPerMillisecond; break;
                case DateTimeUnit.Microsecond100: ticks = 1000; break;
                case DateTimeUnit.Microsecond10: ticks = 100; break;
                case DateTimeUnit.Microsecond: ticks = 10; break;
                default: return dateTime;
            }
            return new DateTime(dateTime.Ticks - dateTime.Ticks % ticks, dateTime.Kind);
        }
    }
}
