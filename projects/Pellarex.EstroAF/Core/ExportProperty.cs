/*
 * Describes one exportable property of an item and schema, with its table, field, data type and
 * selection flags, as a data contract entity. Each stored property's setter does nothing when the
 * value is unchanged; otherwise it raises the changing notification, assigns, then raises the
 * changed notification, both inherited from AbstractUpdatableEntity. TypeAsString turns Type into
 * a display label taken from the nested XMLSchemaTextObject, whose labels are created lazily on
 * first use and then cached for the life of the process.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Only members marked DataMember are serialized by DataContractSerializer, so TypeAsString
    /// does not travel on its own and is recomputed from Type on the receiving side.
    /// </summary>
    [DataContract()]
    public class ExportProperty : AbstractUpdatableEntity
    {
        #region private vars

        private string mItemName;

        private string mSchemaName;

        private string mPropertyName;

        private int mIsSelected;

        private bool mIsDefault;

        private string mRealPropertyName;

        /// <summary>
        /// Backs Type, which is the only input TypeAsString reads.
        /// </summary>
        private DataType mType;

        private string mTypeAsString;

        private string mTableName;

        private string mFieldName;

        #endregion private vars

        #region public properties

        /// <summary>
        /// Column names the source column for ItemName, SchemaName and PropertyName; the remaining
        /// members carry no Column attribute.
        /// </summary>
        [DataMember()]
        [Column(Name = "ItemName")]
        public string ItemName
        {
            get { return mItemName; }
            set
            {
                // Reassigning the same string raises no notifications; string equality compares by
                // value, so an equal but distinct instance also counts as unchanged.
                if (mItemName != value)
                {
                    RaiseNotifyPropertyChanging("ItemName");
                    mItemName = value;
                    // The changing notification goes out while the old value is still stored and
                    // the changed one after the new value is in place, so handlers can see both
                    // states.
                    RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }

        [DataMember()]
        [Column(Name = "SchemaName")]
        public string SchemaName
        {
            get { return mSchemaName; }
            set
            {
                if (mSchemaName != value)
                {
                    RaiseNotifyPropertyChanging("SchemaName");
                    mSchemaName = value;
                    RaiseNotifyPropertyChanged("SchemaName");
                }
            }
        }

        [DataMember()]
        [Column(Name = "PropertyName")]
        public string PropertyName
        {
            get { return mPropertyName; }
            set
            {
                if (mPropertyName != value)
                {
                    RaiseNotifyPropertyChanging("PropertyName");
                    mPropertyName = value;
                    RaiseNotifyPropertyChanged("PropertyName");
                }
            }
        }

        [DataMember()]
        public int IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    RaiseNotifyPropertyChanging("IsSelected");
                    mIsSelected = value;
                    RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }

        [DataMember()]
        public bool IsDefault
        {
            get { return mIsDefault; }
            set
            {
                if (mIsDefault != value)
                {
                    RaiseNotifyPropertyChanging("IsDefault");
                    mIsDefault = value;
                    RaiseNotifyPropertyChanged("IsDefault");
                }
            }
        }

        [DataMember()]
        public string EntityTypeName
        {
            get { return mRealPropertyName; }
            set
            {
                if (mRealPropertyName != value)
                {
                    RaiseNotifyPropertyChanging("RealPropertyName");
                    mRealPropertyName = value;
                    RaiseNotifyPropertyChanged("RealPropertyName");
                }
            }
        }

        [DataMember()]
        public DataType Type
        {
            get { return mType; }
            set
            {
                if (mType != value)
                {
                    RaiseNotifyPropertyChanging("Type");
                    mType = value;
                    RaiseNotifyPropertyChanged("Type");
                }
            }
        }

        /// <summary>
        /// Derived from Type on every read: Double and Decimal share the decimal label, Binary has
        /// its own, and None as well as any value without a case fall back to the object label. For
        /// example a Type of Double reads back as XMLSchemaTextObject.DecimalText.
        /// </summary>
        public string TypeAsString
        {
            get
            {
                switch (this.Type)
                {
                    case DataType.None:
                        return XMLSchemaTextObject.ObjectText;
                    case DataType.String:
                        return XMLSchemaTextObject.StringText;
                    case DataType.Date:
                        return XMLSchemaTextObject.DateText;
                    case DataType.Boolean:
                        return XMLSchemaTextObject.BooleanText;
                    case DataType.Int:
                        return XMLSchemaTextObject.IntText;
                    case DataType.Double:
                    case DataType.Decimal:
                        return XMLSchemaTextObject.DecimalText;
                    case DataType.Binary:
                        return XMLSchemaTextObject.BinaryText;
                    default:
                        return XMLSchemaTextObject.ObjectText;
                }
            }
            set
            {
                if (mTypeAsString != value)
                {
                    RaiseNotifyPropertyChanging("TypeAsString");
                    mTypeAsString = value;
                    RaiseNotifyPropertyChanged("TypeAsString");
                }
            }
        }

        [DataMember()]
        public string TableName
        {
            get { return mTableName; }
            set
            {
                if (mTableName != value)
                {
                    RaiseNotifyPropertyChanging("TableName");
                    mTableName = value;
                    RaiseNotifyPropertyChanged("TableName");
                }
            }
        }

        [DataMember()]
        public string FieldName
        {
            get { return mFieldName; }
            set
            {
                if (mFieldName != value)
                {
                    RaiseNotifyPropertyChanging("FieldName");
                    mFieldName = value;
                    RaiseNotifyPropertyChanged("FieldName");
                }
            }
        }
        #endregion public properties

        #region Classi Statiche
        /// <summary>
        /// Rappresenta la classe che contiene la traduzione di una parola prese da resource file.
        /// Modo Utilizzo.
        /// XMLSchemaTextObject.ObjectText restituisce la traduzione dell'oggetto da visualizzare.
        /// </summary>
        public static class XMLSchemaTextObject
        {
            /// <summary>
            /// Each label field stays null until its property is first read, then holds the
            /// TextItem built from the Italian base text shown in that property, which later reads
            /// reuse.
            /// </summary>
            private static TextItem mObjectText;

            private static TextItem mStringText;

            private static TextItem mDateText;

            private static TextItem mBooleanText;

            private static TextItem mIntText;

            private static TextItem mDecimalText;

            private static TextItem mBinaryText;

            public static string ObjectText
            {
                get
                {
                    // The null check builds the TextItem only once; every later read of ObjectText
                    // returns the Text of that same item made from "Oggetto".
                    if (mObjectText == null)
                    {
                        mObjectText = new TextItem("Oggetto", -1);
                    }
                    return mObjectText.Text;
                }
            }

            public static string StringText
            {
                get
                {
                    if (mStringText == null)
                    {
                        mStringText = new TextItem("Stringa", -1);
                    }
                    return mStringText.Text;
                }
            }

            public static string DateText
            {
                get
                {
                    if (mDateText == null)
                    {
                        mDateText = new TextItem("Data", -1);
                    }
                    return mDateText.Text;
                }
            }

            public static string BooleanText
            {
                get
                {
                    if (mBooleanText == null)
                    {
                        mBooleanText = new TextItem("Booleano", -1);
                    }
                    return mBooleanText.Text;
                }
            }

            public static string IntText
            {
                get
                {
                    if (mIntText == null)
                    {
                        mIntText = new TextItem("Intero", -1);
                    }
                    return mIntText.Text;
                }
            }

            public static string DecimalText
            {
                get
                {
                    if (mDecimalText == null)
                    {
                        mDecimalText = new TextItem("Decimale", -1);
                    }
                    return mDecimalText.Text;
                }
            }

            public static string BinaryText
            {
                get
                {
                    if (mBinaryText == null)
                    {
                        mBinaryText = new TextItem("Oggetto binario", -1);
                    }
                    return mBinaryText.Text;
                }
            }
        }
        #endregion
    }
}
