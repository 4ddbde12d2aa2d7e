using System;

namespace Pellarex.EstroAF
{
    public static class ClassExtensions
    {
        /// <summary>
        /// Only UTC values are converted; Local and Unspecified values are returned unchanged.
        /// </summary>
        public static DateTime ToIt(this DateTime instance)
        {
            if (instance.Kind == DateTimeKind.Utc)
            {
                TimeZoneInfo.GetSystemTimeZones();
                // Windows knows the Italian zone by its Windows id; Mono on Linux by its IANA id.
                TimeZoneInfo timeZoneInfo;
                try
                {
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                }
                catch (TimeZoneNotFoundException)
                {
                    timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("Europe/Rome");
                }
                return TimeZoneInfo.ConvertTimeFromUtc(instance, timeZoneInfo);
            }
            return instance;
        }
    }
}
