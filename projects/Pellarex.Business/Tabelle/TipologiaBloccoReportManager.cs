/*
 * Shared base for the blocking-type reports. OnInit runs the base initialisation and creates the
 * report command, while subclasses assign the Codici view.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class TipologiaBloccoReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Codici { get; protected set; }

        /// <summary>
        /// The as cast gives null when mEntity is of another type.
        /// </summary>
        public TipologiaBloccoReportEntity Entity => this.mEntity as TipologiaBloccoReportEntity;

        public TipologiaBloccoReportManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ReportCommand>();
        }
    }
}
