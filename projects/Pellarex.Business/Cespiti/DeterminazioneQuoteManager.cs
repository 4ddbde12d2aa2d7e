/*
 * Computes the depreciation quotas of assets for one fiscal year and shows them for one
 * calculation type at a time (fiscal, civil or financial). Each compute or adjust action sends the
 * whole entity through mServerCommand.ExecuteAction. AggiornaGrigliaRisultati then copies the
 * returned total for the current TipoCalcolo into the entity, and GestisciVisibilitaDynamic hides
 * the row containers of the other two types. OnAllowAction enables most actions only while at
 * least one of the three row collections is non-null, and PulisciRighe sets all three back to
 * null. Editing a single row opens a modal calculator and patches that row and its running total
 * locally, with no server round trip.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;

namespace Pellarex.Cespiti
{
    public class DeterminazioneQuoteManager : UIManagerBase
    {
        #region DECLARE

        //Riferimenti a comandi server
        protected ActionViewCommand mServerCommand = null;

        /// <summary>
        /// Read-only whenever Classe is blank, and its browser only lists subclasses of the current
        /// Classe.
        /// </summary>
        public CodeControlDescriptor SottoClasse { get; protected set; }
        /// <summary>
        /// Its browser lists only years with AmmortamentoEffettuato equal to 0. Refresh locks it
        /// while the current type has rows, and PulisciRighe unlocks it.
        /// </summary>
        public CodeControlDescriptor Esercizio { get; protected set; }
        /// <summary>
        /// Editable only while CespitiInferiori is true; OnDataLoaded and OnDataChanged keep that
        /// rule.
        /// </summary>
        public ControlDescriptor LimiteCostoStorico { get; protected set; }
        /// <summary>
        /// Selects which row set, total and containers are in use; the Nessuna value is hidden from
        /// the choices.
        /// </summary>
        public ComboControlDescriptor TipoCalcolo { get; protected set; }
        /// <summary>
        /// The grid of quota rows; its CurrentItem is cast to the row type of the action being run.
        /// </summary>
        public GridControlDescriptor Righe { get; protected set; }
        /// <summary>
        /// Typed view of the base entity; the cast throws InvalidCastException if the base holds a
        /// different entity type.
        /// </summary>
        public DeterminazioneQuoteEntity Entity => (DeterminazioneQuoteEntity)mEntity;

        #endregion

        #region METHODS

        #region OVERRIDE

        public override void OnInit()
        {
            // Every server action, report or wizard entity lookup and AlbeTor query in this class
            // goes through this command.
            mServerCommand = CreateCommand<ActionViewCommand>();

            // The filter runs each time the browser opens, so it uses the Classe current at that
            // moment, not the one at init.
            SottoClasse.BrowserFilter = SottoClasse_BrowserFilter;
            SottoClasse.ViewName = "SottoClasseCespiti";

            // Visualizzo le descrizioni
            Esercizio.ViewName = "Esercizi";

            // Applico i filtri ai browser
            Esercizio.BrowserFilter = Esercizio_BrowserFilter;
            // Rows come only from server actions; the user can edit them through the modal
            // calculator but cannot add or remove them.
            Righe.AllowAddNew = false;
            Righe.AllowDelete = false;
        }

        protected override void OnDataLoaded()
        {
            // Base processing runs before the control states are derived from Entity.
            base.OnDataLoaded();

            // Stato dei controlli iniziali
            SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
            LimiteCostoStorico.IsReadOnly = !Entity.CespitiInferiori;

            // Nessuna is not offered as a choice. If it were the current type,
            // GestisciVisibilitaDynamic would hide no containers.
            TipoCalcolo.HiddenValues.Add(TipoQuoteCespiti.Nessuna);

            // Sets the containers to match the TipoCalcolo that was just loaded.
            GestisciVisibilitaDynamic();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Only these two properties trigger side effects; changes to any other property are
            // ignored here.
            switch (e.Property)
            {
                case "CespitiInferiori":
                    // Turning the flag on seeds the limit from ImportoAmmtoIntegrale (e.g. 500
                    // becomes the starting limit, which stays editable). Turning it off resets the
                    // limit to 0 and locks it.
                    if (Entity.CespitiInferiori)
                    {
                        Entity.LimiteCostoStorico = Entity.ImportoAmmtoIntegrale;
                        LimiteCostoStorico.IsReadOnly = false;
                    }
                    else
                    {
                        Entity.LimiteCostoStorico = 0;
                        LimiteCostoStorico.IsReadOnly = true;
                    }
                    break;
                case "Classe":
                    SottoClasse.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Classe);
                    // Any change notification for Classe clears Sottoclasse, because the subclass
                    // browser filters by CodClasseCespite and a stale code would belong to another
                    // class.
                    Entity.Sottoclasse = string.Empty;
                    break;
            }
        }

        #endregion

        #region ACTION

        protected override bool OnAllowAction(string action)
        {
            switch (action)
            {
                case ActionKey.CMModificaRigaFiscale:
                    // Editing a row of a type needs that type's row collection to exist.
                    return Entity.RigheQuoteFiscali != null;
                case ActionKey.CMModificaRigaFinanziaria:
                    return Entity.RigheQuoteFinanziarie != null;
                case ActionKey.CMModificaRigaCivilistiche:
                    return Entity.RigheQuoteCivilistiche != null;
                case "CalcolaQuote":
                case ActionKey.Esaurisci:
                case ActionKey.Integrale:
                case ActionKey.AzzeraQuote:
                case ActionKey.Save:
                    // Compute, adjust and save actions need at least one row collection, so all of
                    // them turn off after PulisciRighe nulls the three collections.
                    return (Entity.RigheQuoteFiscali != null || Entity.RigheQuoteCivilistiche != null || Entity.RigheQuoteFinanziarie != null);
                case ActionKey.Copia:
                    // Copy has the same row condition and also requires the Civilistiche
                    // calculation type.
                    return (Entity.RigheQuoteFiscali != null || Entity.RigheQuoteCivilistiche != null || Entity.RigheQuoteFinanziarie != null) && Entity.TipoCalcolo == TipoQuoteCespiti.Civilistiche;
                case ActionKey.Sospendi:
                    // Suspension is enabled only by fiscal or financial rows; civil rows alone do
                    // not enable it.
                    return Entity.RigheQuoteFiscali != null || Entity.RigheQuoteFinanziarie != null;
                #region Dynamic Weext
                case "CMStampaDeterminazioneQuote":
                    // Printing is enabled regardless of the row state.
                    return true;
                #endregion
                default:
                    // Any other action is decided by the base, including the three CMApriCespite
                    // actions handled in OnAction.
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case ActionKey.Refresh:
                    Refresh();
                    break;
                // Cancel and Clean both discard the rows and totals and unlock the year and type
                // selectors.
                case ActionKey.Cancel:
                case ActionKey.Clean:
                    PulisciRighe();
                    break;
                case "CalcolaQuote":
                    CalcolaQuote();
                    break;
                case ActionKey.Sospendi:
                    ApplicaAmmortamentoSospeso();
                    break;
                case ActionKey.Esaurisci:
                    ApplicaAmmortamentoAEsaurimento();
                    break;
                case ActionKey.Integrale:
                    ApplicaAmmortamentoIntegrale();
                    break;
                case ActionKey.AzzeraQuote:
                    AzzeraQuote();
                    break;
                case ActionKey.Save:
                    EffettuaSalvataggio();
                    break;
                case ActionKey.Copia:
                    CopiaQuote();
                    break;
                // The grid's current row is cast to the row type named by the action and handed to
                // the matching modal editor.
                case ActionKey.CMModificaRigaFiscale:
                    RigaQuoteFiscali selectedQuoteFiscali = Righe.CurrentItem as RigaQuoteFiscali;
                    ApriCalcoloQuoteFiscali(selectedQuoteFiscali);
                    break;
                case ActionKey.CMModificaRigaCivilistiche:
                    RigaQuoteCivilistiche selectedQuoteCivilistiche = Righe.CurrentItem as RigaQuoteCivilistiche;
                    ApriCalcolaQuoteCivilistiche(selectedQuoteCivilistiche);
                    break;
                case ActionKey.CMModificaRigaFinanziaria:
                    RigaQuoteFinanziarie selectedQuoteFinanziarie = Righe.CurrentItem as RigaQuoteFinanziarie;
                    ApriCalcoloQuoteFinanziarie(selectedQuoteFinanziarie);
                    break;
                case ActionKey.ContabilizzaQuote:
                    Contabilizza();
                    break;
                #region Dynamic Weext
                case "CMStampaDeterminazioneQuote":
                    StampaQuoteAmmto();
                    break;
                // These open the asset card of the selected row, one action per row type.
                case "CMApriCespiteInAmmortamentoFiscale":
                    ApriCespitiInAmmortamentoFiscale();
                    break;
                case "CMApriCespiteInAmmortamentoFinanziarie":
                    ApriCespitiInAmmortamentoFinanziarie();
                    break;
                case "CMApriCespiteInAmmortamentoCivilistiche":
                    ApriCespitiInAmmortamentoCivilistiche();
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// Opens the "CespitiInAmm" card keyed by the Cespite of the selected fiscal row.
        /// </summary>
        private void ApriCespitiInAmmortamentoFiscale()
        {
            RigaQuoteFiscali selectedQuoteFiscale = Righe.CurrentItem as RigaQuoteFiscali;
            ClientCommand.ShowCard("CespitiInAmm", selectedQuoteFiscale.Cespite);
        }

        /// <summary>
        /// Same as the fiscal variant, using the selected financial row.
        /// </summary>
        private void ApriCespitiInAmmortamentoFinanziarie()
        {
            RigaQuoteFinanziarie selectedQuoteFinanziaria = Righe.CurrentItem as RigaQuoteFinanziarie;
            ClientCommand.ShowCard("CespitiInAmm", selectedQuoteFinanziaria.Cespite);
        }

        /// <summary>
        /// Same as the fiscal variant, using the selected civil row.
        /// </summary>
        private void ApriCespitiInAmmortamentoCivilistiche()
        {
            RigaQuoteCivilistiche selectedQuoteCivilistica = Righe.CurrentItem as RigaQuoteCivilistiche;
            ClientCommand.ShowCard("CespitiInAmm", selectedQuoteCivilistica.Cespite);
        }

        /// <summary>
        /// OnAllowAction permits copying only under Civilistiche, so AggiornaGrigliaRisultati
        /// updates TotaleAmmortamentoCivilistico from this result.
        /// </summary>
        private void CopiaQuote()
        {
            var result = mServerCommand.ExecuteAction(ActionKey.Copia, Entity);
            AggiornaGrigliaRisultati(result);
        }

        /// <summary>
        /// Builds the report entity from the server, points it at the table of the current type's
        /// rows and at the exhausted-assets table, copies the screen's filter criteria, and opens
        /// it as a preview.
        /// </summary>
        private void StampaQuoteAmmto()
        {
            DeterminazioneQuoteReportEntity rptEntity = null;

            rptEntity = mServerCommand.GetEntity<DeterminazioneQuoteReportEntity>("RptDeterminazioneQuote");

            switch (Entity.TipoCalcolo)
            {
                case TipoQuoteCespiti.Fiscali:
                    // Only the row set of the current type is refreshed and passed. The
                    // exhausted-assets table name is the same in all three branches.
                    mServerCommand.Refresh(Entity.RigheQuoteFiscali);
                    rptEntity.TabellaQuoteCespitiTableName = Entity.RigheQuoteFiscali.TableName;
                    rptEntity.TabellaCespitiEsauritiTableName = Entity.RigheCespitiEsauriti.TableName;
                    break;
                case TipoQuoteCespiti.Civilistiche:
                    mServerCommand.Refresh(Entity.RigheQuoteCivilistiche);
                    rptEntity.TabellaQuoteCespitiTableName = Entity.RigheQuoteCivilistiche.TableName;
                    rptEntity.TabellaCespitiEsauritiTableName = Entity.RigheCespitiEsauriti.TableName;
                    break;
                case TipoQuoteCespiti.Finanziarie:
                    mServerCommand.Refresh(Entity.RigheQuoteFinanziarie);
                    rptEntity.TabellaQuoteCespitiTableName = Entity.RigheQuoteFinanziarie.TableName;
                    rptEntity.TabellaCespitiEsauritiTableName = Entity.RigheCespitiEsauriti.TableName;
                    break;
            }
            // The filter fields are copied for every type. If TipoCalcolo matched no case, the
            // table names stay as GetEntity returned them.
            rptEntity.CodEsercizio = Entity.Esercizio;
            rptEntity.TipoCalcolo = Entity.TipoCalcolo;
            rptEntity.DalCodiceCespite = Entity.DalCodice;
            rptEntity.AlCodiceCespite = Entity.AlCodice;
            rptEntity.DataAcquisizioneDa = Entity.DallaDataAcquisizione;
            rptEntity.DataAcquisizioneA = Entity.AllaDataAcquisizione;
            rptEntity.TipoAmmtoSelezionato = Entity.TipologiaAmmortamento;
            rptEntity.TipoCespite = Entity.TipoCespite;
            rptEntity.MaxCostoStorico = Entity.LimiteCostoStorico;
            rptEntity.ClasseCespite = Entity.Classe;
            rptEntity.SottoClasseCespite = Entity.Sottoclasse;
            ClientCommand.ShowReport("RptDeterminazioneQuote", rptEntity, null, null, PrintAction.Preview);
        }

        /// <summary>
        /// Saves through the server. A non-null result shows either a success message or the
        /// returned messages, and a null result leaves rows and totals untouched.
        /// </summary>
        private void EffettuaSalvataggio()
        {
            var result = mServerCommand.ExecuteAction(ActionKey.Save, Entity);
            if (result != null)
            {
                if (!result.HasMessages)
                {
                    ClientCommand.ShowUserMessage(new TextItem("Salvataggio avvenuto con successo"));
                }
                else
                {
                    // The server messages are shown under a warning title; the rows are cleared
                    // afterwards in this branch too.
                    ClientCommand.ShowUserMessage(new TextItem("ATTENZIONE"), result.MessageList);
                }
                // After any non-null save result the rows are discarded, so the user must Refresh
                // to see quotas again.
                PulisciRighe();
            }
        }

        /// <summary>
        /// Asks the server to zero the quotas; the total of the current type is then read back from
        /// the result.
        /// </summary>
        private void AzzeraQuote()
        {
            var result = mServerCommand.ExecuteAction("AzzeraQuote", Entity);
            AggiornaGrigliaRisultati(result);
        }

        /// <summary>
        /// Integrale, Esaurisci, Sospendi and CalcolaQuote share one pattern: run the server action
        /// with the same key on the whole entity, then update the total and the containers from the
        /// result.
        /// </summary>
        private void ApplicaAmmortamentoIntegrale()
        {
            var result = mServerCommand.ExecuteAction(ActionKey.Integrale, Entity);
            AggiornaGrigliaRisultati(result);
        }

        /// <summary>
        /// Exhaustion variant of the same pattern.
        /// </summary>
        private void ApplicaAmmortamentoAEsaurimento()
        {
            var result = mServerCommand.ExecuteAction(ActionKey.Esaurisci, Entity);
            AggiornaGrigliaRisultati(result);
        }

        /// <summary>
        /// Suspension variant of the same pattern.
        /// </summary>
        private void ApplicaAmmortamentoSospeso()
        {
            var result = mServerCommand.ExecuteAction(ActionKey.Sospendi, Entity);
            AggiornaGrigliaRisultati(result);
        }

        /// <summary>
        /// Full recalculation; it uses the same string key that OnAllowAction and OnAction match.
        /// </summary>
        private void CalcolaQuote()
        {
            var result = mServerCommand.ExecuteAction("CalcolaQuote", Entity);
            AggiornaGrigliaRisultati(result);
        }

        /// <summary>
        /// Reloads rows from the server, then locks the year and type selectors while the current
        /// type has rows. For example, Fiscali with 12 rows makes both read-only, and an empty
        /// fiscal set leaves both editable.
        /// </summary>
        private void Refresh()
        {
            var result = mServerCommand.ExecuteAction(ActionKey.Refresh, Entity);
            AggiornaGrigliaRisultati(result);
            switch (Entity.TipoCalcolo)
            {
                case TipoQuoteCespiti.Fiscali:
                    Esercizio.IsReadOnly = !Entity.RigheQuoteFiscali.IsEmpty;
                    break;
                case TipoQuoteCespiti.Civilistiche:
                    Esercizio.IsReadOnly = !Entity.RigheQuoteCivilistiche.IsEmpty;
                    break;
                case TipoQuoteCespiti.Finanziarie:
                    Esercizio.IsReadOnly = !Entity.RigheQuoteFinanziarie.IsEmpty;
                    break;
            }
            // TipoCalcolo always mirrors Esercizio. For an unmatched type, Esercizio keeps its
            // previous state and TipoCalcolo copies it.
            TipoCalcolo.IsReadOnly = Esercizio.IsReadOnly;
        }

        /// <summary>
        /// Updates only the total of the current type, leaving the other two as they were. With
        /// TipoCalcolo Fiscali and a TotaleFiscale of 1200 in the data, TotaleAmmortamentoOrdinario
        /// becomes 1200; with no data it becomes 0.
        /// </summary>
        private void AggiornaGrigliaRisultati(ResultEntity result)
        {
            switch (Entity.TipoCalcolo)
            {
                case TipoQuoteCespiti.Fiscali:
                    if (result.HasData)
                    {
                        Entity.TotaleAmmortamentoOrdinario = result.Data.Get<decimal>("TotaleFiscale");
                    }
                    else
                    {
                        Entity.TotaleAmmortamentoOrdinario = 0;
                    }
                    break;
                case TipoQuoteCespiti.Civilistiche:
                    if (result.HasData)
                    {
                        Entity.TotaleAmmortamentoCivilistico = result.Data.Get<decimal>("TotaleCivilistiche");
                    }
                    else
                    {
                        Entity.TotaleAmmortamentoCivilistico = 0;
                    }
                    break;
                case TipoQuoteCespiti.Finanziarie:
                    if (result.HasData)
                    {
                        Entity.TotaleAmmortamentoFinanziario = result.Data.Get<decimal>("TotaleFinanziario");
                    }
                    else
                    {
                        Entity.TotaleAmmortamentoFinanziario = 0;
                    }
                    break;
            }
            // The containers are set again to the current type after every server action that
            // passes through here.
            GestisciVisibilitaDynamic();
        }

        /// <summary>
        /// Clears the hidden list, then hides the two containers not matching the current type. For
        /// any other type all three stay visible.
        /// </summary>
        private void GestisciVisibilitaDynamic()
        {
            DynamicContainers.HiddenContainers.Clear();
            switch (Entity.TipoCalcolo)
            {
                case TipoQuoteCespiti.Fiscali:
                    DynamicContainers.HiddenContainers.Add("QuoteCivilistiche");
                    DynamicContainers.HiddenContainers.Add("QuoteFinanziarie");
                    break;
                case TipoQuoteCespiti.Civilistiche:
                    DynamicContainers.HiddenContainers.Add("QuoteFiscali");
                    DynamicContainers.HiddenContainers.Add("QuoteFinanziarie");
                    break;
                case TipoQuoteCespiti.Finanziarie:
                    DynamicContainers.HiddenContainers.Add("QuoteFiscali");
                    DynamicContainers.HiddenContainers.Add("QuoteCivilistiche");
                    break;
            }
        }

        /// <summary>
        /// Copies the selected civil row into a QuoteAmmortamentoCivilistiche and passes it as the
        /// only quota object, with the fiscal and financial slots null. A null modal result leaves
        /// the row and the total unchanged.
        /// </summary>
        private void ApriCalcolaQuoteCivilistiche(RigaQuoteCivilistiche riga)
        {
            QuoteAmmortamentoCivilistiche quoteCiviliche = new QuoteAmmortamentoCivilistiche();
            quoteCiviliche.Cespite = riga.Cespite;
            quoteCiviliche.Esercizio = Entity.Esercizio;
            quoteCiviliche.QuotaAmmortamentoCivilistica = riga.QuotaAmmortamentoCivilistica;
            quoteCiviliche.PercentualeCivilistica = riga.PercentualeCivilistica;
            quoteCiviliche.NrGGEsercizio = riga.NrGGEsercizio;
            quoteCiviliche.DataFineVitaUtileCorrente = riga.DataFineVitaUtileCorrente;
            quoteCiviliche.CostoStoricoCivilistico = riga.CostoStoricoCivilistico;
            quoteCiviliche.ValoreResiduoCivilistico = riga.ValoreResiduoCivilistico;
            quoteCiviliche.QuotaPersa = riga.QuotaPersa;

            // The parameters also carry the asset's depreciation record, looked up through AlbeTor
            // by the row's Cespite.
            ParametriQuoteAmmortamento param = Entity.RecuperaParametriQuote(AlbeTorCespiti.GetCespitiInAmmortamento(mServerCommand.AlbeTor, riga.Cespite), null, null, quoteCiviliche);
            // The row's old quota is removed from the total before the modal opens, so the new
            // quota can be added back. For example, a total of 1000 with a row quota of 200 edited
            // to 250 gives 800 + 250 = 1050.
            decimal totQuoteCiv = Entity.TotaleAmmortamentoCivilistico - riga.QuotaAmmortamentoCivilistica;

            var result = ClientCommand.ShowModal<QuoteAmmortamentoResult>("CalcoloQuoteAmmortamento", null, null, param, false);
            if (result != null)
            {
                riga.QuotaAmmortamentoCivilistica = result.QuoteCivilistiche.QuotaAmmortamentoCivilistica;
                riga.PercentualeCivilistica = result.QuoteCivilistiche.PercentualeCivilistica;
                riga.NrGGEsercizio = result.QuoteCivilistiche.NrGGEsercizio;
                riga.DataFineVitaUtileCorrente = result.QuoteCivilistiche.DataFineVitaUtileCorrente;
                riga.TipologiaAmmortamento = result.QuoteCivilistiche.TipologiaAmmortamento;
                // The residual after this year is the residual value minus the new quota, e.g.
                // 3000 − 250 = 2750.
                riga.ResiduoBilAttuale = result.QuoteCivilistiche.ValoreResiduoCivilistico - result.QuoteCivilistiche.QuotaAmmortamentoCivilistica;
                riga.QuotaPersa = result.QuoteCivilistiche.QuotaPersa;
                riga.AmmortamentoCivilisticoSospeso = result.QuoteCivilistiche.AmmortamentoCivilisticoSospeso;

                //Quote Totali
                totQuoteCiv += riga.QuotaAmmortamentoCivilistica;
                Entity.TotaleAmmortamentoCivilistico = totQuoteCiv;
            }
        }

        /// <summary>
        /// Copies the selected fiscal row into a QuoteAmmortamentoFiscali and applies the modal
        /// result back to the row and to TotaleAmmortamentoOrdinario.
        /// </summary>
        private void ApriCalcoloQuoteFiscali(RigaQuoteFiscali riga)
        {
            QuoteAmmortamentoFiscali quoteFisc = new QuoteAmmortamentoFiscali();
            QuoteAmmortamentoFinanziarie quoteFin = new QuoteAmmortamentoFinanziarie();

            quoteFisc.Cespite = riga.Cespite;
            quoteFisc.Esercizio = Entity.Esercizio;
            quoteFisc.QuotaAmmortamentoOrdinario = riga.QuotaAmmortamentoOrdinario;
            quoteFisc.PercentualeFiscale = riga.PercentualeFiscale;
            quoteFisc.CostoStoricoVisualizzato = riga.CostoStoricoVisualizzato;
            quoteFisc.ValoreResiduoFiscale = riga.ValoreResiduoFiscale;
            quoteFisc.AmmortamentoSospeso = riga.AmmortamentoSospeso;
            quoteFisc.QuotaPersa = riga.QuotaPersa;

            // Both the fiscal and financial quota objects are passed, but only the fiscal one is
            // filled; the financial one stays default-constructed.
            ParametriQuoteAmmortamento param = Entity.RecuperaParametriQuote(AlbeTorCespiti.GetCespitiInAmmortamento(mServerCommand.AlbeTor, riga.Cespite), quoteFisc, quoteFin, null);
            // Uses the same remove-then-add total adjustment as the civil editor, applied to the
            // ordinary fiscal total.
            decimal totQuoteFisc = Entity.TotaleAmmortamentoOrdinario - riga.QuotaAmmortamentoOrdinario;

            var result = ClientCommand.ShowModal<QuoteAmmortamentoResult>("CalcoloQuoteAmmortamento", null, null, param, false);
            if (result != null)
            {
                riga.QuotaAmmortamentoOrdinario = result.QuoteFiscali.QuotaAmmortamentoOrdinario;
                riga.PercentualeFiscale = result.QuoteFiscali.PercentualeFiscale;
                riga.AmmortamentoSospeso = result.QuoteFiscali.AmmortamentoSospeso;
                riga.TipologiaAmmortamento = result.QuoteFiscali.TipologiaAmmortamento;
                // The residual is the fiscal residual value minus the new ordinary quota.
                riga.Residuo = result.QuoteFiscali.ValoreResiduoFiscale - result.QuoteFiscali.QuotaAmmortamentoOrdinario;
                riga.QuotaPersa = result.QuoteFiscali.QuotaPersa;

                //Quote Totali
                totQuoteFisc += riga.QuotaAmmortamentoOrdinario;
                Entity.TotaleAmmortamentoOrdinario = totQuoteFisc;
            }
        }

        /// <summary>
        /// Fills only the financial quota object, including concession contribution and duration,
        /// and passes an empty fiscal one. On confirm only the quota, suspension, depreciation type
        /// and residual are copied back.
        /// </summary>
        private void ApriCalcoloQuoteFinanziarie(RigaQuoteFinanziarie riga)
        {
            QuoteAmmortamentoFiscali quoteFisc = new QuoteAmmortamentoFiscali();
            QuoteAmmortamentoFinanziarie quoteFin = new QuoteAmmortamentoFinanziarie();

            quoteFin.Cespite = riga.Cespite;
            quoteFin.Esercizio = Entity.Esercizio;
            quoteFin.QuotaAmmortamentoFinanziario = riga.QuotaAmmortamentoFinanziario;
            quoteFin.CostoStoricoVisualizzato = riga.CostoStoricoVisualizzato;
            quoteFin.ValoreResiduoFinanziario = riga.ValoreResiduoFinanziario;
            quoteFin.AmmortamentoSospeso = riga.AmmortamentoSospeso;
            quoteFin.ContributoConcedente = riga.ContributoConcedente;
            quoteFin.DurataConcessione = riga.DurataConcessione;

            ParametriQuoteAmmortamento param = Entity.RecuperaParametriQuote(AlbeTorCespiti.GetCespitiInAmmortamento(mServerCommand.AlbeTor, riga.Cespite), quoteFisc, quoteFin, null);
            // Uses the same remove-then-add adjustment, applied to TotaleAmmortamentoFinanziario.
            decimal totQuoteFin = Entity.TotaleAmmortamentoFinanziario - riga.QuotaAmmortamentoFinanziario;

            QuoteAmmortamentoResult result = ClientCommand.ShowModal<QuoteAmmortamentoResult>("CalcoloQuoteAmmortamento", null, null, param, false);
            if (result != null)
            {
                riga.QuotaAmmortamentoFinanziario = result.QuoteFinanziarie.QuotaAmmortamentoFinanziario;
                riga.AmmortamentoSospeso = result.QuoteFinanziarie.AmmortamentoSospeso;
                riga.TipologiaAmmortamento = result.QuoteFinanziarie.TipologiaAmmortamento;
                riga.Residuo = result.QuoteFinanziarie.ValoreResiduoFinanziario - result.QuoteFinanziarie.QuotaAmmortamentoFinanziario;

                //Quote Totali
                totQuoteFin += riga.QuotaAmmortamentoFinanziario;
                Entity.TotaleAmmortamentoFinanziario = totQuoteFin;
            }
        }

        private void Esercizio_BrowserFilter(BrowserFilterArg arg)
        {
            // Only years with AmmortamentoEffettuato equal to 0 are offered.
            arg.Filters.Add(new DataParameter("AmmortamentoEffettuato", "AmmortamentoEffettuato", null, DataType.Int, Operator.Equal, 0));
        }

        private void SottoClasse_BrowserFilter(BrowserFilterArg arg)
        {
            // Restricts subclasses to the Classe selected at the moment the browser opens.
            arg.Filters.Add(new DataParameter("CodClasseCespite", "CodClasseCespite", null, DataType.String, Operator.Equal, Entity.Classe));
        }

        /// <summary>
        /// Nulls all three row sets, which turns off the row and compute actions in OnAllowAction.
        /// It also zeroes the totals and unlocks the year and type selectors that Refresh may have
        /// locked.
        /// </summary>
        private void PulisciRighe()
        {
            Entity.RigheQuoteFiscali = null;
            Entity.RigheQuoteCivilistiche = null;
            Entity.RigheQuoteFinanziarie = null;
            Entity.TotaleAmmortamentoOrdinario = 0;
            Entity.TotaleAmmortamentoCivilistico = 0;
            Entity.TotaleAmmortamentoFinanziario = 0;
            Esercizio.IsReadOnly = false;
            TipoCalcolo.IsReadOnly = false;
        }

        /// <summary>
        /// Opens the posting wizard for the current year, with the dates defaulted from that year.
        /// </summary>
        private void Contabilizza()
        {
            ContabilizzazioneQuoteEntity rptEntity = mServerCommand.GetEntity<ContabilizzazioneQuoteEntity>("ContabilizzazioneQuote");
            rptEntity.Esercizio = Entity.Esercizio;
            Common.Esercizio selectedEsercizio = Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.Esercizio);
            // All three dates get the same value: the year's end date when the year is valid,
            // otherwise the user's application date.
            if (selectedEsercizio.IsValid)
            {
                rptEntity.DataCompetenza = selectedEsercizio.DataFine;
                rptEntity.DataRegistrazione = selectedEsercizio.DataFine;
                rptEntity.DataFineEsercizio = selectedEsercizio.DataFine;
            }
            else
            {
                rptEntity.DataCompetenza = UserContext.Current.DataApplicazione;
                rptEntity.DataRegistrazione = UserContext.Current.DataApplicazione;
                rptEntity.DataFineEsercizio = UserContext.Current.DataApplicazione;
            }

            ClientCommand.ShowWizard("ContabilizzazioneQuote", rptEntity, null);
        }
        #endregion

        #endregion
    }
}
