/*
 * Opens a modal detail window for PlafondDettaglioEntity; initialization only creates the server
 * command, and no other events are handled.
 */
namespace Pellarex.Contabilita {
    using Pellarex.EstroAF;
    using Pellarex.Common;

    public class PlafondDettaglioManager : UIManagerBase {
        protected ModalCommand mServerCommand;

        public PlafondDettaglioEntity Entity => ((PlafondDettaglioEntity)mEntity);

        public PlafondDettaglioManager() {

        }

        public override void OnInit() {
            mServerCommand = CreateCommand<ModalCommand>();

        }

    }
}
