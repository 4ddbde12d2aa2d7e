/*
 * Runs the screen for checking phase progress, where the row selected in the AvanzamentoFasi list
 * decides which actions are enabled and which card opens. OnAllowAction and OnAction both read the
 * current item as a RigaControlloAvanzamentoFasi, so no selection or a row of another type gives
 * null. The linked movements card opens by IdMovCommessa, and the phase progress card opens by
 * IdFeedBack.
 */
using Pellarex.EstroAF;
using Pellarex.Produzione;

namespace Pellarex.ProduzioneAvanzata
{
    public class ControlloAvanzamentoFasiManager : UIManagerBase
    {
        protected ModalCommand mServerCommand;

        public ListViewControlDescriptor AvanzamentoFasi { get; protected set; }

        public ControlloAvanzamentoFasiEntity Entity
        {
            get
            {
                return mEntity as ControlloAvanzamentoFasiEntity;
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

        protected override bool OnAllowAction(string action)
        {
            RigaControlloAvanzamentoFasi riga = AvanzamentoFasi.CurrentItem as RigaControlloAvanzamentoFasi;
            // The linked-movements action stays disabled when no row is selected or the row has no
            // movement, meaning IdMovCommessa is 0.
            if (action == "CMVisualizzaANAComDaAvanz")
            {
                return riga != null && riga.IdMovCommessa != 0;
            }
            return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            // The base handling runs first, and then the row is read. With no row, each branch
            // does nothing.
            base.OnAction(action);
            RigaControlloAvanzamentoFasi riga = AvanzamentoFasi.CurrentItem as RigaControlloAvanzamentoFasi;
            if(action == "CMAvanzamentoFasi")
            {
                if (riga == null) return;
                ClientCommand.ShowCard("AvanzamentoFasi", riga.IdFeedBack);

            }
            else if (action == "CMVisualizzaANAComDaAvanz")
            {
                OnAction_VisualizzaANAComDaAvanz(riga);
            }
        }
        private void OnAction_VisualizzaANAComDaAvanz(RigaControlloAvanzamentoFasi riga)
        {
            // The null check matters because OnAction can reach here even when no row is current.
            if (riga != null)
            {
                ClientCommand.ShowCard("MovCommesseCollegati", riga.IdMovCommessa);
            }
        }

    }
}
