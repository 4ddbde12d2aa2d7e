/*
 * Specializes the numeric behaviour for double. The allowed range starts as the whole double
 * range, bounds and value are exposed as double and float, and parsing uses double.TryParse with
 * the configured style and culture.
 */
using System;
using System.Globalization;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public class DoubleBehaviour : NumericBehaviour
    {
        public DoubleBehaviour()
        {
            mMinValue = double.MinValue;
            mMaxValue = double.MaxValue;
        }

        public new double MinValue
        {
            get { return System.Convert.ToDouble(base.MinValue); }
            set { base.MinValue = value; }
        }

        public new double MaxValue
        {
            get { return System.Convert.ToDouble(base.MaxValue); }
            set { base.MaxValue = value; }
        }

        public new double DataValue
        {
            get
            {
                return System.Convert.ToDouble(base.DataValue);
            }
            set
            {
                base.DataValue = value;
            }
        }

        /// <summary>
        /// DataDobule and DataSingle both go through DataValue. DataSingle narrows to float, so
        /// magnitudes beyond float's range read as infinity.
        /// </summary>
        public double DataDobule
        {
            get
            {
                return DataValue;
            }
            set
            {
                DataValue = value;
            }
        }

        public float DataSingle
        {
            get
            {
                return System.Convert.ToSingle(DataValue);
            }
            set
            {
                DataValue = value;
            }
        }

        protected override void SetNumberStyle()
        {
            base.SetNumberStyle();
            // A non-empty currency symbol adds the currency flags to the inherited style, so
            // amounts written with the symbol parse.
            if (!string.IsNullOrEmpty(CurrencySimbol))
                mStyle |= (NumberStyles.Currency);
        }

        protected override bool ParseValue(string value, out ValueType outValue)
        {
            double aDouble = double.MinValue;
            outValue = aDouble;
            // On failure TryParse sets aDouble to 0, so outValue ends as 0 rather than
            // double.MinValue.
            bool b = double.TryParse(value, this.mStyle, mCultureInfo, out aDouble);
            outValue = aDouble;
            return b;
        }
    }
}
