/*
 * Picks a parent menu entry from a tree. Ok stores the current MenuItemConfig object as the
 * result. A user selection in the tree stores only that item's Name and closes the window, so the
 * result is an object or a string depending on how the dialog was closed.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class ChooseParentInTreeManager : UIManagerBase
    {
        ModalCommand mServerCommand;

        public TreeViewControlDescriptor TreeDescriptor { get; protected set; }
        public ChooseParentInTreeEntity Entity => mEntity as ChooseParentInTreeEntity;

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = CreateCommand<ModalCommand>();

            TreeDescriptor.UserSelect = arg =>
            {
                arg.CloseWindow = true;
                MenuItemConfig comp = arg.CurrentItem as MenuItemConfig;
                Entity.Result = comp.Name;
            };
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "Ok")
            {
                MenuItemConfig conf = TreeDescriptor.CurrentItem as MenuItemConfig;
                Entity.Result = conf;
            }
        }
    }
}
