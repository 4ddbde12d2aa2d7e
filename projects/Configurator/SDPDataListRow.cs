/*
 * Holds one data list definition: a name, a header, a table, a card key, main and detail SQL text,
 * a list type, a hide flag, a day column, a position, a simple mode flag and a list identifier.
 * Every property is a serialized data member whose setter raises the changing and changed
 * notifications around the store, and only when the value actually differs. Some members carry
 * length, required or column-name attributes, but this class does not check them itself.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class SDPDataListRow : AbstractUpdatableEntity
    {
        private string mName;

        [DataMember]
        public string Name
        {
            get { return mName; }
            set
            {
                if (mName != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Name));
                    mName = value;
                    RaiseNotifyPropertyChanged(nameof(Name));
                }
            }
        }

        private string mHeader;

        /// <summary>
        /// Header is marked Required and given a length attribute of 50. The setter still stores
        /// null or longer strings, so any enforcement happens wherever those attributes are read.
        /// </summary>
        [DataMember, StringLen(50), Required]
        public string Header
        {
            get { return mHeader; }
            set
            {
                if (mHeader != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Header));
                    mHeader = value;
                    RaiseNotifyPropertyChanged(nameof(Header));
                }
            }
        }

        private string mTable;

        /// <summary>
        /// Table has the same 50 length attribute as Header but, unlike Header, no Required
        /// attribute.
        /// </summary>
        [DataMember, StringLen(50)]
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

        private string mCardPK;

        /// <summary>
        /// CardPK carries a shorter 30 length attribute, but the setter still stores a 31-character
        /// value unchanged.
        /// </summary>
        [DataMember, StringLen(30)]
        public string CardPK
        {
            get { return mCardPK; }
            set
            {
                if (mCardPK != value)
                {
                    RaiseNotifyPropertyChanging(nameof(CardPK));
                    mCardPK = value;
                    RaiseNotifyPropertyChanged(nameof(CardPK));
                }
            }
        }

        private string mSql;

        [DataMember]
        public string Sql
        {
            get { return mSql; }
            set
            {
                // Sql and SqlDetail are stored exactly as given. Nothing here parses, trims or
                // validates the text, and changing one never affects the other.
                if (mSql != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Sql));
                    mSql = value;
                    RaiseNotifyPropertyChanged(nameof(Sql));
                }
            }
        }

        private string mSqlDetail;

        [DataMember]
        public string SqlDetail
        {
            get { return mSqlDetail; }
            set
            {
                if (mSqlDetail != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SqlDetail));
                    mSqlDetail = value;
                    RaiseNotifyPropertyChanged(nameof(SqlDetail));
                }
            }
        }

        private DataListTypeEnum mTipo;

        [DataMember]
        public DataListTypeEnum Tipo
        {
            get { return mTipo; }
            set
            {
                // Tipo compares enum values, so assigning the same member twice in a row notifies
                // only once.
                if (mTipo != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Tipo));
                    mTipo = value;
                    RaiseNotifyPropertyChanged(nameof(Tipo));
                }
            }
        }

        private bool mHide;

        [DataMember]
        public bool Hide
        {
            get { return mHide; }
            set
            {
                // Hide defaults to false on a new row until it is set.
                if (mHide != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Hide));
                    mHide = value;
                    RaiseNotifyPropertyChanged(nameof(Hide));
                }
            }
        }

        private string mOnlineDayColumn;

        [DataMember]
        public string OnlineDayColumn
        {
            get { return mOnlineDayColumn; }
            set
            {
                if (mOnlineDayColumn != value)
                {
                    RaiseNotifyPropertyChanging(nameof(OnlineDayColumn));
                    mOnlineDayColumn = value;
                    RaiseNotifyPropertyChanged(nameof(OnlineDayColumn));
                }
            }
        }

        private int mPosition;

        /// <summary>
        /// The Column attribute states the name explicitly, so renaming the property would not by
        /// itself change the name this attribute carries.
        /// </summary>
        [DataMember, Column(Name = "Position")]
        public int Position
        {
            get { return mPosition; }
            set
            {
                // Position accepts any int, including zero, negatives and duplicates, and this
                // class enforces no ordering among rows.
                if (mPosition != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Position));
                    mPosition = value;
                    RaiseNotifyPropertyChanged(nameof(Position));
                }
            }
        }

        private bool mUseSimpleMode;
        [DataMember, Column(Name = "UseSimpleMode")]
        public bool UseSimpleMode
        {
            get { return mUseSimpleMode; }
            set
            {
                if (mUseSimpleMode != value)
                {
                    RaiseNotifyPropertyChanging(nameof(UseSimpleMode));
                    mUseSimpleMode = value;
                    RaiseNotifyPropertyChanged(nameof(UseSimpleMode));
                }
            }
        }

        private int mListIdSDP;

        /// <summary>
        /// ListIdSDP stays 0 until it is set. Its setter works like the others and notifies on
        /// every real change.
        /// </summary>
        [DataMember]
        public int ListIdSDP
        {
            get
            {
                return mListIdSDP;
            }
            set
            {
                if (mListIdSDP != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ListIdSDP));
                    mListIdSDP = value;
                    RaiseNotifyPropertyChanged(nameof(ListIdSDP));
                }
            }
        }
    }
}
