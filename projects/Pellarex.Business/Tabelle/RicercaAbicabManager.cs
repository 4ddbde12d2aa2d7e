/*
 * Drives a modal dialog listing banks in ElencoBanche with a filter bar enabled. When the user
 * selects a row, that row becomes the entity's result and the window closes. EseguiRicercaAbiCab
 * sends the RicercaBanche action to the server with the current entity.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;
    using Pellarex.Common;

    public class RicercaAbicabManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public ListViewControlDescriptor ElencoBanche { get; protected set; }

        public RicercaAbicabEntity Entity => this.mEntity as RicercaAbicabEntity;

        public RicercaAbicabManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ModalCommand>();

            // The selection handler is wired in OnInit, after the modal command exists.
            this.ElencoBanche.UserSelect = (arg) =>
            {
                this.ElencoBanche_UserSelect(arg);
            };

            this.ElencoBanche.AllowFilterBar = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        private void EseguiRicercaAbiCab()
        {
            this.mServerCommand.ExecuteAction("RicercaBanche", this.Entity);
        }

        private void ElencoBanche_UserSelect(UserSelectArg arg)
        {
            // With the as cast, a selected item of another type leaves Result null.
            this.Entity.Result = arg.CurrentItem as RigaRicercaAbicabEntity;
            // Setting CloseWindow ends the dialog as soon as a row is chosen.
            arg.CloseWindow = true;
        }
    }
}
