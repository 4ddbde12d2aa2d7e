/*
 * Scores a value as its percentage position between Min and Max, reading dates as elapsed time and
 * the Decimal, Double and Int types as decimals. It returns -1 when no score can be computed.
 */
using System;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
	/// <summary>
	/// 當屬性的值有寫入則觸發
	/// </summary>
	public class DataCondition : RangeCondition
    {
        internal DataCondition()
        {
        }

        /// <summary>
        /// Evaluate。求出evaluate得百分比值，使用百分率表達evaluate(value)/this.MaxValue
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public override decimal Evaluate(object value)
        {
            if (value == null)
                return -1M;
            // A missing bound gives -1 instead of a conversion failure further down.
            if (this.Max == null || this.Min == null)
                return -1M;
            // Equal bounds would make the divisor zero, so they are reported as -1 before any
            // division.
            if (this.Max.Equals(this.Min))
                return -1M;
            CheckLimit(value);
			switch (this.DataType)
			{
                case DataType.Date:
					DateTime a = Convert.ToDateTime(this.Min);
					DateTime b = Convert.ToDateTime(this.Max);
					DateTime c = Convert.ToDateTime(value);
					TimeSpan d = Convert.ToDateTime(b) - Convert.ToDateTime(a);
					// This uses ticks and decimal division, so partial days count. Example:
					// Min Jan 1, Max Jan 11, value Jan 4 gives 100*3/10 = 30.
					return 100M * (c - a).Ticks / d.Ticks;
                case DataType.Decimal:
                case DataType.Double:
                case DataType.Int:
					decimal f = Convert.ToDecimal(this.Min);
					decimal m = Convert.ToDecimal(this.Max);
					decimal x = Convert.ToDecimal(value);
					// Example: Min 10, Max 20, value 15 gives 100*5/10 = 50; the formula does not
					// itself cap values outside the range, so 25 would give 150.
					return (100M) * (x - f) / (m-f);
				default:
					return -1M;
			}
		}
	}
}
