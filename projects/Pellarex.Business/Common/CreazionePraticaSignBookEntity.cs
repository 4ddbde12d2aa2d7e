/*
 * Holds the data for creating a SignBook pratica with one or two signers, exposed as data-contract
 * members. Each stored value sits in a private backing field behind a property. The property's
 * setter raises a changing notification, assigns the value, then raises a changed notification,
 * and it does this only when the new value differs. Validation runs through the OnIsValid
 * override, which hands the message list to CheckCampi; problems are added as error messages
 * rather than thrown. SetFirmatario1/2 and ClearFirmatario1/2 fill or blank a signer's details
 * through those same setters, so bound listeners see each field change.
 */
namespace Pellarex.Common
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Enum;

    [DataContract]
    public class CreazionePraticaSignBookEntity : AbstractModalEntity
    {
        /// <summary>
        /// Backing fields for the notifying properties below; the auto-properties near the end of
        /// the class have no field here and raise no notifications.
        /// </summary>
        private string mDescrizionePratica;        
        private string mCodFirmatario1;
        private TipoPraticaFirmatario1SignBook mTipoPraticaFirmatario1;
        private string mCodiceFiscaleFirmatario1;
        private string mNomeFirmatario1;
        private string mCognomeFirmatario1;
        private string mEmailFirmatario1;
        private string mCellulareFirmatario1;
        private string mRagioneSocialeFirmatario1;
        private string mPartitaIvaFirmatario1;
        private string mCodFirmatario2;
        private TipoPraticaFirmatario2SignBook mTipoPraticaFirmatario2;
        private string mCodiceFiscaleFirmatario2;
        private string mNomeFirmatario2;
        private string mCognomeFirmatario2;
        private string mEmailFirmatario2;
        private string mCellulareFirmatario2;
        private string mRagioneSocialeFirmatario2;
        private string mPartitaIvaFirmatario2;
        private bool mInviaMailFirmaSignBook;
        private bool mInviaMailCompletamentoSignBook;
        private bool mPermettiDownloadDocumenti;
        private bool mInviaInConservazione;
        private string mUrlPratica;
        private string mUrlPratica2;
        /// <summary>
        /// Compared by reference in its setter, unlike the string, enum and bool fields, whose
        /// setters use value equality.
        /// </summary>
        private TempTable mTemporaneoAllegati;
        

        /// <summary>
        /// The string != in this and every other string setter compares contents, so assigning an
        /// equal string built elsewhere raises neither notification; CheckCampi rejects a null,
        /// empty or whitespace-only description.
        /// </summary>
        [Required]
        [DataMember]
        public string DescrizionePratica
        {
            get { return mDescrizionePratica; }
            set
            {
                if (mDescrizionePratica != value)
                {
                    // Changing is raised while the field still holds the old value and changed
                    // only after the assignment, so a listener reading the property during the
                    // first event sees the previous value and during the second sees the new one.
                    this.RaiseNotifyPropertyChanging("DescrizionePratica");
                    mDescrizionePratica = value;
                    this.RaiseNotifyPropertyChanged("DescrizionePratica");
                }
            }
        }
        
        [DataMember]
        public string CodFirmatario1
        {
            get { return mCodFirmatario1; }
            set
            {
                if (mCodFirmatario1 != value)
                {
                    this.RaiseNotifyPropertyChanging("CodFirmatario1");
                    mCodFirmatario1 = value;
                    this.RaiseNotifyPropertyChanged("CodFirmatario1");
                }
            }
        }

        /// <summary>
        /// Gates the signer-1 checks in CheckCampi: the value Nessuna yields a single error for
        /// this property and skips every other signer-1 check; any other value makes codice
        /// fiscale, nome, cognome, email and cellulare mandatory.
        /// </summary>
        [DataMember]
        public TipoPraticaFirmatario1SignBook TipoPraticaFirmatario1
        {
            get { return mTipoPraticaFirmatario1; }
            set
            {
                if (mTipoPraticaFirmatario1 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoPraticaFirmatario1");
                    mTipoPraticaFirmatario1 = value;
                    this.RaiseNotifyPropertyChanged("TipoPraticaFirmatario1");
                }
            }
        }

        /// <summary>
        /// Marked Required, but CheckCampi only tests this field when TipoPraticaFirmatario1 is not
        /// Nessuna.
        /// </summary>
        [Required]
        [DataMember]
        public string CodiceFiscaleFirmatario1
        {
            get { return mCodiceFiscaleFirmatario1; }
            set
            {
                if (mCodiceFiscaleFirmatario1 != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFiscaleFirmatario1");
                    mCodiceFiscaleFirmatario1 = value;
                    this.RaiseNotifyPropertyChanged("CodiceFiscaleFirmatario1");
                }
            }
        }

        /// <summary>
        /// The only property in this class that carries a Column attribute, and the column name
        /// "Name" differs from the property name.
        /// </summary>
        [Required]
        [Column(Name = "Name")]
        [DataMember]
        public string NomeFirmatario1
        {
            get { return mNomeFirmatario1; }
            set
            {
                if (mNomeFirmatario1 != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeFirmatario1");
                    mNomeFirmatario1 = value;
                    this.RaiseNotifyPropertyChanged("NomeFirmatario1");
                }
            }
        }
        
        [Required]
        [DataMember]
        public string CognomeFirmatario1
        {
            get { return mCognomeFirmatario1; }
            set
            {
                if (mCognomeFirmatario1 != value)
                {
                    this.RaiseNotifyPropertyChanging("CognomeFirmatario1");
                    mCognomeFirmatario1 = value;
                    this.RaiseNotifyPropertyChanged("CognomeFirmatario1");
                }
            }
        }
        
        /// <summary>
        /// CheckCampi needs a non-blank value that also passes UtilityGestionale.CheckEmail; the
        /// blank test runs first, so CheckEmail is never called with null or whitespace.
        /// </summary>
        [Required]
        [DataMember]
        public string EmailFirmatario1
        {
            get { return mEmailFirmatario1; }
            set
            {
                if (mEmailFirmatario1 != value)
                {
                    this.RaiseNotifyPropertyChanging("EmailFirmatario1");
                    mEmailFirmatario1 = value;
                    this.RaiseNotifyPropertyChanged("EmailFirmatario1");
                }
            }
        }

        /// <summary>
        /// Validated in the same way as the email, through UtilityGestionale.CheckPhoneNumber; the
        /// error text asks for an international prefix such as +39.
        /// </summary>
        [Required]
        [DataMember]
        public string CellulareFirmatario1
        {
            get { return mCellulareFirmatario1; }
            set
            {
                if (mCellulareFirmatario1 != value)
                {
                    this.RaiseNotifyPropertyChanging("CellulareFirmatario1");
                    mCellulareFirmatario1 = value;
                    this.RaiseNotifyPropertyChanged("CellulareFirmatario1");
                }
            }
        }

        /// <summary>
        /// Neither this nor PartitaIvaFirmatario1 is checked by CheckCampi or marked Required;
        /// SetFirmatario1 copies them in and ClearFirmatario1 blanks them.
        /// </summary>
        [DataMember]
        public string RagioneSocialeFirmatario1
        {
            get { return mRagioneSocialeFirmatario1; }
            set
            {
                if (mRagioneSocialeFirmatario1 != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSocialeFirmatario1");
                    mRagioneSocialeFirmatario1 = value;
                    this.RaiseNotifyPropertyChanged("RagioneSocialeFirmatario1");
                }
            }
        }

        [DataMember]
        public string PartitaIvaFirmatario1
        {
            get { return mPartitaIvaFirmatario1; }
            set
            {
                if (mPartitaIvaFirmatario1 != value)
                {
                    this.RaiseNotifyPropertyChanging("PartitaIvaFirmatario1");
                    mPartitaIvaFirmatario1 = value;
                    this.RaiseNotifyPropertyChanged("PartitaIvaFirmatario1");
                }
            }
        }

        //Impostazioni Firmatario 2
        [DataMember]
        public string CodFirmatario2
        {
            get { return mCodFirmatario2; }
            set
            {
                if (mCodFirmatario2 != value)
                {
                    this.RaiseNotifyPropertyChanging("CodFirmatario2");
                    mCodFirmatario2 = value;
                    this.RaiseNotifyPropertyChanged("CodFirmatario2");
                }
            }
        }

        /// <summary>
        /// Unlike signer 1, Nessuna here is an accepted choice meaning no second signer. In that
        /// case CheckCampi demands that codice fiscale, nome, cognome, email and cellulare for
        /// signer 2 are all blank. Any other value demands that all of them are filled and valid.
        /// </summary>
        [DataMember]
        public TipoPraticaFirmatario2SignBook TipoPraticaFirmatario2
        {
            get { return mTipoPraticaFirmatario2; }
            set
            {
                if (mTipoPraticaFirmatario2 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoPraticaFirmatario2");
                    mTipoPraticaFirmatario2 = value;
                    this.RaiseNotifyPropertyChanged("TipoPraticaFirmatario2");
                }
            }
        }

        /// <summary>
        /// Signer-2 properties carry no Required attribute; whether they are needed depends on
        /// TipoPraticaFirmatario2 and is checked only in CheckCampi.
        /// </summary>
        [DataMember]
        public string CodiceFiscaleFirmatario2
        {
            get { return mCodiceFiscaleFirmatario2; }
            set
            {
                if (mCodiceFiscaleFirmatario2 != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFiscaleFirmatario2");
                    mCodiceFiscaleFirmatario2 = value;
                    this.RaiseNotifyPropertyChanged("CodiceFiscaleFirmatario2");
                }
            }
        }

        [DataMember]
        public string NomeFirmatario2
        {
            get { return mNomeFirmatario2; }
            set
            {
                if (mNomeFirmatario2 != value)
                {
                    this.RaiseNotifyPropertyChanging("NomeFirmatario2");
                    mNomeFirmatario2 = value;
                    this.RaiseNotifyPropertyChanged("NomeFirmatario2");
                }
            }
        }

        [DataMember]
        public string CognomeFirmatario2
        {
            get { return mCognomeFirmatario2; }
            set
            {
                if (mCognomeFirmatario2 != value)
                {
                    this.RaiseNotifyPropertyChanging("CognomeFirmatario2");
                    mCognomeFirmatario2 = value;
                    this.RaiseNotifyPropertyChanged("CognomeFirmatario2");
                }
            }
        }

        [DataMember]
        public string EmailFirmatario2
        {
            get { return mEmailFirmatario2; }
            set
            {
                if (mEmailFirmatario2 != value)
                {
                    this.RaiseNotifyPropertyChanging("EmailFirmatario2");
                    mEmailFirmatario2 = value;
                    this.RaiseNotifyPropertyChanged("EmailFirmatario2");
                }
            }
        }

        [DataMember]
        public string CellulareFirmatario2
        {
            get { return mCellulareFirmatario2; }
            set
            {
                if (mCellulareFirmatario2 != value)
                {
                    this.RaiseNotifyPropertyChanging("CellulareFirmatario2");
                    mCellulareFirmatario2 = value;
                    this.RaiseNotifyPropertyChanged("CellulareFirmatario2");
                }
            }
        }

        [DataMember]
        public string RagioneSocialeFirmatario2
        {
            get { return mRagioneSocialeFirmatario2; }
            set
            {
                if (mRagioneSocialeFirmatario2 != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSocialeFirmatario2");
                    mRagioneSocialeFirmatario2 = value;
                    this.RaiseNotifyPropertyChanged("RagioneSocialeFirmatario2");
                }
            }
        }

        [DataMember]
        public string PartitaIvaFirmatario2
        {
            get { return mPartitaIvaFirmatario2; }
            set
            {
                if (mPartitaIvaFirmatario2 != value)
                {
                    this.RaiseNotifyPropertyChanging("PartitaIvaFirmatario2");
                    mPartitaIvaFirmatario2 = value;
                    this.RaiseNotifyPropertyChanged("PartitaIvaFirmatario2");
                }
            }
        }


        /// <summary>
        /// The four bool options and the two URLs below are stored with notifications, but
        /// CheckCampi never reads them; the bools stay false until something sets them.
        /// </summary>
        [DataMember]
        public bool InviaMailFirmaSignBook
        {
            get { return mInviaMailFirmaSignBook; }
            set
            {
                if (mInviaMailFirmaSignBook != value)
                {
                    this.RaiseNotifyPropertyChanging("InviaMailFirmaSignBook");
                    mInviaMailFirmaSignBook = value;
                    this.RaiseNotifyPropertyChanged("InviaMailFirmaSignBook");
                }
            }
        }

        [DataMember]
        public bool InviaMailCompletamentoSignBook
        {
            get { return mInviaMailCompletamentoSignBook; }
            set
            {
                if (mInviaMailCompletamentoSignBook != value)
                {
                    this.RaiseNotifyPropertyChanging("InviaMailCompletamentoSignBook");
                    mInviaMailCompletamentoSignBook = value;
                    this.RaiseNotifyPropertyChanged("InviaMailCompletamentoSignBook");
                }
            }
        }

        [DataMember]
        public bool PermettiDownloadDocumenti
        {
            get { return mPermettiDownloadDocumenti; }
            set
            {
                if (mPermettiDownloadDocumenti != value)
                {
                    this.RaiseNotifyPropertyChanging("PermettiDownloadDocumenti");
                    mPermettiDownloadDocumenti = value;
                    this.RaiseNotifyPropertyChanged("PermettiDownloadDocumenti");
                }
            }
        }

        [DataMember]
        public bool InviaInConservazione
        {
            get { return mInviaInConservazione; }
            set
            {
                if (mInviaInConservazione != value)
                {
                    this.RaiseNotifyPropertyChanging("InviaInConservazione");
                    mInviaInConservazione = value;
                    this.RaiseNotifyPropertyChanged("InviaInConservazione");
                }
            }
        }

        [DataMember]
        public string UrlPratica
        {
            get { return mUrlPratica; }
            set
            {
                if (mUrlPratica != value)
                {
                    this.RaiseNotifyPropertyChanging("UrlPratica");
                    mUrlPratica = value;
                    this.RaiseNotifyPropertyChanged("UrlPratica");
                }
            }
        }

        [DataMember]
        public string UrlPratica2
        {
            get { return mUrlPratica2; }
            set
            {
                if (mUrlPratica2 != value)
                {
                    this.RaiseNotifyPropertyChanging("UrlPratica2");
                    mUrlPratica2 = value;
                    this.RaiseNotifyPropertyChanged("UrlPratica2");
                }
            }
        }
        #region tabella temporanea con lista documenti da allegare
        /// <summary>
        /// The setter casts both sides to object, so the test is reference identity and ignores any
        /// == operator TempTable may declare. Assigning a different instance always notifies, even
        /// if it holds the same rows, while reassigning the same instance does nothing.
        /// </summary>
        [DataMember]
        public TempTable TemporaneoAllegati  
        {
            get { return mTemporaneoAllegati; }
            set
            {
                if ((object)mTemporaneoAllegati != (object)value)
                {
                    this.RaiseNotifyPropertyChanging("TemporaneoAllegati");
                    mTemporaneoAllegati = value;
                    this.RaiseNotifyPropertyChanged("TemporaneoAllegati");
                }
            }
        }
        #endregion
        #region proprieta di appoggio (non salvabili)
        /// <summary>
        /// From here on the members are auto-properties: setting them raises no changing or changed
        /// notification, and no method of this class reads them.
        /// </summary>
        [DataMember]
        public TipoPraticaSignBook TipoPratica { get; set; }
        // variabili per lo stato
        [DataMember]
        public bool BloccaMascheraCredenzialiErrate { get; set; }
        [DataMember]
        public bool BloccaMascheraLicenza { get; set; }
        [DataMember]
        public bool BloccaMascheraNoDMS { get; set; }
        [DataMember]
        public bool BloccaMascheraClasseDocumentale{ get; set; }
        [DataMember]
        public bool BloccaMascheraClasseDocumentaleReport { get; set; }
        [DataMember]
        public bool BloccaMascheraOperatoreSignBook { get; set; }
        [DataMember]
        public bool BloccaMascheraNoPDF { get; set; }
        [DataMember]
        public bool BloccaMascheraNoFiles{ get; set; }

        // Proprietà di appoggio per passare dati
        [DataMember]
        public string ItemName { get; set; }
        [DataMember]
        public int IdClasseDocumentale { get; set; } // Variabile che contiene l'ID della classe documentale ad invio massivo
        [DataMember]
        public bool IsReportContabile { get; set; } // Variabile che contiene la verifica su chi è la classe documentale (se ad esempio è un XMLHub o Reportistica/Contabilità)
        [DataMember]
        public bool IsClasseLibera { get; set; } // Variabile che contiene informazione sulla classe documentale, se è di base o libero
        [DataMember]
        public int IdDocDMSSingoloFile { get; set; } // Contiene l'id del documento quando viene invocata l'azione con un solo file
        [DataMember]
        public byte[] ContenutoSingoloFile { get; set; } // Contiene l'array byte per processare il singolo file
        [DataMember]
        public object[] MetadatiSingoloFile { get; set; } // Contiene i metadati per singolo file
        [DataMember]
        public string TempTableRicercaDocumentale { get; set; } // Contiene il nome della tabella di ricerca documentale
        [DataMember]
        public DataParameters FBFilters { get; set; } // Contiene i datparameters de filtri 
        [DataMember]
        public string TempTableCruscotto {get;set;} // Contiene la tabella di stampa del cruscotto     
        /// <summary>
        /// Blocca l'invio della mail
        /// </summary>
        [DataMember]
        public bool BloccaInvioEmail { get; set; }

        /// <summary>
        /// NumeroFirmatariErrati and the two counts below are plain carriers; nothing in this class
        /// sets or compares them, so they stay false and zero unless set elsewhere.
        /// </summary>
        [DataMember]
        public bool NumeroFirmatariErrati { get; set; }
        [DataMember]
        public int CountFirmatarioPrimo { get; set; }
        [DataMember]
        public int CountFirmatarioSecondo { get; set; }

        /// <summary>
        /// Runs every check without stopping at the first failure, so one call can report several
        /// problems. Each failure adds a MessageType.Error item carrying -1 and the nameof the
        /// property at fault; nothing is thrown or returned, and the list is only touched when a
        /// check fails. Example: with signer 1 typed, an email that CheckEmail rejects and a blank
        /// cellulare, two messages are added, one for EmailFirmatario1 and one for
        /// CellulareFirmatario1.
        /// </summary>
        public void CheckCampi(MessageList messageList)
        {
            #region Verifiche campi in 
            // IsNullOrWhiteSpace rejects a description made only of spaces in the same way as null
            // or empty.
            if (string.IsNullOrWhiteSpace(this.DescrizionePratica))
                messageList.Add(new MessageItem("Impostare una Descrizione per la Pratica", -1, nameof(this.DescrizionePratica), MessageType.Error));

            // Nessuna for signer 1 is always an error, and the else means the detail checks below
            // run only once a type is chosen.
            if (this.TipoPraticaFirmatario1 == TipoPraticaFirmatario1SignBook.Nessuna)
                messageList.Add(new MessageItem("Impostare il Tipo Firma per il firmatario 1", -1, nameof(this.TipoPraticaFirmatario1), MessageType.Error));
            else
            {
                if (string.IsNullOrWhiteSpace(this.CodiceFiscaleFirmatario1))
                    messageList.Add(new MessageItem("Impostare il Codice Fiscale per il primo firmatario", -1, nameof(this.CodiceFiscaleFirmatario1), MessageType.Error));
                if (string.IsNullOrWhiteSpace(this.NomeFirmatario1))
                    messageList.Add(new MessageItem("Impostare il Nome per il primo firmatario", -1, nameof(this.NomeFirmatario1), MessageType.Error));
                if (string.IsNullOrWhiteSpace(this.CognomeFirmatario1))
                    messageList.Add(new MessageItem("Impostare il Cognome per il primo firmatario", -1, nameof(this.CognomeFirmatario1), MessageType.Error));
                if (string.IsNullOrWhiteSpace(this.EmailFirmatario1) || !UtilityGestionale.CheckEmail(this.EmailFirmatario1))
                    messageList.Add(new MessageItem("Indirizzo mail primo firmatario non valido", -1, nameof(this.EmailFirmatario1), MessageType.Error));
                if (string.IsNullOrWhiteSpace(this.CellulareFirmatario1) || !UtilityGestionale.CheckPhoneNumber(this.CellulareFirmatario1))
                    messageList.Add(new MessageItem("Numero cellulare primo firmatario non valido, utilizzare il prefisso internazionale (es. +39 per Italia)", -1, nameof(this.CellulareFirmatario1), MessageType.Error));
            }

            // This block and the next test opposite conditions on the same value, so exactly one
            // of them runs on each call.
            if (this.TipoPraticaFirmatario2 != TipoPraticaFirmatario2SignBook.Nessuna)
            {
                if (string.IsNullOrWhiteSpace(this.CodiceFiscaleFirmatario2))
                    messageList.Add(new MessageItem("Impostare il Codice Fiscale per il secondo firmatario", -1, nameof(this.CodiceFiscaleFirmatario2), MessageType.Error));
                if (string.IsNullOrWhiteSpace(this.NomeFirmatario2))
                    messageList.Add(new MessageItem("Impostare il Nome per il secondo firmatario", -1, nameof(this.NomeFirmatario2), MessageType.Error));
                if (string.IsNullOrWhiteSpace(this.CognomeFirmatario2))
                    messageList.Add(new MessageItem("Impostare il Cognome per il secondo firmatario", -1, nameof(this.CognomeFirmatario2), MessageType.Error));
                if (string.IsNullOrWhiteSpace(this.EmailFirmatario2) || !UtilityGestionale.CheckEmail(this.EmailFirmatario2))
                    messageList.Add(new MessageItem("Indirizzo mail secondo firmatario non valido", -1, nameof(this.EmailFirmatario2), MessageType.Error));
                if (string.IsNullOrWhiteSpace(this.CellulareFirmatario2) || !UtilityGestionale.CheckPhoneNumber(this.CellulareFirmatario2))
                    messageList.Add(new MessageItem("Numero cellulare secondo firmatario non valido, utilizzare il prefisso internazionale (es. +39 per Italia)", -1, nameof(this.CellulareFirmatario2), MessageType.Error));
            }
            // With no second signer type, each non-blank signer-2 field gets its own error; for
            // example, Nessuna with only EmailFirmatario2 and CellulareFirmatario2 filled yields
            // two messages. RagioneSocialeFirmatario2 and PartitaIvaFirmatario2 are not checked
            // here, so they may stay filled.
            if (this.TipoPraticaFirmatario2 == TipoPraticaFirmatario2SignBook.Nessuna)
            {
                if (!string.IsNullOrWhiteSpace(this.CodiceFiscaleFirmatario2))
                    messageList.Add(new MessageItem("Impostare il Tipo Firma per il firmatario 2 o eliminare il Codice Fiscale", -1, nameof(this.CodiceFiscaleFirmatario2), MessageType.Error));
                if (!string.IsNullOrWhiteSpace(this.NomeFirmatario2))
                    messageList.Add(new MessageItem("Impostare il Tipo Firma per il firmatario 2 o eliminare il Nome", -1, nameof(this.NomeFirmatario2), MessageType.Error));
                if (!string.IsNullOrWhiteSpace(this.CognomeFirmatario2))
                    messageList.Add(new MessageItem("Impostare il Tipo Firma per il firmatario 2 o eliminare il Cognome", -1, nameof(this.CognomeFirmatario2), MessageType.Error));
                if (!string.IsNullOrWhiteSpace(this.EmailFirmatario2))
                    messageList.Add(new MessageItem("Impostare il Tipo Firma per il firmatario 2 o eliminare l'Email", -1, nameof(this.EmailFirmatario2), MessageType.Error));
                if (!string.IsNullOrWhiteSpace(this.CellulareFirmatario2))
                    messageList.Add(new MessageItem("Impostare il Tipo Firma per il firmatario 2 o eliminare il Cellulare", -1, nameof(this.CellulareFirmatario2), MessageType.Error));
            }
            #endregion
        }
        #endregion

        #region Proprietà se non richiedi F4 sulla prima riga
        /// <summary>
        /// Delegates validation entirely to CheckCampi and adds no checks of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            this.CheckCampi(messageList);
        }
        #endregion
        /// <summary>
        /// Copies seven contact fields from the given UtenteSignBook through the property setters,
        /// so each changed field raises its notifications; CodFirmatario1 and
        /// TipoPraticaFirmatario1 are left untouched. A null argument throws NullReferenceException
        /// on the first assignment, before any field changes.
        /// </summary>
        public void SetFirmatario1(UtenteSignBook firmatario)
        {
            this.CodiceFiscaleFirmatario1 = firmatario.CodiceFiscaleSignBook;
            this.NomeFirmatario1 = firmatario.NomeSignBook;
            this.CognomeFirmatario1 = firmatario.CognomeSignBook;
            this.EmailFirmatario1 = firmatario.EmailSignBook;
            this.CellulareFirmatario1 = firmatario.CellulareSignBook;
            this.RagioneSocialeFirmatario1 = firmatario.RagioneSocialeSignBook;
            this.PartitaIvaFirmatario1 = firmatario.PartitaIvaSignBook;
        }
        /// <summary>
        /// Blanks the same seven fields with string.Empty rather than null. CheckCampi treats null
        /// and empty alike, but the setters see them as different, so clearing a field that holds
        /// null still raises notifications.
        /// </summary>
        public void ClearFirmatario1()
        {
            this.CodiceFiscaleFirmatario1 = string.Empty;
            this.NomeFirmatario1 = string.Empty;
            this.CognomeFirmatario1 = string.Empty;
            this.EmailFirmatario1 = string.Empty;
            this.CellulareFirmatario1 = string.Empty;
            this.RagioneSocialeFirmatario1 = string.Empty;
            this.PartitaIvaFirmatario1 = string.Empty;
        }
        /// <summary>
        /// Mirror of SetFirmatario1 for signer 2. TipoPraticaFirmatario2 is not set here, so
        /// copying details while it is still Nessuna makes CheckCampi report each non-blank field.
        /// </summary>
        public void SetFirmatario2(UtenteSignBook firmatario)
        {
            this.CodiceFiscaleFirmatario2 = firmatario.CodiceFiscaleSignBook;
            this.NomeFirmatario2 = firmatario.NomeSignBook;
            this.CognomeFirmatario2 = firmatario.CognomeSignBook;
            this.EmailFirmatario2 = firmatario.EmailSignBook;
            this.CellulareFirmatario2 = firmatario.CellulareSignBook;
            this.RagioneSocialeFirmatario2 = firmatario.RagioneSocialeSignBook;
            this.PartitaIvaFirmatario2 = firmatario.PartitaIvaSignBook;
        }
        /// <summary>
        /// Blanking signer 2 while TipoPraticaFirmatario2 is Nessuna lets the five fields that
        /// CheckCampi inspects pass; the type itself is not reset.
        /// </summary>
        public void ClearFirmatario2()
        {
            this.CodiceFiscaleFirmatario2 = string.Empty;
            this.NomeFirmatario2 = string.Empty;
            this.CognomeFirmatario2 = string.Empty;
            this.EmailFirmatario2 = string.Empty;
            this.CellulareFirmatario2 = string.Empty;
            this.RagioneSocialeFirmatario2 = string.Empty;
            this.PartitaIvaFirmatario2 = string.Empty;
        }
    }
}
