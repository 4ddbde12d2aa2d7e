/*
 * Edits an e-mail record in a modal dialog. The StatoEMail combo hides the value 1, and Ok sends
 * the entity to the server action Ok and keeps the returned value in Result.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Servizi {
    public class ModificaEMailManager : UIManagerBase {
        protected ModalCommand mServerCommand;
        public new ModificaEMailEntity Entity {
            get { return (ModificaEMailEntity)mEntity; }
        }
        public ComboControlDescriptor StatoEMail { get; protected set; }

        public ModificaEMailManager() { }
        public override void OnInit() {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
            // Cleared first so that 1 is the only hidden value, whatever the descriptor held
            // before.
            StatoEMail.HiddenValues.Clear();
            StatoEMail.HiddenValues.Add(1);
        }
        protected override void OnDataLoaded() {
            base.OnDataLoaded();
        }
        protected override void OnAction(string action) {
            if (action == "Ok") {
                Entity.Result = mServerCommand.ExecuteAction("Ok", Entity);
            }
        }
    }
}
