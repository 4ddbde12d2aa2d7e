/*
 * Backs a report screen with no code pickers. OnInit only creates the report command.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class RepartiProduzioneReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// The as cast yields null when mEntity is of another type.
        /// </summary>
        public RepartiProduzioneReportEntity Entity => this.mEntity as RepartiProduzioneReportEntity;

        public RepartiProduzioneReportManager()
        {
        }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
        }
    }
}
