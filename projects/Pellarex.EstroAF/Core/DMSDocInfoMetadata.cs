/*
 * Holds one metadata value attached to a document as a data-contract entity. Each setter raises
 * changing and changed notifications only when the assigned value differs from the stored one.
 * Value is stored as a string regardless of DataType, and nothing here converts it or checks it
 * against DataType.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract()]
    public class DMSDocInfoMetadata : AbstractUpdatableEntity
    {
        /// <summary>
        /// mID identifies this metadata row itself, separate from mIDDoc and mIDTag, which are set
        /// independently of it.
        /// </summary>
        private int mID;
        private int mIDDoc;
        private int mIDRiga;
        private int mIDTag;
        private string mMetadataDescription;
        private string mValue;
        /// <summary>
        /// DataType is fully qualified to name the Pellarex.EstroAF enum explicitly.
        /// </summary>
        private Pellarex.EstroAF.DataType mDataType;

        [DataMember()]
        [Column(Name = "ID")]
        public int ID
        {
            get => mID;
            set
            {
                if (mID != value)
                {
                    RaiseNotifyPropertyChanging("ID");
                    mID = value;
                    RaiseNotifyPropertyChanged("ID");
                }
            }
        }

        [DataMember()]
        [Column(Name = "IDDoc")]
        public int IDDoc
        {
            get => mIDDoc;
            set
            {
                if (mIDDoc != value)
                {
                    RaiseNotifyPropertyChanging("IDDoc");
                    mIDDoc = value;
                    RaiseNotifyPropertyChanged("IDDoc");
                }
            }
        }

        [DataMember()]
        [Column(Name = "IDRiga")]
        public int IDRiga
        {
            get => mIDRiga;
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

        /// <summary>
        /// The property name and the column name differ: IDTag is mapped to the IDMetadato column.
        /// </summary>
        [DataMember()]
        [Column(Name = "IDMetadato")]
        public int IDTag
        {
            get => mIDTag;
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

        [DataMember()]
        [Column(Name = "Descrizione")]
        public string MetadataDescription
        {
            get => mMetadataDescription;
            set
            {
                if (mMetadataDescription != value)
                {
                    RaiseNotifyPropertyChanging("MetadataDescription");
                    mMetadataDescription = value;
                    RaiseNotifyPropertyChanged("MetadataDescription");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Valore")]
        public string Value
        {
            get => mValue;
            set
            {
                // Ordinal string equality is used, so 5 and 5.0 as text count as different values
                // even when DataType is numeric.
                if (mValue != value)
                {
                    RaiseNotifyPropertyChanging("Value");
                    mValue = value;
                    RaiseNotifyPropertyChanged("Value");
                }
            }
        }

        [DataMember()]
        [Column(Name = "TipoDato")]
        public DataType DataType
        {
            get => mDataType;
            set
            {
                // The enum is compared by its numeric value; changing DataType does not touch
                // Value.
                if (mDataType != value)
                {
                    RaiseNotifyPropertyChanging("DataType");
                    mDataType = value;
                    RaiseNotifyPropertyChanged("DataType");
                }
            }
        }
    }
}
