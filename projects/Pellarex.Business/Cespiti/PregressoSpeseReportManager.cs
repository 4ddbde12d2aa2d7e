/*
 * Minimal report manager: OnInit only creates the ReportCommand, with no lookups, filters or field
 * rules, and Entity casts the shared mEntity field.
 */
using Pellarex.EstroAF;

namespace Pellarex.Cespiti
{
    public class PregressoSpeseReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public PregressoSpeseReportEntity Entity { get => (PregressoSpeseReportEntity)mEntity; }

        public PregressoSpeseReportManager()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
        }
    }
}
