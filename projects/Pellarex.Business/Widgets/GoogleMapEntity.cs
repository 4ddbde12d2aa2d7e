/*
 * Holds a company's postal address and map URL for a map widget, and derives from the address
 * whether one is present. Only Address is a data member. Url and HasValidAddress lack DataMember,
 * so the data contract serializer does not carry them.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.Widgets
{
    /// <summary>
    /// Info geografiche dell'azienda.
    /// </summary>
    [DataContractAttribute(Namespace = EntityHelper.NAMESPACE)]
    public class GoogleMapEntity : AbstractWidgetEntity
    {
        #region Attributi

        /// <summary>
        /// Indirizzo postale.
        /// </summary>
        private string mAddress;

        /// <summary>
        /// Url della mappa
        /// </summary>
        private string mUrl;

        /// <summary>
        /// Indica se l'indirizzo è presente.
        /// </summary>
        private bool mHasValidAddress;
        #endregion "Attributi"

        #region Properties

        /// <summary>
        /// Indirizzo postale.
        /// </summary>
        [DataMember]
        public string Address
        {
            get
            {
                return this.mAddress;
            }
            set
            {
                if (this.mAddress != value)
                {
                    this.RaiseNotifyPropertyChanging("Address");

                    this.mAddress = value;
                    this.RaiseNotifyPropertyChanged("Address");
                    // The flag is recomputed only when Address actually changes, and only after
                    // Address's changed notification, so an Address handler still sees the old
                    // flag. Examples: "   " gives false, "X" gives true and null gives false.
                    HasValidAddress = !string.IsNullOrWhiteSpace(mAddress);
                }
            }
        }

        /// <summary>
        /// Url is set on its own and is not derived from Address here.
        /// </summary>
        public string Url
        {
            get { return mUrl; }
            set
            {
                if (mUrl != value)
                {
                    this.RaiseNotifyPropertyChanging("Url");
                    mUrl = value;
                    this.RaiseNotifyPropertyChanged("Url");
                }
            }
        }

        public bool HasValidAddress
        {
            get { return mHasValidAddress; }
            
            // The setter is private, so only the Address setter updates the flag, keeping it in
            // step with the address.
            private set
            {
                if(mHasValidAddress != value)
                {
                    this.RaiseNotifyPropertyChanging("HasValidAddress");

                    this.mHasValidAddress = value;
                    this.RaiseNotifyPropertyChanged("HasValidAddress");
                }
            }
        }
        #endregion "Properties"
    }
}
