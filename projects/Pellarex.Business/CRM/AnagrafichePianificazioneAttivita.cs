/*
 * Holds one temp-table row of eight values: TipoAnagrafica, the integer IdAnagrafica, the strings
 * RagioneSociale, Indirizzo, Citta, Telefono and EMail, and the DateTime FineValidita. Each
 * property is backed by a private field, marked DataMember for data-contract serialization, and
 * paired through the Column attribute with a column whose name matches the property name in every
 * case but EMail. Every setter compares the incoming value with the stored one. Only on a
 * difference does it raise the changing notification, write the field and then raise the changed
 * notification, so handlers see the old value first and the new one after.
 */
namespace Pellarex.CRM
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Enum;

    /// <summary>
    /// The contract namespace comes from EntityHelper.NAMESPACE; only members marked DataMember are
    /// serialized, and all eight properties here carry that mark.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class AnagrafichePianificazioneAttivita : AbstractTempTableItem
    {
        #region Properties

        #region TipoAnagrafica
        /// <summary>
        /// Holds the default of TipoAnagrafica until first assigned; assigning that same default to
        /// a fresh row raises no notification, because the guard finds no difference.
        /// </summary>
        private TipoAnagrafica mTipoAnagrafica;
        /// <summary>
        /// Proprietà per la memorizzazione di TipoAnagrafica
        /// </summary>
        [DataMember()]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagrafica TipoAnagrafica
        {
            get { return this.mTipoAnagrafica; }
            set
            {
                if (this.mTipoAnagrafica != value)
                {
                    // Raised before the write so handlers can still read the old value through the
                    // getter; the name passed is the property name, not the column name.
                    RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }
        #endregion
        #region IdAnagrafica
        /// <summary>
        /// Starts at 0, so a row whose IdAnagrafica is never set reports 0.
        /// </summary>
        private int mIdAnagrafica;
        /// <summary>
        /// Proprietà per la memorizzazione di IdAnagrafica
        /// </summary>
        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            set
            {
                if (this.mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging("IdAnagrafica");
                    this.mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged("IdAnagrafica");
                }
            }
        }
        #endregion
        #region RagioneSociale
        private string mRagioneSociale;
        /// <summary>
        /// Proprietà per la memorizzazione di RagioneSociale
        /// </summary>
        [DataMember()]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                // String != compares contents ordinally and case-sensitively: replacing "abc" with
                // "ABC" raises both notifications, while assigning null over null raises none.
                if (this.mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        #endregion
        #region Indirizzo
        private string mIndirizzo;
        /// <summary>
        /// Proprietà per la memorizzazione di Indirizzo
        /// </summary>
        [DataMember()]
        [Column(Name = "Indirizzo")]
        public string Indirizzo
        {
            get { return this.mIndirizzo; }
            set
            {
                if (this.mIndirizzo != value)
                {
                    RaiseNotifyPropertyChanging("Indirizzo");
                    this.mIndirizzo = value;
                    RaiseNotifyPropertyChanged("Indirizzo");
                }
            }
        }
        #endregion
        #region Citta
        private string mCitta;
        /// <summary>
        /// Proprietà per la memorizzazione di Citta
        /// </summary>
        [DataMember()]
        [Column(Name = "Citta")]
        public string Citta
        {
            get { return this.mCitta; }
            set
            {
                if (this.mCitta != value)
                {
                    RaiseNotifyPropertyChanging("Citta");
                    this.mCitta = value;
                    RaiseNotifyPropertyChanged("Citta");
                }
            }
        }
        #endregion
        #region Telefono
        private string mTelefono;
        /// <summary>
        /// Proprietà per la memorizzazione di Telefono
        /// </summary>
        [DataMember()]
        [Column(Name = "Telefono")]
        public string Telefono
        {
            get { return this.mTelefono; }
            set
            {
                if (this.mTelefono != value)
                {
                    RaiseNotifyPropertyChanging("Telefono");
                    this.mTelefono = value;
                    RaiseNotifyPropertyChanged("Telefono");
                }
            }
        }
        #endregion
        #region EMail
        /// <summary>
        /// The column is E_Mail but the property and its notifications use EMail, so the two names
        /// are independent and renaming one leaves the other unchanged.
        /// </summary>
        private string mEMail;
        /// <summary>
        /// Proprietà per la memorizzazione di EMail
        /// </summary>
        [DataMember()]
        [Column(Name = "E_Mail")]
        public string EMail
        {
            get { return this.mEMail; }
            set
            {
                if (this.mEMail != value)
                {
                    RaiseNotifyPropertyChanging("EMail");
                    this.mEMail = value;
                    RaiseNotifyPropertyChanged("EMail");
                }
            }
        }
        #endregion

        #region FineValidita

        /// <summary>
        /// Starts at DateTime.MinValue, and any date is accepted as given, with no range check.
        /// </summary>
        private DateTime mFineValidita;
        [DataMember()]
        [Column(Name = "FineValidita")]
        public DateTime FineValidita
        {
            get { return this.mFineValidita; }
            set
            {
                // DateTime equality compares ticks and ignores Kind, so assigning the same instant
                // with a different Kind raises no notification and keeps the old Kind stored.
                if (this.mFineValidita != value)
                {
                    RaiseNotifyPropertyChanging("FineValidita");
                    this.mFineValidita = value;
                    RaiseNotifyPropertyChanged("FineValidita");
                }
            }
        }
        #endregion

        #endregion

        #region Constructor
        #endregion
    }
}
