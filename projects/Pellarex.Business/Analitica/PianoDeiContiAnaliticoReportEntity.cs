/*
 * Holds the parameters for the analytic chart-of-accounts report: an account code range of up to
 * 10 characters mapped from Conto, a detailed-print flag and an upper-case flag. The upper-case
 * flag is passed as the formula OptMaiuscolo. The detailed flag has no report parameter; it takes
 * effect only through FetchReportSource, which picks between the detailed and plain report
 * layouts. The setters notify only on a real change.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PianoDeiContiAnaliticoReportEntity : InvioMailBaseReportEntity
    {
        private string mDalConto;

        /// <summary>
        /// Both bounds map from Conto and have no DataParameter.
        /// </summary>
        [DataMember()]
        [StringLen(10), MapInputProperty(SourcePropertyName = "Conto")]
        public string DalConto
        {
            get { return mDalConto; }
            set
            {
                if (mDalConto != value)
                {
                    RaiseNotifyPropertyChanging("DalConto");
                    mDalConto = value;
                    RaiseNotifyPropertyChanged("DalConto");
                }
            }
        }

        private string mAlConto;

        [DataMember()]
        [StringLen(10), MapInputProperty(SourcePropertyName = "Conto")]
        public string AlConto
        {
            get { return mAlConto; }
            set
            {
                if (mAlConto != value)
                {
                    RaiseNotifyPropertyChanging("AlConto");
                    mAlConto = value;
                    RaiseNotifyPropertyChanged("AlConto");
                }
            }
        }

        private bool mStampaDettagliata;

        /// <summary>
        /// Not sent to the report. FetchReportSource reads it to choose the layout.
        /// </summary>
        [DataMember]
        public bool StampaDettagliata
        {
            get { return mStampaDettagliata; }
            set
            {
                if (mStampaDettagliata != value)
                {
                    RaiseNotifyPropertyChanging("StampaDettagliata");
                    mStampaDettagliata = value;
                    RaiseNotifyPropertyChanged("StampaDettagliata");
                }
            }
        }

        private bool mCaratteriMaiuscoli;

        [DataMember]
        [DataParameter(Group = "Formulas", Name="OptMaiuscolo")]
        public bool CaratteriMaiuscoli
        {
            get { return mCaratteriMaiuscoli; }
            set
            {
                if (mCaratteriMaiuscoli != value)
                {
                    RaiseNotifyPropertyChanging("CaratteriMaiuscoli");
                    mCaratteriMaiuscoli = value;
                    RaiseNotifyPropertyChanged("CaratteriMaiuscoli");
                }
            }
        }

        /// <summary>
        /// For the name StampaDettagliata it chooses a layout by key from ReportSources. When the
        /// flag is true the detailed layout is chosen; otherwise the plain one. Any other property
        /// name goes to the base implementation, so the base never handles StampaDettagliata.
        /// </summary>
        protected override void FetchReportSource(string propertyName)
        {
            if (propertyName == "StampaDettagliata")
            {
                if (StampaDettagliata)
                {
                    ReportSources.SelectedItem = ReportSources["PianoDeiContiAnaliticoDettaglio"];
                }
                else
                {
                    ReportSources.SelectedItem = ReportSources["PianoDeiContiAnalitico"];
                }
            }
            else
            {
                base.FetchReportSource(propertyName);
            }
        }
    }
}
