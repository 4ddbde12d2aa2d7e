/*
 * Holds one set of tag settings: class, tag and row identifiers, default and current values, data,
 * tag and control types, lookup settings, a description and several flags, each kept in a private
 * field behind a property. Every setter runs the same steps. It compares with the stored value,
 * raises the changing notification from the base class, stores the value, then raises the changed
 * notification, so listeners hear nothing when the value does not change. Most properties carry
 * both DataMember and Column. Operator and OtherValue carry only DataMember, while SqlLookup and
 * LookupField carry only Column.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DMSClassTags : AbstractUpdatableEntity
    {
        private int mIDClass;
        /// <summary>
        /// Column gives IDClasse as the column name, so the column and property names differ here.
        /// Several properties below do the same, and renaming a property leaves its Column name as
        /// written.
        /// </summary>
        [DataMember]
        [Column(Name = "IDClasse")]
        public int IDClass 
        {
            get { return mIDClass; }
            set
            {
                // The equality check keeps repeated assignments silent. Changing fires while the
                // old value can still be read, and Changed fires only after the store. The name
                // passed is a hand-written literal, so it must be kept in step with the property
                // name on any rename, here and in every setter below.
                if (mIDClass != value)
                {
                    RaiseNotifyPropertyChanging("IDClass");
                    mIDClass = value;
                    RaiseNotifyPropertyChanged("IDClass");
                }
            }
        }

        private int mIDTag;
        [DataMember]
        [Column(Name = "IDTag")]
        public int IDTag
        {
            get { return mIDTag; }
            set
            {
                if (mIDTag != value)
                {
                    RaiseNotifyPropertyChanging("IDTag");
                    mIDTag = value;
                    RaiseNotifyPropertyChanged("IDTag");
                }
            }
        }

        private int mIDRiga;
        [DataMember]
        [Column(Name = "IDRiga")]
        public int IDRiga
        {
            get { return mIDRiga; }
            set
            {
                if (mIDRiga != value)
                {
                    RaiseNotifyPropertyChanging("IDRiga");
                    mIDRiga = value;
                    RaiseNotifyPropertyChanged("IDRiga");
                }
            }
        }

        private string mDefaultValue;
        [DataMember]
        [Column(Name = "ValoreDefault")]
        public string DefaultValue
        {
            get { return mDefaultValue; }
            set
            {
                // For strings, != compares the text, so assigning an equal string held in another
                // instance raises no events. Going from null to an empty string, or back, counts
                // as a change.
                if (mDefaultValue != value)
                {
                    RaiseNotifyPropertyChanging("DefaultValue");
                    mDefaultValue = value;
                    RaiseNotifyPropertyChanged("DefaultValue");
                }
            }
        }

        private object mValue;
        [DataMember]
        [Column(Name = "Valore")]
        public object Value
        {
            get { return mValue; }
            set
            {
                // Both operands are typed object, so != compares references, not values. Assigning
                // a boxed 5 when the field already holds a different boxed 5 passes the check and
                // raises both events, while assigning the very same instance raises nothing.
                if (mValue != value)
                {
                    RaiseNotifyPropertyChanging("Value");
                    mValue = value;
                    RaiseNotifyPropertyChanged("Value");
                }
            }
        }

        private DataType mDataType;
        [DataMember]
        [Column(Name = "TipoDato")]
        public DataType DataType
        {
            get { return mDataType; }
            set
            {
                // Enums compare by underlying value, so only a switch to a different member fires
                // the events; the same holds for TagType and UIControlType.
                if (mDataType != value)
                {
                    RaiseNotifyPropertyChanging("DataType");
                    mDataType = value;
                    RaiseNotifyPropertyChanged("DataType");
                }
            }
        }

        private DMSTagType mTagType;
        [DataMember]
        [Column(Name = "TipoTag")]
        public DMSTagType TagType
        {
            get { return mTagType; }
            set
            {
                if (mTagType != value)
                {
                    RaiseNotifyPropertyChanging("TagType");
                    mTagType = value;
                    RaiseNotifyPropertyChanged("TagType");
                }
            }
        }

        private DMSUIControlType mUIControlType;
        [DataMember]
        [Column(Name = "TipoControllo")]
        public DMSUIControlType UIControlType
        {
            get { return mUIControlType; }
            set
            {
                if (mUIControlType != value)
                {
                    RaiseNotifyPropertyChanging("UIControlType");
                    mUIControlType = value;
                    RaiseNotifyPropertyChanged("UIControlType");
                }
            }
        }


        private string mControlSource;
        [DataMember]
        [Column(Name = "SorgenteControllo")]
        public string ControlSource
        {
            get { return mControlSource; }
            set
            {
                if (mControlSource != value)
                {
                    RaiseNotifyPropertyChanging("ControlSource");
                    mControlSource = value;
                    RaiseNotifyPropertyChanged("ControlSource");
                }
            }
        }

        private bool mMandatory;
        [DataMember]
        [Column(Name = "Obbligatorio")]
        public bool Mandatory
        {
            get { return mMandatory; }
            set
            {
                if (mMandatory != value)
                {
                    RaiseNotifyPropertyChanging("Mandatory");
                    mMandatory = value;
                    RaiseNotifyPropertyChanged("Mandatory");
                }
            }
        }

        private string mDescription;
        [DataMember]
        [Column(Name = "Descrizione")]
        public string Description
        {
            get { return mDescription; }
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
        /// Operator has DataMember but no Column, so it is part of the serialized contract while
        /// naming no column, unlike the properties above.
        /// </summary>
        private Operator mOperator;
        [DataMember]
        public Operator Operator
        {
            get { return mOperator; }
            set
            {
                if (mOperator != value)
                {
                    RaiseNotifyPropertyChanging("Operator");
                    mOperator = value;
                    RaiseNotifyPropertyChanged("Operator");
                }
            }
        }

        private object mOtherValue;
        [DataMember]
        public object OtherValue
        {
            get { return mOtherValue; }
            set
            {
                // This is a reference comparison again, as for Value: equal boxed values in
                // different instances count as a change and raise both events.
                if (mOtherValue != value)
                {
                    RaiseNotifyPropertyChanging("OtherValue");
                    mOtherValue = value;
                    RaiseNotifyPropertyChanged("OtherValue");
                }
            }
        }

        /// <summary>
        /// SqlLookup has Column but no DataMember. Because the class is a DataContract, data
        /// contract serialization leaves it out, so a deserialized copy has it null.
        /// </summary>
        private string mSqlLookup;
        [Column(Name = "SqlLookup")]
        public string SqlLookup
        {
            get { return mSqlLookup; }
            set
            {
                if (mSqlLookup != value)
                {
                    RaiseNotifyPropertyChanging("SqlLookup");
                    mSqlLookup = value;
                    RaiseNotifyPropertyChanged("SqlLookup");
                }
            }
        }

        /// <summary>
        /// LookupField has the same attribute shape as SqlLookup, so it too is dropped by data
        /// contract serialization and arrives null.
        /// </summary>
        private string mLookupField;
        [Column(Name = "CampoLookup")]
        public string LookupField
        {
            get { return mLookupField; }
            set
            {
                if (mLookupField != value)
                {
                    RaiseNotifyPropertyChanging("LookupField");
                    mLookupField = value;
                    RaiseNotifyPropertyChanged("LookupField");
                }
            }
        }

        private bool mClasseLibera;

        /// <summary>
        /// ClasseLibera, ClassePersonale and IncludiFullText are plain flags carrying both
        /// attributes; their setters raise events only when the value flips between false and true.
        /// </summary>
        [DataMember]
        [Column(Name = "ClasseLibera")]
        public bool ClasseLibera
        {
            get { return mClasseLibera; }
            set
            {
                if (mClasseLibera != value)
                {
                    RaiseNotifyPropertyChanging("ClasseLibera");
                    mClasseLibera = value;
                    RaiseNotifyPropertyChanged("ClasseLibera");
                }
            }
        }
        private bool mClassePersonale;

        [DataMember]
        [Column(Name = "ClassePersonale")]
        public bool ClassePersonale
        {
            get { return mClassePersonale; }
            set
            {
                if (mClassePersonale != value)
                {
                    RaiseNotifyPropertyChanging("ClassePersonale");
                    mClassePersonale = value;
                    RaiseNotifyPropertyChanged("ClassePersonale");
                }
            }
        }

        private bool mIncludiFullText;

        [DataMember]
        [Column(Name = "IncludiFullText")]
        public bool IncludiFullText
        {
            get { return mIncludiFullText; }
            set
            {
                if (mIncludiFullText != value)
                {
                    RaiseNotifyPropertyChanging("IncludiFullText");
                    mIncludiFullText = value;
                    RaiseNotifyPropertyChanged("IncludiFullText");
                }
            }
        }

    }
}
