/*
 * Backs a report screen whose Divise code picker is bound to the Divise view. OnInit creates the
 * report command and then sets that view.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class DiviseReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        /// <summary>
        /// The direct cast throws if mEntity holds another entity type.
        /// </summary>
        public DiviseReportEntity Entity => (DiviseReportEntity)this.mEntity;

        public DiviseReportManager()
        {
        }

        public CodeControlDescriptor Divise { get; protected set; }

        public override void OnInit()
        {
            this.mServerCommand = this.CreateCommand<ReportCommand>();
            this.Divise.ViewName = "Divise";
        }
    }
}
