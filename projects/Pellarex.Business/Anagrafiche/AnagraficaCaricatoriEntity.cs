namespace Pellarex.Anagrafiche
{
    using Pellarex.EstroAF;
    using Pellarex.Enum;
    using Pellarex.Common;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Anagrafica(Caricatori)
    /// </summary>
    [DataContract (Namespace = "http://www.pellarex.it/entity")]
    public class AnagraficaCaricatoriEntity : AbstractCardEntity
    {
        #region Fields
        /// <summary>
        /// Card code. Zero means not yet assigned, and OnIsValid checks it only when
        /// IdAnagraficaManuale is set.
        /// </summary>
        private Int32 mIdAnagrafica;
        /// <summary>
        /// Required by attribute. The setter still accepts null, so the check happens wherever the
        /// Required attribute is evaluated.
        /// </summary>
        private String mRagioneSociale;
        private String mRagioneSociale2;
        private String mIndirizzo;
        private String mCitta;
        private String mCap;
        private String mProvincia;
        /// <summary>
        /// Three-character country code stored in column CodNazione. It is independent of
        /// NazioneEDI, which SetNazione sets.
        /// </summary>
        private String mNazione;
        private String mPartitaIva;
        private String mCodiceFiscale;
        private String mTelefono;
        private String mTelefono2;
        private String mPortatile;
        private String mFax;
        private String mE_mail;
        private String mInternet;
        #endregion Fields


        #region Public Properties
        /// <summary>
        /// Gets or sets Progressivo della AnagraficaCaricatori che serve per gestire le Date di Inizio, Fine e Correttiva delle anagrafiche<br></br>
        /// Tipo: Int32. Obbligatorio
        /// Lunghezza: 12. Precisione 0
        /// </summary>
        [DataMember]
        [Column(Name = "IdAnagrafica")]
        public Int32 IdAnagrafica { get { return mIdAnagrafica; } set { if (mIdAnagrafica != value) { RaiseNotifyPropertyChanging("IdAnagrafica"); mIdAnagrafica = value; RaiseNotifyPropertyChanged("IdAnagrafica"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Obbligatorio
        /// Lunghezza: 50. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        [Required]
        public string RagioneSociale { get { return mRagioneSociale; } set { if (mRagioneSociale != value) { RaiseNotifyPropertyChanging("RagioneSociale"); mRagioneSociale = value; RaiseNotifyPropertyChanged("RagioneSociale"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 50. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale2")]
        public string RagioneSociale2 { get { return mRagioneSociale2; } set { if (mRagioneSociale2 != value) { RaiseNotifyPropertyChanging("RagioneSociale2"); mRagioneSociale2 = value; RaiseNotifyPropertyChanged("RagioneSociale2"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 50. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "Indirizzo")]
        public string Indirizzo { get { return mIndirizzo; } set { if (mIndirizzo != value) { RaiseNotifyPropertyChanging("Indirizzo"); mIndirizzo = value; RaiseNotifyPropertyChanged("Indirizzo"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 50. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "Citta")]
        public string Citta { get { return mCitta; } set { if (mCitta != value) { RaiseNotifyPropertyChanging("Citta"); mCitta = value; RaiseNotifyPropertyChanged("Citta"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 5. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "Cap")]
        public string Cap { get { return mCap; } set { if (mCap != value) { RaiseNotifyPropertyChanging("Cap"); mCap = value; RaiseNotifyPropertyChanged("Cap"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 2. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "Provincia")]
        public string Provincia { get { return mProvincia; } set { if (mProvincia != value) { RaiseNotifyPropertyChanging("Provincia"); mProvincia = value; RaiseNotifyPropertyChanged("Provincia"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 3. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "CodNazione")]
        public string Nazione { get { return mNazione; } set { if (mNazione != value) { RaiseNotifyPropertyChanging("Nazione"); mNazione = value; RaiseNotifyPropertyChanged("Nazione"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 20. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "PartitaIva")]
        public string PartitaIva { get { return mPartitaIva; } set { if (mPartitaIva != value) { RaiseNotifyPropertyChanging("PartitaIva"); mPartitaIva = value; RaiseNotifyPropertyChanged("PartitaIva"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 20. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "CodiceFiscale")]
        public string CodiceFiscale { get { return mCodiceFiscale; } set { if (mCodiceFiscale != value) { RaiseNotifyPropertyChanging("CodiceFiscale"); mCodiceFiscale = value; RaiseNotifyPropertyChanged("CodiceFiscale"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 20. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "Telefono")]
        public string Telefono { get { return mTelefono; } set { if (mTelefono != value) { RaiseNotifyPropertyChanging("Telefono"); mTelefono = value; RaiseNotifyPropertyChanged("Telefono"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 20. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "Telefono2")]
        public string Telefono2 { get { return mTelefono2; } set { if (mTelefono2 != value) { RaiseNotifyPropertyChanging("Telefono2"); mTelefono2 = value; RaiseNotifyPropertyChanged("Telefono2"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 20. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "Portatile")]
        public string Portatile { get { return mPortatile; } set { if (mPortatile != value) { RaiseNotifyPropertyChanging("Portatile"); mPortatile = value; RaiseNotifyPropertyChanged("Portatile"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 20. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "Fax")]
        public string Fax { get { return mFax; } set { if (mFax != value) { RaiseNotifyPropertyChanging("Fax"); mFax = value; RaiseNotifyPropertyChanged("Fax"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 50. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "E_mail")]
        public string E_mail { get { return mE_mail; } set { if (mE_mail != value) { RaiseNotifyPropertyChanging("E_mail"); mE_mail = value; RaiseNotifyPropertyChanged("E_mail"); } } }
        /// <summary>
        /// Gets or sets <br></br>
        /// Tipo: String. Facoltativo
        /// Lunghezza: 255. Precisione 0ia
        /// </summary>
        [DataMember]
        [Column(Name = "Internet")]
        public string Internet { get { return mInternet; } set { if (mInternet != value) { RaiseNotifyPropertyChanging("Internet"); mInternet = value; RaiseNotifyPropertyChanged("Internet"); } } }
        #endregion Public properties


        #region Properties

        /// <summary>
        /// The properties in this region carry DataMember but no Column attribute, so they travel
        /// with the contract but are not mapped columns. As auto-properties, they raise no change
        /// notifications.
        /// </summary>
        [DataMember]
        public Boolean IdAnagraficaManuale { get; set; }

        [DataMember]
        public Boolean ControlloCodiceFiscaleBloccante { get; set; }

        [DataMember]
        public Boolean Movimentata { get; set; }

        /// <summary>
        /// Setting this object leaves the Nazione code string unchanged, so the two can disagree.
        /// </summary>
        [DataMember]
        public Nazioni NazioneEDI { get; set; }
        #endregion Properties


        public AnagraficaCaricatoriEntity()
        {
        }

        /// <summary>
        /// Adds only a warning, never an error, so a card with a zero code still passes this check
        /// when manual code entry is off.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Non-short-circuit & gives the same result as && here, because both sides are plain
            // booleans with no side effects.
            if (IdAnagrafica == 0 & IdAnagraficaManuale)
            {
                messageList.Add(
                    new MessageItem(
                        "Inserire il Codice Anagrafico",
                        -1,
                        "IdAnagrafica",
                        MessageType.Warning));
            }
        }

        /// <summary>
        /// Stores only the object. It neither validates it nor raises notifications.
        /// </summary>
        public void SetNazione(Nazioni nazione)
        {
            NazioneEDI = nazione;
        }
    }
}
