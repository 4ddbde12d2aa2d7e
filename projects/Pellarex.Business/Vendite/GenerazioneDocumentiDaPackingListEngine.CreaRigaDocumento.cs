/*
 * Builds one destination sales-document row from a source row and its picking simulation row, and
 * separately relinks rows through the document's evasion details. CreaRigaDocumento creates and
 * adds the row, copies the source fields, and takes quantities, weights and volume from the
 * simulation through the overridable AssegnaQuantita. It then computes the base quantity, the
 * agents and the totals. When the Commesse module is licensed, it also clones the commessa and
 * cost-centre movements tied to the source row. Movements read through the data layers are cached
 * per source document in engine dictionaries, so later rows of the same document reuse the first
 * read. AggiornaLinkPadre re-points a destination row's RigaCollegata using the evasion entries.
 */
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Vendite
{
    public partial class GenerazioneDocumentiDaPackingListEngine : WizardEngineBase
    {
        /// <summary>
        /// Links the destination row that evades rigaSorgente to the destination row that evades
        /// its parent (rigaSorgente.RigaCollegata), matching evasion entries by source document and
        /// source row. For example, take source row 7 of document 10 with RigaCollegata 3, and
        /// evasion entries (10, 3) -&gt; row 20 and (10, 7) -&gt; row 21. Row 21 then gets
        /// RigaCollegata 20.
        /// </summary>
        protected void AggiornaLinkPadre(DocumentoVenditaEntity entityDestinazione, Operativi.RigaDocumentoOperativo rigaSorgente)
        {
            // Se c'e' evasione, la riga già presente in trasformazione va subito linkata con la riga di origine
            var IdRigaConEvasione = (from righe in entityDestinazione.GetRigheDocumento<Operativi.RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>()
                                     join evasione in entityDestinazione.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
                                     on rigaSorgente.RigaCollegata equals evasione.IdRigaDocumentoCollegato
                                     where
                                     evasione.IdDocumentoCollegato == rigaSorgente.IdDocumento && rigaSorgente.RigaCollegata == evasione.IdRigaDocumentoCollegato
                                     select new { Idriga = evasione.IdRiga });
            // Nothing changes when no evasion entry covers the parent row.
            if (IdRigaConEvasione.Count() != 0)
            {
                // Same search for the entries that evade the source row itself; the first IdRiga
                // found picks the destination row to update.
                var IdRigaEvasione = (from righe in entityDestinazione.GetRigheDocumento<Operativi.RigaDocumentoOperativo>().Cast<RigaDocumentoOperativo>()
                                      join evasione in entityDestinazione.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
                                      on rigaSorgente.IdRiga equals evasione.IdRigaDocumentoCollegato
                                      where
                                      evasione.IdDocumentoCollegato == rigaSorgente.IdDocumento && rigaSorgente.IdRiga == evasione.IdRigaDocumentoCollegato
                                      select new { evasione.IdRiga });
                // The queries are deferred, so Count() and each First() run the join again.
                Operativi.RigaDocumentoOperativo rigaRes = entityDestinazione.GetRigheDocumento<Operativi.RigaDocumentoOperativo>().Where(a => a.IdRiga == IdRigaEvasione.First().IdRiga).FirstOrDefault();
                if (rigaRes != null)
                {
                    // When several entries evade the parent row, the first one wins.
                    rigaRes.RigaCollegata = IdRigaConEvasione.First().Idriga;
                }
            }
        }

        /// <summary>
        /// Replaces the quantities copied from the source row with the values chosen in the picking
        /// simulation. rigaSimulazione must be a RigaDocumentoPicking, or each cast throws
        /// InvalidCastException.
        /// </summary>
        protected virtual void AssegnaQuantita(RigaDocumentoVendita rigaSimulazione, RigaDocumentoVendita rigaDestinazione)
        {
            rigaDestinazione.Quantita = ((RigaDocumentoPicking)rigaSimulazione).QtaUtilizzata;
            rigaDestinazione.QuantitaNonFatturata = ((RigaDocumentoPicking)rigaSimulazione).QtaUtilizzataNonFatturata;
            rigaDestinazione.NumeroColli = ((RigaDocumentoPicking)rigaSimulazione).NumeroColliSimulazione;
            rigaDestinazione.PesoNetto = ((RigaDocumentoPicking)rigaSimulazione).PesoNettoSimulazione;
            rigaDestinazione.PesoLordo = ((RigaDocumentoPicking)rigaSimulazione).PesoLordoSimulazione;
            rigaDestinazione.Cubaggio = ((RigaDocumentoPicking)rigaSimulazione).CubaggioSimulazione;
        }

        /// <summary>
        /// Creates one row of type R in entityDestinazione from the source row riga and returns it.
        /// rigaSimulazione, expected to be a RigaDocumentoPicking, supplies quantities, links and
        /// the analytic movement ids. The simulation's IdRigaElaborazione is recorded in
        /// righeConsolidateDocumento.
        /// </summary>
        protected virtual RigaDocumentoVendita CreaRigaDocumento<R>(DocumentoVenditaEntity entityDestinazione, RigaDocumentoVendita riga,
            RigaDocumentoVendita rigaSimulazione, List<int> righeConsolidateDocumento, int idRigaElaborazione, CriterioTrasformazioneInfo criterioTrasformazione) where R : RigaDocumentoVendita, new()
        {
            RigaDocumentoVendita rigaDestinazione = (RigaDocumentoVendita)entityDestinazione.GetRigheDocumento<R>().CreateRow();
            entityDestinazione.GetRigheDocumento<R>().Add(rigaDestinazione);
            if (riga.TipoRiga == TipoRigaDocumento.CorpoMerce || riga.TipoRiga == TipoRigaDocumento.RigaVariabile)
            {
                // Lo gestiamo da subito per dare la possibilita' ad altri
                var causaleMagazzino = this.AlbeTor.GetCausaliMagazzino(riga.Causale1);
                entityDestinazione.SetCausale1Magazzino(rigaDestinazione, causaleMagazzino);
            }
            // Copies every field of the source row except those returned by
            // GetListCampiDaEscludere.
            EntityMapper.Copy(riga, rigaDestinazione, this.GetListCampiDaEscludere());
            rigaDestinazione.RigaImportata = true;
            AggiornaDettaglioMovimentazione(entityDestinazione, rigaDestinazione, idRigaElaborazione);
            // Runs after the copy, so the simulated quantity, packages, weights and volume replace
            // the source row's values.
            AssegnaQuantita(rigaSimulazione, rigaDestinazione);
            // A positive IdRiga means the source row exists, so its parent link and the
            // simulation's close flag carry over; otherwise RigaCollegata is set to -1. Here the
            // simulation row must also be a RigaDocumentoOperativo.
            if (riga.IdRiga > 0)
            {
                rigaDestinazione.RigaCollegata = riga.RigaCollegata;
                rigaDestinazione.ChiudiRigaCollegata = ((Operativi.RigaDocumentoOperativo)rigaSimulazione).ChiudiRigaCollegata;
            }
            else
                rigaDestinazione.RigaCollegata = -1;
            if (riga.TipoRiga == TipoRigaDocumento.CorpoMerce || riga.TipoRiga == TipoRigaDocumento.RigaVariabile)
            {
                rigaDestinazione.FattoreConversione = riga.FattoreConversione;
                // Uses the quantity just taken from the simulation: Quantita 12 with
                // FattoreConversione 0.5 gives QuantitaBase 6 after ArrotondaQuantita.
                rigaDestinazione.QuantitaBase = ProdottiBase.ArrotondaQuantita(rigaDestinazione.Quantita * riga.FattoreConversione);
            }

            // Riepilogo di appoggio per poter sapere se la riga e' stata creata anche su un'altro documento,
            righeConsolidateDocumento.Add(((RigaDocumentoPicking)rigaSimulazione).IdRigaElaborazione);

            ImpostaCONAI(rigaDestinazione, (RigaDocumentoPicking)rigaSimulazione);
            // Se utilizzo le provvigioni nelle trasformazioni, devo farlo prima di calcolare gli importi, perché le provvigioni sono calcolate
            // sull'importo della riga
            AssegnaDettagliAgenti(entityDestinazione, riga.IdDocumento, riga.IdRiga);
            // The agent details read from the source row are re-keyed to the new row and updated
            // before CalcolaTotaliRiga, which receives DettaglioAgentiEDI.
            AggiornaIdRigaDettaglioAgenti(entityDestinazione, rigaDestinazione);
            AggiornaDettaglioAgenti(entityDestinazione, rigaDestinazione);
            entityDestinazione.CalcolaTotaliRiga(rigaDestinazione, entityDestinazione.CambioDocumentoEDI,
                entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.TipoDocumento, entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDestinazione.Iva),
                entityDestinazione.ValoreUnitarioIvato, entityDestinazione.QuadraImpostaInValuta,
                entityDestinazione.DettaglioAgentiEDI, entityDestinazione.Impostazioni.TipoScontoListino,
                entityDestinazione.Impostazioni.ScontoAValoreUnitario);
            // Commissions and discounts are totalled after the row totals they are based on.
            entityDestinazione.CalcolaTotaliProvvigioniSconti(rigaDestinazione, entityDestinazione.DettaglioAgentiEDI);

            // Assigned only in the single-CDC branch below.
            ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> mMovimentiAnaliticiCDC = null;
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                RigaDocumentoPicking rigaTemp = (RigaDocumentoPicking)rigaSimulazione;
                // The source commessa movement is read once per source document, using the
                // IdMovComManuale of the first row seen for that document, and is kept in
                // mIdDocToMovCom for later rows.
                if (rigaTemp.IdMovComManuale != 0)
                {
                    if (!mIdDocToMovCom.ContainsKey(riga.IdDocumento))
                    {
                        mIdDocToMovCom.Add(riga.IdDocumento, mMovimentiAnaliticiComDataLayer.Read_Documento(rigaTemp.IdMovComManuale, TipoFamigliaDocumento.CicloAttivo));
                    }
                    // Rows with negative LinkIdRiga are not tied to a document row and are kept
                    // apart per source document.
                    if (!mRigheSpeseCommessa.ContainsKey(riga.IdDocumento))
                        mRigheSpeseCommessa.Add(riga.IdDocumento, mIdDocToMovCom[riga.IdDocumento].Righe.Where(rigaMov => rigaMov.LinkIdRiga < 0).ToList());
                    MovimentoAnaliticoCom eMovimento = entityDestinazione.GetMovimentoAnaliticoCom();
                    // The destination holds a single commessa movement, created with the source
                    // head by the first row that needs it and reused afterwards.
                    if (eMovimento == null)
                    {
                        eMovimento = new MovimentoAnaliticoCom();
                        EntityMapper.Copy(mIdDocToMovCom[riga.IdDocumento].Testa, eMovimento.Testa, mPropertiesIgnoredCom);
                        entityDestinazione.SetMovimentoAnaliticoCom(eMovimento);
                    }
                    // Each source movement row linked to the source row is cloned and re-linked to
                    // the new row's IdRiga and NumeroRiga.
                    foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaDet in mIdDocToMovCom[riga.IdDocumento].Righe.Where(r => r.LinkIdRiga == riga.IdRiga))
                    {
                        RigaMovimentoAnaliticoComCollegatoEntity rigaMovimento = eMovimento.Righe.CreateRow();
                        EntityMapper.Copy(rigaDet, rigaMovimento, mPropertiesIgnoredComRighe);
                        rigaMovimento.LinkIdRiga = rigaDestinazione.IdRiga;
                        rigaMovimento.LinkNrRiga = rigaDestinazione.NumeroRiga;
                        rigaMovimento.DescrizioneLinkIdRiga = $"Riga Nr. {rigaMovimento.LinkNrRiga}";
                        eMovimento.Righe.Add(rigaMovimento);
                    }
                }
            }
            if (LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                // DettagliCdc chooses between the detailed CDC movement, handled like the commessa
                // one, and the per-row CDC movement lists.
                if (entityDestinazione.DettagliCdc)
                {
                    // Preso tutti i CDC,per poter restituire il CDC corretto
                    RigaDocumentoPicking rigaTemp = (RigaDocumentoPicking)rigaSimulazione;
                    if (rigaTemp.IdMovCdcDettagliManuale != 0)
                    {
                        // Cached per source document like the commessa movement, read with the
                        // IdMovCdcDettagliManuale of the first row seen.
                        if (!mIdDocToMovCdcDettagli.ContainsKey(riga.IdDocumento))
                        {
                            mIdDocToMovCdcDettagli.Add(riga.IdDocumento, mMovimentiAnaliticiCdcDettagliDataLayer.Read_Documento(rigaTemp.IdMovCdcDettagliManuale, TipoFamigliaDocumento.CicloAttivo));
                        }
                        if (!mRigheSpeseCdcDettagli.ContainsKey(riga.IdDocumento))
                            mRigheSpeseCdcDettagli.Add(riga.IdDocumento, mIdDocToMovCdcDettagli[riga.IdDocumento].Righe.Where(rigaMov => rigaMov.LinkIdRiga < 0).ToList());
                        MovimentoAnaliticoCdc eMovimentoDettagli = entityDestinazione.GetMovimentoAnaliticoCdc();
                        if (eMovimentoDettagli == null)
                        {
                            eMovimentoDettagli = new MovimentoAnaliticoCdc();
                            EntityMapper.Copy(mIdDocToMovCdcDettagli[riga.IdDocumento].Testa, eMovimentoDettagli.Testa, mPropertiesIgnoredCdcDettagli);
                            entityDestinazione.SetMovimentoAnaliticoCdcDettagli(eMovimentoDettagli);
                        }
                        foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaDetDettagli in mIdDocToMovCdcDettagli[riga.IdDocumento].Righe.Where(r => r.LinkIdRiga == riga.IdRiga))
                        {
                            RigaMovimentoAnaliticoCdcCollegatoEntity rigaCDCDettagli = eMovimentoDettagli.Righe.CreateRow();
                            EntityMapper.Copy(rigaDetDettagli, rigaCDCDettagli, mPropertiesIgnoredCdcDettagliRighe);
                            rigaCDCDettagli.LinkIdRiga = rigaDestinazione.IdRiga;
                            rigaCDCDettagli.LinkNrRiga = rigaDestinazione.NumeroRiga;
                            rigaCDCDettagli.DescrizioneLinkIdRiga = $"Riga Nr. {rigaCDCDettagli.LinkNrRiga}";
                            eMovimentoDettagli.Righe.Add(rigaCDCDettagli);
                        }
                    }
                }
                else
                {
                    // Prendo solo la riga corrente del CDC,per poter restituire il CDC corretto
                    RigaDocumentoPicking rigaTemp = (RigaDocumentoPicking)rigaSimulazione;
                    if (rigaTemp.IdMovCdcManuale != 0)
                    {
                        // Here the cache is filled by reading the source document itself; a null
                        // entry skips the copy below.
                        if (!mIdDocToMovCdc.ContainsKey(riga.IdDocumento))
                        {
                            mIdDocToMovCdc.Add(riga.IdDocumento,
                                mMovimentiAnaliticiCDCDataLayer.Read_Documento(riga.IdDocumento, TipoFamigliaDocumento.CicloAttivo, false));
                        }
                        // The destination's list is created on first use, with heads and rows
                        // related through IdRelation.
                        mMovimentiAnaliticiCDC = entityDestinazione.GetMovimentiAnaliticiCDC();
                        if (mMovimentiAnaliticiCDC == null)
                        {
                            mMovimentiAnaliticiCDC = new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(
                            new List<TestaMovimentoAnaliticoCdcCollegatoEntity>(), new List<RigaMovimentoAnaliticoCdcCollegatoEntity>(), new PropertyRelation("IdRelation", "IdRelation", DataType.Int));
                            entityDestinazione.SetMovimentiAnaliticiCDC(mMovimentiAnaliticiCDC);
                        }
                        if (mIdDocToMovCdc[riga.IdDocumento] != null)
                        {
                            TestaMovimentoAnaliticoCdcCollegatoEntity eTestaCDC = mIdDocToMovCdc[riga.IdDocumento].Master.Where(t =>
                                t.IdMovCDC == rigaTemp.IdMovCdcManuale).FirstOrDefault();
                            if (eTestaCDC != null)
                            {
                                // The head is skipped when an evasion entry of the same source
                                // document, for a different source row, already points to a row
                                // listed in the head's IdRigheDoc.
                                if (!(((DocumentoVenditaEntity)entityDestinazione).DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
                                    .Where(de => de.IdDocumentoCollegato == riga.IdDocumento
                                        && de.IdRigaDocumentoCollegato != riga.IdRiga).ToList()).Exists(de => de.IdDocumentoCollegato == riga.IdDocumento
                                        && eTestaCDC.IdRigheDoc.Contains(de.IdRigaDocumentoCollegato)))
                                {
                                    // Next relation id: with IdRelation values 1 and 3 present,
                                    // the new head gets 4; an empty list starts at 1.
                                    int newId = (mMovimentiAnaliticiCDC.Master.Count() == 0 ? 1 : mMovimentiAnaliticiCDC.Master.Max(t => t.IdRelation) + 1);
                                    TestaMovimentoAnaliticoCdcCollegatoEntity eNewTesta = mMovimentiAnaliticiCDC.Master.CreateRow();
                                    EntityMapper.Copy(eTestaCDC, eNewTesta, mPropertiesIgnoredCdc);
                                    eNewTesta.IdRelation = newId;
                                    // The copied head gets IdMovCDC -1 and lists only the new row
                                    // in IdRigheDoc; its rows below also get IdMovCDC -1.
                                    eNewTesta.IdMovCDC = -1;
                                    eNewTesta.IdRigheDoc = new List<Int32> { rigaDestinazione.IdRiga };
                                    mMovimentiAnaliticiCDC.Master.Add(eNewTesta);
                                    // Rows are taken from UnfilteredSlave by the source head's
                                    // IdMovCDC, copied with no excluded fields and attached to the
                                    // new head through newId.
                                    foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaDet in mIdDocToMovCdc[riga.IdDocumento].UnfilteredSlave.Where(r => r.IdMovCDC == eTestaCDC.IdMovCDC))
                                    {
                                        RigaMovimentoAnaliticoCdcCollegatoEntity eNewRigaCDC = new RigaMovimentoAnaliticoCdcCollegatoEntity();
                                        EntityMapper.Copy(rigaDet, eNewRigaCDC);
                                        eNewRigaCDC.IdRelation = newId;
                                        eNewRigaCDC.IdMovCDC = -1;
                                        mMovimentiAnaliticiCDC.UnfilteredSlave.Add(eNewRigaCDC);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return rigaDestinazione;
        }
    }
}
