/*
 * Backs the reminder due-date detail modal: OnInit creates the modal command, and Entity casts the
 * held entity to its detail type.
 */
using Pellarex.EstroAF;

namespace Pellarex.Solleciti
{
    public class DettaglioScadenzeSollecitiManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public DettaglioScadenzeSollecitiEntity Entity
        {
            get { return (DettaglioScadenzeSollecitiEntity)mEntity; }
        }

        public DettaglioScadenzeSollecitiManager()
        { }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }
    }
}
