/*
 * Holds the conditions that decide when formatting actions apply to a cell value.
 * EvaluateCondition compares a value with one or two configured strings using an Operator and
 * reads its action list from XML. TrueCondition always matches. RangeCondition accepts only
 * numeric values and maps a value onto a 0-to-1 scale between MinValue and MaxValue. Each class
 * overrides Evaluate(value, dataType) and ParseClassChild from AbstractEvaluateCondition, so
 * callers test and parse any condition the same way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.XPath;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Configured values are kept as strings and converted to the caller's dataType on every
    /// Evaluate call.
    /// </summary>
    public class EvaluateCondition : AbstractEvaluateCondition
    {
        #region Public Constructors

        //constructor
        public EvaluateCondition()
        {
            // Starts empty so ParseClassChild can append without a null check.
            Actions = new List<AbstractFormatAction>();
        }

        #endregion Public Constructors

        #region Public Properties

        public Operator Operator { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// Upper bound, used only by the Between operator; when blank it is not converted.
        /// </summary>
        public string Value1 { get; set; }

        /// <summary>
        /// Filled by ParseClassChild in XML document order, mixing FormatAction and
        /// FormatInfoAction entries.
        /// </summary>
        public List<AbstractFormatAction> Actions { get; set; }

        #endregion Public Properties

        #region Public Methods

        ///<summary>
        ///Valuta la condizione impostata
        ///</summary>
        ///<param name="value">valore da valutare</param>
        ///<param name="dataType">tipo del valore</param>
        public override bool Evaluate(object value, DataType dataType)
        {
            bool result = false;

            bool isDate = dataType == DataType.Date;

            var cellValue = value;

            // A DBNull cell is replaced by DBHelper.GetDefaultValue for dataType before any
            // comparison, so database nulls are compared as that default instead of being
            // rejected.
            if (value is DBNull)
            {
                cellValue = DBHelper.GetDefaultValue(dataType);
            }

            object otherValue = null;
            object otherValue1 = null;

            // Value is always converted; Value1 only when it holds non-whitespace text.
            otherValue = GetValueByDataType(dataType, this.Value, true);
            if (!string.IsNullOrWhiteSpace(Value1))
            {
                otherValue1 = GetValueByDataType(dataType, this.Value1, true);
            }

            switch (this.Operator)
            {
                // IsEqual receives the configured value first and the cell value second; NotEqual
                // is its plain negation, so a dataType that IsEqual answers with false by default
                // makes NotEqual true.
                case Operator.Equal:
                    return IsEqual(dataType, otherValue, cellValue);
                case Operator.NotEqual:
                    return !IsEqual(dataType, otherValue, cellValue);
                case Operator.Greater:
                case Operator.GreatEqual:
                    // Ordering operators return false unless the cell's runtime type maps through
                    // DBHelper.GetDbColumnType to the requested dataType. Dates compare as
                    // DateTime; every other type, Int and Double included, is converted to
                    // decimal. GreatEqual tries the strict test first and only then equality: cell
                    // 5 against Value "5" gives 5 > 5 false, then 5 == 5 true.
                    if (dataType == DBHelper.GetDbColumnType(cellValue.GetType()))
                    {
                        if (isDate)
                        {
                            result = Convert.ToDateTime(cellValue) > (DateTime)otherValue;
                        }
                        else
                        {
                            result = (decimal)ConvertHelper.ToType(cellValue, typeof(decimal)) > (decimal)ConvertHelper.ToType(otherValue, typeof(decimal));
                        }

                        if (!result && this.Operator == Operator.GreatEqual)
                        {
                            if (isDate)
                            {
                                result = ((DateTime)otherValue == Convert.ToDateTime(cellValue));
                            }
                            else
                            {
                                result = (decimal)ConvertHelper.ToType(cellValue, typeof(decimal)) == (decimal)ConvertHelper.ToType(otherValue, typeof(decimal));
                            }
                        }
                        return result;
                    }
                    else
                    {
                        return false;
                    }

                case Operator.Less:
                case Operator.LessEqual:
                    // Mirror of the Greater branch: cell 3 with Value "7" under Less gives 3 < 7,
                    // true; under LessEqual with Value "3" the strict test fails and the equality
                    // check returns true.
                    if (dataType == DBHelper.GetDbColumnType(cellValue.GetType()))
                    {
                        if (isDate)
                        {
                            result = Convert.ToDateTime(cellValue) < (DateTime)otherValue;
                        }
                        else
                        {
                            result = (decimal)ConvertHelper.ToType(cellValue, typeof(decimal)) < (decimal)ConvertHelper.ToType(otherValue, typeof(decimal));
                        }

                        if (!result && this.Operator == Operator.LessEqual)
                        {
                            if (isDate)
                            {
                                result = ((DateTime)otherValue == Convert.ToDateTime(cellValue));
                            }
                            else
                            {
                                result = (decimal)ConvertHelper.ToType(cellValue, typeof(decimal)) == (decimal)ConvertHelper.ToType(otherValue, typeof(decimal));
                            }
                        }
                        return result;
                    }
                    else
                    {
                        return false;
                    }

                // Matches when the lower-cased cell text contains the lower-cased Value; both
                // dataType and the cell's runtime type must map to String, and a null cell gives
                // false. Example: cell "Alpha Beta" with Value "BETA" becomes "alpha beta"
                // containing "beta", so true.
                case Operator.Like:
                    // Case insensitive

                    return
                        dataType == DataType.String
                        && cellValue != null
                        && DataType.String == DBHelper.GetDbColumnType(cellValue.GetType())
                        && cellValue.ToString().ToLower().Contains(otherValue.ToString().ToLower());

                // Inclusive at both ends: cell 10 with Value "1" and Value1 "10" gives 10 >= 1 and
                // 10 <= 10, true. The date path unboxes cellValue directly as DateTime, while the
                // bounds go through Convert.ToDateTime.
                case Operator.Between:
                    if (dataType == DBHelper.GetDbColumnType(cellValue.GetType()))
                    {
                        if (isDate)
                        {
                            result = (DateTime)cellValue >= Convert.ToDateTime(otherValue) && (DateTime)cellValue <= Convert.ToDateTime(otherValue1);
                        }
                        else
                        {
                            result = (decimal)ConvertHelper.ToType(cellValue, typeof(decimal)) >= (decimal)ConvertHelper.ToType(otherValue, typeof(decimal))
                                && (decimal)ConvertHelper.ToType(cellValue, typeof(decimal)) <= (decimal)ConvertHelper.ToType(otherValue1, typeof(decimal));
                        }
                        return result;
                    }
                    else
                    {
                        return false;
                    }

                // In, NotLike and any other operator throw NotSupportedException.
                case Operator.In:
                    throw new NotSupportedException();

                case Operator.NotLike:
                    throw new NotSupportedException();

                default:
                    throw new NotSupportedException();
            }
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Acts only on a child named exactly EvaluateCondition.Actions and ignores other children.
        /// Each element inside it becomes a FormatAction or FormatInfoAction, chosen by local name,
        /// is parsed by its own Parse and appended in order; any other element name throws.
        /// </summary>
        protected override void ParseClassChild(XElement childProperty)
        {
            if (childProperty.Name == "EvaluateCondition.Actions")
            {
                foreach (XElement item in childProperty.Elements())
                {
                    switch (item.Name.LocalName)
                    {
                        case "FormatAction":
                            FormatAction formatAction = new FormatAction();
                            formatAction.Parse(item);
                            this.Actions.Add(formatAction);
                            break;

                        case "FormatInfoAction":
                            FormatInfoAction formatInfoAction = new FormatInfoAction();
                            formatInfoAction.Parse(item);
                            this.Actions.Add(formatInfoAction);
                            break;

                        default:
                            throw new Exception("Definizione EvaluateCondition: elemento " + item.Name.LocalName + " non riconosciuto");
                    }
                }
            }
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Compares by the declared type, with a null cell value counting as empty text for String.
        /// Int and Double go through Convert, so a boxed int compares with a long; Date, Boolean
        /// and Decimal unbox directly, which throws InvalidCastException unless the boxed type is
        /// exactly that type. Types without a case give false.
        /// </summary>
        private bool IsEqual(DataType type, object value, object otherValue)
        {
            switch (type)
            {
                case DataType.String:
                    return (string)value == ((string)otherValue ?? String.Empty);

                case DataType.Date:
                    return (DateTime)value == (DateTime)otherValue;

                case DataType.Boolean:
                    return (Boolean)value == (Boolean)otherValue;

                case DataType.Int:
                    return Convert.ToInt64(value) == Convert.ToInt64(otherValue);

                case DataType.Double:
                    return Convert.ToDouble(value) == Convert.ToDouble(otherValue);

                case DataType.Decimal:
                    return (Decimal)value == (Decimal)otherValue;

                default:
                    return false;
            }
        }

        #endregion Private Methods
    }

    /// <summary>
    /// Matches every value; Evaluate ignores both arguments.
    /// </summary>
    public class TrueCondition : AbstractEvaluateCondition
    {
        #region Public Constructors

        //constructor
        public TrueCondition()
        {
            this.Actions = new List<FormatAction>();
        }

        #endregion Public Constructors

        #region Public Properties

        public List<FormatAction> Actions { get; set; }

        #endregion Public Properties

        #region Protected Methods

        protected override void ParseClassChild(XElement childProperty)
        {
            if (childProperty.Name == "Actions")
            {
                foreach (XElement item in childProperty.XPathSelectElements("/."))
                {
                }
            }
        }

        #endregion Protected Methods

        #region Public Methods

        public override bool Evaluate(object value, DataType data)
        {
            return true;
        }

        #endregion Public Methods
    }

    /// <summary>
    /// Accepts numeric values and turns them into a fraction of the MinValue to MaxValue span;
    /// Calculate needs both bounds set, and BoundKnown starts false.
    /// </summary>
    public class RangeCondition : AbstractEvaluateCondition
    {
        #region Public Constructors

        public RangeCondition()
        {
            Actions = new List<FormatAction>();
            BoundKnown = false;
        }

        #endregion Public Constructors

        #region Public Properties

        public FormatColorsEnum BarColor { get; set; }

        public List<FormatAction> Actions { get; set; }

        internal object MinValue { get; set; }

        internal object MaxValue { get; set; }

        internal bool BoundKnown { get; set; }

        #endregion Public Properties

        #region Public Methods

        public override bool Evaluate(object value, DataType data)
        {
            if (value == null)
            {
                return false;
            }

            // With DataType.None the type comes from the value's runtime type; Int, Double and
            // Decimal give true, any other type false, as does a null value.
            DataType t = data == DataType.None ? DBHelper.GetDbColumnType(value.GetType()) : data;
            switch (t)
            {
                case DataType.Int:
                case DataType.Double:
                case DataType.Decimal:
                    return true;

                default:
                    return false;
            }
        }
        #endregion Public Methods

        #region Protected Methods

        protected override void ParseClassChild(XElement childProperty)
        {
        }

        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// Returns (value - min) / (max - min) in the arithmetic of the value's runtime type: min
        /// 10, max 20, value 15 gives 5 / 10 = 0.5. Nothing is clamped, so values outside the
        /// bounds give results below 0 or above 1.
        /// </summary>
        public double Calculate(object value)
        {
            double result = 0;
            if (value == null)
            {
                return result;
            }

            // A null value or an unset bound returns 0, as does a runtime type other than Int,
            // Double or Decimal.
            if (MinValue == null || MaxValue == null || value == null)
            {
                return result;
            }

            DataType t = DBHelper.GetDbColumnType(value.GetType());

            switch (t)
            {
                case DataType.Int:
                    Int64 cellValue = Convert.ToInt64(value);
                    // A zero cell returns 0 before the bounds are read, even when zero lies inside
                    // the range: min -10, max 10, value 0 gives 0, not 0.5.
                    if (cellValue == 0)
                    {
                        return 0;
                    }
                    Int64 min = Convert.ToInt64(this.MinValue);
                    Int64 max = Convert.ToInt64(this.MaxValue);
                    // Equal bounds return 1 instead of dividing by zero.
                    if (min == max)
                    {
                        return 1;
                    }
                    result = Convert.ToDouble(cellValue - min) / Convert.ToDouble(max - min);

                    break;

                case DataType.Double:
                    double dcellValue = Convert.ToDouble(value);
                    if (dcellValue == 0)
                    {
                        return 0;
                    }
                    double dmin = Convert.ToDouble(this.MinValue);
                    double dmax = Convert.ToDouble(this.MaxValue);
                    if (dmin == dmax)
                    {
                        return 1;
                    }
                    result = (dcellValue - dmin) / (dmax - dmin);
                    break;

                case DataType.Decimal:
                    decimal decmcellValue = Convert.ToDecimal(value);
                    if (decmcellValue == 0)
                    {
                        return 0;
                    }
                    decimal decmmin = Convert.ToDecimal(this.MinValue);
                    decimal decmmax = Convert.ToDecimal(this.MaxValue);
                    if (decmmin == decmmax)
                    {
                        return 1;
                    }
                    // The division is done in decimal and only the quotient is converted to
                    // double.
                    result = Convert.ToDouble((decmcellValue - decmmin) / (decmmax - decmmin));
                    break;
            }
            return result;
        }

        #endregion Public Methods
    }
}
