using System;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del DateControl
    /// </summary>
    public class DateControlDescriptor : ControlDescriptor
    {
        private DateTime mMinValue;
        private DateTime mMaxValue;
        internal DateControlDescriptor()
        {
            // The defaults span DBHelper.NullDateValue to DateTime.MaxValue, so MinValue starts at
            // the framework's null date rather than DateTime.MinValue.
            mMaxValue = DateTime.MaxValue;
            mMinValue = DBHelper.NullDateValue;
        }

        /// <summary>
        /// Indica la data minima che può essere inserita nell'Editor;
        /// il valore predefinito è DBHelper.NullDateValue
        /// </summary>
        public DateTime MinValue
        {
            get { return mMinValue; }
            set
            {
                // Assigning the current value again records no script change and raises no
                // notification.
                if (mMinValue != value)
                {
                    mMinValue = value;
                    mScriptChangedProperties["MinValue"] = value;
                    RaiseNotifyPropertyChanged("MinValue");
                }
            }
        }

        /// <summary>
        /// Indica la data massima che può essere inserita nell'Editor
        /// </summary>
        public DateTime MaxValue
        {
            get { return mMaxValue; }
            set
            {
                if (mMaxValue != value)
                {
                    mMaxValue = value;
                    mScriptChangedProperties["MaxValue"] = value;
                    RaiseNotifyPropertyChanged("MaxValue");
                }
            }
        }

    }
}
