/*
 * Holds one query filter: the field and view it applies to, an operator, one or two bound values,
 * and flags for mandatory, visible and user-added. Each notifying setter compares the new value
 * with its backing field and raises a changing and a changed event only when they differ.
 * FilterType and DataType are plain auto-properties and raise nothing. ResetToDefaultValues fills
 * both bounds from a default chosen by FilterType, and Clone builds a new instance through the
 * same setters.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// KnownType lets an ExcelDataQueryBooleanFilter be deserialized wherever this base type is
    /// declared.
    /// </summary>
    [DataContract]
    [KnownType(typeof (ExcelDataQueryBooleanFilter))]
    public class ExcelDataQueryFilterEntity : AbstractUpdatableEntity, ICloneable
    {
        /// <summary>
        /// Backing fields for the notifying properties below. Each is written only by its own
        /// setter, between the changing and changed events.
        /// </summary>
        private string mFieldName;
        private Operator mOperator;
        private object mValue;
        private object mOtherValue;
        private string mViewName;
        private bool mIsMandatory;
        private bool mIsVisible;
        private bool mAddedByUser;

        [DataMember]
        public string FieldName
        {
            get { return mFieldName; }
            set
            {
                // String's != compares contents, so assigning an equal string held in a different
                // instance raises nothing, unlike Value.
                if (mFieldName != value)
                {
                    // Changing is raised before the field is written and changed after, so a
                    // changing handler still reads the old value and a changed handler reads the
                    // new one.
                    RaiseNotifyPropertyChanging("FieldName");
                    mFieldName = value;
                    RaiseNotifyPropertyChanged("FieldName");
                }
            }
        }

        /// <summary>
        /// An auto-property with no notification. Changing it does not reset Value or OtherValue,
        /// so call ResetToDefaultValues afterwards.
        /// </summary>
        [DataMember]
        public ExcelDataQueryFilterType FilterType { get; set; }

        [DataMember]
        public Operator Operator
        {
            get { return mOperator; }
            set
            {
                // Operator is compared by value, so reassigning the same member raises nothing.
                if (mOperator != value)
                {
                    RaiseNotifyPropertyChanging("Operator");
                    mOperator = value;
                    RaiseNotifyPropertyChanged("Operator");
                }
            }
        }

        [DataMember]
        public object Value
        {
            get { return mValue; }
            set
            {
                // Value is object, so != compares references. Assigning a newly boxed 0 over a
                // boxed 0 counts as a change and notifies.
                if (mValue != value)
                {
                    RaiseNotifyPropertyChanging("Value");
                    mValue = value;
                    RaiseNotifyPropertyChanged("Value");
                }
            }
        }

        [DataMember]
        public object OtherValue
        {
            get { return mOtherValue; }
            set
            {
                // Same reference comparison as Value: two separately boxed copies of one number
                // count as different and notify.
                if (mOtherValue != value)
                {
                    RaiseNotifyPropertyChanging("OtherValue");
                    mOtherValue = value;
                    RaiseNotifyPropertyChanged("OtherValue");
                }
            }
        }

        [DataMember]
        public string ViewName
        {
            get { return mViewName; }
            set
            {
                if (mViewName != value)
                {
                    RaiseNotifyPropertyChanging("ViewName");
                    mViewName = value;
                    RaiseNotifyPropertyChanged("ViewName");
                }
            }
        }

        /// <summary>
        /// This is the only property here that carries a Column mapping as well as DataMember.
        /// </summary>
        [DataMember]
        [Column(Name = "IsMandatory")]
        public bool IsMandatory
        {
            get { return mIsMandatory; }
            set
            {
                if (mIsMandatory != value)
                {
                    RaiseNotifyPropertyChanging("IsMandatory");
                    mIsMandatory = value;
                    RaiseNotifyPropertyChanged("IsMandatory");
                }
            }
        }

        [DataMember]
        public bool IsVisible
        {
            get { return mIsVisible; }
            set
            {
                if (mIsVisible != value)
                {
                    RaiseNotifyPropertyChanging("IsVisible");
                    mIsVisible = value;
                    RaiseNotifyPropertyChanged("IsVisible");
                }
            }
        }

        [DataMember]
        public bool AddedByUser
        {
            get { return mAddedByUser; }
            set
            {
                if (mAddedByUser != value)
                {
                    RaiseNotifyPropertyChanging("AddedByUser");
                    mAddedByUser = value;
                    RaiseNotifyPropertyChanged("AddedByUser");
                }
            }
        }

        /// <summary>
        /// Without a backing field or event, changes to DataType reach no listener.
        /// </summary>
        [DataMember]
        public DataType DataType { get; set; }

        /// <summary>
        /// Both bounds are reset from the current FilterType, so set FilterType first.
        /// </summary>
        public void ResetToDefaultValues()
        {
            // GetDefaultValue runs once per bound, so each bound gets its own boxed object. For
            // Integer, a Value that already holds a boxed 0 gets a new boxed 0 and still notifies.
            // For ESCode both bounds become null, and a bound that is already null raises nothing.
            Value = GetDefaultValue();
            OtherValue = GetDefaultValue();
        }

        /// <summary>
        /// Numeric and Currency give decimal 0m. Integer and Time give int 0, so the boxed type
        /// differs for the same zero. Boolean gives int 1, not true. ESCode and unlisted types give
        /// null.
        /// </summary>
        private object GetDefaultValue()
        {
            switch (FilterType)
            {
                case ExcelDataQueryFilterType.ESCode:
                    return null;
                case ExcelDataQueryFilterType.Currency:
                case ExcelDataQueryFilterType.Numeric:
                    return decimal.Zero;
                case ExcelDataQueryFilterType.Integer:
                case ExcelDataQueryFilterType.Time:
                    return 0;
                case ExcelDataQueryFilterType.Date:
                    // Date takes its default from DBHelper.NullDateValue instead of a literal.
                    return DBHelper.NullDateValue;
                case ExcelDataQueryFilterType.Boolean:
                    return 1;
                default:
                    return null;
            }
        }


        #region IClonable members

        /// <summary>
        /// Copies every value. Value and OtherValue are shared references, not copied objects.
        /// </summary>
        public override object Clone()
        {
            // The initializer assigns through the setters, so the new object raises events only
            // for members that differ from its field defaults. An IsMandatory of false or a Value
            // of null is assigned silently. FilterType is assigned before the bounds, but the
            // bounds are copied as they are, not reset.
            return new ExcelDataQueryFilterEntity
            {
                FieldName = this.FieldName,
                FilterType = this.FilterType,
                Operator = this.Operator,
                OtherValue = this.OtherValue,
                Value = this.Value,
                ViewName = this.ViewName,
                IsMandatory = this.IsMandatory,
                AddedByUser = this.AddedByUser,
                DataType = this.DataType,
                IsVisible = this.IsVisible
            };
        }

        #endregion
    }
}
