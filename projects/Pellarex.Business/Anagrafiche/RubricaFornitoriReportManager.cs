/*
 * Report manager on RubricheReportManager that creates a report command and binds the inherited
 * lookups to the AnagraficaFornitori and CategorieFornitori views; OnDataLoaded adds nothing to
 * the base.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Anagrafiche
{
    public class RubricaFornitoriReportManager : RubricheReportManager
    {
        protected ReportCommand mServerCommand;

        public RubricaFornitoriReportEntity Entity { get => (RubricaFornitoriReportEntity)mEntity; }

        public RubricaFornitoriReportManager()
        {
        }
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            // The base class owns these descriptors; this override only names their views.
            IdAnagrafica.ViewName = "AnagraficaFornitori";
            CategorieControparte.ViewName = "CategorieFornitori";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

        }
    }
}
