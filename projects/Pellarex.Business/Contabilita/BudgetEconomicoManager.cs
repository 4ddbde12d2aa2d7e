/*
 * Drives an editing screen for a yearly economic budget. A tree control lists the budget's
 * accounts. Selecting a node loads two lists for that account and year: actual rows fetched from
 * the server, and editable budget rows. Grid edit hooks enforce rules on both provisional and
 * definitive budgets, and row changes fill in keys, totals and descriptions. After each change the
 * row is pushed back into the entity's complete row list. Screen actions recalculate actuals,
 * switch the budget between provisional and definitive, and export or import the budget through
 * modal file windows; an import replaces every budget row.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Pellarex.Contabilita
{
    public class BudgetEconomicoManager : UIManagerBase
    {
        /// <summary>
        /// Tree of the budget's accounts; its current node decides which account the two lists show
        /// and whether the budget grid can be edited.
        /// </summary>
        public TreeViewControlDescriptor Albero { get; protected set; }

        /// <summary>
        /// Fiscal year selector; once it holds a non-zero year, SetMaschera locks it and unlocks
        /// the tree.
        /// </summary>
        public CodeControlDescriptor Esercizio { get; protected set; }

        /// <summary>
        /// Read-only list of actual rows for the selected account; selecting a row opens its
        /// accounting entry.
        /// </summary>
        public ListViewControlDescriptor RigheBudgetConsuntivo { get; protected set; }

        /// <summary>
        /// Editable grid of budget rows for the selected account, guarded by the BeforeDataEdit and
        /// BeforeDelete hooks wired in OnInit.
        /// </summary>
        public GridControlDescriptor RigheBudgetEconomico { get; protected set; }

        public CodeControlDescriptor RigheBudgetEconomico_TipoRettifica { get; protected set; }

        public CodeControlDescriptor RigheBudgetEconomico_ContoAnalitico { get; protected set; }

        public CodeControlDescriptor RigheBudgetEconomico_Cdc { get; protected set; }

        public CodeControlDescriptor RigheBudgetEconomico_SottoCdc { get; protected set; }

        public CodeControlDescriptor RigheBudgetEconomico_IdFornitore { get; protected set; }

        /// <summary>
        /// Source of AlbeTor for every server call made by this screen.
        /// </summary>
        protected ActiveCardCommand mServerCommand;

        public BudgetEconomicoManager():base()
        {
        }

        /// <summary>
        /// The cast uses as, so this is null when the loaded entity is of another type; every
        /// handler below dereferences it without a check.
        /// </summary>
        public BudgetEconomicoEntity Entity => mEntity as BudgetEconomicoEntity;

        public override void OnInit()
        {
            base.OnInit();
            // Assigned here rather than in the constructor, so every handler wired below that
            // calls the server depends on OnInit having run first.
            mServerCommand = CreateCommand<ActiveCardCommand>();

            // Changing the tree node reloads both lists, so this hook is the only path by which
            // those lists are filled for an account.
            Albero.CurrentItemChanged = Albero_CurrentItemChanged;

            Esercizio.ViewName = "Esercizi";

            RigheBudgetEconomico_TipoRettifica.ViewName = "TipoRettificaBDGEconomico";

            RigheBudgetEconomico_ContoAnalitico.ViewName = "PianoContiAnaliticoSottCDC";
            // The account code mask comes from the current user's context, so the format entered
            // can differ between users.
            RigheBudgetEconomico_ContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            RigheBudgetEconomico_ContoAnalitico.BrowserStart = UIUtility.BrowserStartPDCA;
            // The filter is built each time the browser opens, so it follows the current
            // AbilitaGestioneDateValidita setting of the entity.
            RigheBudgetEconomico_ContoAnalitico.BrowserFilter = RigheBudgetEconomico_ContoAnalitico_BrowserFilter;

            RigheBudgetEconomico_Cdc.ViewName = "CentriCosto";
            RigheBudgetEconomico_Cdc.BrowserFilter = RigheBudgetEconomico_Cdc_BrowserFilter;

            RigheBudgetEconomico_SottoCdc.ViewName = "SottoCentriDiCosto";
            // The sub cost centre browser is narrowed to the cost centre already chosen on the
            // current row, so the cost centre should be set first.
            RigheBudgetEconomico_SottoCdc.BrowserFilter = RigheBudgetEconomico_SottoCdc_BrowserFilter;

            // Edit, delete and post-delete hooks together keep the grid and the entity's complete
            // row list in step.
            RigheBudgetEconomico.BeforeDataEdit = RigheBudgetEconomico_BeforeDataEdit;
            RigheBudgetEconomico.BeforeDelete = RigheBudgetEconomico_BeforeDelete;
            RigheBudgetEconomico.AfterDelete = RigheBudgetEconomico_AfterDelete;

            RigheBudgetEconomico_IdFornitore.ViewName = "AnagraficaFornitori";
            // The supplier column is forced read-only by SetGriglie, so this browser setup only
            // matters if that lock is lifted.
            RigheBudgetEconomico_IdFornitore.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            RigheBudgetConsuntivo.UserSelect = RigheBudgetConsuntivo_UserSelect;
        }

        /// <summary>
        /// SetMaschera runs before SetGriglie, so for a definitive tree node the grid's IsReadOnly
        /// value set by SetGriglie is the one that stays.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            SetMaschera();
            SetGriglie();
        }

        /// <summary>
        /// Returns whether an action is enabled. Every shown action except import needs an entity
        /// in state None, while import needs a state other than None plus a non-zero budget id and
        /// year. A known action whose condition is not met falls through to the final false.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case "RicalcolaConsuntivi":
                    // For example, state None with Esercizio 2 enables the recalculation; state
                    // None with Esercizio 0 disables it; any other state leaves the switch and
                    // returns false.
                    if (Entity.EntityState == Pellarex.EstroAF.CardEntityState.None)
                        return (Entity.Esercizio > 0);
                    break;
                case "ConvertiInDefinitivo":
                    // Each conversion is offered only from the opposite budget type, so the two
                    // actions are never enabled at once.
                    if (Entity.EntityState == CardEntityState.None)
                        return (Entity.TipoBudget == TipoBudgetEconomico.Provvisorio);
                    break;
                case "ConvertiInProvvisorio":
                    if (Entity.EntityState == CardEntityState.None)
                        return (Entity.TipoBudget == TipoBudgetEconomico.Definitivo);
                    break;
                case "CMEsportazioneBudget":
                    if (Entity.EntityState == CardEntityState.None)
                        return true;
                    else
                        return false;
                // Unlike export, import is offered only while the entity is not in state None, and
                // never for a budget without an id or year.
                case "CMImportazioneBudget":
                    if (Entity.EntityState == CardEntityState.None)
                        return false;
                    else if ((Entity.IdBudget == 0) || (Entity.Esercizio == 0))
                        return false;
                    else
                        return true;
                default:
                    return base.OnAllowAction(action);
            }
            return false;
        }

        /// <summary>
        /// Runs the server operations behind each action. The budget type is updated locally only
        /// when the server reports a valid result; an invalid conversion leaves the entity as it
        /// was and shows no message.
        /// </summary>
        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "RicalcolaConsuntivi":
                    // The recalculation works on the whole year, not only the selected account,
                    // and the loaded data is not refreshed here, which is why the message asks the
                    // user to reload.
                    var esitoRicalcolo = AlbeTorContabilita.GetRicalcoloConsuntivoBudgetEconomico(mServerCommand.AlbeTor, Entity.Esercizio);
                    if (esitoRicalcolo.IsValid)
                        ClientCommand.ShowUserMessage(new TextItem("Ricalcolo avvenuto con successo, premere 'Rileggi' per aggiornare i dati"));
                    else
                        ClientCommand.ShowUserMessage(new TextItem("Si è verificato un errore"));
                    break;
                case "ConvertiInDefinitivo":
                    // Only the local TipoBudget is set after success, so OnAllowAction now enables
                    // the reverse conversion without a reload.
                    var esitoDefinitivo = AlbeTorContabilita.ConvertiBudgetEconomicoInDefinitivo(mServerCommand.AlbeTor, Entity.IdBudget);
                    if (esitoDefinitivo.IsValid)
                    {
                        Entity.TipoBudget = TipoBudgetEconomico.Definitivo;
                    }
                    break;
                case "ConvertiInProvvisorio":
                    var esitoProvvisorio = AlbeTorContabilita.ConvertiBudgetEconomicoInProvvisorio(mServerCommand.AlbeTor, Entity.IdBudget);
                    if (esitoProvvisorio.IsValid)
                    {
                        Entity.TipoBudget = TipoBudgetEconomico.Provvisorio;
                    }
                    break;
                case "CMEsportazioneBudget":
                    EsportazioneBudget();
                    break;
                case "CMImportazioneBudget":
                    ImportazioneBudget();
                    break;
                default:
                    base.OnAction(action);
                    break;
            }
        }

        /// <summary>
        /// Blocks editing of header fields until a year is set, then refreshes the locks on every
        /// change.
        /// </summary>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            // EntityState and State are excluded so that changes to the entity's own state are
            // never reverted. When the user sets Esercizio from 0 to 5, the entity already holds 5
            // here, so that change passes and later edits are accepted.
            if (Entity.Esercizio == 0 && e.Property != "EntityState" && e.Property != "State")
            {
                ClientCommand.ShowUserMessage(new MessageItem("Impostare Prima l'Esercizio", -1, MessageType.Warning));
                // Restores the previous value through reflection on the property name given by the
                // change event, inside RunWithoutNotification.
                RunWithoutNotification(() => { Entity.GetType().GetRuntimeProperty(e.Property).SetValue(Entity, e.OldValue); });
            }

            // Runs even after a revert, so the tree, year and grid locks always match the current
            // year value.
            SetMaschera();
        }

        /// <summary>
        /// Completes a budget row after each change in the grid. Missing keys and the account code
        /// are filled in, the total is recomputed or descriptions are looked up, and then the row
        /// is copied into the complete list.
        /// </summary>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Only changes to the budget grid are handled; other detail collections are left to
            // the base class.
            if (e.DataSlave == nameof(Entity.RigheBudgetEconomico))
            {
                var rigaBudget = e.CurrentItem as RigaBudgetEconomicoBudget;
                if (rigaBudget != null)
                {

                    // The current tree node supplies the account code for a new row, so it must be
                    // set when a row is created.
                    var rigaTree = Albero.CurrentItem as RigaBudgetEconomicoTree;

                    // A zero IdBudget, IdRiga or NrRiga marks a new row; each is set once and then
                    // kept on later edits.
                    if (rigaBudget.IdBudget == 0)
                    {
                        rigaBudget.IdBudget = Entity.IdBudget;
                    }
                    if (rigaBudget.IdRiga == 0)
                    {
                        Entity.SetIdRiga(rigaBudget);
                    }
                    if (rigaBudget.NrRiga == 0)
                    {
                        Entity.SetNrRiga(rigaBudget);
                    }

                    if (string.IsNullOrEmpty(rigaBudget.CodConto))
                    {
                        rigaBudget.CodConto = rigaTree.ContoContabile;
                    }

                    switch (e.Property)
                    {
                        // Any monthly amount change recomputes the row total through SetTotale.
                        case "Gennaio":
                        case "Febbraio":
                        case "Marzo":
                        case "Aprile":
                        case "Maggio":
                        case "Giugno":
                        case "Luglio":
                        case "Agosto":
                        case "Settembre":
                        case "Ottobre":
                        case "Novembre":
                        case "Dicembre":
                            rigaBudget.SetTotale();
                            break;
                        case "CodCdc":
                            // An empty code clears the description without a server call; a
                            // non-empty code fetches the record and copies its description.
                            if (!string.IsNullOrEmpty(rigaBudget.CodCdc))
                            {
                                var cdc = Analitica.AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, rigaBudget.CodCdc);
                                rigaBudget.DescrizioneCdc = cdc.Descrizione;
                            }
                            else
                                rigaBudget.DescrizioneCdc = string.Empty;
                            break;
                        case "CodSottoCdc":
                            if (!string.IsNullOrEmpty(rigaBudget.CodSottoCdc))
                            {
                                var Sottocdc = Analitica.AlbeTorAnalitica.GetSottoCentroDiCosto(mServerCommand.AlbeTor, rigaBudget.CodSottoCdc);
                                rigaBudget.DescrizioneSottoCdc = Sottocdc.Descrizione;
                            }
                            else
                                rigaBudget.DescrizioneSottoCdc = string.Empty;
                            break;
                        case "CodContoAnalitico":
                            if (!string.IsNullOrEmpty(rigaBudget.CodContoAnalitico))
                            {
                                var cdc = Common.AlbeTorCommon.GetPianoDeiContiAnalitico(mServerCommand.AlbeTor, rigaBudget.CodContoAnalitico);
                                rigaBudget.DescrizioneContoAnalitico = cdc.Descrizione;
                            }
                            else
                                rigaBudget.DescrizioneContoAnalitico = string.Empty;
                            break;
                        case "TipoRettifica":
                            if (!string.IsNullOrEmpty(rigaBudget.TipoRettifica))
                            {
                                var tipoRettificaBdgEconomico = AlbeTorContabilita.GetTipoRettificaBDGEconomico(mServerCommand.AlbeTor, rigaBudget.TipoRettifica);
                                rigaBudget.DescrizioneTipoRettifica = tipoRettificaBdgEconomico.Descrizione;
                            }
                            else if (Entity.TipoBudget == TipoBudgetEconomico.Definitivo && rigaBudget.Totale > 0)
                            {
                                ClientCommand.ShowUserMessage(new TextItem("Budget Definitivo: solo le righe di rettifica possono essere gestite"));
                                rigaBudget.TipoRettifica = e.OldValue.ToString();
                                var tipoRettificaBdgEconomicoOld = AlbeTorContabilita.GetTipoRettificaBDGEconomico(mServerCommand.AlbeTor, rigaBudget.TipoRettifica);
                                rigaBudget.DescrizioneTipoRettifica = tipoRettificaBdgEconomicoOld.Descrizione;
                            }
                            else
                                rigaBudget.DescrizioneTipoRettifica = string.Empty;
                            break;
                    }
                }
                // Called after each budget grid change so the entity's complete row list stays in
                // step with the row shown in the grid.
                Entity.AggiornaRigaBudgetCompleta(rigaBudget);
            }
        }

        /// <summary>
        /// Reloads both lists for the selected account. Nothing happens while the year is 0, so the
        /// lists stay as they are until a year is chosen.
        /// </summary>
        void Albero_CurrentItemChanged(CurrentPositionArg arg)
        {
            if (Entity.Esercizio > 0)
            {
                // The column and lock setup depends on the new node's account type, so it is
                // applied before the rows are reloaded.
                SetGriglie();
                var rigaTree = arg.CurrentItem as RigaBudgetEconomicoTree;

                //pulisco le righe prima di rileggerle
                Entity.RigheBudgetConsuntivo.Clear();
                // Both lists are cleared first so rows of the previously selected account do not
                // remain.
                Entity.RigheBudgetEconomico.Clear();

                //inizializzo la lista del budget consutnvo per il conto e il budget
                var consuntivoBdgEconomico = AlbeTorContabilita.GetRigheConsuntivoBDGEconomico(mServerCommand.AlbeTor, rigaTree.ContoContabile, Entity.Esercizio);

                if (consuntivoBdgEconomico.RigheConsuntivo != null)
                {
                    // Each actual row is added and then given the budget values for its account,
                    // so the actual list shows budget and actual amounts side by side.
                    foreach (RigaBudgetEconomicoConsuntivo rigaBudgetConsuntivo in consuntivoBdgEconomico.RigheConsuntivo)
                    {
                        Entity.RigheBudgetConsuntivo.Add(rigaBudgetConsuntivo);

                        //Cerco gli stanziamenti associati al conto contabile per settare i mesi del budget nel consuntivo
                        Entity.ImportaValoriBudgetInConsuntivo(rigaBudgetConsuntivo);
                    }
                }
                // Budget rows for the node are filled last, after the actual rows are in place.
                Entity.SetRigheBudget(rigaTree);
            }
        }

        /// <summary>
        /// Cancels a cell edit by setting CancelMessage. The checks run in order and the first that
        /// fails returns, so the user sees one reason at a time.
        /// </summary>
        private void RigheBudgetEconomico_BeforeDataEdit(BeforeDataEditArg arg)
        {
            var rigaBudget = arg.CurrentItem as RigaBudgetEconomicoBudget;
            if (rigaBudget != null)
            {
                RigaBudgetEconomicoTree rigaTreeCorrente = Albero.CurrentItem as RigaBudgetEconomicoTree;

                //blocco le modifiche alle righe non di propria pertinenza da parte di utenti abilitati per conto contabile
                if (!string.IsNullOrEmpty(rigaTreeCorrente.OperatoreAbilitato) && UserContext.Current.User != rigaTreeCorrente.OperatoreAbilitato)
                {
                    arg.CancelMessage = new TextItem("Utente non abilitato allo stanziamento per questo conto");
                    return;
                }

                // On a definitive budget only adjustment rows can be edited, except the adjustment
                // type description column.
                if (Entity.TipoBudget == TipoBudgetEconomico.Definitivo && arg.Property != nameof(rigaBudget.DescrizioneTipoRettifica) && string.IsNullOrEmpty(rigaBudget.TipoRettifica))
                {
                    arg.CancelMessage = new TextItem("Budget definitivo, impostare un tipo di rettifica");
                    return;
                }

                // A total typed by hand is accepted only when every monthly amount is 0. For
                // example, with Marzo set to 100 the edit is cancelled; once every month is 0 the
                // total can be typed directly.
                if (arg.Property == nameof(rigaBudget.Totale))
                {
                    if ((rigaBudget.Gennaio != 0) || (rigaBudget.Gennaio != 0) || (rigaBudget.Febbraio != 0) || (rigaBudget.Marzo != 0) || (rigaBudget.Aprile != 0) || (rigaBudget.Maggio != 0) ||
                    (rigaBudget.Giugno != 0) || (rigaBudget.Luglio != 0) || (rigaBudget.Agosto != 0) || (rigaBudget.Settembre != 0) || (rigaBudget.Ottobre != 0) || (rigaBudget.Novembre != 0) || (rigaBudget.Dicembre != 0))
                    {
                        arg.CancelMessage = new TextItem("Per impostare il Totale azzerare tutti i valori mensili");
                        return;
                    }
                }


                // On a provisional budget a new, empty row needs a description before any other
                // column. A row with Totale 0 and no Descrizione blocks an edit of Gennaio, but
                // allows an edit of Descrizione.
                if (arg.Property != nameof(rigaBudget.Descrizione) && rigaBudget.Totale == 0 && string.IsNullOrEmpty(rigaBudget.Descrizione) && Entity.TipoBudget == TipoBudgetEconomico.Provvisorio)
                {
                    arg.CancelMessage = new TextItem("Impostare prima una Descrizione");
                    return;
                }

                // All six cost centre, sub cost centre and analytic account columns are locked
                // when the current account does not generate cost centres or no node is selected.
                if ((arg.Property == nameof(rigaBudget.CodCdc)) || (arg.Property == nameof(rigaBudget.DescrizioneCdc)) || (arg.Property == nameof(rigaBudget.CodSottoCdc)) || (arg.Property == nameof(rigaBudget.DescrizioneSottoCdc))
                    || (arg.Property == nameof(rigaBudget.CodContoAnalitico)) || (arg.Property == nameof(rigaBudget.DescrizioneContoAnalitico)))
                {
                    if ((rigaTreeCorrente != null && !rigaTreeCorrente.GeneraCdC) || rigaTreeCorrente == null)
                    {
                        arg.CancelMessage = new TextItem("Il conto non gestisce analitica");
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Both checks assign CancelMessage without returning, so when both apply the definitive
        /// budget message is the one left.
        /// </summary>
        private void RigheBudgetEconomico_BeforeDelete(BeforeDeleteArg arg)
        {
            var rigaBudget = arg.CurrentItem as RigaBudgetEconomicoBudget;
            if (rigaBudget != null)
            {
                // A positive IdGestioneStanziamento marks a row generated from a contract; such
                // rows cannot be deleted here.
                if (rigaBudget.IdGestioneStanziamento > 0)
                {
                    arg.CancelMessage = new TextItem("Stanziamento generato da contratto, non è consentita la cancellazione");
                }

                if (Entity.TipoBudget == TipoBudgetEconomico.Definitivo && string.IsNullOrEmpty(rigaBudget.TipoRettifica))
                {
                    arg.CancelMessage = new TextItem("Budget Definitivo, è consentita la modifica solo alle righe di Rettifica");
                }
            }
        }

        /// <summary>
        /// Removing a row from the grid does not remove it from the complete list, so it is deleted
        /// there as well.
        /// </summary>
        private void RigheBudgetEconomico_AfterDelete(AfterDeleteArg arg)
        {
            RigaBudgetEconomicoBudget rigaBudget = arg.CurrentItem as RigaBudgetEconomicoBudget;
            if (rigaBudget != null)
            {
                Entity.DeleteRigaBudgetCompleta(rigaBudget);
            }
        }

        /// <summary>
        /// When date validity is managed, the analytic accounts browser shows only accounts whose
        /// end date is on or after the application date, or that have no end date at all.
        /// </summary>
        void RigheBudgetEconomico_ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The pattern names the two parameters added below by their first argument, which
                // joins them with OR instead of the default combination.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }

        void RigheBudgetEconomico_Cdc_BrowserFilter(BrowserFilterArg arg)
        {
            // Only cost centres whose TipoRiparto is Ripartizione or Entrambi are offered, joined
            // by OR in the same way.
            arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
            arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Ripartizione));
            arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACentriCosto", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
        }

        void RigheBudgetEconomico_SottoCdc_BrowserFilter(BrowserFilterArg arg)
        {
            var rigaBudget = RigheBudgetEconomico.CurrentItem as RigaBudgetEconomicoBudget;
            // With no cost centre on the row, no filter is added and every sub cost centre is
            // listed.
            if (!string.IsNullOrWhiteSpace(rigaBudget.CodCdc))
            {
                arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, rigaBudget.CodCdc));
            }
        }

        /// <summary>
        /// Opens the accounting entry behind an actual row in its own card.
        /// </summary>
        private void RigheBudgetConsuntivo_UserSelect(UserSelectArg arg)
        {
            // Keeps the list window open after a selection.
            arg.CloseWindow = false;

            var rigaConsuntivo = arg.CurrentItem as RigaBudgetEconomicoConsuntivo;
            // Rows without an entry id (0 or less) are ignored.
            if (rigaConsuntivo != null && rigaConsuntivo.IdPrimaNota > 0)
            {
                // The card to open is resolved from the entry's document type together with its
                // VAT register type.
                ClientCommand.ShowCard(ItemName.GetItemName(rigaConsuntivo.TipoDocumentoPrimaNota, rigaConsuntivo.TipoRegIva), rigaConsuntivo.IdPrimaNota);
            }

        }

        /// <summary>
        /// Prepares the detail entity for a row's analytic breakdown. It requires a positive total.
        /// The entity is built from the row's codes and the budget parameters, and is assigned
        /// before the checks on the account and on the analytic display setting.
        /// </summary>
        private void RigheBudgetEconomico_OnDetailGetEntity(OpenDetailArg arg)
        {
            var rigaBudgetEconomicoBudget = arg.CurrentItem as RigaBudgetEconomicoBudget;
            var rigaRootCorrente = Albero.CurrentItem as RigaBudgetEconomicoTree;
            if (rigaBudgetEconomicoBudget != null && rigaBudgetEconomicoBudget.Totale > 0)
            {
                // The detail entity is fetched by name through the screen's server command and
                // then filled from the selected row.
                var dettaglioRigaBudgetEconomicoEntity = mServerCommand.GetEntity<DettaglioRigaBudgetEconomicoEntity>("DettaglioRigaBdgetEconomico");
                SetDettaglioRigaBudgetEconomicoEntity(rigaBudgetEconomicoBudget, dettaglioRigaBudgetEconomicoEntity);
                arg.InputEntity = dettaglioRigaBudgetEconomicoEntity;
            }
            else
            {
                arg.CancelMessage = new MessageItem("Impostare prima un valore");
                return;
            }
            if (rigaRootCorrente != null && !rigaRootCorrente.GeneraCdC)
            {
                arg.CancelMessage = new MessageItem("Il conto non gestisce l'analitica");
                return;
            }
            if (Entity.ParametriBDGEconomico.TipoVisualizzazioneAnalitica == TipoVisualizzazioneAnalitica.Nessuno)
            {
                arg.CancelMessage = new MessageItem("Analitica non gestita per i Budget Economici");
                return;
            }
        }

        /// <summary>
        /// Copies the codes and descriptions chosen in the detail window back onto the grid's
        /// current row. Anything other than a DettaglioRigaBudgetEconomicoEntity, or no current
        /// row, changes nothing.
        /// </summary>
        private void RigheBudgetEconomico_OnDetailClose(object arg)
        {
            var dettaglio = arg as DettaglioRigaBudgetEconomicoEntity;
            if (dettaglio != null)
            {
                var rigaBudget = RigheBudgetEconomico.CurrentItem as RigaBudgetEconomicoBudget;
                if (rigaBudget != null)
                {
                    SetRigaBudgetEconomicoBudget(dettaglio, rigaBudget);
                }
            }
        }

        /// <summary>
        /// Sets locks from the year and the tree node. The tree stays locked until a year is set,
        /// and the year locks once set. The grid is locked while the year is 0 or while the
        /// selected node's account type is not Definitivo.
        /// </summary>
        private void SetMaschera()
        {
            Albero.IsReadOnly = Entity.Esercizio == 0;
            Esercizio.IsReadOnly = Entity.Esercizio > 0;
            RigheBudgetEconomico.IsReadOnly = Entity.Esercizio == 0 || (Albero.CurrentItem is RigaBudgetEconomicoTree rigaTree && rigaTree.TipoConto != TipologiaContoAggregato.Definitivo);
        }

        /// <summary>
        /// Rebuilds the hidden columns of both lists from scratch. The actual list's previous-value
        /// columns are hidden for a definitive account. Analytic description columns follow the
        /// budget's display setting, and the supplier column is always locked.
        /// </summary>
        private void SetGriglie()
        {
            RigheBudgetConsuntivo.HiddenColumns.Clear();
            var rigaTree = Albero.CurrentItem as RigaBudgetEconomicoTree;
            // For a definitive account node the previous-value columns are hidden and the grid is
            // unlocked.
            if (rigaTree != null && rigaTree.TipoConto == TipologiaContoAggregato.Definitivo)
            {
                RigheBudgetConsuntivo.HiddenColumns.Add("TotalePrev");
                RigheBudgetConsuntivo.HiddenColumns.Add("GennaioPrev");
                RigheBudgetConsuntivo.HiddenColumns.Add("FebbraioPrev");
                RigheBudgetConsuntivo.HiddenColumns.Add("MarzoPrev");
                RigheBudgetConsuntivo.HiddenColumns.Add("AprilePrev");
                RigheBudgetConsuntivo.HiddenColumns.Add("MaggioPrev");
                RigheBudgetConsuntivo.HiddenColumns.Add("GiugnoPrev");
                RigheBudgetConsuntivo.HiddenColumns.Add("LuglioPrev");
                RigheBudgetConsuntivo.HiddenColumns.Add("AgostoPrev");
                RigheBudgetConsuntivo.HiddenColumns.Add("SettembrePrev");
                RigheBudgetConsuntivo.HiddenColumns.Add("OttobrePrev");
                RigheBudgetConsuntivo.HiddenColumns.Add("NovembrePrev");
                RigheBudgetConsuntivo.HiddenColumns.Add("DicembrePrev");
                RigheBudgetEconomico.IsReadOnly = false;
            }

            RigheBudgetEconomico.HiddenColumns.Clear();

            // Hides the analytic description columns the display setting does not use. With
            // CDCContoTriplaVoci, for example, only the sub cost centre description is hidden, so
            // cost centre and analytic account descriptions stay visible. A setting with no case
            // here hides none of them.
            switch (Entity.ParametriBDGEconomico.TipoVisualizzazioneAnalitica)
            {
                case TipoVisualizzazioneAnalitica.Nessuno:
                    RigheBudgetEconomico.HiddenColumns.Add("DescrizioneCdc");
                    RigheBudgetEconomico.HiddenColumns.Add("DescrizioneContoAnalitico");
                    RigheBudgetEconomico.HiddenColumns.Add("DescrizioneSottoCdc");
                    RigheBudgetConsuntivo.HiddenColumns.Add("DescrizioneCdc");
                    RigheBudgetConsuntivo.HiddenColumns.Add("DescrizioneContoAnalitico");
                    RigheBudgetConsuntivo.HiddenColumns.Add("DescrizioneSottoCdc");
                    break;
                case TipoVisualizzazioneAnalitica.CDCContoTriplaVociSottocdc:
                    RigheBudgetEconomico.HiddenColumns.Add("DescrizioneContoAnalitico");
                    RigheBudgetEconomico.HiddenColumns.Add("DescrizioneSottoCdc");
                    RigheBudgetConsuntivo.HiddenColumns.Add("DescrizioneContoAnalitico");
                    RigheBudgetConsuntivo.HiddenColumns.Add("DescrizioneSottoCdc");
                    break;
                case TipoVisualizzazioneAnalitica.ContoMioDoppiaVociSottocdc:
                    RigheBudgetEconomico.HiddenColumns.Add("DescrizioneCdc");
                    RigheBudgetEconomico.HiddenColumns.Add("DescrizioneSottoCdc");
                    RigheBudgetConsuntivo.HiddenColumns.Add("DescrizioneCdc");
                    RigheBudgetConsuntivo.HiddenColumns.Add("DescrizioneSottoCdc");
                    break;
                case TipoVisualizzazioneAnalitica.CDCContoTriplaVoci:
                    RigheBudgetEconomico.HiddenColumns.Add("DescrizioneSottoCdc");
                    RigheBudgetConsuntivo.HiddenColumns.Add("DescrizioneSottoCdc");
                    break;
                case TipoVisualizzazioneAnalitica.ContoMioDoppiaVoci:
                    RigheBudgetEconomico.HiddenColumns.Add("DescrizioneContoAnalitico");
                    RigheBudgetConsuntivo.HiddenColumns.Add("DescrizioneContoAnalitico");
                    break;
            }

            // For a non-definitive account the grid is locked and all three analytic descriptions
            // are hidden in the actual list, whatever the display setting; duplicate names in
            // HiddenColumns can result.
            if (rigaTree != null && rigaTree.TipoConto != TipologiaContoAggregato.Definitivo)
            {
                RigheBudgetEconomico.IsReadOnly = true;
                //Se il conto non è definitivo, nascondo descrizionecdc, descrizioneanalitico
                //e descrizionesottocdc nella griglia del consuntivo
                RigheBudgetConsuntivo.HiddenColumns.Add("DescrizioneCdc");
                RigheBudgetConsuntivo.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheBudgetConsuntivo.HiddenColumns.Add("DescrizioneSottoCdc");
            }
            RigheBudgetEconomico_IdFornitore.IsReadOnly = true;

        }

        /// <summary>
        /// Fills the detail entity with the row's cost centre, sub cost centre and analytic account
        /// codes and the budget parameters; descriptions are not copied in this direction.
        /// </summary>
        private void SetDettaglioRigaBudgetEconomicoEntity(RigaBudgetEconomicoBudget rigaBudgetEconomicoBudget, DettaglioRigaBudgetEconomicoEntity dettaglioRigaBudgetEconomicoEntity)
        {
            dettaglioRigaBudgetEconomicoEntity.CodCdc = rigaBudgetEconomicoBudget.CodCdc;
            dettaglioRigaBudgetEconomicoEntity.CodSottoCdc = rigaBudgetEconomicoBudget.CodSottoCdc;
            dettaglioRigaBudgetEconomicoEntity.CodContoAnalitico = rigaBudgetEconomicoBudget.CodContoAnalitico; ;
            dettaglioRigaBudgetEconomicoEntity.SetParametriBDGEconomico(Entity.ParametriBDGEconomico);
        }

        /// <summary>
        /// Reverse of the method above, copying codes and their descriptions from the detail entity
        /// onto the row.
        /// </summary>
        private void SetRigaBudgetEconomicoBudget(DettaglioRigaBudgetEconomicoEntity dettaglioRigaBudgetEconomicoEntity, RigaBudgetEconomicoBudget rigaBudgetEconomicoBudget)
        {
            rigaBudgetEconomicoBudget.CodCdc = dettaglioRigaBudgetEconomicoEntity.CodCdc;
            rigaBudgetEconomicoBudget.DescrizioneCdc = dettaglioRigaBudgetEconomicoEntity.DescrizioneCdc;
            rigaBudgetEconomicoBudget.CodSottoCdc = dettaglioRigaBudgetEconomicoEntity.CodSottoCdc;
            rigaBudgetEconomicoBudget.DescrizioneSottoCdc = dettaglioRigaBudgetEconomicoEntity.DescrizioneSottoCdc;
            rigaBudgetEconomicoBudget.CodContoAnalitico = dettaglioRigaBudgetEconomicoEntity.CodContoAnalitico;
            rigaBudgetEconomicoBudget.DescrizioneContoAnalitico = dettaglioRigaBudgetEconomicoEntity.DescrizioneContoAnalitico;
        }

        /// <summary>
        /// Opens the export file window with the budget id, description and year. A non-null result
        /// that carries messages has them shown to the user.
        /// </summary>
        void EsportazioneBudget()
        {
            SelezioneFileBudgetEconomicoParamEntity selezioneFileBudgetEconomicoParamEntity = null;
            selezioneFileBudgetEconomicoParamEntity = new SelezioneFileBudgetEconomicoParamEntity(TipoOperazioneBudgetCdc.Esportazione, Entity.IdBudget, Entity.Descrizione, Entity.Esercizio);

            var ResultEntity = ClientCommand.ShowModal<ResultEntity>("SelezioneFileBudgetEconomicoEsportazione", null, null, selezioneFileBudgetEconomicoParamEntity);
            if (ResultEntity != null)
            {
                if (ResultEntity.HasMessages)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Errori di importazione"), ResultEntity.MessageList);
                }
            }

        }

        /// <summary>
        /// Asks for confirmation, then opens the import file window. A non-null result clears every
        /// budget row, both in the grid and in the complete list, before the imported rows are
        /// loaded.
        /// </summary>
        void ImportazioneBudget()
        {
            SelezioneFileBudgetEconomicoParamEntity selezioneFileBudgetEconomicoParamEntity = new SelezioneFileBudgetEconomicoParamEntity(TipoOperazioneBudgetCdc.Importazione, Entity.IdBudget, Entity.Descrizione, Entity.Esercizio);
            if (ClientCommand.ShowUserMessage(new TextItem("L'importazione del budget sovrascriverà completamente il budget attuale, si vuole procedere?"), Pellarex.EstroAF.UserMessageButton.YesNo) == Pellarex.EstroAF.UserMessageResult.Yes)
            {
                var entity = ClientCommand.ShowModal<ResultEntity>("SelezioneFileBudgetEconomicoImportazione", null, null, selezioneFileBudgetEconomicoParamEntity);
                if (entity != null)
                {
                    Entity.RigheBudgetEconomico.Clear();
                    Entity.RigheBudgetEconomicoCompleta.Clear();

                    // leggo tutte le righe di sono all'interno del file
                    ImpoRigheXLS(entity.Data.Get<List<RigaBudgetEconomicoImportatoBase>>("RigheImportateXLS"));
                    ClientCommand.ShowUserMessage(new TextItem("Importazione avvenuta correttamente"));
                }
            }
        }

        /// <summary>
        /// Turns imported rows into new budget rows in the complete list. A row is kept only if
        /// RigaValorizzata is true, its budget id matches this budget and its account appears in
        /// RigheConti; any other row is skipped without a message.
        /// </summary>
        private void ImpoRigheXLS(List<RigaBudgetEconomicoImportatoBase> righeImportate)
        {

            foreach (var rigaImportata in righeImportate.Where(p => p.RigaValorizzata()))
            {
                // inserisco la riga solo se il conto esiste nella lista di righe del BDG di tipo tree
                if (rigaImportata.IdBudget == Entity.IdBudget && Entity.RigheConti.Any(p => p.ContoContabile == rigaImportata.CodConto))
                {
                    RigaBudgetEconomicoBudget rigaDefinitiva = new RigaBudgetEconomicoBudget();
                    // Marked Added so the row counts as new when the budget is saved.
                    rigaDefinitiva.State = EntityState.Added;
                    rigaDefinitiva.IdBudget = rigaImportata.IdBudget;

                    // Ids continue after the highest already present, starting at 1. After the
                    // caller's clear, the first kept row gets IdRiga and NrRiga 1, the second 2,
                    // and so on.
                    rigaDefinitiva.IdRiga = Entity.RigheBudgetEconomicoCompleta.Count() > 0 ? Entity.RigheBudgetEconomicoCompleta.Max(p => p.IdRiga) + 1 : 1;
                    rigaDefinitiva.NrRiga = Entity.RigheBudgetEconomicoCompleta.Count() > 0 ? Entity.RigheBudgetEconomicoCompleta.Max(p => p.NrRiga) + 1 : 1;

                    rigaDefinitiva.CodConto = rigaImportata.CodConto;
                    rigaDefinitiva.Descrizione = rigaImportata.DescrizioneRiga;
                    rigaDefinitiva.CodCdc = rigaImportata.CodCdc;
                    rigaDefinitiva.DescrizioneCdc = rigaImportata.DescrizioneCDC;
                    rigaDefinitiva.CodContoAnalitico = rigaImportata.ContoAnalitico;
                    rigaDefinitiva.DescrizioneContoAnalitico = rigaImportata.DescrizioneContoAnalitico;
                    rigaDefinitiva.CodSottoCdc = rigaImportata.CodSottoCdc;
                    rigaDefinitiva.DescrizioneSottoCdc = rigaImportata.DescrizioneSottoCdc;
                    rigaDefinitiva.IdFornitore = rigaImportata.IdFornitore;
                    rigaDefinitiva.RagioneSociale = rigaImportata.RagioneSociale;

                    rigaDefinitiva.Gennaio = rigaImportata.Gennaio;
                    rigaDefinitiva.Febbraio = rigaImportata.Febbraio;
                    rigaDefinitiva.Marzo = rigaImportata.Marzo;
                    rigaDefinitiva.Aprile = rigaImportata.Aprile;
                    rigaDefinitiva.Maggio = rigaImportata.Maggio;
                    rigaDefinitiva.Giugno = rigaImportata.Giugno;
                    rigaDefinitiva.Luglio = rigaImportata.Luglio;
                    rigaDefinitiva.Agosto = rigaImportata.Agosto;
                    rigaDefinitiva.Settembre = rigaImportata.Settembre;
                    rigaDefinitiva.Ottobre = rigaImportata.Ottobre;
                    rigaDefinitiva.Novembre = rigaImportata.Novembre;
                    rigaDefinitiva.Dicembre = rigaImportata.Dicembre;
                    // The imported total is copied and then SetTotale is run, as after a monthly
                    // edit in OnDataSlaveChanged.
                    rigaDefinitiva.Totale = rigaImportata.Totale;

                    rigaDefinitiva.SetTotale();

                    // Rows go only into the complete list; the grid list stays as cleared by the
                    // caller.
                    Entity.RigheBudgetEconomicoCompleta.Add(rigaDefinitiva);
                }
            }
        }
    }
}
