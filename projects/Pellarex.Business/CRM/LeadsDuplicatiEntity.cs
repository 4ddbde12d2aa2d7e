/*
 * Carries data about duplicate registry records: the name of the table holding them, the records
 * as a TempTable, and a flag to ignore the duplication. The first two members raise changing and
 * changed notifications; the flag raises none.
 */
namespace Pellarex.CRM
{
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class LeadsDuplicatiEntity : AbstractModalEntity
    {
        #region Field Members

        /// <summary>
        /// The table name is kept as a string beside the TempTable; nothing here keeps the two
        /// consistent.
        /// </summary>
        private string mTabellaAnagraficheDuplicate;
        private TempTable mAnagraficheDuplicate;

        #endregion Field Members

        #region Present Members

        [DataMember]
        public string TabellaAnagraficheDuplicate
        {
            get { return mTabellaAnagraficheDuplicate; }
            set
            {
                if (mTabellaAnagraficheDuplicate != value)
                {
                    this.RaiseNotifyPropertyChanging("TabellaAnagraficheDuplicate");
                    mTabellaAnagraficheDuplicate = value;
                    this.RaiseNotifyPropertyChanged("TabellaAnagraficheDuplicate");
                }
            }
        }

        [DataMember]
        public TempTable AnagraficheDuplicate
        {
            get { return mAnagraficheDuplicate; }

            set
            {
                if (mAnagraficheDuplicate != value)
                {
                    this.RaiseNotifyPropertyChanging("AnagraficheDuplicate");
                    mAnagraficheDuplicate = value;
                    this.RaiseNotifyPropertyChanged("AnagraficheDuplicate");
                }
            }
        }

        /// <summary>
        /// Auto-property, so setting it raises no notification.
        /// </summary>
        [DataMember]
        public bool IgnoraDuplicazione { get; set; }
        #endregion Present Members
    }
}
