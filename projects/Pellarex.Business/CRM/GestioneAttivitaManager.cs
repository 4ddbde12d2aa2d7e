/*
 * Drives a multi-step wizard that selects CRM activities and applies bulk changes to them. It
 * extends the filter manager with activity filters and new-value settings: state, operator, label,
 * and period or date shift. OnInit creates the WizardCommand that every AlbeTorCRM lookup uses.
 * OnBeforeAction guards NextPhase from Filtri and Impostazioni when an earlier elaboration exists,
 * and OnAfterAction shapes the ListaControllo and Esito result panels. OnDataChanged marks
 * DaRicalcolare when a selection field changes, resolves label and operator codes into ids, and
 * keeps the Impostazioni controls consistent. Context-menu actions and result clicks open cards
 * for the selected rows.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.CRM;
using Pellarex.EstroAF.Core;

namespace Pellarex.CRM {
    public class GestioneAttivitaManager : FiltriCRMManager {
        #region "Properties"
        /// <summary>
        /// Reads the same mEntity as the base property, typed as GestioneAttivitaEntity. Code in
        /// FiltriCRMManager still sees it through the base cast.
        /// </summary>
        public GestioneAttivitaEntity Entity { get { return (GestioneAttivitaEntity)mEntity; } }

        public CodeControlDescriptor Opportunita { get; protected set; }
        public CodeControlDescriptor StatoAttivita { get; protected set; }
        public CodeControlDescriptor NuovoStatoAttivita { get; protected set; }
        public CodeControlDescriptor Operatore { get; protected set; }
        public CodeControlDescriptor NuovoOperatore { get; protected set; }
        public CodeControlDescriptor Etichetta { get; protected set; }
        public CodeControlDescriptor NuovaEtichetta { get; protected set; }
        public CodeControlDescriptor GruppoCRM { get; protected set; }
        public ComboControlDescriptor ModificaPeriodoAttivita { get; protected set; }
        public ControlDescriptor SpostaDataAttivita { get; protected set; }
        public AccordionControlDescriptor Selezioni { get; protected set; }
        public ListViewControlDescriptor Anagrafiche { get; protected set; }
        public ListViewControlDescriptor Attivita { get; protected set; }

        #endregion //Properties
        #region "Lifecycle"
        /// <summary>
        /// Inizializza il manager
        /// </summary>
        public override void OnInit() {
            base.OnInit();
            // Comandi transazionali
            this.mServerCommand = this.CreateCommand<WizardCommand>();
            
            // Configurazioni            
            this.Opportunita.ViewName = "Opportunita";
            this.StatoAttivita.ViewName = "StatiAttivita";
            this.NuovoStatoAttivita.ViewName = "StatiAttivita";
            this.Etichetta.ViewName = "Etichette";
            this.NuovaEtichetta.ViewName = "Etichette";
            this.Operatore.ViewName = "OperatoriCalendario";
            this.NuovoOperatore.ViewName = "OperatoriCalendario";
            this.GruppoCRM.ViewName = "GruppiCRM";
            // Configurazione Viste
            Anagrafiche.AllowFilterBar=true;
            Attivita.AllowFilterBar = true;
            // Both operator lookups share one filter, so current and new operators are limited to
            // the same rows, those with OperatoreCalendario true.
            Operatore.BrowserFilter=Operatore_BrowserFilter;
            NuovoOperatore.BrowserFilter = Operatore_BrowserFilter;
            // Clicking a row in the positive result list goes to
            // PositiveControlDescriptor_UserSelect.
            EsitoResult.PositiveControlDescriptor.UserSelect=PositiveControlDescriptor_UserSelect;
        }

        protected override void OnDataLoaded() {
            base.OnDataLoaded();
            // Hides the shift values of the combo, then applies the AttivitaPerAltri lock to the
            // operator and group fields.
            ImpostaComboSpostamentoAttivita();
            ImpostaAbilitazioneOperatore();
        }
        /// <summary>
        /// Returns an empty list unless the user declines the recalculation prompt; in that case it
        /// holds one Error item. A non-empty NomeTabellaAttivita combined with HasDataChanged is
        /// what marks an earlier elaboration that would be lost.
        /// </summary>
        protected override MessageList OnBeforeAction(string action) {
            MessageList messageList = new MessageList();
            if (action == "NextPhase") {
                switch (Entity.CurrentState) {
                    case "Filtri":
                        // The flag is set before the prompt and whatever the answer, so the
                        // Impostazioni step does not ask again. When no prompt is shown here the
                        // flag is set false, so Impostazioni may ask instead.
                        if (this.HasDataChanged && !string.IsNullOrWhiteSpace(Entity.NomeTabellaAttivita)) {
                            mMessaggioVisualizzato = true;
                            if (ClientCommand.ShowUserMessage(new TextItem("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?"), UserMessageButton.YesNo) == UserMessageResult.No)
                                messageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
                            else
                                Entity.DaRicalcolare = true;
                        }
                        else {
                            mMessaggioVisualizzato = false;
                        }
                        break;
                    case "Impostazioni":
                        if (!mMessaggioVisualizzato && this.HasDataChanged && !string.IsNullOrWhiteSpace(Entity.NomeTabellaAttivita)) {
                            if (ClientCommand.ShowUserMessage(new TextItem("È in corso una precedente elaborazione che verrà perduta.\nSi desidera ricalcolare?"), UserMessageButton.YesNo) == UserMessageResult.No)
                                messageList.Add(new MessageItem("Operazione interrotta dall'utente", -1, MessageType.Error));
                            else
                                Entity.DaRicalcolare = true;
                        }
                        // Runs whatever the answer to the prompt. PER_ANAGRAFICA shows the
                        // AnagraficheAttivita container and hides Attivita; every other display
                        // type does the opposite.
                        if (Entity.TipoVisualizzazione == Pellarex.Enum.TipoVisualizzazione.PER_ANAGRAFICA) {
                            Selezioni.HiddenContainers.Remove("AnagraficheAttivita");
                            Selezioni.HiddenContainers.Add("Attivita");
                        } else {
                            Selezioni.HiddenContainers.Add("AnagraficheAttivita");
                            Selezioni.HiddenContainers.Remove("Attivita");
                        }
                        break;
                    default:
                        break;
                }
            }
            return messageList;
        }
        protected override void OnAfterAction(string action) {
            base.OnAfterAction(action);
            if (action == "NextPhase") {
                switch(Entity.CurrentState){
                    case "ListaControllo":
                        // The positive result is always hidden. The success message appears only
                        // when there is no negative list or its Master is empty; otherwise the
                        // break leaves the user with the negative rows.
                        ListaControlloResult.ShowPositiveResult = false;
                        if (Entity.ListaControlloNegativo != null && !Entity.ListaControlloNegativo.Master.IsEmpty)
                            break;
                        MessageList messageList = new MessageList();
                        messageList.Add(new MessageItem("Lista di Controllo eseguita senza errori.", -1, MessageType.Info));
                        ClientCommand.ShowUserMessage(new TextItem("Pianificazione Attività"), messageList);
                        break;
                    case "Esito":
                        // The negative panel is shown only when EsitoNegativo exists and its
                        // Master has rows. A null or empty result hides it.
                        if (Entity.EsitoPositivo != null)
                            EsitoResult.PositiveControlDescriptor.AllowFilterBar = true;
                        if (Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty)
                            EsitoResult.ShowNegativeResult = false;
                        else {
                            EsitoResult.ShowNegativeResult = true;
                        }
                        break;
                }
            }
        }
        protected override void OnDataChanged(DataChangedEventArgs e) {
            // The base handler runs first, so its field cascades are applied before the
            // recalculation flag is set here.
            base.OnDataChanged(e);
            switch (e.Property) {
                case "TipoAnagrafica":
                case "CodiceUnivoco":
                case "IdOpportunita":
                case "Categoria":
                case "Tipologia":
                case "Profilazione":
                case "Famiglia":
                case "GruppoCRM":
                case "Nazione":
                case "Regione":
                case "IdAgente":
                case "Valutazione":
                case "Subject":
                case "Description":
                case "Area":
                case "CondizionePagamento":
                case "DataInizio":
                case "DataFine":
                case "OraInizio":
                case "OraFine":
                case "IdStatoAttivita":
                case "AttivitaCalendario":
                     // Any change to a field that shapes the selection marks the current
                     // elaboration as stale, so the next pass rebuilds it.
                     Entity.DaRicalcolare = true;
                    break;
                case "Etichetta":
                    Entity.DaRicalcolare = true;
                    if (!string.IsNullOrWhiteSpace(Entity.Etichetta)) {
                        // Resolves the label code into the LabelID stored on the entity, while a
                        // blank code stores 0. Being a filter field, it also marks DaRicalcolare.
                        var etichetta = AlbeTorCRM.GetEtichettaAttivita(mServerCommand.AlbeTor, Entity.Etichetta);
                        Entity.LabelID = etichetta.LabelID;
                    }
                    else {
                        Entity.LabelID = 0;
                    }
                    break;
                case "Operatore":
                    Entity.DaRicalcolare = true;
                    if (!string.IsNullOrWhiteSpace(Entity.Operatore)) {
                        // Resolves the operator code into its ScheduleID, and a blank code stores
                        // 0.
                        var operatore = AlbeTorCRM.GetOperatore(mServerCommand.AlbeTor, Entity.Operatore, false, true);
                        Entity.ScheduleID = operatore.ScheduleID;
                    }
                    else {
                        Entity.ScheduleID = 0;
                    }
                    break;
                case "NuovaEtichetta":
                    // Unlike the filter fields, the Nuova* settings only resolve their ids and
                    // leave DaRicalcolare untouched.
                    if (!string.IsNullOrWhiteSpace(Entity.NuovaEtichetta)) {
                        var nuovaEtichetta = AlbeTorCRM.GetEtichettaAttivita(mServerCommand.AlbeTor, Entity.NuovaEtichetta);
                        Entity.NuovaLabelID = nuovaEtichetta.LabelID;
                    }
                    else {
                        Entity.NuovaLabelID = 0;
                    }
                    break;
                case "NuovoOperatore":
                    if (!string.IsNullOrWhiteSpace(Entity.NuovoOperatore)) {
                        var nuovoOperatore = AlbeTorCRM.GetOperatore(mServerCommand.AlbeTor, Entity.NuovoOperatore, false, true);
                        Entity.NuovoScheduleID = nuovoOperatore.ScheduleID;
                    }
                    else {
                        Entity.NuovoScheduleID = 0;
                    }
                    break;
                case "IdNuovoStatoAttivita":
                    // The description comes from the last browser pick, so it assumes a positive
                    // id was chosen through the NuovoStatoAttivita browser. Zero or a negative id
                    // clears it.
                    if (Entity.IdNuovoStatoAttivita > 0)
                        Entity.DescrizioneNuovoStatoAttivita = NuovoStatoAttivita.LastBrowserResult.Description;
                    else
                        Entity.DescrizioneNuovoStatoAttivita = string.Empty;
                    break;
                case "TipoOperazione":
                    // Cancellazione resets every new-value setting to its empty value.
                    // ImpostaAbilitazioniImpostazioni then locks those controls, so they cannot be
                    // filled again.
                    if (Entity.TipoOperazione==Pellarex.Enum.TipoOperazione.Cancellazione) {
                        Entity.ModificaPeriodoAttivita = Pellarex.Enum.ReminderAttivita.Nessuno;
                        Entity.SpostaDataAttivita = DBHelper.NullDateValue;
                        Entity.NuovaEtichetta = string.Empty;
                        Entity.NuovaLabelID = 0;
                        Entity.NuovoOperatore = string.Empty;
                        Entity.NuovoScheduleID = 0;
                        Entity.IdNuovoStatoAttivita = 0;
                    }
                    ImpostaAbilitazioniImpostazioni();
                    break;
                case "ModificaPeriodoAttivita":
                    // Period shift and date shift exclude each other. Picking a period other than
                    // Nessuno clears and locks the date, and setting a date resets the period to
                    // Nessuno and locks the combo. Clearing either one unlocks the other.
                    if (Entity.ModificaPeriodoAttivita!=Pellarex.Enum.ReminderAttivita.Nessuno) {
                        SpostaDataAttivita.IsReadOnly = true;
                        Entity.SpostaDataAttivita = DBHelper.NullDateValue;
                    }
                    else {
                        SpostaDataAttivita.IsReadOnly = false;
                    }
                    break;
                case "SpostaDataAttivita":
                    if (!DBHelper.IsNullDate(Entity.SpostaDataAttivita)) {
                        ModificaPeriodoAttivita.IsReadOnly = true;
                        Entity.ModificaPeriodoAttivita = Pellarex.Enum.ReminderAttivita.Nessuno;
                    }
                    else {
                        ModificaPeriodoAttivita.IsReadOnly = false;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles the context-menu actions of the two result lists after the base handling.
        /// </summary>
        protected override void OnAction(string action) {
            base.OnAction(action);
            switch(action){
                case "CMVisualizzaAnagrafica":
                    VisualizzaAnagrafica();
                    break;
                case "CMVisualizzaAttivita":
                    VisualizzaAttivita();
                    break;
            }
        }
        #endregion //Lifecycle
        
        private void Operatore_BrowserFilter(BrowserFilterArg arg) {
            arg.Filters.Add(new DataParameter("OperatoreCalendario", "OperatoreCalendario", "PRDOperai", DataType.Boolean, Operator.Equal, true));
        }

        /// <summary>
        /// Except for Cancellazione, opens the activity card for the clicked positive row.
        /// CloseWindow stays false in both cases, so the result window remains open.
        /// </summary>
        private void PositiveControlDescriptor_UserSelect(UserSelectArg arg) {
            if (Entity.TipoOperazione != Pellarex.Enum.TipoOperazione.Cancellazione) { 
                var entity= arg.CurrentItem as GestioneAttivitaEsitoPositivo;
                if(entity!=null)
                    this.ClientCommand.ShowCard("GestioneEventi",entity.IdAttivita);
            }
            arg.CloseWindow = false;
        }

        /// <summary>
        /// When the operation is not Cancellazione, the second call to ImpostaAbilitazioneOperatore
        /// lets NuovoOperatore follow AttivitaPerAltri instead of always becoming editable.
        /// Cancellazione locks it unconditionally.
        /// </summary>
        private void ImpostaAbilitazioniImpostazioni() {
            ImpostaAbilitazioneOperatore();
            if (Entity.TipoOperazione == Pellarex.Enum.TipoOperazione.Cancellazione) {
                this.ModificaPeriodoAttivita.IsReadOnly = true;
                this.SpostaDataAttivita.IsReadOnly = true;
                this.NuovoStatoAttivita.IsReadOnly = true;
                this.NuovoOperatore.IsReadOnly = true;
                this.NuovaEtichetta.IsReadOnly = true;
            } else {
                this.ModificaPeriodoAttivita.IsReadOnly = false;
                this.SpostaDataAttivita.IsReadOnly = false;
                this.NuovoStatoAttivita.IsReadOnly = false;
                ImpostaAbilitazioneOperatore();
                this.NuovaEtichetta.IsReadOnly = false;
            }
        }

        /// <summary>
        /// Changes the behavior of control Operatore and NuovoOperatore if AttivitaPerAltri
        /// is true or false
        /// </summary>
        private void ImpostaAbilitazioneOperatore() {
            // Operatore, NuovoOperatore and GruppoCRM are editable only when AttivitaPerAltri is
            // true; otherwise all three are locked.
            if (Entity.AttivitaPerAltri) {
                this.Operatore.IsReadOnly = false;
                this.NuovoOperatore.IsReadOnly = false;
                this.GruppoCRM.IsReadOnly = false;
            } else {
                this.Operatore.IsReadOnly = true;
                this.NuovoOperatore.IsReadOnly = true;
                this.GruppoCRM.IsReadOnly = true;
            }
        }

        /// <summary>
        /// Nasconde le voci di combo tranne il <i>Nessuno Spostamento</i> 
        /// </summary>
        private void ImpostaComboSpostamentoAttivita() {
            // Hides the ten values 1 to 10. Value 0 and any value above 10 stay visible.
            for (int i = 1; i <= 10; i++)
                this.ModificaPeriodoAttivita.HiddenValues.Add(i);
        }

        /// <summary>
        /// Visualizza la finestra di pianificazione eventi o appuntamenti
        /// </summary>
        private void VisualizzaAttivita() {
            // Does nothing when no row is selected or the row is not a RigaAttivitaGestione.
            var entity = Attivita.CurrentItem as RigaAttivitaGestione;
            if (entity != null)
                ClientCommand.ShowCard("GestioneEventi", entity.IdAttivita);
        }

        /// <summary>
        /// Visualizza la finestra delle anagrafiche
        /// </summary>
        private void VisualizzaAnagrafica() {
            if (Anagrafiche.CurrentItem != null) {
                var entity = Anagrafiche.CurrentItem as AnagrafichePianificazioneAttivita;
                if (entity != null) {
                    string cardName=string.Empty;
                    // Chooses the card from the row's record kind. For any other kind cardName
                    // stays empty, and ShowCard is still called with it.
                    switch (entity.TipoAnagrafica) {
                        case Pellarex.Enum.TipoAnagrafica.Cliente:
                            cardName = "AnagraficaClienti";
                            break;
                        case Pellarex.Enum.TipoAnagrafica.Fornitore:
                            cardName = "AnagraficaFornitori";
                            break;
                        case Pellarex.Enum.TipoAnagrafica.Lead:
                            cardName = "AnagraficaLeads";
                            break;
                    }
                    this.ClientCommand.ShowCard(cardName, entity.IdAnagrafica);
                }
            }
        }
    }
}
