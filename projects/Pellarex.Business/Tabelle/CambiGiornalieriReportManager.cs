/*
 * Backs a report screen that has no code pickers. OnInit runs the base initialisation and then
 * creates the report command stored in mServerCommand.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class CambiGiornalieriReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// The as cast yields null when mEntity is not a CambiGiornalieriReportEntity.
        /// </summary>
        public CambiGiornalieriReportEntity Entity => this.mEntity as CambiGiornalieriReportEntity;

        public CambiGiornalieriReportManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ReportCommand>();
        }
    }
}
