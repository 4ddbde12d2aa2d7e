/*
 * Keeps a sales document's form consistent as the user edits header and row fields. OnDataChanged
 * is the central dispatcher: it runs the base handling first, then picks on the changed property
 * name and refreshes agents, area managers, destinations, prepaid columns, VAT-margin controls and
 * transport data. The row handlers follow a shared pattern: fetch prices or row data from the
 * server through mServerCommand.AlbeTor, write them onto the row via Entity, then recompute row
 * and document totals. Entity is the shared state throughout, and mTipoDocumentiPrepagati holds
 * the last prepaid type that was accepted.
 */
using Pellarex.Agenti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex.Fido;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using System;
using System.Linq;

namespace Pellarex.Vendite

{
    public partial class DocumentoVenditaManager : DocumentoOperativoManager
    {
        /// <summary>
        /// Narrows a customer or supplier lookup to parties still valid at the document's
        /// registration date, but only for a loaded document with validity-date handling turned on.
        /// The two named parameters are combined with OR by the forced where pattern. A party
        /// passes if its end of validity is strictly after the registration date or has none. An
        /// end equal to the registration date is excluded because the operator is Greater, not
        /// GreaterOrEqual.
        /// </summary>
        private void FiltraDataValiditaAnagrafica(BrowserFilterArg arg, TipoAnagraficaSchedaTrasporto tipoAngrafica)
        {
            if (Entity != null && Entity.EntityState != CardEntityState.None
                && Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                // Any other party type adds no filter, so the lookup stays unfiltered.
                switch (tipoAngrafica)
                {
                    case TipoAnagraficaSchedaTrasporto.Cliente:
                        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita",
                            "STDAnagraficaClienti",
                            DataType.Date, Operator.Greater, Entity.DataRegistrazione));
                        // A null end date means open-ended validity, so such parties must always
                        // be listed.
                        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita",
                           "STDAnagraficaClienti",
                           DataType.Date, Operator.Equal, null));
                        break;

                    case TipoAnagraficaSchedaTrasporto.Fornitore:
                        arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                        arg.Filters.Add(new DataParameter("FineValidita", "FineValidita",
                            "STDAnagraficaFornitori",
                            DataType.Date, Operator.Greater, Entity.DataRegistrazione));
                        arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita",
                            "STDAnagraficaFornitori",
                            DataType.Date, Operator.Equal, null));
                        break;
                }
            }
        }

        /// <summary>
        /// Fills the loading place of the transport sheet from the server lookup for the chosen
        /// kind of place. An invalid result leaves the current values untouched.
        /// </summary>
        private void ImpostaLuogoCaricoSchedaTrasporto(TipoLuogoCaricoSchedaTrasporto tipoDato)
        {
            var result = AlbeTorCommon.GetSchedaTrasportoResult(mServerCommand.AlbeTor, tipoDato);
            if (result.IsValid)
            {
                Entity.ImpostaLuogoCaricoSchedaTrasporto(result);
            }
        }

        /// <summary>
        /// Fills the unloading place from the document's party and the goods address held in the
        /// document footer. As with loading, nothing is written when the server result is not
        /// valid.
        /// </summary>
        private void ImpostaLuogoScaricoSchedaTrasporto()
        {
            var result = AlbeTorCommon.GetSchedaTrasportoResult(mServerCommand.AlbeTor, Entity.IdAnagrafica, (int)Entity.CodaDocumento.IndirizzoMerce, true);
            if (result.IsValid)
            {
                Entity.ImpostaLuogoScaricoSchedaTrasporto(result);
            }
        }

        /// <summary>
        /// Points the goods owner and principal lookups at the customer or supplier view to match
        /// their party type. Any other type keeps whatever view was set before.
        /// </summary>
        private void ImpostaViewNameSchedaDiTrasporto()
        {
            switch (Entity.CodaDocumento.TipoProprietarioMerce)
            {
                case TipoAnagraficaSchedaTrasporto.Cliente:
                    IdProprietarioMerce.ViewName = "AnagraficaClienti";
                    break;

                case TipoAnagraficaSchedaTrasporto.Fornitore:
                    IdProprietarioMerce.ViewName = "AnagraficaFornitori";
                    break;
            }
            switch (Entity.CodaDocumento.TipoCommittente)
            {
                case TipoAnagraficaSchedaTrasporto.Cliente:
                    IdCommittente.ViewName = "AnagraficaClienti";
                    break;

                case TipoAnagraficaSchedaTrasporto.Fornitore:
                    IdCommittente.ViewName = "AnagraficaFornitori";
                    break;
            }
        }

        /// <summary>
        /// Runs when a row's article changes. Price, quantity and VAT are cleared before the server
        /// call, so the row data is computed for the new article rather than from the previous one.
        /// </summary>
        protected override void OnDataSlaveChanged_Articolo(RigaDocumentoOperativo riga)
        {
            RigaDocumentoVendita rigaLocal = (RigaDocumentoVendita)riga;
            // azzero prezzo e qta
            rigaLocal.ValoreUnitario = 0m;
            rigaLocal.Quantita = 0m;
            rigaLocal.Iva = string.Empty;
            // The final false asks for a normal lookup. InserimentoRigaStoricoPrezzi passes true
            // instead.
            var rigaDocumentoResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(mServerCommand.AlbeTor, rigaLocal, Entity, false);

            //in caso di un cambio di anagrafiche devo controllare se riga è soggetto RAEE
            if (rigaLocal.SoggettoRAEE)
            {
                // Removes the WEEE contribution rows tied to this row, because they were generated
                // for the old article.
                Entity.EliminaRigheContributiRaee(rigaLocal);
            }

            // The number is captured before the lambda, so the same value is written back while
            // notifications are suppressed.
            int nrRiga = rigaLocal.NumeroRiga;

            // non ho chiamato il metadb sulla riga perchè non veniva ricevuto il cambiamento
            RunWithoutNotification(() => rigaLocal.NumeroRiga = nrRiga);
            // While totals are being recalculated, the row is left with the cleared values and no
            // shared article logic or withholding recalculation runs.
            if (Entity.RestSource != "calcolatotali")
            {
                OnDataSlaveChanged_Articolo_Comune(rigaLocal, rigaDocumentoResult);
                Entity.CalcolaRitenutaAccontoAttiva();
            }
        }

        /// <summary>
        /// Variant of the article change used when a row is inserted from the price history. It
        /// keeps the row's current price and quantity, and it marks the product prices in the
        /// server result as not valid before handing it to the shared routine, so those prices are
        /// not taken from the lookup.
        /// </summary>
        protected override void InserimentoRigaStoricoPrezzi(RigaDocumentoOperativo riga)
        {
            RigaDocumentoVendita rigaLocal = (RigaDocumentoVendita)riga;
            var rigaDocumentoResult = AlbeTorVendite.GetRigaDocumentoVenditaResult(mServerCommand.AlbeTor, rigaLocal, Entity, true);
            rigaDocumentoResult.PrezziProdotto.IsValid = false;
            int nrRiga = rigaLocal.NumeroRiga;

            // non ho chiamato il metadb sulla riga perchè non veniva ricevuto il cambiamento
            RunWithoutNotification(() => rigaLocal.NumeroRiga = nrRiga);
            OnDataSlaveChanged_Articolo_Comune(rigaLocal, rigaDocumentoResult);
            Entity.CalcolaRitenutaAccontoAttiva();
        }

        /// <summary>
        /// Chooses the purchase price-list lookup view from the row's price-list type. With no row,
        /// or with any type other than the two supplier kinds, the grid view is used.
        /// </summary>
        private void ImpostaViewNameListinoAcquisto(RigaDocumentoOperativo riga)
        {
            RigaDocumentoVendita rigaclientevendita = riga as RigaDocumentoVendita;

            if (riga == null)
            {
                RigheDocumento_ListinoAcquisto.ViewName = "ListinoGrigliaFornitore";
                return;
            }
            switch (rigaclientevendita.TipoListinoAcquisto)
            {
                case Pellarex.Enum.TipoListino.AziendaleFornitore:
                    RigheDocumento_ListinoAcquisto.ViewName = "ListinoAziendaleFornitore";
                    break;

                case Pellarex.Enum.TipoListino.AnagraficoFornitore:
                    RigheDocumento_ListinoAcquisto.ViewName = "ListinoAnagraficoFornitore";
                    break;

                default:
                    RigheDocumento_ListinoAcquisto.ViewName = "ListinoGrigliaFornitore";
                    break;
            }
        }

        /// <summary>
        /// After a purchase price list is chosen, its type is copied onto the row and prices and
        /// discounts are fetched again and applied. The view is refreshed even when the list is not
        /// valid, so the lookup always matches the row's stored type.
        /// </summary>
        private void OnDataSlaveChanged_ListinoAcquisto(RigaDocumentoVendita riga)
        {
            var listino = Pellarex.Listini.AlbeTorListini.GetListino(mServerCommand.AlbeTor, riga.IdListinoAcquisto);
            if (listino.IsValid)
            {
                riga.TipoListinoAcquisto = listino.TipoListino;
                var result = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(mServerCommand.AlbeTor, Entity, riga);
                Entity.SetPrezziArticolo(riga, result);
            }

            ImpostaViewNameListinoAcquisto(riga);
        }

        /// <summary>
        /// Recomputes a row after its product configuration changes. The steps run in order: base
        /// prices first, then the configuration surcharge on top, then row totals with the
        /// document's VAT rate for the row, withholding, the agent commission, and finally the
        /// document totals.
        /// </summary>
        private void OnDataSlaveChanged_IdConfigurazione(RigaDocumentoVendita riga)
        {
            var result = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(mServerCommand.AlbeTor, Entity, riga);
            Entity.SetPrezziArticolo(riga, result);
            ConfigurazioneProdotto configurazione = AlbeTorVendite.GetConfigurazioneProdottoArticolo(mServerCommand.AlbeTor, riga.IdConfigurazione);
            Entity.AggiungiMaggiorazioneConfigurazione(riga, configurazione);

            Entity.CalcolaTotaliRiga(riga, Entity.CambioDocumentoEDI, Entity.Impostazioni.NoScontoSuOmaggio,
                Entity.TipoDocumento, Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva),
                Entity.ValoreUnitarioIvato, Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI,
                Entity.Impostazioni.TipoScontoListino, Entity.Impostazioni.ScontoAValoreUnitario);
            Entity.CalcolaRitenutaAccontoAttiva();
            RecuperaProvvigioneAgente(riga);
            CalcolaTotali(false);
        }

        /// <summary>
        /// Opens the product configurator as a modal for this row and applies the outcome. A null
        /// result means the dialog returned nothing, and the row is left unchanged.
        /// </summary>
        private void ApriConfiguratoreProdotto(RigaDocumentoVendita riga)
        {
            ConfiguratoreProdottoParamEntity param = new ConfiguratoreProdottoParamEntity();
            param.FromDocumento = true;
            param.TipoDocumento = Entity.TipoDocumento;
            param.IdConfigurazione = riga.IdConfigurazione;
            param.Articolo = riga.Articolo;
            param.IdAnagrafica = Entity.IdAnagrafica;
            param.DocumentoEntity = Entity;
            param.RigaDocumento = riga;

            ConfiguratoreProdottoEntity configModal = mServerCommand.GetEntity<ConfiguratoreProdottoEntity>("ConfiguratoreProdotto", param);

            // The last argument is true when the document is not loaded, so the configurator then
            // opens as a view only.
            var result = ClientCommand.ShowModal<ConfiguratoreProdottoResult>("ConfiguratoreProdotto", configModal, param, null, Entity.EntityState == CardEntityState.None);
            if (result != null)
            {
                // A new or different article is treated as an article change: the configured
                // article and price are set, and the agent detail lines for this row or with row
                // id zero are dropped.
                if (string.IsNullOrWhiteSpace(riga.Articolo) || riga.Articolo != result.Articolo)
                {
                    riga.Articolo = result.Articolo;
                    riga.ValoreUnitario = result.PrezzoVenditaTotale;
                    // ToList takes a snapshot first, so removing items does not alter the
                    // collection being enumerated.
                    foreach (RigaDettaglioAgenti dett in (Entity.DettaglioAgentiEDI.Where(a => a.IdRiga == riga.IdRiga || a.IdRiga == 0)).ToList())
                        (Entity.DettaglioAgentiEDI).Remove(dett);
                    // This handler zeroes the unit price, which is why the configured price is
                    // assigned again below.
                    OnDataSlaveChanged_Articolo(riga);
                }
                riga.IdConfigurazione = result.IdConfigurazione;
                riga.ValoreUnitario = result.PrezzoVenditaTotale;
            }
        }

        /// <summary>
        /// Pre-fills transport date and time only for loading and consignment DDTs, or for issued
        /// DDTs and accompanying immediate invoices flagged as accompanying, and only when the
        /// setting asks for it. The time is the current clock in 24-hour form, for example 14:05
        /// for five past two in the afternoon.
        /// </summary>
        private void CompilaDataOraTrasporto()
        {
            if (Entity.TipoDocumento == TipologiaDocumento.DDTCarico || Entity.TipoDocumento == TipologiaDocumento.DDTConto
                || (Entity.TipoDocumento == TipologiaDocumento.DDTEmesso && Entity.Accompagnatoria) || (Entity.TipoDocumento == TipologiaDocumento.FatturaImmediataAccompagnatoria && Entity.Accompagnatoria))
            {
                if (Entity.Impostazioni.PrecompilaDataTrasporto)
                {
                    Entity.CodaDocumento.DataTrasporto = Entity.DataRegistrazione;
                    Entity.CodaDocumento.OraTrasporto = DateTime.Now.ToString("HH:mm");
                }
            }
        }

        private void OnDataChanged_Accompagnatoria()
        {
            CompilaDataOraTrasporto();
        }

        /// <summary>
        /// True when the row's article contains the first article-generation separator. An empty or
        /// blank separator gives false, since Contains with an empty string would match every
        /// article. Example: separator "-" and article "ABC-RED" give true.
        /// </summary>
        private bool IsGeneratoDaBaseVariante(RigaDocumentoVendita riga)
        {
            return !string.IsNullOrWhiteSpace(riga.Articolo)
                && !string.IsNullOrWhiteSpace(Entity.CodaDocumento.GenerazioneArticoliSeparatore1)
                && riga.Articolo.Contains(Entity.CodaDocumento.GenerazioneArticoliSeparatore1);
        }

        /// <summary>
        /// Prepaid-service usage documents pick their article from the services registry. Every
        /// other case falls back to the base choice.
        /// </summary>
        protected override void ImpostaViewNameProdotto(RigaDocumentoOperativo riga)
        {
            if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.UtilizzoServiziPrepagati)
                RigheDocumento_Articolo.ViewName = "AnagraficaServizi";
            else
                base.ImpostaViewNameProdotto(riga);
        }

        /// <summary>
        /// Returns null here. SvuotaRigaDocumento copies from whatever row this method returns.
        /// </summary>
        protected virtual RigaDocumentoVendita CreateRiga()
        {
            return null;
        }

        /// <summary>
        /// Clears a row by copying values from a row built by CreateRiga. The names in ex are left
        /// out of the copy, so the row keeps its document link, id, number, type and state.
        /// </summary>
        protected override void SvuotaRigaDocumento(RigaDocumentoOperativo riga)
        {
            RigaDocumentoVendita newRiga = CreateRiga();
            System.Collections.Generic.List<string> ex = new System.Collections.Generic.List<string>();
            ex.Add(nameof(riga.IdDocumento));
            ex.Add(nameof(riga.IdRiga));
            ex.Add(nameof(riga.NumeroRiga));
            ex.Add(nameof(riga.TipoRiga));
            ex.Add(nameof(riga.State));
            EntityMapper.Copy(newRiga, riga, ex);
        }

        /// <summary>
        /// Records the current prepaid type as the accepted one, so later prepaid changes are
        /// compared against it. Head agent management then becomes read-only for a document being
        /// edited.
        /// </summary>
        protected override void ImpostaDocumentoInModifica()
        {
            base.ImpostaDocumentoInModifica();
            mTipoDocumentiPrepagati = Entity.TipoDocumentoPrepagati;
            AgentiinTesta.IsReadOnly = true;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Base handling runs first, so the cases below see values the base may already have
            // updated.
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case nameof(Entity.Agente):
                    {
                        ImpostaVisibilitaColonneAgenti();
                        AbilitazioneAgentiInTesta();
                        // Reloads the first area manager for the new agent. When the agent is
                        // cleared, this also clears the second agent and both area managers.
                        LetturaCapoArea(Entity.Agente, false);
                        //durante il cambio agente occorre intercettarlo e visualizzare un messaggio informativo
                        if (Entity.DettaglioAgentiEDI.Count > 0)
                        {
                            var lst = new MessageList();
                            lst.Add(new MessageItem("L'agente è stato modificato, occorre controllare il dettaglio Agenti", -1, nameof(Entity.Agente)));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), lst);
                        }
                    }
                    break;

                case nameof(Entity.Agente2):
                    {
                        LetturaCapoArea(Entity.Agente2, true);
                        // The second area manager can only be edited while a second agent is set.
                        IdCapoArea2.IsReadOnly = Entity.Agente2 == 0;
                        //durante il cambio agente occorre intercettarlo e visualizzare un messaggio informativo
                        if (Entity.DettaglioAgentiEDI.Count > 0)
                        {
                            var lst = new MessageList();
                            lst.Add(new MessageItem("Il secondo agente è stato modificato, occorre controllare il dettaglio Agenti", -1, nameof(Entity.Agente2)));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), lst);
                        }
                    }
                    break;

                case nameof(Entity.CapoArea1):
                    {
                        //durante il cambio agente occorre intercettarlo e visualizzare un messaggio informativo
                        if (Entity.DettaglioAgentiEDI.Count > 0)
                        {
                            var lst = new MessageList();
                            lst.Add(new MessageItem("Il capo area agente è stato modificato, occorre controllare il dettaglio Agenti", -1, nameof(Entity.CapoArea1)));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), lst);
                        }
                    }
                    break;

                case nameof(Entity.CapoArea2):
                    {
                        //durante il cambio agente occorre intercettarlo e visualizzare un messaggio informativo
                        if (Entity.DettaglioAgentiEDI.Count > 0)
                        {
                            var lst = new MessageList();
                            lst.Add(new MessageItem("Il capo area secondo agente è stato modificato, occorre controllare il dettaglio Agenti", -1, nameof(Entity.CapoArea2)));
                            ClientCommand.ShowUserMessage(new TextItem("Attenzione", -1), lst);
                        }
                    }
                    break;

                // Turning head agent management off clears the second agent and both area
                // managers. Turning it on reloads the second agent from the party's registry, then
                // both area managers. The second agent is read first so its area manager lookup
                // uses the fresh value.
                case nameof(Entity.GestioneAgentiinTesta):
                    {
                        AbilitazioneAgentiInTesta();
                        if (!Entity.GestioneAgentiinTesta)
                        {//se disabilito la gestione agenti in testa svuoto i capoarea
                            Entity.Agente2 = 0;
                            Entity.CapoArea1 = 0;
                            Entity.CapoArea2 = 0;
                        }
                        else
                        {//se attivo la gestione agenti in testa riprendo agente capoarea e dati da anagrafica
                            LetturaAgente2(Entity.IdAnagrafica);
                            LetturaCapoArea(Entity.Agente, false);
                            LetturaCapoArea(Entity.Agente2, true);
                        }
                    }
                    break;

                // A party change refreshes opportunities, withholding, agent columns and
                // destination controls. A cleared party, id 0, also drops the destination flag and
                // the linked billing party.
                case nameof(Entity.IdAnagrafica):
                    {
                        AbilitaOpportunita();
                        AbilitaControlliRitenutaAcconto();
                        Entity.CalcolaRitenutaAccontoAttiva();
                        ImpostaVisibilitaColonneAgenti();

                        //ABILITAZIONE GESTIONE DESTINI
                        AbilitazioneGestioneDestini();
                        AbilitaControlliFatturazioneDestini();
                        if (Entity.IdAnagrafica == 0)
                        {
                            Entity.IsAnagraficaDestino = false;
                            Entity.IdAnagraficaFatturazioneCollegata = 0;
                        }

                        AbilitazioneAgentiInTesta();

                        LetturaCapoArea(Entity.Agente, false);
                        LetturaCapoArea(Entity.Agente2, true);
                    }
                    break;

                case nameof(Entity.TipoDocumentoPrepagati):
                    {
                        // Prepaid documents ignore this change. For other documents the change is
                        // applied only if ControlloRigheDocumentoPrepagati accepts it against the
                        // existing rows.
                        if (Entity.TipoDocumento == TipologiaDocumento.DocumentoPrepagato)
                            break;
                        else if (ControlloRigheDocumentoPrepagati(e))
                        {
                            mTipoDocumentiPrepagati = Entity.TipoDocumentoPrepagati;
                            // The prepaid service column is hidden for usage and not-due payment
                            // types and shown again for any other type. Row type and the product
                            // view are then reset to follow the new type.
                            if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.UtilizzoServiziPrepagati || Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PagamentoServiziNonDovuto)
                                RigheDocumento.HiddenColumns.Add(nameof(RigaDocumentoVendita.ServizioPrepagato));
                            else if (RigheDocumento.HiddenColumns.Contains(nameof(RigaDocumentoVendita.ServizioPrepagato)))
                                RigheDocumento.HiddenColumns.Remove(nameof(RigaDocumentoVendita.ServizioPrepagato));

                            ImpostaTipoRiga();
                            ImpostaViewNameProdotto(null);
                        }
                    }
                    break;

                case nameof(Entity.Accompagnatoria):
                    {
                        OnDataChanged_Accompagnatoria();
                    }
                    break;

                // With destinations enabled, the declaration of intent is looked up for the
                // reference party held in the footer, not for the document's party.
                case nameof(Entity.SoggettoDichiarazioneIntento):
                    {
                        //se utilizzo i destini non posso prendere l'anagrafica del documento per cercare la dichiarazione d'intento
                        if (Entity.Impostazioni.AbilitaGestioneDestini)
                            OnDataChanged_SoggettoDichiarazioneIntento(Entity.CodaDocumento.IdAnagraficaRiferimento);
                    }
                    break;

                // A change of VAT section re-evaluates the global margin VAT setting.
                case nameof(Entity.SezionaleIva):
                    {
                        SettaIvaMargineGlobale();
                    }
                    break;

                // The exported asset cost is editable only while the margin register exclusion is
                // checked. Unchecking it zeroes the cost, so no stale value is kept.
                case nameof(Entity.EscludiRegistroIvaAlMargine):
                    {
                        //quando modifico la checkbox di IvaMarginePerEsclusioneRegistroivaAlMargine
                        //abilito o disabilito il valore CostoBeneEsportato
                        if (Entity.EscludiRegistroIvaAlMargine)
                        {
                            CostoEsportato.IsReadOnly = false;
                        }
                        else
                        {
                            Entity.CostoBeneEsportato = 0m;
                            CostoEsportato.IsReadOnly = true;
                        }
                    }
                    break;

                // A change of discount re-evaluates the controls tied to the super bonus.
                case nameof(Entity.Abbuono):
                    {
                        AbilitaControlliSuperBonus();
                    }
                    break;
            }
        }

        /// <summary>
        /// Copies the second agent from the customer's registry when head agent management is on.
        /// An invalid result keeps the current second agent.
        /// </summary>
        private void LetturaAgente2(int idanagrafica)
        {
            if (Entity.GestioneAgentiinTesta)
            {
                AnagraficaCliente result = AlbeTorCommon.GetAnagraficaCliente(mServerCommand.AlbeTor, idanagrafica);
                if (result.IsValid)
                {
                    Entity.Agente2 = result.IdAgente2;
                }
            }
        }

        /// <summary>
        /// Sets the first or second area manager from the given agent, only when head agent
        /// management is on. For the first agent, id 0 clears the second agent and both area
        /// managers. For the second agent, id 0 clears only the second area manager. An invalid
        /// server result leaves the area manager as it was.
        /// </summary>
        private void LetturaCapoArea(int idagente, bool isSecondoAgente)
        {
            if (Entity.GestioneAgentiinTesta)
            {
                if (!isSecondoAgente)
                {
                    if (idagente == 0)
                    {
                        //se l'agente viene svuotato, mi assicuro che tutto sia svuotato
                        Entity.Agente2 = 0;
                        Entity.CapoArea1 = 0;
                        Entity.CapoArea2 = 0;
                    }
                    else
                    {
                        CapoAreaAgente result = AlbeTorAgenti.CapoArea(mServerCommand.AlbeTor, idagente);
                        if (result.IsValid)
                        {
                            Entity.CapoArea1 = result.CapoArea;
                        }
                    }
                }
                else
                {
                    if (idagente == 0)
                    {
                        Entity.CapoArea2 = 0;
                    }
                    else
                    {
                        CapoAreaAgente result = AlbeTorAgenti.CapoArea(mServerCommand.AlbeTor, idagente);
                        if (result.IsValid)
                        {
                            Entity.CapoArea2 = result.CapoArea;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Filters declarations of intent by party, using the footer's reference party when
        /// destinations are enabled and the document's party otherwise.
        /// </summary>
        protected override void ImpostaFiltroDichiarazioneIntento(BrowserFilterArg arg)
        {
            if (Entity.Impostazioni.AbilitaGestioneDestini)
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica",
                        "STDDichiarazioniIntento", DataType.Decimal, Operator.Equal, Entity.CodaDocumento.IdAnagraficaRiferimento));
            }
            else
            {
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica",
                    "STDDichiarazioniIntento", DataType.Decimal, Operator.Equal, Entity.IdAnagrafica));
            }
        }

        /// <summary>
        /// Looks up a declaration of intent valid at the document date. Supplier documents and
        /// party id 0 skip the lookup and change nothing.
        /// </summary>
        protected override void OnDataChanged_DataDocumento_DichiarazioneIntento()
        {
            int idanagrafica = Entity.IdAnagrafica;
            //se utilizzo i destini non posso prendere l'anagrafica del documento per cercare la dichiarazione d'intento
            if (Entity.Impostazioni.AbilitaGestioneDestini)
                idanagrafica = Entity.CodaDocumento.IdAnagraficaRiferimento;
            if (idanagrafica > 0 && Entity.TipologiaAnagrafica != TipoAnagrafica.Fornitore)
            {
                DichiarazioneIntento result = AlbeTorCommon.GetDichiarazioneIntento(mServerCommand.AlbeTor, Entity.TipologiaAnagrafica, idanagrafica, Entity.DataDocumento);
                if (result.IsValid)
                {
                    Entity.SoggettoDichiarazioneIntento = true;
                    Entity.EsenzioneSpeseCoda = true;
                    Entity.IdDichiarazione = result.IdDichiarazione;
                    Entity.Impostazioni.SetEsenzione(true, result.Iva);
                    // Only one declaration is taken from the lookup, so the second slot is always
                    // cleared.
                    Entity.IdDichiarazione2 = 0; //se posso definirne solo una ma non so a priori se è la prima o la seconda di anagrafica, resetto sempre
                }
                else
                {
                    // When no valid declaration is found, the exemption is cleared only if it was
                    // active. Otherwise the flags are left alone.
                    if (Entity.SoggettoDichiarazioneIntento)
                    {
                        //se l'anagrafica non è valida oppure c'è una dichiarazione non valida resetto tutto se era attiva
                        Entity.SoggettoDichiarazioneIntento = false;
                        Entity.IdDichiarazione = 0;
                        Entity.IdDichiarazione2 = 0;
                        Entity.Impostazioni.SetEsenzione(false, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// After the base handling of a new registration date, the transport date is refilled from
        /// it under the same rules as CompilaDataOraTrasporto.
        /// </summary>
        protected override void OnDataChanged_DataRegistrazione(DataChangedEventArgs e)
        {
            base.OnDataChanged_DataRegistrazione(e);

            CompilaDataOraTrasporto();
        }
    }
}
