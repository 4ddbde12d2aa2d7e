/*
 * Report mask for balance sheet listings: OnInit creates the report command and points the
 * Bilancio code browser at the reclassification view.
 */
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class ElencoBilanciCeeReportManager : EstroAF.UIManagerBase
    {
        protected EstroAF.ReportCommand mServerCommand;
        public new ElencoBilanciCeeReportEntity Entity { get { return (ElencoBilanciCeeReportEntity)mEntity; } }

        #region Controldescriptor

        public CodeControlDescriptor Bilancio { get; protected set; }

        #endregion
        public override void OnInit()
        {
            mServerCommand = CreateCommand<EstroAF.ReportCommand>();
            this.Bilancio.ViewName = "RiclassificazioneBilancio";
        }
    }
}
