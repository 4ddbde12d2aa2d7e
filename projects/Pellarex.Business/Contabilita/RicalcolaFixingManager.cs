/*
 * Drives the dialog that recalculates an exchange-rate fixing. The currency is shown read-only.
 * Changing the fixing date looks up the rate for that currency and date. Ok sends the entity to
 * the server with the Confirm action. The server command is created in OnInit and is used for both
 * the lookup and the confirmation, so it must exist before any data change or action reaches this
 * manager.
 */
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class RicalcolaFixingManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit; GetFixing reads its AlbeTor member and Confirm runs the server action
        /// through it.
        /// </summary>
        private ModalCommand mServerCommand;

        public RicalcolaFixingEntity Entity
        {
            get { return (RicalcolaFixingEntity)mEntity; }
        }

        public CodeControlDescriptor Divisa
        {
            get;
            protected set;
        }

        public ControlDescriptor PropagaFixing
        {
            get;
            protected set;
        }

        public override void OnInit()
        {
            base.OnInit();

            // Inizializzazione del comando di chiamata
            mServerCommand = CreateCommand<ModalCommand>();
            Divisa.ViewName = "Divise";
            Divisa.IsReadOnly = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            ImpostaPropagazioneFixing();
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            switch (action)
            {
                case "Ok":
                    Confirm();
                    break;
                case "Cancel":
                    // Cancel clears the result, so the caller gets null instead of a stale
                    // confirmation.
                    Entity.Result = null;
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if (e.Property == "DataFixing")
                GetFixing();
        }

        private void Confirm()
        {
            Entity.Result = mServerCommand.ExecuteAction("Confirm", Entity);
        }

        private void ImpostaPropagazioneFixing()
        {
            // When ControlloPropagazione is true, the propagate option is locked and forced on;
            // when it is false, the option is editable and starts off.
            PropagaFixing.IsReadOnly = Entity.ControlloPropagazione;
            Entity.PropagaFixing = Entity.ControlloPropagazione;
        }

        private void GetFixing()
        {
            // The whole rate record is kept on the entity, and its Fixing value is copied into the
            // editable field.
            Entity.CambioEDI = Common.AlbeTorCommon.GetCambio(mServerCommand.AlbeTor, Entity.Divisa, Entity.DataFixing);
            Entity.Fixing = Entity.CambioEDI.Fixing;
        }
    }
}
