/*
 * Replaces rows of a linked document when rows of the current document carry a replacement detail
 * number, working directly on the linked document's movement, evasion and line tables through
 * hand-built SQL. For each such row it saves and deletes the linked line's unqualified movement
 * and evasion rows, inserts a copy of the current row as a new movement/evasion pair, and reduces
 * the quantity of the replaced detail, clamping at zero. On a deposit-to-deposit flow the same
 * insert and reduction is done for the opposite detail number (1 ↔ 2). Finally it re-inserts the
 * saved rows with fresh movement numbers and, unless the line is serial-managed, with the quantity
 * left over. The helper methods supply the causale flags, the default evasion row and the
 * deposit-to-deposit test, and all of them share one parameter set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Common
{
    public partial class DocumentoCommonEngine : CardEngineBase
    {

        /// <summary>
        /// Only rows with a nonzero DettaglioSostituzione are handled. For each one, every SQL
        /// statement targets the linked document (IdDocumentoCollegato / IdRigaDocumentoCollegata),
        /// while the current entity's evasion rows are only repointed in memory.
        /// </summary>
        protected virtual void SostituzioneDettagliDaImportazione(DataDB db)
        {

            // One builder is cleared and reused for every statement in the loop, so each block
            // must call Clear before it appends.
            StringBuilder comando = new StringBuilder();

            RigaDettaglioMovimentazioneBase rigaDettaglioDocCollegato = null;

            // The loop body runs on its own for each replacement row. The counters, parameters and
            // table names are rebuilt on every pass.
            foreach (RigaDettaglioMovimentazioneBase riga in Entity.DettagliMovimentazione.Where(a => a.DettaglioSostituzione != 0))
            {
                // The clone becomes the new movement row of the linked document. Its keys are
                // rewritten below, but quantities, NrDettaglio and DettaglioSostituzione are kept
                // from the current row.
                rigaDettaglioDocCollegato = riga.Clone() as RigaDettaglioMovimentazioneBase;

                // This is the current document's evasion row for the same line, detail and
                // movement number. If it exists, it is later repointed at the newly inserted
                // linked row. A null result simply skips that repointing.
                RigaDettaglioEvasioneCommon rigaDettaglioEvasioneDocCollegato = Entity.DettaglioEvasione.FirstOrDefault(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio && a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione);

                int idDocCollegato = riga.IdDocumentoCollegato;
                int idRigaDocCollegato = riga.IdRigaDocumentoCollegata;
                TipologiaDocumento tipoDocumentoCollegato = riga.TipoDocumentoCollegato;
                int nrDettaglio = riga.NrDettaglio;

                // All three table names depend on the linked document type and the row id, so one
                // method can serve any linked document type.
                String tabellaMovimentazioneDocCollegato = GetTabellaMovimentazione(tipoDocumentoCollegato, riga.IdRiga);
                String tabellaEvasioneDocCollegato = GetTabellaEvasione(tipoDocumentoCollegato, riga.IdRiga);
                String tabellaRigaDocCollegato = GetTabellaRighe(tipoDocumentoCollegato, riga.IdRiga);

                // This parameter set is shared by every query below and by the helper calls. Three
                // quantity parameters are added to it later, so the names here must stay unique.
                DataParameters pars = new DataParameters();
                pars.Add(new DataParameter("@IdDocCollegato", DataType.Int, idDocCollegato));
                pars.Add(new DataParameter("@IdRigaCollegata", DataType.Int, idRigaDocCollegato));

                // The filter keeps only "plain" movement rows: no lot, serial, W/X/Y/Z coordinate,
                // any of five variants, attribute, job or sub-job. These rows are kept in memory
                // so they can be re-inserted later.
                comando.Clear();
                comando.AppendFormat("SELECT * FROM {0} ", tabellaMovimentazioneDocCollegato);
                comando.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");
                comando.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
                comando.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
                comando.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");
                List<RigaDettaglioMovimentazioneBase> listaRigheMov = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(comando.ToString(), pars);


                // Reads the evasion rows tied, through the movement table join, to movement rows
                // that pass the same plain filter. They are re-inserted later next to the movement
                // rows.
                comando.Clear();
                comando.AppendFormat("SELECT ev.* FROM {0} ev ", tabellaEvasioneDocCollegato);
                comando.AppendFormat("INNER JOIN {0} mv ON ev.IdDoc = mv.IdDoc AND ev.IdRiga = mv.IdRiga AND ev.NrDettaglio = mv.NrDettaglio AND ev.NrDettaglioMov = mv.NrDettaglioMov ", tabellaMovimentazioneDocCollegato);
                comando.Append("WHERE mv.IdDoc = @IdDocCollegato AND mv.IdRiga = @IdRigaCollegata AND ");
                comando.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
                comando.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
                comando.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");
                List<RigaDettaglioEvasioneCommon> listaRigheEva = db.ExecuteRead<List<RigaDettaglioEvasioneCommon>>(comando.ToString(), pars);


                // Removes the plain movement rows just read. The method rebuilds them at the end
                // with new NrDettaglioMov values.
                comando.Clear();
                comando.AppendFormat("DELETE {0} ", tabellaMovimentazioneDocCollegato);
                comando.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");
                comando.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
                comando.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
                comando.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");
                db.ExecuteCommand(comando.ToString(), pars);


                // Deletes evasion rows joined to movement rows that pass the same plain filter.
                // The table is named twice because the DELETE alias form needs a target and a FROM
                // source.
                comando.Clear();
                comando.AppendFormat("DELETE {0} FROM {1} ev ", tabellaEvasioneDocCollegato, tabellaEvasioneDocCollegato);
                comando.AppendFormat("INNER JOIN {0} mv ON ev.IdDoc = mv.IdDoc AND ev.IdRiga = mv.IdRiga AND ev.NrDettaglio = mv.NrDettaglio AND ev.NrDettaglioMov = mv.NrDettaglioMov ", tabellaMovimentazioneDocCollegato);
                comando.Append("WHERE mv.IdDoc = @IdDocCollegato AND mv.IdRiga = @IdRigaCollegata AND ");
                comando.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
                comando.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
                comando.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");
                db.ExecuteCommand(comando.ToString(), pars);


                // Takes the next free movement number for the linked line across all its rows, not
                // only the plain ones. Example: if the highest NrDettaglioMov is 4, the query
                // returns 5.
                int nrDettaglioMovOrdine;
                comando.Clear();
                comando.AppendFormat("SELECT MAX(NrDettaglioMov) + 1 As NrDettaglioMov FROM {0} ", tabellaMovimentazioneDocCollegato);
                comando.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata ");
                DataTable dtNrDettaglioMovOrdine = new DataTable();
                db.ExecuteRead(dtNrDettaglioMovOrdine, comando.ToString(), pars);

                if (dtNrDettaglioMovOrdine.Rows.Count > 0)
                {
                    nrDettaglioMovOrdine = dtNrDettaglioMovOrdine.Rows[0].GetField<int>("NrDettaglioMov");
                }
                else
                {
                    nrDettaglioMovOrdine = 0;
                }

                // The post-increment gives the new row the value read (5 in the example) and
                // leaves the counter at 6 for the re-inserted detail-1 rows.
                rigaDettaglioDocCollegato.IdDocumento = idDocCollegato;
                rigaDettaglioDocCollegato.IdRiga = idRigaDocCollegato;
                rigaDettaglioDocCollegato.NrDettaglioMovimentazione = nrDettaglioMovOrdine++;

                // The matching line of the current document decides, through GestitoMatricole,
                // whether quantities are recomputed for the re-inserted rows.
                RigaDocumentoBase r = Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();
                bool gestitoMatricole = r.GestitoMatricole;
                // The line counts as deposit-to-deposit if its causale says so, if an order to a
                // supplier is linked to a deferred purchase invoice, or if an override of
                // IsVersamentoConPrelievo returns true. The base version returns false.
                bool depADep = r.Causale1_MovimentoDaDepositoADeposito || (this.Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore && riga.TipoDocumentoCollegato == TipologiaDocumento.FatturaAcquistoDifferita) || IsVersamentoConPrelievo();
                var flagQtaDisponibile = GetFlagQtaDisponibileCausaleDocumentoCollegato(db, pars, nrDettaglio, tipoDocumentoCollegato);
                // When the linked causale has a positive available-quantity flag on a
                // deposit-to-deposit flow, the row links to its own movement number and is marked
                // as filtered (1). In every other case both values are zero.
                if (depADep && flagQtaDisponibile == Segno.Positivo)
                {
                    rigaDettaglioDocCollegato.NrDettaglioMovimentazioneLink = rigaDettaglioDocCollegato.NrDettaglioMovimentazione;
                    rigaDettaglioDocCollegato.NrRigaDettaglioFiltrato = (short)1;
                }
                else
                {
                    rigaDettaglioDocCollegato.NrDettaglioMovimentazioneLink = 0;
                    rigaDettaglioDocCollegato.NrRigaDettaglioFiltrato = (short)0;
                }
                // Marking the row Added makes ExecuteUpdate insert it into the table named in the
                // SELECT, rather than update an existing row.
                rigaDettaglioDocCollegato.State = EntityState.Added;
                db.ExecuteUpdate(rigaDettaglioDocCollegato, "SELECT * FROM " + tabellaMovimentazioneDocCollegato);


                // Each inserted movement row gets a matching open evasion row with the same keys
                // and quantity, built by SetDettaglioEvasioneDocCollegato.
                RigaDettaglioEvasioneCommon rigaDettaglioEvasioneDocCollegatoNew = SetDettaglioEvasioneDocCollegato(rigaDettaglioDocCollegato);
                db.ExecuteUpdate(rigaDettaglioEvasioneDocCollegatoNew, "SELECT * FROM " + tabellaEvasioneDocCollegato);


                if (rigaDettaglioEvasioneDocCollegato != null)
                {
                    rigaDettaglioEvasioneDocCollegato.TipoDocumentoCollegato = tipoDocumentoCollegato;
                    rigaDettaglioEvasioneDocCollegato.IdDocumentoCollegato = rigaDettaglioDocCollegato.IdDocumento;
                    rigaDettaglioEvasioneDocCollegato.IdRigaDocumentoCollegato = rigaDettaglioDocCollegato.IdRiga;
                    rigaDettaglioEvasioneDocCollegato.NrDettaglioDocumentoCollegato = rigaDettaglioDocCollegato.NrDettaglio;
                    rigaDettaglioEvasioneDocCollegato.NrDettaglioMovimentazioneDocumentoCollegato = rigaDettaglioDocCollegato.NrDettaglioMovimentazione;
                    // The new linked row always has a single evasion, so the link's evasion number
                    // is fixed at 1.
                    rigaDettaglioEvasioneDocCollegato.NrDettaglioEvasioneDocumentoCollegato = 1;
                }

                // These quantity parameters are added only once per pass, after the earlier reads.
                // The replaced movement number is the DettaglioSostituzione copied from the
                // current row.
                pars.Add(new DataParameter("@QtaSostituzione", DataType.Decimal, rigaDettaglioDocCollegato.QtaDettaglio));
                pars.Add(new DataParameter("@QtaSostituzioneBase", DataType.Decimal, rigaDettaglioDocCollegato.QtaDettaglioBase));
                pars.Add(new DataParameter("@NrDettaglioSostituzione", DataType.Int, rigaDettaglioDocCollegato.DettaglioSostituzione));

                // Reduces the replaced detail-1 movement by the new row's quantity and never goes
                // below zero. For example, 10 − 4 gives 6, while 3 − 5 gives 0. The row is also
                // marked RigaSostituita.
                comando.Clear();
                comando.AppendFormat("UPDATE {0} ", tabellaMovimentazioneDocCollegato);
                comando.Append("SET QtaDettaglio = CASE WHEN QtaDettaglio < @QtaSostituzione THEN 0 ELSE QtaDettaglio - @QtaSostituzione END, ");
                comando.Append("QtaDettaglioBase = CASE WHEN QtaDettaglioBase < @QtaSostituzioneBase THEN 0 ELSE QtaDettaglioBase - @QtaSostituzioneBase END, ");
                comando.Append("RigaSostituita = 1 ");
                comando.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND NrDettaglio = 1 AND NrDettaglioMov = @NrDettaglioSostituzione ");
                db.ExecuteCommand(comando.ToString(), pars);

                // Applies the same clamped reduction to the replaced row's evasion record, so that
                // movement and evasion stay equal.
                comando.Clear();
                comando.AppendFormat("UPDATE {0} ", tabellaEvasioneDocCollegato);
                comando.Append("SET QtaDettaglio = CASE WHEN QtaDettaglio < @QtaSostituzione THEN 0 ELSE QtaDettaglio - @QtaSostituzione END, ");
                comando.Append("QtaDettaglioBase = CASE WHEN QtaDettaglioBase < @QtaSostituzioneBase THEN 0 ELSE QtaDettaglioBase - @QtaSostituzioneBase END ");
                comando.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND NrDettaglio = 1 AND NrDettaglioMov = @NrDettaglioSostituzione ");
                db.ExecuteCommand(comando.ToString(), pars);

                // After the reduction, the evasion counts as closed when its evaded quantity Qta
                // reaches the remaining QtaDettaglio. For example, a detail cut to 0 always closes
                // when Qta is 0 or more.
                comando.Clear();
                comando.AppendFormat("UPDATE {0} ", tabellaEvasioneDocCollegato);
                comando.Append("SET Chiusa = CASE WHEN Qta >= QtaDettaglio THEN CAST(1 AS BIT) ELSE CAST(0 AS BIT) END ");
                comando.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND NrDettaglio = 1 AND NrDettaglioMov = @NrDettaglioSostituzione ");
                db.ExecuteCommand(comando.ToString(), pars);


                // A deposit-to-deposit movement has two sides, stored as detail 1 and detail 2.
                // This block mirrors the insert and the reduction onto the side that was not
                // handled above.
                if (depADep)
                {
                    RigaDettaglioMovimentazioneBase rigaDaSostituireDepADep = rigaDettaglioDocCollegato.Clone() as RigaDettaglioMovimentazioneBase;

                    // Picks the opposite side: detail 1 becomes 2, and any other value becomes 1.
                    if (nrDettaglio == 1)
                    {
                        rigaDaSostituireDepADep.NrDettaglio = 2;
                    }
                    else
                    {
                        rigaDaSostituireDepADep.NrDettaglio = 1;
                    }

                    // For an order to a supplier linked to a deferred purchase invoice whose line
                    // has at most one causale detail row, this returns from the whole method. That
                    // skips the rest of this row and any remaining rows in the loop.
                    if (tipoDocumentoCollegato == TipologiaDocumento.FatturaAcquistoDifferita 
                        && Entity.TipoDocumento == TipologiaDocumento.OrdineAFornitore 
                        && IsRigaDaDepADep(db, pars, tipoDocumentoCollegato) == false)
                    {
                        return;
                    }

                    // The flag is read again for the opposite detail, because each side can have
                    // its own causale. A positive flag links this row to the movement number of
                    // the first new row.
                    flagQtaDisponibile = GetFlagQtaDisponibileCausaleDocumentoCollegato(db, pars, rigaDaSostituireDepADep.NrDettaglio, tipoDocumentoCollegato);
                    if (flagQtaDisponibile == Segno.Positivo)
                    {
                        rigaDaSostituireDepADep.NrDettaglioMovimentazioneLink = rigaDettaglioDocCollegato.NrDettaglioMovimentazione;
                        rigaDaSostituireDepADep.NrRigaDettaglioFiltrato = (short)1;
                    }
                    else
                    {
                        rigaDaSostituireDepADep.NrDettaglioMovimentazioneLink = 0;
                        rigaDaSostituireDepADep.NrRigaDettaglioFiltrato = (short)0;
                    }

                    rigaDaSostituireDepADep.State = EntityState.Added;
                 
                    db.ExecuteUpdate(rigaDaSostituireDepADep, "SELECT * FROM " + tabellaMovimentazioneDocCollegato);


                    RigaDettaglioEvasioneCommon MovEvaDaSoDepADep = SetDettaglioEvasioneDocCollegato(rigaDaSostituireDepADep);
                    db.ExecuteUpdate(MovEvaDaSoDepADep, "SELECT * FROM " + tabellaEvasioneDocCollegato);


                    // Repoints the current document's evasion row for the opposite detail and the
                    // same movement number. Detail numbers come from the mirrored row, while the
                    // movement number comes from the first new row.
                    rigaDettaglioEvasioneDocCollegato = Entity.DettaglioEvasione.FirstOrDefault(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == rigaDaSostituireDepADep.NrDettaglio && a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione);
                    if (rigaDettaglioEvasioneDocCollegato != null)
                    {
                        rigaDettaglioEvasioneDocCollegato.TipoDocumentoCollegato = tipoDocumentoCollegato;
                        rigaDettaglioEvasioneDocCollegato.IdDocumentoCollegato = rigaDettaglioDocCollegato.IdDocumento;
                        rigaDettaglioEvasioneDocCollegato.IdRigaDocumentoCollegato = rigaDettaglioDocCollegato.IdRiga;
                        rigaDettaglioEvasioneDocCollegato.NrDettaglioDocumentoCollegato = rigaDaSostituireDepADep.NrDettaglio;
                        rigaDettaglioEvasioneDocCollegato.NrDettaglioMovimentazioneDocumentoCollegato = rigaDettaglioDocCollegato.NrDettaglioMovimentazione;
                        rigaDettaglioEvasioneDocCollegato.NrDettaglioEvasioneDocumentoCollegato = 1;
                    }


                    // Reduces detail 2 of the replaced movement. The detail number here is fixed
                    // at 2 and does not follow the side chosen above.
                    comando.Clear();
                    comando.AppendFormat("UPDATE {0} ", tabellaMovimentazioneDocCollegato);
                    comando.Append("SET QtaDettaglio = CASE WHEN QtaDettaglio < @QtaSostituzione THEN 0 ELSE QtaDettaglio - @QtaSostituzione END, ");
                    comando.Append("QtaDettaglioBase = CASE WHEN QtaDettaglioBase < @QtaSostituzioneBase THEN 0 ELSE QtaDettaglioBase - @QtaSostituzioneBase END ");
                    comando.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND NrDettaglio = 2 AND NrDettaglioMov = @NrDettaglioSostituzione ");
                    db.ExecuteCommand(comando.ToString(), pars);

                    // Applies the same clamped reduction to the detail-2 evasion row of the
                    // replaced movement.
                    comando.Clear();
                    comando.AppendFormat("UPDATE {0} ", tabellaEvasioneDocCollegato);
                    comando.Append("SET QtaDettaglio = CASE WHEN QtaDettaglio < @QtaSostituzione THEN 0 ELSE QtaDettaglio - @QtaSostituzione END, ");
                    comando.Append("QtaDettaglioBase = CASE WHEN QtaDettaglioBase < @QtaSostituzioneBase THEN 0 ELSE QtaDettaglioBase - @QtaSostituzioneBase END ");
                    comando.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND NrDettaglio = 2 AND NrDettaglioMov = @NrDettaglioSostituzione ");
                    db.ExecuteCommand(comando.ToString(), pars);
                }


                // The residual quantities stay zero when the line is serial-managed. In that case
                // the re-inserted rows keep their original quantities.
                decimal quantitaResidua = 0;
                decimal quantitaResiduaBase = 0;
                if (!gestitoMatricole)
                {

                    comando.Clear();
                    // When the linked rows table is PRDDocTeste, the quantity is QtaDaProdurre,
                    // used for both Qta and QtaBase, and the filter is by document only. Any other
                    // table uses the line's Qta/QtaBase.
                    if (tabellaRigaDocCollegato != "PRDDocTeste")
                    {
                        comando.AppendFormat("SELECT Qta, QtaBase FROM {0} ", tabellaRigaDocCollegato);
                        comando.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata ");
                    }
                    else
                    {
                        comando.AppendFormat("SELECT QtaDaProdurre As Qta, QtaDaProdurre As QtaBase FROM {0} ", tabellaRigaDocCollegato);
                        comando.Append("WHERE IdDoc = @IdDocCollegato");
                    }

                    decimal qtaFattura = 0;
                    decimal qtaFatturaBase = 0;
                    DataTable dtQtaFattura = new DataTable();
                    db.ExecuteRead(dtQtaFattura, comando.ToString(), pars);
                    if (dtQtaFattura.Rows.Count > 0)
                    {
                        qtaFattura = dtQtaFattura.Rows[0].GetField<decimal>("Qta");
                        qtaFatturaBase = dtQtaFattura.Rows[0].GetField<decimal>("QtaBase");
                    }

                    // Sums every detail-1 movement of the linked line that is still in the table.
                    // At this point that means the new row plus the reduced replaced row, because
                    // the plain rows were deleted.
                    comando.Clear();
                    comando.AppendFormat("SELECT SUM(QtaDettaglio) As QtaResidua, SUM(QtaDettaglioBase) As QtaResiduaBase FROM {0} ", tabellaMovimentazioneDocCollegato);
                    comando.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND NrDettaglio = 1 ");
                    DataTable dtQtaResidua = new DataTable();
                    db.ExecuteRead(dtQtaResidua, comando.ToString(), pars);
                    if (dtQtaResidua.Rows.Count > 0)
                    {
                        // The residual is the line quantity minus what the detail-1 movements
                        // already cover. For example, a line Qta of 10 with detail rows totalling
                        // 7 leaves 3, which is given to each re-inserted row.
                        quantitaResidua = qtaFattura - dtQtaResidua.Rows[0].GetField<decimal>("QtaResidua");
                        quantitaResiduaBase = qtaFatturaBase - dtQtaResidua.Rows[0].GetField<decimal>("QtaResiduaBase");
                    }
                }
                                

                // Saved detail-1 plain rows are re-inserted with consecutive numbers after the new
                // row. In the example they get 6, 7 and so on.
                listaRigheMov.Where(a => a.NrDettaglio == 1).ToList().ForEach(a => { 
                    a.State = EntityState.Added; 
                    a.NrDettaglioMovimentazione = nrDettaglioMovOrdine++;
                    if (gestitoMatricole == false)
                    {
                        a.QtaDettaglio = quantitaResidua;
                        a.QtaDettaglioBase = quantitaResiduaBase;
                    }
                });
                if (depADep)
                {
                    if (dtNrDettaglioMovOrdine.Rows.Count > 0)
                    {
                        // The counter restarts at the value read plus one (6 in the example). The
                        // detail-2 rows are therefore numbered in parallel with the detail-1 rows,
                        // not after them.
                        nrDettaglioMovOrdine = dtNrDettaglioMovOrdine.Rows[0].GetField<int>("NrDettaglioMov") + 1;
                    }
                    else
                    {
                        nrDettaglioMovOrdine = 1;
                    }
                    listaRigheMov.Where(a => a.NrDettaglio == 2).ToList().ForEach(a => { 
                        a.State = EntityState.Added; 
                        a.NrDettaglioMovimentazione = nrDettaglioMovOrdine++;
                        if (gestitoMatricole == false)
                        {
                            a.QtaDettaglio = quantitaResidua;
                            a.QtaDettaglioBase = quantitaResiduaBase;
                        }
                    });
                }


                // The evasion rows restart from the same base as the movement rows, so each
                // re-inserted evasion row gets the same NrDettaglioMov as the movement row it
                // mirrors.
                if (dtNrDettaglioMovOrdine.Rows.Count > 0)
                {
                    nrDettaglioMovOrdine = dtNrDettaglioMovOrdine.Rows[0].GetField<int>("NrDettaglioMov") + 1;
                }
                else
                {
                    nrDettaglioMovOrdine = 1;
                }
                listaRigheEva.Where(a => a.NrDettaglio == 1).ToList().ForEach(a => { 
                    a.State = EntityState.Added; 
                    a.NrDettaglioMovimentazione = nrDettaglioMovOrdine++;
                    if (gestitoMatricole == false)
                    {
                        a.QtaDettaglio = quantitaResidua;
                        a.QtaDettaglioBase = quantitaResiduaBase;
                    }
                });

                // Detail-2 evasion rows are renumbered only on a deposit-to-deposit flow, exactly
                // as the detail-2 movement rows are. Otherwise they keep their old numbers and
                // state.
                if (depADep)
                {
                    if (dtNrDettaglioMovOrdine.Rows.Count > 0)
                    {
                        nrDettaglioMovOrdine = dtNrDettaglioMovOrdine.Rows[0].GetField<int>("NrDettaglioMov") + 1;
                    }
                    else
                    {
                        nrDettaglioMovOrdine = 1;
                    }
                    listaRigheEva.Where(a => a.NrDettaglio == 2).ToList().ForEach(a => { 
                        a.State = EntityState.Added; 
                        a.NrDettaglioMovimentazione = nrDettaglioMovOrdine++;
                        if (gestitoMatricole == false)
                        {
                            a.QtaDettaglio = quantitaResidua;
                            a.QtaDettaglioBase = quantitaResiduaBase;
                        }
                    });
                }

                
                // Both lists are written through ExecuteUpdate. Only rows whose State was set to
                // Added above are known to be inserted.
                db.ExecuteUpdate(listaRigheMov, "SELECT * FROM " + tabellaMovimentazioneDocCollegato);
                db.ExecuteUpdate(listaRigheEva, "SELECT * FROM " + tabellaEvasioneDocCollegato);
            }
        }

        /// <summary>
        /// Returns true when the linked line has more than one detail row joined to a warehouse
        /// causale. This is read as the line having both sides of a deposit-to-deposit movement.
        /// Zero or one row gives false.
        /// </summary>
        private bool IsRigaDaDepADep(DataDB db, DataParameters pars, TipologiaDocumento tipoDocumentoCollegato)
        {
            DataTable dt = new DataTable();
            StringBuilder comando = new StringBuilder();
            string tabellaRigaDocCollegato = GetTabellaDettaglioRighe(tipoDocumentoCollegato, 0);

            comando.Append("SELECT * ");
            comando.Append($"FROM {tabellaRigaDocCollegato} DR ");
            comando.Append("INNER JOIN MAGCausaliMagazzino C ");
            comando.Append("ON DR.CodCausale = C.CodCausale ");
            comando.Append("WHERE DR.IdDoc = @IdDocCollegato AND DR.IDRiga = @IdRigaCollegata");
            db.ExecuteRead(dt, comando.ToString(), pars);

            return dt.Rows.Count > 1;
        }

        /// <summary>
        /// Reads the quantity-available sign from the causale of the given detail of the linked
        /// line. The integer result is cast to Segno, and the caller compares it only with
        /// Positivo.
        /// </summary>
        private Segno GetFlagQtaDisponibileCausaleDocumentoCollegato(DataDB db, DataParameters pars, int nrDettaglio, TipologiaDocumento tipoDocumentoCollegato)
        {
            StringBuilder comando = new StringBuilder();
            string tabellaRigaDocCollegato = GetTabellaDettaglioRighe(tipoDocumentoCollegato, 0);

            // For production release documents the first nonzero flag wins, checked in this order:
            // available, then stock on hand, then incoming. For example, flags 0, −1, 1 give −1.
            if (this.Entity.TipoDocumento == TipologiaDocumento.ProduzioneRilascio)
            {
                comando.Append("SELECT TOP 1 CASE WHEN C.FlagQtaDisponibile <> 0 THEN C.FlagQtaDisponibile ELSE CASE WHEN C.FlagQtaGiacenza <> 0 THEN C.FlagQtaGiacenza ELSE C.FlagQtaEntrata END END AS FlagQtaDisponibile ");
            }
            else
            {
                comando.Append("SELECT TOP 1 C.FlagQtaDisponibile ");
            }
            
            comando.Append($"FROM {tabellaRigaDocCollegato} DR ");
            comando.Append("INNER JOIN MAGCausaliMagazzino C ");
            comando.Append("ON DR.CodCausale = C.CodCausale ");
            comando.Append("WHERE DR.IdDoc = @IdDocCollegato AND DR.IDRiga = @IdRigaCollegata ");
            // The detail number is an int, so it is appended as a literal while the document and
            // line come from the shared parameters.
            comando.AppendFormat(" AND DR.NrDettaglio = {0} ", nrDettaglio.ToString());

            return (Segno)db.ExecuteScalar<int>(comando.ToString(), pars);
        }

        /// <summary>
        /// Derived engines can override this to return true, which turns on deposit-to-deposit
        /// handling for their documents. The base engine always returns false.
        /// </summary>
        protected virtual bool IsVersamentoConPrelievo()
        {
            return false;
        }

        /// <summary>
        /// Builds the evasion record that goes with a newly inserted linked movement row. It uses
        /// the same key and quantities, evasion number 1, no onward link, nothing evaded and not
        /// closed. The row is marked Added so that ExecuteUpdate inserts it.
        /// </summary>
        protected virtual RigaDettaglioEvasioneCommon SetDettaglioEvasioneDocCollegato(RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione)
        {
            RigaDettaglioEvasioneCommon rigaDettaglioEvasioneNew = new RigaDettaglioEvasioneCommon();

            rigaDettaglioEvasioneNew.State = EntityState.Added;

            rigaDettaglioEvasioneNew.IdDocumento = rigaDettaglioMovimentazione.IdDocumento;
            rigaDettaglioEvasioneNew.IdRiga = rigaDettaglioMovimentazione.IdRiga;
            rigaDettaglioEvasioneNew.NrDettaglio = rigaDettaglioMovimentazione.NrDettaglio;
            rigaDettaglioEvasioneNew.NrDettaglioMovimentazione = rigaDettaglioMovimentazione.NrDettaglioMovimentazione;
            rigaDettaglioEvasioneNew.NrDettaglioEvasione = 1;

            rigaDettaglioEvasioneNew.TipoDocumentoCollegato = 0;
            rigaDettaglioEvasioneNew.IdDocumentoCollegato = 0;
            rigaDettaglioEvasioneNew.IdRigaDocumentoCollegato = 0;
            rigaDettaglioEvasioneNew.NrDettaglioDocumentoCollegato = 0;
            rigaDettaglioEvasioneNew.NrDettaglioMovimentazioneDocumentoCollegato = 0;
            rigaDettaglioEvasioneNew.NrDettaglioEvasioneDocumentoCollegato = 0;

            rigaDettaglioEvasioneNew.QtaDettaglio = rigaDettaglioMovimentazione.QtaDettaglio;
            rigaDettaglioEvasioneNew.QtaDettaglioBase = rigaDettaglioMovimentazione.QtaDettaglioBase;
            rigaDettaglioEvasioneNew.QtaEvasa = 0;
            rigaDettaglioEvasioneNew.QtaEvasaBase = 0;
            rigaDettaglioEvasioneNew.QtaCrossAreaEvasa = 0;
            rigaDettaglioEvasioneNew.QtaCrossAreaEvasaBase = 0;

            rigaDettaglioEvasioneNew.Chiusa = false;

            return rigaDettaglioEvasioneNew;
        }

        /// <summary>
        /// Writes every movement detail row of the current entity to its own table with a single
        /// ExecuteUpdate call. The logger measures how long the write takes.
        /// </summary>
        private void UpdateDettaglioMovimentazione(DataDB db)
        {
            long t1 = Logger.StartTime(null, mItemName);
            StringBuilder selectText = new StringBuilder();
            selectText.AppendFormat("SELECT * FROM {0} ", Entity.TableNameDettagliMovimentazione);
            db.ExecuteUpdate(Entity.DettagliMovimentazione, selectText.ToString());
            Logger.StopTime(t1);
        }
    }

}
