/*
 * Temp-table row aggregating supplier link data: the linked document type and id, row and detail
 * numbers, the fulfilled value and detail quantity with its unit, and the user and item names.
 * Each field is exposed through a property that is both a DataMember and mapped by Column to a
 * column of the same name. Every setter follows one pattern: compare with the stored value, and
 * only on a difference raise the changing notification, store the value, then raise the changed
 * notification.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Righe aggregate per link fornitore come da elenco impegni arrivi con vincolo o associabili a produzioni
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigheImportatoreLinkFornitore : AbstractTempTableItem
    {
        #region Private Properties

        /// <summary>
        /// Backing fields hold the row's state and are written only by the property setters below,
        /// so assigning a field directly inside the class would skip the change notifications.
        /// </summary>
        private short mTipoDocumentoLink;
        private int mIdDocumentoLink;
        private int mIdRigaLink;
        private int mNrDettaglioLink;
        private int mNrDettaglioMovLink;
        private int mNrDettaglioEvasioneLink;
        private decimal mValoreEvaso;
        private decimal mQtaDettaglio;
        /// <summary>
        /// String fields start null; a setter comparing null with an empty string sees a difference
        /// and notifies.
        /// </summary>
        private string mUnitaMisura;
        private string mUserName;
        private string mItemName;

        #endregion

        #region Column Properties

        /// <summary>
        /// Obtains/sets the value of mTipoDocumentoLink property.
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoDocumentoLink")]
        public short TipoDocumentoLink
        {
            get { return mTipoDocumentoLink; }
            // The setter returns without notifying when the new short equals the stored one, so
            // reassigning the same TipoDocumentoLink fires no events.
            set
            {
                if (mTipoDocumentoLink != value)
                {
                    // Changing is raised while mTipoDocumentoLink still holds the old value;
                    // moving the assignment above this call would expose the new value before the
                    // changing notification.
                    RaiseNotifyPropertyChanging("TipoDocumentoLink");
                    mTipoDocumentoLink = value;
                    // Changed is raised after the store, so anything reacting to it reads the new
                    // value.
                    RaiseNotifyPropertyChanged("TipoDocumentoLink");

                }
            }
        }

        /// <summary>
        /// Obtains/sets the value of mIdDocumentoLink property.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdDocumentoLink")]
        public int IdDocumentoLink
        {
            get { return mIdDocumentoLink; }
            set
            {
                // Same guard as TipoDocumentoLink: assigning 5 when IdDocumentoLink is already 5
                // returns without either notification.
                if (mIdDocumentoLink != value)
                {
                    RaiseNotifyPropertyChanging("IdDocumentoLink");
                    mIdDocumentoLink = value;
                    RaiseNotifyPropertyChanged("IdDocumentoLink");

                }
            }
        }

        /// <summary>
        /// Obtains/sets the value of mIdRigaLink property.
        /// </summary>
        [DataMember()]
        [Column(Name = "IdRigaLink")]
        public int IdRigaLink
        {
            get { return mIdRigaLink; }
            set
            {
                if (mIdRigaLink != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaLink");
                    mIdRigaLink = value;
                    // The string passed to both calls must match the property name; renaming
                    // IdRigaLink without updating them would notify under a stale name.
                    RaiseNotifyPropertyChanged("IdRigaLink");

                }
            }
        }

        /// <summary>
        /// Obtains/sets the value of mNrDettaglioLink property.
        /// </summary>
        [DataMember()]
        [Column(Name = "NrDettaglioLink")]
        public int NrDettaglioLink
        {
            get { return mNrDettaglioLink; }
            set
            {
                if (mNrDettaglioLink != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioLink");
                    mNrDettaglioLink = value;
                    RaiseNotifyPropertyChanged("NrDettaglioLink");

                }
            }
        }

        /// <summary>
        /// Obtains/sets the value of mNrDettaglioMovLink property.
        /// </summary>
        [DataMember()]
        [Column(Name = "NrDettaglioMovLink")]
        public int NrDettaglioMovLink
        {
            get { return mNrDettaglioMovLink; }
            set
            {
                if (mNrDettaglioMovLink != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioMovLink");
                    mNrDettaglioMovLink = value;
                    RaiseNotifyPropertyChanged("NrDettaglioMovLink");

                }
            }
        }

        /// <summary>
        /// Obtains/sets the value of mNrDettaglioEvasioneLinkproperty.
        /// </summary>
        [DataMember()]
        [Column(Name = "NrDettaglioEvasioneLink")]
        public int NrDettaglioEvasioneLink
        {
            get { return mNrDettaglioEvasioneLink; }
            set
            {
                if (mNrDettaglioEvasioneLink != value)
                {
                    RaiseNotifyPropertyChanging("NrDettaglioEvasioneLink");
                    mNrDettaglioEvasioneLink = value;
                    RaiseNotifyPropertyChanged("NrDettaglioEvasioneLink");

                }
            }
        }

        /// <summary>
        /// Obtains/sets the value of mValoreEvaso property.
        /// </summary>
        [DataMember()]
        [Column(Name = "ValoreEvaso")]
        public decimal ValoreEvaso
        {
            get { return mValoreEvaso; }
            set
            {
                // Decimal != compares by value and ignores scale: setting 1.00m when 1.0m is
                // stored counts as equal, so no events fire and the field keeps 1.0m.
                if (mValoreEvaso != value)
                {
                    RaiseNotifyPropertyChanging("ValoreEvaso");
                    mValoreEvaso = value;
                    RaiseNotifyPropertyChanged("ValoreEvaso");

                }
            }
        }

        /// <summary>
        /// Obtains/sets the value of mQtaDettaglio property.
        /// </summary>
        [DataMember()]
        [Column(Name = "QtaDettaglio")]
        public decimal QtaDettaglio
        {
            get { return mQtaDettaglio; }
            set
            {
                // QtaDettaglio follows the same rule; 0m and 0.000m are equal, so setting zero on
                // an already-zero quantity raises nothing.
                if (mQtaDettaglio != value)
                {
                    RaiseNotifyPropertyChanging("QtaDettaglio");
                    mQtaDettaglio = value;
                    RaiseNotifyPropertyChanged("QtaDettaglio");

                }
            }
        }

        /// <summary>
        /// Obtains/sets the value of mUnitaMisura property.
        /// </summary>
        [DataMember()]
        [Column(Name = "UnitaMisura")]
        public string UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                // String != compares contents, not references: a new string instance with the same
                // text is treated as unchanged, while null versus empty counts as a change.
                if (mUnitaMisura != value)
                {
                    RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    RaiseNotifyPropertyChanged("UnitaMisura");

                }
            }
        }

        /// <summary>
        /// Obtains/sets the value of mUserName property.
        /// </summary>
        [DataMember()]
        [Column(Name = "UserName")]
        public string UserName
        {
            get { return mUserName; }
            set
            {
                // UserName uses the same content comparison, so only an actual change of text
                // notifies.
                if (mUserName != value)
                {
                    RaiseNotifyPropertyChanging("UserName");
                    mUserName = value;
                    RaiseNotifyPropertyChanged("UserName");

                }
            }
        }

        /// <summary>
        /// Obtains/sets the value of mItemName property.
        /// </summary>
        [DataMember()]
        [Column(Name = "ItemName")]
        public string ItemName
        {
            // The getter returns the stored field with no defaulting, so ItemName stays null until
            // it is assigned.
            get { return mItemName; }
            set
            {
                if (mItemName != value)
                {
                    RaiseNotifyPropertyChanging("ItemName");
                    mItemName = value;
                    RaiseNotifyPropertyChanged("ItemName");

                }
            }
        }

        #endregion

    }
}
