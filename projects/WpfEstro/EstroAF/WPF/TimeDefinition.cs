using System;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Time column for integer data holding a time, shown and typed in TimeInputFormat. The
    /// bounds start at the non-negative int range, as the time editor takes ints.
    /// </summary>
    public class TimeDefinition : DecimalDefinition
    {
        private TimeInputFormat mTimeInputFormat;

        public TimeDefinition() : base()
        {
            MinValue = 0;
            MaxValue = int.MaxValue;
        }

        protected override void Init()
        {
        }

        public TimeInputFormat TimeInputFormat
        {
            get
            {
                return mTimeInputFormat;
            }
            set
            {
                if (mTimeInputFormat != value)
                {
                    mTimeInputFormat = value;
                    RaiseNotifyPropertyChanged(nameof(TimeInputFormat));
                }
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsSupported(Type columnType)
        {
            return DBHelper.GetDbColumnType(columnType) == DataType.Int;
        }
    }
}
