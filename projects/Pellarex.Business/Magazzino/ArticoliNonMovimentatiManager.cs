/*
 * Sets up the parameter form for the report of items without movements. After the base setup,
 * OnInit creates a report command and points the item code lookup at the AnagraficaArticoli view.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Magazzino
{
    public class ArticoliNonMovimentatiManager : CategorieArticoliRptManager
    {
        protected ReportCommand mServerCommand;

        public ArticoliNonMovimentatiManager()
        {
        }

        public ArticoliNonMovimentatiEntity Entity => mEntity as ArticoliNonMovimentatiEntity;

        public CodeControlDescriptor Articolo { get; protected set; }

        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            Articolo.ViewName = "AnagraficaArticoli";
        }
    }
}
