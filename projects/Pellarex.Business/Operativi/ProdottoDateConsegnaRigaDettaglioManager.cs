/*
 * Backs a modal dialog for a detail row's delivery dates. It creates a server command at init,
 * exposes the entity through a direct cast, and does nothing extra at data load.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Operativi
{
    public class ProdottoDateConsegnaRigaDettaglioManager: UIManagerBase
    {
        protected ModalCommand mServerCommand;
        public ProdottoDateConsegnaRigaDettaglioEntity Entity
        {
            get { return (ProdottoDateConsegnaRigaDettaglioEntity)mEntity; }
        }



        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

    }
}
