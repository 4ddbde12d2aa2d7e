/*
 * Holds the choices for the annual IVA summary by rate, derived from DichiarazioneIvaReportEntity,
 * which it tells apart by a fixed TipoStampaIvaAnnuale. Anno is overridden to appear both as a
 * formula and as a location parameter. The split-payment, self-invoice and activity options are
 * exposed as location parameters, with EscludiAutofatture sent under the name "NoAutofatture".
 * StampaPerCompetenza is not a parameter; FetchReportSource uses it to swap the selected report
 * source between a complete and a plain layout.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RiepilogoAnnualeEntity : DichiarazioneIvaReportEntity
    {
        private short mAnno;
        private bool mStampaPerCompetenza;
        private bool mDettaglioSplitPayment;
        private bool mEscludiAutofatture;
        private string mCodAttivita;

        public RiepilogoAnnualeEntity()
            : base()
        {
        }

        /// <summary>
        /// The override is get-only and returns a constant, so this entity always reports itself as
        /// RiepilogoAnnualePerAliquota.
        /// </summary>
        public override TipoStampaIva TipoStampaIvaAnnuale
        {
            get { return TipoStampaIva.RiepilogoAnnualePerAliquota; }
        }

        #region PROPERTIES
        /// <summary>
        /// Two DataParameter attributes: one names it "Anno" in the "Formulas" group, and the other
        /// places it in "LocationParameters" without an explicit name.
        /// </summary>
        [DataMember]
        [DataParameter(Group = "Formulas", Name = "Anno")]
        [DataParameter(Group = "LocationParameters")]
        public override short Anno
        {
            get { return mAnno; }
            set { if (mAnno != value) { RaiseNotifyPropertyChanging("Anno"); mAnno = value; RaiseNotifyPropertyChanged("Anno"); } }
        }

        /// <summary>
        /// This flag has no DataParameter. Its only effect in this class is the report-source
        /// switch in FetchReportSource.
        /// </summary>
        [DataMember()]
        public bool StampaPerCompetenza
        {
            get { return mStampaPerCompetenza; }
            set { if (mStampaPerCompetenza != value) { RaiseNotifyPropertyChanging("StampaPerCompetenza"); mStampaPerCompetenza = value; RaiseNotifyPropertyChanged("StampaPerCompetenza"); } }
        }

        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "DettaglioSplitPayment")]
        public bool DettaglioSplitPayment
        {
            get { return mDettaglioSplitPayment; }
            set { if (mDettaglioSplitPayment != value) { RaiseNotifyPropertyChanging("DettaglioSplitPayment"); mDettaglioSplitPayment = value; RaiseNotifyPropertyChanged("DettaglioSplitPayment"); } }
        }

        /// <summary>
        /// The parameter name differs from the property name, so code reading the location
        /// parameters must look for "NoAutofatture".
        /// </summary>
        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "NoAutofatture")]
        public bool EscludiAutofatture
        {
            get { return mEscludiAutofatture; }
            set { if (mEscludiAutofatture != value) { RaiseNotifyPropertyChanging("EscludiAutofatture"); mEscludiAutofatture = value; RaiseNotifyPropertyChanged("EscludiAutofatture"); } }
        }

        [DataMember()]
        [DataParameter(Group = "LocationParameters", Name = "CodAttivita")]
        public string CodAttivita
        {
            get { return mCodAttivita; }
            set { if (mCodAttivita != value) { RaiseNotifyPropertyChanging("CodAttivita"); mCodAttivita = value; RaiseNotifyPropertyChanged("CodAttivita"); } }
        }
        #endregion

        /// <summary>
        /// Reacts to one property name only; any other name leaves ReportSources.SelectedItem as it
        /// was. True selects the source keyed "RiepilogoAnnualePerAliquotaCompleto" and false the
        /// one keyed "RiepilogoAnnualePerAliquota".
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            if (propertyName == "StampaPerCompetenza")
            {
                if (StampaPerCompetenza)
                    ReportSources.SelectedItem = ReportSources["RiepilogoAnnualePerAliquotaCompleto"];
                else
                    ReportSources.SelectedItem = ReportSources["RiepilogoAnnualePerAliquota"]; 
            }
        }
    }
}
