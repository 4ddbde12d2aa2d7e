/*
 * Handles purchase-side operational documents such as supplier orders, requests for offer,
 * received delivery notes (DDT), received invoices, credit notes and subcontractor work orders, on
 * top of the shared operational document engine. Each override calls its base method first and
 * then adds purchase rules. The read and "Imposta" methods prepare the entity and keep snapshots,
 * such as the old Intrastat, reverse charge and split payment flags, that the CheckUpdate methods
 * later compare against to raise messages. PrepareUpdate, DeletePreviousData and Update persist
 * side data through direct SQL on the PAS and TEL tables: parcel data, PF closed quantities,
 * document links, e-invoice import state and the margin IVA register. GenerateLinkedEntity turns
 * received DDT rows that clear subcontract work orders into phase-advancement engines, which are
 * saved together with the document.
 */
using Pellarex.Cespiti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Produzione;
using Pellarex.Qualita;
using Pellarex.Terzisti;
using Pellarex.Vendite;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Acquisti
{
    /// <summary>
    /// Holds no state beyond the two phase-advancement lists, and every behaviour is reached
    /// through base-class hooks. Its constructor is protected, so only derived engines for specific
    /// purchase document types can be instantiated.
    /// </summary>
    public class DocumentoAcquistoEngine : DocumentoOperativoEngine
    {

        /// <summary>
        /// Rebuilt from scratch on every GenerateLinkedEntity call. In the non-delete path it
        /// receives each filled AvanzamentoFasiEntity, in the same order in which the matching
        /// engine is added to the returned list. The delete path does not add to it.
        /// </summary>
        protected List<AvanzamentoFasiEntity> mListAvanzamentoFasiEntity;
        /// <summary>
        /// Reset to a new empty list at the start of every GenerateLinkedEntity call, together with
        /// the entity list above.
        /// </summary>
        protected List<AvanzamentoFasiEngine> mListAvanzamentoFasiEngine;




        /// <summary>
        /// Passes the item name straight to the base engine, which uses it to identify the card (it
        /// is also written as the logger label in the CheckUpdate methods).
        /// </summary>
        protected DocumentoAcquistoEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// A typed view of the base class's mBusinessEntity. The direct cast throws
        /// InvalidCastException if the loaded entity is not a DocumentoAcquistoEntity, so every
        /// method here assumes a purchase entity is loaded.
        /// </summary>
        protected DocumentoAcquistoEntity Entity
        {
            get
            {
                return (DocumentoAcquistoEntity)mBusinessEntity;
            }
        }

        #region Read

        /// <summary>
        /// Runs after the base read has filled the entity. When an IVA section code is present, it
        /// looks up that section for the register type and the year of DataRegistrazione, so the
        /// margin-scheme flag follows the section in force for that year.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            // Legge anche impostazioni sul sezionale
            if (!string.IsNullOrWhiteSpace(Entity.SezionaleIva))
                Entity.SetSezionaleAlMargine(AlbeTorCommon.GetSezionaleIva(AlbeTor, Entity.TipoRegistro, (short)Entity.DataRegistrazione.Year, Entity.SezionaleIva));


            // Snapshots the PA electronic state so later changes can be detected. Only this
            // parameterless overload records the snapshot; the key-based overload below does not.
            Entity.OldStatoDocumentoPA = Entity.StatoDocumentoPA;

            return Entity;
        }

        /// <summary>
        /// Key-based read, also used for browsing. It repeats the IVA section lookup so
        /// SezionaleAlMargine is correct even in read-only views, but it leaves OldStatoDocumentoPA
        /// as the base read left it.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            // Legge anche impostazioni sul sezionale
            if (!string.IsNullOrWhiteSpace(Entity.SezionaleIva))
                Entity.SetSezionaleAlMargine(AlbeTorCommon.GetSezionaleIva(AlbeTor, Entity.TipoRegistro, (short)Entity.DataRegistrazione.Year, Entity.SezionaleIva));

            return Entity;
        }

        /// <summary>
        /// Builds a new document by copying another entity. Anything that belongs to the source
        /// document's life is reset: both PA states go to Nessuno, asset codes on rows are cleared
        /// and the split-payment snapshot is set to false, so the copy is checked as a document
        /// that has never been saved.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            base.ReadFromEntity(entity);

            Entity.StatoDocumentoPA = StatoDocumentoPA.Nessuno;
            Entity.OldStatoDocumentoPA = StatoDocumentoPA.Nessuno;

            // The cast relies on TipoDocumento matching the runtime entity type. The offer status
            // of the copy restarts from the emission status configured in the document properties
            // instead of keeping the source's status.
            if (Entity.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore)
                ((RichiestaDiOffertaFornitoreEntity)Entity).CodaOfferta.IdStatoOfferta = ((RichiestaDiOffertaFornitoreEntity)Entity).ProprietaEDI.StatoOffertaEmissione;

            // Clears the asset code on every purchase row that had one, so a copied invoice cannot
            // point to the assets created by the original. Rows without a code are left untouched.
            Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(r => !string.IsNullOrWhiteSpace(r.CodiceCespite)).ToList().ForEach(a => { a.CodiceCespite = string.Empty; });

            Entity.OldIsSplitPayment = false;

            return Entity;
        }


        /// <summary>
        /// After the base template load, only the four listed document types re-apply their
        /// properties when the template is the one named "Base". Of those, only requests for offer
        /// and supplier orders also get a fresh numbering. Every type ends with the split-payment
        /// and PA snapshots reset as for a new document.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            if (Entity.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore || Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore || Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto || Entity.TipoDocumento == TipologiaDocumento.NotaCreditoElettronicaFornitore)
            {
                // The comparison is an exact, case-sensitive string match, so any other template
                // name keeps the properties and numbering stored in the template itself.
                if (templateName == "Base")
                {
                    ProprietaDocumentoOperativo p = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, Entity.TipoFamiglia, Entity.CodiceProprieta);
                    Entity.SetProprieta(p, true);

                    if (Entity.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore || Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
                    {
                        // The numbering comes from the base engine. The two true flags are passed
                        // to SetNumerazioneDocumento so the template's number settings are
                        // overwritten.
                        NumerazioneDocumento n = GetNumerazioneDocumento();
                        Entity.SetNumerazioneDocumento(n, true, true);
                    }
                }
            }

            Entity.OldIsSplitPayment = false;
            Entity.OldStatoDocumentoPA = StatoDocumentoPA.Nessuno;

            return Entity;
        }
        #endregion

        #region Delete

        /// <summary>
        /// Runs before the new data is written. It first removes this document's previous effect on
        /// linked DDT rows; Update then adds the current effect back, so a modified invoice is
        /// subtracted with its old quantities and re-added with the new ones.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);

            // Aggiorna le quantità chiuse da PF
            AggiornaRighePF(Pellarex.Enum.Segno.Negativo, db);

            //Aggiorna dati parcella
            if (Entity.GeneraCompensi)
            {
                // On deletion of a compensation-generating document, parcel data is removed under
                // both the linked-entity key (the prima nota side) and the document's own key, so
                // no parcel rows survive either link.
                if (Entity.EntityState == CardEntityState.Deleted)
                {
                    DatiParcelleDataLayer dataLayer = CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer");
                    dataLayer.EliminaDatiParcella(db, Entity.TipoDocumentoEntitaCollegate, Entity.IdDocumentoEntitaCollegate);
                    dataLayer.EliminaDatiParcella(db, Entity.TipoDocumento, Entity.IdDocumento);
                }
            }
            else
            {
                // On modification of a document that no longer generates compensation, parcel data
                // under the linked-entity key is removed, but only for a supplier counterpart that
                // is not a percipiente and that still carries a parcel id.
                if (Entity.EntityState == CardEntityState.Modified)
                {
                    if (Entity.IdParcella != 0 && Entity.TipologiaControparte == TipoAnagraficaOperativa.Fornitore && !Entity.Impostazioni.IsPercipiente)
                    {
                        DatiParcelleDataLayer dataLayer = CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer");
                        dataLayer.EliminaDatiParcella(db, Entity.TipoDocumentoEntitaCollegate, Entity.IdDocumentoEntitaCollegate);
                    }
                }
            }


            // Acts only when the entity is being deleted; on modification, links are rewritten by
            // UpdateDocumentiLink during Update.
            DeleteDocumentiLink(db);
        }
        #endregion




        #region Buisness Logic

        /// <summary>
        /// Returns the engines to be saved together with this document. Beyond the base list, it
        /// acts only for a received DDT when both the Production and Subcontractor modules are
        /// licensed and at least one evasion detail points to a work order. When saving, each
        /// bill-of-materials article row creates or refreshes one phase-advancement feedback per
        /// linked material row of the work order. When deleting, every feedback already linked to
        /// this DDT is read and returned so the caller processes it with the document.
        /// </summary>
        protected override List<CardEngineBase> GenerateLinkedEntity()
        {
            List<CardEngineBase> toRet = base.GenerateLinkedEntity();
            // Both lists are recreated on each call, so entities gathered during a previous save
            // attempt do not carry over.
            mListAvanzamentoFasiEntity = new List<AvanzamentoFasiEntity>();
            mListAvanzamentoFasiEngine = new List<Produzione.AvanzamentoFasiEngine>();


            if (LicenseHelper.IsEnabled(ModuliGestionali.Produzione) && LicenseHelper.IsEnabled(ModuliGestionali.Terzisti) && Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto)
            {
                // Controlla se contiene righe che generano avanzamento di lavorazione
                if (Entity.DettaglioEvasione.Where(a => a.TipoDocumentoCollegato == TipologiaDocumento.OrdineLavorazione).Count() > 0)
                {
                    if (Entity.EntityState != CardEntityState.Deleted)
                    {
                        // Outward phases are advanced only when the company production parameter
                        // AvanzaFaseEsterte is set; otherwise the returned list contains only the
                        // base engines.
                        if (AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor).AvanzaFaseEsterte)
                        {
                            // Ciclo e ottengo le righe articolo di tipo base
                            foreach (RigaDocumentoAcquisto rigaDocumentoDDTRicevuto in Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.TipoRiga == TipoRigaDocumento.Articolo && a.IsDistintaBase && a.TipoDistinta == TipoDistintaBase.DistintaBase && a.RigaCollegata == 0))
                            {
                                // Righe per il raggruppamento
                                List<RigaDettaglioEvasioneCommon> righeDettaglioEvasioneDocumentoCollegato = GetRigheDettaglioEvasioneGroupedDDTRicevuto(rigaDocumentoDDTRicevuto);

                                // One iteration per distinct linked work order row, as grouped by
                                // GetRigheDettaglioEvasioneGroupedDDTRicevuto, so a row split over
                                // several evasion details still creates one set of feedbacks.
                                foreach (RigaDettaglioEvasioneCommon rigDettaglioEvasioneDDTRicevuto in righeDettaglioEvasioneDocumentoCollegato)
                                {
                                    // The work order is read through a fresh engine for that
                                    // document type. A null result skips the group silently.
                                    DocumentoAcquistoEntity documentoCollegato = CreateEngine<DocumentoAcquistoEngine>("OrdineLavorazione").ExecuteRead<DocumentoAcquistoEntity>(rigDettaglioEvasioneDDTRicevuto.IdDocumentoCollegato);

                                    if (documentoCollegato != null)
                                    {
                                        // Cerco la prima riga derivante dall'ordine c/l
                                        RigaDocumentoAcquisto rigaDocumentoOrdineLavorazione = (from a in documentoCollegato.GetRigheDocumento<RigaDocumentoAcquisto>()
                                                                                                where a.IdRiga == rigDettaglioEvasioneDDTRicevuto.IdRigaDocumentoCollegato
                                                                                                select a).FirstOrDefault();

                                        // Scales the work order's material quantities to the share
                                        // delivered on this DDT. For example, 30 units received
                                        // against a work order row of 120 gives 0.25, so a
                                        // material row of 8 yields a worked quantity of 2 in
                                        // RiempiAvanzamentoFasiParamEntity.
                                        decimal rapportoQuantita = rigaDocumentoDDTRicevuto.Quantita / rigaDocumentoOrdineLavorazione.Quantita;

                                        // Ciclo tutte le righe considerate di tipo materia prima 
                                        foreach (RigaDocumentoAcquisto rigaDocumentoOrdineLavorazioneMateriaPrima in documentoCollegato.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.TipoRiga == TipoRigaDocumento.MaterialeOrdineLavorazioneCollegato && a.RigaCollegata == rigDettaglioEvasioneDDTRicevuto.IdRigaDocumentoCollegato))
                                        {
                                            AvanzamentoFasiParamEntity avanzamentoFasiParamEntity = RiempiAvanzamentoFasiParamEntity(rigaDocumentoOrdineLavorazioneMateriaPrima, rapportoQuantita);

                                            // Only material rows that carry both an outward-phase
                                            // production order id and a phase row id can advance a
                                            // phase; any others are skipped.
                                            if (avanzamentoFasiParamEntity.IdDocOrdineProduzione != 0 && avanzamentoFasiParamEntity.IdRigaLavorazioneOrdineProduzione != 0)
                                            {
                                                AvanzamentoFasiEngine avanzamentoFasiEngine = CreateEngine<AvanzamentoFasiEngine>("AvanzamentoFasi");
                                                // The label marks the engine as generated by a
                                                // received DDT, so it can be distinguished from
                                                // phase advancements entered by hand.
                                                avanzamentoFasiEngine.LinkedEngineName = "Avanzamento Fasi generato da DDT Ricevuto di Entrata Prodotti da Terzista";

                                                AvanzamentoFasiEntity avanzamentoFasiEntity;

                                                // On modification, the feedback already saved for
                                                // the same DDT, work order and material row is
                                                // reloaded in regenerate mode and overwritten, so
                                                // saving twice does not create duplicates. A new
                                                // document, or a row with no previous feedback,
                                                // starts from an empty entity.
                                                if (Entity.EntityState == CardEntityState.Modified)
                                                {
                                                    DataTable dataTableAvanzamentoFasi = GetAvanzamentiLavorazioneCollegati(Entity.IdDocumento, rigaDocumentoOrdineLavorazioneMateriaPrima.IdDocumento, rigaDocumentoOrdineLavorazioneMateriaPrima.IdRiga);
                                                    // Only the first matching feedback row is used;
                                                    // GetAvanzamentiLavorazioneCollegati filters by DDT,
                                                    // work order and row.
                                                    if (dataTableAvanzamentoFasi.Rows.Count > 0)
                                                        avanzamentoFasiEntity = avanzamentoFasiEngine.ExecuteReadRegenerate<AvanzamentoFasiEntity>(DataTableHelper.GetField<int>(dataTableAvanzamentoFasi.Rows[0], "IdFeedback"));
                                                    else
                                                        avanzamentoFasiEntity = avanzamentoFasiEngine.ExecuteRead<AvanzamentoFasiEntity>();
                                                }
                                                else
                                                {
                                                    avanzamentoFasiEntity = avanzamentoFasiEngine.ExecuteRead<AvanzamentoFasiEntity>();
                                                }



                                                // The prepare layer copies the parameter values
                                                // (date, quantity, production order and phase row,
                                                // back-links) into the feedback entity.
                                                CreateDataLayer<AvanzamentoFasiPrepare>("AvanzamentoFasiPrepare").FillOrdineProduzioneEntity(avanzamentoFasiEntity, avanzamentoFasiParamEntity);

                                                // The generated feedback is flagged WarningOff
                                                // before it is queued. The entity goes into the
                                                // field list and its engine into the returned list.
                                                avanzamentoFasiEntity.WarningOff = true;
                                                mListAvanzamentoFasiEntity.Add(avanzamentoFasiEntity);
                                                toRet.Add(avanzamentoFasiEngine);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Cancellazione
                    else
                    {
                        // Passing zero for the work order and row makes
                        // GetAvanzamentiLavorazioneCollegati filter by DDT id alone, so every
                        // feedback generated by this DDT is collected.
                        DataTable dataTableAvanzamentoFasi = GetAvanzamentiLavorazioneCollegati(Entity.IdDocumento, 0, 0);
                        if (dataTableAvanzamentoFasi.Rows.Count > 0)
                        {
                            foreach (DataRow rowAvanzamentoFasi in dataTableAvanzamentoFasi.Rows)
                            {
                                    AvanzamentoFasiEngine avanzamentoFasiEngine = CreateEngine<Produzione.AvanzamentoFasiEngine>("AvanzamentoFasi");
                                    // Reading by IdFeedback loads the existing feedback into its
                                    // engine before the engine is returned to the caller.
                                    AvanzamentoFasiEntity avanzamentoFasiEntity = avanzamentoFasiEngine.ExecuteRead<AvanzamentoFasiEntity>(DataTableHelper.GetField<int>(rowAvanzamentoFasi, "IdFeedback"));
                                    toRet.Add(avanzamentoFasiEngine);
                            }

                        }

                    }
                }
            }
            return toRet;
        }

        /// <summary>
        /// Legge i parametri aziendali
        /// </summary>
        protected override void LeggiParametriAzienda()
        {
            // Legge i parametri azienda della contabilita
            base.LeggiParametriAzienda();

            // Legge i parametri azienda acquisti
            ParametriAziendaAcquisti parametriAziendaACquisti = AlbeTorCommon.GetParametriAziendaAcquisti(AlbeTor);
            // Purchase parameters are layered onto the settings after the base has read the
            // accounting ones, so they can refine those values.
            Entity.Impostazioni.SetParametriAcquisti(parametriAziendaACquisti);

            //Legge i parametri cespiti
            if (LicenseHelper.IsEnabled(ModuliGestionali.Cespiti))
            {
                // Asset parameters are read only when the Assets module is licensed; otherwise the
                // asset settings in Impostazioni stay as the base left them.
                ParametriAziendaCespiti parametriAziendaCespiti = AlbeTorCommon.GetParametriAziendaCespiti(AlbeTor);
                Entity.Impostazioni.SetParametriCespiti(parametriAziendaCespiti);
            }
        }

        /// <summary>
        /// Sets defaults for a new document. Company billing and shipping addresses and the IVA
        /// section are applied only when applicaDefault is true. The raw-material settings of a
        /// work order are loaded in every case when the Subcontractor module is licensed.
        /// </summary>
        protected override void ImpostaDocumentoInNuovo(bool applicaDefault)
        {
            base.ImpostaDocumentoInNuovo(applicaDefault);

            if (applicaDefault)
            {
                // Indirizzo di default
                ParametriAziendaIndirizzi indirizzo;
                // The billing address is taken from company parameters, and only when the lookup
                // returns a valid address; otherwise the field keeps whatever the base set.
                indirizzo = AlbeTorCommon.GetParametriAziendaIndirizzi(AlbeTor, TipoIndirizzo.Fatturazione);
                if (indirizzo.IsValid)
                {
                    Entity.CodaDocumento.IndirizzoFattura = indirizzo.IdIndirizzo;
                }

                // The same rule applies to the goods shipping address.
                indirizzo = AlbeTorCommon.GetParametriAziendaIndirizzi(AlbeTor, TipoIndirizzo.SpedizioneMerce);
                if (indirizzo.IsValid)
                {
                    Entity.CodaDocumento.IndirizzoMerce = indirizzo.IdIndirizzo;
                }

                // With separate activities, the IVA section is looked up for the register type and
                // registration year so the document picks up the activity bound to that section.
                // A10 and A11 registrations are excluded.
                if (Entity.Impostazioni.GestioneAttivitaSeparate && Entity.TipoDocumento != TipologiaDocumento.RegistrazioniA10 && Entity.TipoDocumento != TipologiaDocumento.RegistrazioniA11)
                {
                    SezionaliIVA SezionaleIva = AlbeTorCommon.GetSezionaleIva(AlbeTor, Entity.TipoRegistro, (short)Entity.DataRegistrazione.Year, Entity.SezionaleIva);
                    Entity.SetSezionaleIva(SezionaleIva);
                }
            }


            // Work orders need the raw-material causals and deposits before any row is entered;
            // LeggiImpostazioniMateriePrime checks the license and type again itself.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
            {
                if (Entity.TipoDocumento == TipologiaDocumento.OrdineLavorazione)
                {
                    LeggiImpostazioniMateriePrime();
                }
            }
        }

        /// <summary>
        /// Prepares a document created from a template. Parcel data is carried over only when
        /// DuplicaParcelle is set and the template has some; it is then detached from the source by
        /// resetting its keys. Otherwise it is dropped. Work orders also reload their raw-material
        /// settings.
        /// </summary>
        protected override void ImpostaDocumentoDaTemplate_Entity()
        {

            base.ImpostaDocumentoDaTemplate_Entity();
            if (Entity.ProprietaAcquistoEDI.DuplicaParcelle && Entity.GetDatiParcelle() != null)
            {
                // Clearing document id and type detaches the parcel from the template's document,
                // and IdPrimaNota 0 detaches it from the template's accounting entry.
                Entity.GetDatiParcelle().IdDocumento = 0;
                Entity.GetDatiParcelle().TipoDocumento = TipologiaDocumento.Nessuno;
                // The same -1 id is written on the header, on the entity and on every parcel row,
                // so they stay tied together until PrepareUpdate lets the data layer prepare the
                // parcel and copies its IdParcella back to the entity.
                Entity.GetDatiParcelle().IdParcella = -1;
                Entity.GetDatiParcelle().IdPrimaNota = 0;
                Entity.GetDatiParcelle().IdRigaContabile = 1;
                Entity.IdParcella = -1;
                foreach (RigaParcellaEntity rigaParcella in Entity.GetDatiParcelle().Righe)
                {
                    rigaParcella.IdParcella = -1;
                }
            }
            else
            {
                // Without duplication, a null parcel makes later checks treat the document as
                // having no compiled parcel unless IdParcella is still set.
                Entity.SetDatiParcelle(null);
            }


            if (LicenseHelper.IsEnabled(ModuliGestionali.Terzisti))
            {
                if (Entity.TipoDocumento == TipologiaDocumento.OrdineLavorazione)
                {
                    LeggiImpostazioniMateriePrime();
                }
            }
        }

        /// <summary>
        /// Prepares an existing document for editing. It snapshots the Intrastat and reverse-charge
        /// flags, recomputes the non-deductible IVA of each row from the current rates, and when
        /// not only browsing loads the parcel and the asset fiscal year. It also snapshots split
        /// payment and self-invoice when a prima nota is generated, and refreshes the IVA section.
        /// </summary>
        protected override void ImpostaDocumentoInModifica(bool onlyBrowsing)
        {
            base.ImpostaDocumentoInModifica(onlyBrowsing);

            // These snapshots let CheckUpdateMaster warn that switching either flag off will
            // delete the related self-invoice.
            Entity.OldIntra = Entity.Intrastat;
            Entity.OldReverseCharge = Entity.ReverseCharge;

            // Inizializzo Castelletto IVA
            var q = from righeDocumento in Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Cast<RigaDocumentoAcquisto>()
                    join aliquota in Entity.CastellettoIvaEDI.GetAliquoteIva.Cast<AliquotaIva>() on righeDocumento.Iva equals aliquota.Iva
                    select new { righeDocumento, aliquota };

            // Rows with a non-zero non-deductible rate get all four amounts recomputed, in
            // document currency and in base currency, both for the non-deductible share and for
            // the share booked as cost. Rounding follows the document currency's
            // CalcolaPercentuale.
            foreach (RigaDocumentoAcquisto riga in q.Where(a => a.righeDocumento.TipoRiga != TipoRigaDocumento.Nota
                                                                && a.righeDocumento.TipoRiga != TipoRigaDocumento.Nessuno
                                                                && a.aliquota.AliquotaIndetraibile != 0).Select(a => a.righeDocumento))
            {
                AliquotaIva aliquota = Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva);

                riga.Indetraibile = Entity.CambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(riga.Imposta, aliquota.AliquotaIndetraibile);
                riga.IndetraibileVB = Entity.CambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(riga.ImpostaVB, aliquota.AliquotaIndetraibile);
                riga.IndetraibileCosto = Entity.CambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(riga.Imposta, aliquota.AliquotaACosto);
                riga.IndetraibileCostoVB = Entity.CambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(riga.ImpostaVB, aliquota.AliquotaACosto);

            }

            // Rows whose rate has no non-deductible share only get the cost share recomputed;
            // their Indetraibile and IndetraibileVB keep the values they were loaded with.
            foreach (RigaDocumentoAcquisto riga in q.Where(a => a.righeDocumento.TipoRiga != TipoRigaDocumento.Nota
                                                                && a.righeDocumento.TipoRiga != TipoRigaDocumento.Nessuno
                                                                && a.aliquota.AliquotaIndetraibile == 0).Select(a => a.righeDocumento))
            {
                AliquotaIva aliquota = Entity.CastellettoIvaEDI.LeggiAliquotaIva(riga.Iva);
                riga.IndetraibileCosto = Entity.CambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(riga.Imposta, aliquota.AliquotaACosto);
                riga.IndetraibileCostoVB = Entity.CambioDocumentoEDI.ValutaDocumento.CalcolaPercentuale(riga.ImpostaVB, aliquota.AliquotaACosto);
            }



            // Parcel data is loaded only when the document can be edited, so browsing does not pay
            // for reading it.
            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneParcelle) && !onlyBrowsing)
            {

                DatiParcelleDataLayer datiParcellaDataLayer = CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer");
                Entity.SetDatiParcelleResult(datiParcellaDataLayer.ReadDatiParcellaCompleti(Entity.IdParcella, Entity.CambioDocumentoEDI));
            }


            if (LicenseHelper.IsEnabled(ModuliGestionali.Cespiti) && !onlyBrowsing)
            {
                // The fiscal year for assets is chosen from the document date or the registration
                // date, depending on the DataAcquisizioneCespiteDaDocumento setting.
                Esercizio rif = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.Impostazioni.DataAcquisizioneCespiteDaDocumento ? Entity.DataDocumento : Entity.DataRegistrazione);

                Entity.Impostazioni.SetEsercizio(rif);
            }

            // Split-payment and self-invoice snapshots are taken only for documents that generate
            // a prima nota; for other documents they keep the values set during read.
            if (Entity.GeneraPrimaNota)
            {
                Entity.OldIsSplitPayment = CheckIsDococumentoSplitpayment();
                Entity.OldGeneraAutoFattura = Entity.GeneraAutofattura;
            }

            // Same IVA-section refresh as for a new document, so edits see the activity bound to
            // the section.
            if (Entity.Impostazioni.GestioneAttivitaSeparate && Entity.TipoDocumento != TipologiaDocumento.RegistrazioniA10 && Entity.TipoDocumento != TipologiaDocumento.RegistrazioniA11)
            {
                SezionaliIVA SezionaleIva = AlbeTorCommon.GetSezionaleIva(AlbeTor, Entity.TipoRegistro, (short)Entity.DataRegistrazione.Year, Entity.SezionaleIva);
                Entity.SetSezionaleIva(SezionaleIva);
            }



        }


        /// <summary>
        /// Validates the document header after the base checks and collects messages instead of
        /// throwing. The checks run in a fixed order: duplicates, payment terms, plafond, split
        /// payment and reverse charge, self-invoice, Intrastat with deferred IVA, flags switched
        /// off, parcel, electronic invoice, and supplier qualification.
        /// </summary>
        protected override void CheckUpdateMaster(MessageList messageList)
        {
            // Two nested timers: the outer one measures the whole method including the base
            // checks, the inner one only this class's checks. Both are stopped at the end, inner
            // first.
            var l = Common.Logger.StartTime(" * CheckUpdateMaster * ", mItemName);

            base.CheckUpdateMaster(messageList);
            var l2 = Common.Logger.StartTime(" * CheckUpdateMaster Pura * ", mItemName);

            DocumentoGenerico duplicatoDocumento = new DocumentoGenerico();


            if (Entity.DocumentoContabile)
            {
                // With a register and an existing prima nota, the duplicate search is keyed on the
                // accounting entry; otherwise it is keyed on the document itself, its family and
                // its numbering.
                if (Entity.TipoRegistro != TipoRegistro.Nessuno && Entity.IdPrimaNota != 0)
                    duplicatoDocumento = AlbeTorCommon.GetDuplicatoDocumento(AlbeTor, Entity.TipoDocumentoEntitaCollegate, Entity.IdPrimaNota, Entity.IdAnagrafica, Entity.DataRegistrazione, Entity.TipoRegistro, Entity.CodiceNumerazione, Entity.NumeroDocumento);
                else
                    duplicatoDocumento = AlbeTorCommon.GetDuplicatoDocumento(AlbeTor, Entity.TipoDocumento, Entity.IdDocumento, Entity.TipoFamiglia, Entity.IdAnagrafica, Entity.DataDocumento, Entity.NumeroDocumento, Entity.CodiceNumerazione);

                // A duplicate blocks the save. The message shows the dates formatted with the
                // current user's culture.
                if (duplicatoDocumento.IsValid)
                {
                    FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);
                    messageList.Add(new MessageItem("Esiste un altro Documento registrato in data {0} con il Numero Documento {1} e Data Documento {2}", -1, "NumeroDocumento", MessageType.Error, duplicatoDocumento.DataRegistrazione.ToString(formatInfo), duplicatoDocumento.NumeroDocumento, duplicatoDocumento.DataDocumento.ToString(formatInfo)));
                }
            }
            else if (Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore || Entity.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore)
            {
                // Orders and requests for offer are checked for duplicates only when a number is
                // present and warnings are not switched off.
                if (!string.IsNullOrWhiteSpace(Entity.NumeroDocumento) && !Entity.WarningOff)
                {
                    duplicatoDocumento = AlbeTorCommon.GetDuplicatoDocumento(AlbeTor, Entity.TipoDocumento, Entity.IdDocumento, Entity.DataRegistrazione, Entity.TipoFamiglia, Entity.CodiceNumerazione, Entity.NumeroDocumento);
                    if (duplicatoDocumento.IsValid)
                    {
                        messageList.Add(new MessageItem("Attenzione. Il documento è già stato inserito", -1, "NumeroDocumento", MessageType.Error));
                    }
                }
            }


            // Credit notes received electronically and purchase requests skip the payment-terms
            // check.
            bool controlloScadenze = true;

            if (Entity.TipoDocumento == TipologiaDocumento.NotaCreditoElettronicaFornitore || Entity.TipoDocumento == TipologiaDocumento.RichiestaDiAcquisto)
            {
                controlloScadenze = false;
            }


            // Controlli sulle scadenze
            if (controlloScadenze && Entity.GeneraScadenze)
            {
                CondizionePagamento condizionePagamento = AlbeTorCommon.GetCondizionePagamento(AlbeTor, Entity.CondizionePagamento);
                // Without manual deadlines, a missing payment condition and a condition code that
                // does not resolve to a valid record both give the same warning.
                if (!Entity.ScadenzeManuali && string.IsNullOrWhiteSpace(Entity.CondizionePagamento))
                {
                    messageList.Add(new MessageItem("Impostare la condizione di pagamento", -1, "CondizionePagamento", MessageType.Warning));
                }
                else if (!Entity.ScadenzeManuali && !string.IsNullOrWhiteSpace(Entity.CondizionePagamento) && (!condizionePagamento.IsValid))
                {
                    messageList.Add(new MessageItem("Impostare la condizione di pagamento", -1, "CondizionePagamento", MessageType.Warning));
                }
            }

            // Controlli relativi alla lettera di intenti
            if (Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto ||
                Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore ||
                Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta ||
                Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta ||
                Entity.TipoDocumento == TipologiaDocumento.RegistrazioniA10 ||
                Entity.TipoDocumento == TipologiaDocumento.RegistrazioniA11)
            {
                // The plafond check runs for the listed document types only while they are not
                // being registered through the RegistraDocumento option.
                if (!Entity.OpzioniDocumento.RegistraDocumento)
                {
                    CheckPlafond(messageList);
                }
            }

            // A split-payment document with gift rows warns unless VAT on gifts is charged.
            if (Entity.GetRigheDocumento<RigaDocumentoOperativo>().Where(r => r.TipoRiga == TipoRigaDocumento.Omaggio).Count() > 0 && !Entity.Impostazioni.AddebitaIvaSuOmaggi && Entity.IsDocumentoSplitPayment)
            {
                messageList.Add(new MessageItem("Non è ammessa la gestione di un Documento in Split Payment contenente righe di omaggio ma senza addebito IVA su omaggi", -1, MessageType.Warning));
            }

            // Split payment combined with reverse charge: with automatic split-payment transfer at
            // payment, reverse-charge rows get an error because no transfer will be generated for
            // them. With automatic transfer at invoice registration, the combination gives a
            // warning.
            if (Entity.IsDocumentoSplitPayment && Entity.ReverseCharge)
            {
                if (Entity.Impostazioni.GirocontoAutoSplitPaymentPassivo)
                {
                    if (Entity.GetRigheDocumento<RigaDocumentoAcquisto>().ToList().Exists(r => r.ReverseCharge))
                    {
                        messageList.Add(new MessageItem("Attenzione: esistono righe soggette a reverse charge. Per queste righe non verrà automaticamente generato il giroconto split payment alla registrazione del pagamento", -1, MessageType.Error));
                    }
                }

                if (Entity.Impostazioni.GirocontoFatturaSplitPaymentPassivo)
                {
                    messageList.Add(new MessageItem("Non è prevista la gestione di un documento Split Payment e Reverse Charge con l'impostazione di giroconto automatico alla registrazione della fattura", -1, MessageType.Warning));
                }
            }

            // A self-invoice document may not contain goods rows: articles, linked material, gifts
            // or quantity-only rows.
            if (Entity.GeneraAutofattura)
            {
                if (Entity.GetRigheDocumento<RigaDocumentoAcquisto>().ToList().Exists(r => r.TipoRiga == TipoRigaDocumento.Articolo || r.TipoRiga == TipoRigaDocumento.MaterialeCollegato || r.TipoRiga == TipoRigaDocumento.Omaggio || r.TipoRiga == TipoRigaDocumento.QtaDocumento))
                {
                    messageList.Add(new MessageItem("Il documento genererà autofattura ma esistono righe di tipo beni", -1, MessageType.Error));
                }
            }

            if (Entity.Intrastat && Entity.IvaEsigibilitaDifferita)
            {
                messageList.Add(new MessageItem("Il documento è stato indicato come intracomunitario e in sospensione", -1, MessageType.Error));
            }

            // Uses the snapshots from ImpostaDocumentoInModifica. It warns only on modification,
            // with warnings enabled, while registering, and only when a flag goes from on to off,
            // because that removes the related self-invoice or the split-payment transfer entry.
            if (!Entity.WarningOff && Entity.EntityState == CardEntityState.Modified)
            {
                if (Entity.OpzioniDocumento.RegistraDocumento)
                {
                    if (Entity.OldIntra && !Entity.Intrastat)
                    {
                        messageList.Add(new MessageItem("Disattivando il flag Intracomunitario verrà cancellata la relativa Autofattura", -1, MessageType.Error));
                    }

                    if (Entity.OldReverseCharge && !Entity.ReverseCharge)
                    {
                        messageList.Add(new MessageItem("Disattivando il flag Reverse Charge verrà cancellata la relativa Autofattura", -1, MessageType.Error));
                    }

                    if (Entity.OldGeneraAutoFattura && !Entity.GeneraAutofattura)
                    {
                        messageList.Add(new MessageItem("Disattivando il flag Genera Autofattura verrà cancellata la relativa Autofattura", -1, MessageType.Error));
                    }
                    if (Entity.Impostazioni.GirocontoFatturaSplitPaymentPassivo && (Entity.OldIsSplitPayment && !Entity.IsDocumentoSplitPayment))
                    {
                        messageList.Add(new MessageItem("Il documento non ha più i requisiti per lo split payment. Verrà cancellata la prima nota di giroconto collegata ", -1, MessageType.Error));
                    }
                }
            }

            // Parcel checks are skipped for documents closed by value.
            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneParcelle) && !Entity.ChiusuraAValore)
            {
                CheckCompilazioneParcella(messageList);
            }

            if (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta || Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta)
            {
                CheckFatturazioneElettronica(messageList);
            }

            // Runs for every document type; CheckClasseQualificazione itself limits the messages
            // to orders and requests for offer.
            CheckClasseQualificazione(messageList);

            Common.Logger.StopTime(l2);
            Common.Logger.StopTime(l);
        }

        /// <summary>
        /// Adds margin-scheme (global method) checks only when the IVA section is a margin section.
        /// Deferred IVA gives one warning and stops, so no other margin check runs for that
        /// document.
        /// </summary>
        protected override void CheckUpdate_IvaAlMargineMetodoGlobale(MessageList messageList)
        {
            base.CheckUpdate_IvaAlMargineMetodoGlobale(messageList);

            if (Entity.SezionaleAlMargine)
            {
                if (Entity.IvaEsigibilitaDifferita)
                {
                    messageList.Add(new MessageItem("Attenzione, non è possibile registrare un documento iva al margine metodo globale ed iva ad esigibilità differita", -1, MessageType.Warning));
                    return;
                }

                // Zero-quantity rows in the margin register only give a warning.
                if (Entity.RegistrazioniModificate.Where(a => a.Quantita == 0).Count() > 0)
                {
                    messageList.Add(new MessageItem("Attenzione, alcune righe nel Registro Iva al Margine - Metodo Globale non hanno indicata la quantità", -1, MessageType.Warning));
                }

                // Only null or empty descriptions are counted; a description made of spaces counts
                // as filled.
                if (Entity.RegistrazioniModificate.Where(a => a.Descrizione == null || a.Descrizione == "").Count() > 0)
                {
                    messageList.Add(new MessageItem("Attenzione, alcune righe nel Registro Iva al Margine - Metodo Globale non hanno indicata la descrizione", -1, MessageType.Warning));
                }

                // Without a prima nota, the margin rows are the only IVA record, so their
                // presence, their total and their IVA date become blocking errors.
                if (!Entity.GeneraPrimaNota)
                {
                    if (Entity.RegistrazioniModificate.Count() == 0)
                    {
                        messageList.Add(new MessageItem("Attenzione, il sezionale è al Margine ma non sono presenti righe nel Registro Iva al Margine - Metodo Globale.", -1, MessageType.Error));
                    }
                    else
                    {
                        // The sum must match exactly. For example, rows of 60 and 40 pass against
                        // a total of 100, but 60 and 39.99 give an error.
                        if (Entity.RegistrazioniModificate.Sum(a => a.ImportoTotale) != Entity.TotaleDocumento)
                        {
                            messageList.Add(new MessageItem("Attenzione, il Totale delle righe del Registro Iva al Margine - Metodo Globale è diverso dal Totale Documento.", -1, MessageType.Error));
                        }
                    }

                    // Every margin row must carry the document's IVA date as its competence date;
                    // a single mismatch gives the error.
                    if (Entity.RegistrazioniModificate.Where(a => a.DataCompetenzaIva != Entity.DataIva).Count() != 0)
                    {
                        messageList.Add(new MessageItem("Attenzione, una o più righe nel Registro Iva al Margine - Metodo Globale hanno Data Compentenza Iva diversa da quella indicata nel documento.", -1, MessageType.Error));
                    }
                }
            }
        }


        /// <summary>
        /// Validates document rows after the base row checks. Supplier orders with delivery-date
        /// control require a requested delivery date on goods and service rows. With the Assets
        /// module, linked-material rows are treated as asset purchases and checked for category,
        /// cost, depreciation data, fiscal year and account, before the qualification checks per
        /// row.
        /// </summary>
        protected override void CheckUpdateSlaves(MessageList messageList)
        {
            var l = Common.Logger.StartTime(" * CheckUpdateSlaves * ", mItemName);

            base.CheckUpdateSlaves(messageList);

            var l2 = Common.Logger.StartTime(" * CheckUpdateSlaves Pura * ", mItemName);

            bool dataPrevDefinita = false;

            if (Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore && Entity.ProprietaEDI.ControlloDataConsegna)
            {
                RowValidations validationRules = new RowValidations();

                // The rule covers articles, services, gifts and linked material, and reports each
                // failing row by its position.
                validationRules.Add(new RowValidation<RigaDocumentoOperativo> { Predicate = a => (a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Servizio || a.TipoRiga == TipoRigaDocumento.Omaggio || a.TipoRiga == TipoRigaDocumento.MaterialeCollegato) && DBHelper.IsNullDate(a.DataPresConsegnaRichiesta), Message = (row, pos) => new MessageItem("Riga {0}: Attenzione, la Data Prevista Consegna Richiesta non è stata valorizzata.", -1, MessageType.Error, pos) });
                if (!DBHelper.IsNullDate(Entity.DataPresConsConfermata) & dataPrevDefinita)
                    validationRules.Add(new RowValidation<RigaDocumentoOperativo> { Predicate = a => (a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Servizio || a.TipoRiga == TipoRigaDocumento.Omaggio || a.TipoRiga == TipoRigaDocumento.MaterialeCollegato) && DBHelper.IsNullDate(a.DataPresConsegnaConfermata), Message = (row, pos) => new MessageItem("Riga {0}: Attenzione, la Data Prevista Consegna non è stata valorizzata.", -1, MessageType.Error, pos) });

                // All collected rules are applied to every operational row in one pass, and
                // messages are appended to the same list.
                Entity.GetRigheDocumento<RigaDocumentoOperativo>().CheckValidationRules(validationRules, messageList);

            }



            if (LicenseHelper.IsEnabled(ModuliGestionali.Cespiti))
            {

                // Cast throws if any row is not a purchase row. The query is deferred and runs
                // again for Count and for the foreach.
                IEnumerable<RigaDocumentoAcquisto> costiAccessoriCespiti = from a in Entity.GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoAcquisto>()
                                                                           where a.TipoRiga == TipoRigaDocumento.MaterialeCollegato
                                                                           select a;


                // Asset problems are warnings on received invoices and errors on every other type,
                // except zero cost and missing depreciation data, which are always errors.
                MessageType messageType = MessageType.Error;

                if (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta)
                {
                    messageType = MessageType.Warning;
                }

                // On received credit notes, asset rows cannot be moved automatically, so the user
                // is told to handle them by hand.
                if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta && costiAccessoriCespiti.Count() > 0)
                {
                    messageList.Add(new MessageItem("Attenzione: sono presenti righe con indicato un cespite. La movimentazione cespite per tali righe andrà effettuata manualmente. ", -1, messageType));
                }


                foreach (RigaDocumentoAcquisto riga in costiAccessoriCespiti)
                {
                    if (String.IsNullOrWhiteSpace(riga.CategoriaCespite))
                    {
                        messageList.Add(new MessageItem("Riga: {0} - il cespite non ha l'indicazione della categoria.", -1, messageType, riga.NumeroRiga.ToString()));
                    }

                    if (riga.ValoreUnitario == 0)
                    {
                        messageList.Add(new MessageItem("Riga: {0} - il cespite ha costo storico zero.", -1, MessageType.Error, riga.NumeroRiga.ToString()));
                    }

                    // Fiscal depreciation needs a non-zero percentage.
                    if (riga.TipoAmmortamento == TipoAmmortamentoFiscaleFinanziario.Fiscale && riga.PercentualeFiscaleCespite == 0)
                    {
                        messageList.Add(new MessageItem("Riga: {0} - per il cespite non è stata indicata una percentuale di ammortamento.", -1, MessageType.Error, riga.NumeroRiga.ToString()));
                    }

                    // Statutory depreciation needs at least one of percentage and useful life;
                    // both at zero is an error.
                    if (riga.AbilitaAmmCivilistico && riga.PercentualeCivilisticaCespite == 0 && riga.DurataVitaUtileCespite == 0)
                    {
                        messageList.Add(new MessageItem("Riga: {0} - per il cespite non sono stati indicati i dati per l'ammortamento civilistico.", -1, MessageType.Error, riga.NumeroRiga.ToString()));
                    }

                    // A useful-life start date falling in a fiscal year whose depreciation has
                    // already been run is reported, with the type-dependent severity.
                    if (riga.AbilitaAmmCivilistico && !DBHelper.IsNullDate(riga.DataInizioVitaUtileCespite))
                    {
                        Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, riga.DataInizioVitaUtileCespite);

                        if (esercizio.IsValid && esercizio.AmmortamentoEffettuato)
                        {
                            messageList.Add(new MessageItem("Riga: {0} - per il cespite è stata indicata una data inizio vita utile in un esercizio già ammortizzato.", -1, messageType, riga.NumeroRiga.ToString()));
                        }
                    }

                    // The account on the row must be classified as a fixed asset when it resolves
                    // to a valid account; an unknown account is not reported here.
                    PianoDeiConti contoCespite = AlbeTorCommon.GetPianoDeiConti(AlbeTor, riga.ContoContabile);

                    if (contoCespite.IsValid && contoCespite.CaratteristicheConto != Enum.CaratteristicheConto.Immobilizzazioni)
                    {
                        messageList.Add(new MessageItem("Riga: {0} - per il cespite è stata utilizzato un conto non definito come di tipo Immobilizzazione", -1, messageType, riga.NumeroRiga.ToString()));
                    }
                }
            }
            CheckRigheClasseQualificazione(messageList);

            Common.Logger.StopTime(l2);
            Common.Logger.StopTime(l);

        }

        /// <summary>
        /// The counterpart result is computed by the operational helper from the whole entity, with
        /// true passed as its last argument.
        /// </summary>
        protected override void GetControparte()
        {
            mControparteResult = AlbeTorOperativo.GetControparteResult(AlbeTor, Entity, true);
        }

        /// <summary>
        /// Runs before writing. The parcel is prepared by its data layer and its IdParcella is
        /// copied back, so a parcel duplicated with id -1 gets the value the data layer assigns.
        /// Then the margin register is filled if needed, and a PA document still to generate is
        /// marked as sent.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneParcelle) && Entity.GetDatiParcelle() != null)
            {
                DatiParcelleDataLayer datiparcellaDataLayer = CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer");
                datiparcellaDataLayer.PrepareUpdate(Entity.GetDatiParcelle());
                Entity.IdParcella = Entity.GetDatiParcelle().IdParcella;
            }

            PrepareUpdate_MargineGlobale();

            // Only the DaGenerare state is advanced; every other PA state is saved as it is.
            if (Entity.StatoDocumentoPA == StatoDocumentoPA.DaGenerare)
                Entity.StatoDocumentoPA = StatoDocumentoPA.Inviato;
        }

        /// <summary>
        /// Writes the side data after the base save, in order: PF quantities, document links,
        /// parcel, electronic-invoice import table and DMS attachments, the reset of import rows on
        /// delete, and finally the margin register for received invoices and credit notes.
        /// </summary>
        protected override void Update(DataDB db)
        {
            base.Update(db);
            // On deletion, DeletePreviousData has already subtracted the quantities and nothing is
            // added back.
            if (Entity.EntityState != CardEntityState.Deleted)
            {
                // Aggiorna le quantità chiuse da PF
                AggiornaRighePF(Pellarex.Enum.Segno.Positivo, db);
            }

            UpdateDocumentiLink(db);

            // Parcel data is written here only when compensation is generated without a prima
            // nota.
            if (LicenseHelper.IsEnabled(ModuliGestionali.GestioneParcelle) && !Entity.GeneraPrimaNota && Entity.GeneraCompensi)
            {
                //Aggiorna dati parcella
                DatiParcelleDataLayer dataLayer = CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer");
                dataLayer.Update(db, Entity.GetDatiParcelle(), Entity.TipoDocumento, Entity.IdDocumento);
            }

            // A document imported from an e-invoice file marks that file as imported. Attachments
            // go to the DMS only with the e-invoicing module and a configured DMS.
            if (Entity.IdFileFattEl != 0)
            {
                AggiornaTabelleTelematico(db);

                // Salvo gli allegati collegati alla fatturazione elettronica sul DMS
                if (LicenseHelper.IsEnabled(ModuliGestionali.FatturazioneElettronica) && UserContext.Current.DatabaseInfo.DMSType != DMSType.None)
                {
                    SalvataggioAllegatoFatturazioneElettronica(db);
                }
            }

            if (Entity.EntityState == CardEntityState.Deleted)
            {
                // Undoes the import marking, so the e-invoice file can be imported again after
                // this document is deleted.
                AggiornaTabelleTelematicoDelete(db);
            }


            // Margin-register handling is read from the entity's own GestioneAttivitaSeparate
            // flag, not from the settings.
            if (Entity.GestioneAttivitaSeparate == false)
            {
                if (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta || Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta)
                {
                    //Controllo Iva al margine metodo globale
                    if (Entity.SezionaleAlMargine)
                    {
                        if (Entity.EntityState == CardEntityState.Deleted)
                        {
                            // On deletion, existing margin registrations are checked instead of
                            // rewritten.
                            CheckEsistonoRegistrazioni(db);
                        }
                        else if (!Entity.GeneraPrimaNota)
                        {
                            // Without a prima nota, the margin rows built in
                            // PrepareUpdate_MargineGlobale are saved directly.
                            AggiornaRegistrazioniMargineGlobale(db);
                        }
                    }
                }
            }

        }




        /// <summary>
        /// Clears the imported state, type and id on every e-invoice file row that points to this
        /// document type and id, so the link is removed when the document is deleted.
        /// </summary>
        private void AggiornaTabelleTelematicoDelete(DataDB db)
        {
            DataParameters pars = new DataParameters();
            StringBuilder sqlText = new StringBuilder();

            pars.Add(new DataParameter("@IdDoc", DataType.String, Entity.IdDocumento));
            pars.Add(new DataParameter("@TipoDoc", DataType.String, Entity.TipoDocumento));


            sqlText.Append("UPDATE TELFattElettronicaPAS ");
            sqlText.Append("SET Importato = 0, ");
            sqlText.Append("TipoDocSalvato = 0,  ");
            sqlText.Append("IdDocSalvato = 0 ");
            sqlText.Append("WHERE IdDocSalvato = @IdDoc ");
            sqlText.Append("AND TipoDocSalvato = @TipoDoc ");

            db.ExecuteCommand(sqlText.ToString(), pars);
        }



        #region aggiornamento righe pf

        /// <summary>
        /// Only for received invoices: each imported note row linked to a DDT evasion detail with a
        /// positive quantity moves that DDT's evasion quantity by the signed amount, recomputes its
        /// closed flag, and then recomputes the DDT header closing state. DeletePreviousData calls
        /// it with Negativo and Update with Positivo.
        /// </summary>
        protected virtual void AggiornaRighePF(Enum.Segno segno, DataDB db)
        {
            if (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta)
            {
                foreach (RigaDocumentoAcquisto riga in Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.TipoRiga == TipoRigaDocumento.Nota && a.RigaImportata))
                {
                    // The evasion detail is matched on document and row id; rows without one are
                    // skipped by the null check that follows.
                    Pellarex.Common.RigaDettaglioEvasioneCommon rigaDettaglioEvasioneDocCollegato = Entity.DettaglioEvasione.Where(a => a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga)
                                                                                                                              .FirstOrDefault();


                    if (rigaDettaglioEvasioneDocCollegato != null && rigaDettaglioEvasioneDocCollegato.TipoDocumentoCollegato == TipologiaDocumento.DDTRicevuto && rigaDettaglioEvasioneDocCollegato.QtaDettaglio > 0)
                    {
                        StringBuilder sqlText = new StringBuilder();
                        DataParameters pars = new DataParameters();

                        pars.Add(new DataParameter("@QtaDettaglio", DataType.Decimal, rigaDettaglioEvasioneDocCollegato.QtaDettaglio));
                        pars.Add(new DataParameter("@QtaDettaglioBase", DataType.Decimal, rigaDettaglioEvasioneDocCollegato.QtaDettaglioBase));
                        pars.Add(new DataParameter("@Segno", DataType.Int, segno));
                        pars.Add(new DataParameter("@IdDocumentoLink", DataType.Int, rigaDettaglioEvasioneDocCollegato.IdDocumentoCollegato));
                        pars.Add(new DataParameter("@IdRigaLink", DataType.Int, rigaDettaglioEvasioneDocCollegato.IdRigaDocumentoCollegato));
                        pars.Add(new DataParameter("@NrDettaglioLink", DataType.Int, rigaDettaglioEvasioneDocCollegato.NrDettaglioDocumentoCollegato));
                        pars.Add(new DataParameter("@NrDettaglioEvasioneLink", DataType.Int, rigaDettaglioEvasioneDocCollegato.NrDettaglioEvasioneDocumentoCollegato));
                        pars.Add(new DataParameter("@NrDettaglioMovLink", DataType.Int, rigaDettaglioEvasioneDocCollegato.NrDettaglioMovimentazioneDocumentoCollegato));


                        // The evasion row is identified by the full five-part key of the linked
                        // detail, so only the single DDT detail this note row cleared is touched.
                        sqlText.Append("UPDATE E SET E.Qta = IsNull(E.Qta, 0) + @QtaDettaglio * @Segno, ");
                        sqlText.Append("E.QtaBase = IsNull(E.QtaBase, 0) + @QtaDettaglioBase * @Segno, ");
                        // The closed test repeats the sum because in a SQL UPDATE every right-hand
                        // side sees the row's values before the update. For example, Qta 5 plus a
                        // positive 3 against QtaDettaglio 8 gives Qta 8 and Chiusa 1; subtracting
                        // 3 again gives 5 and Chiusa 0.
                        sqlText.Append("E.Chiusa = CASE WHEN(IsNull(E.Qta, 0) + @QtaDettaglio * @Segno >= E.QtaDettaglio AND E.QtaDettaglio >= 0) ");
                        sqlText.Append("THEN 1 ELSE 0 END ");
                        sqlText.Append("FROM PASDocDettaglioEvasione E ");
                        sqlText.Append("WHERE IdDoc = @IdDocumentoLink AND IdRiga = @IdRigaLink AND NrDettaglio = @NrDettaglioLink ");
                        sqlText.Append("AND NrDettaglioMov = @NrDettaglioMovLink AND NrDettaglioEvasione = @NrDettaglioEvasioneLink ");
                        db.ExecuteCommand(sqlText.ToString(), pars);




                        // A new parameter set is built for the header update, which needs only the
                        // linked document id and the user.
                        pars = new DataParameters();
                        pars.Add(new DataParameter("@IdDocumentoLink", DataType.Int, rigaDettaglioEvasioneDocCollegato.IdDocumentoCollegato));

                        pars.Add(new DataParameter("@Utente", DataType.String, UserContext.Current.User));


                        sqlText.Clear();

                        // The database function recomputes the DDT's closing state from its rows
                        // after the change; the statement also stamps the modification time and
                        // user.
                        sqlText.Append("UPDATE T SET StatoChiusura = [dbo].PASGetStatoChiusuraDocumento(T.TipoDocumento, T.IdDoc), ");
                        sqlText.Append("T.UltimaModifica = getdate(), t.Utente = @Utente ");
                        sqlText.Append("FROM PASDocTeste T ");
                        sqlText.Append("WHERE IdDoc = @IdDocumentoLink ");

                        db.ExecuteCommand(sqlText.ToString(), pars);
                    }
                }
            }
        }

        #endregion Aggiorna Righe PF

        /// <summary>
        /// Needs the Quality module and a class on the header. A valid class that does not allow
        /// orders warns on supplier orders, and one that does not allow requests for offer warns on
        /// RDOs. An invalid code is ignored.
        /// </summary>
        protected virtual void CheckClasseQualificazione(MessageList messageList)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita) && !string.IsNullOrWhiteSpace(Entity.ClasseQualificazione))
            {
                var classeQualificazioneFornitore = AlbeTorGestioneQualita.GetClasseQualificazioneFornitore(AlbeTor, Entity.ClasseQualificazione);

                if (classeQualificazioneFornitore.IsValid)
                {
                    if (Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
                    {
                        if (!classeQualificazioneFornitore.AmmetteOrdini)
                        {
                            messageList.Add(new MessageItem("Il fornitore ha una classe di qualificazione che non permette l'emissione di un ordine.", -1, MessageType.Warning));
                        }
                    }
                    if (Entity.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore)
                    {
                        if (!classeQualificazioneFornitore.AmmetteRDO)
                        {
                            messageList.Add(new MessageItem("Il fornitore ha una classe di qualificazione che non permette l'emissione di una richiesta di offerta.", -1, MessageType.Warning));
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Runs three independent row checks. Purchase requests check the supplier set on each row.
        /// Orders and RDOs check each row that has a testing class, against the product-supplier
        /// class or, if blank, the supplier class. Orders, DDTs and accompanying invoices check
        /// whether the supplier is qualified for goods entering a quality deposit.
        /// </summary>
        protected virtual void CheckRigheClasseQualificazione(MessageList messageList)
        {
            // Richiesta di acquisto
            if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita) && Entity.TipoDocumento == TipologiaDocumento.RichiestaDiAcquisto)
            {
                foreach (RigaDocumentoRichiestaDiAcquisto rigaDocumento in Entity.GetRigheDocumento<RigaDocumentoRichiestaDiAcquisto>())
                {
                    // Each row of a purchase request can name its own supplier, so the class is
                    // looked up per row; rows with an unknown supplier are skipped.
                    Common.AnagraficaFornitore anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, rigaDocumento.IdAnagraficaFornitore);
                    if (anagraficaFornitore.IsValid)
                    {
                        var classeQualificazioneFornitore = AlbeTorGestioneQualita.GetClasseQualificazioneFornitore(AlbeTor, anagraficaFornitore.CodClasseQualificazione);

                        if (classeQualificazioneFornitore.IsValid)
                        {
                            if (!classeQualificazioneFornitore.AmmetteRDO)
                            {
                                // The text is built with string.Format before the message is
                                // created, instead of passing arguments to MessageItem as the
                                // header checks do.
                                messageList.Add(new MessageItem(string.Format("Il fornitore sulla riga {0} ha una classe di qualificazione che non permette l'emissione di una richiesta di acquisto.", rigaDocumento.NumeroRiga), -1, MessageType.Warning));
                            }

                        }
                    }
                }
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.RapportoDiCollaudo))
            {
                if (Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore || Entity.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore)
                {
                    Common.AnagraficaFornitore anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, Entity.IdAnagrafica);
                    // Rows are checked only when the document's supplier has a qualification class
                    // at all.
                    if (!string.IsNullOrWhiteSpace(anagraficaFornitore.CodClasseQualificazione))
                    {
                        foreach (RigaDocumentoAcquisto riga in Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.IdClasseCollaudo > 0))
                        {
                            Common.ProdottiFornitori prodottiFornitori = AlbeTorCommon.GetProdottiFornitori(AlbeTor, riga.Articolo, Entity.IdAnagrafica);

                            if (prodottiFornitori.IsValid)
                            {
                                string codClasseQualificazione = prodottiFornitori.CodClasseQualificazione;

                                // A blank class on the product-supplier record falls back to the
                                // supplier's own class.
                                if (string.IsNullOrWhiteSpace(codClasseQualificazione))
                                {
                                    codClasseQualificazione = anagraficaFornitore.CodClasseQualificazione;
                                }

                                ClasseQualificazioneFornitore classeQualificazioneFornitore = AlbeTorGestioneQualita.GetClasseQualificazioneFornitore(AlbeTor, codClasseQualificazione);

                                if (classeQualificazioneFornitore.IsValid)
                                {
                                    if (Entity.TipoDocumento == TipologiaDocumento.RichiestaDiOffertaFornitore)
                                    {
                                        if (!classeQualificazioneFornitore.AmmetteRDO)
                                        {
                                            messageList.Add(new MessageItem(string.Format("Il prodotto sulla riga {0} ha una classe di qualificazione che non permette l'emissione di una di una richiesta di offerta.", riga.NumeroRiga), -1, MessageType.Warning));
                                        }
                                    }

                                    if (Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore)
                                    {
                                        if (!classeQualificazioneFornitore.AmmetteOrdini)
                                        {
                                            messageList.Add(new MessageItem(string.Format("Il prodotto sulla riga {0} ha una classe di qualificazione che non permette l'emissione di un ordine.", riga.NumeroRiga), -1, MessageType.Warning));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.RapportoDiCollaudo))
            {
                // This block also covers received DDTs and accompanying invoices, because goods
                // physically enter stock with them.
                if (Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore || Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto || (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta && Entity.Accompagnatoria))
                {
                    Common.AnagraficaFornitore anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, Entity.IdAnagrafica);
                    foreach (RigaDocumentoAcquisto riga in Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.TipoRiga == TipoRigaDocumento.Articolo))
                    {
                        Common.ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(AlbeTor, riga.Articolo);
                        // Stays null when the article record is not valid, which skips the row.
                        ClasseCollaudi classeCollaudo = null;
                        if (prodottiArticoli.IsValid)
                        {
                            classeCollaudo = AlbeTorGestioneQualita.GetClasseCollaudo(AlbeTor, prodottiArticoli.IdClasseCollaudo);
                        }
                        string depositoAccetazioneProdotto = String.Empty;
                        if (classeCollaudo != null && classeCollaudo.IsValid)
                        {
                            // An acceptance deposit is used only when the row's first causal
                            // increases available quantity and at least one testing cycle row
                            // requires incoming inspection; otherwise the deposit code stays
                            // empty.
                            if (riga.Causale1_FlagQtaDisponibile == Enum.Segno.Positivo)
                            {
                                if (classeCollaudo.RigheCicliCollaudo.Any(a => a.ControlloIngresso))
                                {
                                    depositoAccetazioneProdotto = classeCollaudo.DepositoAccettazione;
                                }
                            }

                            Common.Deposito deposito = AlbeTorCommon.GetDeposito(AlbeTor, depositoAccetazioneProdotto);

                            // Qualification matters only when the goods go to a valid deposit
                            // whose quality type is not operational.
                            if (deposito.IsValid && deposito.TipologiaDepositoQualita != Enum.TipoDepositoQualita.Operativo)
                            {
                                if (!string.IsNullOrWhiteSpace(anagraficaFornitore.CodClasseQualificazione))
                                {
                                    Common.ProdottiFornitori prodottiFornitori = AlbeTorCommon.GetProdottiFornitori(AlbeTor, riga.Articolo, Entity.IdAnagrafica);

                                    if (prodottiFornitori.IsValid)
                                    {
                                        string codClasseQualificazione = prodottiFornitori.CodClasseQualificazione;

                                        if (string.IsNullOrWhiteSpace(codClasseQualificazione))
                                        {
                                            codClasseQualificazione = anagraficaFornitore.CodClasseQualificazione;
                                        }

                                        ClasseQualificazioneFornitore classeQualificazioneFornitore = AlbeTorGestioneQualita.GetClasseQualificazioneFornitore(AlbeTor, codClasseQualificazione);

                                        if (classeQualificazioneFornitore.IsValid)
                                        {
                                            if (!classeQualificazioneFornitore.Qualificato)
                                            {
                                                messageList.Add(new MessageItem(string.Format("Il prodotto sulla riga {0} ha una classe di qualificazione per cui il fornitore non risulta qualificato", riga.NumeroRiga), -1, MessageType.Warning));
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A testing-controlled product from a supplier with no
                                    // qualification class gives a warning instead of being
                                    // checked.
                                    messageList.Add(new MessageItem(string.Format("Il prodotto sulla riga {0} ha una classe collaudo ma il fornitore non ha una classe di qualificazione", riga.NumeroRiga), -1, MessageType.Warning));
                                }
                            }
                        }
                    }
                }
            }

        }

        /// <summary>
        /// For a passive e-invoice linked to supplier orders, it replaces the generic (no lot,
        /// serial, location, variant, attribute or job) movement rows of each linked order row with
        /// copies of this document's detailed movement rows. Any quantity left over is kept as
        /// generic rows, and new evasion rows are written for the order. This document's evasion
        /// details are then repointed to the new movement rows.
        /// </summary>
        protected override void GestioneDettaglioFittizioDaImportazioneVersamento(DataDB db)
        {
            IEnumerable<RigheFittizie> righeFittizieQtaVersamento = GetRigheFittizie();

            // The linked type is taken from the first fictitious row alone and decides whether the
            // whole method runs.
            RigheFittizie rigaFittiziaExemple = righeFittizieQtaVersamento.FirstOrDefault();
            TipologiaDocumento tipoDocumentoCollegato = TipologiaDocumento.Nessuno;

            if (rigaFittiziaExemple != null)
            {
                tipoDocumentoCollegato = rigaFittiziaExemple.TipoDocumentoCollegato;
            }

            if (Entity.TipoDocumento == TipologiaDocumento.FatturaElettronicaPassiva && tipoDocumentoCollegato == TipologiaDocumento.OrdineAFornitore)
            {
                StringBuilder sql = new StringBuilder();

                if (righeFittizieQtaVersamento != null)
                {
                    // Only fictitious rows beyond the first physical row, and linked to some
                    // document, are processed.
                    foreach (RigheFittizie riga in righeFittizieQtaVersamento.Where(a => a.IdRiga > RigheFisiche.PrimaRigaFisica.Progressivo && a.TipoDocumentoCollegato != TipologiaDocumento.Nessuno))
                    {
                        List<RigaDettaglioMovimentazioneBase> listRigheFittizieInsert = new List<RigaDettaglioMovimentazioneBase>();

                        List<RigaDettaglioEvasioneCommon> listdettaglioevasioneInsert = new List<RigaDettaglioEvasioneCommon>();

                        RigaDettaglioEvasioneCommon rigaDettaglioEvasioneDocCollegato = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio)
                                                                                                                          .FirstOrDefault();

                        int idDocumentoCollegato = rigaDettaglioEvasioneDocCollegato.IdDocumentoCollegato;
                        int idRigaDocumentoCollegato = rigaDettaglioEvasioneDocCollegato.IdRigaDocumentoCollegato;
                        TipologiaDocumento tipoDocumentoCollegatoPrimaRyga = rigaDettaglioEvasioneDocCollegato.TipoDocumentoCollegato;
                        int nrDettaglioPrimaRiga = rigaDettaglioEvasioneDocCollegato.NrDettaglio;

                        // Movement and evasion table names depend on the linked document type, so
                        // the same code can work on the table set that type uses.
                        string tabDettaglioMovimentazione = GetTabellaMovimentazione(tipoDocumentoCollegatoPrimaRyga, riga.IdRiga);



                        string tabDettaglioEvasione = GetTabellaEvasione(tipoDocumentoCollegatoPrimaRyga, riga.IdRiga);


                        DataParameters pars = new DataParameters();
                        pars.Add(new DataParameter("@IdDocCollegato", DataType.Int, idDocumentoCollegato));
                        pars.Add(new DataParameter("@IdRigaCollegata", DataType.Int, idRigaDocumentoCollegato));

                        StringBuilder _commonsqlMov = new StringBuilder();
                        // One shared WHERE clause selects only the generic movement rows of the
                        // linked row, so the sum below and the later DELETE work on exactly the
                        // same rows.
                        _commonsqlMov.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");
                        _commonsqlMov.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
                        _commonsqlMov.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
                        _commonsqlMov.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");
                        _commonsqlMov.AppendFormat("AND NrDettaglio = {0} ", BODocumenti.NrDettaglioMovimentazione.ToString());


                        #region Leggo riga col dettaglio fittizio

                        sql.Clear();

                        // An aggregate without GROUP BY always returns one row, with NULL when
                        // nothing matched; the DBNull test is what detects "no generic quantity".
                        sql.AppendFormat("SELECT SUM(QtaDettaglio) As QtaDettaglio, SUM(QtaDettaglioBase) As QtaDettaglioBase FROM {0} ", tabDettaglioMovimentazione);
                        sql.Append(_commonsqlMov.ToString());

                        DataTable dataTableDettaglioAssoluto = new DataTable();

                        db.ExecuteRead(dataTableDettaglioAssoluto, sql.ToString(), pars);

                        #endregion

                        if (dataTableDettaglioAssoluto.Rows.Count > 0 && dataTableDettaglioAssoluto.Rows[0]["QtaDettaglio"] != DBNull.Value)
                        {

                            sql.Clear();
                            // Finds the highest movement number among the non-generic rows, so the
                            // copies are numbered after it; the generic rows are deleted, so their
                            // numbers can be reused.
                            sql.AppendFormat("SELECT MAX(NrDettaglioMov) As NrDettaglioMov FROM {0} ", tabDettaglioMovimentazione);
                            sql.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");
                            sql.Append("(IdLotto != 0 OR IdMatricola != 0 OR IdCoordinataW != 0 OR IdCoordinataX != 0 OR IdCoordinataY != 0 OR IdCoordinataZ != 0 OR ");
                            sql.Append("IdVariante1 != 0 OR IdVariante2 != 0 OR IdVariante3 != 0 OR IdVariante4 != 0 OR IdVariante5 != 0 OR ");
                            sql.Append("ISNULL(Attributo,'') != '' OR ISNULL(CodCommessa,'') != '' OR ISNULL(CodSottoCommessa,'') != '') ");
                            sql.AppendFormat("AND NrDettaglio = {0} ", BODocumenti.NrDettaglioMovimentazione.ToString());

                            DataTable dataTable = new DataTable();

                            db.ExecuteRead(dataTable, sql.ToString(), pars);

                            int nrDettaglioMovMax = 0;


                            if (dataTable.Rows.Count > 0)
                            {
                                nrDettaglioMovMax = DataTableHelper.GetField<int>(dataTable.Rows[0], "NrDettaglioMov");
                            }
                            else
                            {
                                nrDettaglioMovMax = 0;
                            }


                            #region Ottengo righe fittizie relative ai dettagli movimentazione dei lotti e matricole

                            // qta and qtaBase hold the generic quantity still to be covered; each
                            // copy consumes part of them.
                            decimal qta = DataTableHelper.GetField<decimal>(dataTableDettaglioAssoluto.Rows[0], "QtaDettaglio");
                            decimal qtaBase = DataTableHelper.GetField<decimal>(dataTableDettaglioAssoluto.Rows[0], "QtaDettaglioBase");


                            // The base engine decides which of this document's movement details
                            // must be copied for the current row.
                            IEnumerable<int> nrDettaglioMovimentazionePrimaRyga = GetRigheDaInserire(riga);



                            int nrDettaglioMovimentazioneOriginale = 0;
                            List<int> nrDettaglioMovimentazioneOriginali = new List<int>();

                            // The original detail's conversion factor is reused for the leftover
                            // generic rows; it is zero when no such detail exists.
                            RigaDettaglioMovimentazioneBase rigaMovimentazioneOriginale = Entity.DettagliMovimentazione.
                                                                                                 Where(a => a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio)
                                                                                                 .FirstOrDefault();

                            decimal fattoreConversione = 0;

                            if (rigaMovimentazioneOriginale != null)
                            {
                                fattoreConversione = rigaMovimentazioneOriginale.FattoreConversione;
                            }

                            foreach (var nrDettaglioMov in nrDettaglioMovimentazionePrimaRyga)
                            {
                                // First throws if a requested movement number has no matching
                                // detail on this document. The clone keeps the lot and serial data
                                // and is then re-keyed to the linked order row.
                                RigaDettaglioMovimentazioneBase rigaClone = (RigaDettaglioMovimentazioneBase)Entity.DettagliMovimentazione
                                                                                    .Where(a => a.IdDocumento == riga.IdDocumento &&
                                                                                            a.IdRiga == riga.IdRiga &&
                                                                                            a.NrDettaglio == riga.NrDettaglio &&
                                                                                            a.NrDettaglioMovimentazione == nrDettaglioMov).First().Clone();

                                nrDettaglioMovimentazioneOriginale = rigaClone.NrDettaglioMovimentazione;
                                nrDettaglioMovimentazioneOriginali.Add(nrDettaglioMovimentazioneOriginale);

                                rigaClone.IdDocumento = idDocumentoCollegato;
                                rigaClone.IdRiga = idRigaDocumentoCollegato;
                                rigaClone.NrDettaglio = BODocumenti.NrDettaglioMovimentazione;
                                // Pre-increment numbers the copies consecutively after the
                                // maximum; with a maximum of 4, two copies become 5 and 6.
                                rigaClone.NrDettaglioMovimentazione = ++nrDettaglioMovMax;


                                // Passes detail number 2. The parameters already hold
                                // @IdDocCollegato and @IdRigaCollegata, which the causal lookup
                                // inside that method needs.
                                ImpostaNrDettaglioMovimentazioneLink(db, pars, 2, rigaClone);



                                // A copy is cut down to the remaining generic quantity. With 10
                                // generic and copies of 6 and 7, the first keeps 6 (4 left) and
                                // the second is cut to 4, which ends the loop. The base quantity
                                // is set to the remaining base total, not rescaled.
                                if (qta <= rigaClone.QtaDettaglio && qta > 0)
                                {

                                    rigaClone.QtaDettaglio = qta;
                                    rigaClone.QtaDettaglioBase = qtaBase;
                                }

                                qta -= rigaClone.QtaDettaglio;
                                qtaBase -= rigaClone.QtaDettaglioBase;


                                listRigheFittizieInsert.Add(rigaClone);



                                // Stops copying once the generic quantity is used up, so later
                                // movement details are not moved.
                                if (qta <= 0)
                                {
                                    break;
                                }
                            }

                            #endregion

                            sql.Clear();

                            int nrDettaddlioMovMaxFittizio = nrDettaglioMovMax;
                            // The linked document's evasion rows are read before the delete,
                            // because their upstream links are copied onto the new evasion rows
                            // later.
                            List<RigaDettaglioEvasioneCommon> listaDettEvasioneDocCollegato = db.ExecuteRead<List<RigaDettaglioEvasioneCommon>>("SELECT * FROM " + tabDettaglioEvasione + " WHERE IdDoc = @IdDoc", new DataParameter("IdDoc", DataType.Int, idDocumentoCollegato));


                            #region Elimino righe 2 del dettaglio movimentazione e dettaglio evasione

                            // Removes the generic rows whose quantity is now represented by the
                            // copies and any leftover rows.
                            sql.AppendFormat("DELETE FROM {0} ", tabDettaglioMovimentazione);
                            sql.Append(_commonsqlMov.ToString());

                            db.ExecuteCommand(sql.ToString(), pars);

                            #endregion

                            #region Nel caso di rettifica elimino le righe anche del dettaglio filtrato

                            #endregion Elimino righe 2 dettaglio movimenttazione e destaglio evasione

                            // When the copies cover everything, only they are inserted and no
                            // evasion rows are built.
                            if (qta <= 0)
                            {
                                db.ExecuteUpdate(listRigheFittizieInsert, "SELECT * FROM " + tabDettaglioMovimentazione);
                            }
                            else
                            {
                                RigaDettaglioMovimentazioneBase rigaMovimentazione;
                                // Serial-tracked items cannot be grouped, so the leftover is split
                                // into rows of quantity 1. The loop runs while the counter is
                                // below qta, so a leftover of 3 gives three rows.
                                if (riga.GestitoMatricole)
                                {
                                    for (int c = 0; c < qta; c++)
                                    {
                                        rigaMovimentazione = new RigaDettaglioMovimentazioneBase();

                                        rigaMovimentazione.IdDocumento = idDocumentoCollegato;
                                        rigaMovimentazione.IdRiga = idRigaDocumentoCollegato;
                                        rigaMovimentazione.NrDettaglio = BODocumenti.NrDettaglioMovimentazione;
                                        rigaMovimentazione.QtaDettaglio = 1;
                                        rigaMovimentazione.QtaDettaglioBase = 1;
                                        rigaMovimentazione.NrDettaglioMovimentazione = ++nrDettaglioMovMax;
                                        RigaDocumentoAcquisto rigaDocumentoAcquisto = Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();

                                        ImpostaNrDettaglioMovimentazioneLink(db, pars, 2, rigaMovimentazione);


                                        rigaMovimentazione.FattoreConversione = fattoreConversione;

                                        // The Added state makes ExecuteUpdate insert these rows
                                        // into the movement table.
                                        rigaMovimentazione.State = EntityState.Added;

                                        listRigheFittizieInsert.Add(rigaMovimentazione);
                                    }
                                }
                                else
                                {
                                    rigaMovimentazione = new RigaDettaglioMovimentazioneBase();

                                    rigaMovimentazione.IdDocumento = idDocumentoCollegato;
                                    rigaMovimentazione.IdRiga = idRigaDocumentoCollegato;
                                    rigaMovimentazione.NrDettaglio = BODocumenti.NrDettaglioMovimentazione;
                                    rigaMovimentazione.QtaDettaglio = qta;
                                    rigaMovimentazione.QtaDettaglioBase = qtaBase;
                                    rigaMovimentazione.NrDettaglioMovimentazione = ++nrDettaglioMovMax;
                                    RigaDocumentoAcquisto rigaDocumentoAcquisto = Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();

                                    ImpostaNrDettaglioMovimentazioneLink(db, pars, 2, rigaMovimentazione);

                                    rigaMovimentazione.FattoreConversione = fattoreConversione;

                                    rigaMovimentazione.State = EntityState.Added;
                                    listRigheFittizieInsert.Add(rigaMovimentazione);
                                }

                                db.ExecuteUpdate(listRigheFittizieInsert, "SELECT * FROM " + tabDettaglioMovimentazione);


                                // Inserted rows are paired by position with the original movement
                                // numbers of the copies. Leftover rows beyond the copies reuse the
                                // last original number.
                                int idxOriginale = 0;
                                foreach (RigaDettaglioMovimentazioneBase rigaDettaglio in listRigheFittizieInsert)
                                {
                                    int nrOriginale = idxOriginale < nrDettaglioMovimentazioneOriginali.Count ? nrDettaglioMovimentazioneOriginali[idxOriginale] : nrDettaglioMovimentazioneOriginale;
                                    idxOriginale++;

                                    #region Evasione documento collegato

                                    // The base builds the linked document's evasion row from the
                                    // new movement row.
                                    RigaDettaglioEvasioneCommon rigaDettEvasioneDocCollegato = SetDettaglioEvasioneDocCollegato(rigaDettaglio);


                                    listdettaglioevasioneInsert.Add(rigaDettEvasioneDocCollegato);

                                    #endregion Evasione eocumento collegato

                                    #region Modifica collegamento con documento sul quale è stata fatta l'entrata prodotti da terzista

                                    // If the linked order already had an evasion row with the same
                                    // full key, its upstream links and evaded quantities are
                                    // copied over, so the chain to the earlier document survives
                                    // the rebuild.
                                    RigaDettaglioEvasioneCommon rigaDettaglioEvasioneDocCollegatoPrimaRiga = listaDettEvasioneDocCollegato.Where(a => a.IdDocumento == rigaDettEvasioneDocCollegato.IdDocumento && a.IdRiga == rigaDettEvasioneDocCollegato.IdRiga &&
                                                                                                                                                 a.NrDettaglio == rigaDettEvasioneDocCollegato.NrDettaglio && a.NrDettaglioMovimentazione == rigaDettEvasioneDocCollegato.NrDettaglioMovimentazione && a.NrDettaglioEvasione == rigaDettEvasioneDocCollegato.NrDettaglioEvasione).FirstOrDefault();

                                    if (rigaDettaglioEvasioneDocCollegatoPrimaRiga != null)
                                    {
                                        rigaDettEvasioneDocCollegato.TipoDocumentoCollegato = rigaDettaglioEvasioneDocCollegatoPrimaRiga.TipoDocumentoCollegato;
                                        rigaDettEvasioneDocCollegato.IdDocumentoCollegato = rigaDettaglioEvasioneDocCollegatoPrimaRiga.IdDocumentoCollegato;
                                        rigaDettEvasioneDocCollegato.IdRigaDocumentoCollegato = rigaDettaglioEvasioneDocCollegatoPrimaRiga.IdRigaDocumentoCollegato;
                                        rigaDettEvasioneDocCollegato.NrDettaglioDocumentoCollegato = rigaDettaglioEvasioneDocCollegatoPrimaRiga.NrDettaglioDocumentoCollegato;
                                        rigaDettEvasioneDocCollegato.NrDettaglioMovimentazioneDocumentoCollegato = rigaDettaglioEvasioneDocCollegatoPrimaRiga.NrDettaglioMovimentazioneDocumentoCollegato;
                                        rigaDettEvasioneDocCollegato.NrDettaglioEvasioneDocumentoCollegato = rigaDettaglioEvasioneDocCollegatoPrimaRiga.NrDettaglioEvasioneDocumentoCollegato;
                                        rigaDettEvasioneDocCollegato.QtaEvasa = rigaDettaglioEvasioneDocCollegatoPrimaRiga.QtaEvasa;
                                        rigaDettEvasioneDocCollegato.QtaEvasaBase = rigaDettaglioEvasioneDocCollegatoPrimaRiga.QtaEvasaBase;
                                        rigaDettEvasioneDocCollegato.QtaCrossAreaEvasa = rigaDettaglioEvasioneDocCollegatoPrimaRiga.QtaCrossAreaEvasa;
                                        rigaDettEvasioneDocCollegato.QtaCrossAreaEvasaBase = rigaDettaglioEvasioneDocCollegatoPrimaRiga.QtaCrossAreaEvasaBase;
                                    }

                                    #endregion Collegamento con documento originale

                                    // Only real detail rows repoint this document's evasion
                                    // detail, now aimed at the new movement row on the order, with
                                    // evasion number 1.
                                    if (!rigaDettaglio.IsDettaglioFittizio)
                                    {
                                        #region colleghiamo la riga di evasione dell'ext con quella 
                                        rigaDettaglioEvasioneDocCollegato = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == rigaDettaglio.NrDettaglio && a.NrDettaglioMovimentazione == nrOriginale).FirstOrDefault();

                                        if (rigaDettaglioEvasioneDocCollegato != null)
                                        {
                                            rigaDettaglioEvasioneDocCollegato.TipoDocumentoCollegato = tipoDocumentoCollegato;
                                            rigaDettaglioEvasioneDocCollegato.IdDocumentoCollegato = rigaDettaglio.IdDocumento;
                                            rigaDettaglioEvasioneDocCollegato.IdRigaDocumentoCollegato = rigaDettaglio.IdRiga;
                                            rigaDettaglioEvasioneDocCollegato.NrDettaglioDocumentoCollegato = rigaDettaglio.NrDettaglio;
                                            rigaDettaglioEvasioneDocCollegato.NrDettaglioMovimentazioneDocumentoCollegato = rigaDettaglio.NrDettaglioMovimentazione;
                                            rigaDettaglioEvasioneDocCollegato.NrDettaglioEvasioneDocumentoCollegato = 1;
                                        }

                                        #endregion
                                    }
                                }
                            }

                            // Inserts the evasion rows collected for the linked document; the list
                            // is empty when the copies covered the whole generic quantity.
                            db.ExecuteUpdate(listdettaglioevasioneInsert, "SELECT * FROM " + tabDettaglioEvasione);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Imposta il nrdettaglioMovimentazioneLink
        /// </summary>
        protected override void ImpostaNrDettaglioMovimentazioneLink(DataDB db, DataParameters pars, int nrDettaglio, RigaDettaglioMovimentazioneBase rigaClone)
        {
            // Sets the link fields only for a received DDT whose first fictitious row points to a
            // work order, and only when the linked material row's causal increases available
            // quantity. The movement row then links to itself, with filtered detail row 1.
            RigheFittizie rigaFittiziaExemple = GetRigheFittizie().FirstOrDefault();
            TipologiaDocumento tipoDocumentoCollegato = TipologiaDocumento.Nessuno;

            if (rigaFittiziaExemple != null)
            {
                tipoDocumentoCollegato = rigaFittiziaExemple.TipoDocumentoCollegato;
            }

            // The pars passed in must contain @IdDocCollegato and @IdRigaCollegata, because
            // GetFlagQtaDisponibileCausaleMaterialeOrdineLavorazioneCollegato uses them in its
            // query.
            if (Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto && tipoDocumentoCollegato == TipologiaDocumento.OrdineLavorazione && GetFlagQtaDisponibileCausaleMaterialeOrdineLavorazioneCollegato(db, pars, nrDettaglio) == Enum.Segno.Positivo)
            {
                rigaClone.NrDettaglioMovimentazioneLink = rigaClone.NrDettaglioMovimentazione;
                rigaClone.NrRigaDettaglioFiltrato = 1;
            }
        }

        /// <summary>
        /// Spreads one movement detail's quantity over its open evasion rows in NrDettaglioEvasione
        /// order, twice: once over the filtered rows (detail 1) and once over the movement rows
        /// (detail 2), so both levels carry the same total.
        /// </summary>
        protected override void AggiornaQuantitaEvasioniAccorpate(RigaDettaglioMovimentazioneBase rigaDettMovimentazione, IEnumerable<RigaDettaglioEvasioneCommon> rowsEvasione)
        {
            decimal quantitaDistribuire = rigaDettMovimentazione.QtaDettaglio;
            decimal quantitaDistribuireBase = rigaDettMovimentazione.QtaDettaglioBase;

            IEnumerable<RigaDettaglioEvasioneCommon> rowsFiltrataEvasione = rowsEvasione.Where(a => a.NrDettaglio == 1);
            IEnumerable<RigaDettaglioEvasioneCommon> rowsMovimentazioneFiltratoEvasione = rowsEvasione.Where(a => a.NrDettaglio == 2);


            foreach (RigaDettaglioEvasioneCommon rigaDettaglioEvasione in rowsFiltrataEvasione.Where(a => !a.Chiusa).OrderBy(a => a.NrDettaglioEvasione))
            {
                // Rows fully covered keep their quantity and reduce the remainder; the first row
                // larger than the remainder is cut to it. With 10 over rows of 4, 4 and 5: 4, 4,
                // then 2. With 3 over 4 and 4: the first becomes 3 and the second 0.
                if (quantitaDistribuire < rigaDettaglioEvasione.QtaDettaglio)
                {
                    rigaDettaglioEvasione.QtaDettaglio = quantitaDistribuire;
                    rigaDettaglioEvasione.QtaDettaglioBase = quantitaDistribuireBase;
                    quantitaDistribuire = 0;
                    quantitaDistribuireBase = 0;
                }
                else
                {
                    if (quantitaDistribuire > 0)
                    {
                        quantitaDistribuire -= rigaDettaglioEvasione.QtaDettaglio;
                        quantitaDistribuireBase -= rigaDettaglioEvasione.QtaDettaglioBase;
                    }
                    else
                    {
                        rigaDettaglioEvasione.QtaDettaglio = 0;
                        rigaDettaglioEvasione.QtaDettaglioBase = 0;
                    }
                }
            }

            // Nell'ultima riga di asparto carico la quantità residua
            if (quantitaDistribuire > 0)
            {
                // Any excess is added to the last open row. LastOrDefault works on the rows as
                // supplied, not on the ordered sequence used by the loop. With 15 over 4, 4 and 5,
                // the last row becomes 7.
                RigaDettaglioEvasioneCommon rigaDettaglioEvasioneUltima = rowsFiltrataEvasione.Where(a => !a.Chiusa).LastOrDefault();
                if (rigaDettaglioEvasioneUltima != null)
                {
                    rigaDettaglioEvasioneUltima.QtaDettaglio += quantitaDistribuire;
                    rigaDettaglioEvasioneUltima.QtaDettaglioBase += quantitaDistribuireBase;
                }
            }



            // Ribalta esattamente le quantità movimentate per lo scarico da terzista
            quantitaDistribuire = rigaDettMovimentazione.QtaDettaglio;
            // The second pass starts again from the full movement quantity, so the detail-2 rows
            // are distributed independently of the first pass.
            quantitaDistribuireBase = rigaDettMovimentazione.QtaDettaglioBase;

            foreach (RigaDettaglioEvasioneCommon rigaDettaglioEvasione in rowsMovimentazioneFiltratoEvasione.Where(a => !a.Chiusa).OrderBy(a => a.NrDettaglioEvasione))
            {
                if (quantitaDistribuire < rigaDettaglioEvasione.QtaDettaglio)
                {
                    rigaDettaglioEvasione.QtaDettaglio = quantitaDistribuire;
                    rigaDettaglioEvasione.QtaDettaglioBase = quantitaDistribuireBase;
                    quantitaDistribuire = 0;
                    quantitaDistribuireBase = 0;
                }
                else
                {
                    if (quantitaDistribuire > 0)
                    {
                        quantitaDistribuire -= rigaDettaglioEvasione.QtaDettaglio;
                        quantitaDistribuireBase -= rigaDettaglioEvasione.QtaDettaglioBase;
                    }
                    else
                    {
                        rigaDettaglioEvasione.QtaDettaglio = 0;
                        rigaDettaglioEvasione.QtaDettaglioBase = 0;
                    }
                }
            }

            // Nell'ultima riga di asparto carico la quantità residua
            if (quantitaDistribuire > 0)
            {
                RigaDettaglioEvasioneCommon rigaDettaglioEvasioneUltima = rowsMovimentazioneFiltratoEvasione.Where(a => !a.Chiusa).LastOrDefault();
                if (rigaDettaglioEvasioneUltima != null)
                {
                    rigaDettaglioEvasioneUltima.QtaDettaglio += quantitaDistribuire;
                    rigaDettaglioEvasioneUltima.QtaDettaglioBase += quantitaDistribuireBase;
                }
            }
        }

        /// <summary>
        /// For each document row, processes the detail-1 movements and then the detail-2 movements,
        /// each in movement-number order, so evasion rows of the linked document are consumed in a
        /// repeatable sequence.
        /// </summary>
        protected override void AggiornaEvasioniAccorpamento(DataDB db, Enum.Segno segno)
        {
            foreach (RigaDocumentoAcquisto rigaDocumento in Entity.GetRigheDocumento<RigaDocumentoAcquisto>())
            {
                foreach (RigaDettaglioMovimentazioneBase rigaDettMovimentazione in Entity.DettagliMovimentazione
                                                                                         .Where(a => a.IdRiga == rigaDocumento.IdRiga && a.NrDettaglio == 1)
                                                                                         .OrderBy(a => a.NrDettaglioMovimentazione))
                {
                    AggiornaEvasioneAccorpamentoCore(db, rigaDettMovimentazione, 1, segno);
                }

                foreach (RigaDettaglioMovimentazioneBase rigaDettMovimentazione in Entity.DettagliMovimentazione
                                                                                         .Where(a => a.IdRiga == rigaDocumento.IdRiga && a.NrDettaglio == 2)
                                                                                         .OrderBy(a => a.NrDettaglioMovimentazione))
                {
                    AggiornaEvasioneAccorpamentoCore(db, rigaDettMovimentazione, 2, segno);
                }
            }
        }

        /// <summary>
        /// Keeps a linked order's or DDT's split evasion rows in step with this document's
        /// movement. A negative sign gives back the quantity previously saved, newest evasion
        /// first; a positive sign consumes open rows in order. The linked header's closing state is
        /// then recomputed. It does nothing if this movement has no first evasion detail, the link
        /// type does not qualify, or the linked detail has fewer than two evasion rows.
        /// </summary>
        private void AggiornaEvasioneAccorpamentoCore(DataDB db, RigaDettaglioMovimentazioneBase rigaDettMovimentazione, int nrDettaglio, Enum.Segno segno)
        {
            RigaDettaglioEvasioneCommon rigaDettEvasioneOriginale = Entity.DettaglioEvasione.Where(a => a.IdRiga == rigaDettMovimentazione.IdRiga &&
                                                                                                  a.NrDettaglio == nrDettaglio &&
                                                                                                  a.NrDettaglioMovimentazione == rigaDettMovimentazione.NrDettaglioMovimentazione &&
                                                                                                  a.NrDettaglioEvasione == 1).FirstOrDefault();

            if (rigaDettEvasioneOriginale == null)
            {
                return;
            }

            // Because && binds tighter than ||, this reads as: (DDT or accompanying invoice)
            // linked to a supplier order, OR a non-accompanying invoice linked to a DDT.
            if ((Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto ||
               (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta && Entity.Accompagnatoria)) &&
               rigaDettEvasioneOriginale.TipoDocumentoCollegato == TipologiaDocumento.OrdineAFornitore ||
               Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta && !Entity.Accompagnatoria && rigaDettEvasioneOriginale.TipoDocumentoCollegato == TipologiaDocumento.DDTRicevuto)
            {
                DataParameters pars = new DataParameters();
                pars.Add(new DataParameter("IdDocLink", DataType.Int, rigaDettEvasioneOriginale.IdDocumentoCollegato));
                pars.Add(new DataParameter("TipoDocLink", DataType.Int, rigaDettEvasioneOriginale.TipoDocumentoCollegato));
                pars.Add(new DataParameter("IdRigaLink", DataType.Int, rigaDettEvasioneOriginale.IdRigaDocumentoCollegato));
                pars.Add(new DataParameter("NrDettaglioLink", DataType.Int, rigaDettEvasioneOriginale.NrDettaglioDocumentoCollegato));
                pars.Add(new DataParameter("NrDettaglioMovLink", DataType.Int, rigaDettEvasioneOriginale.NrDettaglioMovimentazioneDocumentoCollegato));

                string sql = @"SELECT DE.* 
                        FROM PASDocTeste T
                        INNER JOIN PASDocDettaglioEvasione DE
	                        ON T.IdDoc = DE.IdDoc
                        WHERE DE.IdDoc = @IdDocLink AND T.TipoDocumento = @TipoDocLink AND 
                                DE.IdRiga = @IdRigaLink AND DE.NrDettaglio = @NrDettaglioLink AND
                                DE.NrDettaglioMov = @NrDettaglioMovLink";

                List<RigaDettaglioEvasioneCommon> rowsEvasione = db.ExecuteRead<List<RigaDettaglioEvasioneCommon>>(sql, pars);
                // With a single evasion row there is nothing to split, and the normal evasion
                // update is left to handle it.
                if (rowsEvasione.Count < 2)
                {
                    return;
                }

                DataTable oDtDocCollegato = new DataTable();
                DataParameters parsDocCollegato = new DataParameters();
                parsDocCollegato.Add(new DataParameter("IdDoc", DataType.Int, rigaDettEvasioneOriginale.IdDocumentoCollegato));
                parsDocCollegato.Add(new DataParameter("IdRiga", DataType.Int, rigaDettEvasioneOriginale.IdRigaDocumentoCollegato));
                parsDocCollegato.Add(new DataParameter("NrDettaglio", DataType.Int, rigaDettEvasioneOriginale.NrDettaglioDocumentoCollegato));
                parsDocCollegato.Add(new DataParameter("NrDettaglioMov", DataType.Int, rigaDettEvasioneOriginale.NrDettaglioMovimentazioneDocumentoCollegato));

                sql = @"SELECT DM.QtaDettaglio, DM.QtaDettaglioBase
                        FROM PASDocDettaglioMovimentazione DM
                        WHERE DM.IdDoc = @IdDoc AND 
                                DM.IdRiga = @IdRiga AND DM.NrDettaglio = @NrDettaglio AND
                                DM.NrDettaglioMov = @NrDettaglioMov";

                db.ExecuteRead(oDtDocCollegato, sql, parsDocCollegato);

                if (segno == Pellarex.Enum.Segno.Negativo)
                {
                    DataTable oDtPrimaNota = new DataTable();
                    DataParameters parsPrimaNota = new DataParameters();
                    parsPrimaNota.Add(new DataParameter("IdDoc", DataType.Int, rigaDettMovimentazione.IdDocumento));
                    parsPrimaNota.Add(new DataParameter("IdRiga", DataType.Int, rigaDettMovimentazione.IdRiga));
                    parsPrimaNota.Add(new DataParameter("NrDettaglio", DataType.Int, rigaDettMovimentazione.NrDettaglio));
                    parsPrimaNota.Add(new DataParameter("NrDettaglioMov", DataType.Int, rigaDettMovimentazione.NrDettaglioMovimentazione));

                    sql = @"SELECT DM.QtaDettaglio, DM.QtaDettaglioBase 
                            FROM PASDocDettaglioMovimentazione DM
                            WHERE DM.IdDoc = @IdDoc AND 
                                    DM.IdRiga = @IdRiga AND DM.NrDettaglio = @NrDettaglio AND
                                    DM.NrDettaglioMov = @NrDettaglioMov";

                    // The amount to give back is read from the database, so it is the quantity
                    // written by the previous save rather than the edited one in memory.
                    db.ExecuteRead(oDtPrimaNota, sql, parsPrimaNota);


                    decimal qtaMovimentata = default;
                    decimal qtaMovimentataBase = default;

                    if (oDtPrimaNota.Rows.Count > 0)
                    {
                        qtaMovimentata = DataTableHelper.GetField<decimal>(oDtPrimaNota.Rows[0], "QtaDettaglio");
                        qtaMovimentataBase = DataTableHelper.GetField<decimal>(oDtPrimaNota.Rows[0], "QtaDettaglioBase");
                    }

                    // Gives back from the newest evasion row down. With evaded quantities of 5 and
                    // 3 and 4 to give back, the 3 row drops to 0 and the 5 row to 4; both are
                    // reopened.
                    foreach (RigaDettaglioEvasioneCommon rigaDettEvasione in rowsEvasione.Where(a => a.QtaEvasa > 0).OrderByDescending(a => a.NrDettaglioEvasione))
                    {
                        if (qtaMovimentata > 0)
                        {
                            if (qtaMovimentata < rigaDettEvasione.QtaEvasa)
                            {
                                rigaDettEvasione.QtaEvasa = rigaDettEvasione.QtaEvasa - qtaMovimentata;
                                rigaDettEvasione.QtaEvasaBase = rigaDettEvasione.QtaEvasaBase - qtaMovimentataBase;
                                rigaDettEvasione.Chiusa = false;
                                qtaMovimentata = 0;
                                qtaMovimentataBase = 0;
                            }
                            else
                            {
                                qtaMovimentata -= rigaDettEvasione.QtaEvasa;
                                qtaMovimentataBase -= rigaDettEvasione.QtaEvasaBase;
                                rigaDettEvasione.QtaEvasa = 0;
                                rigaDettEvasione.QtaEvasaBase = 0;
                                rigaDettEvasione.Chiusa = false;
                            }
                        }

                        db.ExecuteUpdate(rowsEvasione, "SELECT * FROM PASDocDettaglioEvasione");
                    }
                }
                else
                {
                    decimal qtaDistribuire = rigaDettMovimentazione.QtaDettaglio;
                    decimal qtaDistribuireBase = rigaDettMovimentazione.QtaDettaglioBase;

                    foreach (RigaDettaglioEvasioneCommon rigaDettEvasioneDocCollegato in rowsEvasione.Where(a => !a.Chiusa).OrderBy(a => a.NrDettaglioEvasione))
                    {
                        List<RigaDettaglioEvasioneCommon> righeEvasVerifica = new List<RigaDettaglioEvasioneCommon>();

                        // Finds this document's evasion detail that points to the linked evasion
                        // row, so its quantity can be set to what it actually took.
                        RigaDettaglioEvasioneCommon rigaDettEvasione = Entity.DettaglioEvasione.Where(a => a.IdDocumentoCollegato == rigaDettEvasioneDocCollegato.IdDocumento &&
                                                                                                                  a.IdRigaDocumentoCollegato == rigaDettEvasioneDocCollegato.IdRiga &&
                                                                                                                  a.NrDettaglioDocumentoCollegato == rigaDettEvasioneDocCollegato.NrDettaglio &&
                                                                                                                  a.NrDettaglioMovimentazioneDocumentoCollegato == rigaDettEvasioneDocCollegato.NrDettaglioMovimentazione &&
                                                                                                                  a.NrDettaglioEvasioneDocumentoCollegato == rigaDettEvasioneDocCollegato.NrDettaglioEvasione).FirstOrDefault();

                        if (qtaDistribuire > 0)
                        {
                            // The room on each linked row is QtaDettaglio minus QtaEvasa. With 7
                            // to place over rooms of 5 and 4, the first row is closed after taking
                            // 5 and the second takes 2 and stays open; this document's matching
                            // details get 5 and 2.
                            if (qtaDistribuire < (rigaDettEvasioneDocCollegato.QtaDettaglio - rigaDettEvasioneDocCollegato.QtaEvasa))
                            {

                                if (rigaDettEvasione != null)
                                {
                                    rigaDettEvasione.QtaDettaglio = qtaDistribuire;
                                    rigaDettEvasione.QtaDettaglioBase = qtaDistribuireBase;
                                    rigaDettEvasione.State = EntityState.Modified;
                                    righeEvasVerifica.Add(rigaDettEvasione);
                                }

                                rigaDettEvasioneDocCollegato.QtaEvasa = rigaDettEvasioneDocCollegato.QtaEvasa + qtaDistribuire;
                                rigaDettEvasioneDocCollegato.QtaEvasaBase = rigaDettEvasioneDocCollegato.QtaEvasaBase + qtaDistribuireBase;
                                rigaDettEvasioneDocCollegato.Chiusa = false;
                                qtaDistribuire = 0;
                                qtaDistribuireBase = 0;
                            }
                            else
                            {
                                if (rigaDettEvasione != null)
                                {
                                    rigaDettEvasione.QtaDettaglio = (rigaDettEvasioneDocCollegato.QtaDettaglio - rigaDettEvasioneDocCollegato.QtaEvasa);
                                    rigaDettEvasione.QtaDettaglioBase = (rigaDettEvasioneDocCollegato.QtaDettaglioBase - rigaDettEvasioneDocCollegato.QtaEvasaBase);
                                    rigaDettEvasione.State = EntityState.Modified;
                                    righeEvasVerifica.Add(rigaDettEvasione);
                                }

                                qtaDistribuire -= (rigaDettEvasioneDocCollegato.QtaDettaglio - rigaDettEvasioneDocCollegato.QtaEvasa);
                                qtaDistribuireBase -= (rigaDettEvasioneDocCollegato.QtaDettaglioBase - rigaDettEvasioneDocCollegato.QtaEvasaBase);
                                rigaDettEvasioneDocCollegato.QtaEvasa = rigaDettEvasioneDocCollegato.QtaDettaglio;
                                rigaDettEvasioneDocCollegato.QtaEvasaBase = rigaDettEvasioneDocCollegato.QtaDettaglioBase;
                                rigaDettEvasioneDocCollegato.Chiusa = true;
                            }

                            db.ExecuteUpdate(righeEvasVerifica, "SELECT * FROM PASDocDettaglioEvasione");
                        }
                    }

                    // After the loop, all linked evasion rows, closed and reopened ones included,
                    // are written back in one call.
                    db.ExecuteUpdate(rowsEvasione, "SELECT * FROM PASDocDettaglioEvasione");
                }

                string sqlChiusura = @"UPDATE T SET StatoChiusura = [dbo].PASGetStatoChiusuraDocumento(T.TipoDocumento, T.IdDoc),
                                                    T.UltimaModifica = getdate(),
                                                    T.Utente = @Utente
                                                    FROM PASDocTeste T
                                                    WHERE T.IdDoc = @IdDocLink AND T.TipoDocumento = @TipoDocLink";

                // Adds the user to the parameters already holding the linked id and type, which
                // the closing-state statement reuses.
                pars.Add(new DataParameter("Utente", DataType.String, UserContext.Current.User));

                db.ExecuteCommand(sqlChiusura, pars);
            }
        }


        #endregion

        private Enum.Segno GetFlagQtaDisponibileCausaleMaterialeOrdineLavorazioneCollegato(DataDB db, DataParameters pars, int nrDettaglio)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT TOP 1 C.FlagQtaDisponibile ");
            sql.Append("FROM PASDocDettaglioRighe DR ");
            sql.Append("INNER JOIN MAGCausaliMagazzino C ");
            sql.Append("ON DR.CodCausale = C.CodCausale ");
            sql.Append("WHERE DR.IdDoc = @IdDocCollegato AND DR.IDRiga = @IdRigaCollegata ");
            sql.AppendFormat(" AND DR.NrDettaglio = {0} ", nrDettaglio.ToString());

            return (Enum.Segno)db.ExecuteScalar<int>(sql.ToString(), pars);
        }

        #region Check

        /// <summary>
        /// Checks IVA-exempt purchases against the plafond. The signed taxable amount of rows whose
        /// rate counts for plafond is added to the amount already used, then compared to the
        /// available limit and to the two residual levels, highest first. Orders and DDTs always
        /// count positively; registered documents take the sign from their accounting causal, and
        /// an invalid causal skips the check.
        /// </summary>
        private void CheckPlafond(MessageList messageList)
        {
            decimal totalePlafond = 0;
            Enum.Segno SegnoIVA;

            if (Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore || Entity.TipoDocumento == TipologiaDocumento.DDTRicevuto)
            {
                SegnoIVA = Pellarex.Enum.Segno.Positivo;
            }
            else
            {
                CausaliContabili causale = AlbeTorCommon.GetCausaliContabili(AlbeTor, Entity.ProprietaEDI.CausaleContabile);

                if (!causale.IsValid)
                {
                    return;
                }

                SegnoIVA = causale.SegnoIVA;

            }

            // The same exclusion of note and empty rows as the rate summary. Only rates flagged
            // for plafond on purchases are summed, and the total is multiplied by the IVA sign.
            totalePlafond = (from righeDocumento in Entity.GetRigheDocumento<RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>()
                             join aliquota in Entity.CastellettoIvaEDI.GetAliquoteIva.Cast<AliquotaIva>() on righeDocumento.Iva equals aliquota.Iva
                             where righeDocumento.TipoRiga != TipoRigaDocumento.Nota
                                && righeDocumento.TipoRiga != TipoRigaDocumento.Nessuno
                                && aliquota.PlafondSuAcquisti
                             select righeDocumento.Imponibile).Sum() * (decimal)SegnoIVA;
            if (totalePlafond == 0)
            {
                return;
            }

            DateTime dataControllo;

            // The plafond period is chosen by the IVA date, falling back to the document date when
            // the IVA date is empty.
            if (!DBHelper.IsNullDate(Entity.DataIva))
            {
                dataControllo = Entity.DataIva;
            }
            else
            {
                dataControllo = Entity.DataDocumento;
            }

            ParametriIvaBase parametriIvaAttivitaPlafond = null;

            if (Entity.Impostazioni.GestioneAttivitaSeparate)
            {
                parametriIvaAttivitaPlafond = AlbeTorCommon.GetParametriIvaAttivita(AlbeTor, dataControllo, Entity.CodAttivita);
            }
            else
            {
                parametriIvaAttivitaPlafond = AlbeTorCommon.GetParametriIva(AlbeTor, dataControllo);
            }

            // Registered types warn and stop if no IVA parameters exist for that date. Orders and
            // DDTs instead skip quietly, also when no plafond is available.
            if (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta || Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta || Entity.TipoDocumento == TipologiaDocumento.RegistrazioniA10 || Entity.TipoDocumento == TipologiaDocumento.RegistrazioniA11)
            {
                if (!parametriIvaAttivitaPlafond.IsValid)
                {
                    messageList.Add(new MessageItem("Non sono stati definiti i parametri IVA per la data plafond", -1, MessageType.Warning));
                    return;
                }
            }
            else
            {
                if (!parametriIvaAttivitaPlafond.IsValid)
                {
                    totalePlafond = 0;
                }
                else if (parametriIvaAttivitaPlafond.PlafondDisponibile == 0)
                {
                    totalePlafond = 0;
                }
            }

            if (totalePlafond == 0)
            {
                return;
            }

            // Example: available 1000, used 900, document 200 gives 1100, so "si sta superando" is
            // reported; with 1000 already used, "è stato superato". Zero residual levels are never
            // tested, and only the highest level crossed gives a message.
            decimal plafondUtilizzato = parametriIvaAttivitaPlafond.PlafondUtilizzato + totalePlafond;

            if (plafondUtilizzato > parametriIvaAttivitaPlafond.PlafondDisponibile)
            {
                if (parametriIvaAttivitaPlafond.PlafondUtilizzato < parametriIvaAttivitaPlafond.PlafondDisponibile)
                {
                    messageList.Add(new MessageItem("Con questa operazione si sta superando il limite di plafond", -1, MessageType.Error));
                }
                else
                {
                    messageList.Add(new MessageItem("Il limite di Plafond è stato superato", -1, MessageType.Error));
                }
            }
            else if (plafondUtilizzato > parametriIvaAttivitaPlafond.PlafondResiduo2 && parametriIvaAttivitaPlafond.PlafondResiduo2 != 0)
            {
                if (parametriIvaAttivitaPlafond.PlafondUtilizzato < parametriIvaAttivitaPlafond.PlafondResiduo2)
                {
                    messageList.Add(new MessageItem("Con questa operazione si sta superando il secondo livello di plafond", -1, MessageType.Error));
                }
                else
                {
                    messageList.Add(new MessageItem("Il secondo livello di Plafond è stato superato", -1, MessageType.Error));
                }
            }
            else if (plafondUtilizzato > parametriIvaAttivitaPlafond.PlafondResiduo1 && parametriIvaAttivitaPlafond.PlafondResiduo1 != 0)
            {
                if (parametriIvaAttivitaPlafond.PlafondUtilizzato < parametriIvaAttivitaPlafond.PlafondResiduo1)
                {
                    messageList.Add(new MessageItem("Con questa operazione si sta superando il primo livello di plafond", -1, MessageType.Error));
                }
                else
                {
                    messageList.Add(new MessageItem("Il primo livello di Plafond è stato superato", -1, MessageType.Error));
                }
            }


        }

        /// <summary>
        /// Runs only for a supplier that is a percipiente, with warnings on. It applies to
        /// accounting documents whose linked deadline is the dominant instalment, and to
        /// non-accounting documents other than requests for offer. Parcel data must exist, and
        /// unless reverse charge applies, its total must equal the amount to pay.
        /// </summary>
        private void CheckCompilazioneParcella(MessageList messageList)
        {
            //Controlli Generici
            if (!Entity.WarningOff && Entity.TipologiaControparte == TipoAnagraficaOperativa.Fornitore && Entity.Impostazioni.IsPercipiente)
            {
                //Controlli sulla prima nota
                if ((Entity.DocumentoContabile && Entity.TipoScadenzaCollegata == Enum.TipoRata.RateDominante) || (!Entity.DocumentoContabile && Entity.TipoDocumento != TipologiaDocumento.RichiestaDiOffertaFornitore))
                {
                    if (Entity.GetDatiParcelle() == null && Entity.IdParcella == 0)
                    {
                        messageList.Add(new MessageItem("Il documento si riferisce ad un percipiente, ma non sono stati compilati i dati relativi alla parcella.", -1, MessageType.Error));
                    }
                    else
                    {
                        // If only the parcel id is known, the full parcel is loaded into the
                        // entity here, so the total comparison always has data.
                        if (Entity.GetDatiParcelle() == null)
                        {
                            DatiParcelleDataLayer datiParcellaDataLayer = CreateDataLayer<DatiParcelleDataLayer>("DatiParcelleDataLayer");
                            Entity.SetDatiParcelleResult(datiParcellaDataLayer.ReadDatiParcellaCompleti(Entity.IdParcella, Entity.CambioDocumentoEDI));
                        }

                        // Totals are compared exactly; reverse-charge documents skip the
                        // comparison.
                        if (!Entity.ReverseCharge && Entity.GetDatiParcelle().TotaleDocumento != Entity.TotaleDaPagare)
                        {
                            messageList.Add(new MessageItem("Il totale del documento è differente dal totale documento dei dati parcella.", -1, MessageType.Error));
                        }
                    }
                }
            }
        }

        private void CheckFatturazioneElettronica(MessageList messageList)
        {
            //Controlli Attivi Solo su fatture non da registrare pagamenti
            if (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta || Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta)
            {
                // The "TD28" document type code is accepted only for suppliers whose ISO country
                // code is SM.
                if (Entity.TipoDocumentoPA == "TD28")
                {
                    ChekFornitoreSM(messageList);
                }
            }

            //Controlli Solo su Pagamenti, Castelletto Iva, se il documento è stato importato da file xml
            if (Entity.IdFileFattEl != 0)
            {
                CheckQuadraturaTotaleDocumentoXml(messageList);
                CheckQuadraturaCastellettoIvaXml(messageList);
                CheckQuadraturaScadenzeXml(messageList);
            }
        }

        private void ChekFornitoreSM(MessageList messageList)
        {
            Common.AnagraficaFornitore fornitoreTemp = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, Entity.IdAnagrafica);

            // An invalid supplier record gives no warning.
            if (fornitoreTemp.IsValid && fornitoreTemp.CodISO != "SM")
            {
                messageList.Add(new MessageItem("E' stato impostato un Tipo Documento Fatturazione Elettronica per un fornitore che non risiede a San Marino", -1, MessageType.Warning));

            }
        }

        /// <summary>
        /// Each XML payment line must match one automatic deadline by due date and amount (on
        /// either side) and by the payment mode of that deadline's payment type. Counts must also
        /// match. Only the first failure is reported.
        /// </summary>
        private void CheckQuadraturaScadenzeXml(MessageList messageList)
        {
            if (Entity.RighePagamentoXML.Count() == 0)
            {
                return;
            }

            // Negative credit notes, and zero-total credit notes with a negative payment line, are
            // not reconciled, since their signs do not match the deadline amounts.
            if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta && Entity.TotaleDocumentoXml < 0)
            {
                return;
            }

            if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta && Entity.TotaleDocumentoXml == 0)
            {
                if (Entity.RighePagamentoXML.FirstOrDefault(a => a.ImportoPagamento < 0) != null)
                {
                    return;
                }
            }

            // Manual deadlines, or no automatic deadlines at all, skip the reconciliation.
            if (!Entity.ScadenzeManuali && Entity.ScadenzeApertura.Count() != 0)
            {
                if (Entity.RighePagamentoXML.Count != Entity.ScadenzeApertura.Count())
                {
                    messageList.Add(new MessageItem("Le scadenze non quadrano con i dettagli pagamento indicati nel file", -1, MessageType.Error));
                    return;
                }

                foreach (XmlFatturazioneElettronicaRigaPagamento riga in Entity.RighePagamentoXML)
                {
                    List<Scadenziario.RigaScadenza> scadenzeRiga = Entity.ScadenzeApertura.Where(a => a.DataScadenza == riga.DataScadenzaPagamento && (a.ImportoDare == riga.ImportoPagamento || a.ImportoAvere == riga.ImportoPagamento)).ToList();

                    bool modalitaPagamentoTrovata = false;

                    foreach (Scadenziario.RigaScadenza scadenza in scadenzeRiga)
                    {
                        if (AlbeTorCommon.GetTipologiaPagamento(AlbeTor, scadenza.TipologiaPagamento).ModalitaPagamento == riga.ModalitaPagamento)
                        {
                            modalitaPagamentoTrovata = true;
                        }
                    }

                    if (!modalitaPagamentoTrovata)
                    {
                        messageList.Add(new MessageItem("Le scadenze non quadrano con i dettagli pagamento indicati nel file", -1, MessageType.Error));
                        return;
                    }

                }
            }
        }

        /// <summary>
        /// Each XML IVA summary line is matched against the document's rate summary: by rate when
        /// the rate is non-zero, and by exemption nature otherwise. Taxable amount and tax must
        /// both match exactly; the first mismatch adds one error and stops.
        /// </summary>
        private void CheckQuadraturaCastellettoIvaXml(MessageList messageList)
        {
            if (Common.UtilityGestionale.IsFatturaElettronicaSemplificata(Entity.TipoDocumentoXml))
            {
                return;
            }


            if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta && Entity.TotaleDocumentoXml < 0)
            {
                return;
            }

            if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta && Entity.TotaleDocumentoXml == 0)
            {
                if (Entity.RigheIvaXML.FirstOrDefault(a => a.ImponibileImporto < 0) != null)
                {
                    return;
                }
            }



            if (Entity.RigheIvaXML.Count() != 0)
            {
                foreach (XmlFatturazioneElettronicaRigaIva rigaIvaXML in Entity.RigheIvaXML)
                {
                    DataTable dtNatura = new DataTable();
                    decimal imponibileXML = 0;
                    decimal impostaXML = 0;

                    // Cerco con l'aliquota
                    if (rigaIvaXML.PercIva != 0)
                    {
                        // All summary lines with the same rate percentage are added together, so
                        // several IVA codes with one rate match a single XML line.
                        foreach (RigaCastelletto rigaCastelletto in Entity.CastellettoIvaEDI.Castelletto.Where(a => a.Aliquota == rigaIvaXML.PercIva))
                        {
                            imponibileXML += rigaCastelletto.Imponibile;
                            impostaXML += rigaCastelletto.Imposta;
                        }
                    }
                    // Ricerca attraverso la natura
                    else
                    {
                        // A new database connection is opened from the factory for each zero-rate
                        // XML line.
                        DataDB db = DataDBFactory.DBCreate();
                        StringBuilder sqlText = new StringBuilder();
                        sqlText.Clear();

                        sqlText.Append("SELECT CodIva  ");
                        sqlText.Append("FROM STDIva ");

                        // The nature code must have at least two characters; only its prefix
                        // selects the IVA code type.
                        string primiDueCaratteriNatura = rigaIvaXML.Natura.Substring(0, 2);

                        // N1 and N2 share a filter. A prefix not listed adds no WHERE clause, so
                        // every IVA code is read and the whole rate summary is summed.
                        switch (primiDueCaratteriNatura)
                        {
                            case "N1":
                            case "N2":
                                sqlText.Append("WHERE TipoIva = 3 ");
                                break;
                            case "N3":
                                sqlText.Append("WHERE TipoIva = 1 ");
                                break;
                            case "N4":
                                sqlText.Append("WHERE TipoIva = 2 ");
                                break;
                        }

                        db.ExecuteRead(dtNatura, sqlText.ToString());

                        foreach (DataRow dr in dtNatura.Rows)
                        {
                            // Summary lines are matched on the IVA code returned for that nature
                            // type.
                            foreach (RigaCastelletto rigaCastelletto in Entity.CastellettoIvaEDI.Castelletto.Where(a => a.Iva == DataTableHelper.GetField<string>(dr, "CodIva")))
                            {
                                imponibileXML += rigaCastelletto.Imponibile;
                                impostaXML += rigaCastelletto.Imposta;
                            }
                        }
                    }

                    if (imponibileXML != rigaIvaXML.ImponibileImporto || impostaXML != rigaIvaXML.Imposta)
                    {
                        messageList.Add(new MessageItem("Il castelletto iva non quadra con quanto indicato nel file", -1, MessageType.Error));
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Skipped for negative credit notes; an XML total of zero is never compared.
        /// </summary>
        private void CheckQuadraturaTotaleDocumentoXml(MessageList messageList)
        {
            if (Entity.TipoDocumento == TipologiaDocumento.NotaDiCreditoRicevuta && Entity.TotaleDocumentoXml < 0)
            {
                return;
            }

            if (Entity.TotaleDocumento != Entity.TotaleDocumentoXml && Entity.TotaleDocumentoXml != 0)
            {
                messageList.Add(new MessageItem("Il totale della prima nota non quadra con il totale documento indicato nel file", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Builds the raw-material settings of a work order: the outgoing and incoming causals from
        /// the subcontractor parameters, with their flags copied only when each causal is valid,
        /// and, when a supplier is set, the company and subcontractor deposits from the supplier
        /// record.
        /// </summary>
        protected override void LeggiImpostazioniMateriePrime()
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.Terzisti) && Entity.TipoDocumento == TipologiaDocumento.OrdineLavorazione)
            {
                ParametriAziendaTerzisti parametriAziendaTerzisti = AlbeTorCommon.GetParametriAziendaTerzisti(AlbeTor);
                ImpostazioniMateriePrime impostazioneMaterieprime = new ImpostazioniMateriePrime();

                impostazioneMaterieprime.Causale1 = parametriAziendaTerzisti.CausaleUscitaMateriaPrima;
                CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, impostazioneMaterieprime.Causale1);
                if (causale.IsValid)
                {
                    impostazioneMaterieprime.Causale1_FlagQtaDisponibile = causale.FlagQtaDisponibile;
                    impostazioneMaterieprime.Causale1_MovimentoDaDepositoADeposito = causale.MovimentoDaDepositoADeposito;
                }

                impostazioneMaterieprime.Causale2 = parametriAziendaTerzisti.CausaleEntrataMateriaPrimaTerzista;
                CausaliMagazzino causale2 = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, impostazioneMaterieprime.Causale2);
                if (causale2.IsValid)
                {
                    impostazioneMaterieprime.Causale2_FlagQtaDisponibile = causale2.FlagQtaDisponibile;
                    impostazioneMaterieprime.Causale2_MovimentoDaDepositoADeposito = causale2.MovimentoDaDepositoADeposito;
                }

                // The deposit settings are filled only when a supplier is set. The result is
                // assigned through a cast, so the entity must be an OrdineDiLavorazioneEntity.
                if (Entity.IdAnagrafica != 0)
                {
                    AnagraficaFornitore anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, Entity.IdAnagrafica);
                    Deposito deposito1 = AlbeTorCommon.GetDeposito(AlbeTor, anagraficaFornitore.DepositoAzienda);
                    Deposito deposito2 = AlbeTorCommon.GetDeposito(AlbeTor, anagraficaFornitore.DepositoTerzista);
                    impostazioneMaterieprime.Deposito1 = deposito1.CodiceDeposito;
                    impostazioneMaterieprime.Deposito1_GestisceUbicazioni = deposito1.GestisceUbicazioni;
                    impostazioneMaterieprime.Deposito1_NumeroCoordinate = deposito1.NumeroCoordinate;
                    impostazioneMaterieprime.Deposito1_UbicazioniFacoltative = deposito1.UbicazioniFacoltative;
                    impostazioneMaterieprime.Deposito2 = deposito2.CodiceDeposito;
                    impostazioneMaterieprime.Deposito2_GestisceUbicazioni = deposito2.GestisceUbicazioni;
                    impostazioneMaterieprime.Deposito2_NumeroCoordinate = deposito2.NumeroCoordinate;
                    impostazioneMaterieprime.Deposito2_UbicazioniFacoltative = deposito2.UbicazioniFacoltative;
                }

                ((OrdineDiLavorazioneEntity)Entity).ImpostazioneMateriePrime = impostazioneMaterieprime;
            }
        }

        #endregion

        #region Metodi di supporto

        /// <summary>
        /// Deletes every link row of this document id, but only when the entity is in the Deleted
        /// state.
        /// </summary>
        private void DeleteDocumentiLink(DataDB db)
        {
            if (Entity.EntityState == CardEntityState.Deleted)
            {
                StringBuilder sqlText = new StringBuilder();
                DataParameters pars = new DataParameters();

                pars.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));


                sqlText.Clear();

                sqlText.AppendFormat("DELETE PASDocLink ");
                sqlText.AppendFormat("WHERE IdDoc = @IdDoc", Entity.Pk);
                db.ExecuteCommand(sqlText.ToString(), pars);
            }
        }
        private void UpdateDocumentiLink(DataDB db)
        {
            // The document id is assigned here because a new document gets its id only when saved.
            // Marking every link Added makes ExecuteUpdate insert them all.
            foreach (var documentiCollegati in Entity.DocumentiLink)
            {
                documentiCollegati.IdDocumento = Entity.IdDocumento;
                documentiCollegati.State = EntityState.Added;
            }

            StringBuilder sqlText = new StringBuilder();
            sqlText.Append("SELECT * FROM PASDocLink ");
            db.ExecuteUpdate(Entity.DocumentiLink, sqlText.ToString());
        }

        /// <summary>
        /// Copies the imported e-invoice to the DMS: the embedded attachment (decoded from Base64)
        /// when the document flags one, then the XML content encoded as UTF-8. Unregistered
        /// documents attach to the invoice or credit-note card by document id; registered ones
        /// attach to the prima nota card by IdPrimaNota.
        /// </summary>
        private void SalvataggioAllegatoFatturazioneElettronica(DataDB db)
        {
            Pellarex.EstroAF.Engines.DMSEngine dmsEngine = new DMSEngine();
            string contenuto = string.Empty;
            string attachment = string.Empty;

            StringBuilder sqlText = new StringBuilder();
            DataTable dataTable = new DataTable();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@IdFile", DataType.Int, Entity.IdFileFattEl));
            sqlText.Clear();
            sqlText.Append("SELECT NomeFile, Contenuto, NomeFileAttachment, Attachment FROM TELFattElettronicaPAS WHERE IdFile = @IdFile");
            db.ExecuteRead(dataTable, sqlText.ToString(), pars);

            if (dataTable.Rows.Count > 0)
            {
                attachment = DataTableHelper.GetField<string>(dataTable.Rows[0], "Attachment");
                contenuto = DataTableHelper.GetField<string>(dataTable.Rows[0], "Contenuto");

                if (Entity.AllegatoPresenteFattEl)
                {
                    // Convert.FromBase64String throws FormatException if the stored attachment is
                    // not valid Base64.
                    byte[] filebytes = Convert.FromBase64String(attachment);

                    // Names longer than 50 characters keep only their last 50, so the extension
                    // survives; a 60-character name loses its first 10 characters.
                    if (Entity.NomeFileAllegato.Length > 50)
                    {
                        Entity.NomeFileAllegato = Entity.NomeFileAllegato.Substring(Entity.NomeFileAllegato.Length - 50, 50);
                    }
                    string fileName = Entity.NomeFileAllegato;

                    // An attachment name with no extension is saved with ".pdf" added.
                    if (string.IsNullOrWhiteSpace(System.IO.Path.GetExtension(Entity.NomeFileAllegato)))
                    {
                        fileName = fileName + ".pdf";
                    }

                    if (!Entity.Registrato)
                    {
                        if (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta)
                        {
                            dmsEngine.SaveCardAttachment("FattureRicevute", Entity.IdDocumento.ToString(), fileName, filebytes, false, FeAttachmentType.Xml, false);
                        }
                        else
                        {
                            dmsEngine.SaveCardAttachment("NoteAccreditoRicevute", Entity.IdDocumento.ToString(), fileName, filebytes, false, FeAttachmentType.Xml, false);
                        }
                    }
                    else
                    {
                        dmsEngine.SaveCardAttachment("PrimeNoteDocumenti", Entity.IdPrimaNota.ToString(), fileName, filebytes, false, FeAttachmentType.Xml, false);
                    }
                }
            }

            // The XML file name is given an ".xml" ending if it does not already end with one; the
            // entity's name is changed as well.
            if (!Entity.NomeFileXml.EndsWith(".xml"))
            {
                Entity.NomeFileXml = Entity.NomeFileXml + ".xml";
            }


            byte[] fileByte = Encoding.UTF8.GetBytes(contenuto);
            if (!Entity.Registrato)
            {
                if (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta)
                {
                    dmsEngine.SaveCardAttachment("FattureRicevute", Entity.IdDocumento.ToString(), Entity.NomeFileXml, fileByte, false, FeAttachmentType.Xml, false);
                }
                else
                {
                    dmsEngine.SaveCardAttachment("NoteAccreditoRicevute", Entity.IdDocumento.ToString(), Entity.NomeFileXml, fileByte, false, FeAttachmentType.Xml, false);
                }
            }
            else
            {
                dmsEngine.SaveCardAttachment("PrimeNoteDocumenti", Entity.IdPrimaNota.ToString(), Entity.NomeFileXml, fileByte, false, FeAttachmentType.Xml, false);
            }
        }

        /// <summary>
        /// Marks the source e-invoice file as imported and records which document type and id were
        /// created from it; AggiornaTabelleTelematicoDelete reverses this.
        /// </summary>
        private void AggiornaTabelleTelematico(DataDB db)
        {
            DataParameters pars = new DataParameters();
            StringBuilder sqlText = new StringBuilder();

            pars.Add(new DataParameter("@IdFileFattEl", DataType.String, Entity.IdFileFattEl));
            pars.Add(new DataParameter("@IdDoc", DataType.String, Entity.IdDocumento));
            pars.Add(new DataParameter("@TipoDoc", DataType.String, Entity.TipoDocumento));

            sqlText.Clear();

            sqlText.Append("UPDATE TELFattElettronicaPAS ");
            sqlText.Append("SET Importato = 1,  ");
            sqlText.Append("TipoDocSalvato = @TipoDoc,  ");
            sqlText.Append("IdDocSalvato = @IdDoc ");
            sqlText.Append("WHERE IdFile = @IdFileFattEl ");

            db.ExecuteCommand(sqlText.ToString(), pars);

        }

        /// <summary>
        /// Groups this DDT row's detail-1 evasion entries that point to work orders by document
        /// type, document and row. It returns one entry per distinct work order row, carrying only
        /// those keys and no quantities.
        /// </summary>
        private List<RigaDettaglioEvasioneCommon> GetRigheDettaglioEvasioneGroupedDDTRicevuto(RigaDocumentoAcquisto rigaDocumentoDDTRicevuto)
        {
            return (from a in Entity.DettaglioEvasione.OfType<RigaDettaglioEvasioneCommon>()
                    where a.IdDocumento == rigaDocumentoDDTRicevuto.IdDocumento && a.IdRiga == rigaDocumentoDDTRicevuto.IdRiga && a.NrDettaglio == 1 && a.TipoDocumentoCollegato == TipologiaDocumento.OrdineLavorazione
                    group a by new { a.TipoDocumentoCollegato, a.IdDocumentoCollegato, a.IdRigaDocumentoCollegato } into b
                    select new RigaDettaglioEvasioneCommon
                    {
                        TipoDocumentoCollegato = b.First().TipoDocumentoCollegato,
                        IdDocumentoCollegato = b.First().IdDocumentoCollegato,
                        IdRigaDocumentoCollegato = b.First().IdRigaDocumentoCollegato
                    }).ToList();
        }

        /// <summary>
        /// Maps a work order material row to phase-advancement parameters. The worked quantity is
        /// the row quantity times the DDT/work-order ratio, the phase is recorded as internal, and
        /// the DDT and work order ids are stored as back-links for later lookup by
        /// GetAvanzamentiLavorazioneCollegati.
        /// </summary>
        protected AvanzamentoFasiParamEntity RiempiAvanzamentoFasiParamEntity(RigaDocumentoAcquisto rigaDocumento, decimal rapportoQuantita)
        {
            return new AvanzamentoFasiParamEntity
            {
                DataRegistrazione = Entity.DataRegistrazione,
                TipoLavorazione = Enum.TipoFaseProduzione.Interna,
                CodLavorazione = rigaDocumento.Articolo,
                QuantitaLavorata = rigaDocumento.Quantita * rapportoQuantita,
                IdDocOrdineProduzione = rigaDocumento.IdDocFaseEsterna,
                IdRigaLavorazioneOrdineProduzione = rigaDocumento.IdRigaFaseEsterna,
                IdDocDDTRicevutoLink = Entity.IdDocumento,
                IdDocOrdineLavorazioneLink = rigaDocumento.IdDocumento,
                IdRigaOrdineLavorazioneLink = rigaDocumento.IdRiga
            };
        }

        /// <summary>
        /// Uses its own connection from the factory, not the caller's DataDB. It filters by DDT
        /// alone unless both work order ids are non-zero, in which case it narrows to that work
        /// order row.
        /// </summary>
        protected DataTable GetAvanzamentiLavorazioneCollegati(int IdDocDDTRicevutoLink, int IdDocOrdineLavorazioneLink, int IdRigaOrdineLavorazioneLink)
        {
            StringBuilder sqlText = new StringBuilder();
            DataParameters pars = new DataParameters();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dataTable = new DataTable();

            pars.Add(new DataParameter("@IdDocDDTRicevutoLink", DataType.Int, IdDocDDTRicevutoLink));
            pars.Add(new DataParameter("@IdDocOrdineLavorazioneLink", DataType.Int, IdDocOrdineLavorazioneLink));
            pars.Add(new DataParameter("@IdRigaOrdineLavorazioneLink", DataType.Int, IdRigaOrdineLavorazioneLink));


            sqlText.Clear();

            sqlText.Append("SELECT IdFeedback ");
            sqlText.Append("FROM PRDDocAvanzamentoFasi ");
            sqlText.Append("WHERE IdDocDDTRicevutoLink = @IdDocDDTRicevutoLink ");

            if (IdDocOrdineLavorazioneLink != 0 && IdRigaOrdineLavorazioneLink != 0)
            {
                sqlText.Append("AND IdDocOrdineLavorazioneLink = @IdDocOrdineLavorazioneLink AND IdRigaOrdineLavorazioneLink = @IdRigaOrdineLavorazioneLink ");
            }

            db.ExecuteRead(dataTable, sqlText.ToString(), pars);

            return dataTable;
        }


        /// <summary>
        /// Builds header parameters for register queries. A received invoice keeps its own type;
        /// any other type is sent as a received credit note. The document id, registration date,
        /// register and row are added after.
        /// </summary>
        protected override DataParameters ParametriTesta(int idRiga, int idRegistro, DateTime dataIvaRiga)
        {
            DataParameters retPars = new DataParameters();
            if (Entity.TipoDocumento == TipologiaDocumento.FatturaRicevuta)
            {
                retPars.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.FatturaRicevuta));
                retPars.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));
            }
            else
            {
                retPars.Add(new DataParameter("@TipoDocumento", DataType.Int, TipologiaDocumento.NotaDiCreditoRicevuta));
                retPars.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));
            }

            retPars.Add(new DataParameter("@DataRegistrazione", DataType.Date, Entity.DataRegistrazione));
            retPars.Add(new DataParameter("@IdRegistro", DataType.Int, idRegistro));
            retPars.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));

            return retPars;
        }

        /// <summary>
        /// Fills the margin register before saving when the section is a margin one and no rows are
        /// in memory. It reads the rows saved in the register (keyed on the prima nota, or on the
        /// document if none). If there are none, or the document rows changed, and entries are not
        /// manual, it rebuilds them from article, service and gift rows and then adds the tail
        /// expenses.
        /// </summary>
        private void PrepareUpdate_MargineGlobale()
        {
            if (Entity.SezionaleAlMargine)
            {
                if (Entity.RegistrazioniModificate == null || Entity.RegistrazioniModificate.Count() == 0)
                {
                    // Legge righe dalla prima nota
                    DataParameters pars = new DataParameters();
                    int idRiga = 0;

                    // With a prima nota, the register is keyed on the prima nota id with type
                    // Nessuno; otherwise on this document's type and id.
                    if (Entity.GeneraPrimaNota)
                    {
                        pars.Add(new DataParameter("@TipoDoc", DataType.Int, TipologiaDocumento.Nessuno));
                        pars.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdPrimaNota));
                    }
                    else
                    {
                        pars.Add(new DataParameter("@TipoDoc", DataType.Int, Entity.TipoDocumento));
                        pars.Add(new DataParameter("@IdDoc", DataType.Int, Entity.IdDocumento));
                    }

                    Entity.RegistrazioniModificate = LeggiRegistro(pars);

                    //Se non ci sono registrazioni nel libro iva o se il documento è variato prendo le riga della testa documento
                    if (Entity.RegistrazioniModificate.Count() == 0 || Entity.RigheDocumentoModificate == true)
                    {
                        if (Entity.RegIvaMargineGlobaleManuali == false)
                        {
                            Entity.RegistrazioniModificate.Clear();

                            // Ciclo sulle righe del documento di tipo articolo
                            foreach (RigaDocumentoAcquisto riga in Entity.GetRigheDocumento<RigaDocumentoAcquisto>().Where(a => a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.Servizio || a.TipoRiga == TipoRigaDocumento.Omaggio))
                            {
                                RegistrazioniMargineGlobale rigaRegistrazione = new RegistrazioniMargineGlobale();

                                rigaRegistrazione.Descrizione = riga.Descrizione;
                                // Row ids start at 0 and increase per document row; with two rows,
                                // ids 0 and 1 are used and 2 is passed on to AggiuntaSpeseDiCoda,
                                // which continues the numbering through ref.
                                rigaRegistrazione.IdRiga = idRiga;
                                // The register amount is the row total in base currency, and the
                                // competence date is the document's DataCompetenza.
                                rigaRegistrazione.ImportoTotale = riga.TotaleVB;
                                rigaRegistrazione.Quantita = riga.Quantita;
                                rigaRegistrazione.DataCompetenzaIva = Entity.DataCompetenza;
                                Entity.RegistrazioniModificate.Add(rigaRegistrazione);

                                idRiga++;
                            }

                            Entity.RegistrazioniModificate = AggiuntaSpeseDiCoda(ref idRiga, Entity.RegistrazioniModificate);
                        }
                    }
                }
            }
        }


        #endregion

    }
}
