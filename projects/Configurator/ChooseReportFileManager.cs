/*
 * Picks a report file from a tree. Ok returns the current node as FileInformation. A user
 * selection closes the window and sets the result only when the node's Type is File.
 */
using System;
using Pellarex.EstroAF;

namespace Configurator
{
    public class ChooseReportFileManager : UIManagerBase
    {
        ModalCommand mServerCommand;

        public TreeViewControlDescriptor TreeDescriptor { get; set; }
        public ChooseReportFileEntity Entity => mEntity as ChooseReportFileEntity;

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = CreateCommand<ModalCommand>();
            TreeDescriptor.UserSelect = Tree_UserSelect;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "Ok")
            {
                // Unlike user selection, Ok does not check the node type, so a folder node can be
                // returned here.
                Entity.Result = (TreeDescriptor.CurrentItem as FileInformation);
            }
        }

        private void Tree_UserSelect(UserSelectArg arg)
        {
            if ((TreeDescriptor.CurrentItem as FileInformation).Type == Pellarex.EstroAF.MyFolderElementType.File)
            {
                Entity.Result = (TreeDescriptor.CurrentItem as FileInformation);
                arg.CloseWindow = true;
            }
            else
            {
                // A folder node keeps the window open and leaves the result unchanged.
                arg.CloseWindow = false;
            }
        }
    }
}
