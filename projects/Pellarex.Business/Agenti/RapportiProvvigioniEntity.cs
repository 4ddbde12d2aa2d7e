/*
 * Holds the selection criteria and print options for agent commission statements, serialized as a
 * data contract and raising change notifications on each real change. Date ranges, agent and the
 * final-only flag become query parameters through DataParameter attributes: RecordSelections for
 * the main records and ScadenzeCollegate for linked due dates. MapInputProperty names the input
 * property each one is filled from. Plain flags steer the layout. FetchReportSource picks the
 * letter or detailed report from StampaInFormatoLettera. After the base checks, OnIsValid adds a
 * message for each date range whose start falls after its end.
 */
using System;
using System.Runtime.Serialization;

#region Riferimenti Framework
using Pellarex.EstroAF;
#endregion

#region Riferimenti Gestionale
using Pellarex.Enum;
using Pellarex.Common;
#endregion

namespace Pellarex.Agenti
{
    /// <summary>
    /// Selection criteria for agent commission statements. Each filter feeds both the
    /// RecordSelections group and the ScadenzeCollegate group.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RapportiProvvigioniEntity : InvioMailBaseReportEntity
    {

        #region Property

        /// <summary>
        /// Carries no DataParameter, so it adds no query condition. Neither FetchReportSource nor
        /// OnIsValid reads it.
        /// </summary>
        private bool mStampaDaMenu = false;
        [DataMember]
        public bool StampaDaMenu
        {
            get { return mStampaDaMenu; }
            set
            {
                // The comparison limits change notifications to real changes, so assigning the
                // current value again raises neither event. Every property in this class follows
                // the same pattern.
                if (mStampaDaMenu != value)
                {
                    RaiseNotifyPropertyChanging(nameof(StampaDaMenu));
                    mStampaDaMenu = value;
                    RaiseNotifyPropertyChanged(nameof(StampaDaMenu));
                }
            }
        }

        /// <summary>
        /// Starts at DateTime.MinValue, and the constructor does not assign it. Any first-of-month
        /// value therefore comes from how the DynamicDate attribute is processed, not from code in
        /// this class.
        /// </summary>
        private DateTime mDataRapportoDa = default(DateTime);
        /// <summary>
        /// Only the RecordSelections parameter sets IgnoreIfDefault. The ScadenzeCollegate one does
        /// not. Da and A both map from the input property DataRapporto.
        /// </summary>
        [DataMember, DataParameter(Group = "RecordSelections", Name = "DataRapportoDa", IgnoreIfDefault = true, TableName = "ATTRapTeste", FieldName = "DataRapporto", Operator = Operator.GreatEqual), DataParameter(Group = "ScadenzeCollegate", Name = "DataRapportoDa", Operator = Operator.GreatEqual), DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth), MapInputProperty(SourcePropertyName = "DataRapporto")]
        public DateTime DataRapportoDa
        {
            get { return mDataRapportoDa; }
            set
            {
                if (mDataRapportoDa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataRapportoDa));
                    mDataRapportoDa = value;
                    RaiseNotifyPropertyChanged(nameof(DataRapportoDa));
                }
            }
        }

        private DateTime mDataRapportoA = default(DateTime);
        /// <summary>
        /// Upper bound of the report date range, made inclusive by LessEqual. With Da 1 March and A
        /// 31 March, a report dated 31 March still matches. In ScadenzeCollegate it is declared
        /// without IgnoreIfDefault, like its lower bound.
        /// </summary>
        [DataMember, DataParameter(Group = "RecordSelections", Name = "DataRapportoA", IgnoreIfDefault = true, TableName = "ATTRapTeste", FieldName = "DataRapporto", Operator = Operator.LessEqual), DataParameter(Group = "ScadenzeCollegate", Name = "DataRapportoA", Operator = Operator.LessEqual), DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth), MapInputProperty(SourcePropertyName = "DataRapporto")]
        public DateTime DataRapportoA
        {
            get { return mDataRapportoA; }
            set
            {
                if (mDataRapportoA != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataRapportoA));
                    mDataRapportoA = value;
                    RaiseNotifyPropertyChanged(nameof(DataRapportoA));
                }
            }
        }

        private DateTime mDataRiferimentoDa = default(DateTime);
        /// <summary>
        /// Same dual-group pattern as the report date, mapped from DataRiferimento.
        /// </summary>
        [DataMember, DataParameter(Group = "RecordSelections", Name = "DataRiferimentoDa", IgnoreIfDefault = true, TableName = "ATTRapTeste", FieldName = "DataRiferimento", Operator = Operator.GreatEqual), DataParameter(Group = "ScadenzeCollegate", Name = "DataRiferimentoDa", Operator = Operator.GreatEqual), DynamicDate(DefaultValue = DynamicDateValues.FirstDayOfMonth), MapInputProperty(SourcePropertyName = "DataRiferimento")]
        public DateTime DataRiferimentoDa
        {
            get { return mDataRiferimentoDa; }
            set
            {
                if (mDataRiferimentoDa != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataRiferimentoDa));
                    mDataRiferimentoDa = value;
                    RaiseNotifyPropertyChanged(nameof(DataRiferimentoDa));
                }
            }
        }

        private DateTime mDataRiferimentoA = default(DateTime);
        /// <summary>
        /// Inclusive upper bound for DataRiferimento. OnIsValid checks this pair before the
        /// report-date pair, so input where both ranges are reversed gets the reference-date
        /// message first.
        /// </summary>
        [DataMember, DataParameter(Group = "RecordSelections", Name = "DataRiferimentoA", IgnoreIfDefault = true, TableName = "ATTRapTeste", FieldName = "DataRiferimento", Operator = Operator.LessEqual), DataParameter(Group = "ScadenzeCollegate", Name = "DataRiferimentoA", Operator = Operator.LessEqual), DynamicDate(DefaultValue = DynamicDateValues.LastDayOfMonth), MapInputProperty(SourcePropertyName = "DataRiferimento")]
        public DateTime DataRiferimentoA
        {
            get { return mDataRiferimentoA; }
            set
            {
                if (mDataRiferimentoA != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DataRiferimentoA));
                    mDataRiferimentoA = value;
                    RaiseNotifyPropertyChanged(nameof(DataRiferimentoA));
                }
            }
        }

        /// <summary>
        /// Zero is the unset value. With IgnoreIfDefault, RecordSelections then adds no agent
        /// condition on ATTRapTeste.IdAnagrafica. Because it overrides the base property, code
        /// reaching it through the base type reads this field.
        /// </summary>
        private int mIdAnagrafica = 0;
        /// <summary>
        /// The RecordSelections parameter names no Operator, unlike the ScadenzeCollegate one.
        /// </summary>
        [DataMember, DataParameter(Group = "RecordSelections", Name = "IdAnagrafica", IgnoreIfDefault = true, TableName = "ATTRapTeste", FieldName = "IdAnagrafica"), DataParameter(Group = "ScadenzeCollegate", Name = "IdAnagrafica", Operator = Operator.Equal), MapInputProperty(SourcePropertyName = "IdAnagrafica")]
        public override int IdAnagrafica
        {
            get { return mIdAnagrafica; }
            set
            {
                if (mIdAnagrafica != value)
                {
                    RaiseNotifyPropertyChanging(nameof(IdAnagrafica));
                    mIdAnagrafica = value;
                    RaiseNotifyPropertyChanged(nameof(IdAnagrafica));
                }
            }
        }

        /// <summary>
        /// Defaults to false. It has no TableName, no FieldName and no RecordSelections parameter,
        /// so it does not narrow the main record selection.
        /// </summary>
        private bool mSoloRapportiDefinitivi = false;
        /// <summary>
        /// Belongs only to the ScadenzeCollegate group and is mapped from Definitivo.
        /// </summary>
        [DataMember, DataParameter(Group = "ScadenzeCollegate", Name = "SoloRapportiDefinitivi", Operator = Operator.GreatEqual), MapInputProperty(SourcePropertyName = "Definitivo")]
        public bool SoloRapportiDefinitivi
        {
            get { return mSoloRapportiDefinitivi; }
            set
            {
                if (mSoloRapportiDefinitivi != value)
                {
                    RaiseNotifyPropertyChanging(nameof(SoloRapportiDefinitivi));
                    mSoloRapportiDefinitivi = value;
                    RaiseNotifyPropertyChanged(nameof(SoloRapportiDefinitivi));
                }
            }
        }

        /// <summary>
        /// This flag and the ones below carry no DataParameter. They steer layout and printing, not
        /// record selection. StampaInFormatoLettera also decides the report chosen in
        /// FetchReportSource.
        /// </summary>
        private bool mStampaInFormatoLettera = false;
        [DataMember]
        public bool StampaInFormatoLettera
        {
            get { return mStampaInFormatoLettera; }
            set
            {
                if (mStampaInFormatoLettera != value)
                {
                    RaiseNotifyPropertyChanging(nameof(StampaInFormatoLettera));
                    mStampaInFormatoLettera = value;
                    RaiseNotifyPropertyChanged(nameof(StampaInFormatoLettera));
                }
            }
        }

        /// <summary>
        /// A layout flag only. No member of this class reads it.
        /// </summary>
        private bool mStampaUnRapportoPerPagina = false;
        [DataMember]
        public bool StampaUnRapportoPerPagina
        {
            get { return mStampaUnRapportoPerPagina; }
            set
            {
                if (mStampaUnRapportoPerPagina != value)
                {
                    RaiseNotifyPropertyChanging(nameof(StampaUnRapportoPerPagina));
                    mStampaUnRapportoPerPagina = value;
                    RaiseNotifyPropertyChanged(nameof(StampaUnRapportoPerPagina));
                }
            }
        }
        
        /// <summary>
        /// No member of this class reads it. It travels with the entity only as a DataMember.
        /// </summary>
        private bool mDettaglioScadenze = false;
        [DataMember]
        public bool DettaglioScadenze
        {
            get { return mDettaglioScadenze; }
            set
            {
                if (mDettaglioScadenze != value)
                {
                    RaiseNotifyPropertyChanging(nameof(DettaglioScadenze));
                    mDettaglioScadenze = value;
                    RaiseNotifyPropertyChanged(nameof(DettaglioScadenze));
                }
            }
        }

        /// <summary>
        /// Like the two flags above, neither FetchReportSource nor OnIsValid reads it, so setting
        /// it does not change validation.
        /// </summary>
        private bool mStampaDefinitiva = false;
        [DataMember]
        public bool StampaDefinitiva
        {
            get { return mStampaDefinitiva; }
            set
            {
                if (mStampaDefinitiva != value)
                {
                    RaiseNotifyPropertyChanging(nameof(StampaDefinitiva));
                    mStampaDefinitiva = value;
                    RaiseNotifyPropertyChanged(nameof(StampaDefinitiva));
                }
            }
        }
        #endregion

        /// <summary>
        /// Assigns nothing itself. Every date starts at DateTime.MinValue, every flag at false and
        /// IdAnagrafica at zero, as the field initializers give.
        /// </summary>
        public RapportiProvvigioniEntity() : base()
        {
        }

        /// <summary>
        /// Picks the report by StampaInFormatoLettera, whatever propertyName is. Both keys must
        /// exist in ReportSources. When the list is null or empty, the selection is left unchanged.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            // The Count check avoids indexing a list with no entries. In that case the previous
            // SelectedItem stays in place.
            if (this.ReportSources != null && this.ReportSources.Count > 0)
            {
                if (this.StampaInFormatoLettera == true)
                {
                    // The key string has to match the report name registered in ReportSources
                    // exactly.
                    this.ReportSources.SelectedItem = this.ReportSources["RapportoAgentiLettera"];
                }
                else
                {
                    this.ReportSources.SelectedItem = this.ReportSources["RapportoAgentiDettagliato"];
                }
            }
        }

        /// <summary>
        /// Rejects ranges whose start is after their end. Equal dates pass. An unset end is
        /// DateTime.MinValue, so a set start with an unset end is also rejected.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // Base validation runs first, so its messages come before the range messages added
            // below.
            base.OnIsValid(messageList);
            // Example: DataRiferimentoDa set and DataRiferimentoA left at default gives Compare >
            // 0, so a message is added.
            if (DateTime.Compare(this.DataRiferimentoDa, this.DataRiferimentoA) > 0)
            {
                messageList.Add(new MessageItem("La Data Riferimento Da deve essere precedente alla Data Riferimento A.", -1, "DataRiferimentoDa"));
            }
            // Example: DataRapportoDa 15 April and DataRapportoA 14 April give Compare 1 and a
            // message. Both set to 15 April give 0 and pass, and so do both left at MinValue.
            // Unlike ProvvigioniAgenteEntity, this method never fills a missing end before
            // comparing.
            if (DateTime.Compare(this.DataRapportoDa, this.DataRapportoA) > 0)
            {
                messageList.Add(new MessageItem("La Data Emissione Da deve essere precedente alla Data Emissione A.", -1, "DataEmissioneDA"));
            }
        }
    }
}
