/*
 * Report manager for reminder types: OnInit creates the report command, and Entity casts to the
 * report type.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Solleciti
{
    public class TipologieSollecitiReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public TipologieSollecitiReportEntity Entity
        {
            get { return (TipologieSollecitiReportEntity)mEntity; }
        }

        public TipologieSollecitiReportManager() 
        { }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
        }
    }
}
