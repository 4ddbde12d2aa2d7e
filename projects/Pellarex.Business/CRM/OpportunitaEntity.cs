/*
 * Holds one sales opportunity: header fields mapped to columns, a list of rows in
 * RigheOpportunita, and the pricing logic that fills and totals those rows. Values flow from a
 * price lookup into each row through SetRigaOpportunita and SetPrezziArticolo. CalcolaTotaliRiga
 * then stores each row's discount in ImportoSconto, and CalcolaTotali sums the rows into Ricavo.
 * Gift rows are copied from a parent row and linked back to it through RigaCollegata, and
 * EliminaRigheCollegate follows that link when deleting. The extension class at the end gives the
 * row collection typed Add, Remove and CreateRow calls by casting it to IList or
 * IObservableSlave1N. SetCambio must run before the total or the currency properties are read,
 * because they dereference CambioDocumentoEDI.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    /// <summary>
    /// Serialized entity whose column-mapped properties share one pattern: a private backing field
    /// and a setter that raises change notifications. Validation comes from the OnIsValid override,
    /// and row handling and discount arithmetic come from the public methods further down.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class OpportunitaEntity : AbstractCardEntity
    {
        #region public AbstractEntity

        #region FIELDS

        /// <summary>
        /// Every backing field starts at its type's default: 0 for numbers and ids, false for
        /// flags, null for strings, and the first enum member for the enums.
        /// </summary>
        private TipoAnagraficaClienteFornitoreLeads mTipoAnagrafica = default(TipoAnagraficaClienteFornitoreLeads);
        private short mIdStatoOpportunita = default(short);
        private int mIdOpportunita = default(int);
        private int mIdAnagrafica = default(int);
        private decimal mRicavo = default(decimal);
        /// <summary>
        /// The three dates start at DateTime.MinValue; OnIsValid decides whether a date is set
        /// through DBHelper.IsNullDate rather than comparing against this default directly.
        /// </summary>
        private System.DateTime mDataInizio = default(System.DateTime);
        private System.DateTime mDataFine = default(System.DateTime);
        private System.DateTime mDataChiusura = default(System.DateTime);
        private string mDescrizione = default(string);
        private string mNote = default(string);
        private decimal mProbabilitaChiusura = default(decimal);
        private string mId = default(string);
        private string mDivisa = default(string);
        private string mCodiceProprieta = default(string);
        private bool mValoreUnitarioIvato = default(bool);
        private decimal mRicavoEffettivo = default(decimal);
        private int mIdPipeline = default(int);
        private int mIdAgente = default(int);
        private int mScheduleID = default(int);
        private string mCodTipologiaOpportunita = default(string);
        private StatoChiusuraAttivitaOpportunita mStatoChiusura = default(StatoChiusuraAttivitaOpportunita);
        private bool mChiusaConSuccesso = default(bool);
        private string mOperatore = default(string);
        private string mCodiceUnivoco = default(string);
        #endregion FIELDS


        #region PROPERTIES
        /// <summary>
        /// Rappresenta l'entita TipoAnagrafica.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica
        {
            get { return this.mTipoAnagrafica; }
            // The setter raises the changing notification, stores the value, and then raises the
            // changed notification, but only when the new value differs. Assigning the current
            // value again raises nothing; every column property below repeats this pattern.
            set { if (this.mTipoAnagrafica != value) { this.RaiseNotifyPropertyChanging("TipoAnagrafica"); this.mTipoAnagrafica = value; this.RaiseNotifyPropertyChanged("TipoAnagrafica"); } }
        }
        /// <summary>
        /// Rappresenta l'entita IdStatoOpportunita.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "IdStatoOpportunita")]
        [NoTemplateAttribute]
        public short IdStatoOpportunita
        {
            get { return this.mIdStatoOpportunita; }
            // OnIsValid treats 0 as "no state chosen" and reports an error for it.
            set { if (this.mIdStatoOpportunita != value) { this.RaiseNotifyPropertyChanging("IdStatoOpportunita"); this.mIdStatoOpportunita = value; this.RaiseNotifyPropertyChanged("IdStatoOpportunita"); } }
        }
        /// <summary>
        /// Rappresenta l'entita IdOpportunita.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "IdOpportunita")]
        public int IdOpportunita
        {
            get { return this.mIdOpportunita; }
            set { if (this.mIdOpportunita != value) { this.RaiseNotifyPropertyChanging("IdOpportunita"); this.mIdOpportunita = value; this.RaiseNotifyPropertyChanged("IdOpportunita"); } }
        }
        /// <summary>
        /// Rappresenta l'entita IdAnagrafica.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "IdAnagrafica")]
        public int IdAnagrafica
        {
            get { return this.mIdAnagrafica; }
            // A value of 0 means no customer or lead is linked; OnIsValid rejects it. The value is
            // also copied into the parameter entity built for each row.
            set { if (this.mIdAnagrafica != value) { this.RaiseNotifyPropertyChanging("IdAnagrafica"); this.mIdAnagrafica = value; this.RaiseNotifyPropertyChanged("IdAnagrafica"); } }
        }
        /// <summary>
        /// Rappresenta l'entita Ricavo.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "Ricavo")]
        public decimal Ricavo
        {
            get { return this.mRicavo; }
            // CalcolaTotali overwrites this on every call with the rounded sum of the row amounts,
            // so a value assigned directly is lost on the next recalculation.
            set { if (this.mRicavo != value) { this.RaiseNotifyPropertyChanging("Ricavo"); this.mRicavo = value; this.RaiseNotifyPropertyChanged("Ricavo"); } }
        }
        /// <summary>
        /// Rappresenta l'entita DataInizio.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "DataInizio")]
        public System.DateTime DataInizio
        {
            get { return this.mDataInizio; }
            // GeneraRigaOpportunitaParamEntity passes this date to the row parameters as
            // DataOpportunita.
            set { if (this.mDataInizio != value) { this.RaiseNotifyPropertyChanging("DataInizio"); this.mDataInizio = value; this.RaiseNotifyPropertyChanged("DataInizio"); } }
        }
        /// <summary>
        /// Rappresenta l'entita DataFine.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "DataFine")]
        public System.DateTime DataFine
        {
            get { return this.mDataFine; }
            set { if (this.mDataFine != value) { this.RaiseNotifyPropertyChanging("DataFine"); this.mDataFine = value; this.RaiseNotifyPropertyChanged("DataFine"); } }
        }
        /// <summary>
        /// Rappresenta l'entita DataChiusura.
        /// </summary>
        /// 
        [NoTemplateAttribute]
        [DataMember()]
        [Column(Name = "DataChiusura")]
        public System.DateTime DataChiusura
        {
            get { return this.mDataChiusura; }
            set { if (this.mDataChiusura != value) { this.RaiseNotifyPropertyChanging("DataChiusura"); this.mDataChiusura = value; this.RaiseNotifyPropertyChanged("DataChiusura"); } }
        }
        /// <summary>
        /// Rappresenta l'entita Descrizione.
        /// </summary>
        /// 
        [DataMember()]
        [Required()]
        [Column(Name = "Descrizione")]
        public string Descrizione
        {
            get { return this.mDescrizione; }
            // Strings are compared by value here, so assigning an equal string held in a different
            // instance raises no notification.
            set { if (this.mDescrizione != value) { this.RaiseNotifyPropertyChanging("Descrizione"); this.mDescrizione = value; this.RaiseNotifyPropertyChanged("Descrizione"); } }
        }
        /// <summary>
        /// Rappresenta l'entita Note.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "Note")]
        public string Note
        {
            get { return this.mNote; }
            set { if (this.mNote != value) { this.RaiseNotifyPropertyChanging("Note"); this.mNote = value; this.RaiseNotifyPropertyChanged("Note"); } }
        }
        /// <summary>
        /// Rappresenta l'entita ProbabilitaChiusura.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "ProbabilitaChiusura")]
        [NoTemplateAttribute]
        public decimal ProbabilitaChiusura
        {
            get { return this.mProbabilitaChiusura; }
            set { if (this.mProbabilitaChiusura != value) { this.RaiseNotifyPropertyChanging("ProbabilitaChiusura"); this.mProbabilitaChiusura = value; this.RaiseNotifyPropertyChanged("ProbabilitaChiusura"); } }
        }
        /// <summary>
        /// Rappresenta l'entita Id.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "Id")]
        public string Id
        {
            get { return this.mId; }
            set { if (this.mId != value) { this.RaiseNotifyPropertyChanging("Id"); this.mId = value; this.RaiseNotifyPropertyChanged("Id"); } }
        }
        /// <summary>
        /// Rappresenta l'entita Divisa.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            // Mapped to the column CodDivisa. SetCambio overwrites it with the document currency
            // of any valid exchange it stores.
            get { return this.mDivisa; }
            set { if (this.mDivisa != value) { this.RaiseNotifyPropertyChanging("Divisa"); this.mDivisa = value; this.RaiseNotifyPropertyChanged("Divisa"); } }
        }
        /// <summary>
        /// Rappresenta l'entita CodiceProprieta.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "CodProprieta")]
        public string CodiceProprieta
        {
            get { return this.mCodiceProprieta; }
            // Mapped to the column CodProprieta and copied into every row parameter entity.
            set { if (this.mCodiceProprieta != value) { this.RaiseNotifyPropertyChanging("CodiceProprieta"); this.mCodiceProprieta = value; this.RaiseNotifyPropertyChanged("CodiceProprieta"); } }
        }
        /// <summary>
        /// Rappresenta l'entita ValoreUnitarioIvato.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "ValoreUnitarioIvato")]
        public bool ValoreUnitarioIvato
        {
            get { return this.mValoreUnitarioIvato; }
            // Copied into the row parameter entity. The row discount arithmetic in this class does
            // not read it.
            set { if (this.mValoreUnitarioIvato != value) { this.RaiseNotifyPropertyChanging("ValoreUnitarioIvato"); this.mValoreUnitarioIvato = value; this.RaiseNotifyPropertyChanged("ValoreUnitarioIvato"); } }
        }
        /// <summary>
        /// Rappresenta l'entita RicavoEffettivo.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "RicavoEffettivo")]
        public decimal RicavoEffettivo
        {
            get { return this.mRicavoEffettivo; }
            set { if (this.mRicavoEffettivo != value) { this.RaiseNotifyPropertyChanging("RicavoEffettivo"); this.mRicavoEffettivo = value; this.RaiseNotifyPropertyChanged("RicavoEffettivo"); } }
        }
        /// <summary>
        /// Rappresenta l'entita IdPipeline.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "IdPipeline")]
        public int IdPipeline
        {
            get { return this.mIdPipeline; }
            set { if (this.mIdPipeline != value) { this.RaiseNotifyPropertyChanging("IdPipeline"); this.mIdPipeline = value; this.RaiseNotifyPropertyChanged("IdPipeline"); } }
        }
        /// <summary>
        /// Rappresenta l'entita IdAgente.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "IdAgente")]
        public int IdAgente
        {
            get { return this.mIdAgente; }
            set { if (this.mIdAgente != value) { this.RaiseNotifyPropertyChanging("IdAgente"); this.mIdAgente = value; this.RaiseNotifyPropertyChanged("IdAgente"); } }
        }
        /// <summary>
        /// Rappresenta l'entita ScheduleID.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "ScheduleID")]
        public int ScheduleID
        {
            get { return this.mScheduleID; }
            set { if (this.mScheduleID != value) { this.RaiseNotifyPropertyChanging("ScheduleID"); this.mScheduleID = value; this.RaiseNotifyPropertyChanged("ScheduleID"); } }
        }
        /// <summary>
        /// Rappresenta l'entita CodTipologiaOpportunita.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "CodTipologiaOpportunita")]
        public string CodTipologiaOpportunita
        {
            get { return this.mCodTipologiaOpportunita; }
            set { if (this.mCodTipologiaOpportunita != value) { this.RaiseNotifyPropertyChanging("CodTipologiaOpportunita"); this.mCodTipologiaOpportunita = value; this.RaiseNotifyPropertyChanged("CodTipologiaOpportunita"); } }
        }
        /// <summary>
        /// Rappresenta l'entita StatoChiusura.
        /// </summary>
        /// 

        [NoTemplateAttribute]
        [DataMember()]
        [Column(Name = "StatoChiusura")]
        public StatoChiusuraAttivitaOpportunita StatoChiusura
        {
            get { return this.mStatoChiusura; }
            set { if (this.mStatoChiusura != value) { this.RaiseNotifyPropertyChanging("StatoChiusura"); this.mStatoChiusura = value; this.RaiseNotifyPropertyChanged("StatoChiusura"); } }
        }
        /// <summary>
        /// Rappresenta l'entita ChiusaConSuccesso.
        /// </summary>
        /// 
        [NoTemplateAttribute]
        [DataMember()]
        [Column(Name = "ChiusaSuccesso")]
        public bool ChiusaConSuccesso
        {
            // The property name differs from its column, which is ChiusaSuccesso.
            get { return this.mChiusaConSuccesso; }
            set { if (this.mChiusaConSuccesso != value) { this.RaiseNotifyPropertyChanging("ChiusaConSuccesso"); this.mChiusaConSuccesso = value; this.RaiseNotifyPropertyChanged("ChiusaConSuccesso"); } }
        }
        /// <summary>
        /// Rappresenta l'entita Operatore.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "CodOperaio")]
        public string Operatore
        {
            get { return this.mOperatore; }
            // The property name differs from its column, which is CodOperaio.
            set { if (this.mOperatore != value) { this.RaiseNotifyPropertyChanging("Operatore"); this.mOperatore = value; this.RaiseNotifyPropertyChanged("Operatore"); } }
        }
        /// <summary>
        /// Rappresenta l'entita CodiceUnivoco.
        /// </summary>
        /// 
        [DataMember()]
        [Column(Name = "CodiceUnivoco")]
        public string CodiceUnivoco
        {
            get { return this.mCodiceUnivoco; }
            set { if (this.mCodiceUnivoco != value) { this.RaiseNotifyPropertyChanging("CodiceUnivoco"); this.mCodiceUnivoco = value; this.RaiseNotifyPropertyChanged("CodiceUnivoco"); } }
        }

        /// <summary>
        /// Serialized but has no Column attribute and no change notification, like the other
        /// auto-properties that follow.
        /// </summary>
        [DataMember]
        public string ExternalUserName { get; set; } 
        #endregion PROPERTIES


        #region METHODS ENTITY

        #region OVERRIDED INHERITED METHODS

        /// <summary>
        /// Runs every check independently and adds one error per failed check, so the caller gets
        /// all the problems at once. For example, a missing IdAnagrafica plus a missing DataFine
        /// gives two messages.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            if (this.IdAnagrafica == 0)
            {
                messageList.Add(new MessageItem("Impostare l'anagrafica Lead/Cliente.", -1, "IdAnagrafica", MessageType.Error));
            }

            if (DBHelper.IsNullDate(this.DataInizio))
            {
                messageList.Add(new MessageItem("Impostare la Data Inizio Opportunità.", -1, "DataInizio", MessageType.Error));
            }

            if (DBHelper.IsNullDate(this.DataFine))
            {
                messageList.Add(new MessageItem("Impostare la Data Fine Opportunità.", -1, "DataFine", MessageType.Error));
            }

            // The order check runs only when both dates are set, so a missing date produces just
            // its own "set the date" message.
            if (!DBHelper.IsNullDate(this.DataInizio) && !DBHelper.IsNullDate(this.DataFine)) 
            {
                // Only the date parts are compared, so a start later on the same day as the end
                // still passes. The error is reported under the key StartDate.
                if (this.DataInizio.Date > this.DataFine.Date)
                {
                    messageList.Add(new MessageItem("Le Date Inizio e Fine Opportunità sono incongruenti.", -1, "StartDate", MessageType.Error));
                }
            }

            if (this.IdStatoOpportunita == 0)
            {
                messageList.Add(new MessageItem("Impostare lo Stato Opportunità.", -1, "IdStatoOpportunita", MessageType.Error));
            }
        }

        [DataMember]
        public bool AbilitaGestioneDateValidita { get; set; }
        /// <summary>
        /// When true, gift rows get no discounts. SetPrezziArticolo zeroes them,
        /// InserisciRigaOmaggio does not copy them from the parent, and CalcolaScontoRiga returns 0
        /// for them.
        /// </summary>
        [DataMember]
        public bool NoScontoSuOmaggio { get; set; }
        /// <summary>
        /// Chooses the discount order in CalcolaScontoRiga: with PrimaPercentualiSconto the
        /// percentages apply to the full amount; otherwise the fixed discount is taken off first.
        /// </summary>
        [DataMember]
        public TipoScontoListino TipoScontoListino { get; set; }
        /// <summary>
        /// When true, CalcolaScontoRiga multiplies ScontoAValore by the row quantity; when false it
        /// applies ScontoAValore once per row.
        /// </summary>
        [DataMember]
        public bool ScontoAValoreUnitario { get; set; }
        /// <summary>
        /// Reads through CambioDocumentoEDI, so it throws NullReferenceException until SetCambio
        /// has stored an exchange.
        /// </summary>
        public Valuta ValutaBase
        {
            get
            {
                return CambioDocumentoEDI.ValutaBase;
            }
        }

        public Valuta ValutaDocumento
        {
            get
            {
                return CambioDocumentoEDI.ValutaDocumento;
            }
        }

        [DataMember]
        public int NumeroSconti { get; set; }
        [DataMember]
        public bool AttivitaPerAltri { get; set; }
        [DataMember]
        public bool GestioneFiltriAttivita { get; set; }
        [DataMember]
        public int ScheduleIDUtenteLogin { get; set; }
        [DataMember]
        public bool GestioneAttivitaOpportunita { get; set; }
        [DataMember]
        public bool GestioneAttivitaOperatore { get; set; }
        [DataMember]
        public string EtichettaOpportunita { get; set; }
        /// <summary>
        /// Rappresenta l'entita Categoria.
        /// </summary>
        /// 
        [DataMember()]
        public string Categoria { get; set; }

        [DataMember]
        public string TimeLineDescription { get; set; }
        /// <summary>
        /// The row methods below assume this collection is assigned. Its Add, Remove and CreateRow
        /// calls resolve to the extensions in RigheOpportunitaExt unless the collection type
        /// supplies its own members with those signatures.
        /// </summary>
        [DataMember()]
        public ObservableSlave1N<RigaOpportunita> RigheOpportunita { get; set; }
        /// <summary>
        /// Rappresenta l'entita CambioDocumentoEDI.
        /// </summary>
        /// 
        [DataMember()]
        public Cambio CambioDocumentoEDI { get; protected set; }
        #endregion OVERRIDED INHERITED METHODS

        #region METHODS

        /// <summary>
        /// Removes every row linked to idRiga whose type matches tipoRiga; TipoRigaDocumento.Any
        /// matches every type. Each removed row that is not a discount row then has its own linked
        /// discount rows removed by a recursive call. Example: deleting with (5, Any) removes gift
        /// row 8 linked to 5, then any discount row linked to 8. The ToList snapshot is needed
        /// because the loop removes from the same collection it filters.
        /// </summary>
        public void EliminaRigheCollegate(int idRiga, TipoRigaDocumento tipoRiga)
        {
            foreach (var rigaDocumento in RigheOpportunita.Cast<RigaOpportunita>().Where(riga => riga.RigaCollegata == idRiga && (tipoRiga == TipoRigaDocumento.Any | riga.TipoRiga == tipoRiga)).ToList())
            {
                this.RigheOpportunita.Remove(rigaDocumento);

                if (rigaDocumento.TipoRiga != TipoRigaDocumento.RigaSconto)
                {
                    EliminaRigheCollegate(rigaDocumento.IdRiga, TipoRigaDocumento.RigaSconto);
                }
            }
        }

        /// <summary>
        /// A null argument clears the exchange. An exchange whose IsValid is false is ignored and
        /// the previous one stays. A valid one is stored and its document currency code is copied
        /// into Divisa, which raises Divisa's notifications.
        /// </summary>
        public void SetCambio(Cambio cambio)
        {
            if (cambio != null)
            {
                if (cambio.IsValid)
                {
                    CambioDocumentoEDI = cambio;
                    Divisa = cambio.ValutaDocumento.Divisa;
                }
            }
            else
            {
                CambioDocumentoEDI = null;
            }
        }

        /// <summary>
        /// Does nothing when the price result is not valid. Otherwise it copies the unit price, the
        /// price-list data and the four percentage discounts plus the fixed discount, except that a
        /// gift row gets zero discounts when NoScontoSuOmaggio is set. ImportoSconto is not touched
        /// here; in this class it is set only by CalcolaTotaliRiga.
        /// </summary>
        public void SetPrezziArticolo(RigaOpportunita riga, PrezziScontiProdottoRigaDocumento prezziScontiProdottoRigaDocumento)
        {
            if (prezziScontiProdottoRigaDocumento.IsValid)
            {
                riga.ValoreUnitario = prezziScontiProdottoRigaDocumento.ValoreUnitario;

                if (riga.TipoRiga == TipoRigaDocumento.Omaggio && NoScontoSuOmaggio)
                {
                    riga.Sconto1 = 0;
                    riga.Sconto2 = 0;
                    riga.Sconto3 = 0;
                    riga.Sconto4 = 0;
                    riga.ScontoAValore = 0;
                }
                else
                {
                    riga.Sconto1 = prezziScontiProdottoRigaDocumento.Sconto1;
                    riga.Sconto2 = prezziScontiProdottoRigaDocumento.Sconto2;
                    riga.Sconto3 = prezziScontiProdottoRigaDocumento.Sconto3;
                    riga.Sconto4 = prezziScontiProdottoRigaDocumento.Sconto4;
                    riga.ScontoAValore = prezziScontiProdottoRigaDocumento.ScontoAValore;
                }

                riga.IdListino = prezziScontiProdottoRigaDocumento.IdListino;
                riga.DescrizioneListino = prezziScontiProdottoRigaDocumento.DescrizioneListino;
                riga.TipoListino = prezziScontiProdottoRigaDocumento.TipoListino;
            }
        }

        /// <summary>
        /// A null result leaves the row unchanged. TipoRiga is assigned before SetPrezziArticolo
        /// runs, so the gift check there sees the new row type rather than the old one.
        /// </summary>
        public void SetRigaOpportunita(RigaOpportunita riga, RigaOpportunitaResult rigaOpportunitaResult)
        {
            if (rigaOpportunitaResult != null)
            {
                riga.TipoRiga = rigaOpportunitaResult.TipoRiga;
                riga.Descrizione = rigaOpportunitaResult.Descrizione;

                riga.Quantita = rigaOpportunitaResult.Quantita;
                riga.QuantitaBase = rigaOpportunitaResult.QuantitaBase;
                riga.UnitaMisura = rigaOpportunitaResult.UnitaMisura;
                riga.FattoreConversione = rigaOpportunitaResult.FattoreConversione;
                riga.QuantitaTotale = rigaOpportunitaResult.QuantitaTotale;
                riga.QuantitaPagata = rigaOpportunitaResult.QuantitaPagata;
                riga.IdPromozione = rigaOpportunitaResult.IdPromozione;

                SetPrezziArticolo(riga, rigaOpportunitaResult.PrezziProdotto);
            }
        }

        /// <summary>
        /// Copies every property from the parent row except the numbering, so the gift row keeps
        /// its own NumeroRiga and IdRiga. When NoScontoSuOmaggio is set, the discount fields and
        /// ImportoSconto are also left as the gift row already had them. The row is then marked as
        /// a gift, linked to the parent's IdRiga, and the quantity is split between the two rows.
        /// </summary>
        public void InserisciRigaOmaggio(RigaOpportunita riga, RigaOpportunita rigaOmaggio)
        {
            var propertyExclude = new List<string>();
            propertyExclude.Add("NumeroRiga");
            propertyExclude.Add("IdRiga");
            if (NoScontoSuOmaggio)
            {
                propertyExclude.Add("Sconto1");
                propertyExclude.Add("Sconto2");
                propertyExclude.Add("Sconto3");
                propertyExclude.Add("Sconto4");
                propertyExclude.Add("ScontoAValore");
                propertyExclude.Add("ImportoSconto");

            }

            EntityMapper.Copy(riga, rigaOmaggio, propertyExclude);
            rigaOmaggio.TipoRiga = TipoRigaDocumento.Omaggio;
            rigaOmaggio.RigaCollegata = riga.IdRiga;

            ImpostaValoriRighePromozione(riga, rigaOmaggio);
        }

        /// <summary>
        /// Splits the parent quantity into paid and free parts using QuantitaTotale as the
        /// promotion block size and QuantitaPagata as the paid units per block. The leftover that
        /// does not fill a block stays paid. Example: Quantita 7, block 3, paid 2 gives a remainder
        /// of 1 and 6 units in blocks, of which 4 are paid and 2 are free. The parent ends with 5
        /// and the gift row with 2, so the total is kept. A QuantitaTotale of 0 makes the decimal
        /// remainder throw DivideByZeroException.
        /// </summary>
        public void ImpostaValoriRighePromozione(RigaOpportunita rigaPadre, RigaOpportunita rigaOmaggio)
        {
            decimal qtaSuperamento = 0;
            decimal qtaPromo = 0;
            var qtaPagataPreRisc = rigaPadre.Quantita;
            var modulo = qtaPagataPreRisc % rigaPadre.QuantitaTotale;
            var qtaPagata = qtaPagataPreRisc - modulo;
            qtaSuperamento = qtaPagata * rigaPadre.QuantitaPagata / rigaPadre.QuantitaTotale;
            qtaPromo = qtaPagata - qtaSuperamento;

            // The parent quantity is overwritten here, so running the split again on the same rows
            // divides the already reduced amount. In the example, 5 would become 4 paid and 1
            // free.
            rigaPadre.Quantita = qtaSuperamento + modulo;
            // Base quantities follow the new quantities through the unit conversion factor,
            // rounded by ProdottiBase.ArrotondaQuantita.
            rigaPadre.QuantitaBase = ProdottiBase.ArrotondaQuantita(rigaPadre.Quantita * rigaPadre.FattoreConversione);

            rigaOmaggio.Quantita = qtaPromo;
            rigaOmaggio.QuantitaBase = ProdottiBase.ArrotondaQuantita(rigaOmaggio.Quantita * rigaOmaggio.FattoreConversione);

            // A quantity too small to fill one block leaves nothing free; for example, 2 units
            // with a block of 3 give a gift quantity of 0. The empty gift row is then dropped from
            // the collection.
            if (rigaOmaggio.Quantita == 0)
            {
                this.RigheOpportunita.Remove(rigaOmaggio);
            }
        }

        /// <summary>
        /// Combines row values with header values (customer, property code, currency, exchange,
        /// start date, VAT flag and category) into a fresh parameter object. Nothing on the row or
        /// the entity is changed.
        /// </summary>
        public RigaOpportunitaParamEntity GeneraRigaOpportunitaParamEntity(RigaOpportunita riga)
        {
            return new RigaOpportunitaParamEntity()
            {
                Articolo = riga.Articolo,
                CodiceProprieta = this.CodiceProprieta,
                Descrizione = riga.Descrizione,
                Divisa = this.Divisa,
                IdAnagrafica = this.IdAnagrafica,
                IdListino = riga.IdListino,
                IdRiga = riga.IdRiga,
                NumeroRiga = riga.NumeroRiga,
                Quantita = riga.Quantita,
                Sconto1 = riga.Sconto1,
                Sconto2 = riga.Sconto2,
                Sconto3 = riga.Sconto3,
                Sconto4 = riga.Sconto4,
                ScontoAValore = riga.ScontoAValore,
                TipoAnagrafica = this.TipoAnagrafica,
                TipoRiga = riga.TipoRiga,
                UnitaMisura = riga.UnitaMisura,
                ValoreUnitario = riga.ValoreUnitario,
                FattoreConversione = riga.FattoreConversione,
                DataOpportunita = this.DataInizio,
                CambioDocumentoEDI = this.CambioDocumentoEDI,
                ValoreUnitarioIvato = this.ValoreUnitarioIvato,
                Categoria = this.Categoria

            };
        }

        /// <summary>
        /// Stores the discount amount of one row in ImportoSconto, always with discount calculation
        /// switched on. Each row must go through this before CalcolaTotali, which subtracts
        /// ImportoSconto as stored.
        /// </summary>
        public void CalcolaTotaliRiga(RigaOpportunita riga, Cambio cambioDocumentoEDI, bool noScontoSuOmaggio, bool valoreUnitarioIvato, TipoScontoListino tipoScontoListino, bool scontoAValoreUnitario)
        {
            riga.ImportoSconto = 0;

            riga.ImportoSconto = CalcolaScontoRiga(riga, cambioDocumentoEDI, true, noScontoSuOmaggio, tipoScontoListino, scontoAValoreUnitario);
        }

        /// <summary>
        /// Ricavo is the sum over all rows of quantity times unit price minus ImportoSconto,
        /// rounded by the base currency. Example: rows 2 × 10 with discount 3 and 1 × 5 with none
        /// give 22. An empty collection gives a rounded 0. It reads CambioDocumentoEDI and so needs
        /// SetCambio first.
        /// </summary>
        public void CalcolaTotali()
        {
            this.Ricavo = CambioDocumentoEDI.ValutaBase.ArrotondaValoreMagazzino(this.RigheOpportunita.Sum(riga => (riga.Quantita * riga.ValoreUnitario) - riga.ImportoSconto));

        }

        /// <summary>
        /// Returns the total discount for one row as a single amount, rounded in the document
        /// currency. It returns 0 when calcolaSconti is false or when the row is a gift and gift
        /// discounts are disabled. The four percentages cascade, each applying to what the previous
        /// ones left. The fixed discount is counted per unit or once, depending on
        /// scontoAValoreUnitario.
        /// </summary>
        protected virtual decimal CalcolaScontoRiga(RigaOpportunita riga, Cambio cambioDocumentoEDI, bool calcolaSconti, bool noScontoSuOmaggio, TipoScontoListino tipoSconto, bool scontoAValoreUnitario)
        {
            decimal importoSconto = 0;
            // This factor multiplies ScontoAValore: the row quantity when the fixed discount is
            // per unit, otherwise 1.
            decimal valoreScontoAValoreUnitario = scontoAValoreUnitario ? riga.Quantita : 1;

            if (calcolaSconti)
            {
                if (riga.TipoRiga != TipoRigaDocumento.Omaggio || (riga.TipoRiga == TipoRigaDocumento.Omaggio && !noScontoSuOmaggio))
                {
                    decimal imponibile = riga.Quantita * riga.ValoreUnitario;
                    decimal importoSconto1 = 0;
                    decimal importoSconto2 = 0;
                    decimal importoSconto3 = 0;
                    decimal importoSconto4 = 0;

                    // Percentages first. Example: 2 × 50 = 100, Sconto1 10, Sconto2 5,
                    // ScontoAValore 4 per unit (8 in all): 10, then 4.5 on the remaining 90, so
                    // the total discount is 8 + 10 + 4.5 = 22.5.
                    if (tipoSconto == TipoScontoListino.PrimaPercentualiSconto)
                    {
                        if (imponibile >= 0)
                        {
                            importoSconto1 = (imponibile * riga.Sconto1) / 100;
                            importoSconto2 = ((imponibile - importoSconto1) * riga.Sconto2) / 100;
                            importoSconto3 = ((imponibile - importoSconto1 - importoSconto2) * riga.Sconto3) / 100;
                            importoSconto4 = ((imponibile - importoSconto1 - importoSconto2 - importoSconto3) * riga.Sconto4) / 100;
                            importoSconto = ((valoreScontoAValoreUnitario * riga.ScontoAValore) + importoSconto1 + importoSconto2 + importoSconto3 + importoSconto4);
                        }
                        else
                        {
                            // A negative amount, such as a negative quantity, is discounted as its
                            // absolute value and the result is negated. Quantity −2 in the example
                            // gives −22.5, so the net row amount mirrors the positive case.
                            decimal imponibilePositivo = -imponibile;
                            importoSconto1 = (imponibilePositivo * riga.Sconto1) / 100;
                            importoSconto2 = ((imponibilePositivo - importoSconto1) * riga.Sconto2) / 100;
                            importoSconto3 = ((imponibilePositivo - importoSconto1 - importoSconto2) * riga.Sconto3) / 100;
                            importoSconto4 = ((imponibilePositivo - importoSconto1 - importoSconto2 - importoSconto3) * riga.Sconto4) / 100;
                            importoSconto = ((valoreScontoAValoreUnitario * riga.ScontoAValore) + importoSconto1 + importoSconto2 + importoSconto3 + importoSconto4);
                            importoSconto = -importoSconto;
                        }
                    }
                    else
                    {
                        // Fixed discount first. With the same example the percentages work on 100
                        // − 8 = 92: 9.2, then 4.14 on the remaining 82.8, so the total is 8 + 9.2
                        // + 4.14 = 21.34.
                        if (imponibile >= 0)
                        {
                            importoSconto1 = ((imponibile - (valoreScontoAValoreUnitario * riga.ScontoAValore)) * riga.Sconto1) / 100;
                            importoSconto2 = ((imponibile - (valoreScontoAValoreUnitario * riga.ScontoAValore) - importoSconto1) * riga.Sconto2) / 100;
                            importoSconto3 = ((imponibile - (valoreScontoAValoreUnitario * riga.ScontoAValore) - importoSconto1 - importoSconto2) * riga.Sconto3) / 100;
                            importoSconto4 = ((imponibile - (valoreScontoAValoreUnitario * riga.ScontoAValore) - importoSconto1 - importoSconto2 - importoSconto3) * riga.Sconto4) / 100;
                            importoSconto = ((valoreScontoAValoreUnitario * riga.ScontoAValore) + importoSconto1 + importoSconto2 + importoSconto3 + importoSconto4);
                        }
                        else
                        {
                            decimal imponibilePositivo = -imponibile;
                            importoSconto1 = ((imponibilePositivo - (valoreScontoAValoreUnitario * riga.ScontoAValore)) * riga.Sconto1) / 100;
                            importoSconto2 = ((imponibilePositivo - (valoreScontoAValoreUnitario * riga.ScontoAValore) - importoSconto1) * riga.Sconto2) / 100;
                            importoSconto3 = ((imponibilePositivo - (valoreScontoAValoreUnitario * riga.ScontoAValore) - importoSconto1 - importoSconto2) * riga.Sconto3) / 100;
                            importoSconto4 = ((imponibilePositivo - (valoreScontoAValoreUnitario * riga.ScontoAValore) - importoSconto1 - importoSconto2 - importoSconto3) * riga.Sconto4) / 100;
                            importoSconto = ((valoreScontoAValoreUnitario * riga.ScontoAValore) + importoSconto1 + importoSconto2 + importoSconto3 + importoSconto4);
                            importoSconto = -importoSconto;
                        }
                    }

                    // Only a computed discount is rounded, and it needs a non-null exchange
                    // argument. When no discount is computed, 0 is returned before the exchange is
                    // touched.
                    importoSconto = cambioDocumentoEDI.ValutaDocumento.Arrotonda(importoSconto);
                }
            }

            return importoSconto;
        }

        #endregion METHODS

        #endregion METHODS ENTITY

        #endregion public AbstractEntity


    }

    /// <summary>
    /// Extension methods that treat the row collection as an IList or an IObservableSlave1N. An
    /// enumerable that implements neither makes the cast throw InvalidCastException.
    /// </summary>
    public static class RigheOpportunitaExt
    {
        /// <summary>
        /// Delegates row creation to the IObservableSlave1N implementation and returns its result
        /// untyped.
        /// </summary>
        public static object CreateRow(this IEnumerable<RigaOpportunita> istance)
        {
            return ((IObservableSlave1N)istance).CreateRow();
        }

        /// <summary>
        /// Adds through the non-generic IList, so the row is passed as an untyped object.
        /// </summary>
        public static void Add(this IEnumerable<RigaOpportunita> istance, object row)
        {
            ((System.Collections.IList)istance).Add(row);
        }

        /// <summary>
        /// A position past the current row count falls back to a plain append. Example: with 3
        /// rows, numeroRiga 4 appends the row, while numeroRiga 3 is passed on to the positioned
        /// Add of IObservableSlave1N. Count() enumerates the collection to find the count.
        /// </summary>
        public static void Add(this IEnumerable<RigaOpportunita> istance, object row, int numeroRiga)
        {
            if (numeroRiga > istance.Count())
            {
                Add(istance, row);
                return;
            }

            ((IObservableSlave1N)istance).Add(row, numeroRiga);
        }

        /// <summary>
        /// Removes through the non-generic IList. This is the call EliminaRigheCollegate and
        /// ImpostaValoriRighePromozione reach when the collection type has no Remove(object) of its
        /// own.
        /// </summary>
        public static void Remove(this IEnumerable<RigaOpportunita> istance, object row)
        {
            ((System.Collections.IList)istance).Remove(row);
        }
    }
}
