/*
 * Picks a standard SQL entry from a list. Both Ok and a user selection store the current row as
 * SQLStandard in Result, and the selection also closes the window.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    public class SQLStandardModalManager : UIManagerBase
    {
        ModalCommand mServerCommand;

        public ListViewControlDescriptor SQLAvaliable { get; protected set; }
        public SQLStandardModalEntity Entity => mEntity as SQLStandardModalEntity;

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = CreateCommand<ModalCommand>();
            SQLAvaliable.UserSelect = (arg) =>
            {
                // The current row is read from SQLAvaliable, not from the argument. A row that is
                // not an SQLStandard gives null.
                Entity.Result = SQLAvaliable.CurrentItem as SQLStandard;
                arg.CloseWindow = true;
            };
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "Ok")
            {
                Entity.Result = SQLAvaliable.CurrentItem as SQLStandard;
            }
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
        }
    }
}
