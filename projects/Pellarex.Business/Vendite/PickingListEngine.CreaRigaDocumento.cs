/*
 * Turns picking-list simulation rows into rows of a sales document (DDT or invoice) and then
 * cleans up the processing table. CreaRigaDocumento builds each destination row from the base
 * engine's result: it applies the picked quantities, links, CONAI data and agent details,
 * recomputes totals, and copies the source document's project and cost-centre analytic movements
 * onto the new row. It also adds each row's processing id to a per-document list. SalvaDocumento
 * merges that list into the overall list. CancellaRefresh then deletes those ids from the
 * processing table in batches and reports whether any rows are left. ElaboraDocumento decides per
 * document whether to save it or record it as not created.
 */
using Pellarex.Acquisti;
using Pellarex.Agenti;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using Pellarex.Tabelle;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Questa classe rappresenta la logica per convertire la picking list in un documento.
	/// </summary>
	public partial class PickingListEngine : DocumentMorphingEngine
	{
        /// <summary>
        /// Expects rigaSimulazione to be a RigaDocumentoPicking and entityDestinazione a
        /// DocumentoVenditaEntity; the casts below throw InvalidCastException otherwise. The
        /// per-source-document caches (mIdDocToMovCom, mIdDocToMovCdcDettagli, mIdDocToMovCdc)
        /// persist across calls, so each analytic movement is read from the data layer once per
        /// source document.
        /// </summary>
        protected override RigaDocumentoOperativo CreaRigaDocumento<R>(DocumentoOperativoEntity entityDestinazione, RigaDocumentoOperativo riga, RigaDocumentoOperativo rigaSimulazione, List<int> righeConsolidateDocumento, int idRigaElaborazione, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            RigaDocumentoOperativo rigaDestinazione = base.CreaRigaDocumento<R>(entityDestinazione, riga, rigaSimulazione, righeConsolidateDocumento, idRigaElaborazione, criterioTrasformazione);
            // Overwrites the quantities set by the base row with those used on the picking list,
            // so everything computed later (base quantity, totals, commissions) works from the
            // picked values.
            AssegnaQuantita(rigaSimulazione, rigaDestinazione);
            // A source row with a positive IdRiga passes on its linked row and the close flag from
            // the simulation. Otherwise the link is set to -1.
            if (riga.IdRiga > 0)
            {
                rigaDestinazione.RigaCollegata = riga.RigaCollegata;
                rigaDestinazione.ChiudiRigaCollegata = rigaSimulazione.ChiudiRigaCollegata;
            }
            else
                rigaDestinazione.RigaCollegata = -1;
            // Note and cost rows get their base quantity recomputed from the picked quantity. For
            // example, Quantita 3 with FattoreConversione 2.5 gives 7.5 before ArrotondaQuantita.
            if (riga.TipoRiga == TipoRigaDocumento.Nota || riga.TipoRiga == TipoRigaDocumento.Costo)
            {
                rigaDestinazione.FattoreConversione = riga.FattoreConversione;
                rigaDestinazione.QuantitaBase = ProdottiBase.ArrotondaQuantita(rigaDestinazione.Quantita * riga.FattoreConversione);
            }
            // Records the processing-row id so it can later be merged into righeConsolidate and
            // deleted from the processing table.
            righeConsolidateDocumento.Add(((RigaDocumentoPicking)rigaSimulazione).IdRigaElaborazione);
            // A merged simulation row on an invoice destination sets mRigheAccorpate for the rest
            // of the run.
            if (((RigaDocumentoPicking)rigaSimulazione).RigaAccorpata)
            {
                if (entityDestinazione.TipoDocumento == TipologiaDocumento.FatturaEmessa || entityDestinazione.TipoDocumento == TipologiaDocumento.FatturaEmessa)
                    mRigheAccorpate = true;
            }
            ImpostaCONAI(rigaDestinazione,(RigaDocumentoPicking) rigaSimulazione);

            //GESTIONE AGENTI
            AssegnaDettagliAgenti((DocumentoVenditaEntity)entityDestinazione, riga.IdDocumento, riga.IdRiga);
            // The agent details are assigned and re-linked to the new row before totals are
            // computed, because CalcolaTotaliRiga and CalcolaTotaliProvvigioniSconti both read
            // DettaglioAgentiEDI.
            AggiornaIdRigaDettaglioAgenti(entityDestinazione, (RigaDocumentoVendita)rigaDestinazione);
            AggiornaDettaglioAgenti(entityDestinazione, (RigaDocumentoVendita)rigaDestinazione);
            entityDestinazione.CalcolaTotaliRiga(rigaDestinazione, entityDestinazione.CambioDocumentoEDI, entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.TipoDocumento, entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDestinazione.Iva), entityDestinazione.ValoreUnitarioIvato, entityDestinazione.QuadraImpostaInValuta, entityDestinazione.DettaglioAgentiEDI, entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario);
            ((DocumentoVenditaEntity)entityDestinazione).CalcolaTotaliProvvigioniSconti((RigaDocumentoOperativo)((RigaDocumentoVendita)rigaDestinazione), ((DocumentoOperativoEntity)(DocumentoVenditaEntity)entityDestinazione).DettaglioAgentiEDI);

            // Project analytics run only when the Analitica module is licensed and the picking row
            // carries a manual project movement id.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && ((RigaDocumentoPicking)rigaSimulazione).IdMovComManuale != 0)
            {
                if (!mIdDocToMovCom.ContainsKey(riga.IdDocumento))
                {
                    // The movement is loaded once per source document and cached by IdDocumento.
                    // Later rows of the same document reuse it even if their IdMovComManuale
                    // differs.
                    mIdDocToMovCom.Add(riga.IdDocumento, mMovimentiAnaliticiComDataLayer.Read_Documento(((RigaDocumentoPicking)rigaSimulazione).IdMovComManuale, TipoFamigliaDocumento.CicloAttivo));
                }
                if (!mRigheSpeseCommessa.ContainsKey(riga.IdDocumento))
                {
                    // Caches the movement rows not tied to any document row (LinkIdRiga below
                    // zero), keyed by source document.
                    mRigheSpeseCommessa.Add(riga.IdDocumento, mIdDocToMovCom[riga.IdDocumento].Righe.Where(rigaMov => rigaMov.LinkIdRiga < 0).ToList());
                }

                // The destination holds a single project movement. Its header is copied from the
                // source movement only the first time, when none exists yet.
                MovimentoAnaliticoCom movCom = entityDestinazione.GetMovimentoAnaliticoCom();
                if (movCom == null)
                {
                    movCom = new MovimentoAnaliticoCom();
                    EntityMapper.Copy(mIdDocToMovCom[riga.IdDocumento].Testa, movCom.Testa, mPropertiesIgnoredCom);
                    entityDestinazione.SetMovimentoAnaliticoCom(movCom);
                }

                // Copies every movement row linked to the source row and re-points it to the
                // destination row's id and number. For example, destination row number 4 gives the
                // description "Riga Nr. 4".
                foreach (var cst in mIdDocToMovCom[riga.IdDocumento].Righe.Where(r => r.LinkIdRiga == riga.IdRiga))
                {
                    RigaMovimentoAnaliticoComCollegatoEntity rigaCom = movCom.Righe.CreateRow();
                    EntityMapper.Copy(cst, rigaCom, mPropertiesIgnoredComRighe);
                    rigaCom.LinkIdRiga = rigaDestinazione.IdRiga;
                    rigaCom.LinkNrRiga = rigaDestinazione.NumeroRiga;
                    rigaCom.DescrizioneLinkIdRiga = string.Format("Riga Nr. {0}", rigaCom.LinkNrRiga);
                    movCom.Righe.Add(rigaCom);
                }
            }

            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                // With DettagliCdc set, cost-centre details follow the same per-document caching
                // and re-linking pattern as the project movement above. Otherwise the list-based
                // cost-centre movements are used.
                if (entityDestinazione.DettagliCdc)
                {
                    if (((RigaDocumentoPicking)rigaSimulazione).IdMovCdcDettagliManuale != 0)
                    {
                        if (!mIdDocToMovCdcDettagli.ContainsKey(riga.IdDocumento))
                        {
                            mIdDocToMovCdcDettagli.Add(riga.IdDocumento, mMovimentiAnaliticiCdcDettagliDataLayer.Read_Documento(((RigaDocumentoPicking)rigaSimulazione).IdMovCdcDettagliManuale, TipoFamigliaDocumento.CicloAttivo));
                        }
                        if (!mRigheSpeseCdcDettagli.ContainsKey(riga.IdDocumento))
                        {
                            mRigheSpeseCdcDettagli.Add(riga.IdDocumento, mIdDocToMovCdcDettagli[riga.IdDocumento].Righe.Where(rigaMov => rigaMov.LinkIdRiga < 0).ToList());
                        }

                        MovimentoAnaliticoCdc movCdcDettagli = entityDestinazione.GetMovimentoAnaliticoCdc();
                        if (movCdcDettagli == null)
                        {
                            movCdcDettagli = new MovimentoAnaliticoCdc();
                            EntityMapper.Copy(mIdDocToMovCdcDettagli[riga.IdDocumento].Testa, movCdcDettagli.Testa, mPropertiesIgnoredCdcDettagli);
                            entityDestinazione.SetMovimentoAnaliticoCdcDettagli(movCdcDettagli);
                        }

                        foreach (var rgstCdcDett in mIdDocToMovCdcDettagli[riga.IdDocumento].Righe.Where((Func<RigaMovimentoAnaliticoCdcCollegatoEntity, bool>)(r => r.LinkIdRiga == riga.IdRiga)))
                        {
                            RigaMovimentoAnaliticoCdcCollegatoEntity rigaCdcDett = movCdcDettagli.Righe.CreateRow();
                            EntityMapper.Copy(rgstCdcDett, rigaCdcDett, mPropertiesIgnoredCdcDettagliRighe);
                            rigaCdcDett.LinkIdRiga = rigaDestinazione.IdRiga;
                            rigaCdcDett.LinkNrRiga = rigaDestinazione.NumeroRiga;
                            rigaCdcDett.DescrizioneLinkIdRiga = string.Format("Riga Nr. {0}", rigaCdcDett.LinkNrRiga);
                            movCdcDettagli.Righe.Add(rigaCdcDett);
                        }
                    }
                }
                else
                {
                    if (((RigaDocumentoPicking)rigaSimulazione).IdMovCdcManuale != 0)
                    {
                        if (!mIdDocToMovCdc.ContainsKey(riga.IdDocumento))
                        {
                            // The cost-centre movements are read by the source document id and
                            // cached. A null result skips the copy below.
                            mIdDocToMovCdc.Add(riga.IdDocumento, mMovimentiAnaliticiCDCDataLayer.Read_Documento(riga.IdDocumento, TipoFamigliaDocumento.CicloAttivo, false));
                        }

                        // Creates an empty header/row list related on IdRelation when the
                        // destination has none yet.
                        var movCdc = entityDestinazione.GetMovimentiAnaliticiCDC();
                        if (movCdc == null)
                        {
                            movCdc = new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(new List<TestaMovimentoAnaliticoCdcCollegatoEntity>(), new List<RigaMovimentoAnaliticoCdcCollegatoEntity>(), new PropertyRelation("IdRelation", "IdRelation", DataType.Int));
                            entityDestinazione.SetMovimentiAnaliticiCDC(movCdc);
                        }

                        if (mIdDocToMovCdc[riga.IdDocumento] != null)
                        {
                            // Picks the header whose IdMovCDC matches the picking row's manual
                            // cost-centre id.
                            TestaMovimentoAnaliticoCdcCollegatoEntity testaMovCdc = mIdDocToMovCdc[riga.IdDocumento].Master.Where(t => t.IdMovCDC == ((RigaDocumentoPicking)rigaSimulazione).IdMovCdcManuale).FirstOrDefault();

                            //testata associata ad almeno una data riga del documento di tipo accedente
                            if (
                                testaMovCdc != null &&
                                ((DocumentoCommonEntity)entityDestinazione).DettaglioEvasione
                                .Where(de => de.IdDocumentoCollegato == riga.IdDocumento && de.IdRigaDocumentoCollegato != riga.IdRiga).ToList()
                                .Exists(de => de.IdDocumentoCollegato == riga.IdDocumento && testaMovCdc.IdRigheDoc.Contains( de.IdRigaDocumentoCollegato)))
                            {
                                // IdRelation ties a copied header to its rows: an empty list
                                // starts at 1, otherwise it is the current maximum plus one. For
                                // example, with existing values 1 and 3 the new header gets 4.
                                Int32 idRelation = movCdc.Master.Count() == 0 ? 1 : movCdc.Master.Max(t => t.IdRelation) + 1;

                                TestaMovimentoAnaliticoCdcCollegatoEntity testaCdc = movCdc.Master.CreateRow();
                                EntityMapper.Copy(testaMovCdc, testaCdc, mPropertiesIgnoredCdc);
                                testaCdc.IdRelation = idRelation;
                                // IdMovCDC -1 marks the copied header and its rows as new. The
                                // header is bound only to the destination row through IdRigheDoc.
                                testaCdc.IdMovCDC = -1;
                                testaCdc.IdRigheDoc = new List<int> { rigaDestinazione.IdRiga };
                                movCdc.Master.Add(testaCdc);

                                // Copies all source rows of the matched header, including filtered
                                // ones, giving them the new IdRelation and IdMovCDC -1 so they
                                // stay attached to testaCdc.
                                foreach (var rigaMovCdc in mIdDocToMovCdc[riga.IdDocumento].UnfilteredSlave.Where(r => r.IdMovCDC == testaMovCdc.IdMovCDC))
                                {
                                    RigaMovimentoAnaliticoCdcCollegatoEntity rigaCdc = new RigaMovimentoAnaliticoCdcCollegatoEntity();
                                    EntityMapper.Copy(rigaMovCdc, rigaCdc);
                                    rigaCdc.IdRelation = idRelation;
                                    rigaCdc.IdMovCDC = -1;
                                    movCdc.UnfilteredSlave.Add(rigaCdc);
                                }
                            }
                        }

                    }
                }
            }
            return rigaDestinazione;
        }

       /// <summary>
       /// Copies the picked quantity, the quantity not yet invoiced, packages, net and gross
       /// weights, and volume from the picking simulation row. Being virtual, subclasses can take
       /// these values from elsewhere.
       /// </summary>
       protected virtual void AssegnaQuantita(RigaDocumentoOperativo rigaSimulazione, RigaDocumentoOperativo rigaDestinazione)
        {
            rigaDestinazione.Quantita = ((RigaDocumentoPicking)rigaSimulazione).QtaUtilizzata;
            rigaDestinazione.QuantitaNonFatturata = ((RigaDocumentoPicking)rigaSimulazione).QtaUtilizzataNonFatturata;
            rigaDestinazione.NumeroColli = ((RigaDocumentoPicking)rigaSimulazione).NumeroColliSimulazione;
            rigaDestinazione.PesoNetto = ((RigaDocumentoPicking)rigaSimulazione).PesoNettoSimulazione;
            rigaDestinazione.PesoLordo = ((RigaDocumentoPicking)rigaSimulazione).PesoLordoSimulazione;
            rigaDestinazione.Cubaggio = ((RigaDocumentoPicking)rigaSimulazione).CubaggioSimulazione;
        }

        /// <summary>
        /// Svuota il campo DocumentMorphingDocumenti da tutte le righe che sono state collegate con la picking list.
        /// </summary>
        protected override void CancellaRefresh(DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, List<int> righeConsolidate)
        {
            // The ids are deduplicated and packed into SQL IN lists. For example, ids 5, 9, 5
            // become "(5,9)". Once a list passes 3500 characters it is closed, executed and
            // restarted, which keeps each statement bounded.
            PickingListEntity entity = documentMorphingEntity as PickingListEntity;

            StringBuilder sb = new StringBuilder();
            StringBuilder sbQuery = new StringBuilder();
            DataDB oDB = DataDBFactory.DBCreate();

            //eseguo la cancellazione ottimizzata
            foreach (int riga in righeConsolidate.Distinct())
            {
                if (sb.Length > 0)
                    sb.Append(",");
                else
                    sb.Append("(");

                sb.Append(riga);

                if (sb.Length > 3500)
                {
                    sb.Append(")");
                    EseguiDeleteConsolidati(documentMorphingEntity, sb);
                    sb = new StringBuilder();
                }
            }

            // With an empty righeConsolidate nothing is deleted, refreshed or added to
            // resultEntity.
            if (righeConsolidate.Count > 0)
            {
                //finisco di eseguire la cancellazione
                if (sb.Length > 0)
                {
                    // Closes and runs the last partial batch. It is skipped when the final id
                    // already triggered a batch and left sb empty.
                    sb.Append(")");
                    EseguiDeleteConsolidati(documentMorphingEntity, sb);
                }
                Refresh(entity.DocumentMorphingDocumenti);
                resultEntity.Data.Add(entity.DocumentMorphingDocumenti);

                //controllo se tutte le righe sono state trasformate
                sbQuery.Remove(0, sbQuery.Length);
                // Counts every row still in the processing table, with no filter. RigheTrasformate
                // is true only when the count is zero or no row comes back.
                sbQuery.AppendFormat("SELECT COUNT(IdRigaElaborazione) As TotaleRighe FROM {0} ", entity.DocumentMorphingDocumenti.TableName);

                DataTable dt = new DataTable();
                oDB.ExecuteRead(dt, sbQuery.ToString());

                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0].GetField<int>("TotaleRighe") > 0)
                        resultEntity.Data.Add("RigheTrasformate", false);
                    else
                        resultEntity.Data.Add("RigheTrasformate", true);
                }
                else
                    resultEntity.Data.Add("RigheTrasformate", true);
            }
        }

        /// <summary>
        /// Appends the prepared parenthesised id list straight to a DELETE on the processing table
        /// named by DocumentMorphingDocumenti. sqlWhereIn must already include both parentheses.
        /// </summary>
        protected void EseguiDeleteConsolidati(DocumentMorphingEntity documentMorphingEntity, StringBuilder sqlWhereIn)
        {
            PickingListEntity entity = documentMorphingEntity as PickingListEntity;
            StringBuilder sb = new StringBuilder();
            DataDB oDB = DataDBFactory.DBCreate();

            //eseguo la cancellazione ottimizzata
            sb.AppendFormat("DELETE FROM {0} WHERE IdRigaElaborazione IN ", entity.DocumentMorphingDocumenti.TableName);
            sb.Append(sqlWhereIn.ToString());
            oDB.ExecuteCommand(sb.ToString());
        }

        protected override void SalvaDocumento<TM, TS>(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura, string ragioneSociale, DocumentMorphingEntity documentMorphingEntity, List<int> righeConsolidate, List<int> righeConsolidateDocumento, ResultEntity resulEntity, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            base.SalvaDocumento<TM, TS>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resulEntity, tipoAnagraficaSorgente, criterioTrasformazione);
            // After the base save, appends this document's processing ids to the run-wide list, so
            // righeConsolidate collects the ids of every saved document.
            righeConsolidate.AddRange(righeConsolidateDocumento);
        }

        protected override void AzzeraIdDocumento(DocumentoOperativoEntity entityDestinazione)
        {
            // Besides the base reset, clears IdDocumento on each agent detail so it is reassigned
            // when the document is saved. It is skipped when DettaglioAgentiEDI is null.
            base.AzzeraIdDocumento(entityDestinazione);
            // Azzero l'id documento nei diversi dettagli degli agenti
            if (entityDestinazione.DettaglioAgentiEDI != null)
                entityDestinazione.DettaglioAgentiEDI.ForEach(a => a.IdDocumento = 0);
        }

        protected override void ElaboraDocumento(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura, List<int> righeConsolidate, string ragioneSociale, List<int> righeConsolidateDocumento, DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, out MessageList messageList, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            // Deduction rows are added only for prepaid orders with a final or included deduction
            // and only when the destination is an invoice or accompanying invoice. They are added
            // before the base processing so they take part in it.
            if (Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.ConDetrattoFinale ||
                Entity.TipoDocumentoPrepagati == TipoOrdinePrepagati.ConDetrattoIncluso)
            {
                if (Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaEmessa ||
                    Entity.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria)
                {
                    InserisciRigheDetratto(entityDestinazione);
                }
            }
            base.ElaboraDocumento(documentoOperativoEngine, entityDestinazione, idRottura, righeConsolidate, ragioneSociale, righeConsolidateDocumento, documentMorphingEntity, resultEntity, out messageList, tipoAnagraficaSorgente, criterioTrasformazione);
            CreaTempTableDocNonCreati(documentMorphingEntity);

            
            // A validated document is saved unless the run is only a check list (ListaControllo).
            // A document that fails validation is recorded as not created with its messages. A
            // validated document in check-list mode is neither saved nor recorded.
            if (entityDestinazione.IsValidated)
            {
                if (!documentMorphingEntity.ListaControllo)
                    this.SalvaDocumento<TestaSimulazioneDocumentoPicking, RigaSimulazioneDocumentoPicking>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resultEntity, tipoAnagraficaSorgente, criterioTrasformazione);
            }
            else
                AddDocumentoNonCreato(idRottura, ragioneSociale, messageList, documentMorphingEntity, criterioTrasformazione.TipoDocumentoDestinazione);
        }

        /// <summary>
        /// After the base setup, loads the company sales parameters and applies them to the
        /// settings for the destination type. It assumes impostazioniDocumento is an
        /// ImpostazioniVendite.
        /// </summary>
        protected override void CreaEdi(out Cambio cambioDocumento, Impostazioni impostazioniDocumento, TipologiaDocumento tipoDocumento, DataRow dr, Boolean quadraImpostaInValuta)
        {
            base.CreaEdi(out cambioDocumento, impostazioniDocumento, tipoDocumento, dr, quadraImpostaInValuta);
            ParametriAziendaVendite parametri = Common.AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            (impostazioniDocumento as ImpostazioniVendite).SetParametriVendite(tipoDocumento, parametri);
        }

        protected override  RigaDocumentoOperativo CreaRigaDocumentoSimulazione<R>(DataRow dr, Cambio cambioDocumento, Impostazioni impostazioni, decimal qtaEvadibile, decimal importoScontoTotale, Boolean quadraImpostaInValuta, TipologiaDocumento tipoDocumentoDestinazione, decimal qtaNonFatturata)
        {
            // Creates a throwaway DDT or invoice entity only to call CalcolaTotaliRiga. Any
            // destination type other than DDTEmesso uses the invoice entity.
            DocumentoVenditaEntity entity = null;
            if (((DocumentMorphingEntity)Entity).TipoDocumentoDestinazione == TipologiaDocumento.DDTEmesso)
                entity = new DDTEmessoEntity();
            else
                entity = new FatturaEmessaEntity();

            RigaDocumentoOperativo rigaDestinazione = base.CreaRigaDocumentoSimulazione<R>(dr, cambioDocumento, impostazioni, qtaEvadibile, importoScontoTotale, quadraImpostaInValuta, tipoDocumentoDestinazione, qtaNonFatturata);

            // The VAT rate, the CONAI exemption percentage and the CONAI contribution come from
            // the CodIva, PercEsenzConai and ImportoContributoConaiTONEURO columns of the data
            // row. They are set before totals are computed so the totals include them.
            AliquotaIva ali = AlbeTorCommon.GetAliquotaIva(AlbeTor, dr.GetField<String>("CodIva"));

            ((RigaDocumentoVendita)rigaDestinazione).PercentualeEsenzioneConai = dr.GetField<decimal>("PercEsenzConai");
            ((RigaDocumentoVendita)rigaDestinazione).ImportoContributoConaiTONEURO = dr.GetField<decimal>("ImportoContributoConaiTONEURO");

            // Totals are computed with no agent details (null), so commissions are not part of the
            // simulation row's totals.
            entity.CalcolaTotaliRiga(rigaDestinazione, cambioDocumento, impostazioni.NoScontoSuOmaggio, ((DocumentMorphingEntity)Entity).TipoDocumentoDestinazione, ali, dr.GetField<bool>("ValoreUnitarioIvato"), quadraImpostaInValuta, null, impostazioni.TipoScontoListino, ((ImpostazioniVendite)impostazioni).ScontoAValoreUnitario);
            return rigaDestinazione;
        }

        /// <summary>
        /// Resets every evasion detail's link to no document with all ids and detail numbers zero,
        /// detaching the new document from its sources.
        /// </summary>
        protected override void CancellaLinkDocumenti(DocumentoOperativoEntity entityDestinazione)
        {
            foreach (RigaDettaglioEvasioneCommon dettaglio in ((DocumentoCommonEntity)entityDestinazione).DettaglioEvasione)
            {
                dettaglio.TipoDocumentoCollegato = TipologiaDocumento.Nessuno;
                dettaglio.IdDocumentoCollegato = 0;
                dettaglio.IdRigaDocumentoCollegato = 0;
                dettaglio.NrDettaglioDocumentoCollegato = 0;
                dettaglio.NrDettaglioMovimentazioneDocumentoCollegato = 0;
                dettaglio.NrDettaglioEvasioneDocumentoCollegato = 0;
            }
        }
    }

}
