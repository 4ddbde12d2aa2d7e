/*
 * Sets up a report's parameter screen, where the option to include articles not kept in stock is
 * editable only if the caller's parameters allow it.
 */
#region

using System.Data.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;

#endregion

namespace Pellarex.Produzione
{
    public class ListaPrelievoReportManager : UIManagerBase
    {
        public ControlDescriptor ConsideraArticoliNoMagazzino { get; protected set; }

        public ListaPrelievoReportEntity Entity => mEntity as ListaPrelievoReportEntity;

        protected ReportCommand mServerCommand;

        #region Eventi del manager

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
            // Without client parameters the option keeps its default lock; with them,
            // ConsideraArticoliNoMagazzino false makes it read-only.
            if(ClientParam != null)
            {
                ListaPrelievoParametri param = ClientParam as ListaPrelievoParametri;
                ConsideraArticoliNoMagazzino.IsReadOnly = !param.ConsideraArticoliNoMagazzino;
            }
        }

        #endregion Eventi del manager
    }
}
