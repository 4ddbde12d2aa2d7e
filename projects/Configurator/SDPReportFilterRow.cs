/*
 * Holds one report filter: a real table name, a field name, a separate Table string, a title, an
 * operator, a width, format info, a view name and a control state. Each setter notifies only on a
 * real change, raising the changing event before storing and the changed event after.
 * SDPReportEntityBase.OnIsValid requires FieldName, RealTableName and Title to be non-empty on
 * every row that is neither deleted nor detached.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class SDPReportFilterRow : AbstractUpdatableEntity
    {
        /// <summary>
        /// The report validation checks RealTableName and ignores Table, so the two must be set
        /// independently.
        /// </summary>
        private string mRealTableName;

        [DataMember]
        public string RealTableName
        {
            get { return mRealTableName; }
            set
            {
                if (mRealTableName != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RealTableName));
                    mRealTableName = value;
                    RaiseNotifyPropertyChanged(nameof(RealTableName));
                }
            }
        }
        /// <summary>
        /// While this row is neither Deleted nor Detached, a null or empty FieldName makes the
        /// owning report add an error for it.
        /// </summary>
        private string mFieldName;

        [DataMember]
        public string FieldName
        {
            get { return mFieldName; }
            set
            {
                if (mFieldName != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FieldName));
                    mFieldName = value;
                    RaiseNotifyPropertyChanged(nameof(FieldName));
                }
            }
        }

        private string mTable;

        [DataMember]
        public string Table
        {
            get { return mTable; }
            set
            {
                if (mTable != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Table));
                    mTable = value;
                    RaiseNotifyPropertyChanged(nameof(Table));
                }
            }
        }

        /// <summary>
        /// The owning report's check needs Title to be non-empty, but whitespace alone passes it.
        /// </summary>
        private string mTitle;

        [DataMember]
        public string Title
        {
            get { return mTitle; }
            set
            {
                if (mTitle != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Title));
                    mTitle = value;
                    RaiseNotifyPropertyChanged(nameof(Title));
                }
            }
        }

        private Operator mOperator;

        /// <summary>
        /// The Column attribute states the name Operator explicitly, so renaming the property alone
        /// would not change that name.
        /// </summary>
        [DataMember, Column(Name = "Operator")]
        public Operator Operator
        {
            get { return mOperator; }
            set
            {
                if (mOperator != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Operator));
                    mOperator = value;
                    RaiseNotifyPropertyChanged(nameof(Operator));
                }
            }
        }

        private int mWidth;

        /// <summary>
        /// Width accepts any int, including zero and negatives; this class sets no range.
        /// </summary>
        [DataMember]
        public int Width
        {
            get { return mWidth; }
            set
            {
                if (mWidth != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Width));
                    mWidth = value;
                    RaiseNotifyPropertyChanged(nameof(Width));
                }
            }
        }

        private ControlFormatInfo mControlFormatInfo;

        [DataMember]
        public ControlFormatInfo ControlFormatInfo
        {
            get { return mControlFormatInfo; }
            set
            {
                // ControlFormatInfo is compared with !=. Without an overload of that operator,
                // only assigning a new instance notifies; edits inside the current instance do
                // not.
                if (mControlFormatInfo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ControlFormatInfo));
                    mControlFormatInfo = value;
                    RaiseNotifyPropertyChanged(nameof(ControlFormatInfo));
                }
            }
        }

        private string mViewName;

        [DataMember]
        public string ViewName
        {
            get { return mViewName; }
            set
            {
                if (mViewName != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ViewName));
                    mViewName = value;
                    RaiseNotifyPropertyChanged(nameof(ViewName));
                }
            }
        }

        /// <summary>
        /// ControlState is a data member like the rest, so it is included when the row is
        /// serialized.
        /// </summary>
        private ControlAttribute mControlState;

        [DataMember]
        public ControlAttribute ControlState
        {
            get { return mControlState; }
            set
            {
                if (mControlState != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ControlState));
                    mControlState = value;
                    RaiseNotifyPropertyChanged(nameof(ControlState));
                }
            }
        }
    }
}
