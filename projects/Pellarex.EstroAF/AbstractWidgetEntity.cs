/*
 * Defines the dashboard widget entities. Every notifying setter raises a changing notification
 * before storing the value and a changed notification after it, and skips both when the new value
 * compares equal to the stored one. Strings, numbers and enums compare by value. Lists, arrays and
 * object-typed values compare by reference. AbstractWidgetEntity holds a suspension flag, a loaded
 * flag and a list of WidgetRow items. ImageWidgetEntity adds image data and WidgetChartEntity adds
 * chart rows and paged details. Each WidgetRow can point to a WidgetAction, while WidgetChartRow
 * is a flat key, label, value and series record.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using System.ComponentModel;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Base for dashboard widgets. No member here carries DataMember, so IsSuspended, IsLoaded and
    /// Rows are not part of the data contract and are not sent over the wire.
    /// </summary>
    [DataContract(Namespace = CommonNamespace.EntityNS)]
    public class AbstractWidgetEntity : AbstractParamEntity
    {
        /// <summary>
        /// Rows is assigned through its setter rather than the field. The stored list is still null
        /// at that point, so a "Rows" changing and changed pair is raised during construction.
        /// </summary>
        public AbstractWidgetEntity()
        {
            // Rows starts as an empty list, so a new instance can be filled without a null check.
            Rows = new List<WidgetRow>();
        }

        /// <summary>
        /// Defaults to false, so a new widget starts unsuspended.
        /// </summary>
        private bool mIsSuspended;
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsSuspended
        {
            get
            {
                return mIsSuspended;
            }
            set
            {
                // Assigning the same flag twice in a row raises one pair of notifications. For
                // example, setting true and then true again notifies only on the first assignment.
                if (mIsSuspended != value)
                {
                    // Changing is raised before the field is written, so a handler reading
                    // IsSuspended at that moment still sees the old value. Changed is raised only
                    // after the write.
                    RaiseNotifyPropertyChanging("IsSuspended");
                    mIsSuspended = value;
                    RaiseNotifyPropertyChanged("IsSuspended");
                }
            }
        }

        /// <summary>
        /// Unlike IsSuspended, this auto-property raises no change notifications.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsLoaded
        {
            get;
            set;
        }

        /// <summary>
        /// Starts null and is then replaced by the empty list from the constructor.
        /// </summary>
        private List<WidgetRow> mRows;
        public List<WidgetRow> Rows
        {
            get
            {
                return mRows;
            }
            set
            {
                // The list is compared by reference, so Add, Remove or Clear on the current list
                // raise nothing. Only assigning a different list, or null, notifies. After null is
                // assigned the getter returns null.
                if (mRows != value)
                {
                    RaiseNotifyPropertyChanging("Rows");
                    mRows = value;
                    RaiseNotifyPropertyChanged("Rows");
                }
            }
        }
    }

    /// <summary>
    /// Not sealed, unlike the chart entity. It inherits the empty Rows list from the base
    /// constructor, next to its own image members.
    /// </summary>
    public class ImageWidgetEntity : AbstractWidgetEntity
    {
        private string mCodArt;
        public string CodArt
        {
            get
            {
                return mCodArt;
            }
            set
            {
                // Strings compare by content here. Assigning a different string instance with the
                // same characters is treated as no change and raises nothing.
                if (mCodArt != value)
                {
                    RaiseNotifyPropertyChanging("CodArt");
                    mCodArt = value;
                    RaiseNotifyPropertyChanged("CodArt");
                }
            }
        }

        /// <summary>
        /// Stays null until assigned. No fallback is applied by this class when ImageBytes is also
        /// null.
        /// </summary>
        private string mDefaultImageFileName;
        public string DefaultImageFileName
        {
            get
            {
                return mDefaultImageFileName;
            }
            set
            {
                if (mDefaultImageFileName != value)
                {
                    RaiseNotifyPropertyChanging("DefaultImageFileName");
                    mDefaultImageFileName = value;
                    RaiseNotifyPropertyChanged("DefaultImageFileName");
                }
            }
        }

        /// <summary>
        /// Arrays compare by reference. A new array with identical bytes still raises
        /// notifications, while editing the current array in place raises none.
        /// </summary>
        private byte[] mImageBytes;
        public byte[] ImageBytes
        {
            get
            {
                return mImageBytes;
            }
            set
            {
                if (mImageBytes != value)
                {
                    RaiseNotifyPropertyChanging("ImageBytes");
                    mImageBytes = value;
                    RaiseNotifyPropertyChanged("ImageBytes");
                }
            }
        }
    }

    /// <summary>
    /// Carries two collections: the inherited Rows list of WidgetRow and its own Data list of
    /// WidgetChartRow. Each is replaced and notified independently of the other.
    /// </summary>
    public sealed class WidgetChartEntity : AbstractWidgetEntity
    {
        /// <summary>
        /// Starts as an empty list, so chart rows can be added straight away.
        /// </summary>
        private List<WidgetChartRow> mData = new List<WidgetChartRow>();
        public List<WidgetChartRow> Data
        {
            get
            {
                return mData;
            }
            set
            {
                // Replacing Data with a new list notifies even when both lists hold the same rows.
                // Filling the existing list in place does not.
                if (mData != value)
                {
                    RaiseNotifyPropertyChanging("Data");
                    mData = value;
                    RaiseNotifyPropertyChanged("Data");
                }
            }
        }

        private IPagedData mDetails;
        public IPagedData Details
        {
            get
            {
                return mDetails;
            }
            set
            {
                // Details is typed as an interface, so two distinct objects always count as
                // different, whatever their content.
                if (mDetails != value)
                {
                    RaiseNotifyPropertyChanging("Details");
                    mDetails = value;
                    RaiseNotifyPropertyChanged("Details");
                }
            }
        }
    }

    /// <summary>
    /// Each value property is tagged with a Column name, which is the name used for that property
    /// in column mapping. KeyValue is backed by mKey, and that field name differs from the column
    /// name.
    /// </summary>
    public sealed class WidgetChartRow : AbstractBindableEntity
    {
        private string mKey;
        [DataMember]
        [Column(Name = "KeyValue")]
        public string KeyValue
        {
            get
            {
                return mKey;
            }
            set
            {
                if (mKey != value)
                {
                    RaiseNotifyPropertyChanging("KeyValue");
                    mKey = value;
                    RaiseNotifyPropertyChanged("KeyValue");
                }
            }
        }

        private string mLabel;
        [DataMember]
        [Column(Name = "Label")]
        public string Label
        {
            get
            {
                return mLabel;
            }
            set
            {
                if (mLabel != value)
                {
                    RaiseNotifyPropertyChanging("Label");
                    mLabel = value;
                    RaiseNotifyPropertyChanged("Label");
                }
            }
        }

        private decimal mValue;
        [DataMember]
        [Column(Name = "Value")]
        public decimal Value
        {
            get
            {
                return mValue;
            }
            set
            {
                // Decimal equality ignores scale. If Value holds 1.0m, assigning 1.00m counts as
                // equal, so nothing is raised and the stored 1.0m keeps its original scale.
                if (mValue != value)
                {
                    RaiseNotifyPropertyChanging("Value");
                    mValue = value;
                    RaiseNotifyPropertyChanged("Value");
                }
            }
        }

        private int mSerie;
        [DataMember]
        [Column(Name = "Serie")]
        public int Serie
        {
            get
            {
                return mSerie;
            }
            set
            {
                // A new row starts at Serie 0, so assigning 0 to a fresh row raises no
                // notification.
                if (mSerie != value)
                {
                    RaiseNotifyPropertyChanging("Serie");
                    mSerie = value;
                    RaiseNotifyPropertyChanged("Serie");
                }
            }
        }
    }

    /// <summary>
    /// Unlike WidgetChartRow, this row class carries an explicit DataContract with the entity
    /// namespace.
    /// </summary>
    [DataContract(Namespace = CommonNamespace.EntityNS)]
    public sealed class WidgetRow : AbstractBindableEntity
    {
        private TextItem mLabel;
        [DataMember]
        [Column(Name = "Label")]
        public TextItem Label
        {
            get
            {
                return mLabel;
            }
            set
            {
                // Casting both sides to object forces a reference comparison and bypasses any
                // equality operator TextItem may define. A different TextItem with the same
                // content still counts as a change.
                if ((object)mLabel != (object)value)
                {
                    RaiseNotifyPropertyChanging("Label");
                    mLabel = value;
                    RaiseNotifyPropertyChanged("Label");
                }
            }
        }

        private object mValue;  // Tipo oggetto generico con il refactoring del widget. Dipende dall'implementazione del chiamante
        [DataMember]
        [Column(Name = "Value")]
        public object Value
        {
            get
            {
                return mValue;
            }
            set
            {
                // With object operands, != compares references. Each assignment of a value type
                // boxes it anew, so setting 5 and then 5 again still raises both notifications.
                if (mValue != value)
                {
                    RaiseNotifyPropertyChanging("Value");
                    mValue = value;
                    RaiseNotifyPropertyChanged("Value");
                }
            }
        }

        private string mFormatInfoName;
        [DataMember]
        [Column(Name = "FormatInfoName")]
        public string FormatInfoName
        {
            get
            {
                return mFormatInfoName;
            }
            set
            {
                if (mFormatInfoName != value)
                {
                    RaiseNotifyPropertyChanging("FormatInfoName");
                    mFormatInfoName = value;
                    RaiseNotifyPropertyChanged("FormatInfoName");
                }
            }
        }

        /// <summary>
        /// Stays null until an action is assigned.
        /// </summary>
        private WidgetAction mAction;
        [DataMember]
        [Column(Name = "Action")]
        public WidgetAction Action
        {
            get
            {
                return mAction;
            }
            set
            {
                // A WidgetAction built from the same strings as the current one may still be a
                // distinct object. Whether it counts as a change depends on how != resolves for
                // WidgetAction.
                if (mAction != value)
                {
                    RaiseNotifyPropertyChanging("Action");
                    mAction = value;
                    RaiseNotifyPropertyChanged("Action");
                }
            }
        }
    }

    [DataContract(Namespace = CommonNamespace.EntityNS)]
    public sealed class WidgetAction : AbstractBindableEntity
    {
        /// <summary>
        /// Keeps Template at Hyperlink from the field initializer.
        /// </summary>
        public WidgetAction()
        {
        }

        /// <summary>
        /// Values are assigned through the properties, so notifications fire. Example: new
        /// WidgetAction("x") gives Description null and Template Hyperlink.
        /// </summary>
        public WidgetAction(string action, string description = null, WidgetActionTemplate template = WidgetActionTemplate.Hyperlink)
        {
            this.Action = action;
            this.Description = description;
            // Description starts null and Template starts at Hyperlink, so assigning those
            // defaults raises nothing. For example, new WidgetAction("x") raises notifications for
            // Action only. new WidgetAction("x", "d", t), with any t other than Hyperlink, raises
            // all three pairs.
            this.Template = template;
        }

        private string mAction;
        [DataMember]
        public string Action
        {
            get
            {
                return mAction;
            }
            set
            {
                if (mAction != value)
                {
                    RaiseNotifyPropertyChanging("Action");
                    mAction = value;
                    RaiseNotifyPropertyChanged("Action");
                }
            }
        }

        private string mDescription;
        [DataMember]
        public string Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// This initializer matches the constructor default, so both constructors start from
        /// Hyperlink.
        /// </summary>
        private WidgetActionTemplate mTemplate = WidgetActionTemplate.Hyperlink;
        [DataMember]
        public WidgetActionTemplate Template
        {
            get
            {
                return mTemplate;
            }
            set
            {
                // The enum compares by value, so assigning the template already held is a no-op.
                if (mTemplate != value)
                {
                    RaiseNotifyPropertyChanging("Template");
                    mTemplate = value;
                    RaiseNotifyPropertyChanged("Template");
                }
            }
        }
    }
}
