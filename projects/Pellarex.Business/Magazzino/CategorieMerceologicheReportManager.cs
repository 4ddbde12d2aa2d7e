/*
 * Report manager for CategorieMerceologiche: initialization creates a report command and sets the
 * Codice code control's view name, and Entity uses a hard cast that throws for any other entity
 * type.
 */
using Pellarex.Common;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class CategorieMerceologicheReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CategorieMerceologicheReportEntity Entity
        {
            get
            {
                return (CategorieMerceologicheReportEntity)mEntity;
            }
        }

        public CategorieMerceologicheReportManager() : base() { }

        public CodeControlDescriptor Codice { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            Codice.ViewName = "CategorieMerceologiche";
        }
    }
}
