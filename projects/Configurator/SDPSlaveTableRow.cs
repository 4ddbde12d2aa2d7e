/*
 * Holds five string settings, a title, a table, a foreign key, an ID key and a row number, all
 * kept as serialized data members. Each setter does nothing for an equal value, and otherwise
 * raises the changing notification, stores the value and raises the changed notification.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class SDPSlaveTableRow : AbstractUpdatableEntity
	{
        private string mTitle;

        [DataMember]
        public string Title
        {
            get { return mTitle; }
            set
            {
                // Strings compare by value, so reassigning identical text raises nothing, while
                // changing null to an empty string counts as a change and notifies.
                if (mTitle != value)
                {
                    RaiseNotifyPropertyChanging(nameof(Title));
                    mTitle = value;
                    RaiseNotifyPropertyChanged(nameof(Title));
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
        /// ForeignKey, IDKey and Table are stored independently, and no check ties one to another.
        /// </summary>
        private string mForeignKey;

        [DataMember]
        public string ForeignKey
        {
            get { return mForeignKey; }
            set
            {
                if (mForeignKey != value)
                {
                    RaiseNotifyPropertyChanging(nameof(ForeignKey));
                    mForeignKey = value;
                    RaiseNotifyPropertyChanged(nameof(ForeignKey));
                }
            }
        }

        private string mIDKey;

        [DataMember]
        public string IDKey
        {
            get { return mIDKey; }
            set
            {
                if (mIDKey != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IDKey));
                    mIDKey = value;
                    RaiseNotifyPropertyChanged(nameof(IDKey));
                }
            }
        }
        /// <summary>
        /// RowNumber is a string, not a number. Any ordering or arithmetic needs the caller to
        /// parse it first, and as text "10" sorts before "9".
        /// </summary>
        private string mRowNumber;

        [DataMember]
        public string RowNumber
        {
            get { return mRowNumber; }
            set
            {
                if (mRowNumber != value)
                {
                    RaiseNotifyPropertyChanging(nameof(RowNumber));
                    mRowNumber = value;
                    RaiseNotifyPropertyChanged(nameof(RowNumber));
                }
            }
        }
    }
}
