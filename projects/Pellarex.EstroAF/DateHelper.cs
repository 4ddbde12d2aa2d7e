using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Bounds of the month, year and week of a date. Results carry no time of day; weeks run from
    /// Monday to Sunday.
    /// </summary>
    public static class DateHelper
    {
        public static DateTime FirstDayOfMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, 1);
        }

        public static DateTime LastDayOfTheMonth(DateTime date)
        {
            return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
        }

        public static DateTime FirstDayOfYear(DateTime date)
        {
            return new DateTime(date.Year, 1, 1);
        }

        public static DateTime LastDayOfTheYear(DateTime date)
        {
            return new DateTime(date.Year, 12, 31);
        }

        /// <summary>
        /// The Monday of the week holding date, e.g. Thursday 2024-05-16 gives 2024-05-13.
        /// </summary>
        public static DateTime FirstDayOfWeek(DateTime date)
        {
            int daysFromMonday = ((int)date.DayOfWeek + 6) % 7;
            return date.Date.AddDays(-daysFromMonday);
        }

        /// <summary>
        /// The Sunday of the week holding date.
        /// </summary>
        public static DateTime LastDayOfTheWeek(DateTime date)
        {
            return FirstDayOfWeek(date).AddDays(6);
        }

        /// <summary>
        /// The time of day as "HHmmss", e.g. 14:05:09 gives "140509".
        /// </summary>
        public static string ToHMS(DateTime date)
        {
            return date.ToString("HHmmss");
        }

        /// <summary>
        /// True when both values fall on the same day and second; fractions of a second are
        /// ignored, so a file time and the same time stored in the database compare equal.
        /// </summary>
        public static bool IsEqualHMS(DateTime first, DateTime second)
        {
            return first.Date == second.Date
                && first.Hour == second.Hour
                && first.Minute == second.Minute
                && first.Second == second.Second;
        }
    }
}
