/*
 * Extension methods that widen a RangeCondition so it covers a given value. Each method sorts the
 * value into Int, Double or Decimal through DBHelper.GetDbColumnType. It then converts both the
 * value and the current bound to long, double or decimal. The bound is replaced when it is null or
 * when the new value reaches past it. Null values are ignored, and so is any other data type.
 */
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.EstroAF.WPF.Core
{
    public static class RangeConditionExt
    {
        /// <summary>
        /// Example: with MaxValue 5 and value 7 as an int, the Int case compares 7 &gt;= 5 and
        /// stores 7L. An equal value is also stored again, now converted to the case's type.
        /// </summary>
        public static void SetMaxValueIfGrater(this RangeCondition cond, object value)
        {
            if (value == null)
            {
                return;
            }

            var valueType = DBHelper.GetDbColumnType(value.GetType());
            switch (valueType)
            {
                case DataType.Int:
                    {
                        var newValue = Convert.ToInt64(value);
                        // The current bound is converted before the null check, and Convert turns
                        // null into 0. A null bound is still replaced, because of the explicit
                        // null test.
                        var curValue = Convert.ToInt64(cond.MaxValue);
                        if (cond.MaxValue == null || newValue >= curValue)
                        {
                            cond.MaxValue = newValue;
                        }

                        break;
                    }
                case DataType.Double:
                    {
                        var newValue = Convert.ToDouble(value);
                        var curValue = Convert.ToDouble(cond.MaxValue);
                        if (cond.MaxValue == null || newValue >= curValue)
                        {
                            cond.MaxValue = newValue;
                        }

                        break;
                    }
                case DataType.Decimal:
                    {
                        var newValue = Convert.ToDecimal(value);
                        var curValue = Convert.ToDecimal(cond.MaxValue);
                        if (cond.MaxValue == null || newValue >= curValue)
                        {
                            cond.MaxValue = newValue;
                        }

                        break;
                    }
            }
        }
        /// <summary>
        /// This mirrors SetMaxValueIfGrater using &lt;=. Example: with MinValue 2.5 and value 1.0
        /// as a double, 1.0 &lt;= 2.5, so MinValue becomes 1.0.
        /// </summary>
        public static void SetMinValueIfSmaller(this RangeCondition cond, object value)
        {
            if (value == null)
            {
                return;
            }

            var valueType = DBHelper.GetDbColumnType(value.GetType());
            switch (valueType)
            {
                case DataType.Int:
                    {
                        var newValue = Convert.ToInt64(value);
                        // A MinValue that holds a different type is converted to the case's type
                        // for the comparison, so a stored 3.0 compares as 3L in the Int case.
                        var curValue = Convert.ToInt64(cond.MinValue);
                        if (cond.MinValue == null || newValue <= curValue)
                        {
                            cond.MinValue = newValue;
                        }

                        break;
                    }
                case DataType.Double:
                    {
                        var newValue = Convert.ToDouble(value);
                        var curValue = Convert.ToDouble(cond.MinValue);
                        if (cond.MinValue == null || newValue <= curValue)
                        {
                            cond.MinValue = newValue;
                        }

                        break;
                    }
                case DataType.Decimal:
                    {
                        var newValue = Convert.ToDecimal(value);
                        var curValue = Convert.ToDecimal(cond.MinValue);
                        if (cond.MinValue == null || newValue <= curValue)
                        {
                            cond.MinValue = newValue;
                        }

                        break;
                    }
            }
        }
    }
}
