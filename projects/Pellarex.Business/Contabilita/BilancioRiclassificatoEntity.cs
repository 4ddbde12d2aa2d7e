/*
 * Holds the options for printing a reclassified balance sheet and checks them before the report
 * runs. The constructor starts with definitive entries selected and an empty schema object.
 * SetBilancio and SetEsercizio attach the chosen schema and fiscal year, and ImpostaDate then uses
 * both to fill or clear the prior-period range. OnIsValid fills in a missing half of each date
 * range before it checks the ranges, so validating can change the entity's dates.
 * FetchReportSource picks the report layout from the detail flag and the schema type.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;


namespace Pellarex.Contabilita
{
    [Serializable]
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class BilancioRiclassificatoEntity : InvioMailBaseReportEntity
    {
        #region Constructor
        /// <summary>
        /// Definitive entries default to selected, so the entity passes the prima-nota check in
        /// OnIsValid without user input. The provisional flag is written to its field directly and
        /// raises no change notification, while the other two go through their setters.
        /// </summary>
        public BilancioRiclassificatoEntity() : base()
        {
            this.PrimeNoteDefinitive = true;
            this.mPrimeNoteProvvisorie = false;
            this.DettaglioConti = false;
            // The constructor creates an empty schema object so that FetchReportSource and
            // ImpostaDate have an object to read before SetBilancio is called.
            this.RiclassificazioneBilancioEDI = new RiclassificazioneBilancio();
        }

        #endregion

        #region Properties
        /// <summary>
        /// PrimeNoteProvvisorie
        /// </summary>
        [DataMember, DataParameter(Name = "Provvisorie", Group = DataParameter.LocationParametersGroup), MapInputProperty(SourcePropertyName = "PrimeNoteProvvisorie")]
        public bool PrimeNoteProvvisorie
        {
            // Like every setter in this class, this one raises the changing and changed
            // notifications only when the new value differs from the stored one.
            get { return mPrimeNoteProvvisorie; }
            set { if (mPrimeNoteProvvisorie != value) { this.RaiseNotifyPropertyChanging("PrimeNoteProvvisorie"); mPrimeNoteProvvisorie = value; this.RaiseNotifyPropertyChanged("PrimeNoteProvvisorie"); } }
        }
        private bool mPrimeNoteProvvisorie;

        /// <summary>
        /// PrimeNoteDefinitive
        /// </summary>
        [DataMember, DataParameter(Name = "Definitive", Group = DataParameter.LocationParametersGroup), MapInputProperty(SourcePropertyName = "PrimeNoteDefinitive")]
        public bool PrimeNoteDefinitive
        {
            get { return mPrimeNoteDefinitive; }
            set { if (mPrimeNoteDefinitive != value) { this.RaiseNotifyPropertyChanging("PrimeNoteDefinitive"); mPrimeNoteDefinitive = value; this.RaiseNotifyPropertyChanged("PrimeNoteDefinitive"); } }
        }
        private bool mPrimeNoteDefinitive;

        /// <summary>
        /// Id di Bilancio
        /// </summary>
        [DataMember, MapInputProperty(SourcePropertyName = "IdBilancioRiclassificato")]
        public short IdBilancioRiclassificato { get { return mIdBilancioRiclassificato; } set { if (mIdBilancioRiclassificato != value) { this.RaiseNotifyPropertyChanging("IdBilancioRiclassificato"); mIdBilancioRiclassificato = value; this.RaiseNotifyPropertyChanged("IdBilancioRiclassificato"); } } }
        /// <summary>
        /// Zero means no schema has been chosen, and OnIsValid reports it as an error.
        /// </summary>
        private short mIdBilancioRiclassificato;

        /// <summary>
        /// This property and DataCompetenzaECAl declare the first and last day of the fiscal year
        /// as their dynamic defaults. The two prior-period properties declare none, so that range
        /// stays empty unless ImpostaDate or the user fills it.
        /// </summary>
        [DataMember, DataParameter(Name = "DataCompetenzaECDal", Group = DataParameter.LocationParametersGroup), DynamicDate(DefaultValue = EstroAF.DynamicDateValues.FirstDayOfFiscalYear), MapInputProperty(SourcePropertyName = "DataCompetenzaECDal")]
        public System.DateTime DataCompetenzaECDal
        {
            get { return mDataCompetenzaECDal; }
            set { if (mDataCompetenzaECDal != value) { this.RaiseNotifyPropertyChanging("DataCompetenzaECDal"); mDataCompetenzaECDal = value; this.RaiseNotifyPropertyChanged("DataCompetenzaECDal"); } }
        }
        private System.DateTime mDataCompetenzaECDal;

        [DataMember, DataParameter(Name = "DataCompetenzaECAl", Group = DataParameter.LocationParametersGroup), DynamicDate(DefaultValue = EstroAF.DynamicDateValues.LastDayOfFiscalYear), MapInputProperty(SourcePropertyName = "DataCompetenzaECAl")]
        public System.DateTime DataCompetenzaECAl
        {
            get { return mDataCompetenzaECAl; }
            set { if (mDataCompetenzaECAl != value) { this.RaiseNotifyPropertyChanging("DataCompetenzaECAl"); mDataCompetenzaECAl = value; this.RaiseNotifyPropertyChanged("DataCompetenzaECAl"); } }
        }
        private System.DateTime mDataCompetenzaECAl;

        [DataMember, DataParameter(Name = "DataCompetenzaEPDal", Group = DataParameter.LocationParametersGroup), DynamicDate(DefaultValue = EstroAF.DynamicDateValues.None), MapInputProperty(SourcePropertyName = "DataCompetenzaEPDal")]
        public DateTime DataCompetenzaEPDal { get { return mDataCompetenzaEPDal; } set { if (mDataCompetenzaEPDal != value) { this.RaiseNotifyPropertyChanging("DataCompetenzaEPDal"); mDataCompetenzaEPDal = value; this.RaiseNotifyPropertyChanged("DataCompetenzaEPDal"); } } }
        private DateTime mDataCompetenzaEPDal;

        [DataMember, DataParameter(Name = "DataCompetenzaEPAl", Group = DataParameter.LocationParametersGroup), DynamicDate(DefaultValue = EstroAF.DynamicDateValues.None), MapInputProperty(SourcePropertyName = "DataCompetenzaEPAl")]
        public DateTime DataCompetenzaEPAl { get { return mDataCompetenzaEPAl; } set { if (mDataCompetenzaEPAl != value) { this.RaiseNotifyPropertyChanging("DataCompetenzaEPAl"); mDataCompetenzaEPAl = value; this.RaiseNotifyPropertyChanged("DataCompetenzaEPAl"); } } }
        private DateTime mDataCompetenzaEPAl;

        [DataMember, DataParameter(Name = "DettaglioConti", Group = DataParameter.LocationParametersGroup), MapInputProperty(SourcePropertyName = "DettaglioConti")]
        public bool DettaglioConti
        {
            get { return mDettaglioConti; }
            set { if (mDettaglioConti != value) { this.RaiseNotifyPropertyChanging("DettaglioConti"); mDettaglioConti = value; this.RaiseNotifyPropertyChanged("DettaglioConti"); } }
        }
        private bool mDettaglioConti;

        [DataMember]
        public bool AbilitaConservazioneSostitutiva
        {
            get { return mAbilitaConservazioneSostitutiva; }
            set { if (mAbilitaConservazioneSostitutiva != value) { this.RaiseNotifyPropertyChanging("AbilitaConservazioneSostitutiva"); mAbilitaConservazioneSostitutiva = value; this.RaiseNotifyPropertyChanged("AbilitaConservazioneSostitutiva"); } }
        }
        private bool mAbilitaConservazioneSostitutiva;

        [DataMember, DataParameter(Name = "Infrannuali", Group = DataParameter.LocationParametersGroup), MapInputProperty(SourcePropertyName = "Infrannuale")]
        public bool Infrannuale
        {
            get { return mInfrannuale; }
            set { if (mInfrannuale != value) { this.RaiseNotifyPropertyChanging("Infrannuale"); mInfrannuale = value; this.RaiseNotifyPropertyChanged("Infrannuale"); } }
        }
        private bool mInfrannuale;

        /// <summary>
        /// The setter is protected, so outside code replaces the schema through SetBilancio, which
        /// also raises the change notification.
        /// </summary>
        [DataMember, MapInputProperty(SourcePropertyName = "RiclassificazioneBilancioEDI")]
        public RiclassificazioneBilancio RiclassificazioneBilancioEDI {get;protected set;}

        [DataMember, MapInputProperty(SourcePropertyName = "EsercizioEDI")]
        public Esercizio EsercizioEDI { get; protected set; }

        [DataMember]        
        public bool SalvaBilancio {
            get { return mSalvaBilancio; }
            set { if (mSalvaBilancio != value) { this.RaiseNotifyPropertyChanging("SalvaBilancio"); mSalvaBilancio = value; this.RaiseNotifyPropertyChanged("SalvaBilancio"); } }
        }
        private bool mSalvaBilancio;

        [DataMember]
        public string Descrizione {
            get { return mDescrizione; }
            set { if (mDescrizione != value) { this.RaiseNotifyPropertyChanging("Descrizione"); mDescrizione = value; this.RaiseNotifyPropertyChanged("Descrizione"); } }
        }
        private string mDescrizione;

        [DataMember, MapInputProperty]
        public short IdBilancioStoricizzato { get { return mIdBilancioStoricizzato; } set { if (mIdBilancioStoricizzato != value) { this.RaiseNotifyPropertyChanging("IdBilancioStoricizzato"); mIdBilancioStoricizzato = value; this.RaiseNotifyPropertyChanged("IdBilancioStoricizzato"); } } }
        private short mIdBilancioStoricizzato;

        [DataMember, MapInputProperty]
        public bool DaCardBilancioStoricizzato { get { return mDaCardBilancioStoricizzato; } set { if (mDaCardBilancioStoricizzato != value) { this.RaiseNotifyPropertyChanging("DaCardBilancioStoricizzato"); mDaCardBilancioStoricizzato = value; this.RaiseNotifyPropertyChanged("DaCardBilancioStoricizzato"); } } }
        private bool mDaCardBilancioStoricizzato;

        #endregion


        #region Methods
        /// <summary>
        /// The base checks run first. Each date range is then completed, and only after that are
        /// the range checks and the option checks applied. All errors go into messageList together
        /// instead of stopping at the first one.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
            if (this.IdBilancioRiclassificato == 0)
            {
                messageList.Add(new MessageItem("Impostare lo schema di bilancio da stampare", MessageItem.NULL_ID, "IdBilancio"));
            }

            // These four steps copy a lone start or a lone end into the empty other half, so a
            // range with only a start becomes a one-day period. After them each range is either
            // fully empty or fully set, and the checks below depend on that.
            if ((!DBHelper.IsNullDate(this.DataCompetenzaECDal)) && (DBHelper.IsNullDate(this.DataCompetenzaECAl)))
                this.DataCompetenzaECAl = this.DataCompetenzaECDal;
            if ((DBHelper.IsNullDate(this.DataCompetenzaECDal)) && (!DBHelper.IsNullDate(this.DataCompetenzaECAl)))
                this.DataCompetenzaECDal = this.DataCompetenzaECAl;
            if ((!DBHelper.IsNullDate(this.DataCompetenzaEPDal)) && (DBHelper.IsNullDate(this.DataCompetenzaEPAl)))
                this.DataCompetenzaEPAl = this.DataCompetenzaEPDal;
            if ((DBHelper.IsNullDate(this.DataCompetenzaEPDal)) && (!DBHelper.IsNullDate(this.DataCompetenzaEPAl)))
                this.DataCompetenzaEPDal = this.DataCompetenzaEPAl;

            // A comparative schema needs prior-period dates only when accounts are not detailed
            // and the fiscal year has a defined previous year. Because the ranges were completed
            // above, the message appears only when both prior dates are empty. This condition
            // reads EsercizioEDI, so SetEsercizio must have been called before validation.
            if (this.RiclassificazioneBilancioEDI != null && this.RiclassificazioneBilancioEDI.Comparato && !this.DettaglioConti && this.EsercizioEDI.EsercizioPrecedenteDefinito)
            {
                if (DBHelper.IsNullDate(DataCompetenzaEPDal) || DBHelper.IsNullDate(DataCompetenzaEPAl))
                {
                    messageList.Add(new MessageItem("Impostare una data di inizio o fine periodo precedente", MessageItem.NULL_ID, "DataCompetenzaEPDal"));
                }
            }
            // Both sides are evaluated with &. The comparison matters only when a start date
            // exists, and the end date is then set too. For example, a start on the 20th with an
            // end on the 10th of the same month adds the error.
            if ((!DBHelper.IsNullDate(DataCompetenzaECDal)) & (DataCompetenzaECDal > DataCompetenzaECAl))
            {
                messageList.Add(new MessageItem("Impostare una data di inizio selezione precedente alla data di fine selezione", MessageItem.NULL_ID, "DataCompetenzaDal"));
            }
            if ((!DBHelper.IsNullDate(DataCompetenzaEPDal)) & (DataCompetenzaEPDal > DataCompetenzaEPAl))
            {
                messageList.Add(new MessageItem("Impostare una data di inizio selezione Anno Precedente, precedente alla data di fine selezione", MessageItem.NULL_ID, "DataCompetenzaAPDal"));
            }
            // The warning appears when the current end date is not a month end.
            if ((this.Infrannuale) && (this.DataCompetenzaECAl != DateUtility.UltimoGiornoMese(this.DataCompetenzaECAl)))
            {
                // This is the only message raised as a warning instead of an error, so it does not
                // necessarily block the print the way the other messages might.
                messageList.Add(new MessageItem("In caso di elaborazione infrannuale il periodo di competenza finale deve corrispondere all'ultimo giorno del mese", MessageItem.NULL_ID, MessageType.Warning, new string[] { "DataAl" }));
            }
            // When the provisional-entry module is licensed, at least one of the two flags must be
            // on, and the same message is attached to both fields so the user sees both marked.
            // Without the module, definitive entries must be on.
            if (LicenseHelper.IsEnabled(ModuliGestionali.PrimeNoteProvvisorie))
            {
                if ((this.PrimeNoteProvvisorie==false) && (this.PrimeNoteDefinitive == false))
                {
                    messageList.Add(new MessageItem("Impostare una delle due tipologie di prima nota", MessageItem.NULL_ID, "PrimeNoteProvvisorie"));
                    messageList.Add(new MessageItem("Impostare una delle due tipologie di prima nota", MessageItem.NULL_ID, "PrimeNoteDefinitive"));
                }
            }
            else
            {
                if ((this.PrimeNoteDefinitive == false))
                {
                    messageList.Add(new MessageItem("Impostare la tipologia di prima nota", MessageItem.NULL_ID, "PrimeNoteDefinitive"));
                }
            }
        }

        /// <summary>
        /// This runs only for changes to the schema or to the detail flag. Account detail overrides
        /// the schema and always uses the "DettaglioConti" layout. Otherwise a valid scalar schema
        /// gets "Scalare" and any other valid type gets "Contrapposto". An invalid schema falls
        /// back to "Scalare". The code reads RiclassificazioneBilancioEDI without a null check, so
        /// a schema object must be present.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            if (propertyName == "RiclassificazioneBilancioEDI" || propertyName == "DettaglioConti")
            {
                if (this.DettaglioConti)
                {
                    this.ReportSources.SelectedItem = this.ReportSources["DettaglioConti"];
                }
                else
                {
                    if (this.RiclassificazioneBilancioEDI.IsValid)
                    {
                        if (this.RiclassificazioneBilancioEDI.Tipo == TipoBilancioRiclassificato.Scalare)
                        {
                            this.ReportSources.SelectedItem = this.ReportSources["Scalare"];
                        }
                        else
                        {
                            this.ReportSources.SelectedItem = this.ReportSources["Contrapposto"];
                        }
                    }
                    else
                    {
                        this.ReportSources.SelectedItem = this.ReportSources["Scalare"];
                    }
                }
            }
        }

        /// <summary>
        /// The notification is raised even if the same instance is passed again, and its name
        /// matches the one that FetchReportSource reacts to.
        /// </summary>
        public void SetBilancio(RiclassificazioneBilancio riclassificazioneBilancio)
        {
            this.RiclassificazioneBilancioEDI = riclassificazioneBilancio;
            this.RaiseNotifyPropertyChanged("RiclassificazioneBilancioEDI");
        }
        /// <summary>
        /// No notification is raised here. The year is read later by ImpostaDate and OnIsValid.
        /// </summary>
        public void SetEsercizio(Esercizio esercizio)
        {
            this.EsercizioEDI = esercizio;
        }
        /// <summary>
        /// Nothing changes when the schema is not valid. For a comparative schema whose fiscal year
        /// has a defined previous year, the prior range becomes that year's start and end. In every
        /// other case both prior dates are set to the null date, which OnIsValid treats as an empty
        /// range. When the schema is comparative, SetEsercizio must be called first, because
        /// EsercizioEDI is read without a null check.
        /// </summary>
        public void ImpostaDate()
        {
            if (this.RiclassificazioneBilancioEDI.IsValid)
            {
                if (this.RiclassificazioneBilancioEDI.Comparato && this.EsercizioEDI.EsercizioPrecedenteDefinito)
                {
                    this.DataCompetenzaEPDal = EsercizioEDI.EsercizioPrecedente.DataInizio;
                    this.DataCompetenzaEPAl = EsercizioEDI.EsercizioPrecedente.DataFine;
                }
                else
                {
                    this.DataCompetenzaEPDal = DBHelper.NullDateValue;
                    this.DataCompetenzaEPAl = DBHelper.NullDateValue;
                }
            }
        }

        #endregion

    }
}
