/*
 * Report parameter screen that creates its report command in OnInit and exposes the loaded entity
 * through a typed property.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
    public class AnagraficaServiziReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;
        public AnagraficaServiziReportManager()
        {
        }

        /// <summary>
        /// The explicit cast throws if the loaded entity is another type.
        /// </summary>
        public AnagraficaServiziReportEntity Entity { get => (AnagraficaServiziReportEntity)mEntity; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();
        }
 
    }
}
