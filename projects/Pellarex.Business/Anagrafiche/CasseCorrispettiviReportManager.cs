/*
 * Report manager whose initialization creates a report command and binds the Cassa lookup to the
 * CasseCorrispettivi view, opening its browser with UIUtility.BrowserStartAnagrafiche.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Analitica;

namespace Pellarex.Anagrafiche
{
    public class CasseCorrispettiviReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// Direct cast, so a mEntity of another type throws InvalidCastException.
        /// </summary>
        public CasseCorrispettiviReportEntity Entity { get => (CasseCorrispettiviReportEntity)mEntity; }

        public CasseCorrispettiviReportManager()
        {
        }

        #region CodeControlDescriptor

        public CodeControlDescriptor Cassa { get; protected set; }

        #endregion

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            Cassa.ViewName = "CasseCorrispettivi";
            Cassa.BrowserStart = UIUtility.BrowserStartAnagrafiche;
        }
    }
}
