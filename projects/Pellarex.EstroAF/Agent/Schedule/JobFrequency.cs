/*
 * Enumerates how often a scheduled job repeats, from every minute up to once a month, with Unknown
 * as zero.
 */
namespace Pellarex.Agent.Schedule
{
    public enum JobFrequency : int
    {
        Unknown = 0,
        OneMinute = 1,
        TwoMinutes = 2,
        ThreeMinutes = 3,
        FourMinutes = 4,
        FiveMonutes = 5,
        SixMinutes = 6,
        SevenMinutes = 7,
        HeightMinutes = 8,
        NineMinutes = 9,
        TenMinutes = 10,
        ElevenMinutes = 11,
        TwelveMinutes = 12,
        ThirteenMinutes = 13,
        FourteenMinutes = 14,
        FifteenMinutes = 15,
        /// <summary>
        /// Up to FifteenMinutes each value equals its minute count; from here the values run on
        /// consecutively from 100 instead.
        /// </summary>
        HalfHour = 100,
        OneHour = 101,
        OneHourAndHalf = 102,
        TwoHour = 103,
        ThreeHour = 104,
        SixHour = 105,
        HalfDay = 106,
        OneAtDay = 107,
        OneAtWeek = 108,
        OneAtMonth = 109
    }
}
