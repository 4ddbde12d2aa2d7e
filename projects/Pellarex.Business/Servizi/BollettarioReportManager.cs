/*
 * Drives a report form whose Bollettario code field browses the Bollettari view, narrowed by the
 * entity's starting year and its TipoBollettario. Changing TipoBollettario clears both ends of the
 * bollettario range, because a value picked under the old type may not match the new filter.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi {
    public class BollettarioReportManager : UIManagerBase {
        protected ReportCommand mServerCommand;
        public CodeControlDescriptor Bollettario { get; protected set; }
        public new BollettarioReportEntity Entity {
            get { return (BollettarioReportEntity)mEntity; }
        }

        public BollettarioReportManager() { }
        public override void OnInit() {
            mServerCommand = CreateCommand<ReportCommand>();
            Bollettario.BrowserFilter = Bollettario_BrowserFilter;
            Bollettario.ViewName = "Bollettari";
        }
        protected override void OnDataLoaded() {
            base.OnDataLoaded();
        }
        protected override void OnDataChanged(DataChangedEventArgs e) {
            base.OnDataChanged(e);
            if (e.Property == "TipoBollettario") {
                Entity.BollettarioA = 0;
                Entity.BollettarioDa = 0;
            }
        }
        /// <summary>
        /// Run each time the browser opens. An AnnoDa of 0 adds no year limit; AnnoDa N keeps rows
        /// with Anno &gt;= N. Vendite is filtered to 0 for Vendite and to 1 for Acquisti, and any
        /// other type adds no Vendite filter.
        /// </summary>
        private void Bollettario_BrowserFilter(BrowserFilterArg arg) {
            if (Entity.AnnoDa != 0) {
                arg.Filters.Add(new DataParameter("Anno", Entity.AnnoDa) { Operator = Operator.GreatEqual });
            }
            if (Entity.TipoBollettario == TipoBollettario.Vendite) {
                arg.Filters.Add(new DataParameter("Vendite", 0));
            }
            if(Entity.TipoBollettario == TipoBollettario.Acquisti) {
                arg.Filters.Add(new DataParameter("Vendite", 1));
            }

        }
    }
}
