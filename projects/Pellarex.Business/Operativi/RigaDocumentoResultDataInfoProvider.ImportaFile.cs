/*
 * Builds operational document lines from an import file. A data layer reads the file with a
 * schema, which is either composed for a default recalculation or loaded by name. The readable
 * rows are then either merged by their pricing key or copied one to one. Each row is written into
 * the shared parameter entity, together with movement details rebuilt from its matching raw rows,
 * so every per-line value must be set before CreateEDI produces the line. Lines are then adjusted
 * for the PRELIEVO_DA_LISTA and BOLLA_DI_LAVORO import types, and read errors end the output as
 * one invalid entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Vendite;
using Pellarex.Acquisti;
using Pellarex.CRM;
using Pellarex.Magazzino;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Operativi
{
    public partial class RigaDocumentoResultDataInfoProvider : EntityDataInfoProviderBase
    {

        /// <summary>
        /// Reads the file with the chosen import schema. Returns one result per imported line, each
        /// with its stock movement details, plus at most one invalid entry carrying the read
        /// errors.
        /// </summary>
        protected EntityDataInfoBase[] CreateEDIArrayPrivate(String entityName, RigaDocumentoOperativoParamEntity rigaDocumentoOperativoParamEntity)
        {
            // The parameter entity is kept in a field and rewritten for each imported line below.
            mRigaDocumentoOperativoParamEntity = rigaDocumentoOperativoParamEntity;
            //forzatura a False per bypassare l'output di Disponibile dell'engine di CreazioneRigaDocumento 
            mRigaDocumentoOperativoParamEntity.CalcolaDisponibile = false;

            // Starts as null and is always assigned by one of the two branches below. Every later
            // step reads its TipoFile or TipoFamiglia, from the choice of reader to the decision
            // to merge rows.
            var schemaImportazioneFile = default(SchemaImportazioneFile);
            // A default recalculation composes its own schema; otherwise the stored schema named
            // in SchemaImportazione is loaded. The same flag decides below whether rows are merged
            // and how a zero quantity is handled.
            if (rigaDocumentoOperativoParamEntity.RicalcoloDefaultDocumento)
            {
                // The composed schema takes the place of a stored one, so a recalculation never
                // reads the SchemaImportazione name on the parameter entity.
                schemaImportazioneFile = ComponiSchemaRicalcoloDefault();
            }
            else
            {
                                                // Looked up through AlbeTor by the name the caller
                                                // put in SchemaImportazione. The loaded schema is
                                                // handed to Init below, and its TipoFamiglia later
                                                // decides whether rows are merged and which extra
                                                // fields each line takes.
                                                schemaImportazioneFile = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, mRigaDocumentoOperativoParamEntity.SchemaImportazione);
            }

            #region Importa File
                        var importaFileDataLayer = CreateDataLayer<Common.ImportaFileDataLayer>("ImportaFileDataLayer");
            // Init receives the item name, the file, the chosen schema, the registry type and id,
            // the import type and the document date. It runs before either fill call below, and
            // those calls take only the document type.
            importaFileDataLayer.Init(mItemName, mRigaDocumentoOperativoParamEntity.File, schemaImportazioneFile, mRigaDocumentoOperativoParamEntity.TipoAnagrafica, mRigaDocumentoOperativoParamEntity.IdAnagrafica, mRigaDocumentoOperativoParamEntity.TipoImportazione, mRigaDocumentoOperativoParamEntity.DataDocumento);
            // Exactly one of the two fill branches assigns this. RigheImportate, RigheNonLette and
            // MessageList are all read from this single result afterwards, so both readers must
            // fill the same three collections.
            FileDaImportareResult fileDaImportareResult = null;
            // Only the XLS type uses the spreadsheet reader; every other file type goes through
            // FillFile.
            if (schemaImportazioneFile.TipoFile == TipoEstensioneFileImportazione.Xls)
            {
                // The spreadsheet reader returns rows of type RigaArticoloImportatoDocumenti, the
                // same row type the queries below select with OfType. Rows of any other type in
                // RigheImportate would be skipped silently by those queries.
                fileDaImportareResult = importaFileDataLayer.FillFileXLS<RigaArticoloImportatoDocumenti>(mRigaDocumentoOperativoParamEntity.TipoDocumento);
            }
            else
            {
                // The generic fill serves every TipoFile other than XLS with the same row type and
                // document type, so both branches feed identical code downstream.
                fileDaImportareResult = importaFileDataLayer.FillFile<RigaArticoloImportatoDocumenti>(mRigaDocumentoOperativoParamEntity.TipoDocumento);
            }
            #endregion

            // Imported lines are appended after whatever CreateEntityList returns.
            List<RigaDocumentoOperativoResult> rigaDocumentoOperativoResultList = (from RigaDocumentoOperativoResult item in CreateEntityList()
                                                                                   select item).ToList();
            /// Riga Articolo
            RigaDocumentoOperativoResult rigaDocumentoOperativoResult;
            // Rows are merged only for a plain import outside the OrdiniNCP and PackList families.
            // Rows equal on all twelve key fields become one row whose Quantita is the sum. For
            // example, two rows with the same code, price and discounts and quantities 3 and 2
            // give one row of 5. During a default recalculation, and for those two families, every
            // file row keeps its own line. The merged projection fills only the key fields and
            // Quantita; everything else on it stays at its default. Groups come out in the order
            // of each group's first row, so line order follows the file.
            var righeImportate = (!rigaDocumentoOperativoParamEntity.RicalcoloDefaultDocumento && schemaImportazioneFile.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.OrdiniNCP && schemaImportazioneFile.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.PackList) ? (from a in fileDaImportareResult.RigheImportate.OfType<RigaArticoloImportatoDocumenti>()
                                                                                                                                                                                                                                                     group a by new
                                                                                                                                                                                                                                                     {
                                                                                                                                                                                                                                                         // The key is an anonymous type, so two rows share a
                                                                                                                                                                                                                                                         // group only when every member compares equal under
                                                                                                                                                                                                                                                         // default equality. Strings such as Codice and
                                                                                                                                                                                                                                                         // Deposito compare ordinally and case-sensitively,
                                                                                                                                                                                                                                                         // so codes "A1" and "a1" stay on separate lines.
                                                                                                                                                                                                                                                         // Deposito is part of the key; Deposito1, Deposito2
                                                                                                                                                                                                                                                         // and the causali are not.
                                                                                                                                                                                                                                                         a.TipoRiga,
                                                                                                                                                                                                                                                         a.Codice,
                                                                                                                                                                                                                                                         a.Descrizione,
                                                                                                                                                                                                                                                         a.UnitaMisura,
                                                                                                                                                                                                                                                         a.Deposito,
                                                                                                                                                                                                                                                         a.ValoreUnitario,
                                                                                                                                                                                                                                                         a.Sconto1,
                                                                                                                                                                                                                                                         a.Sconto2,
                                                                                                                                                                                                                                                         a.Sconto3,
                                                                                                                                                                                                                                                         a.Sconto4,
                                                                                                                                                                                                                                                         a.ImportoSconto,
                                                                                                                                                                                                                                                         a.ScontoAValore
                                                                                                                                                                                                                                                     } into b
                                                                                                                                                                                                                                                     select new RigaArticoloImportatoDocumenti
                                                                                                                                                                                                                                                     {
                                                                                                                                                                                                                                                         // Every key field is equal across the group, so the
                                                                                                                                                                                                                                                         // first row stands for all of them; only Quantita is
                                                                                                                                                                                                                                                         // summed.
                                                                                                                                                                                                                                                         TipoRiga = b.First().TipoRiga,
                                                                                                                                                                                                                                                         Codice = b.First().Codice,
                                                                                                                                                                                                                                                         Descrizione = b.First().Descrizione,
                                                                                                                                                                                                                                                         UnitaMisura = b.First().UnitaMisura,
                                                                                                                                                                                                                                                         Deposito = b.First().Deposito,
                                                                                                                                                                                                                                                         Quantita = b.Sum(c => c.Quantita),
                                                                                                                                                                                                                                                         ValoreUnitario = b.First().ValoreUnitario,
                                                                                                                                                                                                                                                         Sconto1 = b.First().Sconto1,
                                                                                                                                                                                                                                                         Sconto2 = b.First().Sconto2,
                                                                                                                                                                                                                                                         Sconto3 = b.First().Sconto3,
                                                                                                                                                                                                                                                         Sconto4 = b.First().Sconto4,
                                                                                                                                                                                                                                                         ImportoSconto = b.First().ImportoSconto,
                                                                                                                                                                                                                                                         ScontoAValore = b.First().ScontoAValore
                                                                                                                                                                                                                                                     }) : from b in fileDaImportareResult.RigheImportate.OfType<RigaArticoloImportatoDocumenti>()
                                                                                                                                                                                                                                                          select new RigaArticoloImportatoDocumenti()
                                                                                                                                                                                                                                                          {
                                                                                                                                                                                                                                                              // Unmerged rows are copied one to one, including the
                                                                                                                                                                                                                                                              // per-row causali, deposits, accounting, logistics
                                                                                                                                                                                                                                                              // and NCP fields that the merged form does not fill.
                                                                                                                                                                                                                                                              TipoRiga = b.TipoRiga,
                                                                                                                                                                                                                                                              Codice = b.Codice,
                                                                                                                                                                                                                                                              Descrizione = b.Descrizione,
                                                                                                                                                                                                                                                              UnitaMisura = b.UnitaMisura,
                                                                                                                                                                                                                                                              Deposito = b.Deposito,
                                                                                                                                                                                                                                                              Quantita = b.Quantita,
                                                                                                                                                                                                                                                              ValoreUnitario = b.ValoreUnitario,
                                                                                                                                                                                                                                                              Sconto1 = b.Sconto1,
                                                                                                                                                                                                                                                              Sconto2 = b.Sconto2,
                                                                                                                                                                                                                                                              Sconto3 = b.Sconto3,
                                                                                                                                                                                                                                                              Sconto4 = b.Sconto4,
                                                                                                                                                                                                                                                              ImportoSconto = b.ImportoSconto,
                                                                                                                                                                                                                                                              ScontoAValore = b.ScontoAValore,
                                                                                                                                                                                                                                                              Causale1 = b.Causale1,
                                                                                                                                                                                                                                                              Deposito1 = b.Deposito1,
                                                                                                                                                                                                                                                              Causale2 = b.Causale2,
                                                                                                                                                                                                                                                              Deposito2 = b.Deposito2,
                                                                                                                                                                                                                                                              Iva = b.Iva,
                                                                                                                                                                                                                                                              ContoContabile = b.ContoContabile,
                                                                                                                                                                                                                                                              Commessa = b.Commessa,
                                                                                                                                                                                                                                                              Sottocommessa = b.Sottocommessa,
                                                                                                                                                                                                                                                              ModelloRiparto = b.ModelloRiparto,
                                                                                                                                                                                                                                                              CentroDiCosto = b.CentroDiCosto,
                                                                                                                                                                                                                                                              Sottocentro = b.Sottocentro,
                                                                                                                                                                                                                                                              Cubaggio = b.Cubaggio,
                                                                                                                                                                                                                                                              NumeroColli = b.NumeroColli,
                                                                                                                                                                                                                                                              PesoLordo = b.PesoLordo,
                                                                                                                                                                                                                                                              PesoNetto = b.PesoNetto,
                                                                                                                                                                                                                                                              DataPresConsegnaConfermata = b.DataPresConsegnaConfermata,
                                                                                                                                                                                                                                                              DataPresConsegnaRichiesta = b.DataPresConsegnaRichiesta,
                                                                                                                                                                                                                                                              IdRevisioneSemilavorato = b.IdRevisioneSemilavorato,
                                                                                                                                                                                                                                                              IdConfigurazione = b.IdConfigurazione,
                                                                                                                                                                                                                                                              Priorita = b.Priorita,
                                                                                                                                                                                                                                                              CampiNCPRiga = b.CampiNCPRiga,
                                                                                                                                                                                                                                                              CausaleAnalitica = b.CausaleAnalitica,
                                                                                                                                                                                                                                                              CodContoAnaliticoCOM = b.CodContoAnaliticoCOM,
                                                                                                                                                                                                                                                              CodContoAnaliticoCDC = b.CodContoAnaliticoCDC
                                                                                                                                                                                                                                                          };
            // The same parameter entity is reused for every line. Fields set below replace the
            // previous line's values. Any field not set in a given pass keeps whatever the
            // previous line or the caller left in it.
            foreach (var riga in righeImportate)
            {
                // Starts empty for every line. If no raw row passes the filter below, for example
                // because every match is flagged IsDettaglioFittizio, the line is still created,
                // and it carries this empty list.
                var dettagliMovimentazioneRigaList = new List<RigaDettaglioMovimentazioneBase>();
                // TipoRiga, article code, description and unit of measure are overwritten on every
                // pass. Unlike Quantita and the optional causali, they never inherit the previous
                // line's values.
                mRigaDocumentoOperativoParamEntity.TipoRiga = riga.TipoRiga;
                mRigaDocumentoOperativoParamEntity.Articolo = riga.Codice;
                // In a merged line the description is a grouping key, so every raw row behind the
                // line had exactly this description.
                mRigaDocumentoOperativoParamEntity.Descrizione = riga.Descrizione;
                // The unit of measure also keys the merge, so rows of the same article in
                // different units stay as separate lines with separate conversion factors.
                mRigaDocumentoOperativoParamEntity.UnitaMisura = riga.UnitaMisura;
                // This is the same flag that turned off merging above. So in a recalculation each
                // line holds one raw row's own quantity, never a sum.
                if (rigaDocumentoOperativoParamEntity.RicalcoloDefaultDocumento)
                {
                    mRigaDocumentoOperativoParamEntity.Quantita = riga.Quantita;
                }
                else
                {
                    // Outside a recalculation, a zero quantity in the file does not reach the
                    // line. Instead the quantity already on the parameter entity is kept: the
                    // caller's value for the first line, the previous line's value afterwards. A
                    // recalculation takes the file value as is, zero included.
                    mRigaDocumentoOperativoParamEntity.Quantita = riga.Quantita != 0 ? riga.Quantita : mRigaDocumentoOperativoParamEntity.Quantita;
                }
                // Price and the four discount percentages are copied even when they are zero,
                // unlike Quantita. A row with no discount therefore clears the discounts left by
                // the previous line.
                mRigaDocumentoOperativoParamEntity.ValoreUnitario = riga.ValoreUnitario;
                mRigaDocumentoOperativoParamEntity.Sconto1 = riga.Sconto1;
                mRigaDocumentoOperativoParamEntity.Sconto2 = riga.Sconto2;
                mRigaDocumentoOperativoParamEntity.Sconto3 = riga.Sconto3;
                mRigaDocumentoOperativoParamEntity.Sconto4 = riga.Sconto4;
                // ImportoSconto and ScontoAValore are also merge keys, so on a merged line they
                // are the values every row of the group had in common.
                mRigaDocumentoOperativoParamEntity.ImportoSconto = riga.ImportoSconto;
                mRigaDocumentoOperativoParamEntity.ScontoAValore = riga.ScontoAValore;
                // Outside the OrdiniNCP and PackList families, this loop never writes any of the
                // causale, VAT, accounting, logistics or planning fields below. They keep the
                // values the parameter entity already holds.
                if (schemaImportazioneFile.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.OrdiniNCP || schemaImportazioneFile.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.PackList)
                {
                    // A blank causale or deposit in the file keeps the current value instead of
                    // clearing it, so a row without them inherits the caller's or the previous
                    // row's. The fields after these four are overwritten even when the file leaves
                    // them empty.
                    if (!string.IsNullOrWhiteSpace(riga.Causale1))
                        mRigaDocumentoOperativoParamEntity.Causale1 = riga.Causale1;
                    // Deposito1 follows the same keep-if-blank rule as Causale1. For example, a
                    // first row naming a deposit and a second row leaving it blank both end up
                    // with the first row's deposit.
                    if (!string.IsNullOrWhiteSpace(riga.Deposito1))
                        mRigaDocumentoOperativoParamEntity.Deposito1 = riga.Deposito1;
                    if (!string.IsNullOrWhiteSpace(riga.Causale2))
                        mRigaDocumentoOperativoParamEntity.Causale2 = riga.Causale2;
                    // The second causale and deposit are kept or replaced independently of the
                    // first pair, so a row can change only Causale2 and keep Deposito1 from
                    // before.
                    if (!string.IsNullOrWhiteSpace(riga.Deposito2))
                        mRigaDocumentoOperativoParamEntity.Deposito2 = riga.Deposito2;
                    mRigaDocumentoOperativoParamEntity.Iva = riga.Iva;
                    // ContoContabile and the job and cost-centre fields that follow are copied
                    // straight from the row. In these two families rows are never merged, so each
                    // line carries exactly its own row's accounting values.
                    mRigaDocumentoOperativoParamEntity.ContoContabile = riga.ContoContabile;
                    mRigaDocumentoOperativoParamEntity.Commessa = riga.Commessa;
                    mRigaDocumentoOperativoParamEntity.Sottocommessa = riga.Sottocommessa;
                    mRigaDocumentoOperativoParamEntity.ModelloRiparto = riga.ModelloRiparto;
                    mRigaDocumentoOperativoParamEntity.CentroDiCosto = riga.CentroDiCosto;
                    mRigaDocumentoOperativoParamEntity.Sottocentro = riga.Sottocentro;
                    // Cubage, package count and weights are copied per row. Nothing here adds them
                    // up, because these families keep one line per raw row.
                    mRigaDocumentoOperativoParamEntity.Cubaggio = riga.Cubaggio;
                    mRigaDocumentoOperativoParamEntity.NumeroColli = riga.NumeroColli;
                    mRigaDocumentoOperativoParamEntity.PesoLordo = riga.PesoLordo;
                    mRigaDocumentoOperativoParamEntity.PesoNetto = riga.PesoNetto;
                    // Both delivery dates come straight from the row. They have no fallback to the
                    // document date like the one DataCarico uses further down.
                    mRigaDocumentoOperativoParamEntity.DataPresConsegnaConfermata = riga.DataPresConsegnaConfermata;
                    mRigaDocumentoOperativoParamEntity.DataPresConsegnaRichiesta = riga.DataPresConsegnaRichiesta;
                    // The revision, configuration id and priority travel with the row. The detail
                    // filter below also compares them, so a raw row that differs only in these
                    // values is not counted among this line's details.
                    mRigaDocumentoOperativoParamEntity.IdRevisioneSemilavorato = riga.IdRevisioneSemilavorato;
                    mRigaDocumentoOperativoParamEntity.Priorita = riga.Priorita;
                    mRigaDocumentoOperativoParamEntity.IdConfigurazione = riga.IdConfigurazione;
                    // The analytic causale and the two analytic account codes end the per-row
                    // copy. Together with the fields above, they form the extra equality the
                    // detail filter applies to these families.
                    mRigaDocumentoOperativoParamEntity.CausaleAnalitica = riga.CausaleAnalitica;
                    mRigaDocumentoOperativoParamEntity.CodContoAnaliticoCOM = riga.CodContoAnaliticoCOM;
                    mRigaDocumentoOperativoParamEntity.CodContoAnaliticoCDC = riga.CodContoAnaliticoCDC;
                }

                #region Sezione Dettagli Movimentazione
                // Details are always read from the raw file rows, not from the merged row. So a
                // merged line gets one movement detail per source row. Lots, serials, variants and
                // coordinates are not part of this filter, and that is what keeps them apart. For
                // example, rows for the same article with lot A quantity 3 and lot B quantity 2
                // become one line of 5, with two details of 3 and 2. Rows flagged
                // IsDettaglioFittizio never produce a detail.
                var righeImportateFiltrate = from r in fileDaImportareResult.RigheImportate.OfType<RigaArticoloImportatoDocumenti>()
                                             where r.TipoRiga == riga.TipoRiga &&
                                                   r.Codice == riga.Codice &&
                                                   r.Descrizione == riga.Descrizione &&
                                                   r.UnitaMisura == riga.UnitaMisura &&
                                                   r.Deposito == riga.Deposito &&
                                                   r.ValoreUnitario == riga.ValoreUnitario &&
                                                   r.Sconto1 == riga.Sconto1 &&
                                                   r.Sconto2 == riga.Sconto2 &&
                                                   r.Sconto3 == riga.Sconto3 &&
                                                   r.Sconto4 == riga.Sconto4 &&
                                                   r.ImportoSconto == riga.ImportoSconto &&
                                                   r.ScontoAValore == riga.ScontoAValore &&
                                                   ((!rigaDocumentoOperativoParamEntity.RicalcoloDefaultDocumento && schemaImportazioneFile.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.OrdiniNCP && schemaImportazioneFile.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.PackList) ||
                                                   (r.Causale1 == riga.Causale1 &&
                                                   r.Deposito1 == riga.Deposito1 &&
                                                   r.Causale2 == riga.Causale2 &&
                                                   r.Deposito2 == riga.Deposito2 &&
                                                   r.Iva == riga.Iva &&
                                                   r.ContoContabile == riga.ContoContabile &&
                                                   r.Commessa == riga.Commessa &&
                                                   r.Sottocommessa == riga.Sottocommessa &&
                                                   r.ModelloRiparto == riga.ModelloRiparto &&
                                                   r.CentroDiCosto == riga.CentroDiCosto &&
                                                   r.Sottocentro == riga.Sottocentro &&
                                                   r.Cubaggio == riga.Cubaggio &&
                                                   r.NumeroColli == riga.NumeroColli &&
                                                   r.PesoLordo == riga.PesoLordo &&
                                                   r.PesoNetto == riga.PesoNetto &&
                                                   r.DataPresConsegnaConfermata == riga.DataPresConsegnaConfermata &&
                                                   r.DataPresConsegnaRichiesta == riga.DataPresConsegnaRichiesta &&
                                                   r.IdRevisioneSemilavorato == riga.IdRevisioneSemilavorato &&
                                                   r.IdConfigurazione == riga.IdConfigurazione &&
                                                   r.Priorita == riga.Priorita &&
                                                   r.CausaleAnalitica == riga.CausaleAnalitica &&
                                                   r.CodContoAnaliticoCOM == riga.CodContoAnaliticoCOM &&
                                                   r.CodContoAnaliticoCDC == riga.CodContoAnaliticoCDC)) &&
                                                   !r.IsDettaglioFittizio
                                             select r;
                // Movement numbers restart at 1 for each line. They go up once per unit in the
                // per-unit branch and once per source row otherwise, never once per leg.
                var nrDettaglioMovimentazione = 1;
                // These are looked up once per line. All details of a line share one article code,
                // since Codice is part of the filter below.
                var articoloMagazzinoDataLayer = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
                // The flags on this result steer every branch below. GestitoMatricole chooses
                // between per-unit and single details, MatricoleAutomatiche and LottiAutomatici
                // allow automatic codes, and the numbering classes and pre-save options decide how
                // those codes are made.
                var prodottiArticoliResult = AlbeTorCommon.GetProdottiArticoli(this.AlbeTor, riga.Codice);
                // This year is used for the lot and serial registry lookups. When the document
                // date is the null date, the registration date's year is used, the same fallback
                // as for DataCarico.
                var esercizioDocumento = mRigaDocumentoOperativoParamEntity.DataDocumento.IsNullDate() ? mRigaDocumentoOperativoParamEntity.DataRegistrazione.Year : mRigaDocumentoOperativoParamEntity.DataDocumento.Year;
                // The filter is a deferred query, so it runs here and scans every raw row again
                // for each line. Matching rows come out in the order RigheImportate holds them,
                // and that is the order in which their movement numbers are given.
                foreach (var rigaImportata in righeImportateFiltrate)
                {
                    #region Movimentazione a matricole automatiche
                    // A serial-managed article with more than one unit and no serial in the file
                    // is split into one detail per unit, each with quantity 1, so each unit can
                    // carry its own serial. For example, quantity 3 gives details with movement
                    // numbers 1, 2 and 3. A row with quantity 1 or less, or one that names a
                    // serial, goes to the single-detail branch below.
                    if (prodottiArticoliResult.GestitoMatricole && rigaImportata.Quantita > 1 && string.IsNullOrWhiteSpace(rigaImportata.Matricola))
                    {
                        // i only counts units; the movement number comes from the line's counter,
                        // which carries on across raw rows of the same line. For example, a 3-unit
                        // row followed by a 2-unit row on one line gives movement numbers 1, 2, 3
                        // and then 4 and 5.
                        for (var i = 0; i < rigaImportata.Quantita; i++)
                        {
                            // A new detail is made for each unit, so setting the serial or
                            // location on one unit never touches another.
                            var dettagliMovimentazioneRiga = new RigaDettaglioMovimentazioneBase();
                            dettagliMovimentazioneRiga.Articolo = rigaImportata.Codice;
                            // Every unit detail holds exactly one unit of measure. The row's
                            // quantity shows only as the number of details created.
                            dettagliMovimentazioneRiga.QtaDettaglio = 1;
                            // The base quantity is the conversion factor for one unit. For
                            // example, with 12 base units per unit of measure, each detail holds 1
                            // and base 12.
                            dettagliMovimentazioneRiga.QtaDettaglioBase = articoloMagazzinoDataLayer.FattConvUnMis(rigaImportata.Codice, rigaImportata.UnitaMisura) * 1;
                            // Stored next to the base quantity, which is QtaDettaglio, here 1,
                            // times this factor. The same article and unit are passed as in the
                            // base-quantity call just above.
                            dettagliMovimentazioneRiga.FattoreConversione = articoloMagazzinoDataLayer.FattConvUnMis(rigaImportata.Codice, rigaImportata.UnitaMisura);
                            // NrDettaglio 1 marks the leg whose sign comes from Causale1.
                            dettagliMovimentazioneRiga.NrDettaglio = 1;
                            // Read before the counter is bumped at the end of this unit, so both
                            // legs of the unit get the same value.
                            dettagliMovimentazioneRiga.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
                            // On a deposit-to-deposit causale, whichever leg increments stock
                            // links to its own movement number. The second leg below applies the
                            // same test to Causale2.
                            if (mRigaDocumentoOperativoParamEntity.Causale1_MovimentoDaDepositoADeposito && mRigaDocumentoOperativoParamEntity.Causale1_FlagQtaDisponibile == Segno.Positivo)
                                dettagliMovimentazioneRiga.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione;
                            // In the per-unit branch, lot and variants are copied as given. The
                            // lot class and lot registry lookups of the single-detail branch are
                            // not made here.
                            dettagliMovimentazioneRiga.IdLotto = rigaImportata.IdLotto;
                            dettagliMovimentazioneRiga.Lotto = rigaImportata.Lotto;
                            // The first leg takes Causale1's stock sign. The link, serial and
                            // location rules of this leg all test that same sign.
                            dettagliMovimentazioneRiga.FlagQtaDisponibile = mRigaDocumentoOperativoParamEntity.Causale1_FlagQtaDisponibile;
                            // The load date falls back to the registration date when the document
                            // date is the null date.
                            dettagliMovimentazioneRiga.DataCarico = mRigaDocumentoOperativoParamEntity.DataDocumento.IsNullDate() ? mRigaDocumentoOperativoParamEntity.DataRegistrazione : mRigaDocumentoOperativoParamEntity.DataDocumento;
                            dettagliMovimentazioneRiga.IdVariante1 = rigaImportata.IdVariante1;
                            // Each variant's id and name are copied as a pair for all five
                            // variants, including blank ones, with no check on Variante1.
                            dettagliMovimentazioneRiga.Variante1 = rigaImportata.Variante1;
                            dettagliMovimentazioneRiga.IdVariante2 = rigaImportata.IdVariante2;
                            dettagliMovimentazioneRiga.Variante2 = rigaImportata.Variante2;
                            dettagliMovimentazioneRiga.IdVariante3 = rigaImportata.IdVariante3;
                            dettagliMovimentazioneRiga.Variante3 = rigaImportata.Variante3;
                            dettagliMovimentazioneRiga.IdVariante4 = rigaImportata.IdVariante4;
                            dettagliMovimentazioneRiga.Variante4 = rigaImportata.Variante4;
                            dettagliMovimentazioneRiga.IdVariante5 = rigaImportata.IdVariante5;
                            dettagliMovimentazioneRiga.Variante5 = rigaImportata.Variante5;
                            // Automatic serials are assigned only on a plain load: not on a
                            // transfer, only when Causale1 increments stock, and only if the
                            // article's numbering class loads automatically. With pre-save
                            // generation each unit draws its own code. Otherwise the placeholder
                            // marks the serial as still to be assigned. In every other case
                            // Matricola stays unset.
                            if (!mRigaDocumentoOperativoParamEntity.Causale1_MovimentoDaDepositoADeposito && mRigaDocumentoOperativoParamEntity.Causale1_FlagQtaDisponibile == Segno.Positivo)
                            {
                                // The article flag is tested before the class is loaded, so
                                // articles that do not number serials automatically never trigger
                                // the class lookup.
                                if (prodottiArticoliResult.MatricoleAutomatiche)
                                {
                                    // The class is looked up again for every unit. For a quantity
                                    // of 3 that means three identical lookups with the same class
                                    // code.
                                    var classeNumerazioneMatricoleResult = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, prodottiArticoliResult.ClasseNumerazioneMatricole);
                                    // A class that cannot be resolved counts the same as one
                                    // without automatic loading: the unit then gets neither
                                    // IdMatricola nor Matricola from this block.
                                    if (classeNumerazioneMatricoleResult.IsValid && classeNumerazioneMatricoleResult.CaricoAutomatico)
                                    {
                                        dettagliMovimentazioneRiga.IdMatricola = rigaImportata.IdMatricola;
                                        if (prodottiArticoliResult.GeneraCodiceMatricolaPreSalvataggio)
                                        {
                                            // A numbering data layer is created for each unit that
                                            // needs a generated serial.
                                            var numerazioneLottiMatricoleDataLayer = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
                                            // Called once per unit with the article code and the
                                            // registration date, not the document date used for
                                            // DataCarico. The type argument is ParametriMatricole
                                            // here and ParametriLotti for lots further down.
                                            dettagliMovimentazioneRiga.Matricola = numerazioneLottiMatricoleDataLayer.GetCodice<ParametriMatricole>(true, rigaImportata.Codice, mRigaDocumentoOperativoParamEntity.DataRegistrazione);
                                        }
                                        else
                                        {
                                            // Every unit of the row receives the same marker text,
                                            // so at this point the units differ only in their
                                            // movement numbers.
                                            dettagliMovimentazioneRiga.Matricola = "<Da Assegnare>";
                                        }
                                    }
                                }
                            }
                            // On a movement that is not a transfer, the file coordinates are the
                            // location of the movement. On a transfer they go only to the leg that
                            // decrements stock. An incrementing first leg gets its location
                            // cleared to zero and empty rather than inheriting the one from the
                            // file.
                            if (!mRigaDocumentoOperativoParamEntity.Causale1_MovimentoDaDepositoADeposito || (mRigaDocumentoOperativoParamEntity.Causale1_MovimentoDaDepositoADeposito && (int)mRigaDocumentoOperativoParamEntity.Causale1_FlagQtaDisponibile == (int)Segno.Negativo))
                            {
                                // Each unit copies the whole row's location, so all units split
                                // from one row sit at the same coordinates.
                                dettagliMovimentazioneRiga.IdCoordinataX = rigaImportata.IdCoordinataX;
                                dettagliMovimentazioneRiga.CoordinataX = rigaImportata.CoordinataX;
                                dettagliMovimentazioneRiga.IdCoordinataY = rigaImportata.IdCoordinataY;
                                dettagliMovimentazioneRiga.CoordinataY = rigaImportata.CoordinataY;
                                dettagliMovimentazioneRiga.IdCoordinataZ = rigaImportata.IdCoordinataZ;
                                dettagliMovimentazioneRiga.CoordinataZ = rigaImportata.CoordinataZ;
                                dettagliMovimentazioneRiga.IdCoordinataW = rigaImportata.IdCoordinataW;
                                dettagliMovimentazioneRiga.CoordinataW = rigaImportata.CoordinataW;
                            }
                            else
                            {
                                // The id 0 and the empty names are written explicitly, so an
                                // incrementing transfer leg always reports no location, whatever
                                // the file row holds.
                                dettagliMovimentazioneRiga.IdCoordinataX = 0;
                                dettagliMovimentazioneRiga.CoordinataX = string.Empty;
                                dettagliMovimentazioneRiga.IdCoordinataY = 0;
                                dettagliMovimentazioneRiga.CoordinataY = string.Empty;
                                dettagliMovimentazioneRiga.IdCoordinataZ = 0;
                                dettagliMovimentazioneRiga.CoordinataZ = string.Empty;
                                dettagliMovimentazioneRiga.IdCoordinataW = 0;
                                dettagliMovimentazioneRiga.CoordinataW = string.Empty;
                            }
                            // Added before any second leg, so for a transfer the list alternates
                            // first leg, second leg for each unit.
                            dettagliMovimentazioneRigaList.Add(dettagliMovimentazioneRiga);
                            // A deposit-to-deposit Causale1 with a Causale2 adds the opposite leg
                            // of the transfer for the same unit. If Causale2 does not resolve to a
                            // valid causale, only the first leg is written and nothing is
                            // reported.
                            if (mRigaDocumentoOperativoParamEntity.Causale1_MovimentoDaDepositoADeposito && !string.IsNullOrEmpty(mRigaDocumentoOperativoParamEntity.Causale2))
                            {
                                // Causale2 is resolved once per unit, so a row of 3 units repeats
                                // the same lookup three times. Its result decides both whether a
                                // second leg exists and what sign it has.
                                var causaliMagazzinoResult = AlbeTorCommon.GetCausaliMagazzino(this.AlbeTor, mRigaDocumentoOperativoParamEntity.Causale2);
                                if (causaliMagazzinoResult.IsValid)
                                {
                                    // The second leg is filled from the first leg rather than from
                                    // the file row. Quantity, factor, lot, serial and variants
                                    // therefore match the first leg exactly.
                                    RigaDettaglioMovimentazioneBase dettagliMovimentazioneRiga2 = new RigaDettaglioMovimentazioneBase();
                                    dettagliMovimentazioneRiga2.Articolo = dettagliMovimentazioneRiga.Articolo;
                                    // Both legs of a unit move one unit and the same base
                                    // quantity, so the two sides of the transfer balance.
                                    dettagliMovimentazioneRiga2.QtaDettaglio = dettagliMovimentazioneRiga.QtaDettaglio;
                                    dettagliMovimentazioneRiga2.QtaDettaglioBase = dettagliMovimentazioneRiga.QtaDettaglioBase;
                                    // The factor is copied rather than looked up again, so both
                                    // legs always hold the same factor.
                                    dettagliMovimentazioneRiga2.FattoreConversione = dettagliMovimentazioneRiga.FattoreConversione;
                                    // The second leg shares the movement number of the first and
                                    // is told apart by NrDettaglio 2. Its sign comes from
                                    // Causale2, not Causale1.
                                    dettagliMovimentazioneRiga2.NrDettaglio = 2;
                                    dettagliMovimentazioneRiga2.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
                                    // For example, with a decrementing Causale1 and an
                                    // incrementing Causale2 on movement number 2, the first leg
                                    // has no link and this leg gets link 2.
                                    if (causaliMagazzinoResult.FlagQtaDisponibile == Segno.Positivo)
                                        dettagliMovimentazioneRiga2.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione;
                                    // Only second legs get NrRigaDettaglioFiltrato, and always
                                    // with 1. First legs leave it unset on both paths.
                                    dettagliMovimentazioneRiga2.NrRigaDettaglioFiltrato = 1;
                                    dettagliMovimentazioneRiga2.IdLotto = dettagliMovimentazioneRiga.IdLotto;
                                    dettagliMovimentazioneRiga2.Lotto = dettagliMovimentazioneRiga.Lotto;
                                    dettagliMovimentazioneRiga2.FlagQtaDisponibile = causaliMagazzinoResult.FlagQtaDisponibile;
                                    // The load date is the first leg's, so both legs use the same
                                    // document-or-registration date.
                                    dettagliMovimentazioneRiga2.DataCarico = dettagliMovimentazioneRiga.DataCarico;
                                    dettagliMovimentazioneRiga2.CriterioScarico = dettagliMovimentazioneRiga.CriterioScarico;
                                    dettagliMovimentazioneRiga2.DataScadenza = dettagliMovimentazioneRiga.DataScadenza;
                                    dettagliMovimentazioneRiga2.IdMatricola = dettagliMovimentazioneRiga.IdMatricola;
                                    dettagliMovimentazioneRiga2.Matricola = dettagliMovimentazioneRiga.Matricola;
                                    // The variants come from the first leg, which on this path
                                    // holds the file row's values unchanged.
                                    dettagliMovimentazioneRiga2.IdVariante1 = dettagliMovimentazioneRiga.IdVariante1;
                                    dettagliMovimentazioneRiga2.Variante1 = dettagliMovimentazioneRiga.Variante1;
                                    dettagliMovimentazioneRiga2.IdVariante2 = dettagliMovimentazioneRiga.IdVariante2;
                                    dettagliMovimentazioneRiga2.Variante2 = dettagliMovimentazioneRiga.Variante2;
                                    dettagliMovimentazioneRiga2.IdVariante3 = dettagliMovimentazioneRiga.IdVariante3;
                                    dettagliMovimentazioneRiga2.Variante3 = dettagliMovimentazioneRiga.Variante3;
                                    dettagliMovimentazioneRiga2.IdVariante4 = dettagliMovimentazioneRiga.IdVariante4;
                                    dettagliMovimentazioneRiga2.Variante4 = dettagliMovimentazioneRiga.Variante4;
                                    dettagliMovimentazioneRiga2.IdVariante5 = dettagliMovimentazioneRiga.IdVariante5;
                                    dettagliMovimentazioneRiga2.Variante5 = dettagliMovimentazioneRiga.Variante5;
                                    // Only a decrementing second leg takes the file coordinates,
                                    // the same rule as for the first leg. So on a transfer the
                                    // location in the file always lands on the leg that takes
                                    // stock out.
                                    if ((int)causaliMagazzinoResult.FlagQtaDisponibile == (int)Segno.Negativo)
                                    {
                                        dettagliMovimentazioneRiga2.IdCoordinataX = rigaImportata.IdCoordinataX;
                                        dettagliMovimentazioneRiga2.CoordinataX = rigaImportata.CoordinataX;
                                        dettagliMovimentazioneRiga2.IdCoordinataY = rigaImportata.IdCoordinataY;
                                        dettagliMovimentazioneRiga2.CoordinataY = rigaImportata.CoordinataY;
                                        dettagliMovimentazioneRiga2.IdCoordinataZ = rigaImportata.IdCoordinataZ;
                                        dettagliMovimentazioneRiga2.CoordinataZ = rigaImportata.CoordinataZ;
                                        dettagliMovimentazioneRiga2.IdCoordinataW = rigaImportata.IdCoordinataW;
                                        dettagliMovimentazioneRiga2.CoordinataW = rigaImportata.CoordinataW;
                                    }
                                    else
                                    {
                                        // An incrementing second leg has its location cleared in
                                        // the same way as an incrementing first leg, so at most
                                        // one leg of a unit carries the file coordinates.
                                        dettagliMovimentazioneRiga2.IdCoordinataX = 0;
                                        dettagliMovimentazioneRiga2.CoordinataX = string.Empty;
                                        dettagliMovimentazioneRiga2.IdCoordinataY = 0;
                                        dettagliMovimentazioneRiga2.CoordinataY = string.Empty;
                                        dettagliMovimentazioneRiga2.IdCoordinataZ = 0;
                                        dettagliMovimentazioneRiga2.CoordinataZ = string.Empty;
                                        dettagliMovimentazioneRiga2.IdCoordinataW = 0;
                                        dettagliMovimentazioneRiga2.CoordinataW = string.Empty;
                                    }
                                    // Appended right after its first leg and before the counter
                                    // moves on, so both entries share the unit's movement number.
                                    dettagliMovimentazioneRigaList.Add(dettagliMovimentazioneRiga2);
                                }
                            }
                            // One movement number per unit, shared by both legs of that unit.
                            nrDettaglioMovimentazione++;
                        }
                    }
                    #endregion
                    else
                    {
                        // One detail stands for the whole raw row. The counter moves on only once
                        // after it, whatever the row's quantity.
                        var dettagliMovimentazioneRiga = new RigaDettaglioMovimentazioneBase();
                        dettagliMovimentazioneRiga.Articolo = rigaImportata.Codice;
                        // A serial-managed article gets quantity 1 here, because this branch is
                        // reached with quantity 1 or less or with an explicit serial. Other
                        // articles keep the row quantity. The base quantity is that quantity times
                        // the conversion factor; for example, 4 units at factor 6 give base 24.
                        dettagliMovimentazioneRiga.QtaDettaglio = prodottiArticoliResult.GestitoMatricole ? 1 : rigaImportata.Quantita;
                        dettagliMovimentazioneRiga.QtaDettaglioBase = articoloMagazzinoDataLayer.FattConvUnMis(rigaImportata.Codice, rigaImportata.UnitaMisura) * (prodottiArticoliResult.GestitoMatricole ? 1 : rigaImportata.Quantita);
                        dettagliMovimentazioneRiga.FattoreConversione = articoloMagazzinoDataLayer.FattConvUnMis(rigaImportata.Codice, rigaImportata.UnitaMisura);
                        dettagliMovimentazioneRiga.NrDettaglio = 1;
                        // The movement number is shared with an optional second leg for this row
                        // and goes up by one after the row is done.
                        dettagliMovimentazioneRiga.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
                        // Same link rule as in the per-unit branch.
                        if (mRigaDocumentoOperativoParamEntity.Causale1_MovimentoDaDepositoADeposito && mRigaDocumentoOperativoParamEntity.Causale1_FlagQtaDisponibile == Segno.Positivo)
                            dettagliMovimentazioneRiga.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione;
                        // This detail's sign is Causale1's. The automatic lot, automatic serial
                        // and location rules below all test that same sign.
                        dettagliMovimentazioneRiga.FlagQtaDisponibile = mRigaDocumentoOperativoParamEntity.Causale1_FlagQtaDisponibile;
                        // Set to the document date when there is one, otherwise to the
                        // registration date. The second leg copies this value instead of working
                        // it out again.
                        dettagliMovimentazioneRiga.DataCarico = mRigaDocumentoOperativoParamEntity.DataDocumento.IsNullDate() ? mRigaDocumentoOperativoParamEntity.DataRegistrazione : mRigaDocumentoOperativoParamEntity.DataDocumento;
                        // A lot given in the file is kept and enriched. The discharge criterion
                        // comes from the article's lot numbering class, and the expiry date comes
                        // from the lot registry of the document year. Without a lot, an automatic
                        // one is created only on a plain load, under the same rules as automatic
                        // serials.
                        if (!string.IsNullOrWhiteSpace(rigaImportata.Lotto))
                        {
                            // The file's lot id and name are kept as given. The lookups below only
                            // add the criterion and the expiry date and never change the lot
                            // itself.
                            dettagliMovimentazioneRiga.IdLotto = rigaImportata.IdLotto;
                            dettagliMovimentazioneRiga.Lotto = rigaImportata.Lotto;
                            // The lot numbering class comes from the article, not from the row, so
                            // every lot on this line resolves to the same class and discharge
                            // criterion.
                            var classeNumerazioneLottiResult = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, prodottiArticoliResult.ClasseNumerazioneLotti);
                            if (classeNumerazioneLottiResult.IsValid)
                            {
                                dettagliMovimentazioneRiga.CriterioScarico = classeNumerazioneLottiResult.CriterioScarico;
                            }
                            // Looked up by article, lot name and the document year computed above.
                            // A lot that is not in that year's registry leaves DataScadenza as it
                            // is.
                            var anagraficaLottoResult = AlbeTorCommon.GetAnagraficaLotto(this.AlbeTor, rigaImportata.Codice, rigaImportata.Lotto, esercizioDocumento);
                            if (anagraficaLottoResult.IsValid)
                            {
                                dettagliMovimentazioneRiga.DataScadenza = anagraficaLottoResult.DataScadenza;
                            }
                        }
                        else
                        {
                            if (!mRigaDocumentoOperativoParamEntity.Causale1_MovimentoDaDepositoADeposito && mRigaDocumentoOperativoParamEntity.Causale1_FlagQtaDisponibile == Segno.Positivo)
                            {
                                // LottiAutomatici is checked before the class is loaded, so
                                // articles without automatic lots skip the lookup.
                                if (prodottiArticoliResult.LottiAutomatici)
                                {
                                    var classeNumerazioneLottiResult = AlbeTorDettagliMovimentazione.GetClasseNumerazioneLotti(AlbeTor, prodottiArticoliResult.ClasseNumerazioneLotti);
                                    // An unresolved class, or one without CaricoAutomatico, leaves
                                    // the detail with no lot at all.
                                    if (classeNumerazioneLottiResult.IsValid && classeNumerazioneLottiResult.CaricoAutomatico)
                                    {
                                        // The id comes from the file row, while the lot name is
                                        // generated or set to the marker just below.
                                        dettagliMovimentazioneRiga.IdLotto = rigaImportata.IdLotto;
                                        if (prodottiArticoliResult.GeneraCodiceLottoPreSalvataggio)
                                        {
                                            var numerazioneLottiMatricoleDataLayer = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
                                            // The same numbering call as for serials, but with
                                            // ParametriLotti. It is made once per raw row on this
                                            // path and again dated by the registration date.
                                            dettagliMovimentazioneRiga.Lotto = numerazioneLottiMatricoleDataLayer.GetCodice<ParametriLotti>(true, rigaImportata.Codice, mRigaDocumentoOperativoParamEntity.DataRegistrazione);
                                        }
                                        else
                                        {
                                            // The same marker text used for serials stands for a
                                            // lot that still has to be assigned.
                                            dettagliMovimentazioneRiga.Lotto = "<Da Assegnare>";
                                        }
                                    }
                                }
                            }
                        }
                        // This block runs after the lot block. When both a lot and a serial are
                        // given and both classes are valid, the discharge criterion of the serial
                        // class is the one kept. Likewise the serial's expiry date replaces the
                        // lot's when the serial registry entry is valid.
                        if (!string.IsNullOrWhiteSpace(rigaImportata.Matricola))
                        {
                            // A serial named in the file is kept with its id exactly as given. The
                            // lookups that follow only add the criterion and the expiry date.
                            dettagliMovimentazioneRiga.IdMatricola = rigaImportata.IdMatricola;
                            dettagliMovimentazioneRiga.Matricola = rigaImportata.Matricola;
                            // Resolved from the article's serial numbering class, so this lookup
                            // runs even when the lot block has already set CriterioScarico.
                            var classeNumerazioneMatricoleResult = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, prodottiArticoliResult.ClasseNumerazioneMatricole);
                            if (classeNumerazioneMatricoleResult.IsValid)
                            {
                                dettagliMovimentazioneRiga.CriterioScarico = classeNumerazioneMatricoleResult.CriterioScarico;
                            }
                            // Looked up by article, serial and document year, in the same way as
                            // the lot registry lookup above.
                            var anagraficaMatricolaResult = AlbeTorCommon.GetAnagraficaMatricola(this.AlbeTor, rigaImportata.Codice, rigaImportata.Matricola, esercizioDocumento);
                            if (anagraficaMatricolaResult.IsValid)
                            {
                                dettagliMovimentazioneRiga.DataScadenza = anagraficaMatricolaResult.DataScadenza;
                            }
                        }
                        else
                        {
                            // Reached only when the file gives no serial. A serial-managed row of
                            // one unit without a serial can still get an automatic one here.
                            if (!mRigaDocumentoOperativoParamEntity.Causale1_MovimentoDaDepositoADeposito && mRigaDocumentoOperativoParamEntity.Causale1_FlagQtaDisponibile == Segno.Positivo)
                            {
                                if (prodottiArticoliResult.MatricoleAutomatiche)
                                {
                                    // The same test as on the per-unit path: the class must
                                    // resolve and must allow CaricoAutomatico.
                                    var classeNumerazioneMatricoleResult = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, prodottiArticoliResult.ClasseNumerazioneMatricole);
                                    if (classeNumerazioneMatricoleResult.IsValid && classeNumerazioneMatricoleResult.CaricoAutomatico)
                                    {
                                        dettagliMovimentazioneRiga.IdMatricola = rigaImportata.IdMatricola;
                                        if (prodottiArticoliResult.GeneraCodiceMatricolaPreSalvataggio)
                                        {
                                            var numerazioneLottiMatricoleDataLayer = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
                                            // One generated serial per raw row here, because this
                                            // path builds a single detail for each row.
                                            dettagliMovimentazioneRiga.Matricola = numerazioneLottiMatricoleDataLayer.GetCodice<ParametriMatricole>(true, rigaImportata.Codice, mRigaDocumentoOperativoParamEntity.DataRegistrazione);
                                        }
                                        else
                                        {
                                            // The marker text stands in for the serial whenever
                                            // the article does not generate its code before
                                            // saving.
                                            dettagliMovimentazioneRiga.Matricola = "<Da Assegnare>";
                                        }
                                    }
                                }
                            }
                        }
                        // Variants are copied as a set, and only when Variante1 is filled. Values
                        // in Variante2 to Variante5 are not carried when Variante1 is blank.
                        if (!string.IsNullOrWhiteSpace(rigaImportata.Variante1))
                        {
                            dettagliMovimentazioneRiga.IdVariante1 = rigaImportata.IdVariante1;
                            dettagliMovimentazioneRiga.Variante1 = rigaImportata.Variante1;
                            dettagliMovimentazioneRiga.IdVariante2 = rigaImportata.IdVariante2;
                            dettagliMovimentazioneRiga.Variante2 = rigaImportata.Variante2;
                            dettagliMovimentazioneRiga.IdVariante3 = rigaImportata.IdVariante3;
                            dettagliMovimentazioneRiga.Variante3 = rigaImportata.Variante3;
                            dettagliMovimentazioneRiga.IdVariante4 = rigaImportata.IdVariante4;
                            dettagliMovimentazioneRiga.Variante4 = rigaImportata.Variante4;
                            dettagliMovimentazioneRiga.IdVariante5 = rigaImportata.IdVariante5;
                            dettagliMovimentazioneRiga.Variante5 = rigaImportata.Variante5;
                        }
                        // Same location rule as in the per-unit branch: file coordinates only when
                        // there is no transfer, or when this first leg decrements.
                        if (!mRigaDocumentoOperativoParamEntity.Causale1_MovimentoDaDepositoADeposito || (mRigaDocumentoOperativoParamEntity.Causale1_MovimentoDaDepositoADeposito && (int)mRigaDocumentoOperativoParamEntity.Causale1_FlagQtaDisponibile == (int)Segno.Negativo))
                        {
                            // On this path the file coordinates apply to the whole row quantity
                            // held by the single detail.
                            dettagliMovimentazioneRiga.IdCoordinataX = rigaImportata.IdCoordinataX;
                            dettagliMovimentazioneRiga.CoordinataX = rigaImportata.CoordinataX;
                            dettagliMovimentazioneRiga.IdCoordinataY = rigaImportata.IdCoordinataY;
                            dettagliMovimentazioneRiga.CoordinataY = rigaImportata.CoordinataY;
                            dettagliMovimentazioneRiga.IdCoordinataZ = rigaImportata.IdCoordinataZ;
                            dettagliMovimentazioneRiga.CoordinataZ = rigaImportata.CoordinataZ;
                            dettagliMovimentazioneRiga.IdCoordinataW = rigaImportata.IdCoordinataW;
                            dettagliMovimentazioneRiga.CoordinataW = rigaImportata.CoordinataW;
                        }
                        else
                        {
                            dettagliMovimentazioneRiga.IdCoordinataX = 0;
                            dettagliMovimentazioneRiga.CoordinataX = string.Empty;
                            dettagliMovimentazioneRiga.IdCoordinataY = 0;
                            dettagliMovimentazioneRiga.CoordinataY = string.Empty;
                            dettagliMovimentazioneRiga.IdCoordinataZ = 0;
                            dettagliMovimentazioneRiga.CoordinataZ = string.Empty;
                            dettagliMovimentazioneRiga.IdCoordinataW = 0;
                            dettagliMovimentazioneRiga.CoordinataW = string.Empty;
                        }
                        // The first leg is added before any second leg, which keeps the same leg
                        // order as the per-unit path.
                        dettagliMovimentazioneRigaList.Add(dettagliMovimentazioneRiga);
                        // Same second leg as in the per-unit branch, built once for the whole row
                        // quantity instead of once per unit.
                        if (mRigaDocumentoOperativoParamEntity.Causale1_MovimentoDaDepositoADeposito && !string.IsNullOrEmpty(mRigaDocumentoOperativoParamEntity.Causale2))
                        {
                            // Resolved once per raw row here, instead of once per unit as on the
                            // per-unit path.
                            var causaliMagazzinoResult = AlbeTorCommon.GetCausaliMagazzino(this.AlbeTor, mRigaDocumentoOperativoParamEntity.Causale2);
                            if (causaliMagazzinoResult.IsValid)
                            {
                                // This copy includes CriterioScarico and DataScadenza, which on
                                // this path may already have been filled from the lot or serial
                                // registries.
                                RigaDettaglioMovimentazioneBase dettagliMovimentazioneRiga2 = new RigaDettaglioMovimentazioneBase();
                                dettagliMovimentazioneRiga2.Articolo = dettagliMovimentazioneRiga.Articolo;
                                // Both legs carry the whole row quantity and the same base
                                // quantity.
                                dettagliMovimentazioneRiga2.QtaDettaglio = dettagliMovimentazioneRiga.QtaDettaglio;
                                dettagliMovimentazioneRiga2.QtaDettaglioBase = dettagliMovimentazioneRiga.QtaDettaglioBase;
                                dettagliMovimentazioneRiga2.FattoreConversione = dettagliMovimentazioneRiga.FattoreConversione;
                                dettagliMovimentazioneRiga2.NrDettaglio = 2;
                                // The second leg takes the current counter value, which the
                                // counter keeps until the row is finished.
                                dettagliMovimentazioneRiga2.NrDettaglioMovimentazione = nrDettaglioMovimentazione;
                                if (causaliMagazzinoResult.FlagQtaDisponibile == Segno.Positivo)
                                    dettagliMovimentazioneRiga2.NrDettaglioMovimentazioneLink = nrDettaglioMovimentazione;
                                dettagliMovimentazioneRiga2.NrRigaDettaglioFiltrato = 1;
                                dettagliMovimentazioneRiga2.FlagQtaDisponibile = causaliMagazzinoResult.FlagQtaDisponibile;
                                dettagliMovimentazioneRiga2.DataCarico = dettagliMovimentazioneRiga.DataCarico;
                                dettagliMovimentazioneRiga2.CriterioScarico = dettagliMovimentazioneRiga.CriterioScarico;
                                dettagliMovimentazioneRiga2.DataScadenza = dettagliMovimentazioneRiga.DataScadenza;
                                dettagliMovimentazioneRiga2.IdLotto = dettagliMovimentazioneRiga.IdLotto;
                                // Lot and serial are shared with the first leg. On a transfer no
                                // code is generated, so these hold the file's values or stay
                                // unset.
                                dettagliMovimentazioneRiga2.Lotto = dettagliMovimentazioneRiga.Lotto;
                                dettagliMovimentazioneRiga2.IdMatricola = dettagliMovimentazioneRiga.IdMatricola;
                                dettagliMovimentazioneRiga2.Matricola = dettagliMovimentazioneRiga.Matricola;
                                dettagliMovimentazioneRiga2.IdVariante1 = dettagliMovimentazioneRiga.IdVariante1;
                                dettagliMovimentazioneRiga2.Variante1 = dettagliMovimentazioneRiga.Variante1;
                                dettagliMovimentazioneRiga2.IdVariante2 = dettagliMovimentazioneRiga.IdVariante2;
                                dettagliMovimentazioneRiga2.Variante2 = dettagliMovimentazioneRiga.Variante2;
                                dettagliMovimentazioneRiga2.IdVariante3 = dettagliMovimentazioneRiga.IdVariante3;
                                dettagliMovimentazioneRiga2.Variante3 = dettagliMovimentazioneRiga.Variante3;
                                dettagliMovimentazioneRiga2.IdVariante4 = dettagliMovimentazioneRiga.IdVariante4;
                                dettagliMovimentazioneRiga2.Variante4 = dettagliMovimentazioneRiga.Variante4;
                                dettagliMovimentazioneRiga2.IdVariante5 = dettagliMovimentazioneRiga.IdVariante5;
                                dettagliMovimentazioneRiga2.Variante5 = dettagliMovimentazioneRiga.Variante5;
                                // A decrementing second leg takes the file location; an
                                // incrementing one is left without a location.
                                if ((int)causaliMagazzinoResult.FlagQtaDisponibile == (int)Segno.Negativo)
                                {
                                    dettagliMovimentazioneRiga2.IdCoordinataX = rigaImportata.IdCoordinataX;
                                    dettagliMovimentazioneRiga2.CoordinataX = rigaImportata.CoordinataX;
                                    dettagliMovimentazioneRiga2.IdCoordinataY = rigaImportata.IdCoordinataY;
                                    dettagliMovimentazioneRiga2.CoordinataY = rigaImportata.CoordinataY;
                                    dettagliMovimentazioneRiga2.IdCoordinataZ = rigaImportata.IdCoordinataZ;
                                    dettagliMovimentazioneRiga2.CoordinataZ = rigaImportata.CoordinataZ;
                                    dettagliMovimentazioneRiga2.IdCoordinataW = rigaImportata.IdCoordinataW;
                                    dettagliMovimentazioneRiga2.CoordinataW = rigaImportata.CoordinataW;
                                }
                                else
                                {
                                    dettagliMovimentazioneRiga2.IdCoordinataX = 0;
                                    dettagliMovimentazioneRiga2.CoordinataX = string.Empty;
                                    dettagliMovimentazioneRiga2.IdCoordinataY = 0;
                                    dettagliMovimentazioneRiga2.CoordinataY = string.Empty;
                                    dettagliMovimentazioneRiga2.IdCoordinataZ = 0;
                                    dettagliMovimentazioneRiga2.CoordinataZ = string.Empty;
                                    dettagliMovimentazioneRiga2.IdCoordinataW = 0;
                                    dettagliMovimentazioneRiga2.CoordinataW = string.Empty;
                                }
                                // Appended right after its first leg, so each raw row adds one or
                                // two consecutive details to the list.
                                dettagliMovimentazioneRigaList.Add(dettagliMovimentazioneRiga2);
                            }
                        }
                        // One movement number per source row.
                        nrDettaglioMovimentazione++;
                    }
                }
                #endregion
                // A new list is built for each line, so no two lines share a details list.
                mRigaDocumentoOperativoParamEntity.DettagliMovimentazioneRiga = dettagliMovimentazioneRigaList;

                // Called only after DettagliMovimentazioneRiga and every field for this row have
                // been set on the shared parameter entity. The result is cast with as to
                // RigaDocumentoOperativoResult.
                rigaDocumentoOperativoResult = CreateEDI(entityName) as RigaDocumentoOperativoResult;
                #region CampiNCPRiga
                // NCP fields of the file row are appended to those already on the created line.
                rigaDocumentoOperativoResult.CampiNCPRiga.AddRange(riga.CampiNCPRiga);
                #endregion
                #region Sezione fix DM RM RD
                //forza il fattore conversione per ogni dettaglio in base a quello di testa
                if (mRigaDocumentoOperativoParamEntity.TipoImportazione == TipoImportazione.PRELIEVO_DA_LISTA)
                {
                    // The fix-up runs only when the created line exposes a details collection; a
                    // null collection is left as it is.
                    if (rigaDocumentoOperativoResult.DettagliMovimentazione != null)
                    {
                        // Details are changed in place on the created line, so the list added to
                        // the result below already holds the corrected values.
                        foreach (var rigaDettaglio in rigaDocumentoOperativoResult.DettagliMovimentazione)
                        {
                            // Only details whose factor differs from the line's factor are
                            // changed. Their base quantity is recomputed from the unchanged detail
                            // quantity; for example, 3 at a line factor of 10 becomes base 30.
                            if (rigaDettaglio.FattoreConversione != rigaDocumentoOperativoResult.FattoreConversione)
                            {
                                rigaDettaglio.FattoreConversione = rigaDocumentoOperativoResult.FattoreConversione;
                                // Computed after the factor has been replaced, so it uses the
                                // line's factor. Reversing the two statements would recompute the
                                // base with the old factor.
                                rigaDettaglio.QtaDettaglioBase = rigaDettaglio.QtaDettaglio * rigaDettaglio.FattoreConversione;
                            }
                        }
                    }
                }
                #endregion
                #region Deposito
                // For a BOLLA_DI_LAVORO import, a deposit named in the file replaces the one on
                // the created line. Its location flags, coordinate count and quality type are
                // reloaded so they describe the new deposit. A blank deposit in the file leaves
                // the created one unchanged.
                if (mRigaDocumentoOperativoParamEntity.TipoImportazione == TipoImportazione.BOLLA_DI_LAVORO)
                {
                    // The comparison is ordinal and case-sensitive, so a file value that differs
                    // from the created deposit only in letter case still counts as a change and
                    // triggers the reload.
                    if (rigaDocumentoOperativoResult.Deposito1 != riga.Deposito1 && !string.IsNullOrWhiteSpace(riga.Deposito1))
                    {
                        // The deposit is loaded by its code through AlbeTor. Its members are
                        // copied next, so the location flags always come from the deposit that
                        // takes over.
                        Deposito depositoResult = AlbeTorCommon.GetDeposito(AlbeTor, riga.Deposito1);
                        // The code and its four dependent values are replaced together, so the
                        // line never pairs a new deposit code with the old deposit's settings.
                        rigaDocumentoOperativoResult.Deposito1 = riga.Deposito1;
                        rigaDocumentoOperativoResult.Deposito1_GestisceUbicazioni = depositoResult.GestisceUbicazioni;
                        rigaDocumentoOperativoResult.Deposito1_NumeroCoordinate = depositoResult.NumeroCoordinate;
                        rigaDocumentoOperativoResult.Deposito1_UbicazioniFacoltative = depositoResult.UbicazioniFacoltative;
                        rigaDocumentoOperativoResult.Deposito1_TipoDepositoQualita = depositoResult.TipologiaDepositoQualita;
                    }
                    // Deposito2 follows the same rule on its own, so either deposit can change
                    // without the other.
                    if (rigaDocumentoOperativoResult.Deposito2 != riga.Deposito2 && !string.IsNullOrWhiteSpace(riga.Deposito2))
                    {
                        Deposito depositoResult = AlbeTorCommon.GetDeposito(AlbeTor, riga.Deposito2);
                        rigaDocumentoOperativoResult.Deposito2 = riga.Deposito2;
                        rigaDocumentoOperativoResult.Deposito2_GestisceUbicazioni = depositoResult.GestisceUbicazioni;
                        rigaDocumentoOperativoResult.Deposito2_NumeroCoordinate = depositoResult.NumeroCoordinate;
                        rigaDocumentoOperativoResult.Deposito2_UbicazioniFacoltative = depositoResult.UbicazioniFacoltative;
                        rigaDocumentoOperativoResult.Deposito2_TipoDepositoQualita = depositoResult.TipologiaDepositoQualita;
                    }
                }
                #endregion
                // The line is appended whether or not any movement details were built for it.
                rigaDocumentoOperativoResultList.Add(rigaDocumentoOperativoResult);
            }

            // All unreadable rows are gathered into a single invalid entry, appended after the
            // imported lines. File-level messages are reported only when no row failed; when both
            // exist, only the row messages reach the caller.
            if (fileDaImportareResult.RigheNonLette.Count != 0)
            {
                // The error entry is made with CreateEntityInstance, not CreateEDI. Only IsValid
                // and its messages are set on it here.
                rigaDocumentoOperativoResult = CreateEntityInstance();
                // The foreach casts each unread row to RigaArticoloImportatoDocumenti. The
                // messages of all rows collect in one entry, in the order RigheNonLette holds
                // them.
                foreach (RigaArticoloImportatoDocumenti rigaNonLetta in fileDaImportareResult.RigheNonLette)
                {
                    // The list is not empty on this path, so the loop runs at least once and the
                    // entry is always marked invalid.
                    rigaDocumentoOperativoResult.IsValid = false;
                    // Messages are appended, not replaced, so an entry covering three unreadable
                    // rows holds all three rows' messages one after another.
                    rigaDocumentoOperativoResult.MessaggiErroreImportazione.AddRange(rigaNonLetta.MessageList);
                }
                rigaDocumentoOperativoResultList.Add(rigaDocumentoOperativoResult);
            }
            else
            {
                // With no unread rows and no file messages, nothing is added here, and the output
                // holds only the existing lines and the imported ones.
                if (fileDaImportareResult.MessageList.Count > 0)
                {
                    rigaDocumentoOperativoResult = CreateEntityInstance();
                    rigaDocumentoOperativoResult.IsValid = false;
                    // The whole file-level message list goes into this single entry, marked
                    // invalid in the same way as the row-error entry.
                    rigaDocumentoOperativoResult.MessaggiErroreImportazione.AddRange(fileDaImportareResult.MessageList);
                    rigaDocumentoOperativoResultList.Add(rigaDocumentoOperativoResult);
                }
            }
            // The result holds the entries from CreateEntityList first, then one entry per
            // imported line in file order, then at most one error entry.
            return rigaDocumentoOperativoResultList.ToArray();
        }
    }
}
