/*
 * Holds one link row of a customer importer as a serializable temp-table item. Each of its eleven
 * properties wraps a private field, is marked for data-contract serialization and is mapped to a
 * column of the same name. Every setter follows one order: it calls the base changing helper while
 * the old value is still stored, then assigns the new value, then calls the changed helper. A
 * setter does nothing when the value is equal. No property reads another, so they can be set in
 * any order.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// The contract namespace becomes part of the serialized names, so changing it stops exchange
    /// with peers that serialize against the current one.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RigheImportatoreLinkCliente : AbstractTempTableItem
    {
        #region CAMPI
        /// <summary>
        /// These fields are touched only through the properties below; until they are set, numbers
        /// stay zero and strings stay null.
        /// </summary>
        private Int16 mTipoDocumentoLink;
        private Int32 mIdDocumentoLink;
        private Int32 mIdRigaLink;
        private Int32 mNrDettaglioLink;
        private Int32 mNrDettaglioMovLink;
        private Int32 mNrDettaglioEvasioneLink;
        private decimal mValoreEvaso;
        private decimal mQtaDettaglio;
        private string mUnitaMisura;
        private string mUserName;
        private string mItemName;
        #endregion

        #region PROPERTIES
        // il tipo di documento associato alla riga 
        // nel caso di importazione da doc di origine
         [DataMember]
        [Column(Name = "TipoDocumentoLink")]
        public Int16 TipoDocumentoLink
        {
            get { return mTipoDocumentoLink; }
            set
            {
                // An equal value returns early, so assigning the number already held raises
                // neither notification.
                if (this.mTipoDocumentoLink != value)
                {
                    // The name string must match the property exactly; renaming the property
                    // without this literal would send notifications under the old name.
                    this.RaiseNotifyPropertyChanging("TipoDocumentoLink");
                    mTipoDocumentoLink = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumentoLink");
                }
            }
        }
        // l'id documento 
        // nel caso di importazione da doc di origine
        [DataMember]
        [Column(Name = "IdDocumentoLink")]
        public Int32 IdDocumentoLink
        {
            get { return mIdDocumentoLink; }
            set
            {
                // Same early return as the other setters, so the two notifications are always
                // raised as a pair or not at all.
                if (this.mIdDocumentoLink != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumentoLink");
                    mIdDocumentoLink = value;
                    this.RaiseNotifyPropertyChanged("IdDocumentoLink");
                }
            }
        }
        // l'id riga  
        // nel caso di importazione da doc di origine
        [DataMember]
        [Column(Name = "IdRigaLink")]
        public Int32 IdRigaLink
        {
            get { return mIdRigaLink; }
            set
            {
                if (this.mIdRigaLink != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRigaLink");
                    mIdRigaLink = value;
                    this.RaiseNotifyPropertyChanged("IdRigaLink");
                }
            }
        }
        // il nr dettaglio  
        // nel caso di importazione da doc di origine
        [DataMember]
        [Column(Name = "NrDettaglioLink")]
        public Int32 NrDettaglioLink
        {
            get { return mNrDettaglioLink; }
            set
            {
                if (this.mNrDettaglioLink != value)
                {
                    // Changing is raised before the field is written, so handlers on it still read
                    // the previous number.
                    this.RaiseNotifyPropertyChanging("NrDettaglioLink");
                    mNrDettaglioLink = value;
                    this.RaiseNotifyPropertyChanged("NrDettaglioLink");
                }
            }
        }
        // il nr dettaglio movimenti 
        // nel caso di importazione da doc di origine
        [DataMember]
        [Column(Name = "NrDettaglioMovLink")]
        public Int32 NrDettaglioMovLink
        {
            get { return mNrDettaglioMovLink; }
            set
            {
                if (this.mNrDettaglioMovLink != value)
                {
                    // Only this literal ties the notification to the property; the column
                    // attribute name is a separate string and is not checked against it.
                    this.RaiseNotifyPropertyChanging("NrDettaglioMovLink");
                    mNrDettaglioMovLink = value;
                    this.RaiseNotifyPropertyChanged("NrDettaglioMovLink");
                }
            }
        }
        // il nr dettaglio
        // nel caso di importazione da doc di origine
        [DataMember]
        [Column(Name = "NrDettaglioEvasioneLink")]
        public Int32 NrDettaglioEvasioneLink
        {
            get { return mNrDettaglioEvasioneLink; }
            set
            {
                if (this.mNrDettaglioEvasioneLink != value)
                {
                    this.RaiseNotifyPropertyChanging("NrDettaglioEvasioneLink");
                    mNrDettaglioEvasioneLink = value;
                    this.RaiseNotifyPropertyChanged("NrDettaglioEvasioneLink");
                }
            }
        }
        // la qta da evadere 
        // nel caso di importazione da doc di origine
        [DataMember]
        [Column(Name = "ValoreEvaso")]
        public decimal ValoreEvaso
        {
            get { return mValoreEvaso; }
            set
            {
                // Decimal equality ignores scale. With 1.0 stored, assigning 1.00 counts as equal,
                // so nothing is raised and the stored value keeps scale 1.0.
                if (this.mValoreEvaso != value)
                {
                    this.RaiseNotifyPropertyChanging("ValoreEvaso");
                    mValoreEvaso = value;
                    this.RaiseNotifyPropertyChanged("ValoreEvaso");
                }
            }
        }
        /// <summary>
        /// This quantity is stored and notified independently of ValoreEvaso; nothing here keeps
        /// the two decimals consistent.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDettaglio")]
        public decimal QtaDettaglio
        {
            get { return mQtaDettaglio; }
            set
            {
                if (this.mQtaDettaglio != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaDettaglio");
                    mQtaDettaglio = value;
                    this.RaiseNotifyPropertyChanged("QtaDettaglio");
                }
            }
        }

        // gestione magazzino dettaglio
        [DataMember]
        [Column(Name = "UnitaMisura")]
        public string UnitaMisura
        {
            get { return mUnitaMisura; }
            set
            {
                // String inequality compares by value and ordinally. Null and an empty string
                // count as different, and so does a case change such as kg to KG, so each of these
                // raises both notifications.
                if (this.mUnitaMisura != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisura");
                    mUnitaMisura = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisura");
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
                // Same ordinal value comparison as UnitaMisura, so only a real change of text
                // notifies listeners.
                if (this.mUserName != value)
                {
                    this.RaiseNotifyPropertyChanging("UserName");
                    mUserName = value;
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
                // As with the other strings, assigning null over a stored value counts as a change
                // and is notified.
                if (this.mItemName != value)
                {
                    this.RaiseNotifyPropertyChanging("ItemName");
                    mItemName = value;
                    this.RaiseNotifyPropertyChanged("ItemName");
                }
            }
        }
        #endregion
    }
}
