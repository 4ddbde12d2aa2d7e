/*
 * Holds one production command as a data-contract entity: its identity, type, dates and outcome,
 * the production order and phase it refers to, the centre, machine and operator codes, time and
 * quantity figures, two typed document links, and the detail and error row collections. Every
 * property backed by a private field follows the same setter pattern: when the new value differs,
 * it raises a changing notification, stores the value, then raises a changed notification. The
 * flag auto-properties, the reason object and the row collections raise no notifications and carry
 * no Column mapping. CheckUpdate is the pre-update validation: it collects errors in its own list,
 * appends them to the caller's list and reports whether it found none. The reason object has a
 * protected setter, so outside code replaces it only through SetCausaleAvanzamento.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Comando di produzione
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ComandoProduzioneEntity : AbstractCardEntity
    {

        #region ABSTRACTPROPERTY
        /// <summary>
        /// Backing fields for the command header. They are only written through the notifying
        /// setters below, so assigning them directly would skip the changing and changed
        /// notifications.
        /// </summary>
        private int mIdComando;
        private string mDescrizione;
        private Pellarex.Enum.TipoComandoProduzione mTipoComandoProduzione;
        private DateTime mDataComando;
        private DateTime mDataRegistrazione;
        private bool mStandBy;
        private Pellarex.Enum.Esito mEsitoComandoProduzione;

        /// <summary>
        /// Backing fields that tie the command to a production order and one of its phase rows,
        /// plus the operational codes, times and quantity recorded with the command.
        /// </summary>
        private int mIdDocOrdineProduzione;
        private string mNumeroOrdineProduzione;
        private DateTime mDataOrdineProduzione;
        private int mIdRigaFase;
        private int mSequenza;
        private string mCodiceFase;
        private string mJSONDettagli;
        private string mRiferimento;
        private string mCodCausaleAvanzamento;
        private string mCodFaseRilavorazione;
        private string mCodCentro;
        private string mCodMacchina;
        private string mCodOperaio;
        /// <summary>
        /// Start and end times are plain ints. CheckUpdate treats an OraInizio of 0 as "not set",
        /// so 0 cannot serve as a real start time for the command types that check it.
        /// </summary>
        private int mOraInizio;
        private int mOraFine;
        private int mTempoLavorazione;
        private decimal mQtaLavorata;
        private bool mUsaStartAndStop;
        private string mTemplateName;
        /// <summary>
        /// Two document references, each a type plus an id kept in separate fields; each pair is
        /// meant to be read together.
        /// </summary>
        private Pellarex.Enum.TipologiaDocumento mTipoDocumentoLink1;
        private int mIdDocumentoLink1;
        private Pellarex.Enum.TipologiaDocumento mTipoDocumentoLink2;
        private int mIdDocumentoLink2;
        private bool mDeltaQtaLavorata;

        /// <summary>
        /// The short DataMember names C1 to C15 are the serialized names, so renaming one changes
        /// the wire format that existing clients expect. The Column name is the storage column,
        /// which may differ from the property name.
        /// </summary>
        [DataMember(Name = "C1"), Column(Name = "IdComando")]
        public int IdComando
        {
            get
            {
                return this.mIdComando;
            }
            set
            {
                // The equality guard means that assigning the current value again raises no
                // notifications at all.
                if (this.mIdComando != value)
                {
                    // Changing is raised before the assignment, so listeners can still read the
                    // old value. Changed is raised after it, so they see the new one. Reordering
                    // these calls would break that contract.
                    this.RaiseNotifyPropertyChanging("IdComando");
                    this.mIdComando = value;
                    this.RaiseNotifyPropertyChanged("IdComando");
                }
            }
        }

        [DataMember(Name = "C2"), Column(Name = "Descrizione")]
        public string Descrizione
        {
            get
            {
                return this.mDescrizione;
            }
            set
            {
                // String != compares contents ordinally, so null and an empty string count as
                // different. Replacing null with "" raises both notifications.
                if (this.mDescrizione != value)
                {
                    this.RaiseNotifyPropertyChanging("Descrizione");
                    this.mDescrizione = value;
                    this.RaiseNotifyPropertyChanged("Descrizione");
                }
            }
        }

        /// <summary>
        /// The column is named TipoComando, while the notification uses the property name
        /// TipoComandoProduzione. Listeners must match on the property name, not the column name.
        /// </summary>
        [DataMember(Name = "C3"), Column(Name = "TipoComando")]
        public Pellarex.Enum.TipoComandoProduzione TipoComandoProduzione
        {
            get
            {
                return this.mTipoComandoProduzione;
            }
            set
            {
                if (this.mTipoComandoProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoComandoProduzione");
                    this.mTipoComandoProduzione = value;
                    this.RaiseNotifyPropertyChanged("TipoComandoProduzione");
                }
            }
        }

        /// <summary>
        /// DataComando is marked Required, and CheckUpdate separately rejects a null date for it.
        /// </summary>
        [DataMember(Name = "C4"), Column(Name = "DataComando")]
        [Required]
        public DateTime DataComando
        {
            get
            {
                return this.mDataComando;
            }
            set
            {
                // DateTime inequality compares ticks only, so a value that differs from the stored
                // one only in Kind is treated as unchanged and raises no notifications.
                if (this.mDataComando != value)
                {
                    this.RaiseNotifyPropertyChanging("DataComando");
                    this.mDataComando = value;
                    this.RaiseNotifyPropertyChanged("DataComando");
                }
            }
        }

        [DataMember(Name = "C5"), Column(Name = "DataRegistrazione")]
        public DateTime DataRegistrazione
        {
            get
            {
                return this.mDataRegistrazione;
            }
            set
            {
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMember(Name = "C6"), Column(Name = "StandBy")]
        public bool StandBy
        {
            get
            {
                return this.mStandBy;
            }
            set
            {
                if (this.mStandBy != value)
                {
                    this.RaiseNotifyPropertyChanging("StandBy");
                    this.mStandBy = value;
                    this.RaiseNotifyPropertyChanged("StandBy");
                }
            }
        }

        /// <summary>
        /// The outcome is stored in the column EsitoComando, whose name differs from the property
        /// name.
        /// </summary>
        [DataMember(Name = "C7"), Column(Name = "EsitoComando")]
        public Pellarex.Enum.Esito EsitoComandoProduzione
        {
            get
            {
                return this.mEsitoComandoProduzione;
            }
            set
            {
                if (this.mEsitoComandoProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("EsitoComandoProduzione");
                    this.mEsitoComandoProduzione = value;
                    this.RaiseNotifyPropertyChanged("EsitoComandoProduzione");
                }
            }
        }

        /// <summary>
        /// The order id maps to the column IdDoc, and the order number and date below map to
        /// NumeroOrdine and DataOrdine; the property names are longer than the column names.
        /// </summary>
        [DataMember(Name = "C8"), Column(Name = "IdDoc")]
        public int IdDocOrdineProduzione
        {
            get
            {
                return this.mIdDocOrdineProduzione;
            }
            set
            {
                if (this.mIdDocOrdineProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocOrdineProduzione");
                    this.mIdDocOrdineProduzione = value;
                    this.RaiseNotifyPropertyChanged("IdDocOrdineProduzione");
                }
            }
        }

        [DataMember(Name = "C9"), Column(Name = "NumeroOrdine")]
        public string NumeroOrdineProduzione
        {
            get
            {
                return this.mNumeroOrdineProduzione;
            }
            set
            {
                if (this.mNumeroOrdineProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroOrdineProduzione");
                    this.mNumeroOrdineProduzione = value;
                    this.RaiseNotifyPropertyChanged("NumeroOrdineProduzione");
                }
            }
        }

        [DataMember(Name = "C10"), Column(Name = "DataOrdine")]
        public DateTime DataOrdineProduzione
        {
            get
            {
                return this.mDataOrdineProduzione;
            }
            set
            {
                if (this.mDataOrdineProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataOrdineProduzione");
                    this.mDataOrdineProduzione = value;
                    this.RaiseNotifyPropertyChanged("DataOrdineProduzione");
                }
            }
        }

        /// <summary>
        /// Identifies the phase row of the order that this command refers to.
        /// </summary>
        [DataMember(Name = "C11"), Column(Name = "IdRigaFase")]
        public int IdRigaFase
        {
            get
            {
                return this.mIdRigaFase;
            }
            set
            {
                if (this.mIdRigaFase != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRigaFase");
                    this.mIdRigaFase = value;
                    this.RaiseNotifyPropertyChanged("IdRigaFase");
                }
            }
        }



        /// <summary>
        /// Serialized as C12 and stored in the Sequenza column, with the same notifying setter as
        /// the other fields.
        /// </summary>
        [DataMember(Name = "C12"), Column(Name = "Sequenza")]
        public int Sequenza
        {
            get
            {
                return this.mSequenza;
            }
            set
            {
                if (this.mSequenza != value)
                {
                    this.RaiseNotifyPropertyChanging("Sequenza");
                    this.mSequenza = value;
                    this.RaiseNotifyPropertyChanged("Sequenza");
                }
            }
        }


        /// <summary>
        /// CodiceFase has a DataMember but no Column attribute, so it travels in the serialized
        /// contract without a column mapping declared here.
        /// </summary>
        [DataMember(Name = "C13")]
        public string CodiceFase
        {
            get { return mCodiceFase; }
            set
            {
                if (mCodiceFase != value)
                {
                    this.RaiseNotifyPropertyChanging("CodiceFase");
                    mCodiceFase = value;
                    this.RaiseNotifyPropertyChanged("CodiceFase");
                }
            }
        }

        /// <summary>
        /// The JSON details are kept as an opaque string; nothing in this class parses or validates
        /// them.
        /// </summary>
        [DataMember(Name = "C14"), Column(Name = "JSONDettagli")]
        public string JSONDettagli
        {
            get { return mJSONDettagli; }
            set
            {
                if (mJSONDettagli != value)
                {
                    this.RaiseNotifyPropertyChanging("JSONDettagli");
                    mJSONDettagli = value;
                    this.RaiseNotifyPropertyChanged("JSONDettagli");
                }
            }
        }


        /// <summary>
        /// Riferimento is the last member with a short C-series serialized name.
        /// </summary>
        [DataMember(Name = "C15"), Column(Name = "Riferimento")]
        public string Riferimento
        {
            get
            {
                return this.mRiferimento;
            }
            set
            {
                if (this.mRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging("Riferimento");
                    this.mRiferimento = value;
                    this.RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }

        /// <summary>
        /// From here on the DataMember has no Name, so each member is serialized under its property
        /// name, unlike the C1 to C15 members above.
        /// </summary>
        [DataMember, Column(Name = "CodCausaleAvanzamento")]
        public string CodCausaleAvanzamento
        {
            get
            {
                return this.mCodCausaleAvanzamento;
            }
            set
            {
                if (this.mCodCausaleAvanzamento != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausaleAvanzamento");
                    this.mCodCausaleAvanzamento = value;
                    this.RaiseNotifyPropertyChanged("CodCausaleAvanzamento");
                }
            }
        }

        /// <summary>
        /// Stores the rework phase code as plain text; nothing here checks it against any phase.
        /// </summary>
        [DataMember, Column(Name = "CodFaseRilavorazione")]
        public string CodFaseRilavorazione
        {
            get
            {
                return this.mCodFaseRilavorazione;
            }
            set
            {
                if (this.mCodFaseRilavorazione != value)
                {
                    this.RaiseNotifyPropertyChanging("CodFaseRilavorazione");
                    this.mCodFaseRilavorazione = value;
                    this.RaiseNotifyPropertyChanged("CodFaseRilavorazione");
                }
            }
        }


        /// <summary>
        /// The centre, machine and operator codes are free strings that this class never validates.
        /// </summary>
        [DataMember, Column(Name = "CodCentro")]
        public string CodCentro
        {
            get
            {
                return this.mCodCentro;
            }
            set
            {
                if (this.mCodCentro != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCentro");
                    this.mCodCentro = value;
                    this.RaiseNotifyPropertyChanged("CodCentro");
                }
            }
        }

        [DataMember, Column(Name = "CodMacchina")]
        public string CodMacchina
        {
            get
            {
                return this.mCodMacchina;
            }
            set
            {
                if (this.mCodMacchina != value)
                {
                    this.RaiseNotifyPropertyChanging("CodMacchina");
                    this.mCodMacchina = value;
                    this.RaiseNotifyPropertyChanged("CodMacchina");
                }
            }
        }

        [DataMember, Column(Name = "CodOperaio")]
        public string CodOperaio
        {
            get
            {
                return this.mCodOperaio;
            }
            set
            {
                if (this.mCodOperaio != value)
                {
                    this.RaiseNotifyPropertyChanging("CodOperaio");
                    this.mCodOperaio = value;
                    this.RaiseNotifyPropertyChanged("CodOperaio");
                }
            }
        }

        /// <summary>
        /// CheckUpdate tests this value for command types that begin or end a phase or a movement.
        /// </summary>
        [DataMember, Column(Name = "OraInizio")]
        public int OraInizio
        {
            get
            {
                return this.mOraInizio;
            }
            set
            {
                if (this.mOraInizio != value)
                {
                    this.RaiseNotifyPropertyChanging("OraInizio");
                    this.mOraInizio = value;
                    this.RaiseNotifyPropertyChanged("OraInizio");
                }
            }
        }

        /// <summary>
        /// OraFine is never checked by CheckUpdate, so an end time of 0 passes validation.
        /// </summary>
        [DataMember, Column(Name = "OraFine")]
        public int OraFine
        {
            get
            {
                return this.mOraFine;
            }
            set
            {
                if (this.mOraFine != value)
                {
                    this.RaiseNotifyPropertyChanging("OraFine");
                    this.mOraFine = value;
                    this.RaiseNotifyPropertyChanged("OraFine");
                }
            }
        }

        /// <summary>
        /// The working time is stored as an int, independently of OraInizio and OraFine; nothing
        /// here derives it from the two times.
        /// </summary>
        [DataMember, Column(Name = "TempoLavorazione")]
        public int TempoLavorazione
        {
            get
            {
                return this.mTempoLavorazione;
            }
            set
            {
                if (this.mTempoLavorazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TempoLavorazione");
                    this.mTempoLavorazione = value;
                    this.RaiseNotifyPropertyChanged("TempoLavorazione");
                }
            }
        }

        /// <summary>
        /// The processed quantity is a decimal. The DeltaQtaLavorata flag further down is a
        /// separate value, and this class does not change the quantity according to it.
        /// </summary>
        [DataMember, Column(Name = "QtaLavorata")]
        public decimal QtaLavorata
        {
            get
            {
                return this.mQtaLavorata;
            }
            set
            {
                if (this.mQtaLavorata != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaLavorata");
                    this.mQtaLavorata = value;
                    this.RaiseNotifyPropertyChanged("QtaLavorata");
                }
            }
        }

        /// <summary>
        /// The start-and-stop flag is persisted and notifying, unlike the plain flag
        /// auto-properties further down.
        /// </summary>
        [DataMember, Column(Name = "UsaStartAndStop")]
        public bool UsaStartAndStop
        {
            get
            {
                return this.mUsaStartAndStop;
            }
            set
            {
                if (this.mUsaStartAndStop != value)
                {
                    this.RaiseNotifyPropertyChanging("UsaStartAndStop");
                    this.mUsaStartAndStop = value;
                    this.RaiseNotifyPropertyChanged("UsaStartAndStop");
                }
            }
        }

        /// <summary>
        /// Stores the template name as given; nothing here resolves or validates it.
        /// </summary>
        [DataMember, Column(Name = "TemplateName")]
        public string TemplateName
        {
            get
            {
                return this.mTemplateName;
            }
            set
            {
                if (this.mTemplateName != value)
                {
                    this.RaiseNotifyPropertyChanging("TemplateName");
                    this.mTemplateName = value;
                    this.RaiseNotifyPropertyChanged("TemplateName");
                }
            }
        }

        /// <summary>
        /// First document link: its type is an enum value, and its id sits in IdDocumentoLink1.
        /// </summary>
        [DataMember, Column(Name = "TipoDocumentoLink1")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumentoLink1
        {
            get
            {
                return this.mTipoDocumentoLink1;
            }
            set
            {
                if (this.mTipoDocumentoLink1 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumentoLink1");
                    this.mTipoDocumentoLink1 = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumentoLink1");
                }
            }
        }

        [DataMember, Column(Name = "IdDocumentoLink1")]
        public int IdDocumentoLink1
        {
            get
            {
                return this.mIdDocumentoLink1;
            }
            set
            {
                if (this.mIdDocumentoLink1 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumentoLink1");
                    this.mIdDocumentoLink1 = value;
                    this.RaiseNotifyPropertyChanged("IdDocumentoLink1");
                }
            }
        }

        /// <summary>
        /// Second document link, built the same way as the first and stored in its own columns.
        /// </summary>
        [DataMember, Column(Name = "TipoDocumentoLink2")]
        public Pellarex.Enum.TipologiaDocumento TipoDocumentoLink2
        {
            get
            {
                return this.mTipoDocumentoLink2;
            }
            set
            {
                if (this.mTipoDocumentoLink2 != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoDocumentoLink2");
                    this.mTipoDocumentoLink2 = value;
                    this.RaiseNotifyPropertyChanged("TipoDocumentoLink2");
                }
            }
        }

        [DataMember, Column(Name = "IdDocumentoLink2")]
        public int IdDocumentoLink2
        {
            get
            {
                return this.mIdDocumentoLink2;
            }
            set
            {
                if (this.mIdDocumentoLink2 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDocumentoLink2");
                    this.mIdDocumentoLink2 = value;
                    this.RaiseNotifyPropertyChanged("IdDocumentoLink2");
                }
            }
        }


        /// <summary>
        /// Because the setter is protected, outside code can change the reason only through
        /// SetCausaleAvanzamento. It has no Column and raises no notifications.
        /// </summary>
        [DataMember]
        public Pellarex.Produzione.CausaleAvanzamento CausaleAvanzamento { get; protected set; }

        /// <summary>
        /// These flags are plain auto-properties: they are serialized but have no Column mapping,
        /// and setting them raises no notifications.
        /// </summary>
        [DataMember]
        public bool DettagliMovimentazioneObbligatori { get; set; }

        [DataMember]
        public bool CaricaDettagliAutomatici { get; set; }

        [DataMember]
        public bool ModificaQtaRigaQtaDettagli { get; set; }

        [DataMember]
        public bool UtilizzaIntervalloOre { get; set; }

        /// <summary>
        /// DeltaQtaLavorata notifies on change like the mapped fields, but it has no Column
        /// mapping, so it is only serialized.
        /// </summary>
        [DataMember]
        public bool DeltaQtaLavorata
        {
            get
            {
                return this.mDeltaQtaLavorata;
            }
            set
            {
                if (this.mDeltaQtaLavorata != value)
                {
                    this.RaiseNotifyPropertyChanging("DeltaQtaLavorata");
                    this.mDeltaQtaLavorata = value;
                    this.RaiseNotifyPropertyChanged("DeltaQtaLavorata");
                }
            }
        }

        /// <summary>
        /// The detail and error row collections are serialized but not initialised in this class,
        /// so callers must assign them before use.
        /// </summary>
        [DataMember]
        public ObservableSlave1N<RigaDettagliataComandoProduzione> RigheDettagliate { get; set; }

        [DataMember]
        public ObservableSlave1N<RigaErroriComandoProduzione> RigheErrori { get; set; }
        #endregion //ABSTRACTPROPERTY

        /// <summary>
        /// The override adds no checks of its own. Pre-update checks are in CheckUpdate, which
        /// callers invoke explicitly.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }

        /// <summary>
        /// Controlli inseriti prima dell'update
        /// </summary>
        public bool CheckUpdate(MessageList messageList)
        {
            // A local list is used so that the return value reflects only the errors from this
            // call, not any messages already in the caller's list.
            MessageList msgList = new MessageList();

            // Undef is the type value rejected as unset.
            if (this.TipoComandoProduzione == Pellarex.Enum.TipoComandoProduzione.Undef)
            {
                msgList.Add(new MessageItem("Impostare il Tipo Comando Produzione", -1, MessageType.Error));
            }

            // IsNullOrWhiteSpace rejects null, "" and whitespace-only text such as "   ".
            if (String.IsNullOrWhiteSpace(this.Descrizione))
            {
                msgList.Add(new MessageItem("Impostare la Descrizione", -1, MessageType.Error));
            }

            // Whether a date counts as empty is decided by DBHelper.IsNullDate; the same test is
            // applied to DataRegistrazione below.
            if (DBHelper.IsNullDate(this.DataComando))
            {
                msgList.Add(new MessageItem("Impostare la Data Comando", -1, MessageType.Error));
            }

            if (DBHelper.IsNullDate(this.DataRegistrazione))
            {
                msgList.Add(new MessageItem("Impostare la Data Registrazione", -1, MessageType.Error));
            }

            // Only these four command types require a start time. For example, a ComandoFineFase
            // with OraInizio 0 gets one error, while a command of any other type with OraInizio 0
            // passes this check.
            if (this.TipoComandoProduzione == Pellarex.Enum.TipoComandoProduzione.ComandoInizioFase ||
                this.TipoComandoProduzione == Pellarex.Enum.TipoComandoProduzione.ComandoFineFase ||
                this.TipoComandoProduzione == Pellarex.Enum.TipoComandoProduzione.IniMov ||
                this.TipoComandoProduzione == Pellarex.Enum.TipoComandoProduzione.FinMov)
            {
                if (OraInizio == 0)
                    msgList.Add(new MessageItem("Impostare l'Ora Inizio", -1, MessageType.Error));
            }

            // All errors are appended to the caller's list in one step, after every check has run,
            // so messageList must not be null.
            messageList.AddRange(msgList);
            // Example: a blank Descrizione plus a null DataComando adds two messages, so the count
            // is 2 and the method returns false.
            return msgList.Count == 0;
        }

        /// <summary>
        /// Assigns the reason without raising any notifications and without checking for null.
        /// </summary>
        public void SetCausaleAvanzamento(Pellarex.Produzione.CausaleAvanzamento causale)
        {
            this.CausaleAvanzamento = causale;
        }
    }
}
