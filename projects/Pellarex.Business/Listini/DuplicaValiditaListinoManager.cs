/*
 * Runs a modal OK/Cancel step for a DuplicaValiditaListinoEntity. OnInit creates a ModalCommand.
 * An "Ok" action passes the entity to that command and stores the returned ResultEntity in the
 * entity's Result. "Cancel" adds nothing to the base handling.
 */
using Pellarex.EstroAF;

namespace Pellarex.Listini
{
    public class DuplicaValiditaListinoManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;//riferimento al command iniettato via DI

        public DuplicaValiditaListinoManager()
        {
        }

        public new DuplicaValiditaListinoEntity Entity
        {
            get
            {
                return mEntity as DuplicaValiditaListinoEntity;
            }
        }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                case "Ok":
                    DuplicaListino();
                    break;
                case "Cancel":
                    break;
            }
        }

        private void DuplicaListino()
        {
            // Needs OnInit to have run first; otherwise mServerCommand is still null here.
            ResultEntity result = mServerCommand.ExecuteAction("Ok", Entity);
            Entity.Result = result;
        }
    }
}
