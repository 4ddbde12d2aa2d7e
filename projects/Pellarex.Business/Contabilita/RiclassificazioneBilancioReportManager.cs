/*
 * Creates the report command at init and, after data loads, hides TipoStampaBilancio.Entrambi from
 * the TipoStampa choices.
 */
using Pellarex.Contabilita;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class RiclassificazioneBilancioReportManager : UIManagerBase
    {
        public RiclassificazioneBilancioReportEntity Entity
        {
            get { return mEntity as RiclassificazioneBilancioReportEntity; }
        }

        protected ReportCommand mServerCommand;

        public RadiolistControlDescriptor TipoStampa { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Runs after base.OnDataLoaded, so users can pick only the remaining print types.
            TipoStampa.HiddenValues.Add(TipoStampaBilancio.Entrambi);
        }
        
    }
}
