/*
 * Supplies the lookup filters for the article, ledger account and price list browses on document
 * rows, and reacts when a row's quantity or row type changes. Each filter is added to the
 * BrowserFilterArg as a named DataParameter, and ForceWherePattern combines those parameters by
 * name, so every name used in a pattern needs a parameter with that name. A quantity change checks
 * the value, recomputes the base quantity, prices and totals, keeps the linked free-goods
 * promotion row in step, and then copies the quantity to the analytic movements. A row type change
 * clears the row when it held an earlier type and sets up its causali, browse views and accrual
 * data for the new type.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System;
using System.Linq;

namespace Pellarex.Operativi
{
    public partial class DocumentoOperativoManager : UIManagerBase
    {
        /// <summary>
        /// Set per la property BaseVariante su browse articolo
        /// </summary>
        /// <param name="arg"></param>
        protected virtual void RigheDocumento_Articolo_BrowserFilter(BrowserFilterArg arg)
        {
            // Variant base articles (BaseVariante true) are excluded for every document kind. For
            // purchase returns and received credit notes (CurrentKey), the list is also limited to
            // the document's party; with IdAnagrafica 0 it is compared with
            // default(TipoAnagrafica), the enum's zero value.
            arg.Filters.Add(new DataParameter(nameof(Anagrafiche.AnagraficaArticoliEntity.BaseVariante), nameof(Anagrafiche.AnagraficaArticoliEntity.BaseVariante), Magazzino.TablesName.MAGAnagraficaArticoli, DataType.Boolean, Operator.Equal, false));

            // documento di reso/nota di credito
            if (arg.CurrentKey == (int)TipologiaDocumento.ResoAcquisti
                || arg.CurrentKey == (int)TipologiaDocumento.NotaDiCreditoRicevuta)
            {
                // filtro fornitore selezionato
                if (Entity.IdAnagrafica != 0)
                    arg.Filters.Add(new DataParameter(nameof(Anagrafiche.AnagraficaEntity.IdAnagrafica), nameof(Anagrafiche.AnagraficaEntity.IdAnagrafica),
                        Magazzino.TablesName.STDAnagrafiche, DataType.Int, Operator.Equal, Entity.IdAnagrafica));
                else
                    arg.Filters.Add(new DataParameter(nameof(Anagrafiche.AnagraficaEntity.IdAnagrafica), nameof(Anagrafiche.AnagraficaEntity.IdAnagrafica),
                        Magazzino.TablesName.STDAnagrafiche, DataType.Int, Operator.Equal, default(TipoAnagrafica)));

                // The text is appended with a leading AND when a pattern already exists, or
                // assigned when there is none. It names the IdAnagrafica and BaseVariante
                // parameters added above plus the two validity parameters added below.
                if (Entity.Impostazioni.AbilitaGestioneDateValidita)
                {
                    // aggiungo il parametro cliente alla ForceWherePattern già eventualmente impostata dal tag filter
                    if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                        arg.Filters.ForceWherePattern += "AND IdAnagrafica AND BaseVariante AND (DataFineValidita OR FineValiditaNulla) ";
                    else
                        arg.Filters.ForceWherePattern = "IdAnagrafica AND BaseVariante AND (DataFineValidita OR FineValiditaNulla) ";
                    // An article passes when its end of validity is on or after the registration
                    // date. For example, with registration on the 10th, an article ending on the
                    // 31st passes and one ending on the 1st does not.
                    arg.Filters.Add(new DataParameter("DataFineValidita", nameof(Anagrafiche.AnagraficaArticoliEntity.FineValidita),
                        Magazzino.TablesName.MAGAnagraficaArticoli, DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                    // Articles with no end of validity at all are kept through the OR with
                    // DataFineValidita in the pattern.
                    arg.Filters.Add(new DataParameter("FineValiditaNulla", nameof(Anagrafiche.AnagraficaArticoliEntity.FineValidita),
                        Magazzino.TablesName.MAGAnagraficaArticoli, DataType.Date, Operator.Equal, null));
                }
            }
            else
            {
                // Same validity-date handling as the return branch, but without the party
                // restriction, so the pattern names only BaseVariante and the two validity
                // parameters.
                if (Entity.Impostazioni.AbilitaGestioneDateValidita)
                {
                    // aggiungo il parametro cliente alla ForceWherePattern già eventualmente impostata dal tag filter
                    if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                        arg.Filters.ForceWherePattern += "AND BaseVariante AND (DataFineValidita OR FineValiditaNulla) ";
                    else
                        arg.Filters.ForceWherePattern = "BaseVariante AND (DataFineValidita OR FineValiditaNulla) ";
                    // Same lower bound on FineValidita as in the return branch: on or after the
                    // document's registration date.
                    arg.Filters.Add(new DataParameter("DataFineValidita", nameof(Anagrafiche.AnagraficaArticoliEntity.FineValidita),
                        Magazzino.TablesName.MAGAnagraficaArticoli, DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                    // Keeps articles whose FineValidita is empty.
                    arg.Filters.Add(new DataParameter("FineValiditaNulla", nameof(Anagrafiche.AnagraficaArticoliEntity.FineValidita),
                        Magazzino.TablesName.MAGAnagraficaArticoli, DataType.Date, Operator.Equal, null));
                }
            }
        }
        /// <summary>
        /// Set per la property TipoCliFor su browse contoContabile
        /// </summary>
        /// <param name="arg"></param>
        private void RigheDocumento_ContoContabile_BrowserFilter(BrowserFilterArg arg)
        {
            // Only accounts whose TipoCliFor equals TipoControparte.Nessuno are offered. No table
            // name is given, so the column is not qualified.
            arg.Filters.Add(new DataParameter("TipoCliFor", "TipoCliFor", null,
                                       DataType.Int, Operator.Equal, TipoControparte.Nessuno));

            // When date validity is enabled, the account must also still be valid on the
            // registration date or have no end of validity. The pattern names TipoCliFor, so the
            // parameter above has to keep that name.
            if (Entity.Impostazioni.AbilitaGestioneDateValidita)
            {
                // A non-empty pattern gets the clause with a leading AND. Otherwise the clause is
                // appended to whatever empty or whitespace value is there.
                if (!String.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    arg.Filters.ForceWherePattern += "AND TipoCliFor AND (FineValiditaData OR FineValiditaNulla) ";
                else
                    arg.Filters.ForceWherePattern += "TipoCliFor AND (FineValiditaData OR FineValiditaNulla) ";

                // Accounts pass when their FineValidita in STDPianoDeiConti is on or after the
                // document's registration date.
                arg.Filters.Add(new DataParameter("FineValiditaData", nameof(PianoDeiConti.FineValidita),
                    Magazzino.TablesName.STDPianoDeiConti, DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                // Accounts with no FineValidita are also accepted, through the OR in the pattern.
                arg.Filters.Add(new DataParameter("FineValiditaNulla", nameof(PianoDeiConti.FineValidita),
                    Magazzino.TablesName.STDPianoDeiConti, DataType.Date, Operator.Equal, null));
            }
        }
        /// <summary>
        /// Set per la property proprietà listini pubblici e listini anagrafici 
        /// </summary>
        /// <param name="arg"></param>
        private void RigheDocumento_Listino_BrowserFilter(BrowserFilterArg arg)
        {
            // The pattern is assigned rather than appended, replacing any earlier one. A list
            // qualifies when it is of the company kind, or of the party kind and belonging to this
            // party, and its VAT-inclusion flag matches. The currency clauses below are then
            // appended with AND.
            arg.Filters.ForceWherePattern = "(TipoListinoAziendale OR (TipoListinoAnagrafico AND IdAnagrafica )) AND Ivato ";

            // For a supplier, the party kind is Fornitore and the company kind is Acquisto. For
            // any other party, the kinds are Anagrafico and Ufficiale.
            if (Entity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
            {
                arg.Filters.Add(new DataParameter("TipoListinoAnagrafico", "TipoListino",
                    null, DataType.Int, Operator.Equal, TipoListino.Fornitore));
                arg.Filters.Add(new DataParameter("TipoListinoAziendale", "TipoListino",
                    null, DataType.Int, Operator.Equal, TipoListino.Acquisto));
            }
            else
            {
                arg.Filters.Add(new DataParameter("TipoListinoAnagrafico", "TipoListino",
                    null, DataType.Int, Operator.Equal, TipoListino.Anagrafico));
                arg.Filters.Add(new DataParameter("TipoListinoAziendale", "TipoListino",
                    null, DataType.Int, Operator.Equal, TipoListino.Ufficiale));
            }

            // The party filter uses the document's IdAnagrafica. In the pattern it applies only to
            // the party-kind branch, so company lists are never narrowed by party.
            arg.Filters.Add(new DataParameter(nameof(Listini.ListinoEntity.IdAnagrafica), nameof(Listini.ListinoEntity.IdAnagrafica),
                null, DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            // Only lists whose Ivato flag equals the document's ValoreUnitarioIvato are shown, so
            // list prices and the document's unit values agree on whether VAT is included.
            arg.Filters.Add(new DataParameter(nameof(Listini.ListinoEntity.Ivato), nameof(Listini.ListinoEntity.Ivato),
                null, DataType.Boolean, Operator.Equal, Entity.ValoreUnitarioIvato));

            // When the document currency differs from the base currency, the currency clause
            // depends on the party type. Otherwise, lists in the document currency are required.
            if (Entity.Divisa != Entity.ValutaBase.Divisa)
            {
                if (Entity.TipologiaAnagrafica == TipoAnagrafica.Fornitore)
                {
                    // The current row decides which source holds CodDivisa. With no current row or
                    // a Predefinito list type, STDListinoTesta is used; otherwise
                    // STDViewListiniTestaFornitore is used. In both cases the list must be in the
                    // document currency.
                    RigaDocumentoOperativo oRiga = RigheDocumento.CurrentItem as RigaDocumentoOperativo;
                    if (oRiga == null || oRiga.TipoListino == TipoListino.Predefinito)
                    {
                        arg.Filters.ForceWherePattern += "AND DivisaDocumento";
                        arg.Filters.Add(new DataParameter("DivisaDocumento", "CodDivisa", "STDListinoTesta", DataType.String, Operator.Equal, Entity.Divisa));
                    }
                    else
                    {
                        arg.Filters.ForceWherePattern += "AND DivisaDocumento";
                        arg.Filters.Add(new DataParameter("DivisaDocumento", "CodDivisa", "STDViewListiniTestaFornitore", DataType.String, Operator.Equal, Entity.Divisa));
                    }
                }
                else
                {
                    // Customer-side lists pass when they are in the document currency, or in the
                    // company currency with ConvertiDocumentoInValuta set. For example, a USD
                    // document with EUR base currency offers USD lists and EUR lists flagged for
                    // conversion.
                    arg.Filters.ForceWherePattern += "AND (DivisaDocumento OR (DivisaAzienda AND FlagConversione))";
                    arg.Filters.Add(new DataParameter("DivisaDocumento", "CodDivisa", "STDListinoTesta", DataType.String, Operator.Equal, Entity.Divisa));
                    arg.Filters.Add(new DataParameter("DivisaAzienda", "CodDivisa", "STDListinoTesta", DataType.String, Operator.Equal, Entity.ValutaBase.Divisa));
                    arg.Filters.Add(new DataParameter("FlagConversione", nameof(Listini.ListinoEntity.ConvertiDocumentoInValuta), "STDListinoTesta", DataType.Boolean, Operator.Equal, true));
                }
            }
            else
            {
                // When both currencies are the same, only lists in the document currency are
                // shown.
                arg.Filters.ForceWherePattern += "AND CodDivisa";
                arg.Filters.Add(new DataParameter("CodDivisa", "CodDivisa", null,
                    DataType.String, Operator.Equal, Entity.Divisa));
            }
        }

        /// <summary>
        /// Receives the row and its previous quantity. All recalculation is skipped when
        /// Entity.RestSource is "calcolatotali", and for row types other than the seven
        /// article-like ones listed. The analytic propagation at the end runs in every case.
        /// </summary>
        protected virtual void OnDataSlaveChanged_Qta(RigaDocumentoOperativo riga, decimal oldValue)
        {
            //se và ricalcolata la riga
            if (Entity.RestSource != "calcolatotali")
            {
                //questa richiesta hoa senso per una situazione anomala come l'accodamento di righe lcuna di una distinta base che
                //molto probabilmente non è corretta da un punto di vista del dominio gestionale. Va considerata parte della normale gestione
                //dei documenti)

                if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.DistintaBase
                    || riga.TipoRiga == TipoRigaDocumento.ProduzioneAutomatica || riga.TipoRiga == TipoRigaDocumento.Kit
                    || riga.TipoRiga == TipoRigaDocumento.KitProduzione || riga.TipoRiga == TipoRigaDocumento.KitManuale
                    || riga.TipoRiga == TipoRigaDocumento.ArticoloPadre)
                {
                    // Weights and packages are refreshed only for these four types, and only when
                    // the row has an article code. Kit, KitProduzione and ArticoloPadre rows skip
                    // this step.
                    if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.DistintaBase
                    || riga.TipoRiga == TipoRigaDocumento.KitManuale || riga.TipoRiga == TipoRigaDocumento.ProduzioneAutomatica)
                    {
                        if (!string.IsNullOrWhiteSpace(riga.Articolo))
                        {
                            ImpostaPesiColliArticolo(riga);
                        }
                    }

                    // Serial-number rows accept only whole quantities. For example, 2.5 % 1 is
                    // 0.5, so a warning is shown and Quantita goes back to oldValue. The base
                    // quantity below is then computed from the restored value.
                    if (riga.GestitoMatricole && riga.Quantita % 1 != 0)
                    {
                        var messageList = new MessageList();
                        messageList.Add(new MessageItem("Ammesse solo quantità intere", -1, nameof(riga.Quantita), MessageType.Warning));
                        ClientCommand.ShowUserMessage(new TextItem("Articolo gestito a matricole: ", -1), messageList);
                        //annullo la quantità
                        riga.Quantita = oldValue;
                    }

                    //calcolo la quantità base , ovvero la quantità nell'unità di misura base               
                    riga.QuantitaBase = ProdottiBase.ArrotondaQuantita(riga.Quantita * riga.FattoreConversione);

                    // Proforma documents, sales or purchase, only recompute the row totals from
                    // the prices already on the row, without looking them up again.
                    if (Entity.TipoDocumento == TipologiaDocumento.FatturaProforma || Entity.TipoDocumento == TipologiaDocumento.ProformaAcquisto)
                    {
                        Entity.CalcolaTotaliRiga(
                            riga,
                            Entity.CambioDocumentoEDI,
                            Entity.Impostazioni.NoScontoSuOmaggio,
                            Entity.TipoDocumento,
                            Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), Entity.ValoreUnitarioIvato,
                            Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI,
                            Entity.Impostazioni.TipoScontoListino,
                            Entity.Impostazioni.ScontoAValoreUnitario);
                    }
                    else
                    {
                        ////non devo recuperare i prezzi se riga importata e non da ricalcolare
                        if (riga.RigaImportata && !Entity.RicalcolaValoriRigheImportate)
                        {
                            // Imported rows keep their prices unless RicalcolaValoriRigheImportate
                            // is set; only their totals follow the new quantity.
                            Entity.CalcolaTotaliRiga(
                            riga,
                            Entity.CambioDocumentoEDI,
                            Entity.Impostazioni.NoScontoSuOmaggio,
                            Entity.TipoDocumento,
                            Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), Entity.ValoreUnitarioIvato,
                            Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI,
                            Entity.Impostazioni.TipoScontoListino,
                            Entity.Impostazioni.ScontoAValoreUnitario);
                        }
                        ////richiedo eventuali nuovi prezzi se collegati a un listino                        
                        else if (riga.IdListino != 0)
                        {
                            // Rows linked to a price list ask the server for prices again. The new
                            // prices are applied only when a quantity scale is in use, since only
                            // then can the price change with the quantity. The totals are
                            // recomputed either way.
                            var prezzi = AlbeTorOperativo.GetPrezziScontiProdottoRigaDocumento(mServerCommand.AlbeTor, Entity, riga);
                            if (prezzi.UsaScalaQuantita || prezzi.UsaScalaQuantitaAcquisto)
                            {
                                Entity.SetPrezziArticolo(riga, prezzi);
                            }

                            Entity.CalcolaTotaliRiga(
                            riga,
                            Entity.CambioDocumentoEDI,
                            Entity.Impostazioni.NoScontoSuOmaggio,
                            Entity.TipoDocumento,
                            Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), Entity.ValoreUnitarioIvato,
                            Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI,
                            Entity.Impostazioni.TipoScontoListino,
                            Entity.Impostazioni.ScontoAValoreUnitario);
                        }
                        else
                        {
                            // Rows with no price list keep their current prices and only get new
                            // totals.
                            Entity.CalcolaTotaliRiga(
                            riga,
                            Entity.CambioDocumentoEDI,
                            Entity.Impostazioni.NoScontoSuOmaggio,
                            Entity.TipoDocumento,
                            Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva), Entity.ValoreUnitarioIvato,
                            Entity.QuadraImpostaInValuta, Entity.DettaglioAgentiEDI,
                            Entity.Impostazioni.TipoScontoListino,
                            Entity.Impostazioni.ScontoAValoreUnitario);
                        }
                    }

                    if (riga.SoggettoRAEE)
                    {
                        // For RAEE rows, the RAEE quantity tied to this IdRiga is updated to the
                        // new quantity.
                        Entity.SetQuantitaRaee(riga.IdRiga, riga.Quantita);
                    }

                    //se non è stata la quantità di una riga collegata alla distinta base, ma di una riga promo sconto merce per cui sono state aggiunete
                    //le omogenee proposte dal server riga senza prezzo, ricalcolo anche la quantità le quantità delle righe filles sconto merce
                    if (!Entity.IsRigaCollegataDistintaBase(riga) && riga.TipoRiga == TipoRigaDocumento.Articolo
                               && riga.IdPromozione != 0 && riga.QuantitaTotale != 0m && riga.QuantitaPagata != 0m)
                    {
                        // Looks for the free-goods child linked through RigaCollegata. With
                        // PromozioniScontoMerce off, the child is a DistintaBase row. With it on,
                        // the child is an Articolo row with Sconto1 at 100. Only the first match
                        // is used.
                        var rigaOmaggioFiglia = Entity.GetRigheDocumento<RigaDocumentoOperativo>().FirstOrDefault(a =>
                            a.RigaCollegata == riga.IdRiga &&
                            ((a.TipoRiga == TipoRigaDocumento.DistintaBase && !Entity.Impostazioni.PromozioniScontoMerce) ||
                             (a.TipoRiga == TipoRigaDocumento.Articolo && a.Sconto1 == 100m && Entity.Impostazioni.PromozioniScontoMerce)
                            ));

                        // When the child exists, its promotion values and totals are updated
                        // inside RunWithoutNotification.
                        if (rigaOmaggioFiglia != null)
                            RunWithoutNotification(() =>
                            {
                                Entity.ImpostaValoriRighePromozione(riga, rigaOmaggioFiglia);

                                // A child already marked Deleted gets its promotion values but no
                                // new totals.
                                if ((rigaOmaggioFiglia as IUpdatableEntity).State != EntityState.Deleted)
                                {
                                    Entity.CalcolaTotaliRiga(
                                       rigaOmaggioFiglia,
                                   Entity.CambioDocumentoEDI,
                                       Entity.Impostazioni.NoScontoSuOmaggio,
                                       Entity.TipoDocumento,
                                       Entity.CastellettoIvaEDI.LeggiAliquotaIva(rigaOmaggioFiglia.Iva),
                                       Entity.ValoreUnitarioIvato,
                                       Entity.QuadraImpostaInValuta,
                                       Entity.DettaglioAgentiEDI,
                                       Entity.Impostazioni.TipoScontoListino,
                                       Entity.Impostazioni.ScontoAValoreUnitario);
                                }
                            });
                        // se la riga figlia non esiste in elenco la ricreo e la contabilizzo
                        else if (riga.Quantita >= riga.QuantitaTotale)
                        {
                            // With no child, one is created only when the quantity reaches
                            // QuantitaTotale. For example, with QuantitaTotale 12, a quantity of
                            // 12 creates it and 10 does not. It is inserted at NumeroRiga + 1,
                            // just after the parent.
                            rigaOmaggioFiglia = (RigaDocumentoOperativo)Entity.GetRigheDocumento<RigaDocumentoOperativo>().CreateRow();
                            Entity.GetRigheDocumento<RigaDocumentoOperativo>().Add(rigaOmaggioFiglia, riga.NumeroRiga + 1);
                            RunWithoutNotification(() =>
                            {
                                Entity.InserisciRigaOmaggio(riga, rigaOmaggioFiglia);
                                Entity.CalcolaTotaliRiga(
                                    rigaOmaggioFiglia,
                                    Entity.CambioDocumentoEDI,
                                    Entity.Impostazioni.NoScontoSuOmaggio,
                                    Entity.TipoDocumento,
                                    Entity.CastellettoIvaEDI.LeggiAliquotaIva(rigaOmaggioFiglia.Iva),
                                    Entity.ValoreUnitarioIvato,
                                    Entity.QuadraImpostaInValuta,
                                    Entity.DettaglioAgentiEDI,
                                    Entity.Impostazioni.TipoScontoListino,
                                    Entity.Impostazioni.ScontoAValoreUnitario);
                            });
                        }

                        // Whether the child was found or just created, it gets the free-goods
                        // causale from the EDI properties when one is set. The causale's flags are
                        // read from the server and copied onto the child.
                        if (rigaOmaggioFiglia != null && Entity.ProprietaEDI != null && !string.IsNullOrEmpty(Entity.ProprietaEDI.CausaleOmaggi))
                        {
                            var causale = AlbeTorCommon.GetCausaliMagazzino(mServerCommand.AlbeTor, Entity.ProprietaEDI.CausaleOmaggi);
                            rigaOmaggioFiglia.Causale1 = Entity.ProprietaEDI.CausaleOmaggi;
                            rigaOmaggioFiglia.Causale1_FlagQtaDisponibile = causale.FlagQtaDisponibile;
                            rigaOmaggioFiglia.Causale1_MovimentoDaDepositoADeposito = causale.MovimentoDaDepositoADeposito;
                            rigaOmaggioFiglia.Causale1_MovimentoAValore = causale.MovimentoAValore;
                        }

                        // The parent's totals are recomputed last, after its child has been
                        // updated.
                        Entity.CalcolaTotaliRiga(
                          riga,
                          Entity.CambioDocumentoEDI,
                          Entity.Impostazioni.NoScontoSuOmaggio,
                          Entity.TipoDocumento,
                          Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva),
                           Entity.ValoreUnitarioIvato,
                           Entity.QuadraImpostaInValuta,
                           Entity.DettaglioAgentiEDI,
                           Entity.Impostazioni.TipoScontoListino,
                           Entity.Impostazioni.ScontoAValoreUnitario);
                    }
                }
            }

            // Runs even when the recalculation above was skipped.
            OnDataSlaveChanged_RigheDocumento_Qta(riga);
        }

        /// <summary>
        /// Copies the row quantity to the analytic movements (Com and Cdc). It does so only when
        /// exactly one analytic row is linked to the document row through LinkIdRiga and the
        /// movement is not manual. With zero or several linked rows, nothing changes.
        /// </summary>
        private void OnDataSlaveChanged_RigheDocumento_Qta(RigaDocumentoOperativo riga)
        {
            //propago la quantità sulle analitiche
            if (Entity.GetMovimentoAnaliticoCom() != null
                && Entity.GetMovimentoAnaliticoCom().Righe.Count(r => r.LinkIdRiga == riga.IdRiga) == 1)
            {
                // The inner check counts the linked rows again, so the same single-row condition
                // holds twice for Com.
                var movAna = Entity.GetMovimentoAnaliticoCom();
                //propago la quantita sulle analitiche solo se non è stata fatta al volo una modifica o non sono manuali e ho una riga
                if (!movAna.Testa.MovimentoManuale && movAna.Righe.Where(r => r.LinkIdRiga == riga.IdRiga).Count() == 1)
                {
                    movAna.Righe.First(r => r.LinkIdRiga == riga.IdRiga).Quantita = riga.Quantita;
                }
            }

            // The Cdc movement follows the same rules as Com, without the repeated count.
            if (Entity.GetMovimentoAnaliticoCdc() != null
                && Entity.GetMovimentoAnaliticoCdc().Righe.Count(r => r.LinkIdRiga == riga.IdRiga) == 1)
            {
                var movAna = Entity.GetMovimentoAnaliticoCdc();
                //propago la quantita sulle analitiche solo se non è stata fatta al volo una modifica o non sono manuali e ho una riga
                if (!movAna.Testa.MovimentoManuale)
                {
                    movAna.Righe.First(r => r.LinkIdRiga == riga.IdRiga).Quantita = riga.Quantita;
                }
            }
        }

        /// <summary>
        /// Receives the row after its type has changed, along with the previous type.
        /// </summary>
        protected virtual void OnDataSlaveChanged_TipoRiga(RigaDocumentoOperativo riga, TipoRigaDocumento oldTipoRiga)
        {
            // eseguo l'inizializzazione per sconto merce
            if (riga.TipoRiga == TipoRigaDocumento.Articolo || riga.TipoRiga == TipoRigaDocumento.DistintaBase
                || riga.TipoRiga == TipoRigaDocumento.ProduzioneAutomatica)
                riga.Descrizione = string.Empty;

            // The row is cleared only on a real change from a type that was already set. The first
            // assignment from Nessuno keeps the row's data.
            if (riga.TipoRiga != oldTipoRiga && oldTipoRiga != TipoRigaDocumento.Nessuno)
                SvuotaRigaDocumento(riga);

            // Deposit causali follow the new type only when the Magazzino module is licensed.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Magazzino))
            {
                Entity.SetCausaliDepositoDaTipoRiga(riga);
            }

            // The product and price list browse views are then set for the new type.
            ImpostaViewNameProdotto(riga);
            ImpostaViewNameListino(riga);

            // Rows that become ArticoloPadre have their accrual and deferral information reset.
            if (riga.TipoRiga == TipoRigaDocumento.ArticoloPadre)
            {
                Entity.ResetInfoRateiRisconti(riga);
            }
        }
    }
}
