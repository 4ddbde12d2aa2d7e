/*
 * Turns each imported source DataRow into a line of the destination operational document held in
 * mDocumentoOperativoEntity. It also copies the analytic data linked to that source line:
 * cost-centre (CdC) movements, job (Com) movements and, in the passive cycle, parcel rows.
 * SetRigheEntityLavorazioni handles work-order lines with a reduced fill. SetRigheEntity handles
 * ordinary lines: it adds weights, volume, CONAI and source/destination-specific adjustments, or
 * builds a reference note for subcontractor DDTs. Both methods read lookup dictionaries keyed by
 * source document or movement id, and tolerate their absence through null checks.
 * mRigheSpeseCdcDettagli and mRigheSpeseCommessa are used without null checks, so they must exist
 * before either method runs.
 */
using Pellarex.Acquisti;
using Pellarex.Common;
using Pellarex.DistintaBase;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Magazzino;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Pellarex.Importatore
{
    public partial class ImportatoreEngine : ModalEngineBase
    {
        /// <summary>
        /// Creates a new line with CreaRigaEntity and fills it from the row, skipping the
        /// properties in mProprietaEscluseOrdLav. It then copies analytic movements only. No
        /// weights, CONAI or per-type adjustments are applied here.
        /// </summary>
        protected virtual void SetRigheEntityLavorazioni(DataRow r, int indexOf)
        {
            RigaDocumentoOperativo riga = CreaRigaEntity();
            Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(riga, r, indexOf, mProprietaEscluseOrdLav);
            // When the Analitica module is not licensed, the line is produced with no analytic
            // data at all.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                // DettagliCdc picks one of two exclusive CdC modes: copy the detail rows tied to
                // this line, or copy a whole linked movement once.
                if (mDocumentoOperativoEntity.DettagliCdc)
                {
                    // The key is riga.IdDocumento, which holds the source document id as filled
                    // from the row. If the map is null or lacks that document, nothing is copied
                    // in this mode.
                    if (mIdDocToMovCdcDettagli != null && mIdDocToMovCdcDettagli.ContainsKey(riga.IdDocumento))
                    {
                        // Keeps only the source detail rows whose LinkIdRiga equals this DataRow's
                        // IdRiga. The IdRiga field is read again for every candidate row.
                        List<RigaMovimentoAnaliticoCdcCollegatoEntity> righeCdc = mIdDocToMovCdcDettagli[riga.IdDocumento].Righe.Where((RigaMovimentoAnaliticoCdcCollegatoEntity rigaMov) => rigaMov.LinkIdRiga == DataTableHelper.GetField<int>(r, "IdRiga")).ToList();
                        // Rows with LinkIdRiga below zero belong to no single line, so they are
                        // collected once per source document. This happens on the first of its
                        // lines that reaches here. Later lines find the key and skip, so the list
                        // is never rebuilt or duplicated.
                        if (!mRigheSpeseCdcDettagli.ContainsKey(riga.IdDocumento))
                        {
                            mRigheSpeseCdcDettagli.Add(riga.IdDocumento, mIdDocToMovCdcDettagli[riga.IdDocumento].Righe.Where((RigaMovimentoAnaliticoCdcCollegatoEntity rigaMov) => rigaMov.LinkIdRiga < 0).ToList());
                        }
                        foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaCdcSorgente in righeCdc)
                        {
                            // The new row is created from the target movement's own Righe. It is
                            // filled from the source row except for the properties in
                            // propertiesIgnoredCdcDettagli, then added.
                            RigaMovimentoAnaliticoCdcCollegatoEntity rigaCdc = mDocumentoOperativoEntity.GetMovimentoAnaliticoCdc().Righe.CreateRow();
                            EntityMapper.Copy(rigaCdcSorgente, rigaCdc, propertiesIgnoredCdcDettagli);
                            // For the two credit-note imports, only one amount is negated: CostoVB
                            // if it is non-zero, otherwise RicavoVB. For example, CostoVB 120
                            // becomes -120 and RicavoVB is left alone, while CostoVB 0 with
                            // RicavoVB 80 gives RicavoVB -80.
                            if ((mSource == TipologiaDocumento.DDTEmesso && mDestination == TipologiaDocumento.NotaDiCreditoEmessa) || (mSource == TipologiaDocumento.Fattura && mDestination == TipologiaDocumento.NotaDiCreditoRicevuta))
                            {
                                if (rigaCdc.CostoVB != 0m)
                                {
                                    rigaCdc.CostoVB *= -1m;
                                }
                                else
                                {
                                    rigaCdc.RicavoVB *= -1m;
                                }
                            }
                            // Relinks the row to the line number in the new document and rebuilds
                            // its label from it, so NumeroRiga 3 gives "Riga Nr. 3".
                            rigaCdc.LinkNrRiga = riga.NumeroRiga;
                            rigaCdc.DescrizioneLinkIdRiga = $"Riga Nr. {rigaCdc.LinkNrRiga}";
                            mDocumentoOperativoEntity.GetMovimentoAnaliticoCdc().Righe.Add(rigaCdc);
                        }
                    }
                }
                else if (mIdMovCdcToMovCdc != null && mIdMovCdcToMovCdc.ContainsKey(riga.LinkMovimentoAnaliticoCdc) && !Entity.RigheDocumentoList.Exists((RigaDocumentoImportatore rdl) => rdl.IdDocumentoCollegato == riga.IdDocumento && mIdMovCdcToMovCdc[riga.LinkMovimentoAnaliticoCdc].Master.First().IdRigheDoc.Contains(rdl.IdRigaDocumentoCollegato)))
                {
                    // Reached only when the linked movement is in mIdMovCdcToMovCdc and no line
                    // already in RigheDocumentoList from the same source document is among that
                    // movement's IdRigheDoc. The master/detail list is created lazily, with heads
                    // and rows related on IdRelation.
                    if (mDocumentoOperativoEntity.GetMovimentiAnaliticiCDC() == null)
                    {
                        mDocumentoOperativoEntity.SetMovimentiAnaliticiCDC(new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(new List<TestaMovimentoAnaliticoCdcCollegatoEntity>(), new List<RigaMovimentoAnaliticoCdcCollegatoEntity>(), new PropertyRelation("IdRelation", "IdRelation", DataType.Int)));
                    }
                    // A head with the same IdMovCDC already in the target means this movement was
                    // copied for an earlier line, so nothing is copied again.
                    TestaMovimentoAnaliticoCdcCollegatoEntity testaMovimentoAnaliticoCdcCollegatoEntity = mDocumentoOperativoEntity.GetMovimentiAnaliticiCDC().Master.FirstOrDefault((TestaMovimentoAnaliticoCdcCollegatoEntity t) => t.IdMovCDC == riga.LinkMovimentoAnaliticoCdc);
                    if (testaMovimentoAnaliticoCdcCollegatoEntity == null)
                    {
                        // Only the first master of the source movement is copied. IdRelation is
                        // assigned explicitly after the copy so the new head and its rows keep the
                        // pairing the list relates them by.
                        testaMovimentoAnaliticoCdcCollegatoEntity = mIdMovCdcToMovCdc[riga.LinkMovimentoAnaliticoCdc].Master.First();
                        TestaMovimentoAnaliticoCdcCollegatoEntity testaCopiata = new TestaMovimentoAnaliticoCdcCollegatoEntity();
                        EntityMapper.Copy((AbstractUpdatableEntity)testaMovimentoAnaliticoCdcCollegatoEntity, testaCopiata);
                        testaCopiata.IdRelation = testaMovimentoAnaliticoCdcCollegatoEntity.IdRelation;
                        mDocumentoOperativoEntity.GetMovimentiAnaliticiCDC().Master.Add(testaCopiata);
                        // Every row of the source movement is copied, not only those for this
                        // line, and each keeps its IdRelation to match the copied head.
                        foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoSorgente in mIdMovCdcToMovCdc[riga.LinkMovimentoAnaliticoCdc].UnfilteredSlave)
                        {
                            RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoAnaliticoCdcCollegatoEntity = new RigaMovimentoAnaliticoCdcCollegatoEntity();
                            EntityMapper.Copy((AbstractUpdatableEntity)rigaMovimentoSorgente, rigaMovimentoAnaliticoCdcCollegatoEntity);
                            rigaMovimentoAnaliticoCdcCollegatoEntity.IdRelation = rigaMovimentoSorgente.IdRelation;
                            mDocumentoOperativoEntity.GetMovimentiAnaliticiCDC().UnfilteredSlave.Add(rigaMovimentoAnaliticoCdcCollegatoEntity);
                        }
                    }
                }
                // Job movements follow the same per-line pattern as the CdC details. This runs
                // whatever DettagliCdc is, so both kinds may be copied for one line.
                if (mIdDocToMovCom != null && mIdDocToMovCom.ContainsKey(riga.IdDocumento))
                {
                    List<RigaMovimentoAnaliticoComCollegatoEntity> righeCom = mIdDocToMovCom[riga.IdDocumento].Righe.Where((RigaMovimentoAnaliticoComCollegatoEntity rigaMov) => rigaMov.LinkIdRiga == DataTableHelper.GetField<int>(r, "IdRiga")).ToList();
                    // Job rows with LinkIdRiga below zero are stored once per source document in
                    // mRigheSpeseCommessa, on the same first-seen rule as the CdC ones.
                    if (!mRigheSpeseCommessa.ContainsKey(riga.IdDocumento))
                    {
                        mRigheSpeseCommessa.Add(riga.IdDocumento, mIdDocToMovCom[riga.IdDocumento].Righe.Where((RigaMovimentoAnaliticoComCollegatoEntity rigaMov) => rigaMov.LinkIdRiga < 0).ToList());
                    }
                    foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaComSorgente in righeCom)
                    {
                        RigaMovimentoAnaliticoComCollegatoEntity rigaCom = mDocumentoOperativoEntity.GetMovimentoAnaliticoCom().Righe.CreateRow();
                        EntityMapper.Copy(rigaComSorgente, rigaCom, propertiesIgnoredCom);
                        // The same credit-note sign rule applies: CostoVB is negated when
                        // non-zero, otherwise RicavoVB.
                        if ((mSource == TipologiaDocumento.DDTEmesso && mDestination == TipologiaDocumento.NotaDiCreditoEmessa) || (mSource == TipologiaDocumento.Fattura && mDestination == TipologiaDocumento.NotaDiCreditoRicevuta))
                        {
                            if (rigaCom.CostoVB != 0m)
                            {
                                rigaCom.CostoVB *= -1m;
                            }
                            else
                            {
                                rigaCom.RicavoVB *= -1m;
                            }
                        }
                        // Points the copied job row at the destination line number instead of the
                        // source line.
                        rigaCom.LinkNrRiga = riga.NumeroRiga;
                        rigaCom.DescrizioneLinkIdRiga = $"Riga Nr. {rigaCom.LinkNrRiga}";
                        mDocumentoOperativoEntity.GetMovimentoAnaliticoCom().Righe.Add(rigaCom);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one destination line from a source row. A DDT from a subcontractor becomes a text
        /// note referring to the source DDT. Any other row is fully filled, adjusted by document
        /// type, and given its parcel and analytic links.
        /// </summary>
        protected virtual void SetRigheEntity(DataRow r, int indexOf)
        {
            RigaDocumentoOperativo riga = CreaRigaEntity();
            // On this path the line is not filled from the DataRow and no analytic or parcel data
            // is copied. Only the fields set in the loop below get values.
            if (Entity.DDTProvenienteTerzista)
            {
                // Reads the number and date of the source document head identified by the row's
                // IdDoc.
                StringBuilder sQuery = new StringBuilder();
                DataDB dataDB = DataDBFactory.DBCreate();
                sQuery.Append("SELECT NumeroDocumento, DataDocumento ");
                sQuery.Append("FROM PASDocTeste ");
                sQuery.AppendFormat("WHERE IdDoc = {0} ", DataTableHelper.GetField<int>(r, "IdDoc"));
                DataTable dt = new DataTable();
                dataDB.ExecuteRead(dt, sQuery.ToString());
                // If no head row is found, the line keeps whatever CreaRigaEntity gave it. If
                // several come back, each pass overwrites the same fields and the last one stands.
                if (dt.Rows.Count > 0)
                {
                    foreach (DataRow dataRow in dt.Rows)
                    {
                        riga.TipoRiga = TipoRigaDocumento.Nota;
                        // The text combines the row's CodArt with the source DDT number and its
                        // date, formatted as dd/MM/yyyy.
                        riga.Descrizione = "Rif. PF " + DataTableHelper.GetField<string>(r, "CodArt") + " del DDT " + DataTableHelper.GetField<string>(dataRow, "NumeroDocumento") + " del " + DataTableHelper.GetField<DateTime>(dataRow, "DataDocumento").ToString("dd/MM/yyyy");
                        riga.IdDocumento = DataTableHelper.GetField<int>(r, "IdDoc");
                        riga.IdRiga = DataTableHelper.GetField<int>(r, "IdRiga");
                        // Quantity and conversion factor are still carried from the row, even
                        // though the line type is Nota.
                        riga.QuantitaDaEvadere = DataTableHelper.GetField<decimal>(r, "QtaDaEvadere");
                        riga.FattoreConversione = DataTableHelper.GetField<decimal>(r, "FattoreConversione");
                    }
                }
            }
            else
            {
                // This fill excludes the properties in mProprietaEscluse rather than the
                // work-order set, so it can copy a different set of fields.
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(riga, r, indexOf, mProprietaEscluse);
                // Weights and packages are set on every non-subcontractor line. Volume is set only
                // when the destination is the generic Documento type.
                ImpostaPesiColliArticoloDaImportazione(riga, r);
                if (Entity.Destination == TipologiaDocumento.Documento)
                {
                    ImpostaVolumeArticoloDaImportazione(r, riga);
                }
                // CONAI applies only in the active cycle and never to note lines. TipoRiga here is
                // the value set by the fill above.
                if (mFamiglia == TipoFamigliaDocumento.CicloAttivo && riga.TipoRiga != TipoRigaDocumento.Nota)
                {
                    ImpostaCONAI(riga, r);
                }
                // Each source/destination check below is tested independently, so the handlers are
                // not mutually exclusive by construction.
                if ((mSource == TipologiaDocumento.BollaInstallazioneCliente && mDestination == TipologiaDocumento.OrdineAFornitore) || (mSource == TipologiaDocumento.Quotazione && mDestination == TipologiaDocumento.OrdiniConfermaPresaPerCassa))
                {
                    ImpostaRigaOrdineCliente(riga, r);
                }
                if (mSource == TipologiaDocumento.BollaInstallazioneCliente && mDestination == TipologiaDocumento.BollaMovimentazione)
                {
                    ImpostaRigheMPS(riga, r);
                }
                // Applies to every import from a purchase request, whatever the destination.
                if (mSource == TipologiaDocumento.RichiestaDiAcquisto)
                {
                    ImpostaRigaRichiestaDiAcquisto(riga, r);
                }
                // This test reads Source and Destination from Entity, not from mSource and
                // mDestination.
                if (Entity.Source == TipologiaDocumento.BollaRicezioneFornitore && Entity.Destination == TipologiaDocumento.BollaInstallazioneCliente)
                {
                    ImpostaRigaDDTRicevutoDaCliente(riga, r);
                }
                if ((mSource == TipologiaDocumento.OrdineAFornitore && mDestination == TipologiaDocumento.DDTRicevuto) || (mSource == TipologiaDocumento.OrdineAFornitore && mDestination == TipologiaDocumento.Fattura))
                {
                    ImpostaRigaOrdineFornitore(riga, r);
                }
                // In the passive cycle, the first parcel row linked to this IdRiga is copied into
                // the target's parcel data. The target must be a DocumentoAcquistoEntity here, or
                // the cast throws.
                if (mFamiglia == TipoFamigliaDocumento.CicloPassivo && mIdDocToParcelle != null && mIdDocToParcelle.ContainsKey(riga.IdDocumento))
                {
                    RigaParcellaEntity parcellaEntity = mIdDocToParcelle[riga.IdDocumento].DatiParcella.Righe.Where((RigaParcellaEntity rigaParc) => rigaParc.LinkIdRiga == DataTableHelper.GetField<int>(r, "IdRiga")).FirstOrDefault();
                    if (parcellaEntity != null)
                    {
                        RigaParcellaEntity rigaParcellaEntity = ((DocumentoAcquistoEntity)mDocumentoOperativoEntity).GetDatiParcelle().Righe.CreateRow();
                        EntityMapper.Copy(parcellaEntity, rigaParcellaEntity);
                        // Quantity is replaced with the line's QuantitaDaEvadere, and the link is
                        // replaced with the new line number. The parcel head totals are recomputed
                        // after each row is added.
                        rigaParcellaEntity.Qta = riga.QuantitaDaEvadere;
                        rigaParcellaEntity.LinkIdRiga = riga.NumeroRiga;
                        ((DocumentoAcquistoEntity)mDocumentoOperativoEntity).GetDatiParcelle().Righe.Add(rigaParcellaEntity);
                        ((DocumentoAcquistoEntity)mDocumentoOperativoEntity).GetDatiParcelle().AggiornaImportiTestaParcella();
                    }
                }
                // From here on the analytic copy matches SetRigheEntityLavorazioni. It runs after
                // all the adjustments above, on the fully prepared line.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
                {
                    if (mDocumentoOperativoEntity.DettagliCdc)
                    {
                        if (mIdDocToMovCdcDettagli != null && mIdDocToMovCdcDettagli.ContainsKey(riga.IdDocumento))
                        {
                            // Selects the CdC detail rows of this source document whose LinkIdRiga
                            // matches the row's IdRiga.
                            List<RigaMovimentoAnaliticoCdcCollegatoEntity> righeCdc = mIdDocToMovCdcDettagli[riga.IdDocumento].Righe.Where((RigaMovimentoAnaliticoCdcCollegatoEntity rigaMov) => rigaMov.LinkIdRiga == DataTableHelper.GetField<int>(r, "IdRiga")).ToList();
                            if (!mRigheSpeseCdcDettagli.ContainsKey(riga.IdDocumento))
                            {
                                // Unlinked CdC rows are stored once per source document, the first
                                // time any of its lines gets here.
                                mRigheSpeseCdcDettagli.Add(riga.IdDocumento, mIdDocToMovCdcDettagli[riga.IdDocumento].Righe.Where((RigaMovimentoAnaliticoCdcCollegatoEntity rigaMov) => rigaMov.LinkIdRiga < 0).ToList());
                            }
                            foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaCdcSorgente in righeCdc)
                            {
                                RigaMovimentoAnaliticoCdcCollegatoEntity rigaCdc = mDocumentoOperativoEntity.GetMovimentoAnaliticoCdc().Righe.CreateRow();
                                EntityMapper.Copy(rigaCdcSorgente, rigaCdc, propertiesIgnoredCdcDettagli);
                                // For credit-note imports, CostoVB is negated when non-zero,
                                // otherwise RicavoVB. For example, CostoVB 0 with RicavoVB 50
                                // gives RicavoVB -50.
                                if ((mSource == TipologiaDocumento.DDTEmesso && mDestination == TipologiaDocumento.NotaDiCreditoEmessa) || (mSource == TipologiaDocumento.Fattura && mDestination == TipologiaDocumento.NotaDiCreditoRicevuta))
                                {
                                    if (rigaCdc.CostoVB != 0m)
                                    {
                                        rigaCdc.CostoVB *= -1m;
                                    }
                                    else
                                    {
                                        rigaCdc.RicavoVB *= -1m;
                                    }
                                }
                                // Relinks the copied CdC row to this line's NumeroRiga and labels
                                // it to match.
                                rigaCdc.LinkNrRiga = riga.NumeroRiga;
                                rigaCdc.DescrizioneLinkIdRiga = $"Riga Nr. {rigaCdc.LinkNrRiga}";
                                mDocumentoOperativoEntity.GetMovimentoAnaliticoCdc().Righe.Add(rigaCdc);
                            }
                        }
                    }
                    else if (mIdMovCdcToMovCdc != null && mIdMovCdcToMovCdc.ContainsKey(riga.LinkMovimentoAnaliticoCdc) && !Entity.RigheDocumentoList.Exists((RigaDocumentoImportatore rdl) => rdl.IdDocumentoCollegato == riga.IdDocumento && mIdMovCdcToMovCdc[riga.LinkMovimentoAnaliticoCdc].Master.First().IdRigheDoc.Contains(rdl.IdRigaDocumentoCollegato)))
                    {
                        // Reached when the line carries a linked CdC movement not already covered
                        // by an imported line of the same source document. The list is created on
                        // first need.
                        if (mDocumentoOperativoEntity.GetMovimentiAnaliticiCDC() == null)
                        {
                            mDocumentoOperativoEntity.SetMovimentiAnaliticiCDC(new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(new List<TestaMovimentoAnaliticoCdcCollegatoEntity>(), new List<RigaMovimentoAnaliticoCdcCollegatoEntity>(), new PropertyRelation("IdRelation", "IdRelation", DataType.Int)));
                        }
                        // A movement already copied for an earlier line is found by IdMovCDC and
                        // not copied again.
                        TestaMovimentoAnaliticoCdcCollegatoEntity testaMovimentoAnaliticoCdcCollegatoEntity = mDocumentoOperativoEntity.GetMovimentiAnaliticiCDC().Master.FirstOrDefault((TestaMovimentoAnaliticoCdcCollegatoEntity t) => t.IdMovCDC == riga.LinkMovimentoAnaliticoCdc);
                        if (testaMovimentoAnaliticoCdcCollegatoEntity == null)
                        {
                            testaMovimentoAnaliticoCdcCollegatoEntity = mIdMovCdcToMovCdc[riga.LinkMovimentoAnaliticoCdc].Master.First();
                            TestaMovimentoAnaliticoCdcCollegatoEntity testaCopiata = new TestaMovimentoAnaliticoCdcCollegatoEntity();
                            EntityMapper.Copy((AbstractUpdatableEntity)testaMovimentoAnaliticoCdcCollegatoEntity, testaCopiata);
                            testaCopiata.IdRelation = testaMovimentoAnaliticoCdcCollegatoEntity.IdRelation;
                            mDocumentoOperativoEntity.GetMovimentiAnaliticiCDC().Master.Add(testaCopiata);
                            // All rows of the source movement are copied with their IdRelation,
                            // pairing them with the head copied just above.
                            foreach (RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoSorgente in mIdMovCdcToMovCdc[riga.LinkMovimentoAnaliticoCdc].UnfilteredSlave)
                            {
                                RigaMovimentoAnaliticoCdcCollegatoEntity rigaMovimentoAnaliticoCdcCollegatoEntity = new RigaMovimentoAnaliticoCdcCollegatoEntity();
                                EntityMapper.Copy((AbstractUpdatableEntity)rigaMovimentoSorgente, rigaMovimentoAnaliticoCdcCollegatoEntity);
                                rigaMovimentoAnaliticoCdcCollegatoEntity.IdRelation = rigaMovimentoSorgente.IdRelation;
                                mDocumentoOperativoEntity.GetMovimentiAnaliticiCDC().UnfilteredSlave.Add(rigaMovimentoAnaliticoCdcCollegatoEntity);
                            }
                        }
                    }
                    // Job movements are copied per line whether or not DettagliCdc is set.
                    if (mIdDocToMovCom != null && mIdDocToMovCom.ContainsKey(riga.IdDocumento))
                    {
                        List<RigaMovimentoAnaliticoComCollegatoEntity> righeCom = mIdDocToMovCom[riga.IdDocumento].Righe.Where((RigaMovimentoAnaliticoComCollegatoEntity rigaMov) => rigaMov.LinkIdRiga == DataTableHelper.GetField<int>(r, "IdRiga")).ToList();
                        if (!mRigheSpeseCommessa.ContainsKey(riga.IdDocumento))
                        {
                            // Job rows with LinkIdRiga below zero are stored once per source
                            // document in mRigheSpeseCommessa.
                            mRigheSpeseCommessa.Add(riga.IdDocumento, mIdDocToMovCom[riga.IdDocumento].Righe.Where((RigaMovimentoAnaliticoComCollegatoEntity rigaMov) => rigaMov.LinkIdRiga < 0).ToList());
                        }
                        foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaComSorgente in righeCom)
                        {
                            RigaMovimentoAnaliticoComCollegatoEntity rigaCom = mDocumentoOperativoEntity.GetMovimentoAnaliticoCom().Righe.CreateRow();
                            EntityMapper.Copy(rigaComSorgente, rigaCom, propertiesIgnoredCom);
                            // The sign rule matches the CdC rows: only one of CostoVB and RicavoVB
                            // is negated.
                            if ((mSource == TipologiaDocumento.DDTEmesso && mDestination == TipologiaDocumento.NotaDiCreditoEmessa) || (mSource == TipologiaDocumento.Fattura && mDestination == TipologiaDocumento.NotaDiCreditoRicevuta))
                            {
                                if (rigaCom.CostoVB != 0m)
                                {
                                    rigaCom.CostoVB *= -1m;
                                }
                                else
                                {
                                    rigaCom.RicavoVB *= -1m;
                                }
                            }
                            // Links the copied job row to the destination line number and sets its
                            // "Riga Nr." label.
                            rigaCom.LinkNrRiga = riga.NumeroRiga;
                            rigaCom.DescrizioneLinkIdRiga = $"Riga Nr. {rigaCom.LinkNrRiga}";
                            mDocumentoOperativoEntity.GetMovimentoAnaliticoCom().Righe.Add(rigaCom);
                        }
                    }
                }
            }
        }
    }
}
