/*
 * Reminder list report: takes all setup from its parent report manager and only adds a typed
 * Entity.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Solleciti
{
    public class ElencoSollecitiReportManager : StampeSollecitiReportManager
    {
        public ElencoSollecitiReportEntity Entity
        {
            get { return (ElencoSollecitiReportEntity)mEntity; }
        }

        public ElencoSollecitiReportManager()
        { }
    }
}
