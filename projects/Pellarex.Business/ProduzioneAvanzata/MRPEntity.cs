/*
 * Holds the options and working tables of a requirements-analysis run built on
 * AnalisiFabbisogniBaseEntity, and turns them into parameter objects for detail entry and for
 * gantt export and import. The run moves through the six named states that GetEntityStates
 * returns. OnIsValid checks options only in "Impostazioni" and "ListaControllo", reading
 * CurrentState and inherited input flags. Each full property stores into a private field and
 * raises the base changing and changed notifications only when the value differs: by value for
 * scalars and strings, and by reference for tables and lists. The three Genera... methods read
 * this state at the moment they are called, so the tables and lists they use must already be
 * assigned.
 */
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.Produzione;

namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// File di progetto : ProduzioneAvanzata/MRPEntity.cs
    /// </summary>
    [System.Runtime.Serialization.DataContract(Namespace = "http://www.vendor.example/entity")]
    public class MRPEntity : AnalisiFabbisogniBaseEntity
    {
        #region M Members variables

        /// <summary>
        /// Backing field for RigheDettagliUtilizzatiInNettifica. Like the other table fields it
        /// starts null, and its setter compares by reference, so refilling the same table instance
        /// raises no notification.
        /// </summary>
        private Pellarex.EstroAF.TempTable mRigheDettagliUtilizzatiInNettifica;
        private bool mListaControllo;
        private string mCalendarioFabbrica;
        private bool mPropagaCommessaRigheOF;
        private bool mPropagaCentroDiCostoRigheOF;
        /// <summary>
        /// Backing field for the planning end date. The same value becomes DataInizioProgetto in
        /// the gantt export parameters.
        /// </summary>
        private System.DateTime mDataPianificazioneAl;
        private bool mAccorpaPropostePFSL;
        private bool mAccorpaProposteMP;
        private Pellarex.Enum.TipologiaDeterminazioneTempi mTipoDeterminazioneTempi;
        private bool mWarningBloccanti;
        private Pellarex.Enum.TipoCriterioLeadTime mTipoCriterioLeadTime1;
        private Pellarex.Enum.TipoCriterioLeadTime mTipoCriterioLeadTime2;
        private Pellarex.Enum.TipoCriterioLeadTime mTipoCriterioLeadTime3;
        /// <summary>
        /// The four Genera... flags are separate options. The terzista, fornitore and richiesta
        /// acquisto flags each pair with a CodiceProprieta_ string that OnIsValid requires in
        /// "Impostazioni" when the flag is on. GeneraOrdiniProduzioneInterna has no such pair.
        /// </summary>
        private bool mGeneraOrdiniProduzioneInterna;
        private bool mGeneraOrdiniLavorazioneTerzista;
        private bool mGeneraOrdiniFornitore;
        private bool mGeneraRichiestaAcquisto;
        /// <summary>
        /// Fields are grouped by the suffixes _OP, _OLT, _OF and _RDA. Only the _OLT, _OF and _RDA
        /// groups carry a CodiceProprieta string, and the _OP group carries three extra flags
        /// instead.
        /// </summary>
        private bool mNumeraDocumento_OP;
        private bool mRegistraDocumento_OP;
        private bool mPrelievoWIP_OP;
        private bool mValorizzaConsuntivoMP_OP;
        private bool mValorizzaConsuntivoFasi_OP;
        private string mCodiceProprieta_OLT;
        private bool mNumeraDocumento_OLT;
        private bool mRegistraDocumento_OLT;
        private string mCodiceProprieta_OF;
        private bool mNumeraDocumento_OF;
        private bool mRegistraDocumento_OF;
        private string mCodiceProprieta_RDA;
        private bool mNumeraDocumento_RDA;
        private bool mRegistraDocumento_RDA;
        private bool mGeneraOrdiniLavorazionePerFasiEsterne;
        private bool mRaggruppaFasiEsterneConsequenzialiPerTerzista;
        private bool mGeneraNoteRiferimentoDocumenti;
        private bool mGeneraNoteCollegateArticoli;
        private bool mAggiornaPresuntaConsegnaImpegniCliente;
        private bool mAggiornaDettagliFittiziImpegniCliente;
        private bool mNonEseguireElaborazionePerMateriePrime;
        private bool mConsideraCriterioAS;
        private bool mEscludiScortaMinimaZero;
        private Pellarex.Enum.TipoApprovvigionamentoSottoscorta mCriterioApprovigionamentoAS;
        private bool mSalvaPianoProduzione;
        private string mDescrizionePianoProduzione;
        /// <summary>
        /// CollegaTask, TaskMode and the three Esporta... flags are copied into the export
        /// parameters. GeneraGantt is only stored and notified within this class.
        /// </summary>
        private bool mGeneraGantt;
        private bool mCollegaTask;
        private Pellarex.Enum.TipoTaskMode mTaskMode;
        private bool mEsportaOrdiniProduzione;
        private bool mEsportaOrdiniTerzista;
        private bool mEsportaOrdiniFornitore;
        private string mPercorsoNomeFile;
        private bool mSovrascriviFileGantt;
        /// <summary>
        /// EsitoPositivo is a TempTable while EsitoNegativo is a TempTable1N. Because the two types
        /// differ, one result field cannot be assigned to the other.
        /// </summary>
        private Pellarex.EstroAF.TempTable mEsitoPositivo;
        private Pellarex.EstroAF.TempTable1N mEsitoNegativo;
        private Pellarex.EstroAF.TempTable mRigheProposte;
        private Pellarex.EstroAF.TempTable mRigheProposteDettagli;
        private Pellarex.EstroAF.TempTable mRigheProposteLavorazioni;
        /// <summary>
        /// Only the proposals collection is an ObservableList. The two processing collections are
        /// plain Lists, which raise no notification of their own on add or remove; the entity
        /// notifies only when a whole list reference is replaced.
        /// </summary>
        private Pellarex.EstroAF.ObservableList<Pellarex.ProduzioneAvanzata.RigaPropostaAnalisiFabbisogni> mRigheProposteList;
        private System.Collections.Generic.List<Pellarex.ProduzioneAvanzata.RigaPropostaAnalisiFabbisogniLavorazione> mRigheProposteLavorazioniList;
        private System.Collections.Generic.List<Pellarex.Produzione.RigaLavorazioniDistinteBaseAnalisiFabbisogni> mRigheLavorazioniDistinteBasePropostaList;

        #endregion

        #region Constructor

        /// <summary>
        /// The constructor assigns nothing. Until other code sets them, bool fields are false,
        /// strings, tables and lists are null, enum fields hold their zero value, and the date
        /// holds default(DateTime). Any default declared by attributes such as DynamicDate must be
        /// applied outside this constructor.
        /// </summary>
        public MRPEntity()
        {
            
        }

        #endregion

        #region Metodi privati

        /// <summary>
        /// Adds validation messages for the current step after the base class has added its own.
        /// Each check is independent, so one pass can add several messages. For example, in
        /// "Impostazioni" with no input type chosen and a blank calendar, two messages are added.
        /// States other than the two handled cases add nothing here.
        /// </summary>
        protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
        {
            // Runs first, so messages from the base class come ahead of the ones added below in
            // the same list.
            base.OnIsValid(messageList);

            // A C# switch on a string uses ordinal, case-sensitive equality. The case labels must
            // therefore match the names from GetEntityStates exactly, or that state silently skips
            // its checks.
            switch (CurrentState)
            {
                case "Impostazioni":
                    // The four input flags are declared in the base entity, not here. The message
                    // is added only when all four are false; any single true flag is enough to
                    // pass.
                    if (!ImpegniCliente && !PianiMPS && !OrdiniProduzione && !ApprovvigionamentoScorte)
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("Selezionare un tipo di input", -1));
                    }

                    // string.IsNullOrWhiteSpace treats null, empty and blank codes alike, so a
                    // code of three spaces still fails. When GeneraOrdiniLavorazioneTerzista is
                    // false the code is not looked at, and null is accepted.
                    if (this.GeneraOrdiniLavorazioneTerzista && string.IsNullOrWhiteSpace(this.CodiceProprieta_OLT))
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("Impostare la Proprietà Ordine Lavorazione Terzista", -1));
                    }

                    // Same rule for CodiceProprieta_OF: it is checked only when
                    // GeneraOrdiniFornitore is true, and a whitespace-only code fails.
                    if (this.GeneraOrdiniFornitore && string.IsNullOrWhiteSpace(this.CodiceProprieta_OF))
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("Impostare la Proprietà Ordine Fornitore", -1));
                    }

                    // Same rule for CodiceProprieta_RDA, which is checked only when
                    // GeneraRichiestaAcquisto is true.
                    if (this.GeneraRichiestaAcquisto && string.IsNullOrWhiteSpace(this.CodiceProprieta_RDA))
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("Impostare la Proprietà Richiesta di Acquisto", -1));
                    }

                    // The description is required only when the plan is to be saved. With
                    // SalvaPianoProduzione false, an empty or null description passes.
                    if (this.SalvaPianoProduzione && string.IsNullOrWhiteSpace(this.DescrizionePianoProduzione))
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("Impostare la Descrizione del piano di produzione da salvare", -1));
                    }

                    // Unlike the checks above, the calendar is required in this state whatever the
                    // other flags say. The same value is later copied into the gantt export
                    // parameters.
                    if (string.IsNullOrWhiteSpace(this.CalendarioFabbrica))
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("Impostare un calendario di fabbrica", -1));
                    }
                    break;

                case "ListaControllo":
                    // File.Exists returns false for a null, empty or malformed path and for a file
                    // the process cannot access, so those cases add no message. The message
                    // appears only when a file already exists at PercorsoNomeFile and
                    // SovrascriviFileGantt is false. The check runs against the file system of
                    // whichever process performs validation.
                    if (System.IO.File.Exists(this.PercorsoNomeFile) && !this.SovrascriviFileGantt)
                    {
                        messageList.Add(new Pellarex.EstroAF.MessageItem("Impossibile sovrascrivere il file gantt", -1));
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a new list on each call, so a caller that changes the returned list cannot alter
        /// the states seen by later callers.
        /// </summary>
        protected override System.Collections.Generic.List<string> GetEntityStates()
        {
            // These six labels are the complete set of state names. "Impostazioni" and
            // "ListaControllo" must stay identical to the case labels in OnIsValid.
            return new System.Collections.Generic.List<string>() { "Filtri", "Impostazioni", "Selezione", "Simulazione", "ListaControllo", "Esito" };
        }

        #endregion

        #region P Proprietà

        /// <summary>
        /// Fabbisogni modificati dall'usr all'esterno della distibta per diversificare le righe con stesso ID Fabbisogno ma cod.try diverso
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Pellarex.EstroAF.TempTable RigheDettagliUtilizzatiInNettifica
        {
            get
            {
                return this.mRigheDettagliUtilizzatiInNettifica;
            }
            set
            {
                // Compares by reference, not content. Assigning a different table with identical
                // rows raises both notifications, while changing rows inside the current table
                // raises none.
                if (!object.ReferenceEquals(this.mRigheDettagliUtilizzatiInNettifica, value))
                {
                    base.RaiseNotifyPropertyChanging("RigheDettagliUtilizzatiInNettifica");
                    this.mRigheDettagliUtilizzatiInNettifica = value;
                    base.RaiseNotifyPropertyChanged("RigheDettagliUtilizzatiInNettifica");
                }
            }
        }

        /// <summary>
        /// The Column attribute maps this bool to a column named "ListaControllo". That is the same
        /// text as one of the state labels, but it is a separate value stored in its own field.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "ListaControllo")]
        public bool ListaControllo
        {
            get
            {
                return this.mListaControllo;
            }
            set
            {
                if (this.mListaControllo != value)
                {
                    base.RaiseNotifyPropertyChanging("ListaControllo");
                    this.mListaControllo = value;
                    base.RaiseNotifyPropertyChanged("ListaControllo");
                }
            }
        }

        /// <summary>
        /// DataParameter exposes this value under the name CodCalendario in group "Selezione", so
        /// the external name differs from the property name. Renaming the property alone leaves
        /// that external name as it is.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Name = "CodCalendario", Group = "Selezione")]
        public string CalendarioFabbrica
        {
            get
            {
                return this.mCalendarioFabbrica;
            }
            set
            {
                // String inequality compares content, so assigning an equal string raises no
                // notification. Changing null to empty does count as a change, even though both
                // values fail the calendar check in OnIsValid.
                if (this.mCalendarioFabbrica != value)
                {
                    base.RaiseNotifyPropertyChanging("CalendarioFabbrica");
                    this.mCalendarioFabbrica = value;
                    base.RaiseNotifyPropertyChanged("CalendarioFabbrica");
                }
            }
        }

        /// <summary>
        /// Stored and notified like the other flags. Its Column attribute maps it to a column of
        /// the same name, as for PropagaCentroDiCostoRigheOF below.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Column(Name = "PropagaCommessaRigheOF")]
        public bool PropagaCommessaRigheOF
        {
            get
            {
                return this.mPropagaCommessaRigheOF;
            }
            set
            {
                if (this.mPropagaCommessaRigheOF != value)
                {
                    base.RaiseNotifyPropertyChanging("PropagaCommessaRigheOF");
                    this.mPropagaCommessaRigheOF = value;
                    base.RaiseNotifyPropertyChanged("PropagaCommessaRigheOF");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        [Column(Name = "PropagaCentroDiCostoRigheOF")]
        public bool PropagaCentroDiCostoRigheOF
        {
            get
            {
                return this.mPropagaCentroDiCostoRigheOF;
            }
            set
            {
                if (this.mPropagaCentroDiCostoRigheOF != value)
                {
                    base.RaiseNotifyPropertyChanging("PropagaCentroDiCostoRigheOF");
                    this.mPropagaCentroDiCostoRigheOF = value;
                    base.RaiseNotifyPropertyChanged("PropagaCentroDiCostoRigheOF");
                }
            }
        }

        /// <summary>
        /// Auto-properties such as this one skip the changing and changed notifications the full
        /// properties raise. Replacing the gantt result therefore produces no notification.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Pellarex.EstroAF.BinaryResultEntity GanttFile { get; set; }

        /// <summary>
        /// Flag se sono stati aggiornati i valori dei dettagli degli input di produzione: utilizzato per la nettificazione dettagli
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool AggiornamentoInputNonProdotti { get; set; }

        /// <summary>
        /// Also an auto-property, so assigning a new modified-row descriptor raises no
        /// notification.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Pellarex.ProduzioneAvanzata.ProprietaRigaModificataPropostaAnalisiFabbisogni RigaPropostaModificata { get; set; }

        /// <summary>
        /// DynamicDate with default Tomorrow and Required are attributes read outside this class;
        /// the setter accepts any value. DateTime equality compares ticks only, so two values that
        /// differ only in Kind count as equal and raise no notification.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DynamicDate(DefaultValue = DynamicDateValues.Tomorrow)]
        [Required]
        public System.DateTime DataPianificazioneAl
        {
            get
            {
                return this.mDataPianificazioneAl;
            }
            set
            {
                if (this.mDataPianificazioneAl != value)
                {
                    base.RaiseNotifyPropertyChanging("DataPianificazioneAl");
                    this.mDataPianificazioneAl = value;
                    base.RaiseNotifyPropertyChanged("DataPianificazioneAl");
                }
            }
        }

        /// <summary>
        /// Passed on to gantt export as AccorpaPropostePFSL. The sibling AccorpaProposteMP is only
        /// stored and notified within this class.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool AccorpaPropostePFSL
        {
            get
            {
                return this.mAccorpaPropostePFSL;
            }
            set
            {
                if (this.mAccorpaPropostePFSL != value)
                {
                    base.RaiseNotifyPropertyChanging("AccorpaPropostePFSL");
                    this.mAccorpaPropostePFSL = value;
                    base.RaiseNotifyPropertyChanged("AccorpaPropostePFSL");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool AccorpaProposteMP
        {
            get
            {
                return this.mAccorpaProposteMP;
            }
            set
            {
                if (this.mAccorpaProposteMP != value)
                {
                    base.RaiseNotifyPropertyChanging("AccorpaProposteMP");
                    this.mAccorpaProposteMP = value;
                    base.RaiseNotifyPropertyChanged("AccorpaProposteMP");
                }
            }
        }

        /// <summary>
        /// Enum setters compare underlying values, so assigning the current member again raises
        /// nothing.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Pellarex.Enum.TipologiaDeterminazioneTempi TipoDeterminazioneTempi
        {
            get
            {
                return this.mTipoDeterminazioneTempi;
            }
            set
            {
                if (this.mTipoDeterminazioneTempi != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoDeterminazioneTempi");
                    this.mTipoDeterminazioneTempi = value;
                    base.RaiseNotifyPropertyChanged("TipoDeterminazioneTempi");
                }
            }
        }

        /// <summary>
        /// Stored and notified like the other flags. Within this class it does not influence which
        /// OnIsValid messages are produced.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool WarningBloccanti
        {
            get
            {
                return this.mWarningBloccanti;
            }
            set
            {
                if (this.mWarningBloccanti != value)
                {
                    base.RaiseNotifyPropertyChanging("WarningBloccanti");
                    this.mWarningBloccanti = value;
                    base.RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// The three lead-time criteria are independent fields of the same enum, each exposed in
        /// group "Selezione". Nothing here stops the same criterion from being chosen in more than
        /// one of the three slots.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "Selezione")]
        public Pellarex.Enum.TipoCriterioLeadTime TipoCriterioLeadTime1
        {
            get
            {
                return this.mTipoCriterioLeadTime1;
            }
            set
            {
                if (this.mTipoCriterioLeadTime1 != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoCriterioLeadTime1");
                    this.mTipoCriterioLeadTime1 = value;
                    base.RaiseNotifyPropertyChanged("TipoCriterioLeadTime1");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "Selezione")]
        public Pellarex.Enum.TipoCriterioLeadTime TipoCriterioLeadTime2
        {
            get
            {
                return this.mTipoCriterioLeadTime2;
            }
            set
            {
                if (this.mTipoCriterioLeadTime2 != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoCriterioLeadTime2");
                    this.mTipoCriterioLeadTime2 = value;
                    base.RaiseNotifyPropertyChanged("TipoCriterioLeadTime2");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "Selezione")]
        public Pellarex.Enum.TipoCriterioLeadTime TipoCriterioLeadTime3
        {
            get
            {
                return this.mTipoCriterioLeadTime3;
            }
            set
            {
                if (this.mTipoCriterioLeadTime3 != value)
                {
                    base.RaiseNotifyPropertyChanging("TipoCriterioLeadTime3");
                    this.mTipoCriterioLeadTime3 = value;
                    base.RaiseNotifyPropertyChanged("TipoCriterioLeadTime3");
                }
            }
        }

        /// <summary>
        /// Unlike the three generation flags that follow, this one has no matching property code
        /// and no check in OnIsValid.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool GeneraOrdiniProduzioneInterna
        {
            get
            {
                return this.mGeneraOrdiniProduzioneInterna;
            }
            set
            {
                if (this.mGeneraOrdiniProduzioneInterna != value)
                {
                    base.RaiseNotifyPropertyChanging("GeneraOrdiniProduzioneInterna");
                    this.mGeneraOrdiniProduzioneInterna = value;
                    base.RaiseNotifyPropertyChanged("GeneraOrdiniProduzioneInterna");
                }
            }
        }

        /// <summary>
        /// When true, OnIsValid in "Impostazioni" requires CodiceProprieta_OLT to be non-blank.
        /// When false, that code may be anything, including null.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool GeneraOrdiniLavorazioneTerzista
        {
            get
            {
                return this.mGeneraOrdiniLavorazioneTerzista;
            }
            set
            {
                if (this.mGeneraOrdiniLavorazioneTerzista != value)
                {
                    base.RaiseNotifyPropertyChanging("GeneraOrdiniLavorazioneTerzista");
                    this.mGeneraOrdiniLavorazioneTerzista = value;
                    base.RaiseNotifyPropertyChanged("GeneraOrdiniLavorazioneTerzista");
                }
            }
        }

        /// <summary>
        /// Paired with CodiceProprieta_OF in the "Impostazioni" check. Both are exposed in group
        /// "Selezione".
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "Selezione")]
        public bool GeneraOrdiniFornitore
        {
            get
            {
                return this.mGeneraOrdiniFornitore;
            }
            set
            {
                if (this.mGeneraOrdiniFornitore != value)
                {
                    base.RaiseNotifyPropertyChanging("GeneraOrdiniFornitore");
                    this.mGeneraOrdiniFornitore = value;
                    base.RaiseNotifyPropertyChanged("GeneraOrdiniFornitore");
                }
            }
        }

        /// <summary>
        /// Paired with CodiceProprieta_RDA in the "Impostazioni" check. Both are exposed in group
        /// "Selezione".
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "Selezione")]
        public bool GeneraRichiestaAcquisto
        {
            get
            {
                return this.mGeneraRichiestaAcquisto;
            }
            set
            {
                if (this.mGeneraRichiestaAcquisto != value)
                {
                    base.RaiseNotifyPropertyChanging("GeneraRichiestaAcquisto");
                    this.mGeneraRichiestaAcquisto = value;
                    base.RaiseNotifyPropertyChanged("GeneraRichiestaAcquisto");
                }
            }
        }

        /// <summary>
        /// The five _OP settings (numbering, registration, PrelievoWIP_OP and the two valuation
        /// flags) come with no property code. This matches the absence of a code check for
        /// GeneraOrdiniProduzioneInterna.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool NumeraDocumento_OP
        {
            get
            {
                return this.mNumeraDocumento_OP;
            }
            set
            {
                if (this.mNumeraDocumento_OP != value)
                {
                    base.RaiseNotifyPropertyChanging("NumeraDocumento_OP");
                    this.mNumeraDocumento_OP = value;
                    base.RaiseNotifyPropertyChanged("NumeraDocumento_OP");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool RegistraDocumento_OP
        {
            get
            {
                return this.mRegistraDocumento_OP;
            }
            set
            {
                if (this.mRegistraDocumento_OP != value)
                {
                    base.RaiseNotifyPropertyChanging("RegistraDocumento_OP");
                    this.mRegistraDocumento_OP = value;
                    base.RaiseNotifyPropertyChanged("RegistraDocumento_OP");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool PrelievoWIP_OP
        {
            get
            {
                return this.mPrelievoWIP_OP;
            }
            set
            {
                if (this.mPrelievoWIP_OP != value)
                {
                    base.RaiseNotifyPropertyChanging("PrelievoWIP_OP");
                    this.mPrelievoWIP_OP = value;
                    base.RaiseNotifyPropertyChanged("PrelievoWIP_OP");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool ValorizzaConsuntivoMP_OP
        {
            get
            {
                return this.mValorizzaConsuntivoMP_OP;
            }
            set
            {
                if (this.mValorizzaConsuntivoMP_OP != value)
                {
                    base.RaiseNotifyPropertyChanging("ValorizzaConsuntivoMP_OP");
                    this.mValorizzaConsuntivoMP_OP = value;
                    base.RaiseNotifyPropertyChanged("ValorizzaConsuntivoMP_OP");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool ValorizzaConsuntivoFasi_OP
        {
            get
            {
                return this.mValorizzaConsuntivoFasi_OP;
            }
            set
            {
                if (this.mValorizzaConsuntivoFasi_OP != value)
                {
                    base.RaiseNotifyPropertyChanging("ValorizzaConsuntivoFasi_OP");
                    this.mValorizzaConsuntivoFasi_OP = value;
                    base.RaiseNotifyPropertyChanged("ValorizzaConsuntivoFasi_OP");
                }
            }
        }

        /// <summary>
        /// Validated only while GeneraOrdiniLavorazioneTerzista is true. Whitespace-only values
        /// fail that check, but the setter itself stores them unchanged.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "Selezione")]
        public string CodiceProprieta_OLT
        {
            get
            {
                return this.mCodiceProprieta_OLT;
            }
            set
            {
                if (this.mCodiceProprieta_OLT != value)
                {
                    base.RaiseNotifyPropertyChanging("CodiceProprieta_OLT");
                    this.mCodiceProprieta_OLT = value;
                    base.RaiseNotifyPropertyChanged("CodiceProprieta_OLT");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool NumeraDocumento_OLT
        {
            get
            {
                return this.mNumeraDocumento_OLT;
            }
            set
            {
                if (this.mNumeraDocumento_OLT != value)
                {
                    base.RaiseNotifyPropertyChanging("NumeraDocumento_OLT");
                    this.mNumeraDocumento_OLT = value;
                    base.RaiseNotifyPropertyChanged("NumeraDocumento_OLT");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool RegistraDocumento_OLT
        {
            get
            {
                return this.mRegistraDocumento_OLT;
            }
            set
            {
                if (this.mRegistraDocumento_OLT != value)
                {
                    base.RaiseNotifyPropertyChanging("RegistraDocumento_OLT");
                    this.mRegistraDocumento_OLT = value;
                    base.RaiseNotifyPropertyChanged("RegistraDocumento_OLT");
                }
            }
        }

        /// <summary>
        /// Validated only while GeneraOrdiniFornitore is true. Blank values are rejected there, not
        /// here.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "Selezione")]
        public string CodiceProprieta_OF
        {
            get
            {
                return this.mCodiceProprieta_OF;
            }
            set
            {
                if (this.mCodiceProprieta_OF != value)
                {
                    base.RaiseNotifyPropertyChanging("CodiceProprieta_OF");
                    this.mCodiceProprieta_OF = value;
                    base.RaiseNotifyPropertyChanged("CodiceProprieta_OF");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool NumeraDocumento_OF
        {
            get
            {
                return this.mNumeraDocumento_OF;
            }
            set
            {
                if (this.mNumeraDocumento_OF != value)
                {
                    base.RaiseNotifyPropertyChanging("NumeraDocumento_OF");
                    this.mNumeraDocumento_OF = value;
                    base.RaiseNotifyPropertyChanged("NumeraDocumento_OF");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool RegistraDocumento_OF
        {
            get
            {
                return this.mRegistraDocumento_OF;
            }
            set
            {
                if (this.mRegistraDocumento_OF != value)
                {
                    base.RaiseNotifyPropertyChanging("RegistraDocumento_OF");
                    this.mRegistraDocumento_OF = value;
                    base.RaiseNotifyPropertyChanged("RegistraDocumento_OF");
                }
            }
        }

        /// <summary>
        /// Validated only while GeneraRichiestaAcquisto is true. Blank values are rejected there,
        /// not here.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "Selezione")]
        public string CodiceProprieta_RDA
        {
            get
            {
                return this.mCodiceProprieta_RDA;
            }
            set
            {
                if (this.mCodiceProprieta_RDA != value)
                {
                    base.RaiseNotifyPropertyChanging("CodiceProprieta_RDA");
                    this.mCodiceProprieta_RDA = value;
                    base.RaiseNotifyPropertyChanged("CodiceProprieta_RDA");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool NumeraDocumento_RDA
        {
            get
            {
                return this.mNumeraDocumento_RDA;
            }
            set
            {
                if (this.mNumeraDocumento_RDA != value)
                {
                    base.RaiseNotifyPropertyChanging("NumeraDocumento_RDA");
                    this.mNumeraDocumento_RDA = value;
                    base.RaiseNotifyPropertyChanged("NumeraDocumento_RDA");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool RegistraDocumento_RDA
        {
            get
            {
                return this.mRegistraDocumento_RDA;
            }
            set
            {
                if (this.mRegistraDocumento_RDA != value)
                {
                    base.RaiseNotifyPropertyChanging("RegistraDocumento_RDA");
                    this.mRegistraDocumento_RDA = value;
                    base.RaiseNotifyPropertyChanged("RegistraDocumento_RDA");
                }
            }
        }

        /// <summary>
        /// GeneraOrdiniLavorazionePerFasiEsterne and RaggruppaFasiEsterneConsequenzialiPerTerzista
        /// are separate fields. Setting one leaves the other as it was.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool GeneraOrdiniLavorazionePerFasiEsterne
        {
            get
            {
                return this.mGeneraOrdiniLavorazionePerFasiEsterne;
            }
            set
            {
                if (this.mGeneraOrdiniLavorazionePerFasiEsterne != value)
                {
                    base.RaiseNotifyPropertyChanging("GeneraOrdiniLavorazionePerFasiEsterne");
                    this.mGeneraOrdiniLavorazionePerFasiEsterne = value;
                    base.RaiseNotifyPropertyChanged("GeneraOrdiniLavorazionePerFasiEsterne");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool RaggruppaFasiEsterneConsequenzialiPerTerzista
        {
            get
            {
                return this.mRaggruppaFasiEsterneConsequenzialiPerTerzista;
            }
            set
            {
                if (this.mRaggruppaFasiEsterneConsequenzialiPerTerzista != value)
                {
                    base.RaiseNotifyPropertyChanging("RaggruppaFasiEsterneConsequenzialiPerTerzista");
                    this.mRaggruppaFasiEsterneConsequenzialiPerTerzista = value;
                    base.RaiseNotifyPropertyChanged("RaggruppaFasiEsterneConsequenzialiPerTerzista");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool GeneraNoteRiferimentoDocumenti
        {
            get
            {
                return this.mGeneraNoteRiferimentoDocumenti;
            }
            set
            {
                if (this.mGeneraNoteRiferimentoDocumenti != value)
                {
                    base.RaiseNotifyPropertyChanging("GeneraNoteRiferimentoDocumenti");
                    this.mGeneraNoteRiferimentoDocumenti = value;
                    base.RaiseNotifyPropertyChanged("GeneraNoteRiferimentoDocumenti");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool GeneraNoteCollegateArticoli
        {
            get
            {
                return this.mGeneraNoteCollegateArticoli;
            }
            set
            {
                if (this.mGeneraNoteCollegateArticoli != value)
                {
                    base.RaiseNotifyPropertyChanging("GeneraNoteCollegateArticoli");
                    this.mGeneraNoteCollegateArticoli = value;
                    base.RaiseNotifyPropertyChanged("GeneraNoteCollegateArticoli");
                }
            }
        }

        /// <summary>
        /// The two AggiornaDettagli/AggiornaPresunta flags for customer commitments are independent
        /// options, each with its own notification.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool AggiornaPresuntaConsegnaImpegniCliente
        {
            get
            {
                return this.mAggiornaPresuntaConsegnaImpegniCliente;
            }
            set
            {
                if (this.mAggiornaPresuntaConsegnaImpegniCliente != value)
                {
                    base.RaiseNotifyPropertyChanging("AggiornaPresuntaConsegnaImpegniCliente");
                    this.mAggiornaPresuntaConsegnaImpegniCliente = value;
                    base.RaiseNotifyPropertyChanged("AggiornaPresuntaConsegnaImpegniCliente");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool AggiornaDettagliFittiziImpegniCliente
        {
            get
            {
                return this.mAggiornaDettagliFittiziImpegniCliente;
            }
            set
            {
                if (this.mAggiornaDettagliFittiziImpegniCliente != value)
                {
                    base.RaiseNotifyPropertyChanging("AggiornaDettagliFittiziImpegniCliente");
                    this.mAggiornaDettagliFittiziImpegniCliente = value;
                    base.RaiseNotifyPropertyChanged("AggiornaDettagliFittiziImpegniCliente");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool NonEseguireElaborazionePerMateriePrime
        {
            get
            {
                return this.mNonEseguireElaborazionePerMateriePrime;
            }
            set
            {
                if (this.mNonEseguireElaborazionePerMateriePrime != value)
                {
                    base.RaiseNotifyPropertyChanging("NonEseguireElaborazionePerMateriePrime");
                    this.mNonEseguireElaborazionePerMateriePrime = value;
                    base.RaiseNotifyPropertyChanged("NonEseguireElaborazionePerMateriePrime");
                }
            }
        }

        /// <summary>
        /// Carries two DataParameter attributes, so the flag appears in both the "Impostazioni" and
        /// "Selezione" groups. EscludiScortaMinimaZero and CriterioApprovigionamentoAS carry the
        /// same pair.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "Impostazioni"),
        DataParameter(Group = "Selezione")]
        public bool ConsideraCriterioAS
        {
            get
            {
                return this.mConsideraCriterioAS;
            }
            set
            {
                if (this.mConsideraCriterioAS != value)
                {
                    base.RaiseNotifyPropertyChanging("ConsideraCriterioAS");
                    this.mConsideraCriterioAS = value;
                    base.RaiseNotifyPropertyChanged("ConsideraCriterioAS");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "Impostazioni"),
        DataParameter(Group = "Selezione")]
        public bool EscludiScortaMinimaZero
        {
            get
            {
                return this.mEscludiScortaMinimaZero;
            }
            set
            {
                if (this.mEscludiScortaMinimaZero != value)
                {
                    base.RaiseNotifyPropertyChanging("EscludiScortaMinimaZero");
                    this.mEscludiScortaMinimaZero = value;
                    base.RaiseNotifyPropertyChanged("EscludiScortaMinimaZero");
                }
            }
        }

        /// <summary>
        /// Enum option grouped with ConsideraCriterioAS. Its setter does not depend on whether
        /// ConsideraCriterioAS is on.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [DataParameter(Group = "Impostazioni"),
        DataParameter(Group = "Selezione")]
        public Pellarex.Enum.TipoApprovvigionamentoSottoscorta CriterioApprovigionamentoAS
        {
            get
            {
                return this.mCriterioApprovigionamentoAS;
            }
            set
            {
                if (this.mCriterioApprovigionamentoAS != value)
                {
                    base.RaiseNotifyPropertyChanging("CriterioApprovigionamentoAS");
                    this.mCriterioApprovigionamentoAS = value;
                    base.RaiseNotifyPropertyChanged("CriterioApprovigionamentoAS");
                }
            }
        }

        /// <summary>
        /// OnIsValid links this flag to DescrizionePianoProduzione: turning it on makes a blank
        /// description an error in "Impostazioni".
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool SalvaPianoProduzione
        {
            get
            {
                return this.mSalvaPianoProduzione;
            }
            set
            {
                if (this.mSalvaPianoProduzione != value)
                {
                    base.RaiseNotifyPropertyChanging("SalvaPianoProduzione");
                    this.mSalvaPianoProduzione = value;
                    base.RaiseNotifyPropertyChanged("SalvaPianoProduzione");
                }
            }
        }

        /// <summary>
        /// Marked NoTemplate, as are PercorsoNomeFile and SovrascriviFileGantt.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [NoTemplate]
        public string DescrizionePianoProduzione
        {
            get
            {
                return this.mDescrizionePianoProduzione;
            }
            set
            {
                if (this.mDescrizionePianoProduzione != value)
                {
                    base.RaiseNotifyPropertyChanging("DescrizionePianoProduzione");
                    this.mDescrizionePianoProduzione = value;
                    base.RaiseNotifyPropertyChanged("DescrizionePianoProduzione");
                }
            }
        }

        /// <summary>
        /// Stored and notified, but neither validation nor the export and import builders in this
        /// class read it.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool GeneraGantt
        {
            get
            {
                return this.mGeneraGantt;
            }
            set
            {
                if (this.mGeneraGantt != value)
                {
                    base.RaiseNotifyPropertyChanging("GeneraGantt");
                    this.mGeneraGantt = value;
                    base.RaiseNotifyPropertyChanged("GeneraGantt");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        /// <summary>
        /// Indica se per ogni task nel gantt si vogliono anche collegare i task in relazione
        /// </summary>
        public bool CollegaTask
        {
            get
            {
                return this.mCollegaTask;
            }
            set
            {
                if (this.mCollegaTask != value)
                {
                    base.RaiseNotifyPropertyChanging("CollegaTask");
                    this.mCollegaTask = value;
                    base.RaiseNotifyPropertyChanged("CollegaTask");
                }
            }
        }

        /// <summary>
        /// Copied unchanged into the export parameters together with CollegaTask.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Pellarex.Enum.TipoTaskMode TaskMode
        {
            get
            {
                return this.mTaskMode;
            }
            set
            {
                if (this.mTaskMode != value)
                {
                    base.RaiseNotifyPropertyChanging("TaskMode");
                    this.mTaskMode = value;
                    base.RaiseNotifyPropertyChanged("TaskMode");
                }
            }
        }

        /// <summary>
        /// The three Esporta... flags map one-to-one to OrdiniProduzione, OrdiniTerzista and
        /// OrdiniFornitore in the export parameters.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool EsportaOrdiniProduzione
        {
            get
            {
                return this.mEsportaOrdiniProduzione;
            }
            set
            {
                if (this.mEsportaOrdiniProduzione != value)
                {
                    base.RaiseNotifyPropertyChanging("EsportaOrdiniProduzione");
                    this.mEsportaOrdiniProduzione = value;
                    base.RaiseNotifyPropertyChanged("EsportaOrdiniProduzione");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool EsportaOrdiniTerzista
        {
            get
            {
                return this.mEsportaOrdiniTerzista;
            }
            set
            {
                if (this.mEsportaOrdiniTerzista != value)
                {
                    base.RaiseNotifyPropertyChanging("EsportaOrdiniTerzista");
                    this.mEsportaOrdiniTerzista = value;
                    base.RaiseNotifyPropertyChanged("EsportaOrdiniTerzista");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        public bool EsportaOrdiniFornitore
        {
            get
            {
                return this.mEsportaOrdiniFornitore;
            }
            set
            {
                if (this.mEsportaOrdiniFornitore != value)
                {
                    base.RaiseNotifyPropertyChanging("EsportaOrdiniFornitore");
                    this.mEsportaOrdiniFornitore = value;
                    base.RaiseNotifyPropertyChanged("EsportaOrdiniFornitore");
                }
            }
        }

        /// <summary>
        /// The same path is used three ways: it is checked for an existing file in
        /// "ListaControllo", and copied into both the export and the import parameter objects.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [NoTemplate]
        public string PercorsoNomeFile
        {
            get
            {
                return this.mPercorsoNomeFile;
            }
            set
            {
                if (this.mPercorsoNomeFile != value)
                {
                    base.RaiseNotifyPropertyChanging("PercorsoNomeFile");
                    this.mPercorsoNomeFile = value;
                    base.RaiseNotifyPropertyChanged("PercorsoNomeFile");
                }
            }
        }

        /// <summary>
        /// Consulted only together with File.Exists on PercorsoNomeFile. When no file exists at
        /// that path, its value makes no difference to validation.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [NoTemplate]
        public bool SovrascriviFileGantt
        {
            get
            {
                return this.mSovrascriviFileGantt;
            }
            set
            {
                if (this.mSovrascriviFileGantt != value)
                {
                    base.RaiseNotifyPropertyChanging("SovrascriviFileGantt");
                    this.mSovrascriviFileGantt = value;
                    base.RaiseNotifyPropertyChanged("SovrascriviFileGantt");
                }
            }
        }

        /// <summary>
        /// Compared by reference, as with the other tables. Filling rows into the current table
        /// raises no notification.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Pellarex.EstroAF.TempTable EsitoPositivo
        {
            get 
            { 
                return this.mEsitoPositivo; 
            }
            set
            {
                if(!object.ReferenceEquals(this.mEsitoPositivo, value))
                {
                    base.RaiseNotifyPropertyChanging("EsitoPositivo");
                    this.mEsitoPositivo = value;
                    base.RaiseNotifyPropertyChanged("EsitoPositivo");
                }
            }
        }

        /// <summary>
        /// Typed as TempTable1N, unlike EsitoPositivo, and replaced by reference in the same way.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Pellarex.EstroAF.TempTable1N EsitoNegativo
        {
            get 
            { 
                return this.mEsitoNegativo; 
            }
            set
            {
                if (!object.ReferenceEquals(this.mEsitoNegativo, value))
                {
                    base.RaiseNotifyPropertyChanging("EsitoNegativo");
                    this.mEsitoNegativo = value;
                    base.RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }
        #endregion
        #region Metodi custom
        /// <summary>
        /// Builds a new detail parameter object for one proposal row, mixing values from the row
        /// with settings of the whole run. It dereferences the argument and RigheProposteDettagli
        /// without checks, so a null row or an unassigned detail table throws
        /// NullReferenceException. Each call returns a fresh object and changes nothing on the
        /// entity.
        /// </summary>
        public Pellarex.Common.ParametriDettagliAnalisiFabbisogni GeneraParametriDettagliProposte(Pellarex.ProduzioneAvanzata.RigaPropostaAnalisiFabbisogni rigaProposteAnalisiFabbisogni)
        {
            // Only the detail table's name is passed on, not the TempTable instance, so the
            // receiver must locate the table by that name.
            Pellarex.Common.ParametriDettagliAnalisiFabbisogni paramDettagli = new Pellarex.Common.ParametriDettagliAnalisiFabbisogni() { TabellaDettagliProposte = this.RigheProposteDettagli.TableName };

            // Rows produced by external processing get read-only details. The same flag also
            // chooses which id becomes IdFabbisognoProposta below.
            paramDettagli.IsReadOnly = rigaProposteAnalisiFabbisogni.IsPropostaGenerataDaLavorazioneEsterna;
            // The family is derived from the row's document type through a utility call, not
            // copied from the row.
            paramDettagli.TipoFamiglia = Pellarex.Common.UtilityGestionale.TipoFamiglia(rigaProposteAnalisiFabbisogni.TipoDocumento);
            // These three flags are set true for every row, whatever its type.
            paramDettagli.FromMorphing = true;
            paramDettagli.FromImportazione = true;
            paramDettagli.FromMorphingGenerazioneOrdini = true;

            // Example: a row with IsPropostaGenerataDaLavorazioneEsterna true, IdPropostaLink 7
            // and IdProposta 12 yields IdFabbisognoProposta 7. With the flag false, the same row
            // yields 12.
            if (rigaProposteAnalisiFabbisogni.IsPropostaGenerataDaLavorazioneEsterna)
            {
                paramDettagli.IdFabbisognoProposta = rigaProposteAnalisiFabbisogni.IdPropostaLink;   //Evitiamo di caricare dettagli proposta indotti da lavorazione
            }
            else
            {
                paramDettagli.IdFabbisognoProposta = rigaProposteAnalisiFabbisogni.IdProposta;
            }

            paramDettagli.TipoDocumento = rigaProposteAnalisiFabbisogni.TipoDocumento;
            paramDettagli.IdDocumento = rigaProposteAnalisiFabbisogni.IdDocumento;
            // The registration date is the inherited DataCalcolo, the same for every row of the
            // run, not a date taken from the row.
            paramDettagli.DataRegistrazione = this.DataCalcolo;
            paramDettagli.IdRiga = rigaProposteAnalisiFabbisogni.IdRiga;
            paramDettagli.Articolo = rigaProposteAnalisiFabbisogni.CodiceFiglio;
            // Both quantity fields get the proposed quantity unchanged, and the conversion factor
            // travels as a separate field. Example: QuantitaProposta 10 with FattoreConversione 2
            // gives Quantita 10 and QuantitaBase 10.
            paramDettagli.Quantita = rigaProposteAnalisiFabbisogni.QuantitaProposta;
            paramDettagli.QuantitaBase = rigaProposteAnalisiFabbisogni.QuantitaProposta;
            paramDettagli.FattoreConversione = rigaProposteAnalisiFabbisogni.FattoreConversione;
            paramDettagli.UnitaMisura = rigaProposteAnalisiFabbisogni.UnitaMisura;
            paramDettagli.UnitaMisuraBase = rigaProposteAnalisiFabbisogni.UnitaMisuraBase;
           
            // The causale and its two flags come from the entity's CausaleCaricoPF values, so
            // every proposal row of the run gets the same causale. The deposit below comes from
            // each row instead.
            paramDettagli.Causale1 = this.CausaleCaricoPF;
            paramDettagli.Causale1_MovimentoDaDepositoADeposito = this.CausaleCaricoPF_MovimentoDaDepositoADeposito;
            paramDettagli.Causale1_FlagQtaDisponibile = this.CausaleCaricoPF_FlagQtaDisponibile;

            // The deposit and its location settings are taken per row, so two rows of the same run
            // can target different deposits.
            paramDettagli.Deposito1 = rigaProposteAnalisiFabbisogni.Deposito;
            paramDettagli.Deposito1_GestisceUbicazioni = rigaProposteAnalisiFabbisogni.Deposito_GestisceUbicazioni;
            paramDettagli.Deposito1_NumeroCoordinate = rigaProposteAnalisiFabbisogni.Deposito_NumeroCoordinate;

            // Lot settings are copied field by field from row properties of the same names, with
            // no defaults applied.
            paramDettagli.GestitoLotti = rigaProposteAnalisiFabbisogni.GestitoLotti;
            paramDettagli.LottiAutomatici = rigaProposteAnalisiFabbisogni.LottiAutomatici;
            paramDettagli.LottiCaricoAutomatico = rigaProposteAnalisiFabbisogni.LottiCaricoAutomatico;
            paramDettagli.LottiScaricoAutomatico = rigaProposteAnalisiFabbisogni.LottiScaricoAutomatico;
            paramDettagli.GeneraCodiceLottoPreSalvataggio = rigaProposteAnalisiFabbisogni.GeneraCodiceLottoPreSalvataggio;
            paramDettagli.ClasseNumerazioneLotti = rigaProposteAnalisiFabbisogni.ClasseNumerazioneLotti;
            
            // Serial-number settings are copied from the row in the same way as the lot settings.
            paramDettagli.GestitoMatricole = rigaProposteAnalisiFabbisogni.GestitoMatricole;
            paramDettagli.MatricoleAutomatiche = rigaProposteAnalisiFabbisogni.MatricoleAutomatiche;
            paramDettagli.MatricoleCaricoAutomatico = rigaProposteAnalisiFabbisogni.MatricoleCaricoAutomatico;
            paramDettagli.MatricoleScaricoAutomatico = rigaProposteAnalisiFabbisogni.MatricoleScaricoAutomatico;
            paramDettagli.MatricolaEsterna = rigaProposteAnalisiFabbisogni.MatricolaEsterna;
            paramDettagli.MatricolaEsternaObbligatoria = rigaProposteAnalisiFabbisogni.MatricolaEsterna;
            paramDettagli.GeneraCodiceMatricolaPreSalvataggio = rigaProposteAnalisiFabbisogni.GeneraCodiceMatricolaPreSalvataggio;
            paramDettagli.ClasseNumerazioneMatricole = rigaProposteAnalisiFabbisogni.ClasseNumerazioneMatricole;
            
            // Mandatory-detail and automatic-detail flags come from the row, as do the variant
            // settings that follow.
            paramDettagli.DettagliMovimentazioneObbligatori = rigaProposteAnalisiFabbisogni.DettagliMovimentazioneObbligatori;
            paramDettagli.CaricaDettagliAutomatici = rigaProposteAnalisiFabbisogni.CaricaDettagliAutomatici;

            paramDettagli.GestitoVarianti = rigaProposteAnalisiFabbisogni.GestitoVarianti;
            paramDettagli.NumeroVarianti = rigaProposteAnalisiFabbisogni.NumeroVarianti;

            // The linked-document fields repeat the row's own document id, row id and document
            // type already set above, so the detail points back to the same document row.
            paramDettagli.IdDocumentoCollegato = rigaProposteAnalisiFabbisogni.IdDocumento;
            paramDettagli.IdRigaDocumentoCollegata = rigaProposteAnalisiFabbisogni.IdRiga;
            paramDettagli.TipoDocumentoCollegato = rigaProposteAnalisiFabbisogni.TipoDocumento;

            return paramDettagli;
        }

        /// <summary>
        /// Builds gantt export parameters from the current options and a snapshot of the proposal,
        /// structure and requirement rows. ToList copies each collection into a new List, so later
        /// adds or removes on the entity do not change the export, but the row objects themselves
        /// are shared. A null collection makes ToList throw ArgumentNullException.
        /// </summary>
        public Pellarex.ProduzioneAvanzata.EsportaGanttParamEntity GeneraParametriExportProject()
        {
            var entityParamExportGantt = new Pellarex.ProduzioneAvanzata.EsportaGanttParamEntity()
            {
                PercorsoNomeFile = this.PercorsoNomeFile,
                OrdiniProduzione = this.EsportaOrdiniProduzione,
                OrdiniTerzista = this.EsportaOrdiniTerzista,
                OrdiniFornitore = this.EsportaOrdiniFornitore,

                TaskMode = this.TaskMode,
                CollegaTask = this.CollegaTask, 
                
                RigheProposte = this.RigheProposteList.ToList(),
                RigheStruttureDistinteBase = this.RigheStruttureDistinteBaseList.ToList(),
                RigheFabbisongni = this.RigheFabbisogniList.ToList(),
                CalendarioFabbrica = this.CalendarioFabbrica,
                
                AccorpaPropostePFSL = this.AccorpaPropostePFSL,
                
                DataInizioProgetto = this.DataPianificazioneAl

            };

            return entityParamExportGantt;
        }

        /// <summary>
        /// Builds import parameters that reuse PercorsoNomeFile, copy only the proposal rows, and
        /// set FromPianoProduzione to false. The proposal list is copied with ToList as in the
        /// export builder, with rows shared, and a null RigheProposteList throws
        /// ArgumentNullException.
        /// </summary>
        public Pellarex.ProduzioneAvanzata.ImportaGanttParamEntity GeneraParametriImportProject()
        {
            var entityParamImportGantt = new Pellarex.ProduzioneAvanzata.ImportaGanttParamEntity()
            {
                PercorsoNomeFile = this.PercorsoNomeFile,
                FromPianoProduzione = false,

                RigheProposte = this.RigheProposteList.ToList()
            };

            return entityParamImportGantt;
        }
        #endregion
        #region ITempTable
        /// <summary>
        /// TempTable che rappresenta una temptable ProduzioneAvanzata.RigaPropostaAnalisiFabbisogni
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Pellarex.EstroAF.TempTable RigheProposte
        {
            // Holds the proposals as a TempTable, alongside RigheProposteList, which holds them as
            // typed objects. This setter replaces only the table reference.
            get
            {
                return this.mRigheProposte;
            }
            set
            {
                if (!object.ReferenceEquals(this.mRigheProposte, value))
                {
                    base.RaiseNotifyPropertyChanging("RigheProposte");
                    this.mRigheProposte = value;
                    base.RaiseNotifyPropertyChanged("RigheProposte");
                }
            }
        }

        /// <summary>
        /// GeneraParametriDettagliProposte reads this table's TableName, so it must be assigned
        /// before that method runs.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Pellarex.EstroAF.TempTable RigheProposteDettagli
        {
            get
            {
                return this.mRigheProposteDettagli;
            }
            set
            {
                if (!object.ReferenceEquals(this.mRigheProposteDettagli, value))
                {
                    base.RaiseNotifyPropertyChanging("RigheProposteDettagli");
                    this.mRigheProposteDettagli = value;
                    base.RaiseNotifyPropertyChanged("RigheProposteDettagli");
                }
            }
        }

        /// <summary>
        /// Table form of the proposal processing rows. RigheProposteLavorazioniList holds them as
        /// typed objects.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Pellarex.EstroAF.TempTable RigheProposteLavorazioni
        {
            get
            {
                return this.mRigheProposteLavorazioni;
            }
            set
            {
                if (!object.ReferenceEquals(this.mRigheProposteLavorazioni, value))
                {
                    base.RaiseNotifyPropertyChanging("RigheProposteLavorazioni");
                    this.mRigheProposteLavorazioni = value;
                    base.RaiseNotifyPropertyChanged("RigheProposteLavorazioni");
                }
            }
        }


        /// <summary>
        /// TableLinkedProperty
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Pellarex.EstroAF.ObservableList<Pellarex.ProduzioneAvanzata.RigaPropostaAnalisiFabbisogni> RigheProposteList
        {
            // Source for both gantt builders, each of which takes its own ToList copy. Replacing
            // the list after building does not affect parameter objects already returned.
            get
            {
                return this.mRigheProposteList;
            }
            set
            {
                if (!object.ReferenceEquals(this.mRigheProposteList, value))
                {
                    base.RaiseNotifyPropertyChanging("RigheProposteList");
                    this.mRigheProposteList = value;
                    base.RaiseNotifyPropertyChanged("RigheProposteList");
                }
            }
        }


        /// <summary>
        /// TableLinkedProperty
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<Pellarex.ProduzioneAvanzata.RigaPropostaAnalisiFabbisogniLavorazione> RigheProposteLavorazioniList
        {
            // Replaced by reference. Adding to or removing from the current list in place raises
            // no notification from this setter.
            get
            {
                return this.mRigheProposteLavorazioniList;
            }
            set
            {
                if (!object.ReferenceEquals(this.mRigheProposteLavorazioniList, value))
                {
                    base.RaiseNotifyPropertyChanging("RigheProposteLavorazioniList");
                    this.mRigheProposteLavorazioniList = value;
                    base.RaiseNotifyPropertyChanged("RigheProposteLavorazioniList");
                }
            }
        }

        /// <summary>
        /// TableLinkedProperty
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<Pellarex.Produzione.RigaLavorazioniDistinteBaseAnalisiFabbisogni> RigheLavorazioniDistinteBasePropostaList
        {
            // A plain List of bill-of-materials processing rows from the Produzione namespace,
            // replaced by reference like the other lists.
            get
            {
                return this.mRigheLavorazioniDistinteBasePropostaList;
            }
            set
            {
                if (!object.ReferenceEquals(this.mRigheLavorazioniDistinteBasePropostaList, value))
                {
                    base.RaiseNotifyPropertyChanging("RigheLavorazioniDistinteBasePropostaList");
                    this.mRigheLavorazioniDistinteBasePropostaList = value;
                    base.RaiseNotifyPropertyChanged("RigheLavorazioniDistinteBasePropostaList");
                }
            }
        }

        /// <summary>
        /// TableLinkedProperty
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<Pellarex.Produzione.RigaEccezioni> CalendarioFabbricaRigheEccezioni { get; set; }

        /// <summary>
        /// TableLinkedProperty
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.List<Pellarex.Produzione.RigaInclusioni> CalendarioFabbricaRigheInclusioni { get; set; }

        #endregion
    }
}
