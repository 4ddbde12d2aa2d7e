/*
 * Drives an activity-planning wizard, handling the user's filter choices, a recompute step, a
 * check list and an outcome list. Edits to filter fields set Entity.DaRicalcolare. On "NextPhase"
 * from the Filtri or Impostazioni state, the user is asked whether to discard an earlier
 * computation. The mMessaggioVisualizzato flag lets the Impostazioni step skip the question if
 * Filtri already asked it. After each phase change the result panels are configured, edits to
 * operator rows set hour-check flags, and context actions open cards for the selected record.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.CRM
{
    public class PianificazioneAttivitaManager : FiltriCRMManager
    {
        /// <summary>
        /// Hides the base Entity with a typed view of mEntity; the cast throws if mEntity holds
        /// another type.
        /// </summary>
        public new PianificazioneAttivitaEntity Entity => (PianificazioneAttivitaEntity)mEntity;
        public PianificazioneAttivitaManager()
        {
        }
        public CodeControlDescriptor Etichetta { get; protected set; }
        public ListViewControlDescriptor Anagrafiche { get; protected set; }
        public GridControlDescriptor Operatori { get; protected set; }
        public override void OnInit()
        {
            base.OnInit();
            // mServerCommand is created here and later supplies AlbeTor for the label lookup in
            // OnDataChanged, so label changes depend on OnInit having run.
            mServerCommand = CreateCommand<WizardCommand>();
            // The descriptors are used right after base.OnInit, so they must already be assigned
            // by then or these lines throw a NullReferenceException.
            Etichetta.ViewName = "Etichette";
            Anagrafiche.AllowFilterBar = true;
            // Operator rows can be edited in the grid but not added or removed there.
            Operatori.AllowAddNew = false;
            Operatori.AllowDelete = false;
            // Selecting a row in the positive outcome list is routed to
            // PositiveControlDescriptor_UserSelect.
            EsitoResult.PositiveControlDescriptor.UserSelect = PositiveControlDescriptor_UserSelect;
        }


        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        /// <summary>
        /// Runs before an action and returns messages, with a warning when the user refuses to
        /// discard earlier results. It reads CurrentState as it stands when the hook is called.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList lMessageList = new MessageList();

            if (action == "NextPhase")
            {
                switch (Entity.CurrentState)
                {
                    case "Filtri":
                        // The question is asked only when data changed and both Anagrafiche and
                        // Operatori are non-null.
                        if (HasDataChanged && Entity.Anagrafiche != null && Entity.Operatori != null)
                        {
                            // Set before the answer is known, so Impostazioni skips its own
                            // question even when the user answered No here.
                            mMessaggioVisualizzato = true;
                            if (ClientCommand.ShowUserMessage(new TextItem("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                            {
                                lMessageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Warning));
                                // This break leaves the whole switch, so DaRicalcolare stays
                                // unchanged and only the warning is returned.
                                break;
                            }

                            Entity.DaRicalcolare = true;
                        }
                        else 
                        {
                            // Clearing the flag lets Impostazioni ask again when Filtri had no
                            // reason to ask.
                            mMessaggioVisualizzato = false;
                        }
                        break;
                    case "Impostazioni":
                        // Same question as in Filtri, asked only if Filtri has not already shown
                        // it.
                        if (!mMessaggioVisualizzato && HasDataChanged && Entity.Anagrafiche != null && Entity.Operatori != null)
                        {
                            if (ClientCommand.ShowUserMessage(new TextItem("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?", -1), UserMessageButton.YesNo) == UserMessageResult.No)
                            {
                                lMessageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Warning));
                                break;
                            }

                            Entity.DaRicalcolare = true;
                        }
                        break;
                }
            }

            return lMessageList;
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);

            if (action == "NextPhase")
            {
                // CurrentState is read after the base handler has run.
                switch (Entity.CurrentState)
                {
                    case "ListaControllo":
                        // The check-list panel shows only its negative part.
                        ListaControlloResult.ShowPositiveResult = false;

                        // A null list or an empty Master counts as no errors, and an info box
                        // titled "Pianificazione Attività" reports that.
                        if (Entity.ListaControlloNegativo == null || Entity.ListaControlloNegativo.Master.IsEmpty)
                        {

                            MessageList lMessageList = new MessageList();
                            lMessageList.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
                            ClientCommand.ShowUserMessage(new TextItem("Pianificazione Attività", -1), lMessageList);
                        }
                        break;
                    case "Esito":
                        // The filter bar on the positive outcome list is enabled only when that
                        // list exists.
                        if (Entity.EsitoPositivo != null)
                        {
                            EsitoResult.PositiveControlDescriptor.AllowFilterBar = true;
                        }

                        // The negative outcome panel is shown only when EsitoNegativo has at least
                        // one Master row.
                        if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                        {
                            EsitoResult.ShowNegativeResult = false;
                        }
                        else
                        {
                            EsitoResult.ShowNegativeResult = true;
                        }
                        break;
                }
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                // A change to any of these filter fields sets DaRicalcolare, so the next NextPhase
                // from Filtri can ask about discarding earlier results.
                case nameof(PianificazioneAttivitaEntity.TipoAnagrafica):
                case nameof(PianificazioneAttivitaEntity.CodiceUnivoco):
                case nameof(PianificazioneAttivitaEntity.Categoria):
                case nameof(PianificazioneAttivitaEntity.Tipologia):
                case nameof(PianificazioneAttivitaEntity.OraInizio):
                case nameof(PianificazioneAttivitaEntity.Nazione):
                case nameof(PianificazioneAttivitaEntity.Regione):
                case nameof(PianificazioneAttivitaEntity.OraFine):
                case nameof(PianificazioneAttivitaEntity.Area):
                case nameof(PianificazioneAttivitaEntity.CondizionePagamento):
                case nameof(PianificazioneAttivitaEntity.Famiglia):
                case nameof(PianificazioneAttivitaEntity.IdAgente):
                case nameof(PianificazioneAttivitaEntity.Profilazione):
                case nameof(PianificazioneAttivitaEntity.Valutazione):
                    Entity.DaRicalcolare = true;
                    break;
                case nameof(PianificazioneAttivitaEntity.Etichetta):
                    // A blank or whitespace label resets LabelID to 0 and clears the description.
                    if (!string.IsNullOrWhiteSpace(Entity.Etichetta))
                    {
                        // The description comes from the last browser result of the Etichetta
                        // control, and LabelID comes from a lookup by code through AlbeTorCRM.
                        Entity.DescrizioneEtichetta = Etichetta.LastBrowserResult.Description;
                        EtichettaAttivita lEtichettaAttivitaEntity = AlbeTorCRM.GetEtichettaAttivita(mServerCommand.AlbeTor, Entity.Etichetta);
                        Entity.LabelID = lEtichettaAttivitaEntity.LabelID;
                    }
                    else
                    {
                        Entity.LabelID = 0;
                        Entity.DescrizioneEtichetta = string.Empty;
                    }
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Only edits in the Operatori detail are handled, and the grid's current row is
            // treated as the edited one.
            if (e.DataSlave == nameof(PianificazioneAttivitaEntity.Operatori))
            {
                OperatoriPianificazioneAttivita lOperatoriPianificazioneAttivita = Operatori.CurrentItem as OperatoriPianificazioneAttivita;
                switch (e.Property)
                {
                    case nameof(OperatoriPianificazioneAttivita.OraInizioPianificazione):
                        if (lOperatoriPianificazioneAttivita != null)
                        {
                            // A zero start, or one before the operator's OraInizio, is flagged.
                            // With OraInizio 9, a planned start of 8 is flagged, while 9 or 10 is
                            // not.
                            if (lOperatoriPianificazioneAttivita.OraInizioPianificazione == 0 || lOperatoriPianificazioneAttivita.OraInizioPianificazione < lOperatoriPianificazioneAttivita.OraInizio)
                            {
                                lOperatoriPianificazioneAttivita.OraInizioDaVerificare = true;
                            }
                            else
                            {
                                lOperatoriPianificazioneAttivita.OraInizioDaVerificare = false;
                            }
                        }
                        break;
                    case nameof(OperatoriPianificazioneAttivita.OraFinePianificazione):
                        if (lOperatoriPianificazioneAttivita != null) 
                        {
                            // A zero end or one after the operator's OraFine is flagged. With
                            // OraFine 18, a planned end of 19 is flagged and 17 is not. Only ends
                            // later than OraFine are caught.
                            if (lOperatoriPianificazioneAttivita.OraFinePianificazione == 0 || lOperatoriPianificazioneAttivita.OraFinePianificazione > lOperatoriPianificazioneAttivita.OraFine)
                            {
                                lOperatoriPianificazioneAttivita.OraFineDaVerificare = true;
                            }
                            else
                            {
                                lOperatoriPianificazioneAttivita.OraFineDaVerificare = false;
                            }
                        }
                        break;
                }
            }
        }

        protected override void OnAction(string action)
        {
            // The base handler runs first, and actions not named here are left to it.
            base.OnAction(action);

            switch (action)
            {
                case "CMVisualizzaAnagrafica":
                    VisualizzaAnagrafica();
                    break;
                case "CMVisualizzaOperatore":
                    VisualizzaOperatore();
                    break;
            }
        }

        private void PositiveControlDescriptor_UserSelect(UserSelectArg arg)
        {
            if (arg.CurrentItem is PianificazioneAttivitaEsitoPositivo lPianificazioneAttivitaEsitoPositivo)
            {
                // CloseWindow is set to false so the outcome window stays open while the event
                // card for IdAttivita opens.
                arg.CloseWindow = false;
                ClientCommand.ShowCard("GestioneEventi", lPianificazioneAttivitaEsitoPositivo.IdAttivita);
            }
        }

        private void VisualizzaOperatore()
        {
            if (Operatori.CurrentItem is OperatoriPianificazioneAttivita lOperatoriPianificazioneAttivita)
            {
                // Opens the operator's calendar card, keyed by the selected row's Operatore.
                ClientCommand.ShowCard("OperatoriCalendario", lOperatoriPianificazioneAttivita.Operatore);
            }
        }

        private void VisualizzaAnagrafica()
        {
            if (Anagrafiche.CurrentItem is AnagrafichePianificazioneAttivita lAnagrafichePianificazioneAttivita)
            {
                string lLayoutType = string.Empty;
                // Cliente, Fornitore and Altro map to their own layouts. Any other TipoAnagrafica
                // leaves lLayoutType as string.Empty, and it is still passed to ShowCard.
                switch (lAnagrafichePianificazioneAttivita.TipoAnagrafica)
                {
                    case TipoAnagrafica.Cliente:
                        lLayoutType = "AnagraficaClienti";
                        break;
                    case TipoAnagrafica.Fornitore:
                        lLayoutType = "AnagraficaFornitori";
                        break;
                    case TipoAnagrafica.Altro:
                        lLayoutType = "AnagraficaLeads";
                        break;
                }
                ClientCommand.ShowCard(lLayoutType, lAnagrafichePianificazioneAttivita.IdAnagrafica);
            }
        }
    }
}
