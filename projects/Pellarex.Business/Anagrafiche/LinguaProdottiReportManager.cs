/*
 * Report manager that only creates a report command on initialization; OnDataLoaded adds nothing
 * to the base, and Entity casts mEntity to LinguaProdottiReportEntity, throwing if it is another
 * type.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
    public class LinguaProdottiReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public LinguaProdottiReportEntity Entity { get => (LinguaProdottiReportEntity)mEntity; }

        public LinguaProdottiReportManager()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

        }


    }
}
