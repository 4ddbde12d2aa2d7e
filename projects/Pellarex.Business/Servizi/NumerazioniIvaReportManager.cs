/*
 * Sets up a report form whose Sezionale field browses the SezionaliIva view, filtered by the
 * entity's year and register type when each is set.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi {
    public class NumerazioniIvaReportManager : UIManagerBase {
        protected ReportCommand mServerCommand;
        public new NumerazioniIvaReportEntity Entity {
            get { return (NumerazioniIvaReportEntity)mEntity; }
        }
        public NumerazioniIvaReportManager() { }
        public CodeControlDescriptor Sezionale { get; protected set; }       
        public override void OnInit() {
            mServerCommand = CreateCommand<ReportCommand>();
            Sezionale.BrowserFilter = Sezionale_BrowserFilter;
            Sezionale.ViewName = "SezionaliIva";
        }

        /// <summary>
        /// The year filter sets no Operator here, unlike the GreatEqual year filters on the other
        /// report forms. An AnnoDa of 0 skips it, and a TipoRegistroIva of Nessuno adds no register
        /// filter.
        /// </summary>
        private void Sezionale_BrowserFilter(BrowserFilterArg arg) {
            if (Entity.AnnoDa != 0) {
                arg.Filters.Add(new DataParameter("Anno", Entity.AnnoDa));
            }
            if (Entity.TipoRegistroIva != TipoRegistro.Nessuno) {
                arg.Filters.Add(new DataParameter("TipoRegIva", Entity.TipoRegistroIva));
            }
        }
        
    }
}
