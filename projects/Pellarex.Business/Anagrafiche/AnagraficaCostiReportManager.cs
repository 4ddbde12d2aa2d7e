/*
 * Report manager whose initialization creates a report command and whose Entity exposes the form
 * entity as AnagraficaCostiReportEntity.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

using Pellarex.Magazzino;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaCostiReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;
        public AnagraficaCostiReportManager()
        {
        }

        /// <summary>
        /// Uses as, so a mEntity of another type yields null instead of throwing.
        /// </summary>
        public AnagraficaCostiReportEntity Entity { get => mEntity as AnagraficaCostiReportEntity; }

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
