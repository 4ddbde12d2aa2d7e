/*
 * A highlight condition compares one incoming value with one or two stored strings under a chosen
 * Operator. Evaluate converts the stored strings to the condition's data type and returns 1 when
 * the comparison holds and 0 when it does not, so the decimal result works as a flag. Ordering and
 * range operators only compare when the value's runtime type maps to the same data type as the
 * condition; otherwise they return 0.
 */
using System;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
    public class HighlightCondition : AbstractCondition
    {
        protected Operator mOperator;
        protected string mValue1;
        protected string mValue2;

        /// <summary>
        /// A null first value always throws ArgumentNullException. For Between, a null second value
        /// also throws ArgumentNullException.
        /// </summary>
        public HighlightCondition(string valueCondition1, string valueCondition2, Operator criteria)
        {
            if (valueCondition1 == null)
                throw new ArgumentNullException("valueCondition1");

            if (criteria == Operator.Between)
            {
                if (valueCondition2 == null)
                    throw new ArgumentNullException("valueCondition2");
                else
                {
                    if (valueCondition1 != null || valueCondition2 != null)
                        throw new ArgumentException("Non è possibile utilizzare l'operatore Between con valori di tipo stringa");
                }

            }
            mOperator = criteria;
            mValue1 = valueCondition1;
            mValue2 = valueCondition2;
        }

        public override decimal Evaluate(object value)
        {
            bool result = false;
            // Date conditions compare as DateTime. Every other data type reaching an ordering
            // branch is converted to decimal.
            var valueMode = mDataType == DataType.Date;
            object value1 = null;
            object value2 = null;

            value1 = Builder.FormatConditionBuilder.GetValueByDataType(DataType, mValue1, true);

            // The second value is converted only when it is not blank. Otherwise value2 stays
            // null, and only Between reads it.
            if (!string.IsNullOrWhiteSpace(mValue2))
            {
                value2 = Builder.FormatConditionBuilder.GetValueByDataType(DataType, mValue2, true);
            }

            switch (mOperator)
            {
                case Operator.Equal:
                    // Equality compares string forms. A stored 5 and an incoming 5 both give "5",
                    // so the result is 1.
                    return Convert.ToString(value1) == Convert.ToString(value) ? 1 : 0;
                case Operator.NotEqual:
                    return Convert.ToString(value1) == Convert.ToString(value) ? 0 : 1;
                case Operator.Greater:
                case Operator.GreatEqual:
                    // The value must not be null here, because its runtime type is read to find
                    // its column type.
                    if (mDataType == DBHelper.GetDbColumnType(value.GetType()))
                    {
                        if (valueMode)
                        {
                            result = Convert.ToDateTime(value) > (DateTime)value1;
                        }
                        else
                        {
                            result = (decimal)ConvertHelper.ToType(value, typeof(decimal)) > (decimal)ConvertHelper.ToType(value1, typeof(decimal));
                        }

                        // GreatEqual first tests strictly greater and then falls back to equality.
                        // For value 10 and stored 10, 10 > 10 is false, the equality check is
                        // true, and the result is 1.
                        if (!result && mOperator == Operator.GreatEqual)
                        {
                            if (valueMode)
                            {
                                result = (DateTime)value1 == Convert.ToDateTime(value);
                            }
                            else
                            {
                                result = (decimal)ConvertHelper.ToType(value, typeof(decimal)) == (decimal)ConvertHelper.ToType(value1, typeof(decimal));
                            }
                        }

                        return result ? 1 : 0;
                    }
                    else
                        return 0;
                case Operator.Less:
                case Operator.LessEqual:
                    if (mDataType == DBHelper.GetDbColumnType(value.GetType()))
                    {
                        if (valueMode)
                        {
                            result = Convert.ToDateTime(value) < (DateTime)value1;
                        }
                        else
                        {
                            result = (decimal)ConvertHelper.ToType(value, typeof(decimal)) < (decimal)ConvertHelper.ToType(value1, typeof(decimal));
                        }

                        if (!result && mOperator == Operator.LessEqual)
                        {
                            if (valueMode)
                            {
                                result = (DateTime)value1 == Convert.ToDateTime(value);
                            }
                            else
                            {
                                result = (decimal)ConvertHelper.ToType(value, typeof(decimal)) == (decimal)ConvertHelper.ToType(value1, typeof(decimal));
                            }
                        }

                        return result ? 1 : 0;
                    }
                    else
                        return 0;
                case Operator.Like:
                    if (mDataType == DataType.String && value != null && DataType.String == DBHelper.GetDbColumnType(value.GetType()))
                    {
                        // Like is a case-insensitive substring match: "Milano" with stored "mil"
                        // gives 1. It only applies to string conditions with a non-null string
                        // value.
                        return value.ToString().ToLower().Contains(value1.ToString().ToLower()) ? 1 : 0;
                    }
                    else
                        return 0;
                // Between is inclusive at both ends and needs the converted second value.
                case Operator.Between:
                    if (mDataType == DBHelper.GetDbColumnType(value.GetType()))
                    {
                        if (valueMode)
                        {
                            result = ((DateTime)value >= Convert.ToDateTime(value1)) && ((DateTime)value <= Convert.ToDateTime(value2));
                        }
                        else
                        {
                            result = ((decimal)ConvertHelper.ToType(value, typeof(decimal)) >= (decimal)ConvertHelper.ToType(value1, typeof(decimal))) && ((decimal)ConvertHelper.ToType(value, typeof(decimal)) <= (decimal)ConvertHelper.ToType(value2, typeof(decimal)));
                        }

                        return result ? 1 : 0;
                    }
                    else
                        return 0;
                // StartsWith, and any operator without a case, throws NotSupportedException.
                case Operator.StartsWith:
                    throw new NotSupportedException();
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
