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
    }
}
