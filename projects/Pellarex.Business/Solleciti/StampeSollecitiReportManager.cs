/*
 * Base for reminder report screens: it creates the report command and points the customer lookup
 * at the customers view. The list and letter report managers derive from it and reuse this init.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Solleciti
{
    public class StampeSollecitiReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public StampeSollecitiReportEntity Entity
        {
            get { return (StampeSollecitiReportEntity)mEntity; }
        }

        public StampeSollecitiReportManager()
        { }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        public override void OnInit()
        {
            mServerCommand =  CreateCommand<ReportCommand>();

            IdAnagrafica.ViewName = StdViewNames.AnagraficaClienti;
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
        }
    }
}
