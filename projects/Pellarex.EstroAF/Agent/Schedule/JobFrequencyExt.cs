/*
 * Advances a DateTime by one scheduling interval given as a JobFrequency and returns the new
 * value, leaving the input unchanged because DateTime is a value type.
 */
using System;
using Pellarex.EstroAF;

namespace Pellarex.Agent.Schedule
{
    public static class JobFrequencyExt
    {
        public static DateTime Add(this DateTime instance, JobFrequency toAdd)
        {
            DateTime result = instance;
            switch (toAdd)
            {
                // For these minute-based members the enum's numeric value is itself used as the
                // number of minutes, so their underlying values must equal their minute counts.
                case JobFrequency.OneMinute:
                case JobFrequency.TwoMinutes:
                case JobFrequency.FiveMonutes:
                case JobFrequency.TenMinutes:
                case JobFrequency.FifteenMinutes:
                    result = instance.AddMinutes((int)toAdd);
                    break;
                case JobFrequency.HalfHour:
                    result = instance.AddMinutes(30);
                    break;
                case JobFrequency.OneHour:
                    result = instance.AddHours(1);
                    break;
                case JobFrequency.OneHourAndHalf:
                    result = instance.AddHours(1.5);
                    break;
                case JobFrequency.TwoHour:
                    result = instance.AddHours(2);
                    break;
                case JobFrequency.ThreeHour:
                    result = instance.AddHours(3);
                    break;
                case JobFrequency.SixHour:
                    result = instance.AddHours(6);
                    break;
                case JobFrequency.HalfDay:
                    result = instance.AddDays(0.5);
                    break;
                case JobFrequency.OneAtDay:
                    result = instance.AddDays(1);
                    break;
                case JobFrequency.OneAtWeek:
                    result = instance.AddDays(7);
                    break;
                case JobFrequency.OneAtMonth:
                    // A month here is a calendar month, so the day is clamped when needed, e.g. 31
                    // January plus one month gives the last day of February.
                    result = instance.AddMonths(1);
                    break;
                default:
                    // Any value not listed above throws instead of returning the input unchanged.
                    throw new NotSupportedException("Job frequency not supported");
            }
            return result;
        }
    }
}
