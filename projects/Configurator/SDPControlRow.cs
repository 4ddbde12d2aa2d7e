/*
 * Holds one row of control settings: a bound field name, a title, a width, a control state, format
 * info, and the view name and table the field belongs to. Every property uses the same pattern:
 * the setter does nothing when the new value equals the stored one, and otherwise raises the
 * changing notification, stores the value and raises the changed notification. All members carry
 * DataMember, so the whole row is included when the row is serialized.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class SDPControlRow : AbstractUpdatableEntity
    {
        private string mFieldName;

        [DataMember]
        public string FieldName
        {
            get { return mFieldName; }
            set
            {
                // Strings are compared by value, so assigning equal text held in another string
                // instance raises no notification. Null and empty count as different values, so
                // changing null to an empty string does notify.
                if (mFieldName != value)
                {
                    RaiseNotifyPropertyChanging(nameof(FieldName));
                    mFieldName = value;
                    RaiseNotifyPropertyChanged(nameof(FieldName));
                }
            }

        }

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

        private int mWidth;

        [DataMember]
        public int Width
        {
            get { return mWidth; }
            set
            {
                // Width accepts any int. This class makes no range check, so zero or negative
                // values are stored as given.
                if (mWidth != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Width));
                    mWidth = value;
                    RaiseNotifyPropertyChanged(nameof(Width));
                }
            }
        }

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

        private ControlFormatInfo mControlFormatInfo;

        [DataMember]
        public ControlFormatInfo ControlFormatInfo
        {
            get { return mControlFormatInfo; }
            set
            {
                // ControlFormatInfo is compared with !=. Unless that type overloads the operator,
                // this compares references, so assigning a different instance with equal content
                // still notifies.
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
                // ViewName and Table are independent strings, and nothing in this class keeps them
                // consistent with FieldName.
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
