/*
 * A range condition maps a value onto one of the condition's setters by splitting the range from
 * Min to Max into equal steps, one step per setter. Evaluate returns the step index, or -1 when no
 * index can be computed. Before indexing, CheckLimit raises a "LimitChanged" notification whenever
 * the value falls outside the range.
 */
using System;
using System.Linq;

namespace Pellarex.EstroAF.Core
{
    public class RangeCondition : AbstractCondition, System.ComponentModel.INotifyPropertyChanged
    {
        internal RangeCondition()
            : base()
        {
            
        }
        
        /// <summary>
        /// A null value, zero setters, a zero step, or a string, binary or boolean type all return
        /// -1.
        /// </summary>
        public override decimal Evaluate(object value)
        {
            if (value == null)
                return -1;

            var setterCount = mSetter.Count();

            // This runs before the index is computed, so subscribers hear about an out-of-range
            // value even though an index is still returned for it.
            CheckLimit(value);

            switch (DataType)
            {
                case DataType.Date:
                    var minDate = Convert.ToDateTime(Min);
                    var maxDate = Convert.ToDateTime(Max);
                    var nowDate = Convert.ToDateTime(value);

                    var spanDate = maxDate - minDate;
                    // Integer division on whole days. A 30-day span with 3 setters gives a step of
                    // 10, and a value 14 days after Min gives 14 / 10 = 1. A span shorter than the
                    // setter count gives a step of 0, so the result is -1.
                    var dayStep = setterCount > 0 ? spanDate.Days / setterCount : 0;
                    if (dayStep > 0)
                    {
                        return ((decimal)((nowDate - minDate).Days / dayStep));
                    }
                    else
                    {
                        return -1;
                    }
                case DataType.Int:
                case DataType.Double:
                case DataType.Decimal:

                    var minValue = Convert.ToDecimal(Min);
                    var maxValue = Convert.ToDecimal(Max);
                    var actValue = Convert.ToDecimal(value);

                    // The step counts both ends of the range. With Min 0, Max 99 and 4 setters,
                    // the step is (1 + 99) / 4 = 25, and a value of 60 gives floor(60 / 25) = 2. A
                    // value of 120 gives 4, which is past the last setter index.
                    var currentStep = setterCount > 0 ? ((decimal.One + (maxValue - minValue)) / setterCount) : 0;
                    if (currentStep > 0)
                    {
                        return ((decimal)Convert.ToInt32(Math.Floor((actValue - minValue) / currentStep)));
                    }
                    else
                    {
                        return -1;
                    }
                case DataType.String:
                case DataType.Binary:
                case DataType.Boolean:
                    return -1;
            }

            return -1;
        }

        public object Max { get; set; }

        public object Min { get; set; }

        /// <summary>
        /// Int and Decimal compare as decimal, Double compares as double, and Date compares as
        /// DateTime. Other types never signal a limit change.
        /// </summary>
        protected void CheckLimit(object value)
        {
            bool limitChanged = false;

            switch (DataType)
            {
                case DataType.Date:
                    var minDate = Convert.ToDateTime(Min);
                    var maxDate = Convert.ToDateTime(Max);
                    var nowDate = Convert.ToDateTime(value);

                    limitChanged = minDate > nowDate || maxDate < nowDate;
                    break;
                case DataType.Int:
                    var minBigIntValue = Convert.ToDecimal(Min);
                    var maxBigIntValue = Convert.ToDecimal(Max);
                    var actBigIntValue = Convert.ToDecimal(value);

                    limitChanged = minBigIntValue > actBigIntValue || maxBigIntValue < actBigIntValue;
                    break;
                case DataType.Double:
                    var minMoneyValue = Convert.ToDouble(Min);
                    var maxMoneyValue = Convert.ToDouble(Max);
                    var actMoneyValue = Convert.ToDouble(value);

                    limitChanged = minMoneyValue > actMoneyValue || maxMoneyValue < actMoneyValue;
                    break;
                case DataType.Decimal:
                    var minValue = Convert.ToDecimal(Min);
                    var maxValue = Convert.ToDecimal(Max);
                    var actValue = Convert.ToDecimal(value);

                    limitChanged = minValue > actValue || maxValue < actValue;
                    break;
                default:
                    break;
            }

            if (limitChanged)
            {
                // "LimitChanged" is a signal name, not a property, and it goes to subscribers of
                // this class's own explicit PropertyChanged event.
                RaiseNotifyPropertyChanged("LimitChanged");
            }
        }

        #region INotifyPropertyChanged Members

        event System.ComponentModel.PropertyChangedEventHandler mPropertyChanged;
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add { mPropertyChanged += value; }
            remove { mPropertyChanged -= value; }
        }

        protected void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (mPropertyChanged != null)
            {
                mPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
