/*
 * Drives the timesheet print screen. OnInit creates the report command and binds the Personale
 * lookup to the Operai view, with a filter that lists only workers whose Disattivo flag in
 * PRDOperai is false. Entity.SetDate runs after loading and again whenever Anno or Mese changes,
 * so the entity's dates follow the chosen year and month. OnBeforeAction returns null for every
 * action.
 */
using Pellarex.EstroAF;

namespace Pellarex.TimeSheet
{
    public class StampaTimeSheetManager : UIManagerBase
    {
        protected ReportCommand mServerCommand;

        public CodeControlDescriptor Personale { get; protected set; }

        public StampaTimeSheetEntity Entity
        {
            get { return (StampaTimeSheetEntity)mEntity; }
        }

        public StampaTimeSheetManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ReportCommand>();

            Personale.ViewName = "Operai";
            Personale.BrowserFilter = Personale_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            Entity.SetDate();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                // A change to either year or month recomputes the dates, and all other properties
                // are handled only by the base class.
                case nameof(Entity.Anno):
                case nameof(Entity.Mese):
                    Entity.SetDate();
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

        private void Personale_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter(
                "NotDisattivo",
                "Disattivo",
                "PRDOperai",
                DataType.Boolean,
                Operator.Equal,
                false));
        }

    }
}
