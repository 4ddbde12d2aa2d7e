/*
 * Holds the filters for a purchase-by-area statistics report over passive-cycle documents, which
 * it reads from the PASDoc header, row and footer tables and the supplier registry. The selection
 * properties carry DataParameter attributes that bind them to header columns as range bounds.
 * PeriodoDa and PeriodoA take their year from AnnoDa, while the two Prec periods take it from
 * AnnoA. Validation runs the base checks and then fills in a missing area bound from the other
 * one. Whenever ReportSources or TipoStampaComparata changes, FetchReportSource picks the
 * comparative or the plain report layout.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Operativi;
using Pellarex.Common;


namespace Pellarex.Statistiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class AcquistatoAreaStatisticheEntity : FatturatoAcquistatoEntity
    {

        public override string TabellaTeste { get { return "PASDocTeste"; } }
        public override string TabellaRighe { get { return "PASDocRighe"; } }
        public override string TabellaCoda { get { return "PASDocCoda"; } }
        /// <summary>
        /// The supplier registry serves as the registry table here, so this override and
        /// TabellaAnagraficaFornitori return the same table name.
        /// </summary>
        public override string TabellaAnagrafiche { get { return "STDAnagraficaFornitori"; } }
        public string TabellaAnagraficaFornitori { get { return "STDAnagraficaFornitori"; } }

        public AcquistatoAreaStatisticheEntity()
        {
            // Fixes the document family to the passive cycle for every instance, so the base class
            // never needs to be told it is working on purchases.
            TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
        }
        #region Validation
        /// <summary>
        /// Mirrors a single filled area bound onto the empty one, so a one-sided entry becomes a
        /// one-area range. For example, AreaDa empty and AreaA "N" gives AreaDa "N", and the filter
        /// becomes CodArea &gt;= "N" and &lt;= "N". If both bounds are empty or both are filled,
        /// nothing changes and no message is added.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            // The base checks run first and see the area bounds exactly as the user entered them.
            base.OnIsValid(messageList);

            if (string.IsNullOrWhiteSpace(AreaDa) && !string.IsNullOrWhiteSpace(AreaA))
            {
                AreaDa = AreaA;
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(AreaDa) && string.IsNullOrWhiteSpace(AreaA))
                {
                    AreaA = AreaDa;
                }
            }
        }
        #endregion Validation

        #region Periodi
        /// <summary>
        /// Both ends of the current period use AnnoDa as the year, with MeseDa for the start and
        /// MeseA for the end.
        /// </summary>
        [DataParameter(Group = "", Name = "DataRegistrazioneDa", TableName = "TESTA", FieldName = "DataRegistrazione", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public DateTime PeriodoDa { get { return DateUtility.PrimoGiornoMese(MeseDa, AnnoDa); } }

        [DataParameter(Group = "", Name = "DataRegistrazioneA", TableName = "TESTA", FieldName = "DataRegistrazione", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public DateTime PeriodoA { get { return DateUtility.UltimoGiornoMese(MeseA, AnnoDa); } }

        /// <summary>
        /// The Prec pair builds the same month span but takes its year from AnnoA. It is declared
        /// under the same parameter names as the current-period pair.
        /// </summary>
        [DataParameter(Group = "", Name = "DataRegistrazioneDa", TableName = "TESTA", FieldName = "DataRegistrazione", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public DateTime PeriodoDaPrec { get { return DateUtility.PrimoGiornoMese(MeseDa, AnnoA); } }

        [DataParameter(Group = "", Name = "DataRegistrazioneA", TableName = "TESTA", FieldName = "DataRegistrazione", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public DateTime PeriodoAPrec { get { return DateUtility.UltimoGiornoMese(MeseA, AnnoA); } }
        #endregion Periodi
        #region Properties

        private bool mTipoStampaComparata;
        [DataMember]
        public bool TipoStampaComparata
        {
            get { return mTipoStampaComparata; }
            set { if (mTipoStampaComparata != value) { RaiseNotifyPropertyChanging("TipoStampaComparata"); mTipoStampaComparata = value; RaiseNotifyPropertyChanged("TipoStampaComparata"); } }
        }

        private string mAreaDa;
        /// <summary>
        /// Paired with AreaA as a range on header CodArea: this bound is inclusive from below
        /// (GreatEqual) and AreaA is inclusive from above (LessEqual).
        /// </summary>
        [DataMember, StringLen(10)]
        [DataParameter(Group = "RecordSelections", TableName = "TESTA", FieldName = "CodArea", Operator = Operator.GreatEqual, IgnoreIfDefault = true)]
        public string AreaDa
        {
            get { return mAreaDa; }
            set { if (mAreaDa != value) { RaiseNotifyPropertyChanging("AreaDa"); mAreaDa = value; RaiseNotifyPropertyChanged("AreaDa"); } }
        }

        private string mAreaA;
        [DataMember, StringLen(10)]
        [DataParameter(Group = "RecordSelections", TableName = "TESTA", FieldName = "CodArea", Operator = Operator.LessEqual, IgnoreIfDefault = true)]
        public string AreaA
        {
            get { return mAreaA; }
            set { if (mAreaA != value) { RaiseNotifyPropertyChanging("AreaA"); mAreaA = value; RaiseNotifyPropertyChanged("AreaA"); } }
        }

        private bool mOrdinatoPerArea;
        [DataMember]
        public bool OrdinatoPerArea
        {
            get { return mOrdinatoPerArea; }
            set { if (mOrdinatoPerArea != value) { RaiseNotifyPropertyChanging("OrdinatoPerArea"); mOrdinatoPerArea = value; RaiseNotifyPropertyChanged("OrdinatoPerArea"); } }
        }

        private bool mOrdinatoPerFatturato;
        [DataMember]
        public bool OrdinatoPerFatturato
        {
            get { return mOrdinatoPerFatturato; }
            set { if (mOrdinatoPerFatturato != value) { RaiseNotifyPropertyChanging("OrdinatoPerFatturato"); mOrdinatoPerFatturato = value; RaiseNotifyPropertyChanged("OrdinatoPerFatturato"); } }
        }

        #endregion Properties
        #region FetchReportSource
        /// <summary>
        /// Runs after the base has loaded the report sources. It reacts only to changes of the
        /// source list itself or of the comparative flag, so changes to any other property leave
        /// the current selection alone.
        /// </summary>
        protected override void FetchReportSource(string propertyName)

        {

            base.FetchReportSource(propertyName);

            // An empty or null list is skipped, so the lookups by key below are only tried once
            // sources exist.
            if (this.ReportSources != null && this.ReportSources.Count > 0)
            {
                if (propertyName == "ReportSources" || propertyName == "TipoStampaComparata")
                {
                    // True selects the "AcquistatoAreaComparatoStat" layout and false selects
                    // "AcquistatoAreaStat".
                    if (TipoStampaComparata)
                        ReportSources.SelectedItem = ReportSources["AcquistatoAreaComparatoStat"];

                    else
                        ReportSources.SelectedItem = ReportSources["AcquistatoAreaStat"];


                }
            }
        }
        #endregion FetchReportSource

    }
}
