/*
 * Drives a wizard that allocates an economic budget from contracts, moving through "Filtri",
 * "Simulazione" and "Esito" phases over a StanziamentoBDGEconomicoDaContrattiEntity. OnInit sets
 * up the lookups, hides the combo values that don't apply and hooks the grid selections that open
 * contract and budget cards. The selected TipoAnagrafica decides which list IdAnagrafica browses,
 * both after loading and on each change. OnAfterAction then shows or hides the simulation and
 * result panels according to whether negative results exist.
 */
using System;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    public class StanziamentoBDGEconomicoDaContrattiManager : UIManagerBase
    {
        private WizardCommand mServerCommand;

        public CodeControlDescriptor Esercizio { get; protected set; }

        public CodeControlDescriptor ContoContabile { get; protected set; }

        public ComboControlDescriptor TipoAnagrafica { get; protected set; }

        public CodeControlDescriptor IdAnagrafica { get; protected set; }

        public ListViewControlDescriptor GridContratti { get; protected set; }

        public OperationResultControlDescriptor GridSimulazione { get; protected set; }

        public OperationResultControlDescriptor GridEsito { get; protected set; }

        public ControlDescriptor IntegraSeGiaEsistente { get; protected set; }

        /// <summary>
        /// A direct cast: a different entity type throws, while null stays null.
        /// </summary>
        public new StanziamentoBDGEconomicoDaContrattiEntity Entity { get { return (StanziamentoBDGEconomicoDaContrattiEntity)mEntity; } }

        public StanziamentoBDGEconomicoDaContrattiManager() 
		{ 
        
        }

        public override void OnInit()
        {
            // The base class is initialised before the descriptors are set up here.
            base.OnInit();

            mServerCommand = CreateCommand<WizardCommand>();

            // The exercise browser is limited by Esercizio_BrowserFilter to exercises still open.
            Esercizio.ViewName = "Esercizi";
            Esercizio.BrowserFilter = Esercizio_BrowserFilter;

            ContoContabile.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            ContoContabile.BrowserStart = UIUtility.BrowserStartPDC;
            ContoContabile.ViewName = "PianoDeiContiSoloSottoconti";

            // Hides Lead and Tutti from the anagrafica type combo.
            TipoAnagrafica.HiddenValues.Add(Enum.TipoAnagraficaClienteFornitoreLeads.Lead);
            TipoAnagrafica.HiddenValues.Add(Enum.TipoAnagraficaClienteFornitoreLeads.Lead);
            TipoAnagrafica.HiddenValues.Add(Enum.TipoAnagraficaClienteFornitoreLeads.Tutti);

            GridContratti.UserSelect = GridContratti_UserSelect;

            GridEsito.PositiveControlDescriptor.UserSelect = GridEsito_PositiveControlDescriptor_UserSelect;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            SetViewNameAnagrafica();

            // IntegraSeGiaEsistente is locked whenever the budget parameters block integration of
            // a definitive budget; otherwise it is editable.
            IntegraSeGiaEsistente.IsReadOnly = Entity.ParametriBDGEconomico.BloccaIntegrazioneBDGDefinitivo;
        }

        protected override bool OnAllowAction(string action)
        {
            // Jumping to the last phase is refused only while still in "Filtri"; every other case
            // defers to the base class.
            if (action == WizardCommand.LastPhaseAction)
            {
                if (Entity.CurrentState == "Filtri")
                {
                    return false;
                }
                else
                {
                    return base.OnAllowAction(action);
                }

            }
            else
            {
                return base.OnAllowAction(action);
            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            // Runs after the move, so CurrentState is the phase just entered.
            if (action == WizardCommand.LastPhaseAction || action == WizardCommand.NextPhaseAction)
            {
                switch (Entity.CurrentState)
                {
                    case "Simulazione":

                        // With no errors the user gets an info message. In both branches the
                        // positive simulation grid is hidden, and the error branch shows the
                        // negative grid.
                        if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                        {
                            var messageList = new MessageList();
                            messageList.Add(new MessageItem($"Simulazione eseguita senza errori.", -1, MessageType.Info));
                            ClientCommand.ShowUserMessage(new TextItem("Stanziamento Budget", -1), messageList);
                            GridSimulazione.ShowPositiveResult = false;
                        }
                        else
                        {
                            GridSimulazione.ShowNegativeResult = true;
                            GridSimulazione.ShowPositiveResult = false;
                        }
                        break;

                    case "Esito":
                        // The result's negative panel and the simulation's positive grid are shown
                        // together when errors exist and hidden together when there are none.
                        if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                        {
                            GridEsito.ShowNegativeResult = false;
                            GridSimulazione.ShowPositiveResult = false;
                        }
                        else
                        {
                            GridEsito.ShowNegativeResult = true;
                            GridSimulazione.ShowPositiveResult = true;
                        }
                        break;
                }
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == nameof(Entity.TipoAnagrafica))
            {
                // Clears the selected anagrafica so an id picked from the other list is not kept,
                // then points the lookup at the new list.
                Entity.IdAnagrafica = 0;

                SetViewNameAnagrafica();
            }
        }

        #region ClientManager

        private void Esercizio_BrowserFilter(BrowserFilterArg par)
        {
            // Offers only exercises where both EsercizioChiuso and MagazzinoChiuso are false.
            par.Filters.Add(new DataParameter(nameof(Common.Esercizio.EsercizioChiuso), nameof(Common.Esercizio.EsercizioChiuso), null, DataType.Boolean, Operator.Equal, false));
            par.Filters.Add(new DataParameter(nameof(Common.Esercizio.MagazzinoChiuso), nameof(Common.Esercizio.MagazzinoChiuso), null, DataType.Boolean, Operator.Equal, false));
        }

        private void GridContratti_UserSelect(UserSelectArg arg)
        {
            // Keeps the window open; rows of another type are ignored.
            arg.CloseWindow = false;

            RigaSelezioneGestioneStanziamento rigaSelezionata = arg.CurrentItem as RigaSelezioneGestioneStanziamento;
            if(rigaSelezionata != null)
            {
                ClientCommand.ShowCard("GestioneStanziamento", rigaSelezionata.IdGestioneStanziamento);
            }
        }

        private void GridEsito_PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            arg.CloseWindow = false;

            RigaEsitoPositivoBDGEconomico rigaSelezionata = arg.CurrentItem as RigaEsitoPositivoBDGEconomico;
            if (rigaSelezionata != null)
            {
                // Opens the created budget's card with ShowActiveCard, unlike the contract grid,
                // which uses ShowCard.
                ClientCommand.ShowActiveCard("BudgetEconomico", rigaSelezionata.IdBudget);
            }
        }

        private void SetViewNameAnagrafica()
        {
            // Only Cliente and Fornitore change the view; any other value keeps the previous view
            // name.
            switch (Entity.TipoAnagrafica)
            {
                case Enum.TipoAnagraficaClienteFornitoreLeads.Cliente:
                    IdAnagrafica.ViewName = "AnagraficaClienti";
                    break;

                case Enum.TipoAnagraficaClienteFornitoreLeads.Fornitore:
                    IdAnagrafica.ViewName = "AnagraficaFornitori";
                    break;
            }
        }

        #endregion
    }
}
