/*
 * Drives the filter screen of a purchase-properties report. OnInit creates the report command and
 * points the Codici lookup at the ProprietaDocRic view, and loading adds nothing to the base
 * behaviour.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Acquisti
{
    public class ProprietaAcquistoReportManager : UIManagerBase
    {

        protected ReportCommand mServerCommand;

        #region Metodi AF

        public CodeControlDescriptor Codici { get; protected set; }

        public ProprietaAcquistoReportEntity Entity { get { return (ProprietaAcquistoReportEntity)mEntity; } }

        public ProprietaAcquistoReportManager() : base()
        {
        }

        public override void OnInit()
        {
            // This OnInit does not call base.OnInit; it only creates the command and binds the
            // view.
            mServerCommand = CreateCommand<ReportCommand>();
            Codici.ViewName = "ProprietaDocRic";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        #endregion

    }
}
