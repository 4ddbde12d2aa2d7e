using Pellarex.EstroAF;

namespace Configurator
{
    public partial class ChooseViewManager : UIManagerBase
    {
        ModalCommand mServerCommand;

        public ListViewControlDescriptor AvailableView { get; set; }
        public ChooseViewEntity Entity => mEntity as ChooseViewEntity;

        /// <summary>
        /// The filter bar lets the user narrow the list of views. Selecting an item is handled by
        /// ViewSelect.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = CreateCommand<ModalCommand>();
            AvailableView.AllowFilterBar = true;
            AvailableView.UserSelect = ViewSelect;
        }

        /// <summary>
        /// The chosen view becomes the dialog result and the window closes; with no row the result is null.
        /// </summary>
        private void ViewSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem != null)
            {
                Entity.Result = new ChooseViewResult { Views = new ObservableList<DisposableView> { arg.CurrentItem as DisposableView } };
                arg.CloseWindow = true;
            }
            else
                Entity.Result = null;
        }
    }
}
