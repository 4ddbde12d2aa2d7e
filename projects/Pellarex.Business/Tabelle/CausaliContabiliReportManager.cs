/*
 * Backs a report screen whose Causali code picker is bound to the CausaliContabili view. OnInit
 * creates the report command first and then assigns the view name.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class CausaliContabiliReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;
        /// <summary>
        /// The direct cast throws InvalidCastException when mEntity is of another type.
        /// </summary>
        public CausaliContabiliReportEntity Entity => (CausaliContabiliReportEntity)this.mEntity;

        public CausaliContabiliReportManager()
        {
        }

        public CodeControlDescriptor Causali { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
            this.Causali.ViewName = "CausaliContabili";
        }
    }
}
