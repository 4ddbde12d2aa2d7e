/*
 * Represents one query filter condition: the field, the filter type, an operator, one or two
 * values, the view it belongs to, and flags for filters that are user-added or mandatory.
 * ResetToDefaultValues calls GetDefaultValue to put both values back to an empty value chosen by
 * FilterType, and Clone builds a copy from the same set of properties. Most setters raise the
 * changing notification, store the value, then raise the changed notification, and they skip all
 * three when the value is unchanged. FilterType and DataType are plain auto-properties and never
 * notify.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DataQueryFilterEntity : AbstractUpdatableEntity, ICloneable
    {
        private string mFieldName;
        [DataMember]
        public string FieldName
        {
            get
            {
                return this.mFieldName;
            }
            set
            {
                if (this.mFieldName != value)
                {
                    this.RaiseNotifyPropertyChanging("FieldName");
                    this.mFieldName = value;
                    this.RaiseNotifyPropertyChanged("FieldName");
                }
            }
        }

        /// <summary>
        /// FilterType raises no notification, yet it decides the defaults in GetDefaultValue, so it
        /// must be set before ResetToDefaultValues is called for the defaults to match it.
        /// </summary>
        [DataMember]
        public DataQueryFilterType FilterType { get; set; }

        private Operator mOperator;
        [DataMember]
        public Operator Operator
        {
            get
            {
                return this.mOperator;
            }
            set
            {
                if (this.mOperator != value)
                {
                    this.RaiseNotifyPropertyChanging("Operator");
                    this.mOperator = value;
                    this.RaiseNotifyPropertyChanged("Operator");
                }
            }
        }

        private object mValue;
        [DataMember]
        public object Value
        {
            get
            {
                return this.mValue;
            }
            set
            {
                // Value and OtherValue are objects, so != compares references. A freshly boxed
                // number is never the same reference as the stored one, so assigning 0 when 0 is
                // already held still raises both notifications.
                if (this.mValue != value)
                {
                    this.RaiseNotifyPropertyChanging("Value");
                    this.mValue = value;
                    this.RaiseNotifyPropertyChanged("Value");
                }
            }
        }

        private object mOtherValue;
        [DataMember]
        public object OtherValue
        {
            get
            {
                return this.mOtherValue;
            }
            set
            {
                if (this.mOtherValue != value)
                {
                    this.RaiseNotifyPropertyChanging("OtherValue");
                    this.mOtherValue = value;
                    this.RaiseNotifyPropertyChanged("OtherValue");
                }
            }
        }

        private string mViewName;
        [DataMember]
        public string ViewName
        {
            get
            {
                return this.mViewName;
            }
            set
            {
                if (this.mViewName != value)
                {
                    this.RaiseNotifyPropertyChanging("ViewName");
                    this.mViewName = value;
                    this.RaiseNotifyPropertyChanged("ViewName"); 
                }
            }
        }

        private bool mAddedByUser;
        [DataMember]
        public bool AddedByUser
        {
            get
            {
                return this.mAddedByUser;
            }
            set
            {
                if (this.mAddedByUser != value)
                {
                    this.RaiseNotifyPropertyChanging("AddedByUser");
                    this.mAddedByUser = value;
                    this.RaiseNotifyPropertyChanged("AddedByUser");
                }
            }
        }

        private bool mIsMandatory;
        [DataMember]
        [Column(Name = "IsMandatory")]
        public bool IsMandatory
        {
            get
            {
                return this.mIsMandatory;
            }
            set
            {
                if (this.mIsMandatory != value)
                {
                    this.RaiseNotifyPropertyChanging("IsMandatory");
                    this.mIsMandatory = value;
                    this.RaiseNotifyPropertyChanged("IsMandatory");
                }
            }
        }

        [DataMember]
        public DataType DataType { get; set; }

        /// <summary>
        /// For numeric types each GetDefaultValue call yields a new box, so resetting a numeric
        /// filter notifies for both values even when they already hold zero. When the default is
        /// null and the values are already null, nothing fires.
        /// </summary>
        public void ResetToDefaultValues()
        {
            this.Value = this.GetDefaultValue();
            this.OtherValue = this.GetDefaultValue();
        }

        private object GetDefaultValue()
        {
            // The boxed type differs by case: Currency and Numeric give decimal 0, Integer and
            // Time give int 0, Date gives DBHelper.NullDateValue, and MultipleSelection and any
            // other type give null. Readers must unbox with the matching type, for example
            // (decimal)Value for a Numeric filter, because unboxing a decimal 0 as int throws.
            switch (this.FilterType)
            {
                case DataQueryFilterType.MultipleSelection:
                    return null;
                case DataQueryFilterType.Currency:
                case DataQueryFilterType.Numeric:
                    return (decimal)0;
                case DataQueryFilterType.Integer:
                case DataQueryFilterType.Time:
                    return 0;
                case DataQueryFilterType.Date:
                    return DBHelper.NullDateValue;
                default:
                    return null;
            }
        }

        public override object Clone()
        {
            // Copies all nine properties declared in this class. Value and OtherValue share their
            // object references with the source, and the object initializer runs the setters, so
            // the copy raises its own notifications while it is being built.
            return new DataQueryFilterEntity { FieldName = this.FieldName, FilterType = this.FilterType, Operator = this.Operator, OtherValue = this.OtherValue, Value = this.Value, ViewName = this.ViewName, AddedByUser = this.AddedByUser, IsMandatory = this.IsMandatory, DataType = this.DataType };
        }
    }
}
