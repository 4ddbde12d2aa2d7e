using System;
using Pellarex.EstroAF;

namespace Configurator
{
	/// <summary>
	/// Formats a date with the user's "Data" FormatInfo: date and time together, for the session
	/// and agent screens.
	/// </summary>
	public static class DateTimeFormatExtensions
	{
		public static string ToLongFormat(this DateTime value, FormatInfo formatInfo)
		{
			return value.ToString(formatInfo.ShortDatePattern + " " + formatInfo.ShortTimePattern);
		}
	}
}
