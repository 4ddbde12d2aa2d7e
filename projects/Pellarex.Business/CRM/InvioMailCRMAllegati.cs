/*
 * Holds up to three mail attachments as byte arrays, each paired with a file name, as a temp-table
 * row. Column attributes give the names Allegato1 to Allegato3 and NomeAllegato1 to NomeAllegato3,
 * and every property raises changing and changed notifications around its store.
 */
namespace Pellarex.CRM
{
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class InvioMailCRMAllegati : AbstractTempTableItem
    {
        #region Field Members

        /// <summary>
        /// Each attachment is a content and name pair in a numbered slot; nothing here ties a name
        /// to its content, so one can be set without the other.
        /// </summary>
        private byte[] mAllegato1;
        private string mNomeAllegato1;

        private byte[] mAllegato2;
        private string mNomeAllegato2;

        private byte[] mAllegato3;
        private string mNomeAllegato3;

        #endregion Field Members

        #region Present Members

        /// <summary>
        /// The Column name repeats the property name as a separate string, so renaming one does not
        /// change the other.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "Allegato1")]
        public byte[] Allegato1
        {
            get { return mAllegato1; }
            set
            {
                // For byte[] the != test compares references, so a new array with the same bytes
                // still raises both notifications, while editing bytes inside the stored array
                // raises none.
                if (mAllegato1 != value)
                {
                    // The changing notification goes out while mAllegato1 still holds the old
                    // array, the changed one after the new array is stored.
                    this.RaiseNotifyPropertyChanging("Allegato1");
                    mAllegato1 = value;
                    this.RaiseNotifyPropertyChanged("Allegato1");
                }
            }
        }
        [System.Runtime.Serialization.DataMember, Column(Name = "NomeAllegato1")]
        public string NomeAllegato1
        {
            get { return mNomeAllegato1; }
            set
            {
                if (mNomeAllegato1 != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeAllegato1");
                    mNomeAllegato1 = value;
                    this.RaiseNotifyPropertyChanged("NomeAllegato1");
                }
            }
        }
        /// <summary>
        /// Same pattern as slot 1; a null array is an accepted value and counts as different from
        /// any non-null array.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "Allegato2")]
        public byte[] Allegato2
        {
            get { return mAllegato2; }
            set
            {
                if (mAllegato2 != value)
                {
                    this.RaiseNotifyPropertyChanging("Allegato2");
                    mAllegato2 = value;
                    this.RaiseNotifyPropertyChanged("Allegato2");
                }
            }
        }
        [System.Runtime.Serialization.DataMember, Column(Name = "NomeAllegato2")]
        public string NomeAllegato2
        {
            get { return mNomeAllegato2; }
            set
            {
                if (mNomeAllegato2 != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeAllegato2");
                    mNomeAllegato2 = value;
                    this.RaiseNotifyPropertyChanged("NomeAllegato2");
                }
            }
        }
        /// <summary>
        /// Third and last slot: a row holds no more than three attachments.
        /// </summary>
        [System.Runtime.Serialization.DataMember, Column(Name = "Allegato3")]
        public byte[] Allegato3
        {
            get { return mAllegato3; }
            set
            {
                if (mAllegato3 != value)
                {
                    this.RaiseNotifyPropertyChanging("Allegato3");
                    mAllegato3 = value;
                    this.RaiseNotifyPropertyChanged("Allegato3");
                }
            }
        }
        [System.Runtime.Serialization.DataMember, Column(Name = "NomeAllegato3")]
        public string NomeAllegato3
        {
            get { return mNomeAllegato3; }
            set
            {
                if (mNomeAllegato3 != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeAllegato3");
                    mNomeAllegato3 = value;
                    this.RaiseNotifyPropertyChanged("NomeAllegato3");
                }
            }
        }
        #endregion Present Members
    }
}
