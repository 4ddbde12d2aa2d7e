/*
 * Describes one temp-table row that links a scadenza id to a user name and an item name. Each
 * value is serialized as a data-contract member and mapped to a column of the same name. Every
 * setter compares against the stored field first, so setting an equal value raises no change
 * notifications.
 */
using System.Runtime.Serialization;

namespace Pellarex.Distinte
{
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Bonifici : AbstractTempTableItem
    {
        #region [ - Field - ]
        private int mIdScadenza;
        private string mUserName;
        private string mItemName;
        #endregion

        #region [ - Constructor - ]
        public Bonifici()
        { }
        #endregion

        #region [ - Property - ]
        [DataMember]
        [Column(Name = "IdScadenza")]
        public int IdScadenza
        {
            get { return mIdScadenza; }
            set
            {
                // For the two string properties, != compares text by value, so assigning an
                // identical string is a no-op. The order is changing notification, then the write,
                // then changed notification, and all three are skipped together.
                if (this.mIdScadenza != value)
                {
                    this.RaiseNotifyPropertyChanging("IdScadenza");
                    this.mIdScadenza = value;
                    this.RaiseNotifyPropertyChanged("IdScadenza");
                }
            }
        }

        [DataMember]
        [Column(Name = "UserName")]
        public string UserName
        {
            get { return mUserName; }
            set
            {
                if (this.mUserName != value)
                {
                    this.RaiseNotifyPropertyChanging("UserName");
                    this.mUserName = value;
                    this.RaiseNotifyPropertyChanged("UserName");
                }
            }
        }

        [DataMember]
        [Column(Name = "ItemName")]
        public string ItemName
        {
            get { return mItemName; }
            set
            {
                if (this.mItemName != value)
                {
                    this.RaiseNotifyPropertyChanging("ItemName");
                    this.mItemName = value;
                    this.RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }
        #endregion
    }
}
