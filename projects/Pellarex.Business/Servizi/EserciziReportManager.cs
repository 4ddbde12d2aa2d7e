/*
 * Report filter manager that creates its report command and points the fiscal-year lookup at the
 * Esercizi view; it reacts to no data changes.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi {
    public class EserciziReportManager : UIManagerBase {
        protected ReportCommand mServerCommand;
        public new EserciziReportEntity Entity {
            // Direct cast, so an entity of another type throws rather than giving null.
            get { return (EserciziReportEntity)mEntity; }
        }
        public EserciziReportManager() { }
        public CodeControlDescriptor Esercizi { get; protected set; }
        public override void OnInit() {
            mServerCommand = CreateCommand<ReportCommand>();
            // Fiscal-year lookup; this manager attaches no browser filter to it.
            Esercizi.ViewName = "Esercizi";
        }
    }
}
