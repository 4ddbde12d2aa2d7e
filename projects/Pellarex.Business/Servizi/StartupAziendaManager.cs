/*
 * Drives a company-startup wizard screen. OnInit creates the server command and hooks row
 * selection in the Selezioni list. A change to DBSource asks the server action GetMaskConto for an
 * account mask and copies it into the entity. A list pick or the CMVisualizzaFunzionalita action
 * opens the ImportazioneDatiAzienda card for the row's IdFunzionalita. Phase moves are allowed or
 * blocked by CurrentState, and after a forward move the result panel and an info message depend on
 * whether EsitoNegativo holds rows.
 */
using Pellarex.EstroAF;
using System;
using System.Linq;

namespace Pellarex.Servizi
{
    public class StartupAziendaManager : UIManagerBase
    {
        /// <summary>
        /// Assigned in OnInit, so OnInit must run before any DBSource change reaches OnDataChanged.
        /// </summary>
        protected WizardCommand mServerCommand;

        public ControlDescriptor PNGenerataDaDocBloccante { get; protected set; }

        public ListViewControlDescriptor Selezioni
        {
            get;
            protected set;
        }

        public OperationResultControlDescriptor ListaControlloResult
        {
            get;
            protected set;
        }

        public TextControlDescriptor MaskConto { get; protected set; }

        public StartupAziendaManager()
        {
        }

        public StartupAziendaEntity Entity => mEntity as StartupAziendaEntity;

        public override void OnInit()
        {
            mServerCommand = CreateCommand<WizardCommand>();
            // Selezioni must already be set when OnInit runs, since it is dereferenced here.
            Selezioni.UserSelect = Selezioni_UserSelect;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            Entity.CaratteriMask = new TextItem("A = Carattere, # = Numerico");
            // The mask field can be edited only when the loaded entity has AbilitaMaskConto set.
            MaskConto.IsReadOnly = !Entity.AbilitaMaskConto;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            if (e.Property == "DBSource")
            {
                // Only a DBSource change refreshes the mask. If the result lacks the MaskConto
                // key, the entity's current mask is kept.
                ResultEntity result = mServerCommand.ExecuteAction("GetMaskConto", Entity);
                if (result.Data.Contains("MaskConto"))
                {
                    // carica la mask conto
                    Entity.MaskConto = result.Data.Get<string>("MaskConto");
                }
            }
        }

        private void Selezioni_UserSelect(UserSelectArg arg)
        {
            // Keeps the list window open after a pick. Items that are not
            // RigaSelezioneStartupAzienda rows do nothing.
            arg.CloseWindow = false;
            if (arg.CurrentItem is RigaSelezioneStartupAzienda item)
            {
                base.ClientCommand.ShowCard("ImportazioneDatiAzienda", item.IdFunzionalita);
            }
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action == "CMVisualizzaFunzionalita")
            {
                if (Selezioni.CurrentItem is RigaSelezioneStartupAzienda item)
                {
                    base.ClientCommand.ShowCard("ImportazioneDatiAzienda", item.IdFunzionalita);
                }
            }
        }

        protected override bool OnAllowAction(string action)
        {
        
                // Going back is blocked once the wizard is at Esito, and jumping to the last phase
                // is blocked while at Filtri. Every other action is allowed.
                switch (action)
                {
                    case "PreviousPhase":
                    return Entity.CurrentState != "Esito";
                case "LastPhase":
                    return Entity.CurrentState != "Filtri";
                default:
                    return true;
                }
            
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            if (action == "NextPhase" || action == "LastPhase")
            {
                // This runs after the action, so CurrentState is the phase the wizard has just
                // entered.
                switch (Entity.CurrentState)
                {
                    case "ListaControllo":
                        // A non-null EsitoNegativo with a non-empty Master counts as errors. The
                        // panel then shows the negative outcome, and no message appears.
                        if (Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty)
                        {
                            ListaControlloResult.ShowPositiveResult = false;
                        }
                        else
                        {
                            ListaControlloResult.ShowPositiveResult = true;
                            ClientCommand.ShowUserMessage(new TextItem("Startup Azienda"), new MessageList() { new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info)});
                        }
                        break;
                    case "Esito":
                        if (Entity.EsitoNegativo != null && !Entity.EsitoNegativo.Master.IsEmpty)
                        {
                            ListaControlloResult.ShowPositiveResult = false;
                        }
                        else
                        {
                            ListaControlloResult.ShowPositiveResult = true;
                            // On a clean final outcome the user is told to restart the service and
                            // log back in to see the imported data correctly.
                            ClientCommand.ShowUserMessage(
                                new TextItem("Attenzione:"),
                                new MessageList() { new MessageItem("Occorre riavviare il servizio di Onda e rientrare nel gestionale per visualizzare in modo corretto i dati importati", -1, MessageType.Info) }
                            );
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
