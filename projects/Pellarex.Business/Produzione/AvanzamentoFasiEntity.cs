/*
 * Holds one production progress (feedback) record against a production order phase and keeps the
 * stock movement and fulfilment details for its header line. Callers set the progress causale with
 * SetCausaleAvanzamento before SetIdRigaLink, SetFaseRilavorazione or validation, because those
 * read it to decide which codes to copy and which checks apply. SetIdRigaLink or
 * SetFaseRilavorazione fill centre, machine, operator and quantities from the order phase or the
 * rework phase. PreparaRigaLegameTesta and GeneraParametriDettagliTesta turn the header into a
 * document-row shape and a parameter set for the details editor. AggiungiDettagliTesta,
 * AggiornaDettagliTesta and CancellaDettagliMovimentazioneTesta then edit the two shared detail
 * lists in place.
 */
using Pellarex.Anagrafiche;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    /// <summary>
    /// Serialized through DataContract; the base AbstractCardEntity supplies the change
    /// notification calls, EntityState and the OnIsValid hook overridden below.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class AvanzamentoFasiEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing list for the header movement details; GeneraParametriDettagliTesta hands out
        /// this same instance, so changes made through the parameters reach the entity.
        /// </summary>
        private List<Common.RigaDettaglioMovimentazioneBase> mDettagliMovimentazioneTesta;

        #region Autogenerate fields and properties
        /// <summary>
        /// Each notifying property below follows one pattern: Changing and Changed are raised only
        /// when the new value differs, so assigning the current value raises nothing.
        /// </summary>
        private int mIdFeedback;
        [DataMember]
        [Column(Name = "IdFeedback")]
        public int IdFeedback
        {
            get { return mIdFeedback; }
            set
            {
                if (mIdFeedback != value)
                {
                    RaiseNotifyPropertyChanging("IdFeedback");
                    mIdFeedback = value;
                    RaiseNotifyPropertyChanged("IdFeedback");
                }
            }
        }
        /// <summary>
        /// Id of the linked production order; OnIsValid rejects 0 and GeneraParametriDettagliTesta
        /// passes it on as the linked document id.
        /// </summary>
        private int mIdDocLink;
        [DataMember]
        [Column(Name = "IdDocLink")]
        public int IdDocLink
        {
            get { return mIdDocLink; }
            set
            {
                if (mIdDocLink != value)
                {
                    RaiseNotifyPropertyChanging("IdDocLink");
                    mIdDocLink = value;
                    RaiseNotifyPropertyChanged("IdDocLink");
                }
            }
        }
        /// <summary>
        /// Id of the order phase row; SetNuovoDocumento resets it to 0, and OnIsValid requires it
        /// unless the causale is a quality rework one.
        /// </summary>
        private int mIdRigaLink;

        [DataMember]
        [NoTemplate]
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
                    RaiseNotifyPropertyChanged("IdRigaLink");
                }
            }
        }
        private int mOraInizio;
        [DataMember]
        [Column(Name = "OraInizio")]
        public int OraInizio
        {
            get { return mOraInizio; }
            set
            {
                if (mOraInizio != value)
                {
                    RaiseNotifyPropertyChanging("OraInizio");
                    mOraInizio = value;
                    RaiseNotifyPropertyChanged("OraInizio");
                }
            }
        }
        private int mOraFine;
        [DataMember]
        [Column(Name = "OraFine")]
        public int OraFine
        {
            get { return mOraFine; }
            set
            {
                if (mOraFine != value)
                {
                    RaiseNotifyPropertyChanging("OraFine");
                    mOraFine = value;
                    RaiseNotifyPropertyChanged("OraFine");
                }
            }
        }
        /// <summary>
        /// Processing time; OnIsValid rejects 0 when the causale tracks machine or labour times.
        /// </summary>
        private int mTempoLavorazione;
        [DataMember]
        [Column(Name = "TempoLavorazione")]
        public int TempoLavorazione
        {
            get { return mTempoLavorazione; }
            set
            {
                if (mTempoLavorazione != value)
                {
                    RaiseNotifyPropertyChanging("TempoLavorazione");
                    mTempoLavorazione = value;
                    RaiseNotifyPropertyChanged("TempoLavorazione");
                }
            }
        }
        /// <summary>
        /// Registration date, set by SetNuovoDocumento when a new record is started.
        /// </summary>
        private DateTime mDataReg;
        [DataMember]
        [NoTemplate]
        [Column(Name = "DataReg")]
        public DateTime DataReg
        {
            get { return mDataReg; }
            set
            {
                if (mDataReg != value)
                {
                    RaiseNotifyPropertyChanging("DataReg");
                    mDataReg = value;
                    RaiseNotifyPropertyChanged("DataReg");
                }
            }
        }
        /// <summary>
        /// Progress quantity; SetIdRigaLink may compute it from the phase, AggiornaDettagliTesta
        /// may replace it with the sum of the details, and PreparaRigaLegameTesta uses it as both
        /// quantity and base quantity.
        /// </summary>
        private decimal mQta;
        [DataMember]
        [Column(Name = "Qta")]
        public decimal Qta
        {
            get { return mQta; }
            set
            {
                if (mQta != value)
                {
                    RaiseNotifyPropertyChanging("Qta");
                    mQta = value;
                    RaiseNotifyPropertyChanged("Qta");
                }
            }
        }
        private decimal mCostoLav;
        [DataMember]
        [Column(Name = "CostoLav")]
        public decimal CostoLav
        {
            get { return mCostoLav; }
            set
            {
                if (mCostoLav != value)
                {
                    RaiseNotifyPropertyChanging("CostoLav");
                    mCostoLav = value;
                    RaiseNotifyPropertyChanged("CostoLav");
                }
            }
        }
        private decimal mCostoMan;
        [DataMember]
        [Column(Name = "CostoMan")]
        public decimal CostoMan
        {
            get { return mCostoMan; }
            set
            {
                if (mCostoMan != value)
                {
                    RaiseNotifyPropertyChanging("CostoMan");
                    mCostoMan = value;
                    RaiseNotifyPropertyChanged("CostoMan");
                }
            }
        }
        /// <summary>
        /// Progress causale code; the causale-specific checks in OnIsValid run only when this is
        /// not blank and CausaleAvanzamento has been set as well.
        /// </summary>
        private string mCodCausale;
        [DataMember]
        [Column(Name = "CodCausale")]
        public string CodCausale
        {
            get { return mCodCausale; }
            set
            {
                if (mCodCausale != value)
                {
                    RaiseNotifyPropertyChanging("CodCausale");
                    mCodCausale = value;
                    RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }
        /// <summary>
        /// Work centre, copied from the order phase or from the rework phase master record.
        /// </summary>
        private string mCodCentro;
        [DataMember]
        [Column(Name = "CodCentro")]
        public string CodCentro
        {
            get { return mCodCentro; }
            set
            {
                if (mCodCentro != value)
                {
                    RaiseNotifyPropertyChanging("CodCentro");
                    mCodCentro = value;
                    RaiseNotifyPropertyChanged("CodCentro");
                }
            }
        }
        /// <summary>
        /// Carries no Column attribute; filled from the phase row or the rework phase.
        /// </summary>
        private string mLivelloIspezione;
        [DataMember]
        public string LivelloIspezione
        {
            get { return mLivelloIspezione; }
            set
            {
                if (mLivelloIspezione != value)
                {
                    RaiseNotifyPropertyChanging("LivelloIspezione");
                    mLivelloIspezione = value;
                    RaiseNotifyPropertyChanged("LivelloIspezione");
                }
            }
        }
        /// <summary>
        /// Mapped to the column CodClasseRapportoCollaudo, a name that differs from the property
        /// name.
        /// </summary>
        private string mClasseRapportoCollaudo;
        [DataMember]
        [Column(Name = "CodClasseRapportoCollaudo")]
        public string ClasseRapportoCollaudo
        {
            get { return mClasseRapportoCollaudo; }
            set
            {
                if (mClasseRapportoCollaudo != value)
                {
                    RaiseNotifyPropertyChanging("ClasseRapportoCollaudo");
                    mClasseRapportoCollaudo = value;
                    RaiseNotifyPropertyChanged("ClasseRapportoCollaudo");
                }
            }
        }
        /// <summary>
        /// Like Reparto below, the column name (CodOperatore, CodReparto) carries a Cod prefix that
        /// the property lacks.
        /// </summary>
        private string mOperatore;
        [DataMember]
        [Column(Name = "CodOperatore")]
        public string Operatore
        {
            get { return mOperatore; }
            set
            {
                if (mOperatore != value)
                {
                    RaiseNotifyPropertyChanging("Operatore");
                    mOperatore = value;
                    RaiseNotifyPropertyChanged("Operatore");
                }
            }
        }
        private string mReparto;
        [DataMember]
        [Column(Name = "CodReparto")]
        public string Reparto
        {
            get { return mReparto; }
            set
            {
                if (mReparto != value)
                {
                    RaiseNotifyPropertyChanging("Reparto");
                    mReparto = value;
                    RaiseNotifyPropertyChanged("Reparto");
                }
            }
        }
        /// <summary>
        /// Machine code; SetIdRigaLink and SetFaseRilavorazione fill it only when the causale
        /// tracks machine times or costs and blank it otherwise.
        /// </summary>
        private string mCodMacchina;
        [DataMember]
        [Column(Name = "CodMacchina")]
        public string CodMacchina
        {
            get { return mCodMacchina; }
            set
            {
                if (mCodMacchina != value)
                {
                    RaiseNotifyPropertyChanging("CodMacchina");
                    mCodMacchina = value;
                    RaiseNotifyPropertyChanged("CodMacchina");
                }
            }
        }
        /// <summary>
        /// Labour code; filled only when the causale tracks labour times or costs, otherwise set to
        /// an empty string.
        /// </summary>
        private string mCodOperaio;
        [DataMember]
        [Column(Name = "CodOperaio")]
        public string CodOperaio
        {
            get { return mCodOperaio; }
            set
            {
                if (mCodOperaio != value)
                {
                    RaiseNotifyPropertyChanging("CodOperaio");
                    mCodOperaio = value;
                    RaiseNotifyPropertyChanged("CodOperaio");
                }
            }
        }
        /// <summary>
        /// Quantity still to work on the phase, copied by SetIdRigaLink; with QtaLavorata it gives
        /// the remaining quantity when DeltaQtaLavorata is on.
        /// </summary>
        private decimal mQtaDaLavorare;
        [DataMember]
        public decimal QtaDaLavorare
        {
            get { return mQtaDaLavorare; }
            set
            {
                if (mQtaDaLavorare != value)
                {
                    RaiseNotifyPropertyChanging("QtaDaLavorare");
                    mQtaDaLavorare = value;
                    RaiseNotifyPropertyChanged("QtaDaLavorare");
                }
            }
        }
        private decimal mQtaLavorata;
        [DataMember]
        public decimal QtaLavorata
        {
            get { return mQtaLavorata; }
            set
            {
                if (mQtaLavorata != value)
                {
                    RaiseNotifyPropertyChanging("QtaLavorata");
                    mQtaLavorata = value;
                    RaiseNotifyPropertyChanged("QtaLavorata");
                }
            }
        }
        /// <summary>
        /// Copied from the phase row by SetIdRigaLink and forced to false by SetFaseRilavorazione.
        /// </summary>
        private bool mGeneraDettagli;
        [DataMember]
        public bool GeneraDettagli
        {
            get { return mGeneraDettagli; }
            set
            {
                if (mGeneraDettagli != value)
                {
                    RaiseNotifyPropertyChanging("GeneraDettagli");
                    mGeneraDettagli = value;
                    RaiseNotifyPropertyChanged("GeneraDettagli");
                }
            }
        }
        /// <summary>
        /// Reset to zero by SetNuovoDocumento alongside Qta.
        /// </summary>
        private decimal mQtaOld;
        [DataMember]
        public decimal QtaOld
        {
            get { return mQtaOld; }
            set
            {
                if (mQtaOld != value)
                {
                    RaiseNotifyPropertyChanging("QtaOld");
                    mQtaOld = value;
                    RaiseNotifyPropertyChanged("QtaOld");
                }
            }
        }
        /// <summary>
        /// This property and those below it up to CodFaseRilavorazione are automatic properties, so
        /// setting them raises no change notification.
        /// </summary>
        [DataMember]
        [Column(Name = "IdMovCdcManodopera")]
        public int IdMovCdcManodopera { get; set; }
        [DataMember]
        [Column(Name = "IdMovCdcLavInterna")]
        public int IdMovCdcLavInterna { get; set; }
        [DataMember]
        [Column(Name = "IdMovCdcLavEsterna")]
        public int IdMovCdcLavEsterna { get; set; }
        [DataMember]
        [Column(Name = "IdMovComManodopera")]
        public int IdMovComManodopera { get; set; }
        [DataMember]
        [Column(Name = "IdMovComLavInterna")]
        public int IdMovComLavInterna { get; set; }
        [DataMember]
        [Column(Name = "IdMovComLavEsterna")]
        public int IdMovComLavEsterna { get; set; }
        private int mIdDocDDTRicevutoLink;
        [DataMember]
        [Column(Name = "IdDocDDTRicevutoLink")]
        public int IdDocDDTRicevutoLink
        {
            get { return mIdDocDDTRicevutoLink; }
            set
            {
                if (mIdDocDDTRicevutoLink != value)
                {
                    RaiseNotifyPropertyChanging("IdDocDDTRicevutoLink");
                    mIdDocDDTRicevutoLink = value;
                    RaiseNotifyPropertyChanged("IdDocDDTRicevutoLink");
                }
            }
        }


        private int mIdDocOrdineLavorazioneLink;
        [DataMember]
        [Column(Name = "IdDocOrdineLavorazioneLink")]
        public int IdDocOrdineLavorazioneLink
        {
            get { return mIdDocOrdineLavorazioneLink; }
            set
            {
                if (mIdDocOrdineLavorazioneLink != value)
                {
                    RaiseNotifyPropertyChanging("IdDocOrdineLavorazioneLink");
                    mIdDocOrdineLavorazioneLink = value;
                    RaiseNotifyPropertyChanged("IdDocOrdineLavorazioneLink");
                }
            }
        }

        private int mIdRigaOrdineLavorazioneLink;
        [DataMember]
        [Column(Name = "IdRigaOrdineLavorazioneLink")]
        public int IdRigaOrdineLavorazioneLink
        {
            get { return mIdRigaOrdineLavorazioneLink; }
            set
            {
                if (mIdRigaOrdineLavorazioneLink != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaOrdineLavorazioneLink");
                    mIdRigaOrdineLavorazioneLink = value;
                    RaiseNotifyPropertyChanged("IdRigaOrdineLavorazioneLink");
                }
            }
        }

        [DataMember]
        [Column(Name = "UtilizzaIntervalloOre")]
        public bool UtilizzaIntervalloOre { get; set; }
        /// <summary>
        /// Settable only from here or subclasses; outside code assigns it through
        /// SetCausaleAvanzamento, and it stays null until then.
        /// </summary>
        [DataMember]
        public CausaleAvanzamento CausaleAvanzamento { get; protected set; }
        /// <summary>
        /// Finished product code, used as Articolo of the header link row.
        /// </summary>
        [DataMember]
        public string ProdottoFinito { get; set; }
        [DataMember]
        public DateTime DataProduzioneLottoMatricola { get; set; }
        [DataMember]
        public DateTime DataScadenzaLottoMatricola { get; set; }
        [DataMember]
        public bool LottiCaricoAutomatico { get; set; }
        [DataMember]
        public bool DettagliMovimentazioneObbligatori { get; set; }
        [DataMember]
        public bool CaricaDettagliAutomatici { get; set; }
        /// <summary>
        /// Warehouse causale and deposit used as Causale1 and Deposito1 of the header link row.
        /// </summary>
        [DataMember]
        public string CausaleMagazzino { get; set; }
        [DataMember]
        public string Deposito { get; set; }
        /// <summary>
        /// GeneraParametriDettagliTesta does not read this value; it computes its own expected
        /// delivery date from the application date.
        /// </summary>
        [DataMember]
        public DateTime DataPresuntaConsegna { get; set; }
        [DataMember]
        public bool Deposito_GestisceUbicazioni { get; set; }
        [DataMember]
        public short Deposito_NumeroCoordinate { get; set; }
        [DataMember]
        public bool Deposito_UbicazioniFacoltative { get; set; }
        /// <summary>
        /// These lot, serial and variant flags are copied unchanged into the header link row by
        /// PreparaRigaLegameTesta.
        /// </summary>
        [DataMember]
        public bool GestitoLotti { get; set; }
        [DataMember]
        public bool LottiAutomatici { get; set; }
        [DataMember]
        public bool GeneraCodiceLottoPreSalvataggio { get; set; }
        [DataMember]
        public string ClasseNumerazioneLotti { get; set; }
        [DataMember]
        public bool GestitoMatricole { get; set; }
        [DataMember]
        public bool MatricoleAutomatiche { get; set; }
        [DataMember]
        public bool MatricoleCaricoAutomatico { get; set; }
        [DataMember]
        public bool GeneraCodiceMatricolaPreSalvataggio { get; set; }
        [DataMember]
        public string ClasseNumerazioneMatricole { get; set; }
        [DataMember]
        public bool GestitoVarianti { get; set; }
        [DataMember]
        public short NumeroVarianti { get; set; }
        [DataMember]
        public bool ModificaQtaRigaQtaDettagli { get; set; }
        [DataMember]
        public string NumeroRapportoCollaudo { get; set; }
        [DataMember]
        public bool RapportoCollaudoDaGenerare { get; set; }
        [DataMember]
        public bool RapportoCollaudoGenerato { get; set; }
        [DataMember]
        public int IdModuloCampione { get; set; }

        /// <summary>
        /// Rework phase code; OnIsValid requires it when the causale is a quality rework one, in
        /// place of IdRigaLink.
        /// </summary>
        private string mCodFaseRilavorazione;
        [DataMember]
        [Column(Name = "CodFaseRilavorazione")]
        public string CodFaseRilavorazione
        {
            get { return mCodFaseRilavorazione; }
            set
            {
                if (mCodFaseRilavorazione != value)
                {
                    RaiseNotifyPropertyChanging("CodFaseRilavorazione");
                    mCodFaseRilavorazione = value;
                    RaiseNotifyPropertyChanged("CodFaseRilavorazione");
                }
            }
        }

        /// <summary>
        /// When true, SetIdRigaLink sets Qta to the quantity still left to work on the phase.
        /// </summary>
        private bool mDeltaQtaLavorata;
        [DataMember]
        public bool DeltaQtaLavorata
        {
            get { return mDeltaQtaLavorata; }
            set
            {
                if (mDeltaQtaLavorata != value)
                {
                    RaiseNotifyPropertyChanging("DeltaQtaLavorata");
                    mDeltaQtaLavorata = value;
                    RaiseNotifyPropertyChanged("DeltaQtaLavorata");
                }
            }
        }

        /// <summary>
        /// Unlike the properties above, this setter only swaps the reference and raises no change
        /// notification.
        /// </summary>
        [DataMember]
        public List<Common.RigaDettaglioMovimentazioneBase> DettagliMovimentazioneTesta
        {
            get { return this.mDettagliMovimentazioneTesta; }
            set
            {
                if (this.mDettagliMovimentazioneTesta != value)
                {
                    this.mDettagliMovimentazioneTesta = value;
                }
            }
        }

        /// <summary>
        /// Header fulfilment details, keyed like the movement details by IdRiga, NrDettaglio and
        /// NrDettaglioMovimentazione.
        /// </summary>
        [DataMember]
        public List<Common.RigaDettaglioEvasioneCommon> DettaglioEvasioneTesta { get; set; }
        #endregion

        /// <summary>
        /// Both detail lists start empty so that the Add, Remove and Where calls below never meet a
        /// null list on a new entity.
        /// </summary>
        public AvanzamentoFasiEntity()
        {
            DettagliMovimentazioneTesta = new List<Common.RigaDettaglioMovimentazioneBase>();
            DettaglioEvasioneTesta = new List<Common.RigaDettaglioEvasioneCommon>();
        }

        /// <summary>
        /// Adds one error per missing field to messageList instead of stopping at the first; every
        /// message uses -1 and names the field it belongs to.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (string.IsNullOrWhiteSpace(CodCausale))
                messageList.Add(new MessageItem("Inserire una causale di avanzamento", -1, "CodCausale", MessageType.Error));
            if (IdDocLink == 0)
                messageList.Add(new MessageItem("Inserire un ordine di produzione", -1, nameof(IdDocLink), MessageType.Error));

            // A quality rework causale asks for a rework phase code instead of an order phase row;
            // both errors are keyed on IdRigaLink.
            if (CausaleAvanzamento != null && CausaleAvanzamento.RilavorazioneQualita)
            {
                if (string.IsNullOrWhiteSpace(CodFaseRilavorazione))
                    messageList.Add(new MessageItem("Inserire una fase di rilavorazione", -1, nameof(IdRigaLink), MessageType.Error));
            }
            else if (IdRigaLink == 0)
                messageList.Add(new MessageItem("Inserire una fase", -1, nameof(IdRigaLink), MessageType.Error));

            if (string.IsNullOrWhiteSpace(DataReg.ToString()))
                messageList.Add(new MessageItem("Inserire una data di registrazione", -1, "DataReg", MessageType.Error));

            // The rules below depend on the causale flags, so they are skipped when the code is
            // blank or SetCausaleAvanzamento has not been called.
            if (!string.IsNullOrWhiteSpace(CodCausale))
            {
                if (CausaleAvanzamento != null)
                {
                    // A zero quantity is an error only when the causale uses the worked quantity;
                    // negative values pass this check.
                    if (CausaleAvanzamento.UtilizzaQtaLavorata && Qta.Equals(decimal.Zero))
                        messageList.Add(new MessageItem("Inserire una quantità", -1, "Qta", MessageType.Error));
                    // Machine times or machine costs need a machine code.
                    if (CausaleAvanzamento.TempiLav || CausaleAvanzamento.CostiLav)
                    {
                        if (string.IsNullOrWhiteSpace(CodMacchina))
                            messageList.Add(new MessageItem("Inserire un macchinario", -1, "CodMacchina", MessageType.Error));
                    }
                    // Labour times or labour costs need a labour code.
                    if (CausaleAvanzamento.TempiMan || CausaleAvanzamento.CostiMan)
                    {
                        if (string.IsNullOrWhiteSpace(CodOperaio))
                            messageList.Add(new MessageItem("Inserire un personale", -1, "CodOperaio", MessageType.Error));
                    }
                    // Either kind of time tracking needs a non-zero processing time; tracking
                    // costs alone does not.
                    if (CausaleAvanzamento.TempiMan || CausaleAvanzamento.TempiLav)
                    {
                        if (TempoLavorazione == 0)
                            messageList.Add(new MessageItem("Inserire il tempo della lavorazione", -1, "TempoLavorazione", MessageType.Error));
                    }
                }
            }
        }

        /// <summary>
        /// Fixed document type, reused for navigation and passed to the details parameters.
        /// </summary>
        public TipologiaDocumento TipoDocumento
        {
            get { return TipologiaDocumento.AvanzamentoFeedBack; }
        }

        public TipologiaDocumento TipoDocumentoNavigazione
        {
            get { return this.TipoDocumento; }
        }

        /// <summary>
        /// Must run before SetIdRigaLink, SetFaseRilavorazione and OnIsValid, which all read the
        /// causale flags.
        /// </summary>
        public void SetCausaleAvanzamento(CausaleAvanzamento causale)
        {
            this.CausaleAvanzamento = causale;
        }

        /// <summary>
        /// Copies centre, quantities and test report data from the chosen order phase; a null phase
        /// leaves the entity unchanged.
        /// </summary>
        public void SetIdRigaLink(RigaFaseOrdineProduzioneResult rigaLavorazioneOrdineProduzione)
        {
            if (rigaLavorazioneOrdineProduzione != null)
            {
                CodCentro = rigaLavorazioneOrdineProduzione.CodCentro;
                // With no causale set, CodMacchina and CodOperaio keep whatever values they had
                // before.
                if (CausaleAvanzamento != null)
                {
                    if (CausaleAvanzamento.TempiLav || CausaleAvanzamento.CostiLav)
                        CodMacchina = rigaLavorazioneOrdineProduzione.CodMacchinario;
                    else
                        CodMacchina = "";

                    if (CausaleAvanzamento.TempiMan || CausaleAvanzamento.CostiMan)
                        CodOperaio = rigaLavorazioneOrdineProduzione.CodOperaio;
                    else
                        CodOperaio = "";
                }
                // Both quantities are always copied; Qta changes only when DeltaQtaLavorata is on.
                QtaDaLavorare = rigaLavorazioneOrdineProduzione.QtaDaLavorare;
                QtaLavorata = rigaLavorazioneOrdineProduzione.QtaLavorata;
                // Remaining quantity, for example 100 to work and 40 worked gives Qta 60; with 40
                // to work and 50 worked it gives -10, as nothing here bounds it.
                if (DeltaQtaLavorata)
                    Qta = QtaDaLavorare - QtaLavorata;
                RapportoCollaudoDaGenerare = rigaLavorazioneOrdineProduzione.RapportoCollaudoDaGenerare;
                LivelloIspezione = rigaLavorazioneOrdineProduzione.LivelloIspezione;
                GeneraDettagli = rigaLavorazioneOrdineProduzione.GeneraDettagli;
            }
        }

        /// <summary>
        /// Fills the entity from a rework phase master record instead of an order phase;
        /// QtaDaLavorare, QtaLavorata and Qta are left as they are.
        /// </summary>
        public void SetFaseRilavorazione(AnagraficaFasiInterne anagraficaFasiInterne)
        {
            if (anagraficaFasiInterne != null)
            {
                CodCentro = anagraficaFasiInterne.CentroLavoro;
                if (CausaleAvanzamento != null)
                {
                    if (CausaleAvanzamento.TempiLav || CausaleAvanzamento.CostiLav)
                        CodMacchina = anagraficaFasiInterne.Macchina;
                    else
                        CodMacchina = "";

                    if (CausaleAvanzamento.TempiMan || CausaleAvanzamento.CostiMan)
                        CodOperaio = anagraficaFasiInterne.Personale;
                    else
                        CodOperaio = "";
                }
                // A rework phase always asks for a test report and never for generated details,
                // whatever the order phase said.
                RapportoCollaudoDaGenerare = true;
                LivelloIspezione = anagraficaFasiInterne.LivelloIspezione;
                GeneraDettagli = false;
            }
        }

        /// <summary>
        /// Starts a new record on the given date by clearing quantities and both order links;
        /// causale, codes and detail lists are kept.
        /// </summary>
        public void SetNuovoDocumento(DateTime dataregistrazione)
        {
            DataReg = dataregistrazione;
            Qta = decimal.Zero;
            QtaOld = decimal.Zero;
            IdDocLink = 0;
            IdRigaLink = 0;
        }

        /// <summary>
        /// Builds the header as a single link row (IdRiga 1) that loads Qta of ProdottoFinito into
        /// Deposito with the warehouse causale; the second causale and deposit stay empty,
        /// conversion factor is 1 and automatic unloading of lots and serials is off.
        /// </summary>
        public RigaLegamiDocumentoOrdineProduzione PreparaRigaLegameTesta()
        {
            return new RigaLegamiDocumentoOrdineProduzione()
            {
                IdDocumento = IdFeedback,
                IdRiga = 1,
                Articolo = ProdottoFinito,
                IdRevisioneSemilavorato = 0,
                Quantita = Qta,
                QuantitaBase = Qta,
                FattoreConversione = decimal.One,
                FattoreConversioneVariabile = false,
                UnitaMisura = "",
                UnitaMisuraBase = "",
                ValoreUnitario = decimal.Zero,
                Causale1 = CausaleMagazzino,
                Causale1_MovimentoDaDepositoADeposito = false,
                Causale1_FlagQtaDisponibile = Segno.Positivo,
                Deposito1 = Deposito,
                Deposito1_GestisceUbicazioni = Deposito_GestisceUbicazioni,
                Deposito1_NumeroCoordinate = Deposito_NumeroCoordinate,
                Deposito1_UbicazioniFacoltative = Deposito_UbicazioniFacoltative,
                Causale2 = "",
                Causale2_MovimentoDaDepositoADeposito = false,
                Causale2_FlagQtaDisponibile = Segno.Nessuno,
                Deposito2 = "",
                Deposito2_GestisceUbicazioni = false,
                Deposito2_NumeroCoordinate = 0,
                Deposito2_UbicazioniFacoltative = false,
                GestitoLotti = GestitoLotti,
                LottiAutomatici = LottiAutomatici,
                LottiCaricoAutomatico = LottiCaricoAutomatico,
                LottiScaricoAutomatico = false,
                GeneraCodiceLottoPreSalvataggio = GeneraCodiceLottoPreSalvataggio,
                ClasseNumerazioneLotti = ClasseNumerazioneLotti,
                GestitoMatricole = GestitoMatricole,
                MatricoleAutomatiche = MatricoleAutomatiche,
                MatricoleCaricoAutomatico = MatricoleCaricoAutomatico,
                MatricoleScaricoAutomatico = false,
                GeneraCodiceMatricolaPreSalvataggio = GeneraCodiceMatricolaPreSalvataggio,
                ClasseNumerazioneMatricole = ClasseNumerazioneMatricole,
                GestitoVarianti = GestitoVarianti,
                NumeroVarianti = NumeroVarianti
            };
        }

        /// <summary>
        /// Builds the details-editor parameters: header lists and automatic-load flag come from the
        /// entity, movement data from the given row, and the dates from the application date in
        /// UserContext.
        /// </summary>
        public virtual Common.ParametriDettagli GeneraParametriDettagliTesta(Common.RigaDocumentoBase rigaDocumentoBase, bool rilavorazione)
        {
            // Expected delivery is the application date plus six months, so 31 August becomes the
            // end of February; IsReadOnly is true for Added or Modified state, and lot or serial
            // automation is off when Causale1 moves value only.
            return new Common.ParametriDettagli()
            {
                DettagliMovimentazione = DettagliMovimentazioneTesta,
                DettagliEvasione = DettaglioEvasioneTesta,
                DettagliMovimentazioneObbligatori = DettagliMovimentazioneObbligatori,
                ScaricaDettagliAutomatici = false,
                CaricaDettagliAutomatici = CaricaDettagliAutomatici,
                VisualizzaDisponibile = false,
                VisualizzaPresuntoDisponibile = false,
                VisualizzaVendibile = false,
                TipoIndiceScaricoAutomatico = TipoControlloDisponibilita.Nessuno,
                IsReadOnly = (EntityState == CardEntityState.Modified || EntityState == CardEntityState.Added),
                TipoFamiglia = TipoFamigliaDocumento.Produzione,
                TipoDocumento = TipoDocumento,
                FromMorphing = false,
                FromImportazione = false,
                IdDocumento = rigaDocumentoBase.IdDocumento,
                IdDocumentoCollegato = IdDocLink,
                IdRigaDocumentoCollegata = 0,
                TipoDocumentoCollegato = TipologiaDocumento.OrdineProduzione,
                DataRegistrazione = UserContext.Current.DataApplicazione,
                DataDocumento = UserContext.Current.DataApplicazione,
                DataPresuntaConsegna = UserContext.Current.DataApplicazione.AddMonths(6),
                IdRiga = rigaDocumentoBase.IdRiga,
                Articolo = rigaDocumentoBase.Articolo,
                Quantita = rigaDocumentoBase.Quantita,
                QuantitaBase = rigaDocumentoBase.QuantitaBase,
                FattoreConversione = rigaDocumentoBase.FattoreConversione,
                FattoreConversioneVariabile = rigaDocumentoBase.FattoreConversioneVariabile,
                UnitaMisura = rigaDocumentoBase.UnitaMisura,
                UnitaMisuraBase = rigaDocumentoBase.UnitaMisuraBase,
                ValoreUnitario = rigaDocumentoBase.ValoreUnitario,
                Causale1 = rigaDocumentoBase.Causale1,
                Causale1_MovimentoDaDepositoADeposito = rigaDocumentoBase.Causale1_MovimentoDaDepositoADeposito,
                Causale1_FlagQtaDisponibile = rigaDocumentoBase.Causale1_FlagQtaDisponibile,
                Causale1_MovimentoAValore = rigaDocumentoBase.Causale1_MovimentoAValore,
                Deposito1 = rigaDocumentoBase.Deposito1,
                Deposito1_GestisceUbicazioni = rigaDocumentoBase.Deposito1_GestisceUbicazioni,
                Deposito1_NumeroCoordinate = rigaDocumentoBase.Deposito1_NumeroCoordinate,
                Causale2 = rigaDocumentoBase.Causale2,
                Causale2_MovimentoDaDepositoADeposito = rigaDocumentoBase.Causale2_MovimentoDaDepositoADeposito,
                Causale2_FlagQtaDisponibile = rigaDocumentoBase.Causale2_FlagQtaDisponibile,
                Deposito2 = rigaDocumentoBase.Deposito2,
                Deposito2_GestisceUbicazioni = rigaDocumentoBase.Deposito2_GestisceUbicazioni,
                Deposito2_NumeroCoordinate = rigaDocumentoBase.Deposito2_NumeroCoordinate,
                GestitoLotti = rigaDocumentoBase.GestitoLotti,
                LottiAutomatici = rigaDocumentoBase.LottiAutomatici && !rigaDocumentoBase.Causale1_MovimentoAValore,
                LottiCaricoAutomatico = rigaDocumentoBase.LottiCaricoAutomatico && !rigaDocumentoBase.Causale1_MovimentoAValore,
                LottiScaricoAutomatico = rigaDocumentoBase.LottiScaricoAutomatico && !rigaDocumentoBase.Causale1_MovimentoAValore,
                GeneraCodiceLottoPreSalvataggio = rigaDocumentoBase.GeneraCodiceLottoPreSalvataggio && !rigaDocumentoBase.Causale1_MovimentoAValore,
                ClasseNumerazioneLotti = rigaDocumentoBase.ClasseNumerazioneLotti,
                GestitoMatricole = rigaDocumentoBase.GestitoMatricole,
                MatricoleAutomatiche = rigaDocumentoBase.MatricoleAutomatiche && !rigaDocumentoBase.Causale1_MovimentoAValore,
                MatricoleCaricoAutomatico = rigaDocumentoBase.MatricoleCaricoAutomatico && !rigaDocumentoBase.Causale1_MovimentoAValore,
                MatricoleScaricoAutomatico = rigaDocumentoBase.MatricoleScaricoAutomatico && !rigaDocumentoBase.Causale1_MovimentoAValore,
                GeneraCodiceMatricolaPreSalvataggio = rigaDocumentoBase.GeneraCodiceMatricolaPreSalvataggio && !rigaDocumentoBase.Causale1_MovimentoAValore,
                ClasseNumerazioneMatricole = rigaDocumentoBase.ClasseNumerazioneMatricole,
                MatricolaEsterna = rigaDocumentoBase.MatricolaEsterna,
                MatricolaEsternaObbligatoria = rigaDocumentoBase.MatricolaEsternaObbligatoria,
                GestitoVarianti = rigaDocumentoBase.GestitoVarianti,
                NumeroVarianti = rigaDocumentoBase.NumeroVarianti,
                IdAnagrafica = 0,
                Rilavorazione = rilavorazione,
            };
        }

        /// <summary>
        /// Removes every movement and fulfilment detail of the given row from the header lists;
        /// details of other rows stay.
        /// </summary>
        public virtual void CancellaDettagliMovimentazioneTesta(Common.RigaDocumentoBase riga)
        {
            // The matches are copied with ToList first because removing from a List while
            // enumerating it throws.
            foreach (Common.RigaDettaglioMovimentazioneBase item in DettagliMovimentazioneTesta.Where(bd => bd.IdRiga == riga.IdRiga).ToList())
            {
                DettagliMovimentazioneTesta.Remove(item);
            }

            foreach (Common.RigaDettaglioEvasioneCommon item in DettaglioEvasioneTesta.Where(be => be.IdRiga == riga.IdRiga).ToList())
            {
                DettaglioEvasioneTesta.Remove(item);
            }
        }

        /// <summary>
        /// Adds generated header details for the row: one per unit when serials are managed,
        /// otherwise a single detail for the whole quantity.
        /// </summary>
        public void AggiungiDettagliTesta(Common.RigaDocumentoBase riga)
        {
            if (riga.GestitoMatricole)
            {
                // The decimal QuantitaBase is compared with an int counter, so 3 gives details 1
                // to 3, 2.5 gives 1 and 2, and 0 gives none.
                for (int i = 1; i <= riga.QuantitaBase; i++)
                {
                    SetDettaglioMovimentazioneTesta(riga, i);
                }
            }
            else
            {
                SetDettaglioMovimentazioneTesta(riga, 1);
            }
        }

        /// <summary>
        /// Replaces the row's header details with clones of the new ones, rebuilds the fulfilment
        /// details that still match, and returns whether Qta now differs from the row quantity.
        /// </summary>
        public virtual bool AggiornaDettagliTesta(Common.RigaDocumentoBase riga, List<Common.RigaDettaglioMovimentazioneBase> dettagliNuovi, bool aggiornaQuantitaRiga)
        {
            // Fulfilment details are captured before the delete below, which would otherwise
            // remove them; only those of this record or not yet assigned (IdDocumento 0) are kept.
            var dettaglioEvasione = DettaglioEvasioneTesta.Where(a => (a.IdDocumento == 0 || a.IdDocumento == IdFeedback) && a.IdRiga == riga.IdRiga).ToList();

            // Clears all movement and fulfilment details of this row, so they are rebuilt from
            // dettagliNuovi rather than merged.
            CancellaDettagliMovimentazioneTesta(riga);

            // Taken from the row, not from Qta, so the result compares the row quantity with the
            // header quantity after the update.
            decimal qtaVecchia = riga.Quantita;

            // Qta follows the details only when asked and when the row uses details, locations or
            // variants, e.g. details of 3 and 5 give Qta 8.
            if (aggiornaQuantitaRiga)
            {
                if (riga.GestitoDettagliOrUbicazioni || riga.GestitoVarianti)
                    Qta = dettagliNuovi.Sum(a => a.QtaDettaglio);
            }

            // Details with no quantity are dropped unless marked as replaced; survivors are
            // cloned, so later edits to dettagliNuovi do not reach the header list.
            var testaMovimentoNew = dettagliNuovi.Where(a => (a.QtaDettaglio > decimal.Zero || a.QtaDettaglioBase > decimal.Zero) || a.RigaSostituita).Select(a => a.Clone() as Common.RigaDettaglioMovimentazioneBase).ToList();

            // Every kept clone is marked Added and bound to this record, whatever id it had
            // before.
            testaMovimentoNew.ForEach(a =>
            {
                a.State = Pellarex.EstroAF.EntityState.Added;
                a.IdDocumento = IdFeedback;
            });

            DettagliMovimentazioneTesta.AddRange(testaMovimentoNew);

            // Old fulfilment rows are rebuilt only when a detail with the same IdRiga, NrDettaglio
            // and NrDettaglioMovimentazione still exists; they keep their links and evaded
            // quantities but take the new detail quantities.
            var testaEvasioneNew = dettaglioEvasione
                    .Join(DettagliMovimentazioneTesta, dettagliMovimentazioneEvasione => dettagliMovimentazioneEvasione.IdRiga, dettagliMovimentazione => dettagliMovimentazione.IdRiga,
                              (dettagliMovimentazioneEvasione, dettagliMovimentazione) => new { dettagliMovimentazioneEvasione, dettagliMovimentazione })
                    .Where(a => a.dettagliMovimentazioneEvasione.NrDettaglio == a.dettagliMovimentazione.NrDettaglio
                                && a.dettagliMovimentazioneEvasione.NrDettaglioMovimentazione == a.dettagliMovimentazione.NrDettaglioMovimentazione)
                    .Select(a => new Common.RigaDettaglioEvasioneCommon()
                    {
                        IdDocumento = a.dettagliMovimentazioneEvasione.IdDocumento,
                        IdRiga = a.dettagliMovimentazioneEvasione.IdRiga,
                        NrDettaglio = a.dettagliMovimentazioneEvasione.NrDettaglio,
                        NrDettaglioMovimentazione = a.dettagliMovimentazioneEvasione.NrDettaglioMovimentazione,
                        NrDettaglioEvasione = a.dettagliMovimentazioneEvasione.NrDettaglioEvasione,

                        TipoDocumentoCollegato = a.dettagliMovimentazioneEvasione.TipoDocumentoCollegato,
                        IdDocumentoCollegato = a.dettagliMovimentazioneEvasione.IdDocumentoCollegato,
                        IdRigaDocumentoCollegato = a.dettagliMovimentazioneEvasione.IdRigaDocumentoCollegato,
                        NrDettaglioDocumentoCollegato = a.dettagliMovimentazioneEvasione.NrDettaglioDocumentoCollegato,
                        NrDettaglioMovimentazioneDocumentoCollegato = a.dettagliMovimentazioneEvasione.NrDettaglioMovimentazioneDocumentoCollegato,
                        NrDettaglioEvasioneDocumentoCollegato = a.dettagliMovimentazioneEvasione.NrDettaglioEvasioneDocumentoCollegato,

                        QtaDettaglio = a.dettagliMovimentazione.QtaDettaglio,
                        QtaDettaglioBase = a.dettagliMovimentazione.QtaDettaglioBase,
                        QtaEvasa = a.dettagliMovimentazioneEvasione.QtaEvasa,
                        QtaEvasaBase = a.dettagliMovimentazioneEvasione.QtaEvasaBase,

                        QtaCrossAreaEvasa = a.dettagliMovimentazioneEvasione.QtaCrossAreaEvasa,
                        QtaCrossAreaEvasaBase = a.dettagliMovimentazioneEvasione.QtaCrossAreaEvasaBase,

                        Chiusa = a.dettagliMovimentazioneEvasione.Chiusa
                    });

            // Materialized before AddRange because the query enumerates
            // DettagliMovimentazioneTesta.
            DettaglioEvasioneTesta.AddRange(testaEvasioneNew.ToList());

            // For example a row quantity of 10 with details summing to 8 sets Qta to 8 and returns
            // true.
            return (qtaVecchia != Qta);
        }

        /// <summary>
        /// Builds a one-element list holding a new fulfilment detail for the given movement detail,
        /// with no linked document and nothing evaded; it does not add it to
        /// DettaglioEvasioneTesta.
        /// </summary>
        public List<Common.RigaDettaglioEvasioneCommon> SetDettaglioEvasione(Common.RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione)
        {
            List<Common.RigaDettaglioEvasioneCommon> listaEvasioni = new List<Common.RigaDettaglioEvasioneCommon>();
            Common.RigaDettaglioEvasioneCommon rigaDettaglioEvasione = new Common.RigaDettaglioEvasioneCommon();
            rigaDettaglioEvasione.State = Pellarex.EstroAF.EntityState.Added;
            rigaDettaglioEvasione.IdDocumento = IdFeedback;
            rigaDettaglioEvasione.IdRiga = rigaDettaglioMovimentazione.IdRiga;
            rigaDettaglioEvasione.NrDettaglio = rigaDettaglioMovimentazione.NrDettaglio;
            rigaDettaglioEvasione.NrDettaglioMovimentazione = rigaDettaglioMovimentazione.NrDettaglioMovimentazione;
            rigaDettaglioEvasione.NrDettaglioEvasione = 1;
            rigaDettaglioEvasione.TipoDocumentoCollegato = TipologiaDocumento.Nessuno;
            rigaDettaglioEvasione.IdDocumentoCollegato = 0;
            rigaDettaglioEvasione.IdRigaDocumentoCollegato = 0;
            rigaDettaglioEvasione.NrDettaglioDocumentoCollegato = 0;
            rigaDettaglioEvasione.NrDettaglioMovimentazioneDocumentoCollegato = 0;
            rigaDettaglioEvasione.NrDettaglioEvasioneDocumentoCollegato = 0;
            rigaDettaglioEvasione.QtaDettaglio = rigaDettaglioMovimentazione.QtaDettaglio;
            rigaDettaglioEvasione.QtaDettaglioBase = rigaDettaglioMovimentazione.QtaDettaglioBase;
            rigaDettaglioEvasione.QtaEvasa = decimal.Zero;
            rigaDettaglioEvasione.QtaEvasaBase = decimal.Zero;
            rigaDettaglioEvasione.QtaCrossAreaEvasa = decimal.Zero;
            rigaDettaglioEvasione.QtaCrossAreaEvasaBase = decimal.Zero;
            listaEvasioni.Add(rigaDettaglioEvasione);
            return listaEvasioni;
        }

        /// <summary>
        /// Creates one new movement detail for the row; NrDettaglio is always 1 and the caller's
        /// number goes to NrDettaglioMovimentazione.
        /// </summary>
        protected virtual Common.RigaDettaglioMovimentazioneBase GetNuovaRigaDettaglioMovimentazione(Common.RigaDocumentoBase riga, int numeroDettaglioMovimentazione)
        {
            Common.RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazioneBase = null;
            rigaDettaglioMovimentazioneBase = new Common.RigaDettaglioMovimentazioneBase();
            rigaDettaglioMovimentazioneBase.State = Pellarex.EstroAF.EntityState.Added;
            rigaDettaglioMovimentazioneBase.IdDocumento = IdFeedback;
            rigaDettaglioMovimentazioneBase.IdRiga = riga.IdRiga;
            rigaDettaglioMovimentazioneBase.NrDettaglio = 1;
            rigaDettaglioMovimentazioneBase.NrDettaglioMovimentazione = numeroDettaglioMovimentazione;
            // For a deposit-to-deposit move that adds stock the detail also carries its own number
            // as filter row, and below as link.
            if (riga.Causale1_MovimentoDaDepositoADeposito && riga.Causale1_FlagQtaDisponibile == Segno.Positivo)
                rigaDettaglioMovimentazioneBase.NrRigaDettaglioFiltrato = numeroDettaglioMovimentazione;
            rigaDettaglioMovimentazioneBase.FattoreConversione = riga.FattoreConversione;

            // With serials each detail holds exactly one unit; otherwise one detail carries the
            // whole row quantity.
            if (riga.GestitoMatricole)
            {
                rigaDettaglioMovimentazioneBase.QtaDettaglio = 1m;
                rigaDettaglioMovimentazioneBase.QtaDettaglioBase = 1m;
            }
            else
            {
                rigaDettaglioMovimentazioneBase.QtaDettaglio = riga.Quantita;
                rigaDettaglioMovimentazioneBase.QtaDettaglioBase = riga.QuantitaBase;
            }

            // Placeholder lot and serial codes are set only on stock-adding moves that are not
            // deposit-to-deposit, when both the row and this entity ask for automatic loading.
            if (riga.Causale1_FlagQtaDisponibile == Segno.Positivo)
            {
                if (riga.Causale1_MovimentoDaDepositoADeposito)
                {
                    rigaDettaglioMovimentazioneBase.NrDettaglioMovimentazioneLink = numeroDettaglioMovimentazione;
                }
                else
                {
                    if (riga.LottiCaricoAutomatico && CaricaDettagliAutomatici)
                        rigaDettaglioMovimentazioneBase.Lotto = "<Da Assegnare>";

                    if (riga.MatricoleCaricoAutomatico && CaricaDettagliAutomatici)
                        rigaDettaglioMovimentazioneBase.Matricola = "<Da Assegnare>";
                }
            }

            return rigaDettaglioMovimentazioneBase;
        }

        /// <summary>
        /// Header variant of the detail factory; it also sets the placeholders for stock-adding
        /// deposit-to-deposit moves, which the base method skips.
        /// </summary>
        protected virtual Common.RigaDettaglioMovimentazioneBase GetNuovaRigaDettaglioMovimentazioneTesta(Common.RigaDocumentoBase riga, int numeroDettaglioMovimentazione)
        {
            Common.RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazioneBase = GetNuovaRigaDettaglioMovimentazione(riga, numeroDettaglioMovimentazione);
            if (riga.Causale1_FlagQtaDisponibile == Segno.Positivo)
            {
                if (riga.LottiCaricoAutomatico && CaricaDettagliAutomatici)
                    rigaDettaglioMovimentazioneBase.Lotto = "<Da Assegnare>";

                if (riga.MatricoleCaricoAutomatico && CaricaDettagliAutomatici)
                    rigaDettaglioMovimentazioneBase.Matricola = "<Da Assegnare>";
            }
            return rigaDettaglioMovimentazioneBase;
        }

        /// <summary>
        /// Replaces the header movement list with the given instance, with no copy; unlike the
        /// fulfilment setter below, null is stored as is.
        /// </summary>
        public virtual void SetDettaglioMovimentazioneTesta(List<Common.RigaDettaglioMovimentazioneBase> dettagliMovimentazioneTesta)
        {
            DettagliMovimentazioneTesta = dettagliMovimentazioneTesta;
        }

        /// <summary>
        /// A null argument becomes an empty list, so DettaglioEvasioneTesta stays non-null for the
        /// LINQ calls above.
        /// </summary>
        public void SetDettaglioEvasioneTesta(List<Common.RigaDettaglioEvasioneCommon> dettaglioEvasioneTesta)
        {
            if (dettaglioEvasioneTesta == null)
            {
                DettaglioEvasioneTesta = new List<Common.RigaDettaglioEvasioneCommon>();
            }
            else
            {
                DettaglioEvasioneTesta = dettaglioEvasioneTesta;
            }
        }

        /// <summary>
        /// Creates a header detail with the given movement number and appends it;
        /// AggiungiDettagliTesta calls it once per detail.
        /// </summary>
        private void SetDettaglioMovimentazioneTesta(Common.RigaDocumentoBase riga, int numeroDettaglioMovimentazione)
        {
            Common.RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazioneBase = GetNuovaRigaDettaglioMovimentazioneTesta(riga, numeroDettaglioMovimentazione);

            DettagliMovimentazioneTesta.Add(rigaDettaglioMovimentazioneBase);
        }
    }
}
