/*
 * Report manager for CategorieStatistiche: initialization creates a report command and sets the
 * Codice code control's view name, and Entity uses a hard cast that throws for any other entity
 * type.
 */
using Pellarex.Common;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class CategorieStatisticheReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CategorieStatisticheReportEntity Entity
        {
            get
            {
                return (CategorieStatisticheReportEntity)mEntity;
            }
        }

        public CategorieStatisticheReportManager() : base() { }

        public CodeControlDescriptor Codice { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            Codice.ViewName = "CategorieStatistiche";
        }
    }
}
