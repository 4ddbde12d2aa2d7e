/*
 * Manager for the liquidation detail dialog: OnInit creates a modal command and OnDataLoaded only
 * defers to the base class; the Entity cast throws if another entity type is loaded.
 */
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{

    public class DettaglioLiquidazioneManager  : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public DettaglioLiquidazioneManager()
        {
        }

        public DettaglioLiquidazioneEntity Entity
        {
            get { return (DettaglioLiquidazioneEntity)mEntity; }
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
