/*
 * Backs a modal screen for ErroreEMailEntity. OnInit creates the ModalCommand after base
 * initialization, the data-loaded hook only calls the base class, and no actions are handled here.
 */
using Pellarex.EstroAF;

namespace Pellarex.Servizi
{
    public class ErroreEMailManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public ErroreEMailEntity Entity => (ErroreEMailEntity)mEntity;
        public ErroreEMailManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = this.CreateCommand<ModalCommand>();
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
