/*
 * Holds the settings and result tables of a multi-step wizard that records depreciation quotas,
 * moving through the states Filtri, Impostazioni, Simulazione, ListaControllo and Esito. OnIsValid
 * checks the fields that belong to the current state. ImpostaValoriInfrannuali switches every
 * posting default between annual mode and infra-annual mode, and in infra-annual mode it calls
 * ImpostaDateCompetenzaRegistrazione to derive both dates from Periodo. Each notifying property
 * raises its changing and changed events only when the stored value really differs. The plain
 * auto-properties at the end carry defaults from the fiscal year and company setup.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Cespiti
{
    /// <summary>
    /// Only members marked DataMember are serialized, so the state crosses the wire through the
    /// public properties and not through the m-prefixed fields. The contract namespace must stay
    /// the same on both sides for serialized data to match.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ContabilizzazioneQuoteEntity : AbstractWizardEntity
    {
        #region campi

        /// <summary>
        /// Backing fields for the notifying properties below. Write through the property, not the
        /// field, or no change notification is raised.
        /// </summary>
        private short mEsercizio;
        private Boolean mInfrannuali;
        private Int16 mPeriodo;
        private Boolean mGeneraAnalitica;
        private Boolean mDettagliCdc;
        private String mCodCausaleAnaliticaCosti;
        private String mCentrodiCostoCosti;
        private String mSottoCdcCosti;
        private String mCommessa;
        private String mSottoCommessa;

        private DateTime mDataRegistrazione;
        private DateTime mDataCompetenza;
        private String mProprieta;
        private String mSezionaleContabile;
        private String mCausaleContabile;
        private String mCommentoPrimaNota;
        private String mClasseCespite;
        private String mCausaleAmmortamento;
        private String mCausaleAmmortamentoFinanziario;
        private String mCausaleQuotaPersa;
        private String mCommentoMovimento;

        private Boolean mAccorpaCategoria;
        private Boolean mWarningBloccanti;

        /// <summary>
        /// Row sets that belong to the entity. Their setters compare by reference, so changing rows
        /// inside the same table instance raises no property notification.
        /// </summary>
        private TempTable mRigheQuote;
        private TempTable mRigheMovimentiCreati;
        private TempTable1N mEsitoNegativo;

        #endregion

        /// <summary>
        /// All fields keep their defaults: false, 0, null strings and default(DateTime). Validation
        /// uses IsNullOrWhiteSpace, so a string that was never set counts as missing.
        /// </summary>
        public ContabilizzazioneQuoteEntity()
        {
        }

        /// <summary>
        /// Base checks run first, then the checks for the current state are added to the same list.
        /// Each failure is an Error tied to a field name.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // The case labels must match the names returned by GetEntityStates exactly.
            // Simulazione, ListaControllo and Esito add no checks beyond the base ones.
            switch (CurrentState)
            {
                case "Filtri":
                    // Periodo 0 means no period was chosen, and that only matters in infra-annual
                    // mode. In annual mode ImpostaValoriInfrannuali forces Periodo to 0 anyway.
                    if (Infrannuali && Periodo == 0)
                        messageList.Add(new MessageItem("Indicare il Periodo di Elaborazione", -1, "Periodo", MessageType.Error));
                    break;
                case "Impostazioni":
                    // DBHelper.IsNullDate decides what counts as an empty date here, so a field
                    // left at default(DateTime) is judged by that helper.
                    if (DBHelper.IsNullDate(DataRegistrazione))
                        messageList.Add(new MessageItem("Compilare la Data Registrazione", -1, "DataRegistrazione", MessageType.Error));
                    if (DBHelper.IsNullDate(DataCompetenza))
                        messageList.Add(new MessageItem("Compilare la Data Competenza", -1, "DataCompetenza", MessageType.Error));
                    if (string.IsNullOrWhiteSpace(Proprieta))
                        messageList.Add(new MessageItem("Compilare la Proprietà della Prima Nota Contabile", -1, "Proprietà", MessageType.Error));
                    if (string.IsNullOrWhiteSpace(SezionaleContabile))
                        messageList.Add(new MessageItem("Compilare il Sezionale della Prima Nota Contabile", -1, "SezionaleContabile", MessageType.Error));
                    // The asset numbering class is required only in annual mode. This matches
                    // ImpostaValoriInfrannuali, which clears ClasseCespite in infra-annual mode
                    // and fills it from ClasseCespiteDefault otherwise.
                    if (string.IsNullOrWhiteSpace(ClasseCespite) && !Infrannuali)
                        messageList.Add(new MessageItem("Compilare il Classe Numerazione del Movimento Cespite", -1, "ClasseCespite", MessageType.Error));
                    break;
            }
        }

        /// <summary>
        /// Sets DataCompetenza and DataRegistrazione to the same value:
        /// DateUtility.UltimoGiornoMese for month Periodo, in the calendar year where that month
        /// falls inside the fiscal year. The caller must pass a non-null year and a nonzero
        /// Periodo, which is why ImpostaValoriInfrannuali checks Periodo first.
        /// </summary>
        public void ImpostaDateCompetenzaRegistrazione(Esercizio esercizioEDI)
        {
            // When the fiscal year lies within one calendar year, the end year is the only year it
            // can be.
            if (esercizioEDI.DataInizio.Year == esercizioEDI.DataFine.Year)
            {
                DataCompetenza = DateUtility.UltimoGiornoMese(Periodo, esercizioEDI.DataFine.Year);
                DataRegistrazione = DateUtility.UltimoGiornoMese(Periodo, esercizioEDI.DataFine.Year);
            }
            else
            if (Periodo <= esercizioEDI.DataFine.Month)
            {
                // For a fiscal year that runs from July of year Y to June of year Y+1, Periodo 3
                // is at most 6, so the month falls in the later part of the year and uses Y+1.
                DataCompetenza = DateUtility.UltimoGiornoMese(Periodo, esercizioEDI.DataFine.Year);
                DataRegistrazione = DateUtility.UltimoGiornoMese(Periodo, esercizioEDI.DataFine.Year);
            }
            else
            {
                // Same example with Periodo 9: 9 is greater than 6, so the month falls before the
                // calendar year changes and the start year Y is used.
                DataCompetenza = DateUtility.UltimoGiornoMese(Periodo, esercizioEDI.DataInizio.Year);
                DataRegistrazione = DateUtility.UltimoGiornoMese(Periodo, esercizioEDI.DataInizio.Year);
            }
        }

        /// <summary>
        /// Switches every posting default to match Infrannuali and overwrites whatever the user
        /// entered before. Call it again after Infrannuali, Esercizio or Periodo change. In annual
        /// mode it reads DataFineEsercizio and ClasseCespiteDefault, so those must be set first.
        /// </summary>
        public void ImpostaValoriInfrannuali(Esercizio esercizioEDI, string sezionaleContabile)
        {
            if (Infrannuali == true)
            {
                // In infra-annual mode the journal is left blank for the user to choose. The
                // annual default passed in is not applied.
                SezionaleContabile = string.Empty;
                // The dates are derived only once both the year and the period are known.
                // Otherwise they keep their previous values.
                if (Esercizio != 0 && Periodo != 0)
                    ImpostaDateCompetenzaRegistrazione(esercizioEDI);
                // Infra-annual mode clears the asset movement settings: comment, class and all
                // three reasons. CausaleContabile is not touched and keeps its previous value.
                CommentoPrimaNota = new TextItem("Rilevazione Quote Ammortamento Infrannuali", -1).ToString();
                CommentoMovimento = String.Empty;
                ClasseCespite = string.Empty;
                CausaleAmmortamento = string.Empty;
                CausaleAmmortamentoFinanziario = string.Empty;
                CausaleQuotaPersa = String.Empty;
            }
            else
            {
                // Annual mode takes the journal from the caller and posts at the end of the fiscal
                // year.
                SezionaleContabile = sezionaleContabile;
                // Resetting Periodo keeps the Filtri check from applying to a stale period once
                // Infrannuali is later switched on.
                Periodo = 0;
                DataCompetenza = DataFineEsercizio;
                DataRegistrazione = DataFineEsercizio;
                CommentoPrimaNota = new TextItem("Rilevazione Quote Ammortamento", -1).ToString();
                CommentoMovimento = new TextItem("Rilevazione Quote Ammortamento", -1).ToString();
                ClasseCespite = ClasseCespiteDefault;
                // Fixed reason codes for annual mode. Every call puts back these values, even ones
                // the user had changed.
                CausaleAmmortamento = "QAMM";
                CausaleAmmortamentoFinanziario = "QAMF";
                CausaleContabile = "AMM";
                CausaleQuotaPersa = "QPERSA";
            }
        }

        /// <summary>
        /// The wizard steps, in order. OnIsValid matches CurrentState against these exact strings,
        /// so a rename here must be repeated there.
        /// </summary>
        protected override List<string> GetEntityStates()
        {
            return new List<string> { "Filtri", 
                "Impostazioni",
                "Simulazione", "ListaControllo", 
                "Esito" };
        }

        #region proprietà di business

        /// <summary>
        /// Every notifying property follows this pattern: compare, raise changing, store, raise
        /// changed. Assigning the current value does nothing and raises no events.
        /// </summary>
        [DataMember]
        [Required(Title = "Esercizio")]
        [DataParameter(Group = "Filtri")]
        public short Esercizio
        {
            get { return mEsercizio; }
            set
            {
                if (mEsercizio != value)
                {
                    RaiseNotifyPropertyChanging("Esercizio");
                    mEsercizio = value;
                    RaiseNotifyPropertyChanged("Esercizio");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public Boolean Infrannuali
        {
            get { return mInfrannuali; }
            set
            {
                if (mInfrannuali != value)
                {
                    RaiseNotifyPropertyChanging("Infrannuali");
                    mInfrannuali = value;
                    RaiseNotifyPropertyChanged("Infrannuali");
                }
            }
        }

        /// <summary>
        /// Compared with DataFine.Month and passed to UltimoGiornoMese as a month. A value of 0
        /// means no period and keeps ImpostaValoriInfrannuali from deriving the dates.
        /// </summary>
        [DataMember]
        public Int16 Periodo
        {
            get { return mPeriodo; }
            set
            {
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        [DataMember]
        public Boolean GeneraAnalitica
        {
            get { return mGeneraAnalitica; }
            set
            {
                if (mGeneraAnalitica != value)
                {
                    RaiseNotifyPropertyChanging("GeneraAnalitica");
                    mGeneraAnalitica = value;
                    RaiseNotifyPropertyChanged("GeneraAnalitica");
                }
            }
        }

        [DataMember]
        public Boolean DettagliCdc
        {
            get { return mDettagliCdc; }
            set
            {
                if (mDettagliCdc != value)
                {
                    RaiseNotifyPropertyChanging("DettagliCdc");
                    mDettagliCdc = value;
                    RaiseNotifyPropertyChanged("DettagliCdc");
                }
            }
        }

        [DataMember]
        public String CodCausaleAnaliticaCosti
        {
            get { return mCodCausaleAnaliticaCosti; }
            set
            {
                if (mCodCausaleAnaliticaCosti != value)
                {
                    RaiseNotifyPropertyChanging("CodCausaleAnaliticaCosti");
                    mCodCausaleAnaliticaCosti = value;
                    RaiseNotifyPropertyChanged("CodCausaleAnaliticaCosti");
                }
            }
        }

        [DataMember]
        public String CentrodiCostoCosti
        {
            get { return mCentrodiCostoCosti; }
            set
            {
                if (mCentrodiCostoCosti != value)
                {
                    RaiseNotifyPropertyChanging("CentrodiCostoCosti");
                    mCentrodiCostoCosti = value;
                    RaiseNotifyPropertyChanged("CentrodiCostoCosti");
                }
            }
        }

        [DataMember]
        public String SottoCdcCosti
        {
            get { return mSottoCdcCosti; }
            set
            {
                if (mSottoCdcCosti != value)
                {
                    RaiseNotifyPropertyChanging("SottoCdcCosti");
                    mSottoCdcCosti = value;
                    RaiseNotifyPropertyChanged("SottoCdcCosti");
                }
            }
        }

        [DataMember]
        public String Commessa
        {
            get { return mCommessa; }
            set
            {
                if (mCommessa != value)
                {
                    RaiseNotifyPropertyChanging("Commessa");
                    mCommessa = value;
                    RaiseNotifyPropertyChanged("Commessa");
                }
            }
        }

        [DataMember]
        public String SottoCommessa
        {
            get { return mSottoCommessa; }
            set
            {
                if (mSottoCommessa != value)
                {
                    RaiseNotifyPropertyChanging("SottoCommessa");
                    mSottoCommessa = value;
                    RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
        }

        /// <summary>
        /// Filled by ImpostaValoriInfrannuali or ImpostaDateCompetenzaRegistrazione, always with
        /// the same value as DataCompetenza. It can then be edited on its own.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Filtri")]
        public DateTime DataRegistrazione
        {
            get { return mDataRegistrazione; }
            set
            {
                if (mDataRegistrazione != value)
                {
                    RaiseNotifyPropertyChanging("DataRegistrazione");
                    mDataRegistrazione = value;
                    RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public DateTime DataCompetenza
        {
            get { return mDataCompetenza; }
            set
            {
                if (mDataCompetenza != value)
                {
                    RaiseNotifyPropertyChanging("DataCompetenza");
                    mDataCompetenza = value;
                    RaiseNotifyPropertyChanged("DataCompetenza");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public String Proprieta
        {
            get { return mProprieta; }
            set
            {
                if (mProprieta != value)
                {
                    RaiseNotifyPropertyChanging("Proprieta");
                    mProprieta = value;
                    RaiseNotifyPropertyChanged("Proprieta");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public String SezionaleContabile
        {
            get { return mSezionaleContabile; }
            set
            {
                if (mSezionaleContabile != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleContabile");
                    mSezionaleContabile = value;
                    RaiseNotifyPropertyChanged("SezionaleContabile");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public String CausaleContabile
        {
            get { return mCausaleContabile; }
            set
            {
                // For strings, object.Equals and != both compare by value and both treat null
                // safely, so this guard behaves like the != used by the earlier string properties.
                if (!object.Equals(mCausaleContabile, value))
                {
                    RaiseNotifyPropertyChanging("CausaleContabile");
                    mCausaleContabile = value;
                    RaiseNotifyPropertyChanged("CausaleContabile");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        [StringLen(50)]
        public String CommentoPrimaNota
        {
            get { return mCommentoPrimaNota; }
            set
            {
                if (!object.Equals(mCommentoPrimaNota, value))
                {
                    RaiseNotifyPropertyChanging("CommentoPrimaNota");
                    mCommentoPrimaNota = value;
                    RaiseNotifyPropertyChanged("CommentoPrimaNota");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public string ClasseCespite
        {
            get { return mClasseCespite; }
            set
            {
                if (!Object.Equals(mClasseCespite, value))
                {
                    RaiseNotifyPropertyChanging("ClasseCespite");
                    mClasseCespite = value;
                    RaiseNotifyPropertyChanged("ClasseCespite");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public String CausaleAmmortamento
        {
            get { return mCausaleAmmortamento; }
            set
            {
                if (!object.Equals(mCausaleAmmortamento, value))
                {
                    RaiseNotifyPropertyChanging("CausaleAmmortamento");
                    mCausaleAmmortamento = value;
                    RaiseNotifyPropertyChanged("CausaleAmmortamento");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public String CausaleAmmortamentoFinanziario
        {
            get { return mCausaleAmmortamentoFinanziario; }
            set
            {
                if (!object.Equals(mCausaleAmmortamentoFinanziario, value))
                {
                    RaiseNotifyPropertyChanging("CausaleAmmortamentoFinanziario");
                    mCausaleAmmortamentoFinanziario = value;
                    RaiseNotifyPropertyChanged("CausaleAmmortamentoFinanziario");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public String CausaleQuotaPersa
        {
            get { return mCausaleQuotaPersa; }
            set
            {
                if (!object.Equals(mCausaleQuotaPersa, value))
                {
                    RaiseNotifyPropertyChanging("CausaleQuotaPersa");
                    mCausaleQuotaPersa = value;
                    RaiseNotifyPropertyChanged("CausaleQuotaPersa");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        [StringLen(50)]
        public String CommentoMovimento
        {
            get { return mCommentoMovimento; }
            set
            {
                if (!object.Equals(mCommentoMovimento, value))
                {
                    RaiseNotifyPropertyChanging("CommentoMovimento");
                    mCommentoMovimento = value;
                    RaiseNotifyPropertyChanged("CommentoMovimento");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public Boolean AccorpaCategoria
        {
            get { return mAccorpaCategoria; }
            set
            {
                if (mAccorpaCategoria != value)
                {
                    RaiseNotifyPropertyChanging("AccorpaCategoria");
                    mAccorpaCategoria = value;
                    RaiseNotifyPropertyChanged("AccorpaCategoria");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Filtri")]
        public Boolean WarningBloccanti
        {
            get { return mWarningBloccanti; }
            set
            {
                if (mWarningBloccanti != value)
                {
                    RaiseNotifyPropertyChanging("WarningBloccanti");
                    mWarningBloccanti = value;
                    RaiseNotifyPropertyChanged("WarningBloccanti");
                }
            }
        }

        /// <summary>
        /// Compared by reference, so assigning a different table with the same rows still raises
        /// both events.
        /// </summary>
        [DataMember]
        public TempTable RigheQuote
        {
            get { return mRigheQuote; }
            set
            {
                if (!object.ReferenceEquals(mRigheQuote, value))
                {
                    RaiseNotifyPropertyChanging("RigheQuote");
                    mRigheQuote = value;
                    RaiseNotifyPropertyChanged("RigheQuote");
                }
            }
        }

        [DataMember]
        public TempTable RigheMovimentiCreati
        {
            get { return mRigheMovimentiCreati; }
            set
            {
                if (!object.ReferenceEquals(mRigheMovimentiCreati, value))
                {
                    RaiseNotifyPropertyChanging("RigheMovimentiCreati");
                    mRigheMovimentiCreati = value;
                    RaiseNotifyPropertyChanged("RigheMovimentiCreati");
                }
            }
        }

        [DataMember]
        public TempTable1N EsitoNegativo
        {
            get { return mEsitoNegativo; }
            set
            {
                if (!object.ReferenceEquals(mEsitoNegativo, value))
                {
                    RaiseNotifyPropertyChanging("EsitoNegativo");
                    mEsitoNegativo = value;
                    RaiseNotifyPropertyChanged("EsitoNegativo");
                }
            }
        }

        /// <summary>
        /// Plain auto-properties that raise no change notifications. DataFineEsercizio and
        /// ClasseCespiteDefault become the annual-mode dates and class in ImpostaValoriInfrannuali,
        /// so they must be filled before that call.
        /// </summary>
        [DataMember]
        public DateTime DataFineEsercizio { get; set; }

        [DataMember]
        public string SezionaleContabileDefinitivo { get; set; }

        [DataMember]
        public string SezionaleContabileProvvisorio { get; set; }

        [DataMember]
        public string ClasseCespiteDefault { get; set; }

        [DataMember]
        public ParametriAziendaAnalitica ParametriAziendaAnaliticaEDI { get; set; }

        #endregion

    }

}
