/*
 * Standalone report manager that creates a report command and binds its IdAnagrafica lookup to the
 * AnagraficaVettori view.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
    public class RubricaVettoriReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// Declared here because this class derives from UIManagerBase, not RubricheReportManager.
        /// </summary>
        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        public RubricaVettoriReportEntity Entity { get => (RubricaVettoriReportEntity)mEntity; }

        public RubricaVettoriReportManager()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            IdAnagrafica.ViewName = "AnagraficaVettori";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

        }
    }
}
