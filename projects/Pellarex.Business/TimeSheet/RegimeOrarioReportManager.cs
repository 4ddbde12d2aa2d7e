/*
 * Drives the time regime report screen. OnInit creates the report command and binds Codici to the
 * view named by nameof(TimeSheet.RegimeOrario), which gives the plain name RegimeOrario. Data
 * changes go to the base class, and OnBeforeAction returns null for every action, so nothing is
 * stopped before preview or print.
 */
using Pellarex.EstroAF;

namespace Pellarex.TimeSheet
{
    public partial class RegimeOrarioReportManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Codici { get; protected set; }

        public RegimeOrarioReportManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ReportCommand>();
            Codici.ViewName = nameof(TimeSheet.RegimeOrario);
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "Property1":
                    break;
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            MessageList result = null;
            switch (action)
            {
                case CoreCommand.CommandAction.Preview:
                case CoreCommand.CommandAction.Print:
                default:
                    return result;
            }
        }
    }
}
