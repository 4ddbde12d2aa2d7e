/*
 * Binds a report form to its NumerazioneAnagraficaCespitiReportEntity and creates the report
 * command at init, with no field setup or filters.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Servizi {
    public class NumerazioneAnagraficaCespitiReportManager : UIManagerBase {
        protected ReportCommand mServerCommand;
        public new NumerazioneAnagraficaCespitiReportEntity Entity {
            // A hard cast, so an mEntity of another type throws InvalidCastException instead of
            // yielding null.
            get { return (NumerazioneAnagraficaCespitiReportEntity)mEntity; }
        }

        public NumerazioneAnagraficaCespitiReportManager() { }
        public override void OnInit() {
            mServerCommand = CreateCommand<ReportCommand>();
        }
    }
}
