/*
 * Report manager on RubricheReportManager that creates a report command and binds the inherited
 * IdAnagrafica lookup to the AnagraficaLeads view.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    public class RubricaLeadsReportManager : RubricheReportManager
    {
        protected ReportCommand mServerCommand;

        public RubricaLeadsReportEntity Entity { get => (RubricaLeadsReportEntity)mEntity; }

        public RubricaLeadsReportManager()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
           
            // CategorieControparte gets no view name in this manager.
            IdAnagrafica.ViewName = "AnagraficaLeads";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

        }
    }
}
