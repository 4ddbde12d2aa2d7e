/*
 * Carries the settings for printing the VAT register summary: year and period, processing type,
 * which attachments and header to print, company data taken from the company parameters, and the
 * stamped-register state. Settings are field-backed properties that raise changing and changed
 * notifications only when the value differs. SettaParametriAzienda fills the company data,
 * SetRegistriBollati supplies the stamped-register object, and SetPeriodoCorrente sets the period
 * from the application date once Anno is known. OnIsValid adds year, period, page-number and
 * definitive-print checks, and FetchReportSource picks the per-activity or the plain report.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Classe che rappresenta il business object per il riepilogo registri iva
    /// </summary>
    /// <remarks>
    /// Classe generata tramite Templates, modificare con cautela.
    /// </remarks>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class RiepilogoRegistriIvaEntity : InvioMailBaseReportEntity
    {
        #region Attributi

        /// <summary>
        /// Anno and PeriodoTabellato use 0 as not set: ControllaValiditaPeriodo reports an error
        /// for either when it is 0.
        /// </summary>
        private short mAnno;
        private short mPeriodo;
        private short mPeriodoTabellato;
        private TipoElaborazione mTipoElaborazione;
        private bool mRiepilogoIvaInSospensione;
        private bool mRiepilogoPlafondUtilizzato;
        private bool mIntestaBollato;
        private int mNumeroPaginaIniziale;
        private string mCodAttivita;
        private bool mStampaTutteAttivita;
        private bool mAbilitaConservazioneSostitutiva;
        private string mRagioneSociale;
        private string mCodiceFiscale;
        private string mPartitaIva;
        private decimal mLimiteVersamento;
        private bool mStampaInRegistroIva;
        /// <summary>
        /// Backs SezionaleIvaDaUtilizzare; the field name differs from the property name, but the
        /// notifications use the property name.
        /// </summary>
        private string mSezionaleIvaDaUsare;
        private bool mPlafondSuProvvisorie;
        private bool mPlafondSuProvvisorieParametriAzienda;
        private bool mLiquidazioneDefinitiva;
        private bool mEsisteLiquidazione;
        private bool mDatiAccontoAnalitico;
        private bool mGestioneAttivitaSeparate;
        private bool mEsistePlafondDisponibile;

        [DataMember]
        private ParametriIva mParametriIvaEDI;
        /// <summary>
        /// The DataMember sits on the field because RegistriBollatiEDI exposes only a getter; the
        /// field is assigned only by SetRegistriBollati.
        /// </summary>
        [DataMember]
        private RegistriBollati mRegistriBollatiEDI;
        #endregion

        #region Proprietà

        /// <summary>
        /// Besides being declared as an equality record selection on column Anno of
        /// COGNumerazioniIva, Anno is the key that Trimestrale looks up in ParametriIvaTrimestrali,
        /// so changing it can change the quarterly flag.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "RecordSelections", FieldName = "Anno", TableName = "COGNumerazioniIva", Operator = Operator.Equal)]
        public short Anno
        {
            get { return this.mAnno; }
            set
            {
                if (this.mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    this.mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// SetPeriodoCorrente fills in Periodo, but validation checks PeriodoTabellato instead, so
        /// a Periodo of 0 is not reported.
        /// </summary>
        [DataMember]
        public short Periodo
        {
            get { return this.mPeriodo; }
            set
            {
                if (this.mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        [DataMember]
        public short PeriodoTabellato
        {
            get { return this.mPeriodoTabellato; }
            set
            {
                if (this.mPeriodoTabellato != value)
                {
                    RaiseNotifyPropertyChanging("PeriodoTabellato");
                    this.mPeriodoTabellato = value;
                    RaiseNotifyPropertyChanged("PeriodoTabellato");
                }
            }
        }

        /// <summary>
        /// CheckDati tests only for Definitiva; other values skip the printed-register check.
        /// </summary>
        [DataMember]
        public TipoElaborazione TipoElaborazione
        {
            get { return this.mTipoElaborazione; }
            set
            {
                if (this.mTipoElaborazione != value)
                {
                    RaiseNotifyPropertyChanging("TipoElaborazione");
                    this.mTipoElaborazione = value;
                    RaiseNotifyPropertyChanged("TipoElaborazione");
                }
            }
        }

        /// <summary>
        /// Exposed to report formulas as StampaSospensione; the next two flags likewise use formula
        /// names that differ from their property names, StampaPlafond and StampaIntestazione.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StampaSospensione")]
        public bool RiepilogoIvaInSospensione
        {
            get { return mRiepilogoIvaInSospensione; }
            set
            {
                if (this.mRiepilogoIvaInSospensione != value)
                {
                    RaiseNotifyPropertyChanging("RiepilogoIvaInSospensione");
                    this.mRiepilogoIvaInSospensione = value;
                    RaiseNotifyPropertyChanged("RiepilogoIvaInSospensione");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StampaPlafond")]
        public bool RiepilogoPlafondUtilizzato
        {
            get { return this.mRiepilogoPlafondUtilizzato; }
            set
            {
                if (this.mRiepilogoPlafondUtilizzato != value)
                {
                    RaiseNotifyPropertyChanging("RiepilogoPlafondUtilizzato");
                    this.mRiepilogoPlafondUtilizzato = value;
                    RaiseNotifyPropertyChanged("RiepilogoPlafondUtilizzato");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Formulas", Name = "StampaIntestazione")]
        public bool IntestaBollato
        {
            get { return this.mIntestaBollato; }
            set
            {
                if (this.mIntestaBollato != value)
                {
                    RaiseNotifyPropertyChanging("IntestaBollato");
                    this.mIntestaBollato = value;
                    RaiseNotifyPropertyChanged("IntestaBollato");
                }
            }
        }

        /// <summary>
        /// The parameter is flagged IgnoreIfDefault, and 0 is the int default; CheckDati requires a
        /// nonzero value whenever IntestaBollato is true.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", IgnoreIfDefault = true)]
        public int NumeroPaginaIniziale
        {
            get { return this.mNumeroPaginaIniziale; }
            set
            {
                if (this.mNumeroPaginaIniziale != value)
                {
                    RaiseNotifyPropertyChanging("NumeroPaginaIniziale");
                    this.mNumeroPaginaIniziale = value;
                    RaiseNotifyPropertyChanged("NumeroPaginaIniziale");
                }
            }
        }

        [DataMember]
        public string CodAttivita
        {
            get { return this.mCodAttivita; }
            set
            {
                if (this.mCodAttivita != value)
                {
                    RaiseNotifyPropertyChanging("CodAttivita");
                    this.mCodAttivita = value;
                    RaiseNotifyPropertyChanged("CodAttivita");
                }
            }
        }

        [DataMember]
        public bool StampaTutteAttivita
        {
            get { return this.mStampaTutteAttivita; }
            set
            {
                if (this.mStampaTutteAttivita != value)
                {
                    RaiseNotifyPropertyChanging("StampaTutteAttivita");
                    this.mStampaTutteAttivita = value;
                    RaiseNotifyPropertyChanged("StampaTutteAttivita");
                }
            }
        }

        /// <summary>
        /// Maps a year, of the same type as Anno, to a quarterly flag; the constructor creates it
        /// empty and this class reads it only through Trimestrale.
        /// </summary>
        [DataMember]
        public Dictionary<short, bool> ParametriIvaTrimestrali { get; set; }

        /// <summary>
        /// Computed on each read and not serialized, since it carries no DataMember; its value
        /// follows Anno and ParametriIvaTrimestrali.
        /// </summary>
        public bool Trimestrale
        {
            get
            {
                // The null test matters because DataContractSerializer does not run constructors,
                // so a deserialized instance without this member has a null dictionary. A year
                // missing from the map leaves the out value false. Example: with an entry for the
                // current Anno set to true the result is true, and for any year not in the map it
                // is false.
                if (this.ParametriIvaTrimestrali != null)
                {
                    bool tr = false;
                    this.ParametriIvaTrimestrali.TryGetValue(this.Anno, out tr);
                    return tr;
                }
                else
                    return false;

            }
        }

        [DataMember]
        public bool AbilitaConservazioneSostitutiva
        {
            get { return this.mAbilitaConservazioneSostitutiva; }
            set
            {
                if (this.mAbilitaConservazioneSostitutiva != value)
                {
                    RaiseNotifyPropertyChanging("AbilitaConservazioneSostitutiva");
                    this.mAbilitaConservazioneSostitutiva = value;
                    RaiseNotifyPropertyChanged("AbilitaConservazioneSostitutiva");
                }
            }
        }

        /// <summary>
        /// RagioneSociale, CodiceFiscale and PartitaIva reach the formulas as RagSociale, CodFisc
        /// and PIva; SettaParametriAzienda fills them from the stamped-register company data.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "RagSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                if (this.mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "CodFisc")]
        public string CodiceFiscale
        {
            get { return this.mCodiceFiscale; }
            set
            {
                if (this.mCodiceFiscale != value)
                {
                    RaiseNotifyPropertyChanging("CodiceFiscale");
                    this.mCodiceFiscale = value;
                    RaiseNotifyPropertyChanged("CodiceFiscale");
                }
            }
        }

        [DataMember]
        [DataParameter(Group = "Formulas", Name = "PIva")]

        public string PartitaIva
        {
            get { return this.mPartitaIva; }
            set
            {
                if (this.mPartitaIva != value)
                {
                    RaiseNotifyPropertyChanging("PartitaIva");
                    this.mPartitaIva = value;
                    RaiseNotifyPropertyChanged("PartitaIva");
                }
            }
        }

        /// <summary>
        /// SettaParametriAzienda fills this from ImportoLiquidazioneMinimaIVA; nothing in this
        /// class checks or uses it further.
        /// </summary>
        [DataMember]
        public decimal LimiteVersamento
        {
            get { return this.mLimiteVersamento; }
            set
            {
                if (this.mLimiteVersamento != value)
                {
                    RaiseNotifyPropertyChanging("LimiteVersamento");
                    this.mLimiteVersamento = value;
                    RaiseNotifyPropertyChanged("LimiteVersamento");
                }
            }
        }

        /// <summary>
        /// Drives the definitive-print check in CheckDati: when true, a Definitiva run needs the
        /// period's VAT registers already printed.
        /// </summary>
        [DataMember]
        public bool StampaInRegistroIva
        {
            get { return this.mStampaInRegistroIva; }
            set
            {
                if (this.mStampaInRegistroIva != value)
                {
                    RaiseNotifyPropertyChanging("StampaInRegistroIva");
                    this.mStampaInRegistroIva = value;
                    RaiseNotifyPropertyChanged("StampaInRegistroIva");
                }
            }
        }

        [DataMember]
        public string SezionaleIvaDaUtilizzare
        {
            get { return this.mSezionaleIvaDaUsare; }
            set
            {
                if (this.mSezionaleIvaDaUsare != value)
                {
                    RaiseNotifyPropertyChanging("SezionaleIvaDaUtilizzare");
                    this.mSezionaleIvaDaUsare = value;
                    RaiseNotifyPropertyChanged("SezionaleIvaDaUtilizzare");
                }
            }
        }

        [DataMember]
        public bool PlafondSuProvvisorie
        {
            get { return this.mPlafondSuProvvisorie; }
            set
            {
                if (this.mPlafondSuProvvisorie != value)
                {
                    RaiseNotifyPropertyChanging("PlafondSuProvvisorie");
                    this.mPlafondSuProvvisorie = value;
                    RaiseNotifyPropertyChanged("PlafondSuProvvisorie");
                }
            }
        }

        /// <summary>
        /// Holds the company-level setting copied in SettaParametriAzienda, kept apart from
        /// PlafondSuProvvisorie, which that method does not touch.
        /// </summary>
        [DataMember]
        public bool PlafondSuProvvisorieParametriAzienda
        {
            get { return this.mPlafondSuProvvisorieParametriAzienda; }
            set
            {
                if (this.mPlafondSuProvvisorieParametriAzienda != value)
                {
                    RaiseNotifyPropertyChanging("PlafondSuProvvisorieParametriAzienda");
                    this.mPlafondSuProvvisorieParametriAzienda = value;
                    RaiseNotifyPropertyChanged("PlafondSuProvvisorieParametriAzienda");
                }
            }
        }

        [DataMember]
        public bool LiquidazioneDefinitiva
        {
            get { return this.mLiquidazioneDefinitiva; }
            set
            {
                if (this.mLiquidazioneDefinitiva != value)
                {
                    RaiseNotifyPropertyChanging("LiquidazioneDefinitiva");
                    this.mLiquidazioneDefinitiva = value;
                    RaiseNotifyPropertyChanged("LiquidazioneDefinitiva");
                }
            }
        }

        [DataMember]
        public bool EsisteLiquidazione
        {
            get { return this.mEsisteLiquidazione; }
            set
            {
                if (this.mEsisteLiquidazione != value)
                {
                    RaiseNotifyPropertyChanging("EsisteLiquidazione");
                    this.mEsisteLiquidazione = value;
                    RaiseNotifyPropertyChanged("EsisteLiquidazione");
                }
            }
        }

        /// <summary>
        /// Exposed to formulas as AccontoAnalitico.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "AccontoAnalitico")]
        public bool DatiAccontoAnalitico
        {
            get { return this.mDatiAccontoAnalitico; }
            set
            {
                if (this.mDatiAccontoAnalitico != value)
                {
                    RaiseNotifyPropertyChanging("DatiAccontoAnalitico");
                    this.mDatiAccontoAnalitico = value;
                    RaiseNotifyPropertyChanged("DatiAccontoAnalitico");
                }
            }
        }

        /// <summary>
        /// Copied from the company parameters; FetchReportSource uses it to choose between the
        /// per-activity report and the plain report.
        /// </summary>
        [DataMember]
        public bool GestioneAttivitaSeparate
        {
            get { return this.mGestioneAttivitaSeparate; }
            set
            {
                if (this.mGestioneAttivitaSeparate != value)
                {
                    RaiseNotifyPropertyChanging("GestioneAttivitaSeparate");
                    this.mGestioneAttivitaSeparate = value;
                    RaiseNotifyPropertyChanged("GestioneAttivitaSeparate");
                }
            }
        }

        [DataMember]
        public bool EsistePlafondDisponibile
        {
            get { return this.mEsistePlafondDisponibile; }
            set
            {
                if (this.mEsistePlafondDisponibile != value)
                {
                    RaiseNotifyPropertyChanging("EsistePlafondDisponibile");
                    this.mEsistePlafondDisponibile = value;
                    RaiseNotifyPropertyChanged("EsistePlafondDisponibile");
                }
            }
        }
        #endregion
        #region Costruttori


        /// <summary>
        /// Istanzia un nuovo oggetto della classe RiepilogoRegistriIvaEntity.
        /// </summary>
        public RiepilogoRegistriIvaEntity()
            : base()
        {
            // The dictionary starts empty, so Trimestrale is false until entries are added.
            ParametriIvaTrimestrali = new Dictionary<short, bool>();
        }
        #endregion

        #region Metodi

        /// <summary>
        /// Metodo che setta i dati dei parametri azienda
        /// </summary>
        /// <param name="parametriazienda"></param>
        public void SettaParametriAzienda(Common.ParametriAziendaContabili parametriazienda)
        {
            // Each assignment goes through the property setter, so only values that actually
            // change raise notifications. A null parametriazienda throws here, before any property
            // is set.
            this.PlafondSuProvvisorieParametriAzienda = parametriazienda.PlafondSuPNProvvisorie;
            this.StampaInRegistroIva = parametriazienda.RiepilogoIvaInIvaVendite;
            this.SezionaleIvaDaUtilizzare = parametriazienda.SezionaleIvaVenditePerRiepilogoIva;
            this.LimiteVersamento = parametriazienda.ImportoLiquidazioneMinimaIVA;
            this.RagioneSociale = parametriazienda.RagioneSocialeBollato;
            this.PartitaIva = parametriazienda.PartitaIvaBollato;
            this.CodiceFiscale = parametriazienda.CodiceFiscaleBollato;
            // AttivitaSeparate is read after a cast to Common.ParametriAzienda, so the argument
            // must be of that type or derived from it. Otherwise the cast throws
            // InvalidCastException after the earlier properties have already been set.
            this.GestioneAttivitaSeparate = ((Common.ParametriAzienda)parametriazienda).AttivitaSeparate;
        }
        /// <summary>
        /// Metodo che controlla la validità delle proprietà di Periodo
        /// </summary>
        public MessageList ControllaValiditaPeriodo()
        {
            // Returns a new list on each call, holding at most two errors, so callers can check
            // year and period on their own before full validation; CheckDati builds on this list.
            MessageList msg = new MessageList();
            if (this.Anno == 0)
                msg.Add(new MessageItem("Impostare l'anno di elaborazione", -1, "Anno", MessageType.Error));

            // PeriodoTabellato, not Periodo, is the field checked here.
            if (this.PeriodoTabellato == 0)
                msg.Add(new MessageItem("Impostare il periodo di elaborazione", -1, "PeriodoTabellato", MessageType.Error));

            return msg;
        }

        /// <summary>
        /// Read-only view of the object passed to SetRegistriBollati; it is null until that call
        /// unless it came in through deserialization.
        /// </summary>
        public RegistriBollati RegistriBollatiEDI
        {
            get { return this.mRegistriBollatiEDI; }
        }

        public void SetRegistriBollati(RegistriBollati registriBollatiEDI)
        {
            // Must be called before validating a Definitiva run with StampaInRegistroIva true,
            // because CheckDati reads RegistriIvaPeriodoStampati from this object without a null
            // test.
            this.mRegistriBollatiEDI = registriBollatiEDI;
        }

        /// <summary>
        /// Metodo che setta il periodo dello stesso alla data applicazione più vicina
        /// </summary>
        public void SetPeriodoCorrente()
        {
            // Trimestrale is derived from Anno, so Anno and ParametriIvaTrimestrali must be set
            // before this call. In the quarterly case the month of the application date goes
            // through DateUtility.PeriodoTrimestre and then DateUtility.UltimoMeseTrimestre;
            // otherwise Periodo is the month number itself, from 1 to 12. PeriodoTabellato is left
            // unchanged.
            if (this.Trimestrale)
                this.Periodo = (short)DateUtility.UltimoMeseTrimestre((DateUtility.PeriodoTrimestre(UserContext.Current.DataApplicazione.Month)));
            else
                this.Periodo = (short)UserContext.Current.DataApplicazione.Month;
        }

        /// <summary>
        /// Fetch del report da stampare
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            // The base runs first and its choice is then overwritten. For any property name, the
            // selection ends as RiepilogoRegistriIvaAttivita when GestioneAttivitaSeparate is true
            // and as RiepilogoRegistriIva otherwise.
            base.FetchReportSource(propertyName);
            if (this.GestioneAttivitaSeparate)
                this.ReportSources.SelectedItem = ReportSources["RiepilogoRegistriIvaAttivita"];
            else
                this.ReportSources.SelectedItem = ReportSources["RiepilogoRegistriIva"];
        }
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            // The cast picks the Add overload for a sequence of MessageItem, appending each
            // message CheckDati returns after the base ones.
            messageList.Add((IEnumerable<MessageItem>)CheckDati());
        }

        /// <summary>
        /// Starts from the period checks, so year and period errors come first in the returned
        /// list.
        /// </summary>
        private MessageList CheckDati()
        {
            MessageList msg = this.ControllaValiditaPeriodo();
            // IntestaBollato with a page number of 0 is an error; without IntestaBollato the page
            // number may stay 0.
            if (this.IntestaBollato && this.NumeroPaginaIniziale == 0)
                msg.Add(new MessageItem("Inserire il numero di pagina iniziale", -1, "NumeroPaginaIniziale", MessageType.Error));

            // A message is added only when all three conditions hold: a Definitiva run,
            // StampaInRegistroIva set, and the period's registers not yet printed. The same text
            // is then an Error when IntestaBollato is true and only a Warning otherwise; the else
            // belongs to the inner if. Unlike the other messages, these carry no property name.
            if (this.TipoElaborazione == Contabilita.TipoElaborazione.Definitiva && this.StampaInRegistroIva && !this.RegistriBollatiEDI.RegistriIvaPeriodoStampati)
                if (this.IntestaBollato)
                    msg.Add(new MessageItem("Il registro iva vendite che deve essere contenuto nel riepilogo registri iva, non è ancora stato stampato in maniera definitiva", -1, MessageType.Error));
                else
                    msg.Add(new MessageItem("Il registro iva vendite che deve essere contenuto nel riepilogo registri iva, non è ancora stato stampato in maniera definitiva", -1, MessageType.Warning));
            
            return msg;
        }
        #endregion
    }
}
