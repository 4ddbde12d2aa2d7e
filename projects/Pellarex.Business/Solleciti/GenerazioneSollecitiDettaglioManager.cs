/*
 * Backs the detail modal whose input entity the generation screen builds for ImportoSollecitato;
 * OnInit creates the modal command.
 */
using Pellarex.EstroAF;

namespace Pellarex.Solleciti
{
    public class GenerazioneSollecitiDettaglioManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public GenerazioneSollecitiDettaglioEntity Entity
        {
            get { return (GenerazioneSollecitiDettaglioEntity)mEntity; }
        }

        public GenerazioneSollecitiDettaglioManager()
        { }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }
    }
}
