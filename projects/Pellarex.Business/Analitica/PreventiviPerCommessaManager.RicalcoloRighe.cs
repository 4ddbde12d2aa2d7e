/*
 * Keeps the analytic rows of a job quote consistent with its SAL rows and works out default unit
 * cost and revenue prices for them. Row prices are recalculated by re-running the
 * valuation-criterion handlers for each row. Browser filters and before-open and before-delete
 * handlers block edits once the quote is Confermato or Definitivo. Price lookups go through
 * AlbeTorCommon using mServerCommand.AlbeTor. All methods read and change the shared Entity, and
 * SAL changes end with Entity.CalcolaTotali so the totals follow each accepted change.
 */
using Pellarex.Enum;
using System;
using Pellarex.EstroAF.Factories;
using System.Linq;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    public partial class PreventiviPerCommessaManager : PreventivazioneManagerBase
    {
        /// <summary>
        /// Runs when a row's IdSAL changes and accepts the new value only if some row in
        /// Entity.RigheSAL has that IdRiga; otherwise the previous value is put back. Whichever
        /// branch runs, the linked automatic revenue row is then aligned with the row's final
        /// IdSAL.
        /// </summary>
        protected override void OnDataSlaveChanged_IdSAL(RigaMovimentoAnaliticoPreventivo currentRow, object oldValue)
        {
            // Verifico se il SAL utilizzato è esistente nel Preventivo
            if (Entity.RigheSAL.Where(a => a.IdRiga == currentRow.IdSAL).Count() == 0)
            {
                // The cast means oldValue must hold a boxed int; the row goes back to its previous
                // SAL and the totals are not recalculated.
                currentRow.IdSAL = (int)oldValue;
            }
            else
            {
                //aggiorna descrizione riga preventivo
                RigaPreventivoSAL rigaSAL = Entity.RigheSAL.Where(a => a.IdRiga == currentRow.IdSAL).FirstOrDefault();
                // The Count check above has already proven a match exists, so the lookups here and
                // on the next lines find the SAL row; a blank CodSottocommessa leaves the row's
                // own value unchanged.
                if (rigaSAL != null)
                    currentRow.DescrizioneSAL = rigaSAL.Descrizione;

                //Aggiorna sottocommessa
                if (!string.IsNullOrWhiteSpace(Entity.RigheSAL.Where(a => a.IdRiga == currentRow.IdSAL).FirstOrDefault().CodSottocommessa))
                    currentRow.CodSottocommessa = Entity.RigheSAL.Where(a => a.IdRiga == currentRow.IdSAL).FirstOrDefault().CodSottocommessa;

                // Totals are recomputed only when the new SAL was accepted.
                Entity.CalcolaTotali();
            }

            // This part runs after both branches, so on a rejected change the revenue row receives
            // the restored IdSAL rather than the rejected one.
            RigaMovimentoAnaliticoPreventivoManodopera rigaManodopera = currentRow as RigaMovimentoAnaliticoPreventivoManodopera;
            // Both the Commesse module licence and the quote's GeneraRigaRicavoAutoDaManodopera
            // flag are needed; only labour rows have a linked revenue row.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse) && Entity.GeneraRigaRicavoAutoDaManodopera)
            {
                if (rigaManodopera != null)
                {
                    // Only the first automatic revenue row whose IdRigaManodoperaLink equals this
                    // labour row's IdRiga is updated; revenue rows entered by hand keep their own
                    // SAL.
                    RigaMovimentoAnaliticoPreventivoGenericoRicavo rigaRicavo = Entity.RighePreventivoGenericoRicavo.FirstOrDefault(a => a.IdRigaManodoperaLink == currentRow.IdRiga && a.RigaAutomatica);
                    if (rigaRicavo != null)
                        rigaRicavo.IdSAL = currentRow.IdSAL;
                }
            }
        }

        /// <summary>
        /// Uses the DataPrevistaConsegna of the row's SAL as the valuation date and falls back to
        /// the base date in every other case. For example, a row with IdSAL 3 whose SAL has a
        /// delivery date gets that date, while a row whose SAL has DBHelper's null date, or whose
        /// IdSAL matches no SAL row, gets the base date.
        /// </summary>
        protected override DateTime GetDataValutazione(RigaMovimentoAnaliticoPreventivo currentRow)
        {
            if (Entity.RigheSAL.Count > 0)
            {
                if (Entity.RigheSAL.Where(a => a.IdRiga == currentRow.IdSAL).Count() > 0)
                {
                    DateTime dataConsegna = Entity.RigheSAL.Where(a => a.IdRiga == currentRow.IdSAL).FirstOrDefault().DataPrevistaConsegna;
                    if (!DBHelper.IsNullDate(dataConsegna))
                        return dataConsegna;
                    else
                        return base.GetDataValutazione(currentRow);
                }
                else
                    return base.GetDataValutazione(currentRow);
            }
            else
                return base.GetDataValutazione(currentRow);
        }

        /// <summary>
        /// Asks AlbeTorCommon for a price as on an OrdinePreventivo for the given supplier and
        /// currency, honouring the quote's PreventivoIvato flag. criterioValorizzazione is routed
        /// by article type. With tipoArticolo Articolo and criterion 2, TipoPrezzoProdotto is 2 and
        /// TipoPrezzoLavorazione is 0. With LavorazioneAcquisto it is the reverse. Any other type
        /// sends 0 for both.
        /// </summary>
        protected override decimal GetDefaultValoreUnitarioCosto(string categoriaMerceologica, DateTime dataRegistrazione, string codiceProdotto, decimal quantita, string unitaMisura, decimal fattoreConversione, Cambio cambio, short criterioValorizzazione, int idAnagraficaFornitore, TipoArticolo tipoArticolo, decimal idRiga)
        {
            ObreRaFactory factory = this.mServerCommand.AlbeTor;

            PrezziScontiProdottoRigaDocumento prezzi = AlbeTorCommon.GetPrezziScontiProdotto(
                factory,
                categoriaMerceologica,
                dataRegistrazione,
                codiceProdotto,
                quantita,
                unitaMisura,
                fattoreConversione,
                TipologiaDocumento.OrdinePreventivo,
                tipoArticolo,
                (TipoPrezzoProdotto)(tipoArticolo == Pellarex.Enum.TipoArticolo.Articolo || tipoArticolo == Pellarex.Enum.TipoArticolo.ProdottoFinito ? criterioValorizzazione : 0),
                (TipoPrezzoLavorazione)(tipoArticolo == Pellarex.Enum.TipoArticolo.LavorazioneAcquisto || tipoArticolo == Pellarex.Enum.TipoArticolo.LavorazioneVendita ? criterioValorizzazione : 0),
                idAnagraficaFornitore,
                cambio,
                Entity.PreventivoIvato);

            // A price result that is not valid becomes 0, and that 0 still goes through
            // ApplicaImposta like any other value.
            decimal valoreUnitarioCosto = prezzi.IsValid ? prezzi.ValoreUnitario : 0;

            // ApplicaImposta receives idRiga so the tax treatment can depend on the specific row.
            return this.ApplicaImposta(valoreUnitarioCosto, tipoArticolo, idRiga);
        }

        /// <summary>
        /// Revenue counterpart of the cost lookup, with the same routing of criterioValorizzazione
        /// by article type. The customer is taken from the quote's TipoAnagrafica and IdAnagrafica,
        /// and the arguments use a different order from the cost call, with PreventivoIvato before
        /// cambio.
        /// </summary>
        protected override decimal GetDefaultValoreUnitarioRicavo(string categoriaMerceologica, DateTime dataRegistrazione, string codiceProdotto, decimal quantita, string unitaMisura, decimal fattoreConversione, Cambio cambio, short criterioValorizzazione, int idAnagrafica, Pellarex.Enum.TipoArticolo tipoArticolo, decimal idRiga)
        {
            ObreRaFactory factory = this.mServerCommand.AlbeTor;

            PrezziScontiProdottoRigaDocumento prezzi = AlbeTorCommon.GetPrezziScontiProdotto(
                factory,
                categoriaMerceologica,
                dataRegistrazione,
                codiceProdotto,
                quantita,
                unitaMisura,
                fattoreConversione,
                TipologiaDocumento.OrdinePreventivo,
                tipoArticolo,
                (TipoPrezzoProdotto)(tipoArticolo == Pellarex.Enum.TipoArticolo.Articolo || tipoArticolo == Pellarex.Enum.TipoArticolo.ProdottoFinito ? criterioValorizzazione : 0),
                (TipoPrezzoLavorazione)(tipoArticolo == Pellarex.Enum.TipoArticolo.LavorazioneAcquisto || tipoArticolo == Pellarex.Enum.TipoArticolo.LavorazioneVendita ? criterioValorizzazione : 0),
                this.Entity.TipoAnagrafica,
                this.Entity.IdAnagrafica,
                this.Entity.PreventivoIvato,
                cambio);

            // As in the cost lookup, an invalid price becomes 0 before ApplicaImposta.
            decimal valoreUnitarioCosto = prezzi.IsValid ? prezzi.ValoreUnitario : 0;

            return this.ApplicaImposta(valoreUnitarioCosto, tipoArticolo, idRiga);
        }

        /// <summary>
        /// Re-prices the cost rows by re-running the valuation-criterion handler for each row, in
        /// this order: materials, MatRilev materials, services, then external processing. Each row
        /// gets a fresh master-data lookup, so the cost is one lookup per row, and an empty list is
        /// simply skipped.
        /// </summary>
        public virtual void EseguiRicalcoloRighe()
        {
            if (Entity.RighePreventivoMaterialiCosto.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoPreventivo riga in Entity.RighePreventivoMaterialiCosto)
                {
                    // The article is reloaded from riga.Articolo so the handler values the row
                    // with current product data.
                    ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
                    OnDataSlaveChanged_CriterioValorizzazioneMateriale(riga, articolo);
                }
                    
            }

            if(Entity.RighePreventivoMatRilevCosto.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoPreventivo riga in Entity.RighePreventivoMatRilevCosto)
                {
                    ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
                    // MatRilev cost rows share the material handler with ordinary material rows.
                    OnDataSlaveChanged_CriterioValorizzazioneMateriale(riga, articolo);
                }
            }

            if (Entity.RighePreventivoServiziCosto.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoPreventivo riga in Entity.RighePreventivoServiziCosto)
                {
                    ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
                    OnDataSlaveChanged_CriterioValorizzazioneServizio(riga, articolo);
                }
            }

            if (Entity.RighePreventivoLavEstCosto.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoPreventivo riga in Entity.RighePreventivoLavEstCosto)
                {
                    // External-processing rows are resolved through AnagraficaLavorazioni rather
                    // than Articolo and use the processing handler.
                    ProdottiLavorazioni lavorazione = AlbeTorCommon.GetProdottiLavorazioni(mServerCommand.AlbeTor, riga.AnagraficaLavorazioni);
                    OnDataSlaveChanged_CriterioValorizzazioneLavorazioneEsterna(riga, lavorazione);
                }
            }
        }

        /// <summary>
        /// Revenue counterpart of EseguiRicalcoloRighe, using the same list order and the same
        /// per-row lookups but the revenue-side handlers.
        /// </summary>
        public virtual void EseguiRicalcoloRigheRicavo()
        {
            if (Entity.RighePreventivoMaterialiRicavo.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoPreventivo riga in Entity.RighePreventivoMaterialiRicavo)
                {
                    ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
                    OnDataSlaveChanged_CriterioValorizzazioneMaterialeRicavo(riga, articolo);
                }

            }

            if (Entity.RighePreventivoMatRilevRicavo.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoPreventivo riga in Entity.RighePreventivoMatRilevRicavo)
                {
                    ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
                    // MatRilev revenue rows share the material revenue handler.
                    OnDataSlaveChanged_CriterioValorizzazioneMaterialeRicavo(riga, articolo);
                }
            }

            if (Entity.RighePreventivoServiziRicavo.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoPreventivo riga in Entity.RighePreventivoServiziRicavo)
                {
                    ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
                    OnDataSlaveChanged_CriterioValorizzazioneServizioRicavo(riga, articolo);
                }
            }

            if (Entity.RighePreventivoLavEstRicavo.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoPreventivo riga in Entity.RighePreventivoLavEstRicavo)
                {
                    // As on the cost side, revenue external-processing rows are looked up by
                    // AnagraficaLavorazioni.
                    ProdottiLavorazioni lavorazione = AlbeTorCommon.GetProdottiLavorazioni(mServerCommand.AlbeTor, riga.AnagraficaLavorazioni);
                    OnDataSlaveChanged_CriterioValorizzazioneLavorazioneEsternaRicavo(riga, lavorazione);
                }
            }
        }

        public virtual void EseguiRicalcoloQtaRighe()
        {
            if (Entity.RighePreventivoMaterialiCosto.Count > 0)
            {
                foreach (RigaMovimentoAnaliticoPreventivo riga in Entity.RighePreventivoMaterialiCosto)
                {
                    ProdottiOperativi articolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
                }

                foreach (RigaMovimentoAnaliticoPreventivo riga in Entity.RighePreventivoServiziCosto)
                {
                    ProdottiOperativi articolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
                }

                foreach (RigaMovimentoAnaliticoPreventivo riga in Entity.RighePreventivoMatRilevCosto)
                {
                    ProdottiOperativi articolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
                }

                foreach (RigaMovimentoAnaliticoPreventivo riga in Entity.RighePreventivoLavIntCosto)
                {
                    ProdottiOperativi articolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
                }

                foreach (RigaMovimentoAnaliticoPreventivo riga in Entity.RighePreventivoLavEstCosto)
                {
                    ProdottiOperativi articolo = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, riga.Articolo);
                }
            }
            int forzaPrezziLav = Entity.RighePreventivoLavEstCosto.Count;
        }

        /// <summary>
        /// Limits the intent-declaration browser to the quote's TipoAnagrafica and, when
        /// IdAnagrafica is not 0, to that party. A declaration is shown if it is not annulled, or
        /// if it is annulled with a DataAnnullamento after the quote's DataRegistrazione. So a
        /// declaration annulled the day after registration is listed, while one annulled on the
        /// registration day or earlier is hidden.
        /// </summary>
        private void DichiarazioneIntenti_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.IdAnagrafica != 0)
                arg.Filters.Add(new DataParameter("IdAnagrafica", "IdAnagrafica", "STDDichiarazioniIntento", DataType.Int, Operator.Equal, Entity.IdAnagrafica));
            DateTime dataAnnullamento = DBHelper.NullDateValue;
            dataAnnullamento = Entity.DataRegistrazione;
            // The names of the DataParameter filters, such as TipoAnagrafica and
            // DichiarazioneAnnullataNO, are what ForceWherePattern refers to below, so renaming
            // one requires changing the pattern too.
            arg.Filters.Add(new DataParameter("TipoAnagrafica", "TipoAnagrafica", "STDDichiarazioniIntento", DataType.Int, Operator.Equal, Entity.TipoAnagrafica));
            arg.Filters.Add(new DataParameter("DichiarazioneAnnullataNO", "Annullata", "STDDichiarazioniIntento", DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("DichiarazioneAnnullataSI", "Annullata", "STDDichiarazioniIntento", DataType.Boolean, Operator.Equal, true));
            arg.Filters.Add(new DataParameter("DataAnnullamento", "DataAnnullamento", "STDDichiarazioniIntento", DataType.Date, Operator.Greater, dataAnnullamento));
            // The IdAnagrafica term appears in the pattern only when that filter was added above;
            // the text is appended to any pattern the arg already holds.
            if (Entity.IdAnagrafica != 0)
                arg.Filters.ForceWherePattern += "IdAnagrafica AND TipoAnagrafica AND (DichiarazioneAnnullataNO OR (DichiarazioneAnnullataSI AND DataAnnullamento))";
            else
                arg.Filters.ForceWherePattern += "TipoAnagrafica AND (DichiarazioneAnnullataNO OR (DichiarazioneAnnullataSI AND DataAnnullamento))";
        }

        /// <summary>
        /// When validity-date handling is enabled, the customer browser lists only customers whose
        /// FineValidita is on or after the quote's DataRegistrazione or is empty. CRM quotes read
        /// CRMAnagraficaClienti, and all others read STDAnagraficaClienti.
        /// </summary>
        private void IdAnagrafica_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaGestioneDateValidita == true)
            {
                string anagrafica = "STDAnagraficaClienti";
                if (Entity.TipoAnagrafica == Pellarex.Enum.TipoAnagrafica.CRM)
                    anagrafica = "CRMAnagraficaClienti";

                // Here the pattern is assigned rather than appended, so it replaces any earlier
                // pattern on this arg.
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", anagrafica, DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", anagrafica, DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Decides whether SAL selection may open for a generic revenue row. In a Confermato or
        /// Definitivo quote, a row that already has a SAL and is not a RigaRettifica is blocked.
        /// Automatic rows are blocked in every state. The state check runs first, so its message
        /// wins when both apply.
        /// </summary>
        protected void RigheMovimentoAnaliticoGenericoRicavo_SALCollegato_BeforeOpen(BeforeOpenArg arg)
        {
            RigaMovimentoAnaliticoPreventivoGenericoRicavo rigaGeneric = arg.CurrentItem as RigaMovimentoAnaliticoPreventivoGenericoRicavo;

            //inserisco il controllo per evitare alcune modifiche se il preventivo è definitivo/confermato
            if (Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato || Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo)
            {
                if (!rigaGeneric.RigaRettifica && rigaGeneric.IdSAL != 0)
                {
                    arg.CancelMessage = new TextItem("Impossibile modificare, il Preventivo è in stato Definitivo/Confermato.");
                    return;
                }
            }

            if(rigaGeneric.RigaAutomatica)
            {
                arg.CancelMessage = new TextItem("Impossibile modificare, la riga è stata aggiunta automaticamente dalla procedura.");
                return;
            }

            // The selection entity is given a new list built from the quote's current SAL rows to
            // choose from.
            PreventiviSelezioneSALEntity entity = mServerCommand.GetEntity<PreventiviSelezioneSALEntity>("PreventiviSelezioneSAL");
            entity.RigheSAL = new ObservableList<RigaPreventivoSAL>(Entity.RigheSAL.ToList());

            arg.InputEntity = entity;
        }

        /// <summary>
        /// Same gate as the generic revenue version but without the automatic-row check, so any row
        /// type reaching here may open while the quote is still editable.
        /// </summary>
        protected override void RigheMovimentoAnalitico_SALCollegato_BeforeOpen(BeforeOpenArg arg)
        {
            RigaMovimentoAnaliticoPreventivo rigaMovimento = arg.CurrentItem as RigaMovimentoAnaliticoPreventivo;

            //inserisco il controllo per evitare alcune modifiche se il preventivo è definitivo/confermato
            if (Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato || Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo)
            {
                if (!rigaMovimento.RigaRettifica && rigaMovimento.IdSAL != 0)
                {
                    arg.CancelMessage = new TextItem("Impossibile modificare, il Preventivo è in stato Definitivo/Confermato.");
                    return;
                }
            }

            PreventiviSelezioneSALEntity entity = mServerCommand.GetEntity<PreventiviSelezioneSALEntity>("PreventiviSelezioneSAL");
            entity.RigheSAL = new ObservableList<RigaPreventivoSAL>(Entity.RigheSAL.ToList());

            arg.InputEntity = entity;
        }

        /// <summary>
        /// The SAL row's tipology becomes read-only as soon as other rows are linked to that SAL,
        /// and is editable again when no linked rows remain.
        /// </summary>
        private void RigheSAL_CurrentPositionChanged(CurrentPositionArg arg)
        {
            RigaPreventivoSAL rigaSAL = arg.CurrentItem as RigaPreventivoSAL;
            RigheSAL_TipologiaPreventivo.IsReadOnly = EsistonoRigheCollegate(rigaSAL.IdRiga);
        }

        // Modifica per imeplementazione cancellazione righe collegate a quella cancellata da sal
        private void RigheSAL_AfterDelete(AfterDeleteArg arg)
        {
            // A SAL row that is deleted first takes its linked rows and its billing-plan detail
            // with it. Only then are the totals recomputed, so the removed amounts no longer
            // count. GestioneDettagliataRicavi is then re-evaluated against the reduced quote.
            if (arg.CurrentItem != null)
            {
                RigaPreventivoSAL rigaSAL = arg.CurrentItem as RigaPreventivoSAL;
                Entity.EliminaRigheCollegate(rigaSAL.IdRiga);
                Entity.CancellaDettagloPianoFatturazione(rigaSAL);

                Entity.CalcolaTotali();
                GestioneDettagliataRicavi.IsReadOnly = this.CheckModificaGestioneDettagliataRicavo();
            }
        }

        /// <summary>
        /// In a Confermato or Definitivo quote, only rows still in the Added state, which have not
        /// been saved yet, may be deleted. A current item that is not a RigaMovimentoAnalitico is
        /// refused too. In any other state, deletion is not restricted here.
        /// </summary>
        private void RigheMovimentoAnalitico_BeforeDelete(BeforeDeleteArg arg)
        {
            if (Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato || Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo)
            {
                RigaMovimentoAnalitico rigaAnalitico = arg.CurrentItem as RigaMovimentoAnalitico;

                if (rigaAnalitico != null)
                {
                    if (rigaAnalitico.State != EntityState.Added)
                    {
                        arg.CancelMessage = new TextItem("Impossibile cancellare, il Preventivo è in stato Definitivo/Confermato.");
                        return;
                    }
                }
                else
                {
                    arg.CancelMessage = new TextItem("Impossibile cancellare, il Preventivo è in stato Definitivo/Confermato.");
                    return;
                }
            }
        }

        /// <summary>
        /// In a Confermato or Definitivo quote this applies the same Added-only rule as the generic
        /// handler. In any other state it refuses to delete service revenue rows that have
        /// RigaAutomatica set. An automatic row still in the Added state can therefore be deleted
        /// only while the quote is Confermato or Definitivo.
        /// </summary>
        private void RigheMovimentoAnaliticoServizioRicavo_BeforeDelete(BeforeDeleteArg arg)
        {
            if (Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato || Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo)
            {
                RigaMovimentoAnaliticoPreventivoServiziRicavo rigaAnalitico = arg.CurrentItem as RigaMovimentoAnaliticoPreventivoServiziRicavo;

                if (rigaAnalitico != null)
                {
                    if (rigaAnalitico.State != EntityState.Added)
                    {
                        arg.CancelMessage = new TextItem("Impossibile cancellare, il Preventivo è in stato Definitivo/Confermato.");
                        return;
                    }
                }
                else
                {
                    arg.CancelMessage = new TextItem("Impossibile cancellare, il Preventivo è in stato Definitivo/Confermato.");
                    return;
                }
            }
            // Controllo aggiuntivo NON permettere la cancellazione delle righe che sono state aggiunte automaticamente
            else
            {
                var riga = (arg.CurrentItem as RigaMovimentoAnaliticoPreventivoServiziRicavo);
                if (riga.RigaAutomatica == true)
                {
                    arg.CancelMessage = new TextItem("Impossibile cancellare, la riga è stata aggiunta automaticamente dalla procedura.");
                    return;
                }
            }
        }

        /// <summary>
        /// Labour revenue counterpart of the service revenue rule, checking against the base
        /// preventivo row type: Added-only in Confermato or Definitivo, and no deletion of
        /// automatic rows otherwise.
        /// </summary>
        private void RigheMovimentoAnaliticoManodoperaRicavo_BeforeDelete(BeforeDeleteArg arg)
        {
            if (Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato || Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo)
            {
                RigaMovimentoAnaliticoPreventivo rigaAnalitico = arg.CurrentItem as RigaMovimentoAnaliticoPreventivo;

                if (rigaAnalitico != null)
                {
                    if (rigaAnalitico.State != EntityState.Added)
                    {
                        arg.CancelMessage = new TextItem("Impossibile cancellare, il Preventivo è in stato Definitivo/Confermato.");
                        return;
                    }
                }
                else
                {
                    arg.CancelMessage = new TextItem("Impossibile cancellare, il Preventivo è in stato Definitivo/Confermato.");
                    return;
                }
            }
            // Controllo aggiuntivo NON permettere la cancellazione delle righe che sono state aggiunte automaticamente
            else
            {
                var riga = (arg.CurrentItem as RigaMovimentoAnaliticoPreventivo);
                if (riga.RigaAutomatica == true)
                {
                    arg.CancelMessage = new TextItem("Impossibile cancellare, la riga è stata aggiunta automaticamente dalla procedura.");
                    return;
                }
            }
        }
    }
}
