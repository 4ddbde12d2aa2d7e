/*
 * Presents the numeric base behaviour's boxed bounds and value as decimal. Every read converts
 * with Convert.ToDecimal, and writes are stored in the base as they are.
 */
using System;

namespace Pellarex.EstroAF.ControlBehaviours
{
    public class DecimalBehaviour : NumericBehaviour
    {
        public DecimalBehaviour() { }

        public new decimal MaxValue
        {
            get { return System.Convert.ToDecimal(base.MaxValue); }
            set { base.MaxValue = value; }
        }

        public new decimal MinValue
        {
            get { return System.Convert.ToDecimal(base.MinValue); }
            set { base.MinValue = value; }
        }

        /// <summary>
        /// An alias for DataValue, so both names read and write the same base value.
        /// </summary>
        public decimal DataDecimal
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

        /// <summary>
        /// A stored value that cannot convert to decimal makes this getter throw.
        /// </summary>
        public new decimal DataValue
        {
            get
            {
                return System.Convert.ToDecimal(base.DataValue);
            }
            set
            {
                base.DataValue = value;
            }
        }
    }
}
