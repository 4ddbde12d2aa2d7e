/*
 * Annual summary report mask built on DichiarazioneIvaReportManager. The split payment detail is
 * editable only when printing by competence; otherwise it is cleared and locked. This rule is
 * applied after load and on each StampaPerCompetenza change.
 */
using EstroAF = Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Contabilita
{
    public class RiepilogoAnnualeManager : DichiarazioneIvaReportManager
    {
        public new RiepilogoAnnualeEntity Entity
        {
            get { return mEntity as RiepilogoAnnualeEntity; }
        }

        public EstroAF.ControlDescriptor DettaglioSplitPayment { get; protected set; }
        public EstroAF.CodeControlDescriptor CodAttivita { get; protected set; }

        public RiepilogoAnnualeManager() : base() { }


        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            GestisciDettaglioSplitPayment();

            // The activity code stays locked unless separate activities are managed.
            if (!Entity.GestioneAttivitaSeparate)
                this.CodAttivita.IsReadOnly = true;
        }

        public override void OnInit()
        {
            // The base call comes first because it creates the report command.
            base.OnInit();
            this.CodAttivita.ViewName = "AttivitaSeparate";
        }

        protected override void OnDataChanged(EstroAF.DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "StampaPerCompetenza")
                GestisciDettaglioSplitPayment();
        }

        private void GestisciDettaglioSplitPayment()
        {
            if (Entity.StampaPerCompetenza)
            {
                this.DettaglioSplitPayment.IsReadOnly = false;
            }
            else
            {
                this.Entity.DettaglioSplitPayment = false;
                this.DettaglioSplitPayment.IsReadOnly = true;
            }
        }
    }


}
