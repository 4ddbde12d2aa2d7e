using Pellarex.EstroAF;
using System.ComponentModel;

namespace UpdateManager.Model
{
    /// <summary>
    /// One row of the AppConfig [DBSources] table, as the update manager lists it. User maps to
    /// the UserID column and CryptedPassword to Password, which keeps the stored (crypted) value.
    /// </summary>
    public class DBSourceEntity : INotifyPropertyChanged
    {
        private bool mIsSelected;

        [Column("IDTenant")]
        public int IdTenant { get; set; }

        [Column("DBSource")]
        public string DBSource { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("Server")]
        public string Server { get; set; }

        [Column("Db")]
        public string Db { get; set; }

        [Column("UserID")]
        public string UserId { get; set; }

        [Column("Password")]
        public string CryptedPassword { get; set; }

        /// <summary>
        /// Whether the company is to be updated. It notifies, so the select-all and unselect-all
        /// buttons refresh the check boxes of the list.
        /// </summary>
        [Column("IsSelected")]
        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
