/*
 * Only wires a ReportCommand in OnInit. There are no lookup controls or data-change rules, and
 * Entity just casts mEntity to its report entity type.
 */
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    public class QuadraturaCespitiContabilitaManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public QuadraturaCespitiContabilitaEntity Entity { get => (QuadraturaCespitiContabilitaEntity)mEntity; }

        public QuadraturaCespitiContabilitaManager()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
        }
    }

}
