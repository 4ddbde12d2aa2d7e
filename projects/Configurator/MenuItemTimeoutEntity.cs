using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    /// <summary>
    /// Represents the timeout for a menu item in the configurator.
    /// </summary>
    [DataContract]
    public class MenuItemTimeoutEntity : AbstractTempTableItem
    {
        /// <summary>
        /// Only these four fields back properties that raise change events. IDTenant, Server,
        /// DBSource and SDP below are auto-properties with no notifications, so listeners will not
        /// see changes to them.
        /// </summary>
        private string mItem;
        private string mDescription;
        private int mCommandTimeout;
        private bool mStandard;

        /// <summary>
        /// Gets or sets the ID of the tenant.
        /// </summary>
        [DataMember, Column("IDTenant")]
        public int IDTenant { get; set; }

        /// <summary>
        /// Gets or sets the server name.
        /// </summary>
        [DataMember, Column("Server")]
        public string Server { get; set; }

        /// <summary>
        /// Gets or sets the database source.
        /// </summary>
        [DataMember, Column("DBSource")]
        public string DBSource { get; set; }

        /// <summary>
        /// Gets or sets the SDP.
        /// </summary>
        [DataMember, Column("SDP")]
        public bool SDP { get; set; }

        /// <summary>
        /// Gets or sets the menu item.
        /// </summary>
        [DataMember, Column(Name = "Item")]
        public string Item
        {
            get { return this.mItem; }
            set
            {
                if (this.mItem != value)
                {
                    this.RaiseNotifyPropertyChanging("Item");
                    this.mItem = value;
                    this.RaiseNotifyPropertyChanged("Item");
                }
            }
        }

        /// <summary>
        /// Gets or sets the description of the menu item.
        /// </summary>
        [DataMember, Column(Name = "Description")]
        public string Description
        {
            get { return this.mDescription; }
            set
            {
                if (this.mDescription != value)
                {
                    this.RaiseNotifyPropertyChanging("Description");
                    this.mDescription = value;
                    this.RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        /// <summary>
        /// Gets or sets the command timeout for the menu item.
        /// </summary>
        [DataMember, Column(Name = "CommandTimeout")]
        public int CommandTimeout
        {
            get { return this.mCommandTimeout; }
            set
            {
                // There is no range check here. Any int, including zero and negative values, is
                // stored as given, and the value starts at 0.
                if (this.mCommandTimeout != value)
                {
                    this.RaiseNotifyPropertyChanging("CommandTimeout");
                    this.mCommandTimeout = value;
                    this.RaiseNotifyPropertyChanged("CommandTimeout");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the menu item is standard.
        /// </summary>
        [DataMember, Column(Name = "Standard")]
        public bool Standard
        {
            get { return this.mStandard; }
            set
            {
                // Standard starts false, so a new item is not standard until this is set.
                if (this.mStandard != value)
                {
                    this.RaiseNotifyPropertyChanging("Standard");
                    this.mStandard = value;
                    this.RaiseNotifyPropertyChanged("Standard");
                }
            }
        }
    }
}
