/*
 * Holds one lead row of a leads import as change-notifying properties on top of the temp-table
 * item base. Each property is marked for data contract serialization and carries a Column name.
 * Every setter first compares the new value with the stored one. Only when they differ does it
 * raise the changing notification, write the field and raise the changed notification, in that
 * order. ImportazioneLeadsEsitoNegativo derives from this class, so any property added or removed
 * here also changes that class.
 */
#region Using Directives

using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.CRM
{
    /// <summary>
    /// Rappresenta una Registrazione eseguita durante l'importazione dei leads
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImportazioneLeadsEsitoPositivo : AbstractTempTableItem
    {
        #region Declarations
        /// <summary>
        /// Until assigned this holds the enum's zero value, whichever member that is.
        /// </summary>
        private TipoNuovoInserimentoLeads mTipoInserimento;
        /// <summary>
        /// Starts at 0. The setter never rejects 0 or negative numbers; it only compares with the
        /// stored value.
        /// </summary>
        private int mIdAnagrafica;
        /// <summary>
        /// Each string field from here on starts as null and accepts null, empty or any length.
        /// Nothing in this class trims or validates them.
        /// </summary>
        private string mRagioneSociale;
        private string mRagioneSociale2;
        private string mCodiceFiscale;
        private string mPartitaIva;
        private string mIndirizzo;
        private string mCitta;
        private string mCap;
        private string mProvincia;
        private string mTelefono;
        private string mTelefono2;
        private string mPortatile;
        private string mFax;
        private string mEMail;
        private string mInternet;
        /// <summary>
        /// Last field. Every field above is backed by exactly one property below, with the same
        /// name minus the m prefix.
        /// </summary>
        private string mVecchioCodice;

        #endregion

        #region Constructors 

        #endregion

        #region Public Properties

        /// <summary>
        /// With no Name argument, DataMember serializes the property under its own name. Without an
        /// Order, the data contract serializer sorts members alphabetically, so moving properties
        /// within this file doesn't change the serialized order.
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoInserimento")]
        public TipoNuovoInserimentoLeads TipoInserimento
        {
            get { return this.mTipoInserimento; }
            set
            {
                // Enum values compare by their underlying number, so setting the same member again
                // raises nothing.
                if (mTipoInserimento != value)
                {
                    // Raised before the field is written, so a handler that reads TipoInserimento
                    // at this moment still sees the old value.
                    this.RaiseNotifyPropertyChanging("TipoInserimento");
                    this.mTipoInserimento = value;
                    // The name is a plain string literal that the compiler doesn't check, so
                    // renaming the property without changing this text breaks listeners that
                    // filter by name.
                    this.RaiseNotifyPropertyChanged("TipoInserimento");
                }
            }
        }

        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                // Integer comparison: moving from 5 to 5 does nothing, while 5 to 0 raises both
                // notifications.
                if (mIdAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }

        [DataMember()]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                // String != compares content, not reference, so an equal string built elsewhere
                // raises nothing. Null and empty string count as different, so null to "" raises
                // both notifications.
                if (mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        [DataMember()]
        [Column(Name = "RagioneSociale2")]
        public string RagioneSociale2
        {
            get { return this.mRagioneSociale2; }
            set
            {
                if (mRagioneSociale2 != value)
                {
                    // The changing, write and changed order here is the same as in every setter of
                    // the class; keeping it lets handlers see the old value first and the new one
                    // after.
                    this.RaiseNotifyPropertyChanging("RagioneSociale2");
                    this.mRagioneSociale2 = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale2");
                }
            }
        }

        [DataMember()]
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale
        {
            get { return this.mCodiceFiscale; }
            set
            {
                // As with all string setters here, comparison is case-sensitive, so changing only
                // the letter case of the value counts as a change.
                if (mCodiceFiscale != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFiscale");
                    this.mCodiceFiscale = value;
                    this.RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }

        [DataMember()]
        [Column(Name = "PartitaIva")]
        public string PartitaIva
        {
            get { return this.mPartitaIva; }
            set
            {
                if (mPartitaIva != value)
                {
                    // Notifications pass the property name, which here equals the Column name.
                    this.RaiseNotifyPropertyChanging("PartitaIva");
                    this.mPartitaIva = value;
                    this.RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Indirizzo")]
        public string Indirizzo
        {
            get { return this.mIndirizzo; }
            set
            {
                // Same compare-then-notify guard as the other strings; no length or format check
                // applies to this field.
                if (mIndirizzo != value)
                {
                    this.RaiseNotifyPropertyChanging("Indirizzo");
                    this.mIndirizzo = value;
                    this.RaiseNotifyPropertyChanged("Indirizzo");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Citta")]
        public string Citta
        {
            get { return this.mCitta; }
            set
            {
                if (mCitta != value)
                {
                    this.RaiseNotifyPropertyChanging("Citta");
                    this.mCitta = value;
                    this.RaiseNotifyPropertyChanged("Citta");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Cap")]
        public string Cap
        {
            get { return this.mCap; }
            set
            {
                // Stored as a string, so leading zeros are kept exactly as assigned.
                if (mCap != value)
                {
                    this.RaiseNotifyPropertyChanging("Cap");
                    this.mCap = value;
                    this.RaiseNotifyPropertyChanged("Cap");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Provincia")]
        public string Provincia
        {
            get { return this.mProvincia; }
            set
            {
                if (mProvincia != value)
                {
                    this.RaiseNotifyPropertyChanging("Provincia");
                    this.mProvincia = value;
                    this.RaiseNotifyPropertyChanged("Provincia");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Telefono")]
        public string Telefono
        {
            get { return this.mTelefono; }
            set
            {
                // Compared by content like every other string property here; no normalization of
                // spaces or separators happens before the comparison.
                if (mTelefono != value)
                {
                    this.RaiseNotifyPropertyChanging("Telefono");
                    this.mTelefono = value;
                    this.RaiseNotifyPropertyChanged("Telefono");
                }
            }
        }


        [DataMember()]
        [Column(Name = "Telefono2")]
        public string Telefono2
        {
            get { return this.mTelefono2; }
            set
            {
                // Telefono2 is independent of Telefono; setting one never touches the other.
                if (mTelefono2 != value)
                {
                    this.RaiseNotifyPropertyChanging("Telefono2");
                    this.mTelefono2 = value;
                    this.RaiseNotifyPropertyChanged("Telefono2");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Portatile")]
        public string Portatile
        {
            get { return this.mPortatile; }
            set
            {
                if (mPortatile != value)
                {
                    this.RaiseNotifyPropertyChanging("Portatile");
                    this.mPortatile = value;
                    this.RaiseNotifyPropertyChanged("Portatile");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Fax")]
        public string Fax
        {
            get { return this.mFax; }
            set
            {
                if (mFax != value)
                {
                    this.RaiseNotifyPropertyChanging("Fax");
                    this.mFax = value;
                    this.RaiseNotifyPropertyChanged("Fax");
                }
            }
        }

        /// <summary>
        /// The Column name is E_Mail while the property and its notifications use EMail, so the two
        /// names have to be kept apart when renaming either.
        /// </summary>
        [DataMember()]
        [Column(Name = "E_Mail")]
        public string EMail
        {
            get { return this.mEMail; }
            set
            {
                if (mEMail != value)
                {
                    // The notification uses the property name EMail, not the column name.
                    this.RaiseNotifyPropertyChanging("EMail");
                    this.mEMail = value;
                    this.RaiseNotifyPropertyChanged("EMail");
                }
            }
        }

        [DataMember()]
        [Column(Name = "Internet")]
        public string Internet
        {
            get { return this.mInternet; }
            set
            {
                // Unchanged values skip both notifications, as in every setter of the class.
                if (mInternet != value)
                {
                    this.RaiseNotifyPropertyChanging("Internet");
                    this.mInternet = value;
                    this.RaiseNotifyPropertyChanged("Internet");
                }
            }
        }

        /// <summary>
        /// Final property; its Column name matches the property name.
        /// </summary>
        [DataMember()]
        [Column(Name = "VecchioCodice")]
        public string VecchioCodice
        {
            get { return this.mVecchioCodice; }
            set
            {
                if (mVecchioCodice != value)
                {
                    // With this last setter the class raises notifications under 17 distinct
                    // property names, one per field.
                    this.RaiseNotifyPropertyChanging("VecchioCodice");
                    this.mVecchioCodice = value;
                    this.RaiseNotifyPropertyChanged("VecchioCodice");
                }
            }
        }

        #endregion
    }
}
