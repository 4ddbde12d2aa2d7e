/*
 * Reads, generates and prepares cost-centre (CDC) analytical movements tied to accounting entries,
 * operational documents with their expense lines, and production phase progress. Read paths query
 * heads from ANAMovCdcTesta and rows from ANAMovCdcRighe. They then adjust head totals for sign
 * and rounding residues, and hand both lists to ConvertToObservableList1N, which links them
 * through a running IdRelation key and computes MovimentoVB and ScostamentoVB. Generation paths
 * enrich a ParametriMovimentiAnaliticiCDCEntity with lookups done through AlbeTor and let that
 * entity build the movements. Prepare paths copy an in-memory head and its rows into a movement
 * entity, and assign class and registration number when numbering is still pending. Expense links
 * live in one ANARifLinkMovSpeseCdc row per document and document type, rewritten by deleting
 * first and then updating.
 */
namespace Pellarex.Common
{
    using Pellarex.Analitica;
    using Pellarex.Anagrafiche;
    using Pellarex.Contabilita;
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using Pellarex.Operativi;
    using Pellarex.Produzione;
    using Pellarex.Tabelle;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// Data layer fixed to the CDC kind of analytical movement through the overridden property
    /// below. The constructor is protected, so instances come only from derived types or from code
    /// inside the hierarchy.
    /// </summary>
    public class MovimentiAnaliticiCDCDataLayer : MovimentiAnaliticiCDCDefaultDataLayer
    {
        protected MovimentiAnaliticiCDCDataLayer(string itemName) : 
            base(itemName)
        {
        }

        /// <summary>
        /// Always reports CDC. CheckMovimentiGenerati does not read this property; it takes its
        /// movement kind as a parameter.
        /// </summary>
        protected override TipoMovimentazioneAnalitica TipoMovimentazioneAnalitica
        {
            get { return TipoMovimentazioneAnalitica.CDC; }
        }

        /// <summary>
        /// Rewrites the expense links of a document. It first deletes the stored link row, then
        /// keeps the movements whose TipoSpesa is not Nessuna, copies each movement's IdDocumento
        /// into the link column for its expense type, and writes the entity back only when at least
        /// one link column holds a value. The passed entity is changed in place, so the caller sees
        /// the new IDDoc, TipoDocumento and link values after the call.
        /// </summary>
        public void UpdateRiferimentiSpese(int idDocumento, TipologiaDocumento tipoDocumento, IEnumerable<MovimentiCentriDiCostoCollegatiEntity> movimentiAnaliticiCDCCollegatiSpeseEntity, RiferimentoLinkMovSpeseCdcEntity riferimentoLinkMovSpeseCdcEntity, DataDB db)
        {
            // A link entity loaded under ScontrinoDiretto but now saved as PrimaNotaDefinitiva was
            // stored under the receipt type. The delete therefore uses the entity's own type, so
            // the old row is the one removed.
            if (riferimentoLinkMovSpeseCdcEntity.TipoDocumento == TipologiaDocumento.ScontrinoDiretto &&
                tipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva)
            {
                DeleteRiferimentiSpese(idDocumento, riferimentoLinkMovSpeseCdcEntity.TipoDocumento, db);
            }
            else
            {
                DeleteRiferimentiSpese(idDocumento, tipoDocumento, db);
            }
            

            if (movimentiAnaliticiCDCCollegatiSpeseEntity != null)
            {
                // ToList fixes the filtered sequence, so the Count call and the foreach below walk
                // one list instead of running the Where twice. A null argument skips this block
                // and leaves the entity's existing links as they were.
                movimentiAnaliticiCDCCollegatiSpeseEntity =
                    movimentiAnaliticiCDCCollegatiSpeseEntity.Where(m => m.TipoSpesa != TipoSpesa.Nessuna).ToList();

                // When every movement had TipoSpesa Nessuna, nothing is stamped and the entity
                // keeps its previous IDDoc, TipoDocumento and link values for the final check.
                if (movimentiAnaliticiCDCCollegatiSpeseEntity.Count() > 0)
                {
                    // The link row is re-keyed to the caller's document and type. In the
                    // ScontrinoDiretto case above, this moves it from the receipt type to the type
                    // passed in.
                    riferimentoLinkMovSpeseCdcEntity.IDDoc = idDocumento;
                    riferimentoLinkMovSpeseCdcEntity.TipoDocumento = tipoDocumento;

                    foreach (MovimentiCentriDiCostoCollegatiEntity movimento in movimentiAnaliticiCDCCollegatiSpeseEntity)
                    {
                        // One link column per expense type. If two movements share a type, the
                        // later one in the sequence overwrites the earlier link. Nessuna was
                        // filtered out, so the default case only sees values outside the six
                        // handled types.
                        switch (movimento.TipoSpesa)
                        {
                            case TipoSpesa.Accessorie:
                                riferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseAccCdc = movimento.IdDocumento;
                                break;

                            case TipoSpesa.Bolli:
                                riferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseBolliCdc = movimento.IdDocumento;
                                break;

                            case TipoSpesa.Imballo:
                                riferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseImballoCdc = movimento.IdDocumento;
                                break;

                            case TipoSpesa.Incasso:
                                riferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseIncassoCdc = movimento.IdDocumento;
                                break;

                            case TipoSpesa.Spedizione:
                                riferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseSpedCdc = movimento.IdDocumento;
                                break;

                            case TipoSpesa.Varie:
                                riferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseVarieCdc = movimento.IdDocumento;
                                break;

                            default:
                                break;
                        }
                    }
                }
            }

            //Controllo il collegamento, se inesistente riaggiorno!
            if (riferimentoLinkMovSpeseCdcEntity.HasLinkMovimentiValorizzati)
            {
                // Reached only when HasLinkMovimentiValorizzati is true. Otherwise the delete
                // above leaves the document with no link row under the type it deleted.
                riferimentoLinkMovSpeseCdcEntity.State = EntityState.Modified;
                db.ExecuteUpdate(riferimentoLinkMovSpeseCdcEntity, "SELECT * FROM ANARifLinkMovSpeseCdc");
            }
        }

        /// <summary>
        /// Removes every link row matching the document id and type pair. It runs on the caller's
        /// DataDB and does nothing when no row matches.
        /// </summary>
        public void DeleteRiferimentiSpese(int idDocumento, TipologiaDocumento tipoDocumento, DataDB db)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));

            db.ExecuteCommand("DELETE FROM ANARifLinkMovSpeseCdc WHERE IDDoc = @idDocumento AND TipoDocumento = @tipoDocumento", parameters);
        }

        /// <summary>
        /// Deletes only the head rows in ANAMovCdcTesta that belong to the document id and type.
        /// This statement does not touch ANAMovCdcRighe.
        /// </summary>
        public void DeleteMovimentiAnaliticiCollegati(DataDB db, int idDoc, TipologiaDocumento tipoDocumento)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idDoc", DataType.Int, idDoc));
            parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));

            StringBuilder sb = new StringBuilder();
            sb.Append("DELETE TMovCdc ");
            sb.Append("FROM ANAMovCdcTesta TMovCdc ");
            sb.Append("WHERE TMovCdc.IdDoc = @idDoc AND TMovCdc.TipoDocumento = @tipoDocumento ");

            db.ExecuteCommand(sb.ToString(), parameters);
        }

        /// <summary>
        /// The null DataDB makes each of the two reads open its own connection through
        /// DataDBFactory. The result is null when the prima nota has no CDC heads.
        /// </summary>
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> Read_PrimaNota(int idPrimaNota)
        {
            List<TestaMovimentoAnaliticoCdcCollegatoEntity> teste = Read_PrimaNota_Teste(idPrimaNota, null);
            List<RigaMovimentoAnaliticoCdcCollegatoEntity> righe = Read_PrimaNota_Righe(idPrimaNota, null);

            return ConvertToObservableList1N(teste, righe);
        }

        /// <summary>
        /// Same as the overload above, but both reads run on the caller's DataDB.
        /// </summary>
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> Read_PrimaNota(int idPrimaNota, DataDB db)
        {
            List<TestaMovimentoAnaliticoCdcCollegatoEntity> teste = Read_PrimaNota_Teste(idPrimaNota, db);
            List<RigaMovimentoAnaliticoCdcCollegatoEntity> righe = Read_PrimaNota_Righe(idPrimaNota, db);

            return ConvertToObservableList1N(teste, righe);
        }

        /// <summary>
        /// Builds the CDC movements of an operational document. Heads and rows are read first. Each
        /// head gets the ids of the document rows that point to it, and its sign is flipped for
        /// invoice and received-DDT types. When onlyBrowsing is set, two residue corrections
        /// follow: one for the taxable amount when the document's last account generates analytics,
        /// and one for the non-deductible VAT on passive documents. Both corrections change head
        /// totals only, so they show up in ScostamentoVB once SetIdRelations runs.
        /// </summary>
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> Read_Documento(int idDocumento, TipoFamigliaDocumento tipoFamiglia, bool onlyBrowsing)
        {
            List<TestaMovimentoAnaliticoCdcCollegatoEntity> teste = Read_Documento_Teste(idDocumento, tipoFamiglia, onlyBrowsing);
            List<RigaMovimentoAnaliticoCdcCollegatoEntity> righe = Read_Documento_Righe(idDocumento, tipoFamiglia, onlyBrowsing);
            // One query returns every (movement id, document row id) pair for the document. It is
            // filtered per head below, so no query runs per head.
            var moviemntiToRighe = this.GetIdMovCdcToIdRiga(idDocumento, tipoFamiglia);
            TipologiaDocumento tipoDocumento = GetTipoDocumento(idDocumento, tipoFamiglia);

            //Associo gli idRighe alle testate
            foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in teste)
            {
                // IdRigheDoc is assigned before the type switch, so every head gets its row ids,
                // including heads whose sign is left alone by the continue below.
                testa.IdRigheDoc = moviemntiToRighe.Where(i => i.IdMovCdc == testa.IdMovCDC).Select(i => i.IdRiga).ToList();
                // FatturaEmessa and FatturaImmediata break straight to the negation. DDTRicevuto
                // and FatturaRicevuta also reach it through the default branch. Every other type
                // hits continue and keeps the sign the SQL produced.
                switch (tipoDocumento)
                {
                    case TipologiaDocumento.FatturaEmessa:
                    case TipologiaDocumento.FatturaImmediata:
                        break;
                    default:
                        if (tipoDocumento != TipologiaDocumento.DDTRicevuto
                            && tipoDocumento != TipologiaDocumento.FatturaRicevuta)
                            continue;
                        break;
                }

                // Example: on an active document with TipoRipartizione 0, the SQL returns a net
                // 100 as -100, and a FatturaEmessa turns it back to 100 here.
                testa.TotaleImportoVB = testa.TotaleImportoVB * -1;
            }

            //Alcuni documenti operativi (PFP, PFA, PFI, RegOp) possono avere il totale indetraibile la cui contropartita è da conteggiare nell'ultimo conto del documento se esso non appartiene a un fornitore.
            //Poiché l'ultimo conto può venire cambiato tra la fase di salvataggio del documento e quello di lettura degli analitici collegati (a causa di un'altra applicazione di un listino diverso al documento trascritto)
            //il calcolo della contropartita dell'analitica viene ricalcolato qui in lettura
            if (onlyBrowsing && UltimoContoGeneraAnalitica(idDocumento, tipoFamiglia))
            {
                // The condition above runs the UltimoContoGeneraAnalitica query only when
                // onlyBrowsing is true. importoRighe is the row net total minus the head taxable
                // total. With rows at 1000.03 and a head at 1000.00 it is 0.03; with rows at
                // 999.98 it is -0.02.
                decimal importoDoc = GetTotaleImponibileVB(idDocumento, tipoFamiglia);
                decimal importoRighe = GetTotaleImponibileRighe(idDocumento, tipoFamiglia) - importoDoc;

                if (teste.Count > 0)
                {
                    if (importoRighe > 0)
                    {
                        // The Count check guarantees a head exists. The head with the highest
                        // CodContoContabile absorbs the residue: 0.03 is subtracted, and -0.02 is
                        // added back as 0.02. Both branches amount to subtracting importoRighe,
                        // and a zero residue changes nothing.
                        teste.OrderBy(t => t.CodContoContabile).LastOrDefault().TotaleImportoVB -= importoRighe;
                    }
                    else if (importoRighe < 0)
                    {
                        teste.OrderBy(t => t.CodContoContabile).LastOrDefault().TotaleImportoVB += Math.Abs(importoRighe);
                    }
                }
            }

            //Sui documenti passivi gestisco il totale indetraibile sull'ultimo conto indetraibile
            if (tipoFamiglia == TipoFamigliaDocumento.CicloPassivo && onlyBrowsing)
            {
                // On passive documents, the non-deductible VAT stored on the document tail is
                // compared with the sum of per-row rounded values. Example: 22.00 on the tail
                // against 21.99 from the rows gives 0.01. Only a positive difference is applied
                // below.
                decimal totIndetraibileDoc = GetTotaleIndetraibileDocumento(idDocumento);
                decimal totIndetraibileRighe = GetTotaleIndetraibileRighe(idDocumento);
                decimal importoIndetraibile = totIndetraibileDoc - totIndetraibileRighe;
                string contoIndetraibile = this.GetUltimoContoIndetraibile(idDocumento);

                if (teste.Count > 0 && importoIndetraibile > 0)
                {
                    // Among the heads whose account equals the highest-coded linked non-deductible
                    // account, this takes the one with the largest IdMovCDC.
                    TestaMovimentoAnaliticoCdcCollegatoEntity testaIndetraibile = teste.OrderBy(t1 => t1.IdMovCDC).Where(t => t.CodContoContabile == contoIndetraibile).LastOrDefault();

                    var importoAnalitiche = testaIndetraibile.TotaleImportoVB;

                    // Example with TipoRipartizione 0: the passive SQL yields 122.00. A
                    // FatturaRicevuta was flipped to -122.00 above, and subtracting 0.01 gives
                    // -122.01. An unflipped type adds 0.01 and gives 122.01. In both cases the
                    // magnitude grows by the difference.
                    switch(tipoDocumento)
                    {
                        case TipologiaDocumento.DDTRicevuto:
                        case TipologiaDocumento.FatturaRicevuta:
                            testaIndetraibile.TotaleImportoVB = importoAnalitiche - importoIndetraibile;
                            break;
                        default:
                            testaIndetraibile.TotaleImportoVB = importoAnalitiche + importoIndetraibile;
                            break;
                    }

                }

            }

            // Returns null when no heads were found, even if rows were read.
            return ConvertToObservableList1N(teste, righe);
        }

        /// <summary>
        /// Expense-line counterpart of Read_Documento. Heads come from the link ids held in the
        /// passed entity. Rows come from the stored link row, keyed by the entity's IDDoc and
        /// TipoDocumento rather than by idDocumento. There is no row-id mapping and no residue
        /// correction here, only the same sign rule.
        /// </summary>
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> Read_Spese_Documento(int idDocumento, TipoFamigliaDocumento tipoFamiglia, TipologiaDocumento tipoDocumento, RiferimentoLinkMovSpeseCdcEntity riferimentoLinkMovSpeseCdcEntity, bool onlyBrowsing)
        {
            List<TestaMovimentoAnaliticoCdcCollegatoEntity> teste = Read_Spese_Documento_Teste(idDocumento, tipoFamiglia, riferimentoLinkMovSpeseCdcEntity, onlyBrowsing);
            List<RigaMovimentoAnaliticoCdcCollegatoEntity> righe = Read_Spese_Documento_Righe(riferimentoLinkMovSpeseCdcEntity.IDDoc, riferimentoLinkMovSpeseCdcEntity.TipoDocumento, onlyBrowsing);

            foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in teste)
            {
                // Same rule as Read_Documento: the sign is negated for FatturaEmessa,
                // FatturaImmediata, DDTRicevuto and FatturaRicevuta, and left as queried for all
                // other types.
                switch (tipoDocumento)
                {
                    case TipologiaDocumento.FatturaEmessa:
                    case TipologiaDocumento.FatturaImmediata:
                        break;
                    default:
                        if (tipoDocumento != TipologiaDocumento.DDTRicevuto
                            && tipoDocumento != TipologiaDocumento.FatturaRicevuta)
                            continue;
                        break;
                }

                testa.TotaleImportoVB = testa.TotaleImportoVB * -1;
            }

            return ConvertToObservableList1N(teste, righe);
        }

        /// <summary>
        /// First throws when no head has this idRelation. Rows already in Deleted state are left
        /// out. With TipoFamigliaDocumento.Nessuno a blank accounting-property class stays
        /// blank, and Prepare_Testa then falls back to the company default.
        /// </summary>
        public virtual void Prepare_PrimaNota
        (
            PrimaNotaEntity primaNotaEntity,
            MovimentiCentriDiCostoCollegatiEntity movimentoCentroDiCostoCollegatoEntity,
            int idRelation
        )
        {
            TestaMovimentoAnaliticoCdcCollegatoEntity testaMovimentoAnaliticoCdcCollegato =
                primaNotaEntity.GetMovimentiAnaliticiCDC().Master.Where(t => t.IdRelation == idRelation).First();
            IEnumerable<RigaMovimentoAnaliticoCdcCollegatoEntity> righeMovimentoAnaliticoCdcCollegato =
                primaNotaEntity.GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(t => t.IdRelation == idRelation && t.State != EntityState.Deleted);

            Prepare_Testa(movimentoCentroDiCostoCollegatoEntity, testaMovimentoAnaliticoCdcCollegato, primaNotaEntity.IdPrimaNota, primaNotaEntity.DataRegistrazione, primaNotaEntity.DataCompetenzaContabile, primaNotaEntity.TipoDocumento, this.GetClasseDefaultMovimentoCdc(TipoFamigliaDocumento.Nessuno, primaNotaEntity.Proprieta));
            // Rows are prepared after the head because Prepare_Righe copies the movement's
            // DataCompetenza, which Prepare_Testa has just resolved.
            Prepare_Righe(movimentoCentroDiCostoCollegatoEntity, righeMovimentoAnaliticoCdcCollegato);
        }

        /// <summary>
        /// isSpesa picks the expense list or the main list of the document. First throws when no
        /// head has the idRelation. Unlike Prepare_PrimaNota, rows are not filtered by Deleted
        /// state, so deleted rows are copied as well. The class fallback comes from the document
        /// settings instead of a property lookup.
        /// </summary>
        public void Prepare_Documento
        (
            DocumentoOperativoEntity documentoEntity,
            MovimentiCentriDiCostoCollegatiEntity movimentoCentroDiCostoCollegatoEntity,
            int idRelation,
            bool isSpesa
        )
        {
            TestaMovimentoAnaliticoCdcCollegatoEntity testaMovimentoAnaliticoCdcCollegato = null;
            IEnumerable<RigaMovimentoAnaliticoCdcCollegatoEntity> righeMovimentoAnaliticoCdcCollegato = null;

            if (isSpesa)
            {
                testaMovimentoAnaliticoCdcCollegato =
                    documentoEntity.GetMovimentiAnaliticiCDCSpese().Master.Where(t => t.IdRelation == idRelation).First();
                righeMovimentoAnaliticoCdcCollegato =
                    documentoEntity.GetMovimentiAnaliticiCDCSpese().UnfilteredSlave.Where(t => t.IdRelation == idRelation);
            }
            else
            {
                testaMovimentoAnaliticoCdcCollegato =
                    documentoEntity.GetMovimentiAnaliticiCDC().Master.Where(t => t.IdRelation == idRelation).First();
                righeMovimentoAnaliticoCdcCollegato =
                    documentoEntity.GetMovimentiAnaliticiCDC().UnfilteredSlave.Where(t => t.IdRelation == idRelation);
            }


            // Document types other than PrimaNotaDefinitiva, ScontrinoDiretto and
            // CostiCapitalizzati get -1 as IdRigaContabile inside Prepare_Testa.
            Prepare_Testa(movimentoCentroDiCostoCollegatoEntity, testaMovimentoAnaliticoCdcCollegato, documentoEntity.IdDocumento, documentoEntity.DataRegistrazione, documentoEntity.DataCompetenza, documentoEntity.TipoDocumento, documentoEntity.Impostazioni.ClasseDefaultMovimentiCDC);
            Prepare_Righe(movimentoCentroDiCostoCollegatoEntity, righeMovimentoAnaliticoCdcCollegato);
        }

        /// <summary>
        /// Prepares an unlinked CDC movement from phase progress. The movement type selects which
        /// stored movement id of the feedback the head takes: Manodopera and ManodoperaIndiretta
        /// use the labour id, LavorazioneInterna uses the internal one, and any other type uses the
        /// external one. The default label written before the last case does not affect matching. A
        /// single row is then built with its costs.
        /// </summary>
        public void Prepare_Produzione
        (
            AvanzamentoFasiEntity avanzamentoFasiEntity,
            MovimentiCentriDiCostoScollegatiEntity movimentiCentriDiCostoScollegatiEntity,
            RigaFaseOrdineProduzione rigaFaseOrdineProduzione,
            TipoMovimentoAnalitico tipoMovimentoAnalitico,
            CentroLavoro centroLavoro
        )
        {
            int idMovCdc;

            switch (tipoMovimentoAnalitico)
            {
                case TipoMovimentoAnalitico.Manodopera:
                case TipoMovimentoAnalitico.ManodoperaIndiretta:
                    idMovCdc = avanzamentoFasiEntity.IdMovCdcManodopera;
                    break;

                default:
                    idMovCdc = avanzamentoFasiEntity.IdMovCdcLavEsterna;
                    break;

                case TipoMovimentoAnalitico.LavorazioneInterna:
                    idMovCdc = avanzamentoFasiEntity.IdMovCdcLavInterna;
                    break;
            }

            Prepare_Testa(movimentiCentriDiCostoScollegatiEntity, idMovCdc, avanzamentoFasiEntity.IdFeedback, tipoMovimentoAnalitico, avanzamentoFasiEntity.DataReg);
            Prepare_Riga(movimentiCentriDiCostoScollegatiEntity, avanzamentoFasiEntity, rigaFaseOrdineProduzione, tipoMovimentoAnalitico, centroLavoro);
        }

        /// <summary>
        /// Returns null for warehouse load, unload and move documents, and when the analytical
        /// reason is blank. With prepare set, it first computes the default rows to add; if there
        /// are none, the movements already on parametri are returned untouched and no lookup runs.
        /// Otherwise the default rows are enriched by CompletaParametri and generation is delegated
        /// to parametri.
        /// </summary>
        public virtual ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> GeneraMovimentiAnalitici(ParametriMovimentiAnaliticiCDCEntity parametri, bool prepare = false)
        {
            // il documento non ha righe a cui riferire i movimenti
            if (
                (parametri.TipoDocumento == TipologiaDocumento.BuonoCarico) ||
                (parametri.TipoDocumento == TipologiaDocumento.BuonoScarico) ||
                (parametri.TipoDocumento == TipologiaDocumento.ComAlBuonI) ||
                (parametri.TipoDocumento == TipologiaDocumento.SpostamentoDocumentoMagazzino)
                )
            {
                return null;
            }

            // senza la causale non posso preparare i movimenti analitici
            if (string.IsNullOrWhiteSpace(parametri.CausaleAnalitica))
            {
                return null;
            }

            List<ParametriDefaultRigaPerCDC> parametriDefaultRighe = null;

            if (prepare)
            {
                // The three accounting-entry types only receive the contra movement rows to add.
                // Operational documents regenerate from the automatic-movement defaults of their
                // rows.
                if
                (
                    parametri.TipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva ||
                    parametri.TipoDocumento == TipologiaDocumento.ScontrinoDiretto ||
                    parametri.TipoDocumento == TipologiaDocumento.CostiCapitalizzati
                )
                {
                    // aggiungo (se necessario) il movimento di contropartita
                    parametriDefaultRighe = parametri.GetRigheDaAggiungere().ToList();
                }
                else
                {
                    // rigenera i movimento applicando le informazioni di default sulle righe
                    parametriDefaultRighe = parametri.GetRigheMovimentiAutomatici().ToList();
                }

                if (parametriDefaultRighe.Count == 0)
                {
                    // Example: a prima nota whose contra movement already exists yields zero rows
                    // to add, so the current list is returned as is.
                    return parametri.MovimentiAnaliticiCDC;
                }
            }
            else
            {
                // Without prepare, every default row of the parameters is processed, not a
                // computed subset.
                parametriDefaultRighe = parametri.DefaultRighe;
            }

            // The non-deductible total of the document rows feeds the residue correction in
            // CompletaParametri. The true argument is handed on to the entity's own generation
            // method.
            CompletaParametri(parametri, parametriDefaultRighe, parametri.TotaleIndetraibileVBRigheDocumento);
            return parametri.GeneraMovimentiAnalitici(true);
        }

        /// <summary>
        /// Never returns null. When no link row exists for the pair, an empty entity comes back, so
        /// callers can read its link fields directly. Each call opens a new connection.
        /// </summary>
        public RiferimentoLinkMovSpeseCdcEntity Read_RiferimentiLinkMovSpeseCdc(int idDocumento, TipologiaDocumento tipoDocumento)
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));
            parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));

            return DataDBFactory.DBCreate().ExecuteRead<RiferimentoLinkMovSpeseCdcEntity>("SELECT * FROM ANARifLinkMovSpeseCdc WHERE IDDoc = @idDocumento AND TipoDocumento = @tipoDocumento ", parameters) ?? new RiferimentoLinkMovSpeseCdcEntity();
        }
        /// <summary>
        /// The document type comes from the prima nota head through a subquery. If that head is
        /// missing, the comparison matches nothing and a new empty entity is returned.
        /// </summary>
        public RiferimentoLinkMovSpeseCdcEntity Read_RiferimentiLinkMovSpeseCdc(int idPrimaNota)
        {
            DataParameter parameters = new DataParameter("@idPrimaNota", DataType.Int, idPrimaNota);

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT * FROM ANARifLinkMovSpeseCdc ");
            sb.Append("WHERE IDDoc = @idPrimaNota AND TipoDocumento = (SELECT TipoDocumentoPrimaNota FROM COGPrimeNoteTeste WHERE IdPrimaNota = @idPrimaNota) ");

            return DataDBFactory.DBCreate().ExecuteRead<RiferimentoLinkMovSpeseCdcEntity>(sb.ToString(), parameters) ?? new RiferimentoLinkMovSpeseCdcEntity();
        }

        /// <summary>
        /// Unlike GeneraMovimentiAnalitici, this method does not exclude
        /// SpostamentoDocumentoMagazzino and does not check the analytical reason. When
        /// ConsideraSpese is false on entry, it returns an empty but usable list instead of null.
        /// </summary>
        public ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> GeneraMovimentiAnaliticiSpese(ParametriMovimentiAnaliticiCDCEntity parametri)
        {
            // il documento non ha righe a cui riferire i movimenti
            if (
                (parametri.TipoDocumento == TipologiaDocumento.BuonoCarico) ||
                (parametri.TipoDocumento == TipologiaDocumento.BuonoScarico) ||
                (parametri.TipoDocumento == TipologiaDocumento.ComAlBuonI)
                )
            {
                return null;
            }


            if (parametri.ConsideraSpese)
            {
                // CompletaParametriSpese recomputes ConsideraSpese and may clear it. The
                // generation call below follows whatever value it sets.
                CompletaParametriSpese(parametri);
                return parametri.GeneraMovimentiAnaliticiSpese(true);
            }

            // The empty result uses the same IdRelation relation as filled results, so callers can
            // bind it the same way.
            return new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>
            (
                new List<TestaMovimentoAnaliticoCdcCollegatoEntity>(),
                new List<RigaMovimentoAnaliticoCdcCollegatoEntity>(),
                new PropertyRelation("IdRelation", "IdRelation", DataType.Int)
            );
        }

        /// <summary>
        /// Null on an empty head list is how the read methods report that a document has no CDC
        /// movements. Rows are linked by SetIdRelations before the 1-to-n list is built on
        /// IdRelation.
        /// </summary>
        private ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity> ConvertToObservableList1N(List<TestaMovimentoAnaliticoCdcCollegatoEntity> teste, List<RigaMovimentoAnaliticoCdcCollegatoEntity> righe)
        {
            if (teste.Count() == 0)
            {
                return null;
            }

            SetIdRelations(teste, righe);

            return new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(teste, righe, new PropertyRelation("IdRelation", "IdRelation", DataType.Int));
        }

        /// <summary>
        /// Heads are numbered 1, 2, 3… in list order, and each row takes the number of the head
        /// with the same IdMovCDC. Rows whose IdMovCDC matches no head keep their previous
        /// IdRelation. MovimentoVB adds to the value the head already holds, so it should start at
        /// zero. Example: a total of 100 with rows of 60 cost and 40 cost gives a movement of 100
        /// and a deviation of 0; a single 60 row gives a deviation of 40.
        /// </summary>
        private void SetIdRelations(List<TestaMovimentoAnaliticoCdcCollegatoEntity> teste, List<RigaMovimentoAnaliticoCdcCollegatoEntity> righe)
        {
            // imposta la chiave per la relazione 1 a n e aggiorna il totale movimentato sulla testata
            int idRelation = 1;
            foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in teste)
            {
                testa.IdRelation = idRelation++;
                foreach (RigaMovimentoAnaliticoCdcCollegatoEntity riga in righe.Where(r => r.IdMovCDC == testa.IdMovCDC))
                {
                    riga.IdRelation = testa.IdRelation;
                    testa.MovimentoVB += (riga.CostoVB + riga.RicavoVB);
                };
                testa.ScostamentoVB = testa.TotaleImportoVB - testa.MovimentoVB;
            }
        }

        /// <summary>
        /// Fills the lookup caches of the parameters from the rows to add: allocation models,
        /// chart-of-accounts entries and analytic account descriptions. It then applies two
        /// rounding corrections to row amounts. The non-deductible one applies to passive
        /// documents; the taxable one applies when the last account generates analytics and no
        /// current situation is defined. The rows are changed in place, and
        /// GeneraMovimentiAnalitici then uses them.
        /// </summary>
        private void CompletaParametri(ParametriMovimentiAnaliticiCDCEntity parametri, List<ParametriDefaultRigaPerCDC> righeDaAggiungere, decimal totaleIndetraibileRighe)
        {
            Dictionary<string, string> dictPianoDeiContiAnalitico = new Dictionary<string, string>();

            //Carico i dati relativi alle righe da aggiungere (se il CDC non è inizializzato nelle righe aggiunte manualmente dall'utente)
            foreach (ParametriDefaultRigaPerCDC r in righeDaAggiungere)
            {
                // carico in parametri le informazioni sui modelli di riparto
                if (string.IsNullOrWhiteSpace(r.ModelloRiparto) == false && parametri.ModelliDiRiparto.ContainsKey(r.ModelloRiparto) == false)
                {
                    // Models are added only once per code, so several rows sharing a model cause a
                    // single lookup.
                    parametri.ModelliDiRiparto.Add(r.ModelloRiparto, AlbeTorCommon.GetModelloDiRiparto(this.AlbeTor, r.ModelloRiparto));
                }

                if (!parametri.ContiInformazioni.ContainsKey(r.CodConto))
                {
                    // Every row's account is cached, even when it has no model. The key is
                    // CodConto, so a null account code would fail on ContainsKey.
                    parametri.ContiInformazioni.Add(r.CodConto, AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, r.CodConto));
                }

                if (!string.IsNullOrWhiteSpace(r.ContoAnaliticoCdc))
                {
                    if (!dictPianoDeiContiAnalitico.ContainsKey(r.ContoAnaliticoCdc))
                    {
                        // The dictionary lives for this call only and saves repeated analytic
                        // account lookups inside the loop.
                        dictPianoDeiContiAnalitico.Add(r.ContoAnaliticoCdc, AlbeTorCommon.GetPianoDeiContiAnalitico(this.AlbeTor, r.ContoAnaliticoCdc).Descrizione);
                        r.DescrizioneContoAnaliticoCdc = dictPianoDeiContiAnalitico[r.ContoAnaliticoCdc];
                    }
                }
            }

            if (parametri.SituazioneCorrenteDefinita)
            {
                // Any active manual head is enough to run the loop below. The loop then walks
                // every head, including deleted and non-manual ones, and caches their models.
                if (parametri.MovimentiAnaliticiCDC.Master.Where(t => t.MovimentoManuale == true && t.State != EntityState.Deleted).Count() > 0)
                {
                    //Metto il codice dei modelli di riparto delle testate del documento sul dizionario 
                    //per il calcolo eseguito in un secondo momento (MovReversalController.GeneraRelationSuPartite)
                    foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in parametri.MovimentiAnaliticiCDC.Master)
                    {
                        if (string.IsNullOrWhiteSpace(testa.CodiceModelloRiparto) == false && parametri.ModelliDiRiparto.ContainsKey(testa.CodiceModelloRiparto) == false)
                        {
                            parametri.ModelliDiRiparto.Add(testa.CodiceModelloRiparto, AlbeTorCommon.GetModelloDiRiparto(this.AlbeTor, testa.CodiceModelloRiparto));
                        }
                    }
                }
            }

            // Sui documenti passivi con indetraibile la differenza viene piazzata
            // sull'ultima riga indetraibile in ordine di conto
            if (parametri.TipoFamiglia == TipoFamigliaDocumento.CicloPassivo)
            {
                // Example: a tail non-deductible of 22.00 against rows totalling 21.99 gives 0.01
                // to place. Zero skips the correction.
                decimal differenzaLostNoise = parametri.TotaleIndetraibileVB - totaleIndetraibileRighe;

                if (differenzaLostNoise != 0)
                {
                    // Account of the last non-deductible default row by account code, or an empty
                    // string when none exists.
                    string contoPrimaRigaIndetrar = (string)parametri.DefaultRighe.Where(r => r.Indetraibile != 0).OrderBy(r => r.CodConto).LastOrDefault()?.CodConto ?? string.Empty;

                    // The difference is applied only when the last non-deductible row to add sits
                    // on that same account, so a contra-only row set on another account is not
                    // altered.
                    if (righeDaAggiungere.Where(r => r.Indetraibile != 0).OrderBy(r => r.CodConto).LastOrDefault()?.CodConto.ToString() == contoPrimaRigaIndetrar)
                    {
                        var rigaDaPrendereCome = righeDaAggiungere.Where(r => r.Indetraibile != 0).OrderBy(r => r.CodConto).LastOrDefault();
                        if (rigaDaPrendereCome != null)
                        {
                            // Example: the last non-deductible row on the account, at 10.99,
                            // becomes 11.00 after adding 0.01.
                            righeDaAggiungere.Where(r => r.Indetraibile != 0).OrderBy(r => r.CodConto).LastOrDefault().Importo += differenzaLostNoise;
                        }
                        else
                        {
                            righeDaAggiungere.LastOrDefault().Importo += differenzaLostNoise;
                        }
                    }
                }
            }

            //Gestisco il lostnoise sull'ultima riga aggiunta (sui documenti dove vi possono essere più righe sullo stesso conto), sempre se non sono in una situazione corrente già definita
            if (parametri.UltimoContoGeneraAnalitica && !parametri.SituazioneCorrenteDefinita)
            {
                // DeltaImponibileVB is the taxable amount left unmoved. Only rows with a non-zero
                // amount can absorb it, and the highest account code is chosen.
                decimal differenzaMancatoMovimentato = parametri.DeltaImponibileVB;

                if (differenzaMancatoMovimentato != 0)
                {
                    if (righeDaAggiungere.Where(r => r.Importo != 0).Count() > 0)
                    {
                        if (differenzaMancatoMovimentato > 0)
                        {
                            // Example: a delta of 0.02 lowers the last row from 500.02 to 500.00,
                            // and a delta of -0.02 raises 499.98 to 500.00. Both branches subtract
                            // the delta.
                            righeDaAggiungere.Where(r => r.Importo != 0).OrderBy(r => r.CodConto).LastOrDefault().Importo -= differenzaMancatoMovimentato;
                        }
                        else
                        {
                            righeDaAggiungere.Where(r => r.Importo != 0).OrderBy(r => r.CodConto).LastOrDefault().Importo += Math.Abs(differenzaMancatoMovimentato);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decides whether expense lines produce CDC movements. There must be at least one default
        /// expense row, and the company switch must be on: the sales switch for active and internal
        /// documents, the purchase switch otherwise. Each expense row then takes the allocation
        /// model, cost centre and sub-centre from its account, and the model and account caches are
        /// filled the same way CompletaParametri does.
        /// </summary>
        private void CompletaParametriSpese(ParametriMovimentiAnaliticiCDCEntity parametri)
        {
            //Se non ho spese da mostrare allora non devo considerare le spese
            parametri.ConsideraSpese = parametri.DefaultRigheSpese.Count() > 0 && ((parametri.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo || parametri.TipoFamiglia == TipoFamigliaDocumento.DocInterno) ? ParametriAziendaAnalitica.SpeseVENInAnaCdc : ParametriAziendaAnalitica.SpeseACQInAnaCdc);

            foreach (ParametriDefaultRigaPerCDC d in parametri.DefaultRigheSpese)
            {
                PianoDeiConti r = AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, d.CodConto);

                // The account's model always overwrites the row's model, even with a blank value.
                // Centre and sub-centre below are overwritten only when the account has one.
                d.ModelloRiparto = r.ModelloRiparto;

                if (!String.IsNullOrWhiteSpace(r.CodCdc)) { d.CentroDiCosto = r.CodCdc; }
                if (!String.IsNullOrWhiteSpace(r.CodSottoCdc)) { d.SottoCentroDiCosto = r.CodSottoCdc; }

                // carico in parametri le informazioni sui modelli di riparto
                if (string.IsNullOrWhiteSpace(d.ModelloRiparto) == false && parametri.ModelliDiRiparto.ContainsKey(d.ModelloRiparto) == false)
                {
                    parametri.ModelliDiRiparto.Add(d.ModelloRiparto, AlbeTorCommon.GetModelloDiRiparto(this.AlbeTor, d.ModelloRiparto));
                }

                if (!parametri.ContiInformazioni.ContainsKey((string)d.CodConto))
                {
                    parametri.ContiInformazioni.Add(d.CodConto, AlbeTorCommon.GetPianoDeiConti(this.AlbeTor, d.CodConto));
                }
            }

            // When the expense situation is already defined, models of every existing expense head
            // are cached as well, with no manual-head condition here.
            if (parametri.SituazioneCorrenteSpeseDefinita)
            {
                //Metto il codice dei modelli di riparto delle testate del documento sul dizionario 
                //per il calcolo eseguito in un secondo momento (MovReversalController.GeneraRelationSuPartite)
                foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in parametri.MovimentiAnaliticiCDCSpese.Master)
                {
                    if (string.IsNullOrWhiteSpace(testa.CodiceModelloRiparto) == false && parametri.ModelliDiRiparto.ContainsKey(testa.CodiceModelloRiparto) == false)
                    {
                        parametri.ModelliDiRiparto.Add(testa.CodiceModelloRiparto, AlbeTorCommon.GetModelloDiRiparto(this.AlbeTor, testa.CodiceModelloRiparto));
                    }
                }
            }
        }

        /// <summary>
        /// Reads the CDC heads of a prima nota joined to their accounting rows. TotaleImportoVB is
        /// the row's debit plus credit, signed by TipoRipartizione and by which side is filled. The
        /// outer SezioneBilancio test gives the same sign either way. Example: debit 100 with
        /// TipoRipartizione 0 gives 100, and credit 100 with TipoRipartizione 0 gives -100. A
        /// missing account falls back to SezioneBilancio 2.
        /// </summary>
        protected virtual List<TestaMovimentoAnaliticoCdcCollegatoEntity> Read_PrimaNota_Teste(int idPrimaNota, DataDB db)
        {
            var dataParameters = new DataParameter("@idDoc", DataType.Int, idPrimaNota);
            var sb = new StringBuilder();

            sb.Append("SELECT TMovCdc.IdMovCdc, TMovCdc.TipoRipartizione, TMovCdc.DataComp, TMovCdc.DataReg, TMovCdc.NrReg, TMovCdc.CodRiparto, TMovCdc.Commento, ");
            sb.Append("TMovCdc.TipoDocumento, TMovcdc.IdDoc, TMovCdc.CODConto, PDC.Descrizione, SezioneBilancio = IsNull(PDC.SezioneBilancio, 2), TMovCdc.Classe, TMovCdc.IdRigaContabile, PNRC.NumeroRiga, ");
            sb.Append("TotaleImportoVB = (IsNull(PNRC.ImportoDareVB,0) + IsNull(PNRC.ImportoAvereVB,0)) * ");
            sb.Append("CASE WHEN IsNull(PDC.SezioneBilancio, 2) = 1 THEN CASE WHEN IsNull(PNRC.ImportoDareVB,0) <> 0 THEN CASE WHEN TMovCdc.TipoRipartizione = 0 THEN 1 ELSE -1 END ELSE CASE WHEN TMovCdc.TipoRipartizione = 0 THEN -1 ELSE 1 END END ELSE CASE WHEN IsNull(PNRC.ImportoDareVB,0) <> 0 THEN CASE WHEN TMovCdc.TipoRipartizione = 0 THEN 1 ELSE -1 END ELSE CASE WHEN TMovCdc.TipoRipartizione = 0 THEN -1 ELSE 1 END END END, ");
            sb.Append("TMovCdc.MovimentoManuale ");
            sb.Append("FROM ANAMovCdcTesta TMovCdc ");
            // The inner join drops heads whose IdRigaContabile has no matching accounting row in
            // this prima nota.
            sb.Append("INNER JOIN COGPrimeNoteRCont PNRC ON (TMovCdc.IdDoc = PNRC.IdPrimaNota AND TMovCdc.IdRigaContabile = PNRC.IdRiga) ");
            sb.Append("LEFT JOIN STDPianoDeiConti PDC ON (TMovCdc.CODconto = PDC.CodConto) ");
            sb.Append("WHERE TMovCdc.IdDoc = @idDoc ");

            long startRead = Logger.StartTime();

            // A null db means the caller did not share a connection, so a new one is created for
            // this read only.
            if (db == null) db = DataDBFactory.DBCreate();

            // Derived classes can rewrite the whole statement here. They must keep the selected
            // column names, because the entity mapping reads them.
            string sql = this.Customize_Read_PrimaNota_Testa_Sql(sb.ToString());

            var result = db.ExecuteRead<List<TestaMovimentoAnaliticoCdcCollegatoEntity>>(sql, dataParameters);

            Logger.StopTime(startRead);

            return result;
        }

        /// <summary>
        /// Rows are reached through the prima nota head, which must also match the movement's
        /// TipoDocumento. This differs from the head query, which filters on IdDoc alone. The read
        /// is timed through Logger like the head read.
        /// </summary>
        protected virtual List<RigaMovimentoAnaliticoCdcCollegatoEntity> Read_PrimaNota_Righe(int idPrimaNota, DataDB db)
        {
            var dataParameters = new DataParameter("@idPrimaNota", DataType.Int, idPrimaNota);
            var sb = new StringBuilder();

            sb.Append(@"SELECT TMovCdc.IdMovCdc, RMovCdc.IdRiga, RMovCdc.NrRiga, RMovcdc.CodCdc, RMovCdc.CodSottoCdc, RMovCdc.CodContoAnalitico, PDCA.Descrizione, 
                                  RMovCdc.CostoVB, RMovCdc.RicavoVB, RMovCdc.Commento, RMovCdc.CodLineaProdotto, RMovCdc.CodUnitaBusiness, RMovcdc.Percentuale
                           FROM ANAMovCdcTesta TMovCdc
                                INNER JOIN COGPrimeNoteTeste PNT ON (PNT.IdPrimaNota = TMovCdc.IdDoc AND PNT.TipoDocumentoPrimaNota = TMovCdc.TipoDocumento)
                                INNER JOIN ANAMovCdcRighe RMovCdc ON (TMovCdc.IdMovCdc = RMovCdc.IdMovCdc)
                                LEFT JOIN ANAPianoConti PDCA ON (RMovCdc.CodContoAnalitico = PDCA.CodConto)
                           WHERE PNT.IdPrimaNota = @idPrimaNota ");

            long startRead = Logger.StartTime();

            if (db == null) db = DataDBFactory.DBCreate();

            string sql = this.Customize_Read_PrimaNota_Righe_Sql(sb.ToString());

            object result = db.ExecuteRead<List<RigaMovimentoAnaliticoCdcCollegatoEntity>>(sql, dataParameters);

            Logger.StopTime(startRead);

            // ExecuteRead returns the list typed, and the object variable only holds it until this
            // cast.
            return (List<RigaMovimentoAnaliticoCdcCollegatoEntity>)result;
        }

        /// <summary>
        /// Heads are those referenced by LinkMovimentoANACdc on the document rows, active or
        /// passive table by family. On active and internal documents, the total is net minus CONAI
        /// for linked rows, negative when TipoRipartizione is 0. On passive documents, it adds the
        /// rounded non-deductible and cost-VAT shares, positive when TipoRipartizione is 0. Example
        /// (passive): net 100, VAT 22, 50% non-deductible gives 100 + 11 = 111.
        /// </summary>
        protected virtual List<TestaMovimentoAnaliticoCdcCollegatoEntity> Read_Documento_Teste(int idDocumento, TipoFamigliaDocumento tipoFamiglia, bool onlyBrowsing)
        {
            var dataParameters = new DataParameter("@idDoc", DataType.Int, idDocumento);
            var detailTable = (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo || tipoFamiglia == TipoFamigliaDocumento.DocInterno) ? "ATTDocRighe" : "PASDocRighe";
            var sb = new StringBuilder();

            sb.Append("SELECT TMovCdc.IdMovCdc, TMovCdc.TipoRipartizione, TMovCdc.DataComp, TMovCdc.DataReg, TMovCdc.NrReg, TMovCdc.CodRiparto, TMovCdc.Commento, ");
            sb.Append("TMovCdc.TipoDocumento, TMovcdc.IdDoc, TMovCdc.CODConto, PDC.Descrizione, SezioneBilancio = IsNull(PDC.SezioneBilancio, 2), TMovCdc.Classe, ");

            if (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo || tipoFamiglia == TipoFamigliaDocumento.DocInterno)
            {
                sb.AppendFormat("TotaleImportoVB = (SELECT SUM(IsNull(ImportoNettoRigaVB,0))- SUM(ISNULL(ImportoConaiVB,0)) FROM {0} WHERE IdDoc = @idDoc AND LinkMovimentoANACdc = TMovCdc.IdMovCdc) * ", detailTable);
                sb.Append("CASE WHEN TMovCdc.TipoRipartizione = 0 THEN -1 ELSE 1 END, ");
            }
            else
            {
                // The inner join on STDIva means passive rows whose VAT code has no match are left
                // out of the sum.
                sb.Append("TotaleImportoVB = (SELECT (SUM(IsNull(R.ImportoNettoRigaVB,0)) +  SUM(dbo.STDArrotondaValore(2,2,ISNULL(((R.ImpostaVB/100) * I.PercIndetraibile),0))) + SUM(dbo.STDArrotondaValore(2,2,ISNULL(((R.ImpostaVB/100) * I.PercIvaACosto),0))))   ");
                sb.AppendFormat("FROM {0} R INNER JOIN STDIva I ON R.CodIva = I.CodIva ", detailTable);
                sb.Append("WHERE R.IdDoc = @idDoc AND LinkMovimentoANACdc = TMovCdc.IdMovCdc) * ");
                sb.Append("CASE WHEN TMovCdc.TipoRipartizione = 0 THEN 1 ELSE -1 END, ");
            }

            sb.Append("TMovCdc.MovimentoManuale ");
            sb.Append("FROM ANAMovCdcTesta TMovCdc ");
            sb.Append("LEFT JOIN STDPianoDeiConti PDC ON (TMovCdc.CODconto = PDC.CodConto) ");
            sb.AppendFormat("WHERE TMovCdc.IdMovCdc IN (SELECT LinkMovimentoANACdc FROM {0} WHERE IdDoc = @idDoc AND IsNull(LinkMovimentoANACdc, 0) > 0) ", detailTable);

            // When onlyBrowsing is false, only manual movements are read, so automatic ones can be
            // regenerated instead of loaded.
            if (!onlyBrowsing)
            {
                sb.Append("AND TMovCdc.MovimentoManuale <> 0 ");
            }

            string sql = this.Customize_Read_Documento_Testa_Sql(sb.ToString());
            return DataDBFactory.DBCreate().ExecuteRead<List<TestaMovimentoAnaliticoCdcCollegatoEntity>>(sql, dataParameters);
        }

        protected virtual List<TestaMovimentoAnaliticoCdcCollegatoEntity> Read_Spese_Documento_Teste(int idDocumento, TipoFamigliaDocumento tipoFamiglia, RiferimentoLinkMovSpeseCdcEntity riferimentoLinkMovSpeseCdcEntity, bool onlyBrowsing)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));

            var sb = new StringBuilder();

            sb.Append(GetSqlSpesa(TipoSpesa.Accessorie, tipoFamiglia, dataParameters, riferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseAccCdc, onlyBrowsing));
            sb.Append("UNION ");

            sb.Append(GetSqlSpesa(TipoSpesa.Bolli, tipoFamiglia, dataParameters, riferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseBolliCdc, onlyBrowsing));
            sb.Append("UNION ");

            sb.Append(GetSqlSpesa(TipoSpesa.Imballo, tipoFamiglia, dataParameters, riferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseImballoCdc, onlyBrowsing));
            sb.Append("UNION ");

            sb.Append(GetSqlSpesa(TipoSpesa.Incasso, tipoFamiglia, dataParameters, riferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseIncassoCdc, onlyBrowsing));
            sb.Append("UNION ");

            sb.Append(GetSqlSpesa(TipoSpesa.Spedizione, tipoFamiglia, dataParameters, riferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseSpedCdc, onlyBrowsing));
            sb.Append("UNION ");

            sb.Append(GetSqlSpesa(TipoSpesa.Varie, tipoFamiglia, dataParameters, riferimentoLinkMovSpeseCdcEntity.LinkMovimentoANASpeseVarieCdc, onlyBrowsing));

            string sql = this.Customize_Read_Spese_Documento_Teste_Sql(sb.ToString());

            return DataDBFactory.DBCreate().ExecuteRead<List<TestaMovimentoAnaliticoCdcCollegatoEntity>>(sql, dataParameters);

        }

        private string GetSqlSpesa(TipoSpesa tipoSpesa, TipoFamigliaDocumento tipoFamiglia, DataParameters dataParameters, int linkMovimento, bool onlyBrowsing)
        {
            string sqlTipoSpesa = null;
            string sqlLinkMovimento = null;
            string sqlValoriRiga = null;

            switch (tipoSpesa)
            {
                case TipoSpesa.Accessorie:
                    sqlLinkMovimento = "@LinkMovimentoANASpeseAccCdc";
                    sqlTipoSpesa = "@TipoSpeseAccCdc";
                    sqlValoriRiga = "SpeseAccVB";
                    break;
                case TipoSpesa.Bolli:
                    sqlLinkMovimento = "@LinkMovimentoANASpeseBolliCdc";
                    sqlTipoSpesa = "@TipoSpeseBolliCdc";
                    sqlValoriRiga = "SpeseBolliVB";
                    break;
                case TipoSpesa.Imballo:
                    sqlLinkMovimento = "@LinkMovimentoANASpeseImballoCdc";
                    sqlTipoSpesa = "@TipoSpeseImballoCdc";
                    sqlValoriRiga = "SpeseImballoVB";
                    break;
                case TipoSpesa.Incasso:
                    sqlLinkMovimento = "@LinkMovimentoANASpeseIncassoCdc";
                    sqlTipoSpesa = "@TipoSpeseIncassoCdc";
                    sqlValoriRiga = "SpeseIncassoVB";
                    break;
                case TipoSpesa.Spedizione:
                    sqlLinkMovimento = "@LinkMovimentoANASpeseSpedCdc";
                    sqlTipoSpesa = "@TipoSpeseSpedCdc";
                    sqlValoriRiga = "SpeseSpedVB";
                    break;
                case TipoSpesa.Varie:
                    sqlLinkMovimento = "@LinkMovimentoANASpeseVarieCdc";
                    sqlTipoSpesa = "@TipoSpeseVarieCdc";
                    sqlValoriRiga = "SpeseVarieVB";
                    break;
            }

            // The parameters are added before the SQL is built, so a second call for the same type
            // would add duplicate names. Read_Spese_Documento_Teste calls it once per type.
            dataParameters.Add(new DataParameter(sqlLinkMovimento, DataType.Int, linkMovimento));
            dataParameters.Add(new DataParameter(sqlTipoSpesa, DataType.Int, tipoSpesa));

            string cda = tipoFamiglia == TipoFamigliaDocumento.CicloAttivo || tipoFamiglia == TipoFamigliaDocumento.DocInterno ? "ATTDocCoda" : "PASDocCoda";
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT TMovCdc.IdMovCdc, TMovCdc.TipoRipartizione, TMovCdc.DataComp, TMovCdc.DataReg, TMovCdc.NrReg, TMovCdc.CodRiparto, TMovCdc.Commento, ");
            sb.Append("TMovCdc.TipoDocumento, TMovcdc.IdDoc, TMovCdc.CODConto, PDC.Descrizione, SezioneBilancio = IsNull(PDC.SezioneBilancio, 2), TMovCdc.Classe, ");
            // TipoSpesa is selected as a parameter value, so each head comes back tagged with the
            // expense type of its branch. Prepare_Testa later copies that tag.
            sb.AppendFormat("TipoSpesa = {0}, ", sqlTipoSpesa);
            sb.AppendFormat("TotaleImportoVB = (SELECT IsNull({0},0) FROM {1} WHERE IdDoc = @idDocumento) * ", sqlValoriRiga, cda);

            if (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo || tipoFamiglia == TipoFamigliaDocumento.DocInterno)
            {
                sb.Append("CASE WHEN TMovCdc.TipoRipartizione = 0 THEN -1 ELSE 1 END, ");
            }
            else
            {
                sb.Append("CASE WHEN TMovCdc.TipoRipartizione = 0 THEN 1 ELSE -1 END, ");
            }

            sb.Append("TMovCdc.MovimentoManuale ");

            sb.Append("FROM ANAMovCdcTesta TMovCdc ");
            sb.Append("LEFT JOIN STDPianoDeiConti PDC ON (TMovCdc.CODconto = PDC.CodConto) ");
            sb.AppendFormat("WHERE TMovCdc.IdMovCdc = {0} ", sqlLinkMovimento);

            if (!onlyBrowsing)
            {
                sb.Append("AND TMovCdc.MovimentoManuale <> 0 ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Uses the same link filter and manual-only rule as Read_Documento_Teste, so the rows
        /// match the heads returned there.
        /// </summary>
        protected virtual List<RigaMovimentoAnaliticoCdcCollegatoEntity> Read_Documento_Righe(int idDocumento, TipoFamigliaDocumento tipoFamiglia, bool onlyBrowsing)
        {
            var dataParameters = new DataParameter("@idDoc", DataType.Int, idDocumento);
            var detailTable = (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo || tipoFamiglia == TipoFamigliaDocumento.DocInterno) ? "ATTDocRighe" : "PASDocRighe";
            var sb = new StringBuilder();

            sb.Append("SELECT RMovCdc.IdMovCdc, RMovCdc.IdRiga, RMovCdc.NrRiga, RMovcdc.CodCdc, RMovCdc.CodSottoCdc, RMovCdc.CodContoAnalitico, PDCA.Descrizione,  ");
            sb.Append("RMovCdc.CostoVB, RMovCdc.RicavoVB, RMovCdc.Commento, RMovCdc.CodLineaProdotto, RMovCdc.CodUnitaBusiness, RMovcdc.Percentuale ");
            sb.Append("FROM ANAMovCdcTesta TMovCdc ");
            sb.Append("INNER JOIN ANAMovCdcRighe RMovCdc ON (TMovCdc.IdMovCdc = RMovCdc.IdMovCdc) ");
            sb.Append("LEFT JOIN ANAPianoConti PDCA ON (RMovCdc.CodContoAnalitico = PDCA.CodConto) ");
            sb.AppendFormat("WHERE RMovCdc.IdMovCdc IN (SELECT LinkMovimentoANACdc FROM {0} WHERE IdDoc = @idDoc AND IsNull(LinkMovimentoANACdc, 0) > 0) ", detailTable);

            if (!onlyBrowsing)
            {
                sb.Append("AND TMovCdc.MovimentoManuale <> 0 ");
            }

            string sql = this.Customize_Read_Documento_Righe_Sql(sb.ToString());

            return DataDBFactory.DBCreate().ExecuteRead<List<RigaMovimentoAnaliticoCdcCollegatoEntity>>(sql, dataParameters);
        }

        /// <summary>
        /// Finds rows of every head referenced by any of the six link columns of the stored link
        /// row for the document and type. If no link row exists, no rows are returned.
        /// </summary>
        protected virtual List<RigaMovimentoAnaliticoCdcCollegatoEntity> Read_Spese_Documento_Righe(int idDocumento, TipologiaDocumento tipoDocumento, bool onlyBrowsing)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));
            dataParameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));

            var sb = new StringBuilder();

            sb.Append("SELECT RMovCdc.IdMovCdc, RMovCdc.IdRiga, RMovCdc.NrRiga, RMovcdc.CodCdc, RMovCdc.CodSottoCdc, RMovCdc.CodContoAnalitico, PDCA.Descrizione,  ");
            sb.Append("RMovCdc.CostoVB, RMovCdc.RicavoVB, RMovCdc.Commento, RMovCdc.CodLineaProdotto, RMovCdc.CodUnitaBusiness, RMovcdc.Percentuale ");
            sb.Append("FROM ANAMovCdcTesta TMovCdc ");
            sb.Append("INNER JOIN ANAMovCdcRighe RMovCdc ON (TMovCdc.IdMovCdc = RMovCdc.IdMovCdc) ");
            sb.Append("LEFT JOIN ANAPianoConti PDCA ON (RMovCdc.CodContoAnalitico = PDCA.CodConto) ");
            sb.Append("WHERE EXISTS (SELECT * FROM ANARifLinkMovSpeseCdc WHERE IDDoc = @idDocumento AND TipoDocumento = @tipoDocumento AND ( ");
            sb.Append("LinkMovimentoANASpeseAccCdc = RMovCdc.IdMovCdc OR ");
            sb.Append("LinkMovimentoANASpeseBolliCdc = RMovCdc.IdMovCdc OR ");
            sb.Append("LinkMovimentoANASpeseIncassoCdc = RMovCdc.IdMovCdc OR ");
            sb.Append("LinkMovimentoANASpeseSpedCdc = RMovCdc.IdMovCdc OR ");
            sb.Append("LinkMovimentoANASpeseImballoCdc = RMovCdc.IdMovCdc OR ");
            sb.Append("LinkMovimentoANASpeseVarieCdc = RMovCdc.IdMovCdc)) ");

            if (!onlyBrowsing)
            {
                sb.Append("AND TMovCdc.MovimentoManuale <> 0 ");
            }

            var sql = this.Customize_Read_Spese_Documento_Righe_Sql(sb.ToString());

            return DataDBFactory.DBCreate().ExecuteRead<List<RigaMovimentoAnaliticoCdcCollegatoEntity>>(sql, dataParameters);
        }

        /// <summary>
        /// Adds one CDC head to a prima nota for an amount on an account. It copies the allocation
        /// model of the first passed row's existing movement, creates one row per passed row, and
        /// replaces the prima nota's list with a new one that holds the previous heads and rows
        /// plus the new ones. When the model is not valid, the head is added with no rows and keeps
        /// the default split type.
        /// </summary>
        public void AddMovimentoAnaliticoCDC(PrimaNotaContabileDefEntity primaNota, decimal importo, string conto, IEnumerable<RigaMovimentoAnaliticoCdcCollegatoEntity> rigaCliFor, int idRiga, SezioneBilancio sezioneBilancio)
        {
            List<TestaMovimentoAnaliticoCdcCollegatoEntity> teste = new List<TestaMovimentoAnaliticoCdcCollegatoEntity>();
            List<RigaMovimentoAnaliticoCdcCollegatoEntity> righe = new List<RigaMovimentoAnaliticoCdcCollegatoEntity>();
            int maxRelation = 1;

            if (primaNota.GetMovimentiAnaliticiCDC() != null)
            {
                teste = primaNota.GetMovimentiAnaliticiCDC().Master.ToList();
                righe = primaNota.GetMovimentiAnaliticiCDC().UnfilteredSlave.ToList();
                // Numbering continues after the highest existing relation. Example: heads 1, 2 and
                // 3 give the new head 4. With no current list, the new head is 1.
                maxRelation = primaNota.GetMovimentiAnaliticiCDC().Master.Max(t => t.IdRelation) + 1;
            }

            TestaMovimentoAnaliticoCdcCollegatoEntity testaMovimento = new TestaMovimentoAnaliticoCdcCollegatoEntity();

            testaMovimento.IdDoc = primaNota.IdPrimaNota;
            testaMovimento.IdRelation = maxRelation;
            testaMovimento.TipoDocumento = primaNota.TipoDocumento;
            testaMovimento.DataRegistrazione = primaNota.DataRegistrazione;
            testaMovimento.DataCompetenza = primaNota.DataCompetenzaContabile;
            testaMovimento.TotaleImportoVB = importo;
            testaMovimento.CodContoContabile = conto;
            testaMovimento.MovimentoVB = importo;
            testaMovimento.IdRigaContabile = idRiga;

            // The allocation code is read again from the database through the first row's
            // IdMovCDC, not taken from the in-memory head.
            ModelloDiRiparto modelloRiparto = this.GetModelloRiparto(rigaCliFor.FirstOrDefault().IdMovCDC);

            if (modelloRiparto.IsValid)
            {
                testaMovimento.CodiceModelloRiparto = modelloRiparto.CodRiparto;
                testaMovimento.TipoRipartizione = modelloRiparto.TipoRipartizione;
                // Any split type other than Costo negates both totals. Example: 50 on a revenue
                // model becomes -50, and the rows built below inherit that sign.
                if (testaMovimento.TipoRipartizione != TipoRipartoAnalitico.Costo)
                {
                    testaMovimento.TotaleImportoVB *= -1;
                    testaMovimento.MovimentoVB *= -1;
                }

                foreach (var r in rigaCliFor)
                {
                    righe.Add(
                        this.GetRigaMovimento(testaMovimento, r.CodiceCDC, r.CodSottoCdc,
                            r.ContoAnalitico, r.Percentuale, primaNota.Impostazioni.ForzaContoAnaliticoSeNonValorizzatoCdc, primaNota.Impostazioni.TipoPianoContiAnalitica));
                }
            }

            teste.Add(testaMovimento);

            primaNota.SetMovimentiAnaliticiCDC(new ObservableList1N<TestaMovimentoAnaliticoCdcCollegatoEntity, RigaMovimentoAnaliticoCdcCollegatoEntity>(teste, righe, new PropertyRelation("IdRelation", "IdRelation", DataType.Int)));
        }

        /// <summary>
        /// Reads the allocation code stored on a head and resolves it through AlbeTor. Callers
        /// check IsValid before using the model.
        /// </summary>
        private ModelloDiRiparto GetModelloRiparto(int idMovCDC)
        {
            string sql = "select CodRiparto from ANAMovCdcTesta where IdMovCdc = @idMovCDC ";
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@idMovCDC", DataType.Int, idMovCDC));
            string codRiparto = DataDBFactory.DBCreate().ExecuteScalar<string>(sql, parameters);

            return AlbeTorCommon.GetModelloDiRiparto(AlbeTor, codRiparto);
        }

        /// <summary>
        /// Builds a single row worth the given percentage of the head's MovimentoVB. IdRiga and
        /// NumeroRiga are always 1. A percentage of 0 is treated as 100. Example: a revenue head at
        /// -200 with 25% gives RicavoVB -50. Split types other than Costo and Ricavo leave both
        /// amounts at zero.
        /// </summary>
        private RigaMovimentoAnaliticoCdcCollegatoEntity GetRigaMovimento
        (
            TestaMovimentoAnaliticoCdcCollegatoEntity testa,
            string centroDiCosto,
            string sottocentro,
            string contoAnaliticoCdc,
            decimal percentuale,
            bool forzaContoContabile,
            TipoContoAnalitico tipoPianoConti
        )
        {
            RigaMovimentoAnaliticoCdcCollegatoEntity riga = new RigaMovimentoAnaliticoCdcCollegatoEntity();

            riga.IdRelation = testa.IdRelation;
            riga.IdRiga = 1;
            riga.NumeroRiga = 1;
            riga.CodiceCDC = centroDiCosto;
            riga.CodSottoCdc = sottocentro;
            riga.ContoAnalitico = contoAnaliticoCdc;
            riga.Percentuale = percentuale == 0 ? 100 : percentuale;

            switch (testa.TipoRipartizione)
            {
                case TipoRipartoAnalitico.Costo:
                    riga.CostoVB = (testa.MovimentoVB * riga.Percentuale) / 100;
                    break;
                case TipoRipartoAnalitico.Ricavo:
                    riga.RicavoVB = (testa.MovimentoVB * riga.Percentuale) / 100;
                    break;
            }

            riga.DataCompetenza = testa.DataCompetenza;

            return riga;
        }

        /// <summary>
        /// Copies a linked head into the movement entity. Null dates on the head fall back to the
        /// document dates. The head's account, split type, model code, comment, manual flag, row
        /// ids and expense tag are carried over. When numbering is still to be assigned, it
        /// resolves the class and the registration number, and last it calls the customization
        /// hook.
        /// </summary>
        private void Prepare_Testa
        (
            MovimentiCentriDiCostoCollegatiEntity movimentoCentroDiCostoCollegatoEntity,
            TestaMovimentoAnaliticoCdcCollegatoEntity testaMovimentoAnaliticoCdcCollegato,
            int idDoc,
            DateTime dataRegistrazione,
            DateTime dataCompetenza,
            TipologiaDocumento tipoDocumento,
            string classeDefaultMovimentoCDC)
        {
            movimentoCentroDiCostoCollegatoEntity.IdDocumento = testaMovimentoAnaliticoCdcCollegato.IdMovCDC;
            movimentoCentroDiCostoCollegatoEntity.IdDocCollegato = idDoc;
            // Only the three accounting-entry types keep the accounting row id; operational
            // documents store -1.
            movimentoCentroDiCostoCollegatoEntity.IdRigaContabile =
                (tipoDocumento == TipologiaDocumento.PrimaNotaDefinitiva || tipoDocumento == TipologiaDocumento.ScontrinoDiretto || tipoDocumento == TipologiaDocumento.CostiCapitalizzati)
                    ? testaMovimentoAnaliticoCdcCollegato.IdRigaContabile
                    : -1;
            movimentoCentroDiCostoCollegatoEntity.CodContoContabile = testaMovimentoAnaliticoCdcCollegato.CodContoContabile;
            movimentoCentroDiCostoCollegatoEntity.DataRegistrazione = testaMovimentoAnaliticoCdcCollegato.DataRegistrazione.IsNullDate() ? dataRegistrazione : testaMovimentoAnaliticoCdcCollegato.DataRegistrazione;
            movimentoCentroDiCostoCollegatoEntity.DataCompetenza = testaMovimentoAnaliticoCdcCollegato.DataCompetenza.IsNullDate() ? dataCompetenza : testaMovimentoAnaliticoCdcCollegato.DataCompetenza;
            movimentoCentroDiCostoCollegatoEntity.TipoRipartizione = testaMovimentoAnaliticoCdcCollegato.TipoRipartizione;
            movimentoCentroDiCostoCollegatoEntity.CodRiparto = testaMovimentoAnaliticoCdcCollegato.CodiceModelloRiparto;
            movimentoCentroDiCostoCollegatoEntity.Commento = testaMovimentoAnaliticoCdcCollegato.Commento;
            movimentoCentroDiCostoCollegatoEntity.TipoDocumentoCollegato = tipoDocumento;
            movimentoCentroDiCostoCollegatoEntity.TipologiaMovimento = TipoMovimentoAnalitico.CDC;
            movimentoCentroDiCostoCollegatoEntity.MovimentoManuale = testaMovimentoAnaliticoCdcCollegato.MovimentoManuale;
            movimentoCentroDiCostoCollegatoEntity.IdRigheDoc = testaMovimentoAnaliticoCdcCollegato.IdRigheDoc;
            movimentoCentroDiCostoCollegatoEntity.TipoSpesa = testaMovimentoAnaliticoCdcCollegato.TipoSpesa;

            //Sovrascrivo la classe impostata in precedenza da tipologia di documento se necessario (vale solo per la prima nota a mano)
            if (movimentoCentroDiCostoCollegatoEntity.NumerazioneDaAssegnare)
            {
                // A blank argument selects the company default class. Either way, the entity's
                // class is overwritten in this branch, unlike the unlinked overload, which keeps a
                // class already set.
                if (string.IsNullOrWhiteSpace(classeDefaultMovimentoCDC))
                {
                    movimentoCentroDiCostoCollegatoEntity.Classe = ParametriAziendaAnalitica.ClasseDefaultMovimentiCDC;
                }
                else
                {
                    movimentoCentroDiCostoCollegatoEntity.Classe = classeDefaultMovimentoCDC;
                }

                if (!string.IsNullOrWhiteSpace(movimentoCentroDiCostoCollegatoEntity.Classe))
                {
                    // The numbering lookup uses the DataRegistrazione resolved above, so a head
                    // with a null date is numbered by the document date. NumeroRegistrazione
                    // changes only when a valid numbering comes back.
                    NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, movimentoCentroDiCostoCollegatoEntity.TipoDocumento, movimentoCentroDiCostoCollegatoEntity.DataRegistrazione, movimentoCentroDiCostoCollegatoEntity.TipoFamiglia, movimentoCentroDiCostoCollegatoEntity.TipoRegistro, movimentoCentroDiCostoCollegatoEntity.Classe);
                    if (numerazioneDocumento.IsValid)
                    {
                        movimentoCentroDiCostoCollegatoEntity.NumeroRegistrazione = numerazioneDocumento.UltimoNumero;
                    }
                }
            }

            // The hook runs after every field is set, so customizations see the final head values.
            Customize_Prepare_Testa(movimentoCentroDiCostoCollegatoEntity);
        }

        /// <summary>
        /// Appends one new movement row per source row, created through
        /// RigheMovimentoAnalitico.CreateRow. Rows already on the entity are left in place, so
        /// calling this twice would duplicate them.
        /// </summary>
        private void Prepare_Righe(MovimentiCentriDiCostoCollegatiEntity movimentoCentroDiCostoCollegatoEntity,
            IEnumerable<RigaMovimentoAnaliticoCdcCollegatoEntity> righeMovimentoAnaliticoCdcCollegato)
        {
            //Preparo le righe singole dei movimenti identificate da IdRiga
            foreach (RigaMovimentoAnaliticoCdcCollegatoEntity r in righeMovimentoAnaliticoCdcCollegato)
            {
                RigaMovimentoAnaliticoCentroDiCosto rigaMovimento = movimentoCentroDiCostoCollegatoEntity.RigheMovimentoAnalitico.CreateRow();
                rigaMovimento.CodContoAnalitico = r.ContoAnalitico;
                rigaMovimento.CodiceCDC = r.CodiceCDC;
                rigaMovimento.CodLineaProdotto = r.CodLineaProdotto;
                rigaMovimento.CodUnitaBusiness = r.CodUnitaBusiness;
                rigaMovimento.Commento = r.Commento;
                rigaMovimento.CostoVB = r.CostoVB;
                rigaMovimento.IdMovimentoAnalitico = r.IdMovCDC;
                rigaMovimento.IdRiga = r.IdRiga;
                rigaMovimento.NrRiga = r.NumeroRiga;
                rigaMovimento.Percentuale = r.Percentuale;
                rigaMovimento.RicavoVB = r.RicavoVB;
                rigaMovimento.SottoCDC = r.CodSottoCdc;
                rigaMovimento.Rettifica = r.Rettifica;
                rigaMovimento.DataCompetenza = movimentoCentroDiCostoCollegatoEntity.DataCompetenza;
                // The hook runs before CodCausaleAnalitica is copied, so any value a customization
                // puts in that field is overwritten by the source row.
                Customize_Prepare_Righe(rigaMovimento, r);
                rigaMovimento.CodCausaleAnalitica = r.CausaleAnalitica;

                movimentoCentroDiCostoCollegatoEntity.RigheMovimentoAnalitico.Add(rigaMovimento);
            }
        }

        /// <summary>
        /// Unlinked head for phase progress. It is always a cost split, with both dates equal to
        /// the progress date and a fixed comment. Class and number are assigned only when the class
        /// is blank and numbering is pending, and then only from the company default.
        /// </summary>
        private void Prepare_Testa(MovimentiCentriDiCostoScollegatiEntity movimentiCentriDiCostoScollegatiEntity, int idMovCdc, int idFeedBack, TipoMovimentoAnalitico tipoMovimentoAnalitico, DateTime data)
        {
            movimentiCentriDiCostoScollegatiEntity.IdDocumento = idMovCdc;
            movimentiCentriDiCostoScollegatiEntity.IdDocCollegato = idFeedBack;
            movimentiCentriDiCostoScollegatiEntity.DataRegistrazione = data;
            movimentiCentriDiCostoScollegatiEntity.DataCompetenza = data;
            movimentiCentriDiCostoScollegatiEntity.TipoRipartizione = TipoRipartoAnalitico.Costo;
            movimentiCentriDiCostoScollegatiEntity.Commento = "Movimento Analitico da Avanzamento Fasi";
            movimentiCentriDiCostoScollegatiEntity.TipoDocumentoCollegato = TipologiaDocumento.AvanzamentoFeedBack;
            movimentiCentriDiCostoScollegatiEntity.TipologiaMovimento = tipoMovimentoAnalitico;

            if (string.IsNullOrWhiteSpace(movimentiCentriDiCostoScollegatiEntity.Classe) && movimentiCentriDiCostoScollegatiEntity.NumerazioneDaAssegnare)
            {
                movimentiCentriDiCostoScollegatiEntity.Classe = ParametriAziendaAnalitica.ClasseDefaultMovimentiCDC;
                if (!string.IsNullOrWhiteSpace(movimentiCentriDiCostoScollegatiEntity.Classe))
                {
                    NumerazioneDocumento numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, movimentiCentriDiCostoScollegatiEntity.TipoDocumento, movimentiCentriDiCostoScollegatiEntity.DataRegistrazione, movimentiCentriDiCostoScollegatiEntity.TipoFamiglia, movimentiCentriDiCostoScollegatiEntity.TipoRegistro, movimentiCentriDiCostoScollegatiEntity.Classe);
                    if (numerazioneDocumento.IsValid)
                    {
                        movimentiCentriDiCostoScollegatiEntity.NumeroRegistrazione = numerazioneDocumento.UltimoNumero;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the single row of a progress movement: 100%, IdRiga 1, the phase code, time and
        /// quantity. Line of product and business unit are set when the company manages them. Costs
        /// and centres come from the branch for the movement type, and the analytic account is then
        /// resolved from the collected codes. Types not listed in the switch get no cost or centre.
        /// </summary>
        private void Prepare_Riga(MovimentiCentriDiCostoScollegatiEntity movimentiCentriDiCostoScollegatiEntity, AvanzamentoFasiEntity avanzamentoFasiEntity, RigaFaseOrdineProduzione rigaFaseOrdineProduzione, TipoMovimentoAnalitico tipoMovimentoAnalitico, Tabelle.CentroLavoro centroLavoro)
        {
            RigaMovimentoAnaliticoCentroDiCosto rigaMovimentoAnaliticoCentroDiCosto = movimentiCentriDiCostoScollegatiEntity.RigheMovimentoAnalitico.CreateRow();

            rigaMovimentoAnaliticoCentroDiCosto.IdMovimentoAnalitico = movimentiCentriDiCostoScollegatiEntity.IdDocumento;
            rigaMovimentoAnaliticoCentroDiCosto.IdRiga = 1;
            rigaMovimentoAnaliticoCentroDiCosto.NrRiga = 1;
            rigaMovimentoAnaliticoCentroDiCosto.Percentuale = 100;
            rigaMovimentoAnaliticoCentroDiCosto.AnagraficaLavorazioni = rigaFaseOrdineProduzione.CodiceFase;
            rigaMovimentoAnaliticoCentroDiCosto.Ore = avanzamentoFasiEntity.TempoLavorazione;
            rigaMovimentoAnaliticoCentroDiCosto.Quantita = avanzamentoFasiEntity.Qta;
            rigaMovimentoAnaliticoCentroDiCosto.CodUnitaMisura = rigaFaseOrdineProduzione.UnitaMisura;

            if (ParametriAziendaAnalitica.GestisciLineaProdotto)
            {
                rigaMovimentoAnaliticoCentroDiCosto.CodLineaProdotto = ParametriAziendaAnalitica.CodLineaProdotto;
            }
            if (ParametriAziendaAnalitica.GestisciUnitaBusiness)
            {
                rigaMovimentoAnaliticoCentroDiCosto.CodUnitaBusiness = ParametriAziendaAnalitica.CodUnitaBusiness;
            }

            switch (tipoMovimentoAnalitico)
            {
                default:
                    break;

                case TipoMovimentoAnalitico.LavorazioneInterna:
                    AnagraficaFasiInterne anagraficaFasiInterne = AlbeTorAnagrafica.GetAnagraficaFasiInterne(this.AlbeTor, rigaMovimentoAnaliticoCentroDiCosto.AnagraficaLavorazioni);

                    //Recupero il Centro di Lavoro in MovCdc per i documenti analitici
                    rigaMovimentoAnaliticoCentroDiCosto.CentroLavoro = centroLavoro.Centro;
                    rigaMovimentoAnaliticoCentroDiCosto.CodiceCDC = centroLavoro.CentroDiCosto;
                    rigaMovimentoAnaliticoCentroDiCosto.SottoCDC = centroLavoro.Sottocentro;
                    // The row type picks the plain machining code or the setup code of the
                    // internal phase.
                    rigaMovimentoAnaliticoCentroDiCosto.LavorazioneInterna = rigaFaseOrdineProduzione.TipoRiga == TipoFaseProduzione.Interna ? anagraficaFasiInterne.LavorazioneInterna : anagraficaFasiInterne.LavorazioneInternaAttrezzaggio;
                    rigaMovimentoAnaliticoCentroDiCosto.Macchina = avanzamentoFasiEntity.CodMacchina;

                    Macchinario macchinario = AlbeTorTabelle.GetMacchinario(this.AlbeTor, avanzamentoFasiEntity.CodMacchina);
                    rigaMovimentoAnaliticoCentroDiCosto.CostoUnitario = macchinario.CostoLavorazione;

                    bool costiOrari = rigaFaseOrdineProduzione.TipoRiga == TipoFaseProduzione.Interna ? anagraficaFasiInterne.CostiOrari : anagraficaFasiInterne.CostiOrariAttrezzaggio;
                    decimal costo = rigaFaseOrdineProduzione.TipoRiga == TipoFaseProduzione.Interna ? macchinario.CostoLavorazione : macchinario.CostoAttrezzaggio;

                    if (costiOrari)
                    {
                        // Hourly costing divides the time by 3600. Example: a rate of 40 with 5400
                        // as TempoLavorazione gives 40 × 1.5 = 60. Without hourly costing, the
                        // rate is the whole cost.
                        rigaMovimentoAnaliticoCentroDiCosto.CostoVB = costo * ((decimal)avanzamentoFasiEntity.TempoLavorazione / (decimal)3600);
                    }
                    else
                    {
                        rigaMovimentoAnaliticoCentroDiCosto.CostoVB = costo;
                    }

                    break;

                case TipoMovimentoAnalitico.Manodopera:
                case TipoMovimentoAnalitico.ManodoperaIndiretta:

                    anagraficaFasiInterne = AlbeTorAnagrafica.GetAnagraficaFasiInterne(this.AlbeTor, rigaMovimentoAnaliticoCentroDiCosto.AnagraficaLavorazioni);

                    //Recupero il Centro di Lavoro in MovCdc per i documenti analitici
                    rigaMovimentoAnaliticoCentroDiCosto.CentroLavoro = centroLavoro.Centro;
                    rigaMovimentoAnaliticoCentroDiCosto.CodiceCDC = centroLavoro.CentroDiCosto;
                    rigaMovimentoAnaliticoCentroDiCosto.SottoCDC = centroLavoro.Sottocentro;
                    rigaMovimentoAnaliticoCentroDiCosto.LavorazioneInterna = rigaFaseOrdineProduzione.TipoRiga == TipoFaseProduzione.Interna ? anagraficaFasiInterne.LavorazioneInterna : anagraficaFasiInterne.LavorazioneInternaAttrezzaggio;
                    rigaMovimentoAnaliticoCentroDiCosto.Operaio = avanzamentoFasiEntity.CodOperaio;

                    Personale personale = AlbeTorAnagrafica.GetPersonale(this.AlbeTor, avanzamentoFasiEntity.CodOperaio);
                    rigaMovimentoAnaliticoCentroDiCosto.CostoUnitario = personale.CostoManodopera;
                    rigaMovimentoAnaliticoCentroDiCosto.Ruolo = personale.Ruolo;

                    costiOrari = rigaFaseOrdineProduzione.TipoRiga == TipoFaseProduzione.Interna ? anagraficaFasiInterne.CostiOrari : anagraficaFasiInterne.CostiOrariAttrezzaggio;
                    if (costiOrari)
                    {
                        // Same rule with the worker's labour cost. Example: a rate of 30 with 1800
                        // gives 15.
                        rigaMovimentoAnaliticoCentroDiCosto.CostoVB = personale.CostoManodopera * ((decimal)avanzamentoFasiEntity.TempoLavorazione / (decimal)3600);
                    }
                    else
                    {
                        rigaMovimentoAnaliticoCentroDiCosto.CostoVB = personale.CostoManodopera;
                    }

                    break;

                case TipoMovimentoAnalitico.LavorazioneEsterna:

                    AnagraficaFasi anagraficaFasi = AlbeTorAnagrafica.GetAnagraficaFasi(this.AlbeTor, rigaMovimentoAnaliticoCentroDiCosto.AnagraficaLavorazioni);

                    // External work is costed as unit cost times progressed quantity. Example:
                    // 2.50 × 40 = 100.
                    rigaMovimentoAnaliticoCentroDiCosto.CostoVB = rigaFaseOrdineProduzione.CostoUnitario * avanzamentoFasiEntity.Qta;

                    rigaMovimentoAnaliticoCentroDiCosto.LavorazioneEsterna = anagraficaFasi.LavorazioneEsterna;

                    //Recupero il CDC dal prodotto
                    LavorazioniAnalitiche lavAnalitiche = AlbeTorAnalitica.GetLavorazioniAnalitiche(this.AlbeTor, this.GetCodiceFase(avanzamentoFasiEntity.IdDocLink, avanzamentoFasiEntity.IdRigaLink), TipoArticolo.ProdottoFinito);
                    rigaMovimentoAnaliticoCentroDiCosto.CodiceCDC = lavAnalitiche.CentroDiCostoLavEst;
                    rigaMovimentoAnaliticoCentroDiCosto.SottoCDC = lavAnalitiche.SottocentroLavEst;
                    if (string.IsNullOrWhiteSpace(rigaMovimentoAnaliticoCentroDiCosto.CodiceCDC))
                    {
                        ProdottiLavorazioni prodotti = AlbeTorCommon.GetProdottiLavorazioni(this.AlbeTor, rigaMovimentoAnaliticoCentroDiCosto.AnagraficaLavorazioni);
                        rigaMovimentoAnaliticoCentroDiCosto.CodiceCDC = prodotti.CentroDiCostoAcq;
                        rigaMovimentoAnaliticoCentroDiCosto.SottoCDC = prodotti.SottoCentroDiCostoAcq;
                    }

                    //Recupero il CDC dalla semilavorazione
                    if (string.IsNullOrWhiteSpace(rigaMovimentoAnaliticoCentroDiCosto.CodiceCDC) && !string.IsNullOrWhiteSpace(rigaMovimentoAnaliticoCentroDiCosto.LavorazioneEsterna))
                    {
                        LavorazioniAnalitiche lavAnaliticheLavorazione = AlbeTorAnalitica.GetLavorazioniAnalitiche(this.AlbeTor, rigaMovimentoAnaliticoCentroDiCosto.LavorazioneEsterna, TipoArticolo.Semilavorato);
                        rigaMovimentoAnaliticoCentroDiCosto.CodiceCDC = lavAnaliticheLavorazione.CentroDiCostoLavEst;
                        rigaMovimentoAnaliticoCentroDiCosto.SottoCDC = lavAnaliticheLavorazione.SottocentroLavEst;
                    }

                    rigaMovimentoAnaliticoCentroDiCosto.CostoUnitario = rigaFaseOrdineProduzione.CostoUnitario;
                    break;
            }

            // External work looks up the account by its external code. The other types use the
            // internal code together with the centre, machine, worker and role collected above;
            // for external work these stay unset.
            DefaultContoAnalitico conto = this.GetContoAnalitico(rigaMovimentoAnaliticoCentroDiCosto.CentroLavoro, tipoMovimentoAnalitico == TipoMovimentoAnalitico.LavorazioneEsterna ? rigaMovimentoAnaliticoCentroDiCosto.LavorazioneEsterna : rigaMovimentoAnaliticoCentroDiCosto.LavorazioneInterna, tipoMovimentoAnalitico, rigaMovimentoAnaliticoCentroDiCosto.AnagraficaLavorazioni, rigaMovimentoAnaliticoCentroDiCosto.Macchina, rigaMovimentoAnaliticoCentroDiCosto.Operaio, rigaMovimentoAnaliticoCentroDiCosto.Ruolo, TipoRipartoAnalitico.Costo);
            rigaMovimentoAnaliticoCentroDiCosto.CodContoAnalitico = conto.Conto;

            rigaMovimentoAnaliticoCentroDiCosto.DataCompetenza = movimentiCentriDiCostoScollegatiEntity.DataCompetenza;

            movimentiCentriDiCostoScollegatiEntity.RigheMovimentoAnalitico.Add(rigaMovimentoAnaliticoCentroDiCosto);
        }

        /// <summary>
        /// Table and id column depend on the kind: CDC heads or job-order heads. The result is true
        /// as soon as the document id and type pair has at least one movement.
        /// </summary>
        public bool CheckMovimentiGenerati(int idDocumentoCollegato, TipologiaDocumento tipoDocumentoCollegato, TipoMovimentazioneAnalitica tipoMovAnalitica)
        {
            string query = string.Format("SELECT {0} FROM {1} WHERE IdDoc = @IdDoc and TipoDocumento = @TipoDocumento",
                (tipoMovAnalitica == TipoMovimentazioneAnalitica.CDC ? "IdMovCdc" : "IdMovCommessa"),
                (tipoMovAnalitica == TipoMovimentazioneAnalitica.CDC ? "ANAMovCdcTesta" : "ANAMovCommessaTeste")
            );
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IdDoc", DataType.Int, idDocumentoCollegato));
            parameters.Add(new DataParameter("@TipoDocumento", DataType.Int, tipoDocumentoCollegato));

            DataTable dt = new DataTable();
            DataDBFactory.DBCreate().ExecuteRead(dt, query, parameters);

            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// Returns an empty string when the production row has no phase record, so the lookup in
        /// Prepare_Riga runs with an empty code.
        /// </summary>
        private string GetCodiceFase(int idDoc, int idRiga)
        {
            string result = "";

            DataTable dt = new DataTable();
            DataDB db = DataDBFactory.DBCreate();

            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("IdDoc", DataType.Int, idDoc));
            parameters.Add(new DataParameter("IdRiga", DataType.Int, idRiga));

            db.ExecuteRead(dt, "SELECT CodFase FROM PRDDocFasi WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga", parameters);

            if (dt.Rows.Count > 0)
            {
                result = dt.Rows[0].GetField<string>("CodFase");
            }

            return result;
        }

        /// <summary>
        /// The accounting property's class wins. When it is blank, the family picks the sales or
        /// purchase document property. Magazzino returns an empty string, and other families repeat
        /// the accounting lookup. Prepare_PrimaNota passes Nessuno, so only the accounting property
        /// is ever consulted from there.
        /// </summary>
        private string GetClasseDefaultMovimentoCdc(TipoFamigliaDocumento tipoFamiglia, string proprieta)
        {
            string classe = AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor, proprieta).ClasseDefaultMovimentiCDC;

            if (string.IsNullOrWhiteSpace(classe))
            {
                switch (tipoFamiglia)
                {
                    case TipoFamigliaDocumento.CicloAttivo:
                        return ((ProprietaDocumentoOperativo)AlbeTorCommon.GetProprietaDocumentoVendita(this.AlbeTor, proprieta)).ClasseDefaultMovimentiCDC;

                    case TipoFamigliaDocumento.CicloPassivo:
                        return ((ProprietaDocumentoOperativo)AlbeTorCommon.GetProprietaDocumentoAcquisto(this.AlbeTor, proprieta)).ClasseDefaultMovimentiCDC;

                    case TipoFamigliaDocumento.DocInterno:
                        return ((ProprietaDocumentoOperativo)AlbeTorCommon.GetProprietaDocumentoVendita(this.AlbeTor, proprieta)).ClasseDefaultMovimentiCDC;

                    case TipoFamigliaDocumento.Magazzino:
                        return string.Empty;

                    default:
                        return AlbeTorCommon.GetProprietaDocumentoContabile(this.AlbeTor, proprieta).ClasseDefaultMovimentiCDC;
                }
            }

            return classe;

        }

        /// <summary>
        /// Rows whose link is NULL also fail the &lt;&gt; 0 comparison, so only rows with a real
        /// movement id are paired.
        /// </summary>
        private List<IdMovCdcToIdRiga> GetIdMovCdcToIdRiga(int idDocumento, TipoFamigliaDocumento tipoFamiglia)
        {
            DataParameter dataParameters = new DataParameter("@idDoc", DataType.Int, idDocumento);
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(@"SELECT LinkMovimentoANACdc, IdRiga 
                                 FROM {0} 
                                 WHERE IdDoc = @idDoc AND LinkMovimentoANACdc <> 0",
                                 (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo || tipoFamiglia == TipoFamigliaDocumento.DocInterno) ? "ATTDocRighe" : "PASDocRighe");
            return DataDBFactory.DBCreate().ExecuteRead<List<IdMovCdcToIdRiga>>(sb.ToString(), dataParameters);
        }

        /// <summary>
        /// Raccoglie il tipo di documento dell documento passato
        /// </summary>
        /// <param name="idDocumento"></param>
        /// <returns></returns>
        private TipologiaDocumento GetTipoDocumento(int idDocumento, TipoFamigliaDocumento tipoFamiglia)
        {
            DataParameter dataParameters = new DataParameter("@idDoc", DataType.Int, idDocumento);
            StringBuilder sb = new StringBuilder();
            DataTable dt = new DataTable();

            sb.AppendFormat(@"SELECT TipoDocumento 
                                 FROM {0} 
                                 WHERE IdDoc = @idDoc",
                                 (tipoFamiglia == TipoFamigliaDocumento.CicloAttivo || tipoFamiglia == TipoFamigliaDocumento.DocInterno) ? "ATTDocTeste" : "PASDocTeste");

            DataDBFactory.DBCreate().ExecuteRead(dt, sb.ToString(), dataParameters);

            if (dt.Rows.Count > 0)
            {
                return dt.Rows[0].GetField<TipologiaDocumento>("TipoDocumento");
            }

            // When no head row exists, the zero-valued enum is returned instead of throwing.
            return (TipologiaDocumento)0;
        }

        /// <summary>
        /// Raccoglie il totale indetraibile dalle righe del documento passato
        /// </summary>
        /// <param name="idDocumento"></param>
        /// <returns></returns>
        private decimal GetTotaleIndetraibileRighe(int idDocumento)
        {
            DataParameter dataParameters = new DataParameter("@idDoc", DataType.Int, idDocumento);
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat(@"SELECT SUM(dbo.STDArrotondaValore(2,2,ISNULL(((R.ImpostaVB/100) * I.PercIndetraibile),0)))
                                 FROM PASDocRighe R INNER JOIN STDIva I ON R.CodIva = I.CodIva  
                                 WHERE IdDoc = @idDoc  ");
            return DataDBFactory.DBCreate().ExecuteScalar<decimal>(sb.ToString(), dataParameters);
        }

        /// <summary>
        /// Raccoglie il totale indetraibiile eventualmente presente su un documento passivo
        /// </summary>
        /// <param name="idDocumento"></param>
        /// <returns></returns>
        private decimal GetTotaleIndetraibileDocumento(int idDocumento)
        {
            DataParameter dataParameters = new DataParameter("@idDoc", DataType.Int, idDocumento);
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat(@"SELECT IsNull(IndetraibileVB1,0) + IsNull(IndetraibileVB2,0) + IsNull(IndetraibileVB3,0) + IsNull(IndetraibileVB4,0) + IsNull(IndetraibileVB5,0) 
                                 FROM PASDocCoda 
                                 WHERE IdDoc = @idDoc ");
            return DataDBFactory.DBCreate().ExecuteScalar<decimal>(sb.ToString(), dataParameters);
        }

        /// <summary>
        /// Raccoglie l'ultimo conto della riga in ordine decrescente in base al codice conto che ha come condizione anche 
        /// di avere una percentuale indetraibile maggiore di 0
        /// </summary>
        /// <param name="idDocumento"></param>
        /// <returns></returns>
        private string GetUltimoContoIndetraibile(int idDocumento)
        {
            DataParameter dataParameters = new DataParameter("@idDoc", DataType.Int, idDocumento);
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat(@"SELECT TOP 1 R.CodConto
                                 FROM PASDocRighe R INNER JOIN STDIva I ON R.CodIva = I.CodIva  
                                 WHERE IdDoc = @idDoc AND LinkMovimentoANACdc <> 0 AND I.PercIndetraibile <> 0
                                 ORDER BY R.CodConto DESC ");
            return DataDBFactory.DBCreate().ExecuteScalar<string>(sb.ToString(), dataParameters);
        }

        /// <summary>
        /// Verifico se l'utimo conto è appartenente a un documento non cliente o fornitore, in questo caso ritorno false (
        /// poiché si devono calcolare le righe su più conti, e non sull'ultimo
        /// </summary>
        /// <param name="idDocumento"></param>
        ///  <param name="tipoFamiglia"></param>
        /// <returns></returns>
        private bool UltimoContoGeneraAnalitica(int idDocumento, TipoFamigliaDocumento tipoFamiglia)
        {
            DataParameter dataParameters = new DataParameter("@idDoc", DataType.Int, idDocumento);
            StringBuilder sb = new StringBuilder();

            try
            {
                sb.Append(@"SELECT TOP 1 GeneraMovCdc 
                           FROM {R} R LEFT JOIN STDPianoDeiConti P ON R.CodConto = P.CodConto
                           WHERE IdDoc = @idDoc 
                           ORDER BY R.CodConto DESC ");
                sb.Replace("{R}", tipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");

                return DataDBFactory.DBCreate().ExecuteScalar<bool>(sb.ToString(), dataParameters);
            }
            catch (Exception e)
            {
                // The exception is enriched, not replaced. The document id and family are encoded
                // as Base64 under the DebugData key, and the bare throw keeps the original stack
                // trace.
                StringBuilder strDebugInfo = new StringBuilder();

                strDebugInfo.AppendLine("Eccezione: " + e.Data?.ToString());
                strDebugInfo.AppendLine("IdDoc: " + idDocumento.ToString());
                strDebugInfo.AppendLine("TipoFamiglia: " + tipoFamiglia.ToString());

                e.Data.Add("DebugData", Convert.ToBase64String(Encoding.UTF8.GetBytes(strDebugInfo.ToString())));

                throw;
            }
        }

        /// <summary>
        /// Raccoglie l'importo di un documento utilizzando una colonna diversa in base al tipo di documento
        /// </summary>
        /// <param name="idDocumento"></param>
        /// <param name="tipoFamiglia"></param>
        /// <returns></returns>
        private decimal GetTotaleImponibileVB(int idDocumento, TipoFamigliaDocumento tipoFamiglia)
        {
            DataParameter dataParameters = new DataParameter("@idDoc", DataType.Int, idDocumento);
            StringBuilder sb = new StringBuilder();

            sb.Append(@"SELECT IsNull(TotImponibileVB,0) + IsNull(TotNonImpVB,0) - IsNull(TotImpSpeseCodaVB,0)
                                 FROM {T} 
                                 WHERE IdDoc = @idDoc ");
            sb.Replace("{T}", tipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");

            return DataDBFactory.DBCreate().ExecuteScalar<decimal>(sb.ToString(), dataParameters);
        }

        /// <summary>
        /// Raccoglie l'imponibile dalle righe del documento per poter eventualmente conteggiare il mancato movimentato nell'analitica
        /// </summary>
        /// <param name="idDocumento"></param>
        /// <param name="tipoFamiglia"></param>
        /// <returns></returns>
        private decimal GetTotaleImponibileRighe(int idDocumento, TipoFamigliaDocumento tipoFamiglia)
        {
            DataParameter dataParameters = new DataParameter("@idDoc", DataType.Int, idDocumento);
            StringBuilder sb = new StringBuilder();

            switch (tipoFamiglia)
            {
                case TipoFamigliaDocumento.CicloAttivo:
                    sb.Append(@"SELECT SUM(IsNull(ImportoNettoRigaVB,0))  - SUM(IsNull(ImportoConaiVB,0)) 
                                   FROM ATTDocRighe  
                                   WHERE IdDoc = @idDoc ");
                    break;

                case TipoFamigliaDocumento.CicloPassivo:
                    sb.Append(@"SELECT SUM(IsNull(ImportoNettoRigaVB,0))
                                   FROM PASDocRighe  
                                   WHERE IdDoc = @idDoc ");
                    break;
            }

            return DataDBFactory.DBCreate().ExecuteScalar<decimal>(sb.ToString(), dataParameters);
        }

    }
}
