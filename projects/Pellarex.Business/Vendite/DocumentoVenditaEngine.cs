/*
 * Manages sales documents (offers, customer orders, delivery notes, invoices, credit notes,
 * receipts and summary receipts) by overriding the read, prepare, check, update and delete hooks
 * of the operational document engine it extends. Each read path first lets the base class load the
 * entity, then copies company sales and warehouse parameters onto it; the template and copy paths
 * also reset state that must not carry over. Before saving, PrepareUpdate rebuilds agent
 * commission schedules, prepaid-service rows, the e-invoicing state and the global margin VAT
 * registrations. CheckUpdateMaster, CheckUpdateSlaves and CheckConti add errors and warnings to a
 * MessageList. DeletePreviousData clears dependent tables and Update writes them again on the same
 * DataDB. Every member works on the shared Entity and the AlbeTor context, so the order of these
 * hooks matters.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Vendite;
using Pellarex.Operativi;
using Pellarex.Enum;
using Pellarex.Analitica;
using Pellarex.CRM;
using Pellarex.Agenti;
using Pellarex.Magazzino;
using Pellarex.Common;
using Pellarex.Fido;

namespace Pellarex.Vendite
{
    /// <summary>
    /// Cliente responsabile delle procedure di GESTIONE dei documenti di vendita
    /// </summary>
    /// <remarks>
    /// SCOPO : 
    /// - Questa classe racchiude e gestisce tutte le operazioni di un Documento di Vendite ,
    /// - L'interfaccia può 'gestire' operazioni di inserimento di nuovi documenti, aggiornamento di documenti preesistenti ed eliminazioni
    ///   </remarks>
    public class DocumentoVenditaEngine : Operativi.DocumentoOperativoEngine
    {
        #region Costruttore

        /// <summary>
        /// Inizializza l'engine specificando l'entity e la factory corrette
        /// </summary>
        protected DocumentoVenditaEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Oggetto DataBusinessEntity restituito come Entity
        /// </summary>
        protected DocumentoVenditaEntity Entity
        {
            get
            {
                // Explicit cast of the base class's untyped business entity, so every member here
                // sees the sales-specific fields; a non-null entity of another type makes the cast
                // throw InvalidCastException.
                return (DocumentoVenditaEntity)mBusinessEntity;
            }
        }

        #endregion

        #region Read

        /// <summary>
        /// Read without a key: after the base read, copies the company's withholding tax settings
        /// and warehouse separator onto the document tail, and resolves the margin flag when a VAT
        /// section is set. Unlike the keyed overload, this path does not check the IvaMargine
        /// licence and does not snapshot the e-invoicing state.
        /// </summary>
        protected override Pellarex.EstroAF.AbstractCardEntity Read()
        {
            // The base read must run first because it fills the entity that the following lines
            // overwrite.
            base.Read();

            // Withholding tax flag and percentage are taken from the company sales parameters on
            // each read, so the entity reflects the current company setup rather than a stored
            // value.
            Pellarex.Common.ParametriAziendaVendite parametriAziendaVendite = Pellarex.Common.AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            this.Entity.CodaDocumento.AziendaSoggettoRitenutaAccontoAttiva = parametriAziendaVendite.SoggettoARitenutaAccontoAttiva;
            this.Entity.CodaDocumento.PercentualeRitenutaAccontoAttivaAzienda = parametriAziendaVendite.PercentualeRitenutaAccontoAttiva;

            // Only the first article generation separator is copied from the company warehouse
            // parameters.
            Pellarex.Common.ParametriAziendaMagazzino parametriAziendaMagazzino = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            this.Entity.CodaDocumento.GenerazioneArticoliSeparatore1 = parametriAziendaMagazzino.GenerazioneArticoliSeparatore1;

            // Blank or whitespace section codes skip the lookup entirely; otherwise the section is
            // fetched by register type, registration year narrowed to Int16 (for example 2024) and
            // code, and its margin setting is applied.
            if (!string.IsNullOrWhiteSpace(this.Entity.SezionaleIva))
            {
                this.Entity.SetSezionaleAlMargine(Pellarex.Common.AlbeTorCommon.GetSezionaleIva(AlbeTor, this.Entity.TipoRegistro, (Int16)this.Entity.DataRegistrazione.Year, this.Entity.SezionaleIva));
            }

            return Entity;
        }

        /// <summary>
        /// Keyed read of an existing document: same parameter copying as the parameterless Read,
        /// plus a snapshot of the e-invoicing state and, when the IvaMargine module is licensed,
        /// the margin section and the customer's margin register exclusion.
        /// </summary>
        protected override Pellarex.EstroAF.AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            Pellarex.Common.ParametriAziendaVendite parametriAziendaVendite = Pellarex.Common.AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            this.Entity.CodaDocumento.AziendaSoggettoRitenutaAccontoAttiva = parametriAziendaVendite.SoggettoARitenutaAccontoAttiva;
            this.Entity.CodaDocumento.PercentualeRitenutaAccontoAttivaAzienda = parametriAziendaVendite.PercentualeRitenutaAccontoAttiva;
            // Keeps the loaded e-invoicing state as the old state, so later steps can compare the
            // state before and after editing.
            this.Entity.CodaPA.OldStatoDocumentoPA = this.Entity.CodaPA.StatoDocumentoPA;

            Pellarex.Common.ParametriAziendaMagazzino parametriAziendaMagazzino = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            this.Entity.CodaDocumento.GenerazioneArticoliSeparatore1 = parametriAziendaMagazzino.GenerazioneArticoliSeparatore1;

            // Without the IvaMargine licence neither the margin section nor the customer exclusion
            // flag is set here, so both keep whatever the base read loaded.
            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(Pellarex.Enum.ModuliGestionali.IvaMargine))
            {
                if (!string.IsNullOrWhiteSpace(this.Entity.SezionaleIva))
                {
                    this.Entity.SetSezionaleAlMargine(Pellarex.Common.AlbeTorCommon.GetSezionaleIva(AlbeTor, this.Entity.TipoRegistro, (Int16)this.Entity.DataRegistrazione.Year, this.Entity.SezionaleIva));
                }

                // Customer-level flag that excludes this customer's documents from the global
                // margin VAT register; CheckUpdate_IvaAlMargineMetodoGlobale and Update test the
                // document's EscludiRegistroIvaAlMargine property.
                this.Entity.EscludiRegistroIvaMargineAnagrafica = Pellarex.Common.AlbeTorCommon.GetAnagraficaCliente(AlbeTor, this.Entity.IdAnagrafica).EscludiRegistroIvaAlMargine;
            }

            return Entity;
        }

        /// <summary>
        /// Builds a new document from an existing entity (duplication). The copy is returned with
        /// e-invoicing state, offer state, order payment data, row delivery dates, deducted prepaid
        /// rows and the old split-payment flag reset, so none of the source's processing state
        /// carries over.
        /// </summary>
        protected override Pellarex.EstroAF.AbstractCardEntity ReadFromEntity(Pellarex.EstroAF.AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            // A copy has not been sent through e-invoicing, so its state starts at Nessuno;
            // PrepareUpdate later turns Nessuno into DaGenerare.
            this.Entity.CodaPA.StatoDocumentoPA = StatoDocumentoPA.Nessuno;
            // For offers the entity is cast with as and used directly, so this line relies on
            // offer documents being OffertaDiVenditaEntity instances; the offer status is taken
            // from the emission status in the document properties.
            if (this.Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
            {
                (this.Entity as OffertaDiVenditaEntity).CodaOfferta.IdStatoOfferta = this.Entity.ProprietaEDI.StatoOffertaEmissione;
            }
            // Recomputes the order payment situation from the payment condition and clears the
            // payment date; the method does nothing for types other than customer orders.
            this.AggiornaDatiPagamentoOrdine();

            // Clears the delivery date on every row that has one; ToList materialises the filtered
            // rows before ForEach changes them.
            this.Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(r => !DBHelper.IsNullDate(r.DataConsegna)).ToList().ForEach(r => r.DataConsegna = DBHelper.NullDateValue);

            // Balance-type prepaid documents (Saldo or PrepagatiSaldo) that are invoices, credit
            // notes, receipts or credit notes on receipts drop their deduction rows through
            // EliminaRigheDetratto; other types keep all rows.
            if (this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Saldo || this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PrepagatiSaldo)
            {
                if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa || this.Entity.TipoDocumento == TipologiaDocumento.Scontrini || this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoSuScontrino)
                {
                    this.Entity.EliminaRigheDetratto();
                }
            }

            // Both old-state markers are cleared because the copy has no history;
            // CheckUpdateMaster warns about lost split payment only when OldIsSplitPayment is
            // true.
            this.Entity.OldIsSplitPayment = false;
            this.Entity.CodaPA.OldStatoDocumentoPA = StatoDocumentoPA.Nessuno;

            Pellarex.Common.ParametriAziendaMagazzino parametriAziendaMagazzino = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            this.Entity.CodaDocumento.GenerazioneArticoliSeparatore1 = parametriAziendaMagazzino.GenerazioneArticoliSeparatore1;

            return Entity;
        }

        /// <summary>
        /// Builds a new document from a named template. For the "Base" template on the seven listed
        /// types, document properties and numbering are applied again; other steps mirror
        /// ReadFromEntity, except that row delivery dates are kept and an invalid lead on an offer
        /// is cleared.
        /// </summary>
        protected override Pellarex.EstroAF.AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            if (this.Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita ||
                this.Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente ||
                this.Entity.TipoDocumento == TipologiaDocumento.DDTEmesso ||
                this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa ||
                this.Entity.TipoDocumento == TipologiaDocumento.CorrispettiviRiepilogativi ||
                this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa ||
                this.Entity.TipoDocumento == TipologiaDocumento.ScontrinoAccompagnatorio)
            {
                // Exact, case-sensitive comparison with the template name; any other template
                // keeps the properties and numbering it carried.
                if (templateName == "Base")
                {
                    Pellarex.Common.ProprietaDocumentoOperativo proprieta = Pellarex.Common.AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, this.Entity.TipoFamiglia, this.Entity.CodiceProprieta);
                    // base.Entity is the base class's typed entity, so SetProprieta of the
                    // operational document runs with its second argument true; the numbering that
                    // follows comes from the base GetNumerazioneDocumento.
                    base.Entity.SetProprieta(proprieta, true);

                    Pellarex.Common.NumerazioneDocumento numerazione = GetNumerazioneDocumento();
                    Entity.SetNumerazioneDocumento(numerazione, true, true);
                }
            }

            // A lead offer whose lead id no longer resolves to a valid lead has its customer id
            // reset to 0; an id of 0 or below is left untouched and the lookup is skipped.
            if (this.Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
            {
                if (this.Entity.TipologiaAnagrafica == TipoAnagrafica.Lead)
                {
                    if (this.Entity.IdAnagrafica > 0 && AlbeTorCommon.GetAnagraficaLeads(AlbeTor, this.Entity.IdAnagrafica).IsValid == false)
                        this.Entity.IdAnagrafica = 0;
                }
            }

            // Same order payment reset as in ReadFromEntity.
            this.AggiornaDatiPagamentoOrdine();

            if (this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Saldo || this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PrepagatiSaldo)
            {
                if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa || this.Entity.TipoDocumento == TipologiaDocumento.Scontrini || this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoSuScontrino)
                {
                    this.Entity.EliminaRigheDetratto();
                }
            }

            this.Entity.OldIsSplitPayment = false;
            this.Entity.CodaPA.OldStatoDocumentoPA = StatoDocumentoPA.Nessuno;

            Pellarex.Common.ParametriAziendaMagazzino parametriAziendaMagazzino = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            this.Entity.CodaDocumento.GenerazioneArticoliSeparatore1 = parametriAziendaMagazzino.GenerazioneArticoliSeparatore1;

            // Returns the untyped base field, which is the same object that Entity casts.
            return mBusinessEntity;
        }

        #endregion

        #region Update - CheckUpdate - Delete

        /// <summary>
        /// Prima di un update svuota le tabelle legate al documento
        ///   </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            // Removes rows that Update writes again. With the DistintaBase licence, commission due
            // dates and the agent detail go first, then the base tables, then prepaid rows for
            // non-ordinary invoices and credit notes, then receipt links for invoices and delivery
            // notes.
            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.DistintaBase))
            {
                ScadenzaProvvigioneDataLayer scadenzaProvDataLayer = CreateDataLayer<ScadenzaProvvigioneDataLayer>("ScadenzaProvvigioneDataLayer");
                DettaglioAgentiDataLayer dettaglioAgentiDataLayer = CreateDataLayer<DettaglioAgentiDataLayer>("DettaglioAgentiDataLayer");

                // Commission due dates are keyed by the linked-entity type and id, while the agent
                // detail is keyed by the document id; PrepareUpdate and Update write both again.
                scadenzaProvDataLayer.Delete(db, this.Entity.TipoDocumentoEntitaCollegate, this.Entity.IdDocumentoEntitaCollegate);
                dettaglioAgentiDataLayer.Delete(db, this.Entity.IdDocumento);
            }

            base.DeletePreviousData(db, primaryKeyValue);

            DataParameters parameters = new DataParameters();

            // Prepaid rows in ATTDocAnticipi are deleted for every non-ordinary invoice or credit
            // note, but Update inserts them again only when the document is Registrato, so an
            // unregistered save leaves none for this document.
            if (this.Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.Ordinario)
            {
                if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
                {
                    this.DeletePrepagati(db);
                }
            }

            // For invoices and delivery notes generated from a receipt, AggiornaScontrino with -1
            // sets the receipt header flags to false and the link rows are deleted; Update later
            // sets the flags back with +1 and inserts the links again, so an unchanged save ends
            // in the same state.
            if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == TipologiaDocumento.DDTEmesso)
            {
                if (this.Entity.IdDocScontrino > 0)
                {
                    AggiornaScontrino(db, -1);
                }
                DeleteLinkRigheScontrino(db);
            }
        }

        /// <summary>
        /// Writes the sales satellite tables after the base update, inside the caller's DataDB.
        /// Added and Modified documents write agent data, order serial quantities, prepaid rows and
        /// receipt links; the margin register step after the switch also runs for deleted
        /// documents.
        /// </summary>
        protected override void Update(Pellarex.EstroAF.DataDB db)
        {
            // Elapsed time is measured from here to StopTime at the end, under this engine's item
            // name.
            long startTime = Pellarex.Common.Logger.StartTime((string)null, mItemName);

            base.Update(db);

            // Only Added and Modified write anything inside the switch; Deleted is a no-op here.
            switch (this.Entity.EntityState)
            {
                case CardEntityState.Added:
                case CardEntityState.Modified:

                    if (Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.DistintaBase))
                    {
                        // With no agent rows nothing is written; DeletePreviousData has already
                        // removed the previous rows, so an empty agent list leaves the tables
                        // empty.
                        if (this.Entity.DettaglioAgentiEDI.Count > 0)
                        {
                            DettaglioAgentiDataLayer dettaglioAgentiDataLayer = CreateDataLayer<DettaglioAgentiDataLayer>("DettaglioAgentiDataLayer");
                            ScadenzaProvvigioneDataLayer scadenzaProvDataLayer = CreateDataLayer<ScadenzaProvvigioneDataLayer>("ScadenzaProvvigioneDataLayer");

                            dettaglioAgentiDataLayer.Update(db, this.Entity.DettaglioAgentiEDI);

                            // Tolgo la lettura se l'ordine ha generato la prima nota visto che sto venendo qui chiamato dalla prima nota vendite
                            if (!this.Entity.GeneraPrimaNota)
                            {
                                scadenzaProvDataLayer.Update(db, this.Entity.ScadenzaProvvigioniEDI, this.Entity.TipoDocumento, this.Entity.IdDocumento, TipologiaDocumento.Nessuno);
                            }
                        }
                    }

                    // Customer orders mark production quantities for detail rows tied to serial
                    // numbers.
                    if (this.Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
                    {
                        this.AggiornaQuantitaProdottaMatricole(db);
                    }

                    // Prepaid rows built by CreaRigheGestionePrepagati are saved only for
                    // registered, non-ordinary invoices and credit notes.
                    if (this.Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.Ordinario && this.Entity.Registrato)
                    {
                        if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
                        {
                            // ExecuteUpdate is given the list and a SELECT naming the target
                            // table; the rows were created with State Added, so they are inserted.
                            db.ExecuteUpdate(this.Entity.DettaglioPrepagatiEDI, "SELECT * FROM ATTDocAnticipi ");
                        }
                    }

                    if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == TipologiaDocumento.DDTEmesso)
                    {
                        // Runs when the document points to a receipt or carries link rows; each
                        // half is checked separately, so either can occur without the other.
                        if (this.Entity.IdDocScontrino > 0 || this.Entity.DettaglioLinkRigheScontrini.Count > 0)
                        {
                            if (this.Entity.IdDocScontrino > 0)
                            {
                                // Sets the receipt flags to true; see AggiornaScontrino for which
                                // flags depend on document type and Accompagnatoria.
                                AggiornaScontrino(db, 1);
                            }

                            if (this.Entity.DettaglioLinkRigheScontrini.Count > 0)
                            {
                                // Every link is forced to Added, because DeletePreviousData
                                // removed all links of this document and they must all be inserted
                                // again.
                                foreach (Vendite.RigaDettaglioLinkScontrino linkRigheScontrini in this.Entity.DettaglioLinkRigheScontrini)
                                    linkRigheScontrini.State = EntityState.Added;

                                db.ExecuteUpdate(this.Entity.DettaglioLinkRigheScontrini, "SELECT * FROM ATTDocLinkRigheScontrini ");
                            }
                        }
                    }

                    break;

                case CardEntityState.Deleted:
                    break;
            }

            // Global margin VAT register handling for invoices and credit notes on a margin
            // section, unless the document is excluded from the margin register or uses separate
            // activity management. A deleted document only has its existing registrations checked;
            // a saved one refreshes them unless the prima nota is being generated.
            if (!this.Entity.EscludiRegistroIvaAlMargine && !this.Entity.GestioneAttivitaSeparate)
            {
                if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
                {
                    if (this.Entity.SezionaleAlMargine)
                    {
                        if (this.Entity.EntityState == CardEntityState.Deleted)
                        {
                            this.CheckEsistonoRegistrazioni(db);
                        }
                        else if (!this.Entity.GeneraPrimaNota)
                        {
                            base.AggiornaRegistrazioniMargineGlobale(db);
                        }
                    }
                }
            }
            Pellarex.Common.Logger.StopTime(startTime);
        }

        /// <summary>
        /// Imposta i valori di ritorno del DataBag
        /// </summary>
        /// <param name="dataBag"></param>
        protected override void UpdateDataBag(Pellarex.EstroAF.DataBag dataBag)
        {
            // Returns totals and selected header values to the caller under string keys, after the
            // base values; consumers read them by these exact names.
            base.UpdateDataBag(dataBag);
            dataBag.Add("TotaleDaPagare", this.Entity.TotaleDaPagare);
            dataBag.Add("TotaleImponibile", this.Entity.TotaleImponibile);
            dataBag.Add("TotaleNonImponibile", this.Entity.TotaleNonImponibile);
            dataBag.Add("TotaleImposta", this.Entity.TotaleImposta);
            dataBag.Add("TotaleDocumento", this.Entity.TotaleDocumento);
            dataBag.Add("TotaleMerce", this.Entity.TotaleMerce);
            dataBag.Add("Agente", this.Entity.Agente);
            dataBag.Add("Agente2", this.Entity.Agente2);
            dataBag.Add("SegueFattura", this.Entity.SegueFattura);
            dataBag.Add("Fixing", this.Entity.Fixing);

            // Orders return their order class; offers return both offer class and order class
            // under the same ClasseOrdine key used for orders.
            if (this.Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
            {
                dataBag.Add("ClasseOrdine", (this.Entity as OrdineDaClienteEntity).ClasseOrdine);
            }
            if (this.Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita)
            {
                dataBag.Add("ClasseOfferta", (this.Entity as OffertaDiVenditaEntity).ClasseOfferta);
                dataBag.Add("ClasseOrdine", (this.Entity as OffertaDiVenditaEntity).ClasseOrdine);
            }
            dataBag.Add("CondizionePagamento", this.Entity.CondizionePagamento);
        }

        /// <summary>
        /// Genera le entity di contorno legate al documento corrente.
        /// Es. : genera i movimenti extracontabili di un documento
        /// </summary>
        protected override List<CardEngineBase> GenerateLinkedEntity()
        {
            // Adds linked engines to the list returned by the base: the margin VAT values are
            // passed to the base before the job cost movement engine is appended.
            List<CardEngineBase> list = base.GenerateLinkedEntity();
            base.SetValoriPrimaNotaIvaMargine(this.Entity.EscludiRegistroIvaAlMargine, this.Entity.CostoBeneEsportato);
            GenerateLinkedEntity_CommesseMovimentoAcquisto(list);
            return list;
        }

        /// <summary>
        /// Creates, regenerates or deletes the job cost movement tied to this document's purchase
        /// value, appending its engine to the list for the caller to save. It runs only with the
        /// AnaliticaCommesse licence and when GeneraMovimentoCostoAcquisto returns true.
        /// </summary>
        private void GenerateLinkedEntity_CommesseMovimentoAcquisto(List<CardEngineBase> list)
        {
            Pellarex.Common.Logger.StartTime((string)null, mItemName);

            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse) && this.GeneraMovimentoCostoAcquisto())
            {
                int idMovimentoCommessa = 0;
                // Uses its own connection for the lookup, separate from any update in progress.
                DataDB db = DataDBFactory.DBCreate();
                // Finds a movement whose IdMovimentoCostoAcquisto equals this document id; the id
                // is formatted into the SQL text. When nothing is found, idMovimentoCommessa stays
                // 0.
                string queryString = string.Format("SELECT IdMovCommessa FROM ANAMovCommessaTeste WHERE IdMovimentoCostoAcquisto = {0}", this.Entity.IdDocumento);

                if (db.ExecuteScalar(queryString, (DataParameters)null) != null)
                {
                    // The scalar is unboxed directly to int, so this relies on the IdMovCommessa
                    // column being an int.
                    idMovimentoCommessa = (int)db.ExecuteScalar(queryString, (DataParameters)null);
                }

                // The default branch covers Added, Modified and any other state except Deleted;
                // Deleted removes the linked movement only if one exists.
                switch (this.Entity.EntityState)
                {
                    default:

                        Pellarex.Common.MovimentiAnaliticiComDataLayer movDataLayer = GetMovimentiAnaliticiComDAL();
                        MovimentiCommesseScollegatiEngine engine = CreateEngine<MovimentiCommesseScollegatiEngine>("MovCommesse");
                        engine.LinkedEngineName = "Movimento Analitico Extracontabile di Costo Collegato al Documento Corrente";

                        MovimentoCommessaScollegatoEntity MovCommessaEntity = null;
                        // An existing movement is read for regeneration so it is overwritten
                        // rather than duplicated; otherwise an empty one is read and filled.
                        if (idMovimentoCommessa > 0)
                        {
                            MovCommessaEntity = engine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(idMovimentoCommessa);
                        }
                        else
                        {
                            MovCommessaEntity = engine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                        }

                        // Copies document data into the movement before the engine is added to the
                        // list.
                        movDataLayer.Prepare_MovimentoCostoAcquisto(this.Entity, MovCommessaEntity);
                        list.Add(engine);

                        break;

                    case CardEntityState.Deleted:

                        if (idMovimentoCommessa != 0)
                        {
                            MovimentiCommesseScollegatiEngine engineCancellazione = CreateEngine<MovimentiCommesseScollegatiEngine>("MovCommesse");
                            // The existing movement is loaded and flagged Deleted so that saving
                            // the appended engine deletes it.
                            MovimentoCommessaScollegatoEntity entity = engineCancellazione.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(idMovimentoCommessa);
                            entity.EntityState = CardEntityState.Deleted;
                            list.Add(engineCancellazione);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// True only when the document asks for job movements, its sales properties ask for
        /// purchase cost movements, it is an invoice or credit note, and at least one row has job
        /// analytics enabled with a non-zero purchase value. For example, an invoice whose rows
        /// have purchase values 0 and 12.5, the latter flagged, returns true.
        /// </summary>
        private bool GeneraMovimentoCostoAcquisto()
        {
            if (this.Entity.GeneraMovimentoCommessa && this.Entity.ProprietaVenditaEDI.GeneraMovimentoCostoAcquisto)
            {
                if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
                {
                    return Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.GeneraMovimentoAnaliticoCom && a.ValoreAcquistoVB != 0).Count() > 0;
                }
            }
            return false;
        }

        /// <summary>
        /// Dopo l'update aggiorna il cliente di fido gestito, ignora se viene fatto l'aggiornamento su ordine quadro
        /// </summary>
        /// <param name="entity">Entity documento</param>
        protected override void OnUpdateCompleted(Pellarex.EstroAF.AbstractCardEntity entity)
        {
            // After a save, refreshes the customer's credit exposure when credit control is
            // enabled, the document is not a framework order (OrdineQuadro), and the customer has
            // a valid credit record; otherwise nothing is updated.
            base.OnUpdateCompleted(entity);
            if (this.Entity.Impostazioni.FidoAbilitato && !this.Entity.ProprietaVenditaEDI.OrdineQuadro && AlbeTorFido.GetFido(this.AlbeTor, this.Entity.IdAnagrafica).IsValid)
            {
                FidoDataLayer fidoDataLayer = base.CreateDataLayer<FidoDataLayer>("FidoDataLayer");
                fidoDataLayer.AggiornaFido(this.Entity.IdAnagrafica);
            }
        }

        /// <summary>
        /// Prima dell'update di un documento calcola le scadenze delle provvigioni agenti
        /// </summary>
        protected override void PrepareUpdate()
        {
            // Prepares the entity before checks and writes: commission schedule, PA note links,
            // prepaid rows, e-invoicing state, receipt link ids and margin registrations, in that
            // order.
            long startTime = Pellarex.Common.Logger.StartTime((string)null, mItemName);

            base.PrepareUpdate();

            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.DistintaBase))
            {
                if (this.Entity.DettaglioAgentiEDI.Count > 0)
                {
                    // The commission schedule is computed from agent rows, opening and closing due
                    // dates and the exchange data, with the full amount as TotaleDaPagareVB plus
                    // AccontoVB; for example 800 to pay and a deposit of 200 pass 1000 and 200.
                    ScadenzaProvvigioneDataLayer scadenzaProvDataLayer = CreateDataLayer<ScadenzaProvvigioneDataLayer>("ScadenzaProvvigioneDataLayer");

                    // Ricalcola lo scadenzario agenti
                    Entity.SetScadenzeProvvigioni(scadenzaProvDataLayer.EstraiProvvigioneAgenti(this.Entity.DettaglioAgentiEDI, this.Entity.ScadenzeApertura, this.Entity.ScadenzeChiusura,
                            this.Entity.CambioDocumentoEDI, this.Entity.TotaleDaPagareVB + this.Entity.AccontoVB, this.Entity.AccontoVB));

                    // The data layers prepare the commission rows first and then the agent detail,
                    // which gets the current document id; Update writes them.
                    scadenzaProvDataLayer.PrepareUpdate(this.Entity.ScadenzaProvvigioniEDI);

                    DettaglioAgentiDataLayer dettaglioAgentiDataLayer = CreateDataLayer<DettaglioAgentiDataLayer>("DettaglioAgentiDataLayer");
                    dettaglioAgentiDataLayer.PrepareUpdate(this.Entity.DettaglioAgentiEDI, this.Entity.IdDocumento);
                }
            }

            // For public-body customers with a recipient code, note rows marked with -1 are linked
            // to a document row.
            if (this.Entity.Impostazioni.IsEntePubblico)
            {
                if (!String.IsNullOrWhiteSpace(this.Entity.CodaPA.CodiceDestinatario))
                {
                    this.AggiornaLinkNote();
                }
            }

            // Prepaid rows are rebuilt from the document rows on every save of a non-ordinary
            // invoice or credit note.
            if (this.Entity.TipoDocumentoPrepagati != TipoOrdinePrepagati.Ordinario)
            {
                if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
                {
                    this.CreaRigheGestionePrepagati();
                }
            }

            // Only the Nessuno state moves to DaGenerare; any other e-invoicing state is left as
            // it is.
            if (this.Entity.CodaPA.StatoDocumentoPA == StatoDocumentoPA.Nessuno)
            {
                this.Entity.CodaPA.StatoDocumentoPA = StatoDocumentoPA.DaGenerare;
            }

            if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == TipologiaDocumento.DDTEmesso)
            {
                if (this.Entity.DettaglioLinkRigheScontrini.Count > 0)
                {
                    // Each receipt link gets the document's current id before Update inserts the
                    // links.
                    foreach (Vendite.RigaDettaglioLinkScontrino linkRigheScontrini in this.Entity.DettaglioLinkRigheScontrini)
                    {
                        linkRigheScontrini.IdDocumento = Entity.IdDocumento;
                    }
                }
            }

            // Margin registrations are built last, after the rows and totals they copy from are
            // final.
            this.PrepareUpdate_MargineGlobale();
            Pellarex.Common.Logger.StopTime(startTime);
        }

        protected override void LeggiParametriAzienda()
        {
            // Adds the sales and production company parameters to the document settings after the
            // base parameters; the sales ones are chosen by document type.
            base.LeggiParametriAzienda();

            Pellarex.Common.ParametriAziendaVendite parametriAziendaVendite = Pellarex.Common.AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            this.Entity.Impostazioni.SetParametriVendite(Entity.TipoDocumento, parametriAziendaVendite);

            Pellarex.Common.ParametriAziendaProduzione parametriAziendaProduzione = Pellarex.Common.AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor);
            this.Entity.Impostazioni.SetParametriProduzione(parametriAziendaProduzione);
        }

        /// <summary>
        /// Sets defaults on a new document after the base defaults. Transport sheet, SegueFattura
        /// and agent header settings apply only when applicaDefault is true, while transport date
        /// prefill and the detail availability settings apply in every case.
        /// </summary>
        protected override void ImpostaDocumentoInNuovo(bool applicaDefault)
        {
            base.ImpostaDocumentoInNuovo(applicaDefault);

            if (applicaDefault)
            {
                // Transport sheet defaults run only when the sheet is enabled for the document.
                if (this.Entity.CodaDocumento.AbilitaSchedaDiTrasporto)
                {
                    // Proprietario merce
                    if (this.Entity.CodaDocumento.TipoProprietarioMerce == TipoAnagraficaSchedaTrasporto.AzzeraBlocco)
                    {
                        // When the owner type is AzzeraBlocco, the owner block is filled with the
                        // AzzeraBlocco result for the transport sheet.
                        Common.SchedaTrasportoResult schedaTrasportoResult = Common.AlbeTorCommon.GetSchedaTrasportoResult(AlbeTor, TipoDatoSchedaTrasporto.AzzeraBlocco, true);
                        this.Entity.ImpostaDatiSchedaTrasporto(schedaTrasportoResult, TipoDatoSchedaTrasporto.Proprietario);
                    }

                    // Committente
                    if (this.Entity.CodaDocumento.TipoCommittente == TipoAnagraficaSchedaTrasporto.AzzeraBlocco)
                    {
                        // Same reset as for the owner, applied to the principal block.
                        Common.SchedaTrasportoResult schedaTrasportoResult = Common.AlbeTorCommon.GetSchedaTrasportoResult(AlbeTor, TipoDatoSchedaTrasporto.AzzeraBlocco, true);
                        this.Entity.ImpostaDatiSchedaTrasporto(schedaTrasportoResult, TipoDatoSchedaTrasporto.Committente);
                    }

                    // Caricatore
                    if (this.Entity.ProprietaVenditaEDI.CopiaCaricatore)
                    {
                        // The loader code is copied from the sales properties and then resolved
                        // into full loader data.
                        this.Entity.CodaDocumento.Caricatore = this.Entity.ProprietaVenditaEDI.Caricatore;
                        Common.SchedaTrasportoResult schedaTrasportoResult = Common.AlbeTorCommon.GetSchedaTrasportoResult(AlbeTor, this.Entity.CodaDocumento.Caricatore, TipoDatoSchedaTrasporto.Caricatore, true);
                        this.Entity.ImpostaDatiSchedaTrasporto(schedaTrasportoResult, TipoDatoSchedaTrasporto.Caricatore);
                    }

                    // Luogo di carico
                    if (this.Entity.ProprietaVenditaEDI.CopiaLuogoCarico)
                    {
                        // The loading place is copied only for the CommittenteOMittente and
                        // Committente types; other types leave it unset.
                        if (this.Entity.ProprietaVenditaEDI.TipoLuogoCarico == TipoLuogoCaricoSchedaTrasporto.CommittenteOMittente ||
                            this.Entity.ProprietaVenditaEDI.TipoLuogoCarico == TipoLuogoCaricoSchedaTrasporto.Committente)
                        {
                            Common.SchedaTrasportoResult schedaTrasportoResult = Common.AlbeTorCommon.GetSchedaTrasportoResult(AlbeTor, this.Entity.ProprietaVenditaEDI.TipoLuogoCarico);
                            this.Entity.ImpostaLuogoCaricoSchedaTrasporto(schedaTrasportoResult);
                        }
                    }
                }
            }

            // Dati di trasporto
            if (this.Entity.TipoDocumento == TipologiaDocumento.DDTEmesso || this.Entity.TipoDocumento == TipologiaDocumento.ScontrinoAccompagnatorio ||
                (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa && this.Entity.Accompagnatoria) ||
                (this.Entity.TipoDocumento == TipologiaDocumento.Scontrini && this.Entity.Accompagnatoria))
            {
                // Delivery notes, accompanying receipts and accompanying invoices or receipts get
                // the registration date and the current clock time formatted as two-digit hours
                // and minutes, for example 9:05 becomes "09:05".
                if (this.Entity.Impostazioni.PrecompilaDataTrasporto)
                {
                    this.Entity.CodaDocumento.DataTrasporto = this.Entity.DataRegistrazione;
                    this.Entity.CodaDocumento.OraTrasporto = String.Format("{0:D2}:{1:D2}", DateTime.Now.Hour, DateTime.Now.Minute);
                }
            }

            if (this.Entity.TipoDocumento != TipologiaDocumento.OffertaDiVendita)
            {
                // Only delivery notes that have a warehouse causal take SegueFattura from it, and
                // only when defaults are applied.
                if (this.Entity.CausaleMagazzinoEDI != null && applicaDefault && this.Entity.TipoDocumento == TipologiaDocumento.DDTEmesso)
                {
                    this.Entity.SegueFattura = this.Entity.CausaleMagazzinoEDI.SegueFattura;
                }
            }

            // Row detail availability settings follow the sales properties on every new document.
            this.Entity.Impostazioni.SetParametriDisponibileDettagli(this.Entity.ProprietaVenditaEDI);

            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.DistintaBase))
            {
                if (applicaDefault)
                {
                    // With the DistintaBase licence, the agent header mode comes from the company
                    // agent parameters.
                    ParametriAgenti parametri = AlbeTorCommon.GetParametriAgenti(AlbeTor);
                    this.Entity.GestioneAgentiinTesta = parametri.GestioneAgentiinTesta;
                }
            }
        }

        /// <summary>
        /// Prepares an existing document for browsing or editing. It keeps the current total, sets
        /// Conai exemption and credit flags when browsing, loads agent data when editing with the
        /// DistintaBase licence, and reads receipt links for invoices and delivery notes tied to a
        /// receipt.
        /// </summary>
        protected override void ImpostaDocumentoInModifica(bool onlyBrowsing)
        {
            base.ImpostaDocumentoInModifica(onlyBrowsing);

            // The total is stored before any edit so that later steps can compare the previous
            // total with the new one.
            this.Entity.TotaleDocumentoVBPrecedente = this.Entity.TotaleDocumentoVB;

            if (onlyBrowsing)
            {
                if (this.Entity.Impostazioni.FidoAbilitato)
                {
                    FidoCliente fido = AlbeTorFido.GetFido(AlbeTor, this.Entity.IdAnagrafica);
                    // The registry loaded by the base is cast to a customer; the second argument
                    // says whether the customer has a valid credit record.
                    this.Entity.Impostazioni.SetEsenzioneConaiCliente((AnagraficaCliente)this.mAnagrafica, fido.IsValid);
                    this.Entity.ClienteFidoGestito = fido.IsValid;
                    // While browsing, the credit-blocking customer setting is called with false.
                    this.Entity.Impostazioni.IncludiClienteFidoBloccante(false);
                }
                else
                {
                    this.Entity.Impostazioni.SetEsenzioneConaiCliente((AnagraficaCliente)this.mAnagrafica, false);
                }
            }
            else if (Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.DistintaBase))
            {
                // Caricamento dello scadenzario provvigioni
                ScadenzaProvvigioneDataLayer scadenzaProvDataLayer = CreateDataLayer<ScadenzaProvvigioneDataLayer>("ScadenzaProvvigioneDataLayer");
                // Commission due dates are read with the same linked-entity keys that
                // DeletePreviousData uses to delete them.
                var scadenzaProvRows = scadenzaProvDataLayer.Read(this.Entity.TipoDocumentoEntitaCollegate, this.Entity.IdDocumentoEntitaCollegate);
                this.Entity.SetScadenzeProvvigioni(scadenzaProvRows);

                // Caricamento del dettaglio agenti
                DettaglioAgentiDataLayer dettaglioAgentiDataLayer = CreateDataLayer<DettaglioAgentiDataLayer>("DettaglioAgentiDataLayer");
                // Agent detail is read by document id, matching the key of its delete.
                var distintaRows = dettaglioAgentiDataLayer.Read(this.Entity.IdDocumento);
                this.Entity.SetDettaglioAgenti(distintaRows);
            }

            // Only documents that generate the prima nota record whether they were split payment
            // when opened; CheckUpdateMaster compares this with the current state.
            if (this.Entity.GeneraPrimaNota)
            {
                // Controllo DDTSplitPayment
                this.Entity.OldIsSplitPayment = this.CheckIsDococumentoSplitpayment();
            }

            this.Entity.Impostazioni.SetParametriDisponibileDettagli(this.Entity.ProprietaVenditaEDI);

            if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == TipologiaDocumento.DDTEmesso)
            {
                if (this.Entity.IdDocScontrino > 0)
                {
                    // Receipt links are read through a separate connection when the document
                    // points to a receipt.
                    this.Entity.DettaglioLinkRigheScontrini = LeggiLinkRigheScontrino();
                }
            }
        }

        /// <summary>
        /// Applies template data to the entity: the VAT section is resolved before the base call,
        /// then agent keys are cleared, purchase values recalculated, credit checks stored and
        /// order production quantities zeroed.
        /// </summary>
        protected override void ImpostaDocumentoDaTemplate_Entity()
        {
            if (!string.IsNullOrWhiteSpace(this.Entity.SezionaleIva))
            {
                Pellarex.Common.SezionaliIVA sezionale = Pellarex.Common.AlbeTorCommon.GetSezionaleIva(AlbeTor, this.Entity.TipoRegistro, (Int16)this.Entity.DataRegistrazione.Year, this.Entity.SezionaleIva);
                this.Entity.SetSezionaleIva(sezionale);
            }

            base.ImpostaDocumentoDaTemplate_Entity();

            // Resetto la chiavi primarie della distinta da template
            this.Entity.DettaglioAgentiEDI.ForEach(a => a.IdDocumento = 0);

            // Purchase values of article and service rows are recalculated only with the Analitica
            // licence.
            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                this.ImpostaValoreAcquisto();
            }

            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.Fido))
            {
                // Credit check results for the duplicate are kept on the entity, not added to a
                // save-time MessageList.
                this.Entity.ErroriFidoDaDuplicazione = this.FidoControlliDuplicazioneDocumento();
            }

            // Produced quantities from the source order are zeroed so the new order starts with
            // nothing produced.
            if (this.Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
            {
                foreach (RigaDocumentoOrdineDaCliente riga in Entity.GetRigheDocumento<RigaDocumentoOrdineDaCliente>().Where(r => r.QtaProdotta != 0))
                {
                    riga.QtaProdotta = 0;
                }
            }
        }

        /// <summary>
        /// Controlla l'entity master prima dell'update ricordarsi che la prima nota vendite può chiamare sia la chiamata di fatture che di ordini
        /// </summary>
        /// <param name="messageList"></param>
        protected override void CheckUpdateMaster(Pellarex.EstroAF.MessageList messageList)
        {
            // Header checks before saving; each rule adds an Error or Warning MessageItem and none
            // stops the later rules. Some rules apply only to certain document types, licences or
            // customer settings, as each block states.
            long startTime = Pellarex.Common.Logger.StartTime((string)null, mItemName);

            base.CheckUpdateMaster(messageList);

            // Without destination management, a billing or shipping customer equal to the main
            // customer gives a warning each.
            if (this.Entity.TipologiaAnagrafica == TipoAnagrafica.Cliente && !this.Entity.Impostazioni.AbilitaGestioneDestini)
            {
                if (this.Entity.CodaDocumento.IdAnagraficaRiferimento == this.Entity.IdAnagrafica)
                {
                    messageList.Add(new MessageItem("Il Cliente di Fatturazione è uguale al Cliente", -1, "IdAnagraficaRiferimento", MessageType.Warning));
                }

                if (this.Entity.CodaDocumento.IdAnagraficaSpedizione == this.Entity.IdAnagrafica)
                {
                    messageList.Add(new MessageItem("Il Cliente di Spedizione è uguale al Cliente", -1, "IdAnagraficaSpedizione", MessageType.Warning));
                }
            }


            // Split-payment customers cannot use automatic closing of due dates: an error on the
            // payment condition.
            if (this.Entity.Impostazioni.IsClienteSplitPayment)
            {
                if (this.Entity.Impostazioni.ChiusuraAutomaticaScadenze)
                {
                    messageList.Add(new MessageItem("Non è possibile eseguire una chiusura automatica su un documento relativo ad un cliente Split Payment", -1, "CondizionePagamento", MessageType.Error));
                }
            }

            // Credit checks skip offers, framework orders and the case where credit-blocking
            // customers are included.
            if (this.Entity.TipoDocumento != TipologiaDocumento.OffertaDiVendita)
            {
                if (this.Entity.Impostazioni.FidoAbilitato && !this.Entity.Impostazioni.IncludiClientiFidoBloccante && !this.Entity.ProprietaVenditaEDI.OrdineQuadro)
                {
                    this.CheckFidoCliente(messageList);
                }
            }

            if (this.Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita || this.Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
            {
                // A duplicate number warning applies to offers and orders with a number, unless
                // warnings are switched off; the lookup excludes this document's own id.
                if (!String.IsNullOrWhiteSpace(this.Entity.NumeroDocumento) && !this.Entity.WarningOff)
                {
                    if (AlbeTorCommon.GetDuplicatoDocumento(AlbeTor, Entity.TipoDocumento, Entity.IdDocumento, Entity.DataRegistrazione, Entity.TipoFamiglia, Entity.CodiceNumerazione, Entity.NumeroDocumento).IsValid)
                    {
                        messageList.Add(new MessageItem("Attenzione. Il documento è già stato inserito", -1, "NumeroDocumento", MessageType.Warning));
                    }
                }
            }

            // checkSezionale decides whether the payment condition rule further down runs. Offers
            // and accompanying receipts skip both the VAT section block and that rule; summary
            // receipts whose accounting causal is Generica skip only the payment rule, as their
            // section checks still run in the else branch.
            bool checkSezionale = true;
            if (this.Entity.TipoDocumento == TipologiaDocumento.OffertaDiVendita || this.Entity.TipoDocumento == TipologiaDocumento.ScontrinoAccompagnatorio)
            {
                checkSezionale = false;
            }
            else
            {
                if (this.Entity.TipoDocumento == TipologiaDocumento.CorrispettiviRiepilogativi ||
                   this.Entity.TipoDocumento == TipologiaDocumento.CorrispettiviRiepilogativiCip)
                {
                    CausaliContabili causale = AlbeTorCommon.GetCausaliContabili(AlbeTor, Entity.ProprietaEDI.CausaleContabile);
                    if (causale.IsValid && causale.TipoAnagrafica == TipoAnagraficaOperativa.Generica)
                    {
                        checkSezionale = false;
                    }
                }
                else
                {
                    checkSezionale = true;
                }


                // The section is read once and shared by the congruence and split-payment checks
                // below.
                Common.SezionaliIVA sezionale = Common.AlbeTorCommon.GetSezionaleIva(AlbeTor, this.Entity.TipoRegistro, (Int16)this.Entity.DataRegistrazione.Year, this.Entity.SezionaleIva);

                this.CheckCongruenzaSezionale(messageList, sezionale);

                // A document with gift rows that qualifies for split payment needs VAT charged on
                // gifts, otherwise it is an error.
                if (this.Entity.GetRigheDocumento<RigaDocumentoOperativo>().Count(r => r.TipoRiga == TipoRigaDocumento.Omaggio) > 0)
                {
                    if (!this.Entity.Impostazioni.AddebitaIvaSuOmaggi && this.IsPrimaNotaSplitPayment(sezionale))
                    {
                        messageList.Add(new MessageItem("Non è ammessa la gestione di un Documento in Split Payment contenente righe di omaggio ma senza addebito IVA su omaggi", -1, MessageType.Error));
                    }
                }


                // A document that was split payment when opened and no longer qualifies warns that
                // its linked giroconto prima nota will be deleted, when the company uses that
                // giroconto.
                if (this.Entity.Impostazioni.GirocontoFatturaSplitPayment && this.Entity.OldIsSplitPayment)
                {
                    if (!this.IsPrimaNotaSplitPayment(sezionale))
                    {
                        messageList.Add(new MessageItem("Il documento non ha più i requisiti per lo split payment. Verrà cancellata la prima nota di giroconto collegata ", -1, MessageType.Warning));
                    }
                }

                if (this.Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
                {
                    // Orders awaiting advance payment cannot be split payment or have deferred
                    // VAT; each case is a separate error.
                    if (this.Entity.SituazionePagamentoOrdine == TipoSituazionePagamentoOrdini.AttesaPagamentoAnticipato)
                    {
                        if (this.IsPrimaNotaSplitPayment(sezionale))
                        {
                            messageList.Add(new MessageItem("Non è ammessa la gestione di un Documento in Split Payment che preveda il pagamento anticipato", -1, MessageType.Error));
                        }

                        if (this.Entity.IvaEsigibilitaDifferita)
                        {
                            messageList.Add(new MessageItem("Non è ammessa la gestione di un Documento in sospensione che preveda il pagamento anticipato", -1, MessageType.Error));
                        }
                    }
                }
            }

            // Unless due dates are manual, a blank condition and an unknown condition both give
            // the same error; the condition is looked up even when blank.
            if (checkSezionale && this.Entity.GeneraScadenze)
            {
                Common.CondizionePagamento condizionePagamento = Common.AlbeTorCommon.GetCondizionePagamento(AlbeTor, this.Entity.CondizionePagamento);

                if (!this.Entity.ScadenzeManuali && string.IsNullOrWhiteSpace(this.Entity.CondizionePagamento))
                {
                    messageList.Add(new MessageItem("Impostare la condizione di pagamento", -1, "CondizionePagamento", MessageType.Error));
                }
                else if (!this.Entity.ScadenzeManuali && !string.IsNullOrWhiteSpace(this.Entity.CondizionePagamento) && !condizionePagamento.IsValid)
                {
                    messageList.Add(new MessageItem("Impostare la condizione di pagamento", -1, "CondizionePagamento", MessageType.Error));
                }

            }

            if (Pellarex.EstroAF.LicenseHelper.IsEnabled(ModuliGestionali.DistintaBase))
            {
                // With the DistintaBase licence and at least one agent row, the commission
                // schedule and agent detail run their own checks; agent detail is checked against
                // the header agent mode.
                if (this.Entity.DettaglioAgentiEDI.Count > 0)
                {
                    ScadenzaProvvigioneDataLayer scadenzaProvDataLayer = CreateDataLayer<ScadenzaProvvigioneDataLayer>("ScadenzaProvvigioneDataLayer");
                    scadenzaProvDataLayer.CheckUpdate(messageList, this.Entity.ScadenzaProvvigioniEDI, true);

                    DettaglioAgentiDataLayer dettaglioAgentiDataLayer = CreateDataLayer<DettaglioAgentiDataLayer>("DettaglioAgentiDataLayer");
                    dettaglioAgentiDataLayer.CheckUpdate(messageList, this.Entity.DettaglioAgentiEDI, this.Entity.GestioneAgentiinTesta);
                }
            }

            // Prepaid invoices being modified, and prepaid credit notes in any state, must not
            // turn a service's remaining credit negative.
            if (this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Prepagato)
            {
                if ((this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa && this.Entity.EntityState == CardEntityState.Modified) ||
                    this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
                {
                    this.ControlloRighePrepagati(messageList);
                }
            }

            if (this.Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
            {
                var entity = this.Entity as OrdineDaClienteEntity;

                // Orders tied to a contract warn on edit, except when created by order generation
                // or still being added.
                if (entity.IdDocContrattoCollegato != 0)
                {
                    if (!entity.FromGenerazioneOrdiniFatturazione && this.Entity.EntityState != CardEntityState.Added)
                    {
                        Contratto contratto = AlbeTorCRM.GetContratto(AlbeTor, entity.IdDocContrattoCollegato);

                        // The contract number and registration date are passed as the {0} and {1}
                        // arguments.
                        messageList.Add(new MessageItem("L'ordine è relativo al Contratto numero {0} del {1}", -1, MessageType.Warning, new string[] { contratto.NumeroContratto, contratto.DataRegistrazione.ToString() }));
                    }
                }
            }

            if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa)
            {
                var entity = this.Entity as FatturaEmessaEntity;

                if (entity.IdDocContrattoCollegato != 0)
                {
                    // Invoices tied to a contract warn only when modified, prepaid, and not
                    // created by the prepaid invoice creation.
                    if (!entity.FromCreazioneFatturaPrepagato && this.Entity.EntityState != CardEntityState.Added && this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Prepagato)
                    {
                        Contratto contratto = AlbeTorCRM.GetContratto(AlbeTor, entity.IdDocContrattoCollegato);

                        messageList.Add(new MessageItem("La fattura è relativo al Contratto numero {0} del {1}", -1, MessageType.Warning, new string[] { contratto.NumeroContratto, contratto.DataRegistrazione.ToString() }));
                    }
                }

                // TD04 on an invoice gives a warning; on a credit note, any non-blank code other
                // than TD04 does. The code comparison is exact and case-sensitive.
                if (this.Entity.CodaPA.TipoDocumentoPA == "TD04")
                {
                    messageList.Add(new MessageItem("E' stato indicato il tipo documento fatturazione elettronica TD04", -1, "Entity.CodaDocumento.TipoDocumentoPA", MessageType.Warning));
                }
            }

            if (this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa && !String.IsNullOrWhiteSpace(this.Entity.CodaPA.TipoDocumentoPA) && this.Entity.CodaPA.TipoDocumentoPA != "TD04")
            {
                messageList.Add(new MessageItem("E' stato indicato un tipo documento fatturazione elettronica diverso da TD04", -1, "Entity.CodaDocumento.TipoDocumentoPA", MessageType.Warning));
            }



            // With destination management, the billing customer is required except for
            // accompanying receipts and leads; invoices must be issued to the billing customer
            // itself, and billing documents issued to a destination registry give a warning.
            if (this.Entity.Impostazioni.AbilitaGestioneDestini)
            {
                if (this.Entity.TipoDocumento != TipologiaDocumento.ScontrinoAccompagnatorio && this.Entity.TipologiaAnagrafica != TipoAnagrafica.Lead)
                {
                    if (Entity.CodaDocumento.IdAnagraficaRiferimento == 0)
                        messageList.Add(new MessageItem("Non è possibile inserire il documento senza indicare il cliente di fatturazione.", -1, "Entity.CodaDocumento.IdAnagraficaRiferimento", MessageType.Error));
                }
                if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa)
                {
                    if (this.Entity.IdAnagrafica != Entity.CodaDocumento.IdAnagraficaRiferimento)
                    {
                        messageList.Add(new MessageItem("Non è possibile inserire la fattura. Il cliente ed il cliente di fatturazone non coincidono.", -1, MessageType.Error));
                    }
                }
                if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == TipologiaDocumento.Scontrini ||
                    this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa || this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoSuScontrino)

                {
                    if (Entity.IsAnagraficaDestino)
                    {
                        messageList.Add(new MessageItem("Il documento inserito è intestato ad una anagrafica di destino.", -1, MessageType.Warning));
                    }
                }
            }


            if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa || this.Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
            {
                // With no first document type reference, a CIG or CUP code gives a warning because
                // the generated file needs that reference to carry them.
                if (Entity.CodaPA.RiferimentoTipoDocumento == TipoDocumentoPARiferimentoNormativo.Nessuno)
                {
                    if (!string.IsNullOrEmpty(this.Entity.CodiceCIG) || !string.IsNullOrEmpty(this.Entity.CodiceCUP))
                    {
                        messageList.Add(new MessageItem("Per riportare correttamente i codici CIG e CUP nella Generazione file è necessario inserire anche il 1° Tipo Documento.", -1, MessageType.Warning));
                    }

                }

            }

            Pellarex.Common.Logger.StopTime(startTime);
        }

        private void CheckIvaScorporo(MessageList messageList)
        {
            // Counts global margin registrations with a null or empty scorporo VAT code; one or
            // more give a single error.
            if (this.Entity.SezionaleAlMargine && !this.Entity.EscludiRegistroIvaAlMargine)
            {
                int numero = (from RegistrazioniMargineGlobale registrazione in this.Entity.RegistrazioniModificate
                              where registrazione.CodIvaScorporo == null || registrazione.CodIvaScorporo == ""
                              select registrazione).Count();

                if (numero > 0)
                {
                    messageList.Add(new MessageItem("Attenzione, alcune righe nel Registro Iva al Margine - Metodo Globale non hanno indicato il codice iva per lo scorporo.", -1, MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Groups this document's prepaid rows by service, summing Importo and ImportoVB, then adds
        /// each service's sum to the remaining credit recorded by other documents. For example,
        /// other documents leave 100 for a service and this credit note holds -150: 100 + (-150) =
        /// -50, so an error names that service.
        /// </summary>
        private void ControlloRighePrepagati(MessageList messageList)
        {
            StringBuilder query = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            List<RigaPrepagato> listaPerServizio = (from RigaPrepagati righe in this.Entity.DettaglioPrepagatiEDI
                                                    group righe by righe.ServizioPrepagato into accorpamento
                                                    select new RigaPrepagato
                                                    {
                                                        ServizioPrepagato = accorpamento.Key,
                                                        Importo = accorpamento.Sum(a => a.Importo),
                                                        ImportoVB = accorpamento.Sum(a => a.ImportoVB)
                                                    }).ToList();

            foreach (RigaPrepagato prepagato in listaPerServizio)
            {
                List<RigaAnticipi> anticipi = LeggiRighePrepagati(prepagato.ServizioPrepagato);

                if (anticipi.Count > 0)
                {
                    // Only the first row is read; the query groups by service, customer and
                    // currency with all three fixed, so it returns at most one row.
                    if (anticipi[0].Importo + prepagato.Importo < 0)
                    {
                        messageList.Add(new MessageItem("Non è possibile modificare l'importo del servizio prepagato {0} in quanto il credito residuo diventerebbe negativo .", -1, MessageType.Error, new string[] { prepagato.ServizioPrepagato }));
                    }
                }
            }
        }

        /// <summary>
        /// Sums ATTDocAnticipi amounts for the given service, customer and currency, leaving out
        /// this document's own rows when it already has an id; a new document with id 0 is compared
        /// with every existing row.
        /// </summary>
        private List<RigaAnticipi> LeggiRighePrepagati(string servizioPrepagato)
        {
            StringBuilder query = new StringBuilder();

            DataDB db = DataDBFactory.DBCreate();

            query.Append("SELECT ServizioPrepagato, IdAnagrafica, CodDivisa, ");
            query.Append("Sum(Importo) AS Importo ");
            query.Append("FROM ATTDocAnticipi ");

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, this.Entity.IdDocumento));
            parameters.Add(new DataParameter("@ServizioPrepagato", DataType.String, servizioPrepagato));
            parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, this.Entity.IdAnagrafica));
            parameters.Add(new DataParameter("@CodDivisa", DataType.String, this.Entity.Divisa));

            query.Append("WHERE ServizioPrepagato = @ServizioPrepagato AND ");
            query.Append("IdAnagrafica = @IdAnagrafica AND ");
            query.Append("CodDivisa = @CodDivisa ");

            if (this.Entity.IdDocumento != 0)
            {
                query.Append("AND IdDoc <> @IdDocumento ");
            }

            query.Append("GROUP BY ServizioPrepagato, IdAnagrafica, CodDivisa ");

            // The result is mapped to a list of RigaAnticipi; an empty list means no other
            // document has movements for that service.
            return db.ExecuteRead<List<RigaAnticipi>>(query.ToString(), parameters);
        }

        /// <summary>
        /// Chiamato prima dello Save/Register.
        /// Controlla la congruenza tra il sezionale indicato nel documento ed il tipo documento
        /// </summary>
        /// <param name="messageList">Eventuale messaggio di controllo</param>
        /// <returns>Questa variabile può essere ridefinita in classi ereditate per returnr un eventuale sezionale modificabile</returns>
        protected virtual Pellarex.Common.SezionaliIVA CheckCongruenzaSezionale(MessageList messageList, Common.SezionaliIVA sezionale)
        {
            // Runs the section rules and returns the section unchanged; derived classes can
            // override it. A ventilated section is an error only for CorrispettiviRiepilogativi,
            // while the PA and split-payment checks run for every type except CIP summary
            // receipts, receipts and credit notes on receipts.
            if (this.Entity.TipoDocumento == TipologiaDocumento.CorrispettiviRiepilogativi || this.Entity.TipoDocumento == TipologiaDocumento.CorrispettiviRiepilogativiCip)
            {
                if (this.Entity.TipoDocumento == TipologiaDocumento.CorrispettiviRiepilogativi && sezionale.IsValid && sezionale.TipoVentilazione == TipoCorrispettivo.Ventilato)
                {
                    messageList.Add(new MessageItem("Non è possibile impostare un sezionale con tipo corrispettivo ventilato.", -1, "SezionaleIva", MessageType.Error));
                }
            }

            if (this.Entity.TipoDocumento != TipologiaDocumento.CorrispettiviRiepilogativiCip &&
                this.Entity.TipoDocumento != TipologiaDocumento.Scontrini &&
                this.Entity.TipoDocumento != TipologiaDocumento.NotaDiCreditoSuScontrino)
            {
                this.CheckCongruenzaSezionale_PA(messageList, sezionale);
                this.CheckCongruenzaSezionale_SplitPayment(messageList, sezionale);
            }

            return sezionale;
        }

        protected virtual void CheckCongruenzaSezionale_PA(MessageList messageList, Common.SezionaliIVA sezionale)
        {
            // For public bodies, blank CIG and CUP give one warning; charging stamp duty is an
            // error on a new document and a warning on an existing one.
            if (Entity.Impostazioni.IsEntePubblico)
            {
                if (String.IsNullOrWhiteSpace(this.Entity.CodiceCIG) && String.IsNullOrWhiteSpace(this.Entity.CodiceCUP))
                {
                    messageList.Add(new MessageItem("Non sono stati impostati il Codice CIG e il Codice CUP. Potrebbero essere informazioni importanti in fase di Fatturazione Elettronica", -1, "CodiceCIG", MessageType.Warning));
                }

                if (this.Entity.CodaDocumento.AddebitaBolli)
                {
                    messageList.Add(new MessageItem("L'addebito del bollo non è consentito ad un soggetto PA", -1, "AddebitaBolli", this.Entity.EntityState == CardEntityState.Added ? MessageType.Error : MessageType.Warning));
                }

            }
        }

        protected virtual void CheckCongruenzaSezionale_SplitPayment(MessageList messageList, Common.SezionaliIVA sezionale)
        {
            // Split-payment customers with a valid non-split section get a warning. Other
            // customers with a split section get an error, and public bodies that are not split
            // payment get a warning on a non-split section. An invalid section triggers none of
            // these.
            if (this.Entity.Impostazioni.IsClienteSplitPayment)
            {
                if (sezionale.IsValid)
                {
                    if (!sezionale.SplitPayment)
                    {
                        messageList.Add(new MessageItem("Incongruenza tra il tipo cliente e il sezionale indicato", -1, "SezionaleIva", MessageType.Warning));
                    }
                }
            }
            else
            {
                if (sezionale.IsValid)
                {
                    if (sezionale.SplitPayment)
                    {
                        messageList.Add(new MessageItem("Incongruenza tra il tipo cliente e il sezionale indicato", -1, "SezionaleIva", MessageType.Error));
                    }
                }
                if (this.Entity.Impostazioni.IsEntePubblico && sezionale.IsValid && !sezionale.SplitPayment)
                {
                    messageList.Add(new MessageItem("Incongruenza tra il tipo cliente e il sezionale indicato", -1, "SezionaleIva", MessageType.Warning));
                }
            }
        }

        /// <summary>
        /// Controlla l'entity slave prima dell'update ricordarsi che la prima nota vendite può chiamare sia la chiamata di fatture che di ordini
        /// </summary>
        /// <param name="messageList"></param>
        protected override void CheckUpdateSlaves(Pellarex.EstroAF.MessageList messageList)
        {
            // Row checks before saving: missing delivery dates on customer orders when date
            // control is on, and unlinked notes for public-body customers. Each rule produces
            // warnings with the row position.
            long startTime = Pellarex.Common.Logger.StartTime((string)null, mItemName);

            base.CheckUpdateSlaves(messageList);

            if (this.Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
            {
                if (this.Entity.ProprietaEDI.ControlloDataConsegna)
                {
                    // Rows are checked only when the header lacks a confirmed or requested date; a
                    // row is flagged when it is an article, service or gift row and both its row
                    // dates are empty.
                    if (DBHelper.IsNullDate(this.Entity.DataPresConsConfermata) || DBHelper.IsNullDate(this.Entity.DataPresConsRichiesta))
                    {
                        Pellarex.EstroAF.RowValidations rules = new RowValidations();
                        rules.Add(new Pellarex.EstroAF.RowValidation<RigaDocumentoOperativo>()
                        {
                            Predicate = a => (a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Servizio ||
                                a.TipoRiga == TipoRigaDocumento.Omaggio)
                                && (DBHelper.IsNullDate(a.DataPresConsegnaRichiesta) && DBHelper.IsNullDate(a.DataPresConsegnaConfermata)),
                            Message = (row, pos) =>
                                    new Pellarex.EstroAF.MessageItem(
                                        "Riga {0}: Attenzione, la Data Prevista Consegna non è stata valorizzata.", -1, MessageType.Warning, new string[] { pos })
                        });

                        this.Entity.GetRigheDocumento<RigaDocumentoOperativo>().CheckValidationRules(rules, messageList);
                    }
                }
            }

            if (this.Entity.Impostazioni.IsEntePubblico)
            {
                // For public bodies, a note row whose linked row is 0 gives a warning; notes
                // marked -1 are linked by AggiornaLinkNote during PrepareUpdate.
                Pellarex.EstroAF.RowValidations rules = new RowValidations();
                rules.Add(new Pellarex.EstroAF.RowValidation<RigaDocumentoVendita>()
                {
                    Predicate = a => a.TipoRiga == TipoRigaDocumento.Nota && a.RigaCollegata == 0,
                    Message = (row, pos) =>
                           new Pellarex.EstroAF.MessageItem(
                               "Riga: {0} - Nota scollegata in presenza di cliente PA", -1, MessageType.Warning, new string[] { pos })
                });

                Entity.GetRigheDocumento<RigaDocumentoVendita>().CheckValidationRules(rules, messageList);
            }

            Pellarex.Common.Logger.StopTime(startTime);
        }

        protected override void CheckConti(MessageList messageList)
        {
            // Missing accounts are errors when the document is being registered and warnings
            // otherwise.
            MessageType warningType = this.Entity.OpzioniDocumento.RegistraDocumento ? MessageType.Error : MessageType.Warning;
            string pianoConti = new TextItem("le Vendite").ToString();

            base.CheckConti(messageList);

            // The Conai account is checked only when the Conai total is positive: first that it is
            // set in company parameters, then that it exists in the chart of accounts.
            if (Entity.TotaleImportoCONAI > 0)
            {
                if (String.IsNullOrWhiteSpace(this.Entity.Impostazioni.ContoConai))
                {
                    messageList.Add(new MessageItem("Impostare nei Parametri Azienda il conto {0} per {1} ", -1, "ContoConai", warningType, new string[] { new TextItem("Conto Conai").ToString(), pianoConti }));
                }
                else if (!AlbeTorCommon.GetPianoDeiConti(AlbeTor, this.Entity.Impostazioni.ContoConai).IsValid)
                {
                    messageList.Add(new MessageItem("Il Conto {0} per {1} non è presente nel Piano dei Conti", -1, "ContoConai", warningType, new string[] { new TextItem("Conto Conai").ToString(), pianoConti }));
                }
            }
        }

        #endregion

        #region Logica aggiuntiva Updata/Delete/Check

        protected override void GetControparte()
        {
            // The counterpart is computed for this document and also sets the document language.
            mControparteResult = AlbeTorVendite.GetControparteResult(AlbeTor, this.Entity, true);
            this.Entity.Lingua = mControparteResult.Lingua;
        }

        /// <summary>
        /// Builds header parameters for the margin register queries; FatturaEmessa keeps its type,
        /// while every other type is sent as NotaDiCreditoEmessa, both with the document id.
        /// </summary>
        protected override DataParameters ParametriTesta(int idRiga, int idRegistro, DateTime dataIvaRiga)
        {
            DataParameters parameters = new DataParameters();

            if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa)
            {
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.FatturaEmessa));
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, this.Entity.IdDocumento));
            }
            else
            {
                parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.NotaDiCreditoEmessa));
                parameters.Add(new DataParameter("@IdDoc", DataType.Int, this.Entity.IdDocumento));
            }

            parameters.Add(new DataParameter("@IdRegistro", DataType.Int, idRegistro));
            parameters.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));
            parameters.Add(new DataParameter("@DataRegistrazione", DataType.Date, dataIvaRiga));

            return parameters;
        }

        protected override void CheckUpdate_IvaAlMargineMetodoGlobale(Pellarex.EstroAF.MessageList messageList)
        {
            // Applies only to margin sections not excluded from the register. Deferred VAT is an
            // error on its own; otherwise missing scorporo code, quantity 0 or missing description
            // are errors, and when the prima nota is not generated an empty register, totals that
            // differ from the document total, or dates that differ from the VAT date give
            // warnings.
            base.CheckUpdate_IvaAlMargineMetodoGlobale(messageList);

            if (this.Entity.SezionaleAlMargine && !this.Entity.EscludiRegistroIvaAlMargine)
            {
                if (this.Entity.IvaEsigibilitaDifferita)
                {
                    messageList.Add(new MessageItem("Attenzione, non è possibile registrare un documento iva al margine metodo globale ed iva ad esigibilità differita", -1, MessageType.Error));
                }
                else
                {
                    this.CheckIvaScorporo(messageList);

                    if ((from RegistrazioniMargineGlobale registrazione in this.Entity.RegistrazioniModificate
                         where registrazione.Quantita == 0
                         select registrazione).Count() > 0)
                    {
                        messageList.Add(new MessageItem("Attenzione, alcune righe nel Registro Iva al Margine - Metodo Globale non hanno indicata la quantità", -1, MessageType.Error));
                    }

                    if ((from RegistrazioniMargineGlobale registrazione in this.Entity.RegistrazioniModificate
                         where registrazione.Descrizione == null || registrazione.Descrizione == ""
                         select registrazione).Count() > 0)
                    {
                        messageList.Add(new MessageItem("Attenzione, alcune righe nel Registro Iva al Margine - Metodo Globale non hanno indicata la descrizione", -1, MessageType.Error));
                    }

                    if (!this.Entity.GeneraPrimaNota)
                    {
                        if (this.Entity.RegistrazioniModificate.Count() == 0)
                        {
                            messageList.Add(new MessageItem("Attenzione, il sezionale è al Margine ma non sono presenti righe nel Registro Iva al Margine - Metodo Globale.", -1, MessageType.Warning));
                        }
                        else if (this.Entity.RegistrazioniModificate.Sum(a => a.ImportoTotale) != this.Entity.TotaleDocumento)
                        {
                            messageList.Add(new MessageItem("Attenzione, il Totale delle righe del Registro Iva al Margine - Metodo Globale è diverso dal Totale Documento.", -1, MessageType.Warning));
                        }

                        if ((from RegistrazioniMargineGlobale registrazione in this.Entity.RegistrazioniModificate
                             where registrazione.DataCompetenzaIva != this.Entity.DataIva
                             select registrazione).Count() != 0)
                        {
                            messageList.Add(new MessageItem("Attenzione, una o più righe nel Registro Iva al Margine - Metodo Globale hanno Data Compentenza Iva diversa da quella indicata nel documento.", -1, MessageType.Warning));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the global margin registrations when none are in memory: they are read from the
        /// register using the prima nota or document key. When that finds none or the rows changed,
        /// and registrations are not manual, they are rebuilt from the rows.
        /// </summary>
        private void PrepareUpdate_MargineGlobale()
        {
            if (this.Entity.SezionaleAlMargine)
            {
                if (this.Entity.RegistrazioniModificate == null || this.Entity.RegistrazioniModificate.Count() == 0)
                {
                    DataParameters parameters = new DataParameters();

                    int colleg = 0;

                    // Documents that generate the prima nota store registrations under the prima
                    // nota type and id, others under their own type and id.
                    if (this.Entity.GeneraPrimaNota)
                    {
                        parameters.Add(new DataParameter("@TipoDoc", DataType.Int, TipologiaDocumento.PrimaNotaVendite));
                        parameters.Add(new DataParameter("@IdDoc", DataType.Int, this.Entity.IdPrimaNota));
                    }
                    else
                    {
                        parameters.Add(new DataParameter("@TipoDoc", DataType.Int, this.Entity.TipoDocumento));
                        parameters.Add(new DataParameter("@IdDoc", DataType.Int, this.Entity.IdDocumento));
                    }

                    this.Entity.RegistrazioniModificate = this.LeggiRegistro(parameters);

                    if (this.Entity.RegistrazioniModificate.Count() == 0 || this.Entity.RigheDocumentoModificate)
                    {
                        if (!this.Entity.RegIvaMargineGlobaleManuali)
                        {
                            // The list is cleared before rebuilding; one registration is added for
                            // each article, service or gift row, numbered 0, 1, 2 in row order.
                            this.Entity.RegistrazioniModificate.Clear();

                            foreach (RigaDocumentoVendita riga in this.Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(a =>
                                a.TipoRiga == TipoRigaDocumento.Articolo ||
                                a.TipoRiga == TipoRigaDocumento.Servizio ||
                                a.TipoRiga == TipoRigaDocumento.Omaggio))
                            {
                                RegistrazioniMargineGlobale item = new RegistrazioniMargineGlobale();
                                item.Descrizione = riga.Descrizione;
                                item.IdRiga = colleg;
                                item.ImportoTotale = riga.TotaleVB;
                                item.Quantita = riga.Quantita;
                                // The scorporo code comes from the row's VAT rate, taken from its
                                // used-goods scorporo code.
                                item.CodIvaScorporo = Common.AlbeTorCommon.GetAliquotaIva(AlbeTor, riga.Iva).CodIvaScorporoBeniUsati;
                                item.DataCompetenzaIva = this.Entity.DataCompetenza;

                                this.Entity.RegistrazioniModificate.Add(item);
                                colleg++;
                            }

                            // Tail expenses are added after the row registrations; colleg is
                            // passed by reference so their numbering continues from the last row.
                            this.Entity.RegistrazioniModificate = this.AggiuntaSpeseDiCoda(ref colleg, this.Entity.RegistrazioniModificate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Links every note row whose linked row is -1 to the first article, service, gift or note
        /// row in document order; with no such row the notes keep -1.
        /// </summary>
        private void AggiornaLinkNote()
        {
            IEnumerable<RigaDocumentoVendita> righeCommento = this.Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.TipoRiga == TipoRigaDocumento.Nota && a.RigaCollegata == -1);
            RigaDocumentoVendita rigaCollegata = this.Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(a =>
                    a.TipoRiga == TipoRigaDocumento.Articolo ||
                    a.TipoRiga == TipoRigaDocumento.Servizio ||
                    a.TipoRiga == TipoRigaDocumento.Omaggio ||
                    a.TipoRiga == TipoRigaDocumento.Nota).FirstOrDefault();

            if (righeCommento != null && rigaCollegata != null)
            {
                foreach (RigaDocumentoVendita riga in righeCommento)
                {
                    riga.RigaCollegata = rigaCollegata.IdRiga;
                }
            }
        }

        /// <summary>
        /// Restituisce la lista dei controlli sul fido del cliente per il documento duplicato
        /// </summary>
        /// <returns></returns>
        protected virtual Pellarex.EstroAF.MessageList FidoControlliDuplicazioneDocumento()
        {
            FidoDataLayer fidoDataLayer = base.CreateDataLayer<FidoDataLayer>("FidoDataLayer");
            Pellarex.EstroAF.MessageList messageList = new Pellarex.EstroAF.MessageList();

            Common.Anagrafica anagrafica = Common.AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
            string name = null;
            if (anagrafica.IsValid)
            {
                name = anagrafica.RagioneSociale;

            }
            else
            {
                name = string.Empty;
            }
            fidoDataLayer.CheckFido(messageList, Entity, name);


            return messageList;
        }

        /// <summary>
        /// Same credit check as FidoControlliDuplicazioneDocumento, but the messages go into the
        /// caller's list.
        /// </summary>
        protected virtual void CheckFidoCliente(MessageList messageList)
        {
            FidoDataLayer fidoDataLayer = base.CreateDataLayer<FidoDataLayer>("FidoDataLayer");
            Common.Anagrafica anagrafica = Common.AlbeTorCommon.GetAnagrafica(AlbeTor, Entity.IdAnagrafica);
            string name = null;
            if (anagrafica.IsValid)
            {
                name = anagrafica.RagioneSociale;

            }
            else
            {
                name = string.Empty;
            }
            fidoDataLayer.CheckFido(messageList, Entity, name);
        }

        /// <summary>
        /// Recalculates the purchase value of each article and service row from the article's units
        /// and conversion factor, the document date and the warehouse chosen by DeterminaMagazzino.
        /// </summary>
        private void ImpostaValoreAcquisto()
        {
            ArticoloMagazzinoDataLayer articoloMagazzinoDAL = base.CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            Common.ParametriAziendaMagazzino parametriAziendaMagazzino = Common.AlbeTorCommon.GetParametriAziendaMagazzino(this.AlbeTor);

            foreach (RigaDocumentoVendita riga in Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(a =>
                    a.TipoRiga == TipoRigaDocumento.Articolo ||
                    a.TipoRiga == TipoRigaDocumento.Servizio))
            {
                Common.ProdottiArticoli prodottoArticolo = Common.AlbeTorCommon.GetProdottiArticoli(AlbeTor, riga.Articolo);
                string magazzino = this.DeterminaMagazzino(parametriAziendaMagazzino, riga);

                riga.ValoreAcquistoVB = articoloMagazzinoDAL.ImpostaValoreAcquisto(this.Entity.ProprietaVenditaEDI, this.Entity.DataDocumento, riga.TipoRiga, riga.Articolo,
                    prodottoArticolo.UnitaMisuraBase, riga.UnitaMisura, prodottoArticolo.UnitaMisuraAcquisto, riga.FattoreConversione, magazzino);
            }
        }

        /// <summary>
        /// Returns the company default warehouse unless the row's deposit maps to a warehouse. For
        /// transfer causals a FlagQtaDisponibile of -1 picks the first deposit and any other value
        /// the second; other causals use the first deposit.
        /// </summary>
        private string DeterminaMagazzino(Common.ParametriAziendaMagazzino aziendaMag, RigaDocumentoVendita riga)
        {
            string magazzino = aziendaMag.MagazzinoDefault;

            string depositoMov;

            if (riga.Causale1_MovimentoDaDepositoADeposito)
            {
                if ((int)riga.Causale1_FlagQtaDisponibile == -1)
                {
                    depositoMov = riga.Deposito1;
                }
                else
                {
                    depositoMov = riga.Deposito2;
                }
            }
            else
            {
                depositoMov = riga.Deposito1;
            }

            if (!string.IsNullOrWhiteSpace(depositoMov))
            {
                Common.Deposito depMag = Common.AlbeTorCommon.GetDeposito(AlbeTor, depositoMov);
                // A deposit that is not found, or that has no warehouse set, leaves the default
                // warehouse in place.
                if (depMag != null && !string.IsNullOrWhiteSpace(depMag.Magazzino))
                {
                    magazzino = depMag.Magazzino;
                }
            }

            return magazzino;
        }

        /// <summary>
        /// Convenience overload that looks up the section by register type, year and code before
        /// applying the rules.
        /// </summary>
        private bool IsPrimaNotaSplitPayment()
        {
            Common.SezionaliIVA sezionale = Common.AlbeTorCommon.GetSezionaleIva(AlbeTor, this.Entity.TipoRegistro, (Int16)this.Entity.DataRegistrazione.Year, this.Entity.SezionaleIva);
            return IsPrimaNotaSplitPayment(sezionale);
        }

        private bool IsPrimaNotaSplitPayment(Common.SezionaliIVA sezionale)
        {
            // Split payment needs an invoice or credit note, not Intrastat, a non-zero VAT total,
            // and both a split section and a split customer.
            if (this.Entity.TipoDocumento != TipologiaDocumento.FatturaEmessa && this.Entity.TipoDocumento != TipologiaDocumento.NotaDiCreditoEmessa) { return false; }
            if (this.Entity.Intrastat) { return false; }
            if (this.Entity.CastellettoIvaEDI.TotaleImpostaVB != 0)
            {
                // Lo Split Payment si applica dal 2015
                if (this.Entity.DataRegistrazione.Year >= 2015 && sezionale.SplitPayment && this.Entity.Impostazioni.IsClienteSplitPayment)
                { return true; }
            }

            return false;
        }

        /// <summary>
        ///  Serve ad impostare in un documento di ordine il dato della data di pagamento ordini
        /// </summary>
        private void AggiornaDatiPagamentoOrdine()
        {
            // Customer orders only: a valid condition with advance payment sets
            // AttesaPagamentoAnticipato; any other or unknown condition sets Ordinario; the
            // payment date is always cleared.
            if (this.Entity.TipoDocumento == TipologiaDocumento.OrdineDaCliente)
            {
                Common.CondizionePagamento condPag = AlbeTorCommon.GetCondizionePagamento(AlbeTor, Entity.CondizionePagamento);
                if (condPag.IsValid)
                {
                    Entity.SituazionePagamentoOrdine = condPag.PagamentoAnticipato ? TipoSituazionePagamentoOrdini.AttesaPagamentoAnticipato : TipoSituazionePagamentoOrdini.Ordinario;

                }
                else
                {
                    Entity.SituazionePagamentoOrdine = TipoSituazionePagamentoOrdini.Ordinario;
                }
                Entity.DataPagamentoOrdine = DBHelper.NullDateValue;
            }
        }

        /// <summary>
        /// For each non-deleted movement detail with a serial number, matching evasion details of
        /// this document, or of a not-yet-saved one with id 0, get produced quantity 1 in the
        /// database and in memory, so each serial counts as one unit produced.
        /// </summary>
        private void AggiornaQuantitaProdottaMatricole(DataDB db)
        {
            string queryString = "";
            DataParameters parameters;

            foreach (Common.RigaDettaglioMovimentazioneBase riga in this.Entity.DettagliMovimentazione.Where(a => a.State != EntityState.Deleted && a.IdMatricola > 0))
            {
                foreach (Common.RigaDettaglioEvasioneCommon dettaglio in this.Entity.DettaglioEvasione.Where(a =>
                    (a.IdDocumento == Entity.IdDocumento || a.IdDocumento == 0) && a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio &&
                     a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione))
                {
                    parameters = new DataParameters();
                    parameters.Add(new DataParameter("IdDoc", DataType.Int, dettaglio.IdDocumento));
                    parameters.Add(new DataParameter("IdRiga", DataType.Int, dettaglio.IdRiga));
                    parameters.Add(new DataParameter("NrDettaglio", DataType.Int, dettaglio.NrDettaglio));
                    parameters.Add(new DataParameter("NrDettaglioMov", DataType.Int, dettaglio.NrDettaglioMovimentazione));
                    parameters.Add(new DataParameter("NrDettaglioEvasione", DataType.Int, dettaglio.NrDettaglioEvasione));

                    // Both the quantity and its base-unit counterpart are set to exactly 1 as
                    // DECIMAL(19,8).
                    queryString = @"UPDATE ATTDocDettaglioEvasione
                            SET QtaProdotta = CAST(1 AS DECIMAL(19,8)),
                                QtaProdottaBase = CAST(1 AS DECIMAL(19,8))
                            WHERE IdDoc = @IdDoc AND 
                                  IdRiga = @IdRiga AND 
                                  NrDettaglio = @NrDettaglio AND 
                                  NrDettaglioMov = @NrDettaglioMov AND 
                                  NrDettaglioEvasione = @NrDettaglioEvasione";

                    db.ExecuteCommand(queryString, parameters);
                    dettaglio.QtaProdotta = 1;
                    dettaglio.QtaProdottaBase = 1;
                }
            }
        }

        /// <summary>
        /// Deletes every prepaid row of this document by document id.
        /// </summary>
        private void DeletePrepagati(DataDB db)
        {
            StringBuilder query = new StringBuilder();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, this.Entity.IdDocumento));

            query.Append("DELETE FROM ATTDocAnticipi ");
            query.Append("WHERE IdDoc = @IdDocumento ");

            db.ExecuteCommand(query.ToString(), parameters);
        }

        /// <summary>
        /// Deletes every receipt link of this document by document id.
        /// </summary>
        private void DeleteLinkRigheScontrino(DataDB db)
        {
            StringBuilder query = new StringBuilder();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, this.Entity.IdDocumento));

            query.Append("DELETE FROM ATTDocLinkRigheScontrini ");
            query.Append("WHERE IdDoc = @IdDocumento ");

            db.ExecuteCommand(query.ToString(), parameters);
        }

        /// <summary>
        /// Reads this document's receipt links through a new connection, outside any update in
        /// progress.
        /// </summary>
        private List<RigaDettaglioLinkScontrino> LeggiLinkRigheScontrino()
        {
            StringBuilder query = new StringBuilder();

            DataParameters parameters = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();

            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, this.Entity.IdDocumento));

            query.Append("SELECT * FROM ATTDocLinkRigheScontrini ");
            query.Append("WHERE IdDoc = @IdDocumento ");

            return db.ExecuteRead<List<RigaDettaglioLinkScontrino>>(query.ToString(), parameters);
        }

        /// <summary>
        /// Updates the header of the linked receipt: segno 1 sets the flags to true, any other
        /// value to false. An invoice sets FatturaGenerata, plus MagazzinoAggiornato when it is
        /// accompanying; any other caller type sets MagazzinoAggiornato only.
        /// </summary>
        private void AggiornaScontrino(DataDB db, int segno)
        {
            StringBuilder query = new StringBuilder();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDocumento", DataType.Int, this.Entity.IdDocScontrino));

            if (this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa)
            {
                query.Append("UPDATE MAGScontriniTeste SET FatturaGenerata = @FatturaGenerata ");
                parameters.Add(new DataParameter("@FatturaGenerata", DataType.Boolean, segno == 1));

                if (this.Entity.Accompagnatoria)
                {
                    parameters.Add(new DataParameter("@MagazzinoAggiornato", DataType.Boolean, segno == 1));
                    query.Append(", MagazzinoAggiornato = @MagazzinoAggiornato ");
                }
            }
            else
            {
                parameters.Add(new DataParameter("@MagazzinoAggiornato", DataType.Boolean, segno == 1));
                query.Append("UPDATE MAGScontriniTeste SET MagazzinoAggiornato = @MagazzinoAggiornato ");
            }

            query.Append("WHERE IdDoc = @IdDocumento ");

            db.ExecuteCommand(query.ToString(), parameters);
        }

        /// <summary>
        /// Replaces the in-memory prepaid rows with a new list; PrepagatiSaldo documents get both
        /// prepaid and balance rows, Prepagato only prepaid and Saldo only balance.
        /// </summary>
        private void CreaRigheGestionePrepagati()
        {
            this.Entity.DettaglioPrepagatiEDI = new List<RigaPrepagati>();

            if (this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Prepagato || this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PrepagatiSaldo)
            {
                this.CreaRighePrepagati();
            }

            if (this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.Saldo || this.Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.PrepagatiSaldo)
            {
                this.CreaRigheSaldo();
            }
        }

        /// <summary>
        /// Balance rows come from non-deleted service rows that are marked as deducted; they keep
        /// the row's own prepaid service code.
        /// </summary>
        private void CreaRigheSaldo()
        {
            List<RigaDocumentoVendita> righeDocumento = this.Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.State != EntityState.Deleted &&
                                              a.TipoRiga == TipoRigaDocumento.Servizio && a.IsServizioDetratto).ToList();

            this.CompilaDettaglioPrepagati(righeDocumento, true);
        }

        /// <summary>
        /// Prepaid rows come from non-deleted, non-deducted service rows without a prepaid service
        /// code; their service is the row's article.
        /// </summary>
        private void CreaRighePrepagati()
        {
            List<RigaDocumentoVendita> righeDocumento = this.Entity.GetRigheDocumento<RigaDocumentoVendita>().Where(a => a.State != EntityState.Deleted &&
                                 a.TipoRiga == TipoRigaDocumento.Servizio &&
                                 string.IsNullOrWhiteSpace(a.ServizioPrepagato) && !a.IsServizioDetratto).ToList();

            this.CompilaDettaglioPrepagati(righeDocumento, false);
        }

        private void CompilaDettaglioPrepagati(List<RigaDocumentoVendita> rigaDocumento, bool saldo)
        {
            // Invoices add credit (+1) and any other type subtracts it (-1). For example, a credit
            // note row with taxable 100 and VAT 22 on a VAT-inclusive document gives -122,
            // converted to base currency with the document exchange rate.
            Int32 segno = this.Entity.TipoDocumento == TipologiaDocumento.FatturaEmessa ? 1 : -1;

            foreach (RigaDocumentoVendita riga in rigaDocumento)
            {
                RigaPrepagati rigaPrepAnticipi = new RigaPrepagati();

                rigaPrepAnticipi.State = EntityState.Added;
                rigaPrepAnticipi.IdDocumento = this.Entity.IdDocumento;
                rigaPrepAnticipi.IdRiga = riga.IdRiga;
                rigaPrepAnticipi.DataRegistrazione = this.Entity.DataRegistrazione;
                rigaPrepAnticipi.IdAnagrafica = this.Entity.IdAnagrafica;
                rigaPrepAnticipi.Divisa = this.Entity.Divisa;
                rigaPrepAnticipi.Importo = riga.Imponibile * segno;

                if (this.Entity.ValoreUnitarioIvato)
                {
                    rigaPrepAnticipi.Importo += riga.Imposta * segno;
                }

                rigaPrepAnticipi.ImportoVB = this.Entity.CambioDocumentoEDI.ControvaloreVB(rigaPrepAnticipi.Importo);
                rigaPrepAnticipi.ServizioPrepagato = saldo ? riga.ServizioPrepagato : riga.Articolo;

                this.Entity.DettaglioPrepagatiEDI.Add(rigaPrepAnticipi);
            }

        }

        #endregion

    }
}
