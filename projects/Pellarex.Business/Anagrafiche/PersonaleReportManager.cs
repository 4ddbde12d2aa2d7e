/*
 * Report manager whose initialization just creates a report command, with Entity casting mEntity
 * to PersonaleReportEntity.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
    public class PersonaleReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public PersonaleReportEntity Entity { get => (PersonaleReportEntity)mEntity; }

        public PersonaleReportManager()
        {
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

        }


    }
}
