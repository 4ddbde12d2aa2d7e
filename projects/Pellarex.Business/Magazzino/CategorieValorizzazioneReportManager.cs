/*
 * Report manager for CategorieValorizzazione: initialization creates a report command and sets the
 * Codice code control's view name, and Entity uses a hard cast that throws if mEntity holds any
 * other entity type.
 */
using Pellarex.Common;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Magazzino
{
    public class CategorieValorizzazioneReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CategorieValorizzazioneReportEntity Entity
        {
            get
            {
                return (CategorieValorizzazioneReportEntity)mEntity;
            }
        }

        public CategorieValorizzazioneReportManager() : base() { }

        public CodeControlDescriptor Codice { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            Codice.ViewName = "CategorieValorizzazione";
        }
    }
}
