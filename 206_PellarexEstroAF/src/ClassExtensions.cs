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
                // FindSystemTimeZoneById throws TimeZoneNotFoundException if this Windows zone id
                // is missing on the machine.
                var timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById("W. Europe Standard Time");
                return TimeZoneInfo.ConvertTimeFromUtc(instance, timeZoneInfo);
            }
            return instance;
        }
    }
}
