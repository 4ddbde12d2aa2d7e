/*
 * Pairs a date with an integer hour count in a small internal value type.
 */
using System;

namespace Pellarex.TimeSheet
{
	internal struct DateOre
	{
		public DateTime Data { get; set; }

		public int Ore { get; set; }
	}
}
