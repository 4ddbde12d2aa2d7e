/*
 * Runs a multi-phase wizard that generates documents. OnInit binds the agent and category lookups,
 * locks DataCompetenza and hooks the outcome list. OnAllowAction keeps the wizard from jumping to
 * the last phase during the Filtri and Impostazioni states, and choosing a positive outcome row
 * opens the DocumentiFirr card for that document.
 */
using Pellarex.EstroAF;
using Pellarex.Agenti;

namespace Pellarex.Agenti
{
    public class GeneraFirrManager : UIManagerBase
    {
        private WizardCommand mServerCommand;

        public CodeControlDescriptor Agenti { get; protected set; }
        public DateControlDescriptor DataCompetenza { get; set; }
        public CodeControlDescriptor CategoriaAgente { get; protected set; }
        public CodeControlDescriptor ContoCosto { get; protected set; }
        public CodeControlDescriptor CausaleContabile { get; protected set; }
        public ComboControlDescriptor TipoPremio { get; protected set; }
        public ComboControlDescriptor Target { get; protected set; }
        public CodeControlDescriptor ProprietaPrimaNota { get; protected set; }
        public CodeControlDescriptor ProprietaNotaDiCredito { get; protected set; }
        public CodeControlDescriptor SezionaleContabile { get; protected set; }
        public ListViewControlDescriptor GridSelezionaDocumentiFirr { get; protected set; }
        public ListViewControlDescriptor GridRighe { get; protected set; }
        public OperationResultControlDescriptor GridEsito { get; protected set; }
        public ComboControlDescriptor Periodo { get; protected set; }
        public OperationResultControlDescriptor GrigliaEsito { get; protected set; }

        public new GeneraFirrEntity Entity
        {
            get
            {
                return (GeneraFirrEntity)mEntity;
            }
        }

        public GeneraFirrManager()
            : base()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = this.CreateCommand<WizardCommand>();
            this.Agenti.ViewName = "AnagraficaAgenti";
            this.CategoriaAgente.ViewName = "CategorieAgenti";

            // The competence date is shown but cannot be edited from this wizard.
            this.DataCompetenza.IsReadOnly = true;

            // Only the positive outcome list gets a select handler.
            this.GrigliaEsito.PositiveControlDescriptor.UserSelect = GrigliaEsito_PositiveControlDescriptor_UserSelect;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        /// <summary>
        /// LastPhase is refused in two states, so from either one the wizard cannot be jumped to
        /// its end. Any other action, or LastPhase in any other state, goes to the base rules.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            // Nelle fasi di Filtri & Impostazioni
            if (this.Entity.CurrentState == "Filtri" || this.Entity.CurrentState == "Impostazioni")
                if (action == ActionNames.LastPhase)
                    return false;

            return base.OnAllowAction(action);
        }

        private void GrigliaEsito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            // With CloseWindow false, the outcome window stays open after the card for the
            // selected row's IdDoc is shown.
            arg.CloseWindow = false;
            RigaEsitoPositivoFirr riga = arg.CurrentItem as RigaEsitoPositivoFirr;
            this.ClientCommand.ShowCard("DocumentiFirr", riga.IdDoc);
        }
    }
}
