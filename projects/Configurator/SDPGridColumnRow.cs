/*
 * Holds one grid column: a bound field name, its format info, and the view name and table it comes
 * from. Each setter notifies only when the stored value changes, raising the changing event before
 * the store and the changed event after.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class SDPGridColumnRow : AbstractUpdatableEntity
    {
        private string mFieldName;

        [DataMember]
        public string FieldName
        {
            get { return mFieldName; }
            set
            {
                // FieldName, ViewName and Table are independent, and nothing in this class checks
                // that they are consistent with one another.
                if (mFieldName != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FieldName));
                    mFieldName = value;
                    RaiseNotifyPropertyChanged(nameof(FieldName));
                }
            }
        }

        private ControlFormatInfo mColumnFormatInfo;

        [DataMember]
        public ControlFormatInfo ColumnFormatInfo
        {
            get { return mColumnFormatInfo; }
            set
            {
                // Format info is compared with !=. Unless ControlFormatInfo overloads that
                // operator, this compares references, so changes made inside the held instance
                // raise no notification here.
                if (mColumnFormatInfo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ColumnFormatInfo));
                    mColumnFormatInfo = value;
                    RaiseNotifyPropertyChanged(nameof(ColumnFormatInfo));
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
    }
}
