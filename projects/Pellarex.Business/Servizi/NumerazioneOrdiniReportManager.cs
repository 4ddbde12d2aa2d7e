/*
 * Sets up a report form whose ClasseOrdine field browses the NumerazioneOrdini view, filtered by
 * starting year and order type. Changing TipoOrdine clears both ends of the class range, so
 * classes chosen under the old type are not kept.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi {
    public class NumerazioneOrdiniReportManager : UIManagerBase {
        protected ReportCommand mServerCommand;
        public CodeControlDescriptor ClasseOrdine { get; protected set; }
        public new NumerazioneOrdiniReportEntity Entity {
            get { return (NumerazioneOrdiniReportEntity)mEntity; }
        }
        public NumerazioneOrdiniReportManager() { }
        public override void OnInit() {
            mServerCommand = CreateCommand<ReportCommand>();
            ClasseOrdine.BrowserFilter = ClasseOrdine_BrowserFilter;
            ClasseOrdine.ViewName = "NumerazioneOrdini";
        }
        protected override void OnDataLoaded() {
            base.OnDataLoaded();
        }
        protected override void OnDataChanged(DataChangedEventArgs e) {
            base.OnDataChanged(e);
            if (e.Property == "TipoOrdine") {
                Entity.ClasseOrdineA = 0;
                Entity.ClasseOrdineDa = 0;
            }
        }
        /// <summary>
        /// An AnnoDa of 0 adds no year limit; otherwise rows need Anno &gt;= AnnoDa. TipoOrdine is
        /// passed as the enum value itself, and Nessuno adds no type filter.
        /// </summary>
        private void ClasseOrdine_BrowserFilter(BrowserFilterArg arg) {
            if(Entity.AnnoDa != 0) {
                arg.Filters.Add(new DataParameter("Anno", Entity.AnnoDa) { Operator = Operator.GreatEqual});
            }
            if (Entity.TipoOrdine != TipoControparte.Nessuno) {
                arg.Filters.Add(new DataParameter("TipoOrdine", Entity.TipoOrdine));
            } 
        }
    }
}
