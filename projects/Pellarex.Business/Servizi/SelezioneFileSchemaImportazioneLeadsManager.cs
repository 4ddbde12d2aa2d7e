/*
 * Modal dialog for choosing a file for a lead import schema. On Ok it returns the entity's
 * NomeFile as the dialog result without calling the server.
 */
using Pellarex.EstroAF;

namespace Pellarex.Servizi {
    public class SelezioneFileSchemaImportazioneLeadsManager : UIManagerBase {
        protected ModalCommand mServerCommand;
        public new SelezioneFileSchemaImportazioneLeadsEntity Entity {
            get { return mEntity as SelezioneFileSchemaImportazioneLeadsEntity; }
        }

        public SelezioneFileSchemaImportazioneLeadsManager() { }
        public override void OnInit() {
            base.OnInit();
            mServerCommand = CreateCommand<ModalCommand>();
        }
        protected override void OnAction(string action) {
            base.OnAction(action);
            if (action == "Ok") {
                // The chosen file name itself becomes Result, passed through unchanged even when
                // null or empty.
                Entity.Result = Entity.NomeFile;
                return;
            }
        }
    }
}
