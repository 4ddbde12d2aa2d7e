/*
 * Lets the user pick a backup file from a tree. On Ok, or when the user selects a node, the
 * current node is stored as the result, and selecting a node also closes the window.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    public class ChooseBackupManager : UIManagerBase
    {
        ModalCommand mServerCommand;

        public TreeViewControlDescriptor TreeDescriptor { get; set; }
        public ChooseBackupEntity Entity => mEntity as ChooseBackupEntity;

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = CreateCommand<ModalCommand>();
            // TreeDescriptor must already be assigned when OnInit runs, because the handler is
            // attached to it here.
            TreeDescriptor.UserSelect = Tree_UserSelect;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "Ok")
            {
                // The as cast gives null when there is no current node or the node is not a
                // FileInformation.
                Entity.Result = (TreeDescriptor.CurrentItem as FileInformation);
            }
        }

        private void Tree_UserSelect(UserSelectArg arg)
        {
            Entity.Result = (TreeDescriptor.CurrentItem as FileInformation);
            arg.CloseWindow = true;
        }
    }
}
