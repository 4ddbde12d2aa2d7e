/*
 * Holds the state of a multi-step wizard that posts accrual and deferral adjustments at a
 * fiscal-year close, validates it, and carries the result tables between steps. The caller
 * configures the entity through SetEsercizi, SetParametriAziendaContabili,
 * SetParametriAziendaAnalitica and SetCommenti, which fill dates, codes, ledger sections and
 * comments from the closing year and from company parameters. Validation runs through OnIsValid
 * and does its own checks only while the wizard is in the "Filtri" step. Those checks read
 * EsercizioChiusuraEDI, so SetEsercizi must run before validation. Most editable properties raise
 * changing and changed notifications only when the new value differs from the stored one.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Entità dati contabilizzazione delle rettifiche
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class ContabilizzazioneRettificheEntity : AbstractWizardEntity
    {
        /// <summary>
        /// Format string with a single placeholder; each required-field check passes the property
        /// name for the message target plus a readable label alongside it, so every missing field
        /// produces its own error entry.
        /// </summary>
        private const string REQUIRED_MESSAGE = "{0} è un dato richiesto";

        /// <summary>
        /// Creazione di una nuova entità contabilizzazione
        /// </summary>
        public ContabilizzazioneRettificheEntity()
        {
        }

        /// <summary>
        /// Metodo valorizzazione OnIsValid
        /// </summary>
        /// <param name="messageList" type="Pellarex.EstroAF.MessageList"> <para> messageList </para> </param>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base checks run first, so their messages come before the ones added here in the
            // same list.
            base.OnIsValid(messageList);

            // Only the "Filtri" step gets the year, period, date, reason and section checks; in
            // "Simulazione", "ListaControllo" and "Esito" only the base validation applies.
            if (this.CurrentState == "Filtri")
            {
                // Both methods add to the same list without stopping early, so one validation pass
                // reports every problem on the first page at once.
                this.OnIsValidFiltri(messageList);
                this.OnIsValidImpostazioni(messageList);
            }
        }

        /// <summary>
        /// metodo valorizzazione GetEntityStates()
        /// </summary>
        /// <returns type="System.Collections.Generic.List(System.String)">
        ///   <para> System.Collections.Generic.List(System.String) </para>
        /// </returns>
        protected override List<string> GetEntityStates()
        {
            // The order of this list is the order of the wizard steps, and these strings must
            // match exactly the values compared against CurrentState, such as "Filtri" in
            // OnIsValid.
            return new List<string> { "Filtri", "Simulazione", "ListaControllo", "Esito" };
        }

        /// <summary>
        /// Registrazioni dettagliate sulle singole voci
        /// </summary>
        [DataMember]
        public bool RegistrazioniDettagliate{ get; protected set; }

        /// <summary>
        /// se true se anagrafiche seguono piano dei conti
        /// </summary>
        [DataMember]
        public bool AnaSegueCOGE { get; protected set; }

        /// <summary>
        /// Massimo nr. di registrazioni dettagliate
        /// </summary>
        [DataMember]
        public int NrRigheDettagli{ get; protected set; }

        /// <summary>
        /// Gestisci le prime note infragruppo
        /// </summary>
        [DataMember]
        public bool GestisciPrimeNoteInfragruppo{ get; protected set; }

        /// <summary>
        /// Esercizio di chiusura di riferimento
        /// </summary>
        [DataMember]
        public Esercizio EsercizioChiusuraEDI{ get; set; }

        /// <summary>
        /// codice dell'esercizio di chiusura
        /// </summary>
        [DataMember]
        public short CodEsercizioChiusura
        {
            // Plain read of the backing field; a value of 0 means no closing year chosen, which
            // OnIsValidFiltri reports as an error.
            get
            {
                return this.mCodEsercizioChiusura;
            }
            set
            {
                // Notifications fire only on a real change, so assigning the same year code again,
                // as SetEsercizi may do, raises no events.
                if (this.mCodEsercizioChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging("CodEsercizioChiusura");
                    this.mCodEsercizioChiusura = value;
                    this.RaiseNotifyPropertyChanged("CodEsercizioChiusura");
                }
            }
        }

        /// <summary>
        /// Codice Conto Da
        /// </summary>
        [DataMember]
        public string CodContoDa
        {
            get
            {
                // Start of the account range; it takes no part in validation.
                return this.mCodContoDa;
            }
            set
            {
                // String inequality compares content, so setting an equal string is a no-op that
                // raises no events.
                if (this.mCodContoDa != value)
                {
                    this.RaiseNotifyPropertyChanging("CodContoDa");
                    this.mCodContoDa = value;
                    this.RaiseNotifyPropertyChanged("CodContoDa");
                }
            }
        }

        /// <summary>
        /// Codice Conto A
        /// </summary>
        [DataMember]
        public string CodContoA
        {
            get
            {
                // End of the account range, paired with CodContoDa; no check here compares the two
                // ends.
                return this.mCodContoA;
            }
            set
            {
                if (this.mCodContoA != value)
                {
                    this.RaiseNotifyPropertyChanging("CodContoA");
                    this.mCodContoA = value;
                    this.RaiseNotifyPropertyChanged("CodContoA");
                }
            }
        }

        /// <summary>
        /// Motore Infrannuali
        /// </summary>
        [DataMember]
        public bool Infrannuali
        {
            get
            {
                // When true the run is intra-year: the opening side is not validated, SetEsercizi
                // derives the closing dates from Periodo, and SetCommenti writes no opening
                // comment.
                return this.mInfrannuali;
            }
            set
            {
                // Because SetEsercizi reads this flag, it must hold its final value before
                // SetEsercizi is called, or the dates are filled for the other mode.
                if (this.mInfrannuali != value)
                {
                    this.RaiseNotifyPropertyChanging("Infrannuali");
                    this.mInfrannuali = value;
                    this.RaiseNotifyPropertyChanged("Infrannuali");
                }
            }
        }

        /// <summary>
        /// Periodo esercizio
        /// </summary>
        [DataMember]
        public short Periodo
        {
            get
            {
                // Only meaningful when Infrannuali is true; 0 means not set and is then rejected
                // by OnIsValidFiltri.
                return this.mPeriodo;
            }
            set
            {
                // A changed period does not by itself recompute the closing dates; that happens
                // only when SetEsercizi runs again.
                if (this.mPeriodo != value)
                {
                    this.RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    this.RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        /// <summary>
        /// TipoRegistrazioniInfragruppo
        /// </summary>
        [DataMember]
        public TipoRegistrazioniInfragruppo TipoRegistrazioniInfragruppo
        {
            get
            {
                // Read and written here but not used by any validation or setup method in this
                // class.
                return this.mTipoRegistrazioniInfragruppo;
            }
            set
            {
                // The enum comparison decides whether notifications are raised.
                if (this.mTipoRegistrazioniInfragruppo != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRegistrazioniInfragruppo");
                    this.mTipoRegistrazioniInfragruppo = value;
                    this.RaiseNotifyPropertyChanged("TipoRegistrazioniInfragruppo");
                }
            }
        }

        /// <summary>
        /// Data registrazione chiusura
        /// </summary>
        [DataMember]
        public System.DateTime DataRegistrazioneChiusura
        {
            get
            {
                // An unset value is recognised through DBHelper.IsNullDate and reported as
                // required by OnIsValidImpostazioni.
                return this.mDataRegistrazioneChiusura;
            }
            set
            {
                // SetEsercizi writes this value; a later user edit overwrites it through this same
                // setter.
                if (this.mDataRegistrazioneChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneChiusura");
                    this.mDataRegistrazioneChiusura = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneChiusura");
                }
            }
        }

        /// <summary>
        /// Data competenza chiusura
        /// </summary>
        [DataMember]
        public System.DateTime DataCompetenzaChiusura
        {
            get
            {
                // Must lie within the closing year's DataInizio and DataFine, both bounds
                // included, or validation adds an error.
                return this.mDataCompetenzaChiusura;
            }
            set
            {
                // For an annual close SetEsercizi sets this to the closing year's DataFine, the
                // upper bound of the allowed range, so the default always passes the range check.
                if (this.mDataCompetenzaChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaChiusura");
                    this.mDataCompetenzaChiusura = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaChiusura");
                }
            }
        }

        /// <summary>
        /// Causale usata sulla 30
        /// </summary>
        [DataMember]
        public string CausaleChiusura
        {
            get
            {
                // A null, empty or whitespace-only value counts as missing in
                // OnIsValidImpostazioni.
                return this.mCausaleChiusura;
            }
            set
            {
                // Notifications are raised only when the stored reference or content actually
                // changes.
                if (this.mCausaleChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleChiusura");
                    this.mCausaleChiusura = value;
                    this.RaiseNotifyPropertyChanged("CausaleChiusura");
                }
            }
        }

        /// <summary>
        /// Sezionale su cui riportare le rettifiche
        /// </summary>
        [DataMember]
        public string SezionaleChiusura
        {
            get
            {
                // If still null or empty, SetParametriAziendaContabili fills it from the company
                // parameters.
                return this.mSezionaleChiusura;
            }
            set
            {
                // Setting it here before SetParametriAziendaContabili runs keeps the typed value,
                // because that method only fills empty sections.
                if (this.mSezionaleChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging("SezionaleChiusura");
                    this.mSezionaleChiusura = value;
                    this.RaiseNotifyPropertyChanged("SezionaleChiusura");
                }
            }
        }

        /// <summary>
        /// Commento su movimenti
        /// </summary>
        [DataMember]
        public string CommentoChiusura
        {
            get
            {
                // Not validated; SetCommenti writes default text here depending on
                // TipoContabilizzazione and Infrannuali.
                return this.mCommentoChiusura;
            }
            set
            {
                // A call to SetCommenti after the user edits this replaces the edit, since that
                // method assigns without checking the current value.
                if (this.mCommentoChiusura != value)
                {
                    this.RaiseNotifyPropertyChanging("CommentoChiusura");
                    this.mCommentoChiusura = value;
                    this.RaiseNotifyPropertyChanged("CommentoChiusura");
                }
            }
        }

        /// <summary>
        /// Codice Esercizio Apertura
        /// </summary>
        [DataMember]
        public short CodEsercizioApertura
        {
            get
            {
                // 0 means no opening year; SetEsercizi sets it to 0 when the next year is not
                // temporary, and validation then reports it as missing for an annual close.
                return this.mCodEsercizioApertura;
            }
            set
            {
                // Notifications fire only when the code changes.
                if (this.mCodEsercizioApertura != value)
                {
                    this.RaiseNotifyPropertyChanging("CodEsercizioApertura");
                    this.mCodEsercizioApertura = value;
                    this.RaiseNotifyPropertyChanged("CodEsercizioApertura");
                }
            }
        }

        /// <summary>
        /// Data Registrazione Apertura
        /// </summary>
        [DataMember]
        public System.DateTime DataRegistrazioneApertura
        {
            get
            {
                // SetEsercizi sets this to the next year's DataInizio, or to
                // DBHelper.NullDateValue when that year is not temporary.
                return this.mDataRegistrazioneApertura;
            }
            set
            {
                // Checked for presence only when Infrannuali is false.
                if (this.mDataRegistrazioneApertura != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazioneApertura");
                    this.mDataRegistrazioneApertura = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazioneApertura");
                }
            }
        }

        /// <summary>
        /// Data Competenza Apertura
        /// </summary>
        [DataMember]
        public System.DateTime DataCompetenzaApertura
        {
            get
            {
                // Checked against the next year's DataInizio and DataFine, both bounds included,
                // not against the closing year.
                return this.mDataCompetenzaApertura;
            }
            set
            {
                // The default from SetEsercizi is the next year's DataInizio, the lower bound of
                // that range, so it passes the check.
                if (this.mDataCompetenzaApertura != value)
                {
                    this.RaiseNotifyPropertyChanging("DataCompetenzaApertura");
                    this.mDataCompetenzaApertura = value;
                    this.RaiseNotifyPropertyChanged("DataCompetenzaApertura");
                }
            }
        }

        /// <summary>
        /// Causale Apertura
        /// </summary>
        [DataMember]
        public string CausaleApertura
        {
            get
            {
                // Required only for an annual close; null, empty or whitespace counts as missing.
                return this.mCausaleApertura;
            }
            set
            {
                // Notifications fire only when the value changes.
                if (this.mCausaleApertura != value)
                {
                    this.RaiseNotifyPropertyChanging("CausaleApertura");
                    this.mCausaleApertura = value;
                    this.RaiseNotifyPropertyChanged("CausaleApertura");
                }
            }
        }

        /// <summary>
        /// Sezionale Apertura
        /// </summary>
        [DataMember]
        public string SezionaleApertura
        {
            get
            {
                // Filled from the company parameters by SetParametriAziendaContabili when it is
                // null or empty.
                return this.mSezionaleApertura;
            }
            set
            {
                // A whitespace-only value is not empty for SetParametriAziendaContabili, so it is
                // kept there, yet OnIsValidImpostazioni still reports it as missing.
                if (this.mSezionaleApertura != value)
                {
                    this.RaiseNotifyPropertyChanging("SezionaleApertura");
                    this.mSezionaleApertura = value;
                    this.RaiseNotifyPropertyChanged("SezionaleApertura");
                }
            }
        }

        /// <summary>
        /// Commento Apertura
        /// </summary>
        [DataMember]
        public string CommentoApertura
        {
            get
            {
                // SetCommenti writes this only for an annual close; for an intra-year run it keeps
                // whatever was there.
                return this.mCommentoApertura;
            }
            set
            {
                // Notifications fire only when the value changes.
                if (this.mCommentoApertura != value)
                {
                    this.RaiseNotifyPropertyChanging("CommentoApertura");
                    this.mCommentoApertura = value;
                    this.RaiseNotifyPropertyChanged("CommentoApertura");
                }
            }
        }

        /// <summary>
        /// Flag di bloccanti display
        /// </summary>
        [DataMember]
        public bool WarningBloccanti
        {
            get
            {
                // A flag exposed to the wizard; no method in this class reads it.
                return this.mWarningBloccanti;
            }
            set
            {
                // Notifications fire only when the flag changes.
                if (this.mWarningBloccanti != value)
                {
                    this.RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    this.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// Flag di generazione movimenti d'analitica
        /// </summary>
        [DataMember]
        public bool GeneraAnalitica
        {
            get
            {
                // A flag exposed to the wizard; no method in this class reads it.
                return this.mGeneraAnalitica;
            }
            set
            {
                // Notifications fire only when the flag changes.
                if (this.mGeneraAnalitica != value)
                {
                    this.RaiseNotifyPropertyChanging("GeneraAnalitica");
                    this.mGeneraAnalitica = value;
                    this.RaiseNotifyPropertyChanged("GeneraAnalitica");
                }
            }
        }


        /// <summary>
        /// Righe Ratei / Risconti create per partita doppia
        /// </summary>
        [DataMember]
        public TempTable RigheRateiRiscontiSimulazione
        {
            get
            {
                // A table of adjustment rows carried between steps; this class only stores it and
                // raises notifications.
                return this.mRigheRateiRiscontiSimulazione;
            }
            set
            {
                // For a reference type this inequality decides whether the events fire; assigning
                // the same table instance again raises nothing.
                if ((this.mRigheRateiRiscontiSimulazione != value))
                {
                    this.RaiseNotifyPropertyChanging("RigheRateiRiscontiSimulazione");
                    this.mRigheRateiRiscontiSimulazione = value;
                    this.RaiseNotifyPropertyChanged("RigheRateiRiscontiSimulazione");
                }
            }
        }

        /// <summary>
        /// Righe Conti di rottura
        /// </summary>
        [DataMember]
        public TempTable RigheRottura
        {
            get
            {
                // Stored alongside the simulation rows; no logic in this class reads it.
                return this.mRigheRottura;
            }
            set
            {
                // Same change rule as the other table properties: an identical reference does not
                // raise events.
                if ((this.mRigheRottura != value))
                {
                    this.RaiseNotifyPropertyChanging("RigheRottura");
                    this.mRigheRottura = value;
                    this.RaiseNotifyPropertyChanged("RigheRottura");
                }
            }
        }

        /// <summary>
        /// Informzazioni registrazioni inserite con esito positivo
        /// </summary>
        [DataMember]
        public TempTable EsitoPositivo
        {
            get
            {
                // Holds the records posted successfully; it is only stored here.
                return this.mEsitoPositivo;
            }
            set
            {
                // Notifications fire only when a different table is assigned.
                if ((this.mEsitoPositivo != value))
                {
                    this.RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    this.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        /// <summary>
        /// Informzazioni registrazioni inserite con esito Negativo
        /// </summary>
        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get
            {
                // Uses a separate table type from the other three tables and is only stored here.
                return this.mEsitoNegativo;
            }
            set
            {
                // Notifications fire only when a different table is assigned.
                if ((this.mEsitoNegativo != value))
                {
                    this.RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    this.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        /// <summary>
        /// Tipo di Contabilizzazione Anticipi / Ratei e Risconti / Posticipi
        /// </summary>
        [DataMember]
        public TipoContabilizzazioneRR TipoContabilizzazione
        {
            get
            {
                // Selects which default texts SetCommenti writes; a value outside its three cases
                // leaves the comments untouched.
                return this.mTipoContabilizzazione;
            }
            set
            {
                // Compares through the property getter rather than the field, which reads the same
                // stored value.
                if (TipoContabilizzazione != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoContabilizzazione");
                    this.mTipoContabilizzazione = value;
                    this.RaiseNotifyPropertyChanged("TipoContabilizzazione");
                }
            }
        }

        /// <summary>
        /// Esegue i controlli iniziali
        /// </summary>
        private void OnIsValidFiltri(MessageList messageList)
        {
            // 0 is treated as "no year selected"; SetEsercizi copies the code from the given year,
            // so this fires when that year's code is 0 or SetEsercizi was not called.
            if (this.CodEsercizioChiusura == 0)
            {
                messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "CodEsercizioChiusura", MessageType.Error, "Esercizio Chiusura"));
            }

            // Example: an intra-year run with Periodo 0 gets this error; with Infrannuali false
            // the period is ignored whatever its value.
            if (this.Infrannuali && this.Periodo == 0)
            {
                messageList.Add(new MessageItem("Indicare il Periodo di Elaborazione", -1, "Periodo", MessageType.Error));
            }

            // For an annual close the next year must exist and be temporary, because SetEsercizi
            // takes the opening year and dates from it.
            if (!this.Infrannuali)
            {
                // EsercizioChiusuraEDI is read without a null check here, so SetEsercizi must have
                // run before validation.
                if (!this.EsercizioChiusuraEDI.EsercizioSuccessivo.IsValid)
                {
                    // The missing next year is named through the closing year code, since the next
                    // year has no usable code of its own in this case.
                    messageList.Add(new MessageItem("Attenzione! Non è stato definito l'esercizio successivo al {0}", -1, MessageType.Error, this.CodEsercizioChiusura.ToString()));
                }
                else
                {
                    // Checked only when the next year is valid, so at most one of these two
                    // messages appears per validation.
                    if (!this.EsercizioChiusuraEDI.EsercizioSuccessivo.EsercizioTemporaneo)
                    {
                        messageList.Add(new MessageItem("Attenzione! Per proseguire è necessario che l'esercizio {0} sia temporaneo", -1,
                            MessageType.Error, this.EsercizioChiusuraEDI.EsercizioSuccessivo.CodiceEsercizio.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// Esegue i controlli di valore delle informazioni inserite
        /// </summary>
        private void OnIsValidImpostazioni(MessageList messageList)
        {
            // Closing dates are required in both modes; only the opening fields depend on
            // Infrannuali.
            if (DBHelper.IsNullDate(this.DataRegistrazioneChiusura))
            {
                messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "DataRegistrazioneChiusura", MessageType.Error, "Data Registrazione Chiusura"));
            }
            // The range check is skipped when the date is missing, so a missing date yields only
            // the required message, not a second one.
            if (DBHelper.IsNullDate(this.DataCompetenzaChiusura))
            {
                messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "DataCompetenzaChiusura", MessageType.Error, "Data Competenza Chiusura"));
            }
            else
            {
                // Inclusive bounds: a date equal to DataInizio or DataFine passes, and one day
                // before DataInizio or after DataFine fails.
                if (this.DataCompetenzaChiusura < this.EsercizioChiusuraEDI.DataInizio ||
                    this.DataCompetenzaChiusura > this.EsercizioChiusuraEDI.DataFine)
                {
                    messageList.Add(new MessageItem("La Data Competenza di chiusura non è compatibile con l'Esercizio Chiusura", -1,
                        MessageType.Error));
                }
            }

            // IsNullOrWhiteSpace treats a value made only of spaces as missing, like null or
            // empty.
            if (string.IsNullOrWhiteSpace(this.CausaleChiusura))
            {
                messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "CausaleChiusura", MessageType.Error, "Causale Chiusura"));
            }
            // Required even though SetParametriAziendaContabili usually fills it, because the
            // company parameter itself may be empty.
            if (string.IsNullOrWhiteSpace(this.SezionaleChiusura))
            {
                messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "SezionaleChiusura", MessageType.Error, "Sezionale Chiusura"));
            }

            // An intra-year run has no opening side, so none of the opening fields below are
            // checked for it.
            if (!this.Infrannuali)
            {
                // SetEsercizi sets this code to 0 when the next year is not temporary, so this
                // error appears together with the one from OnIsValidFiltri.
                if (this.CodEsercizioApertura == 0)
                {
                    messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "CodEsercizioApertura", MessageType.Error, "Esercizio Apertura"));
                }
                // DBHelper.NullDateValue, set by SetEsercizi when the next year is not temporary,
                // is caught here as missing.
                if (DBHelper.IsNullDate(this.DataRegistrazioneApertura))
                {
                    messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "DataRegistrazioneApertura", MessageType.Error, "Data Registrazione Apertura"));
                }
                // As with the closing side, a missing date skips the range check and produces only
                // the required message.
                if (DBHelper.IsNullDate(this.DataCompetenzaApertura))
                {
                    messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "DataCompetenzaApertura", MessageType.Error, "Data Competenza Apertura"));
                }
                else
                {
                    // Bounds come from EsercizioSuccessivo, the year being opened, with both ends
                    // included.
                    if (this.DataCompetenzaApertura < this.EsercizioChiusuraEDI.EsercizioSuccessivo.DataInizio ||
                        this.DataCompetenzaApertura > this.EsercizioChiusuraEDI.EsercizioSuccessivo.DataFine)
                    {
                        messageList.Add(new MessageItem("La Data Competenza di apertura non è compatibile con l'Esercizio Apertura", -1,
                            MessageType.Error));
                    }
                }
                // Required only for an annual close, together with SezionaleApertura below.
                if (string.IsNullOrWhiteSpace(this.CausaleApertura))
                {
                    messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "CausaleApertura", MessageType.Error, "Causale Apertura"));
                }
                // As with the closing section, whitespace-only counts as missing even though
                // SetParametriAziendaContabili would keep it.
                if (string.IsNullOrWhiteSpace(this.SezionaleApertura))
                {
                    messageList.Add(new MessageItem(REQUIRED_MESSAGE, -1, "SezionaleApertura", MessageType.Error, "Sezionale Apertura"));
                }
            }
        }

        /// <summary>
        /// Imposta di base la dicitura dei commenti dei movimenti quando l'utlente non ne riporta uno personalizzato
        /// </summary>
        public void SetCommenti()
        {
            // Assigns unconditionally, replacing any comment already typed, so a caller that wants
            // to keep user comments must only call this when none was given.
            switch (this.TipoContabilizzazione)
            {
                // Example: RateiRisconti with Infrannuali false sets both comments; with
                // Infrannuali true only the closing comment changes and the opening one stays as
                // it was.
                case TipoContabilizzazioneRR.RateiRisconti:
                    if (this.Infrannuali)
                    {
                        this.CommentoChiusura = "Rettifiche Chiusura Infrannuali";
                    }
                    else
                    {
                        this.CommentoChiusura = "Rettifiche Chiusura";
                        this.CommentoApertura = "Rettifiche Apertura";
                    }

                    // Without break the switch would not compile in C#, since each case must end
                    // its section.
                    break;
                // Same pattern as above: the intra-year variant changes only the closing comment.
                case TipoContabilizzazioneRR.Anticipi:
                    if (this.Infrannuali)
                    {
                        this.CommentoChiusura = "Anticipi Chiusura Infrannuali";
                    }
                    else
                    {
                        this.CommentoChiusura = "Anticipi Chiusura";
                        this.CommentoApertura = "Anticipi Apertura";
                    }

                    break;
                // Here the closing text is the same in both modes; only the annual close also sets
                // the opening comment.
                case TipoContabilizzazioneRR.Posticipi:
                    if (this.Infrannuali)
                    {
                        this.CommentoChiusura = "Posticipi Chiusura";
                    }
                    else
                    {
                        this.CommentoChiusura = "Posticipi Chiusura";
                        this.CommentoApertura = "Posticipi Apertura";
                    }

                    break;
            }
        }

        /// <summary>
        /// Ipostaziona i dati degli esercizi passati da riga comando
        /// </summary>
        public void SetEsercizi(Esercizio esercizioChiusura)
        {
            // Stores the year object that OnIsValidFiltri and OnIsValidImpostazioni later read;
            // the parameter is dereferenced below without a null check.
            this.EsercizioChiusuraEDI = esercizioChiusura;

            // Goes through the property setter, so notifications fire only if the code differs
            // from the current one.
            this.CodEsercizioChiusura = esercizioChiusura.CodiceEsercizio;

            // Infrannuali and Periodo must already be set, because the branch taken and the dates
            // computed depend on them.
            if (this.Infrannuali)
            {
                // Both values must be non-zero before DateUtility.UltimoGiornoMese is called;
                // otherwise the closing dates stay as they were and validation may report them as
                // missing.
                if ((this.Periodo != 0) && (this.CodEsercizioChiusura != 0))
                {
                    // Competence and registration dates get the same value, each computed by its
                    // own call with identical arguments.
                    this.DataCompetenzaChiusura =
                        Common.DateUtility.UltimoGiornoMese(this.Periodo, this.CodEsercizioChiusura);
                    this.DataRegistrazioneChiusura =
                        Common.DateUtility.UltimoGiornoMese(this.Periodo, this.CodEsercizioChiusura);
                }
            }
            else
            {
                // For an annual close both closing dates default to the last day of the closing
                // year, which meets the inclusive range check.
                this.DataCompetenzaChiusura = esercizioChiusura.DataFine;
                this.DataRegistrazioneChiusura = esercizioChiusura.DataFine;

                // This flag is read directly, so EsercizioSuccessivo must be present on the given
                // year for this call to work.
                if (esercizioChiusura.EsercizioSuccessivo.EsercizioTemporaneo)
                {
                    // Example: when the next year is temporary, its code and DataInizio become the
                    // opening year and both opening dates, and these pass the opening range check.
                    this.CodEsercizioApertura = esercizioChiusura.EsercizioSuccessivo.CodiceEsercizio;
                    this.DataRegistrazioneApertura = esercizioChiusura.EsercizioSuccessivo.DataInizio;
                    this.DataCompetenzaApertura = esercizioChiusura.EsercizioSuccessivo.DataInizio;
                }
                else
                {
                    // Resetting clears values left from an earlier call, so validation reports the
                    // opening year and dates as missing instead of keeping stale ones.
                    this.CodEsercizioApertura = 0;
                    this.DataRegistrazioneApertura = DBHelper.NullDateValue;
                    this.DataCompetenzaApertura = DBHelper.NullDateValue;
                }
            }
        }

        /// <summary>
        /// Imposta i parametri specifici dell'azienda di contabilità dell'azienda di contabilità che non sono editabili
        /// </summary>
        public void SetParametriAziendaContabili(ParametriAziendaContabili parametriAziendaContabili)
        {
            // These setters are protected, so this method and the serializer are the only ways to
            // set the values from outside the class hierarchy.
            this.RegistrazioniDettagliate = parametriAziendaContabili.RegistrazioniRateiDettegliate;
            this.NrRigheDettagli = parametriAziendaContabili.NrMaxRigheRegRatei;

            // Copied as is; nothing in this class reads it afterwards.
            this.GestisciPrimeNoteInfragruppo = parametriAziendaContabili.GestisciPrimeNoteInfragruppo;

            // se il sezionale da riportare non è stato editato uso quello dei parametri azienda
            if (string.IsNullOrEmpty(this.SezionaleApertura))
            {
                // A section already typed by the user is kept; only a null or empty one takes the
                // company default.
                this.SezionaleApertura = parametriAziendaContabili.SezionaleRateiRisconti;
            }

            // Both sections can end up with the same company value when neither was set before.
            if (string.IsNullOrEmpty(this.SezionaleChiusura))
            {
                // Goes through the property setter, so the usual change notifications are raised.
                this.SezionaleChiusura = parametriAziendaContabili.SezionaleRateiRisconti;
            }
        }

        /// <summary>
        /// Imposta i parametri specifici dell'azienda di analitica dell'azienda di contabilità o del gestionale che non sono editabili
        /// </summary>
        public void SetParametriAziendaAnalitica(ParametriAziendaAnalitica parametriAziendaAnalitica)
        {
            // se l'anagrafica segue il piano dei conti allora devo sempre controllare i conti imputati nelle
            // registrazioni di ratei e risconti
            this.AnaSegueCOGE = parametriAziendaAnalitica.ANASegueCOGE;
        }

        #region Private Properties
        /// <summary>
        /// Backing fields of the notifying properties; each is written only through its setter so
        /// that changes raise the events.
        /// </summary>
        private short mCodEsercizioChiusura;
        /// <summary>
        /// Range ends are plain strings with no default; null until set.
        /// </summary>
        private string mCodContoDa;
        private string mCodContoA;
        /// <summary>
        /// Defaults to false, meaning an annual close until set otherwise.
        /// </summary>
        private bool mInfrannuali;
        /// <summary>
        /// Defaults to 0, which validation treats as no period chosen.
        /// </summary>
        private short mPeriodo;
        /// <summary>
        /// Holds the value of the infrastructure-group registration type property.
        /// </summary>
        private TipoRegistrazioniInfragruppo mTipoRegistrazioniInfragruppo;
        /// <summary>
        /// DateTime fields start at DateTime default until SetEsercizi or the user sets them.
        /// </summary>
        private System.DateTime mDataRegistrazioneChiusura;
        private System.DateTime mDataCompetenzaChiusura;
        /// <summary>
        /// Null until set; validation treats null like empty.
        /// </summary>
        private string mCausaleChiusura;
        private string mSezionaleChiusura;
        /// <summary>
        /// Filled by SetCommenti or by the user.
        /// </summary>
        private string mCommentoChiusura;

        /// <summary>
        /// 0 until SetEsercizi finds a temporary next year.
        /// </summary>
        private short mCodEsercizioApertura;
        /// <summary>
        /// Reset to DBHelper.NullDateValue by SetEsercizi when the next year is not temporary.
        /// </summary>
        private System.DateTime mDataRegistrazioneApertura;
        /// <summary>
        /// Checked against the next year's range during validation.
        /// </summary>
        private System.DateTime mDataCompetenzaApertura;
        /// <summary>
        /// Required for an annual close only.
        /// </summary>
        private string mCausaleApertura;
        /// <summary>
        /// May be filled from company parameters when empty.
        /// </summary>
        private string mSezionaleApertura;
        /// <summary>
        /// Written by SetCommenti only for an annual close.
        /// </summary>
        private string mCommentoApertura;

        /// <summary>
        /// Backing flags with no logic of their own in this class.
        /// </summary>
        private bool mWarningBloccanti;
        /// <summary>
        /// Set only through GeneraAnalitica so changes are notified.
        /// </summary>
        private bool mGeneraAnalitica;
        /// <summary>
        /// Result tables are stored by reference and replaced as a whole, never modified in this
        /// class.
        /// </summary>
        private TempTable mRigheRateiRiscontiSimulazione;
        /// <summary>
        /// Backing field of RigheRottura.
        /// </summary>
        private TempTable mRigheRottura;

        // esito positivo non con errori
        private TempTable mEsitoPositivo;

        // esito negativo dove contiene dati di supporto che informano l'utente
        // del motivo dell'arresto elaborazione
        private TempTable1N mEsitoNegativo;

        /// <summary>
        /// Drives which texts SetCommenti applies.
        /// </summary>
        private TipoContabilizzazioneRR mTipoContabilizzazione;
        #endregion
    }
}
