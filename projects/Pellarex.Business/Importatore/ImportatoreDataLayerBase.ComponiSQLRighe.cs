/*
 * Builds, as SQL text, the query that lists source-document rows still open for evasion into a new
 * document, together with how much of each row is left. The first builder holds a CTE that sums
 * each row's evasion details, then an optional INSERT into mTempSoloRighe and the SELECT column
 * list. The second holds the FROM and JOIN clauses, and the third comes from ComponiSQLWhere.
 * Table names are written as placeholders such as {T} or {R} and replaced with active- or
 * passive-cycle tables according to Entity.TipoFamigliaSource. When mSoloStruttura is set, the CTE
 * filter returns no rows and the SELECT goes INTO a placeholder table, so only the column layout
 * is produced.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Text;

namespace Pellarex.Importatore
{
    /// <summary>
    /// Classe di accesso a db per l'importatore
    /// </summary>
    public abstract partial class ImportatoreDataLayerBase : DataLayerBase
    {
        /// <summary>
        /// funzione per ritornare le query che verranno poi chiamate per effettuare l'evasione tra documenti
        /// </summary>
        /// <param name="tempTableRigheDocumento">tabella temporanea per le righe in cui salvare i documenti caricati</param>
        /// <param name="parWhere">parametri utilizzati nelle query sql</param>
        /// <returns>lista di stringbuilder con le query sql</returns>
        protected virtual List<StringBuilder> ComponiSQLRighe(TempTable tempTableRigheDocumento, ref DataParameters parWhere)
        {
            // The three builders are pieces of one statement: the SELECT list ends in the first
            // and its FROM starts in the second, so they only form valid SQL when joined in list
            // order.
            List<StringBuilder> sbReturn = new List<StringBuilder>();
            StringBuilder SbOut = new StringBuilder();

            // The leading semicolon ends any statement placed before it, which T-SQL requires
            // before a WITH clause.
            SbOut.Append("; WITH CTE AS ");
            SbOut.Append("( ");
            SbOut.Append("SELECT ");
            SbOut.Append("R.IdDoc, R.IdRiga, ");
            SbOut.Append("Chiusa = CASE WHEN R.TIPORIGA = 3 ");
            SbOut.Append("THEN CASE WHEN R.TipoRiga = 3 ");
            SbOut.Append("THEN DE.Chiusa ELSE CONVERT(bit, 0) END ");
            // For rows other than type 3, a row counts as closed when the sum of its details'
            // quantities reaches the sum of QtaDettaglio, with closed details counted as fully
            // evaded. Example: details of 10 and 5, evaded 10 and 2, the second closed: 10 + 5 =
            // 15 >= 15, so Chiusa is 1.
            SbOut.Append("ELSE CASE WHEN SUM(CASE WHEN de.chiusa = 1 THEN de.qtadettaglio ELSE de.Qta END) >= SUM(de.QtaDettaglio) ");
            SbOut.Append(" THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END END, ");
            SbOut.Append("SUM(DE.QtaDettaglioBase) as QtaDettaglioBase, ");
            SbOut.Append("SUM(DE.QtaDettaglio) AS QtaDettaglio, ");
            SbOut.Append("SUM(DE.Qta) AS QtaEvasa, ");
            SbOut.Append("SUM(DE.QtaBase) AS QtaEvasaBase, ");
            // Remaining quantity per row is the sum of each detail's ordered minus evaded amount,
            // in both the row unit and the base unit.
            SbOut.Append("SUM(DE.QtaDettaglio - DE.Qta) AS QtaDaEvadere, ");
            SbOut.Append("SUM(DE.QtaDettaglioBase - DE.QtaBase) AS QtaDaEvadereBase, ");
            SbOut.Append("SUM(DE.QtaCrossAreaBase) as QtaCrossAreaBase, ");
            SbOut.Append("SUM(DE.QtaCrossArea) AS QtaCrossArea, ");
            // The aggregated columns differ by cycle, and the SELECT below reads some of them
            // through the DE alias, such as QtaLavorata, QtaTerzista and ValoreEvaso on the
            // passive side.
            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
            {
                SbOut.Append("SUM(DE.QtaProdotta) AS QtaProdotta, ");
                SbOut.Append("SUM(DE.QtaProdottaBase) AS QtaProdottaBase, ");
            }
            else
            {
                SbOut.Append("SUM(DE.QtaTerzista) AS QtaTerzista, ");
                SbOut.Append("SUM(DE.QtaTerzistaBase) AS QtaTerzistaBase, ");
                SbOut.Append("SUM(DE.QtaLavorata) AS QtaLavorata, ");
                SbOut.Append("SUM(DE.QtaLavorata) AS QtaLavorataBase, ");
                SbOut.Append("SUM(DE.ValoreEvaso) AS ValoreEvaso, ");
            }
            // A row is flagged as imported when the summed link type of its details is greater
            // than zero.
            SbOut.Append("RigaImportata = CONVERT(BIT, CASE WHEN SUM(DE.TipoDocumentoLink) > 0 THEN 1 ELSE 0 END) ");
            SbOut.Append("FROM {T} AS T ");
            SbOut.Append("INNER JOIN {R} AS R ON T.IdDoc = R.IdDoc ");
            // Only detail rows whose NrDettaglio equals {NrDett} are joined, so each row
            // contributes one detail level to the sums.
            SbOut.Append("INNER JOIN {DR} AS DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = {NrDett} ");
            SbOut.Append("INNER JOIN {DM} AS DM ON DR.IdDoc = DM.IdDoc AND DR.IDRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            // These are inner joins, so rows with no movement or evasion detail drop out of the
            // CTE. Because the outer query also inner-joins the CTE, those rows are missing from
            // the final result too.
            SbOut.Append("INNER JOIN {DE} AS DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            // Joins the rows of the document each evasion detail links to, so their row type can
            // be filtered below.
            if (Entity.DDTProvenienteTerzista)
            {
                SbOut.Append("INNER JOIN {RLAV} AS RLAV ON DE.IdDocumentoLink = RLAV.IdDoc ");
            }

            if (mSoloStruttura)
            {
                // A condition that is always false keeps the CTE's columns but yields no rows,
                // which is enough when only the structure is needed.
                SbOut.Append("WHERE 0 = 1 ");
            }
            else
            {
                // Only parameter names are written here; this method adds no values for
                // @TipoDocumento, @DataDocumento or @IdAnagrafica.
                SbOut.Append("WHERE T.TipoDocumento = @TipoDocumento ");
                if (!DBHelper.IsNullDate(Entity.DataDocumento))
                {
                    SbOut.Append("AND T.DataDocumento >= @DataDocumento ");
                }
                // The counterparty filter is skipped for Corrispettivo sources and when no
                // counterparty is set (Controparte 0).
                if (Entity.Source != TipologiaDocumento.Corrispettivo && Entity.Controparte != 0)
                {
                    SbOut.Append("AND T.IdAnagrafica = @IdAnagrafica ");
                }
                if (Entity.DDTProvenienteTerzista)
                {
                    // Keeps only details with link type 17, rows with no parent article link, and
                    // linked rows of type 8.
                    SbOut.Append("AND DE.TipoDocumentoLink = 17 AND R.LinkCodArtPadre = 0 ");
                    SbOut.Append("AND RLAV.TipoRiga = 8 ");
                }
            }

            // Adding the Chiusa CASE to the GROUP BY splits type 3 rows by their details' Chiusa
            // value, while other rows form one group each. The closing parenthesis ends the CTE.
            SbOut.Append("GROUP BY R.IdDoc, R.IdRiga, R.TipoRiga, CASE WHEN R.TipoRiga = 3 THEN DE.Chiusa ELSE CONVERT(bit, 0) END) ");
            // Replace acts on the whole builder text, so every occurrence of each placeholder gets
            // the same cycle-specific table.
            SbOut.Replace("{T}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocTeste" : "PASDocTeste");
            SbOut.Replace("{R}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocRighe" : "PASDocRighe");
            SbOut.Replace("{DR}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");
            SbOut.Replace("{DM}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocDettaglioMovimentazione" : "PASDocDettaglioMovimentazione");
            SbOut.Replace("{DE}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");
            // The second detail level is used only for a work order going to a subcontractor
            // return DDT without product entry; all other cases read detail level 1.
            if (Entity.Source == TipologiaDocumento.OrdineLavorazione && Entity.Destination == TipologiaDocumento.DDTRientroTerzista && !Entity.EntrataProdottiTerzista)
            {
                SbOut.Replace("{NrDett}", "2");
            }
            else
            {
                SbOut.Replace("{NrDett}", "1");
            }
            // {RLAV} exists in the text only when the join above was added, and it always maps to
            // passive rows.
            if (Entity.DDTProvenienteTerzista)
            {
                SbOut.Replace("{RLAV}", "PASDocRighe");
            }
            if (!mSoloStruttura)
            {
                // The INSERT column list is matched to the SELECT below by position, so both must
                // keep the same order and count.
                SbOut.AppendFormat("INSERT INTO {0} ( ", mTempSoloRighe.TableName);
                SbOut.Append("TipoRiga, NrRiga, Priorita, DataPresConsegna, CodiceCIG, CodiceCUP, R.CodArt, R.Descrizione, ArticoloControparte, ");
                SbOut.Append("CodUnMis, Qta, IdDoc, IdRiga, ");
                // The second evasion column is ValoreEvaso whenever the SELECT below produces
                // ValoreEvaso: when the cycles differ, or the source is a work order or a supplier
                // order. Otherwise it is TotaleDaEvadere. These branches must stay aligned with
                // the SELECT branches.
                if (Entity.TipoFamigliaSource != Entity.TipoFamiglia && Entity.Source != TipologiaDocumento.OrdineLavorazione)
                {
                    SbOut.Append("QtaDaEvadere, ValoreEvaso, ");
                }
                else if (Entity.Source == TipologiaDocumento.OrdineLavorazione)
                {
                    SbOut.Append("QtaDaEvadere, ValoreEvaso, ");
                }
                else if (Entity.Source == TipologiaDocumento.OrdineAFornitore)
                {
                    SbOut.Append("QtaDaEvadere, ValoreEvaso, ");
                }
                else
                {
                    SbOut.Append("QtaDaEvadere, TotaleDaEvadere, ");
                }
                SbOut.Append("DataDocumento, NumeroDocumento, CodDivisa, RagioneSociale, ValoreUnitario, Totale ");
                SbOut.Append(") ");
            }
            SbOut.Append("SELECT R.TipoRiga, R.NrRiga, ");
            // Priority is read only from active-cycle rows; passive rows get a constant 0.
            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
            {
                SbOut.Append("ISNULL(R.Priorita,0) AS Priorita, ");
            }
            else
            {
                SbOut.Append("0 AS Priorita, ");
            }
            // The delivery date falls back to the requested delivery date when the planned one is
            // NULL.
            SbOut.Append("ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) as DataPresConsegna, CodiceCIG, CodiceCUP, ");
            SbOut.Append("R.CodArt, R.Descrizione, ");
            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
            {
                // The counterparty's own article code comes from the customer or supplier article
                // table joined as AC.
                SbOut.Append("AC.ArtCliente AS ArticoloControparte, ");
            }
            else
            {
                SbOut.Append("AC.ArtFornitore AS ArticoloControparte, ");
            }
            SbOut.Append("R.CodUnMis, R.Qta, ");
            SbOut.Append("R.IdDoc As IdDoc, R.IdRiga, ");
            // When source and target cycles differ, remaining quantity is computed in base units.
            // The amount already linked in the temp table is converted with FC. Example: QtaBase
            // 100, produced base 30, linked 5 with factor 2 gives 100 - 30 - 10 = 60.
            if (Entity.TipoFamigliaSource != Entity.TipoFamiglia)
            {
                if (Entity.Destination == TipologiaDocumento.OrdineLavorazione)
                {
                    SbOut.Append("ROUND((IsNull(R.QtaBase,0) - IsNull(DE.QtaProdottaBase,0) - (IsNull(TmpTableLink.QtaDettaglio,0) * FC.FattoreConversione)),6) As QtaDaEvadere, ");
                }
                else if (Entity.Destination == TipologiaDocumento.NotaDiCreditoEmessa || Entity.Destination == TipologiaDocumento.FatturaScorta || Entity.Destination == TipologiaDocumento.FatturaDiretta)
                {
                    // Credit notes and invoices work in the row's own unit, so no conversion
                    // factor is applied.
                    SbOut.Append("ROUND((IsNull(R.Qta,0) - IsNull(DE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio,0)),6) As QtaDaEvadere, ");
                }
                else if(Entity.Source == TipologiaDocumento.CaricoMagazzino && Entity.Destination == TipologiaDocumento.OrdineDaCliente)
                {
                    SbOut.Append("ROUND(IsNull(R.QtaBase,0) - IsNull(DE.QtaEvasaBase,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6) As QtaDaEvadere, ");
                }
                else if (Entity.Source == TipologiaDocumento.OrdineDaCliente && Entity.Destination == TipologiaDocumento.OrdineAFornitore)
                {
                    // For customer orders feeding supplier orders, the cross-area base quantity is
                    // subtracted as well.
                    SbOut.Append("ROUND((IsNull(R.QtaBase,0) - IsNull(DE.QtaEvasaBase,0) - IsNull(DE.QtaCrossAreaBase,0) - (IsNull(TmpTableLink.QtaDettaglio,0) * FC.FattoreConversione)),6) As QtaDaEvadere, ");
                }
                else
                {
                    SbOut.Append("ROUND((IsNull(R.QtaBase,0) - IsNull(DE.QtaCrossAreaBase,0) - (IsNull(TmpTableLink.QtaDettaglio,0) * FC.FattoreConversione)),6) As QtaDaEvadere, ");
                }
                // The value column is a money-typed zero so the INSERT and SELECT INTO get a
                // consistent type.
                SbOut.Append("CAST(0 AS money) AS ValoreEvaso, ");
            }
            else if (Entity.Source == TipologiaDocumento.OrdineLavorazione)
            {
                if (Entity.Destination == TipologiaDocumento.DDTRientroTerzista)
                {
                    if (Entity.EntrataProdottiTerzista)
                    {
                        // For subcontractor returns with product entry, type 7 rows subtract the
                        // evaded quantity and type 1 rows the worked quantity. Any other row type
                        // gets NULL because the CASE has no ELSE.
                        SbOut.Append("QtaDaEvadere = CASE WHEN R.TipoRiga = 7 THEN ROUND((IsNull(R.Qta,0) - IsNull(DE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio,0)),6) ");
                        SbOut.Append("WHEN R.TipoRiga = 1 THEN ROUND((IsNull(R.Qta,0) - IsNull(DE.QtaLavorata,0) - IsNull(TmpTableLink.QtaDettaglio,0)),6) END, ");
                    }
                    else
                    {
                        // Without product entry, the remaining quantity is what went out
                        // cross-area minus what has already been worked.
                        SbOut.Append("QtaDaEvadere = ROUND(IsNull(DE.QtaCrossArea,0) - IsNull(DE.QtaLavorata,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6), ");
                    }
                }
                else if (Entity.Destination == TipologiaDocumento.FatturaAcquistoDifferita)
                {
                    SbOut.Append("QtaDaEvadere = ROUND(IsNull(R.Qta,0) - IsNull(DE.QtaEvasa, 0) - IsNull(TmpTableLink.QtaDettaglio,0),6), ");
                }
                else
                {
                    // Other work-order targets also subtract the quantity already sent to the
                    // subcontractor.
                    SbOut.Append("QtaDaEvadere = ROUND(IsNull(R.Qta,0) - IsNull(DE.QtaEvasa, 0) - IsNull(DE.QtaTerzista,0) - IsNull(TmpTableLink.QtaDettaglio,0),6), ");
                }
                SbOut.Append("CAST(0 AS money) AS ValoreEvaso, ");
            }
            else if (Entity.Source == TipologiaDocumento.OrdineAFornitore)
            {
                // For supplier orders closed by value (ChiusuraAValore 1), the whole row quantity
                // stays available and the value drives evasion instead. Example: total 500, evaded
                // 200, linked 100 gives ValoreEvaso 200.
                SbOut.Append("QtaDaEvadere = CASE WHEN T.ChiusuraAValore = 0 THEN ROUND((IsNull(R.Qta,0) - IsNull(DE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio,0)),6) ");
                SbOut.Append("ELSE IsNull(R.Qta,0) END, ");
                SbOut.Append("ValoreEvaso = CASE WHEN T.ChiusuraAValore = 1 THEN ROUND((IsNull(R.Totale,0) - IsNull(DE.ValoreEvaso,0) - IsNull(TmpTableLink.ValoreEvaso,0)),6) ");
                SbOut.Append("ELSE CAST(0 AS money) END, ");
            }
            else if (Entity.Source == TipologiaDocumento.OrdineDaCliente && Entity.Destination == TipologiaDocumento.DDTEmesso)
            {
                // Customer orders going to a DDT also subtract the cross-area quantity.
                SbOut.Append("ROUND((IsNull(R.Qta,0) - IsNull(DE.QtaEvasa,0) - IsNull(DE.QtaCrossArea,0) - IsNull(TmpTableLink.QtaDettaglio,0)),6) As QtaDaEvadere, " +
                "0 AS TotaleDaEvadere, ");
            }
            else
            {
                SbOut.Append("ROUND((IsNull(R.Qta,0) - IsNull(DE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio,0)),6) As QtaDaEvadere, " +
                "0 AS TotaleDaEvadere, ");
            }

            SbOut.Append("T.DataDocumento As DataDocumento, T.NumeroDocumento As NumeroDocumento, ");
            SbOut.Append("T.CodDivisa, A.RagioneSociale, ");
            SbOut.Append("R.ValoreUnitario, R.Totale ");
            sbReturn.Add(SbOut);

            StringBuilder SbFrom = new StringBuilder();
            if (mSoloStruttura)
            {
                // INTO must come between the column list and FROM, which is why it opens this
                // second builder and creates a table shaped like the SELECT.
                SbFrom.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            }
            SbFrom.Append("FROM {R} R ");
            SbFrom.Append("INNER JOIN {T} T ON R.IdDoc = T.IdDoc ");
            // The CTE is aliased DE, so DE.QtaEvasa and similar names in the SELECT refer to its
            // per-row sums. Because this is an inner join, rows with no evasion detail are
            // excluded.
            SbFrom.Append("INNER JOIN CTE DE ON R.IdDoc = DE.IdDoc AND R.IdRiga = DE.IdRiga ");
            SbFrom.Append("INNER JOIN {C} C ON R.IdDoc = C.IdDoc ");
            if (Entity.Source == TipologiaDocumento.Preventivo || Entity.Source == TipologiaDocumento.PreventivoAcquisto)
            {
                // For quotes, the inner join on offers keeps only documents that have an offer
                // record.
                SbFrom.Append("INNER JOIN {O} O ON T.IdDoc = o.IdDoc ");
            }
            if (Entity.Source == TipologiaDocumento.Corrispettivo)
            {
                // Corrispettivo documents may have no registry entry, so a LEFT JOIN keeps them
                // with a NULL RagioneSociale.
                SbFrom.Append("LEFT JOIN {A} A ON T.IdAnagrafica = A.IdAnagrafica ");
            }
            else
            {
                SbFrom.Append("INNER JOIN {A} A ON T.IdAnagrafica = A.IdAnagrafica ");
            }
            SbFrom.Append("LEFT JOIN {AC} AC ON T.idAnagrafica = AC.idAnagrafica AND ");
            SbFrom.Append("R.CodArt = AC.CodArt ");
            if (Entity.Destination != TipologiaDocumento.OrdineLavorazione)
            {
                SbFrom.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
                SbFrom.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta AND R.IdRevisioneSL = PRDDistintaTesta.IdRevisione ");
            }
            else
            {
                // Work-order targets require an article with production data and a matching
                // bill-of-materials revision; rows lacking either are dropped.
                SbFrom.Append("INNER JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
                SbFrom.Append("INNER JOIN MAGArticoliProduzione ON R.CodArt = MAGArticoliProduzione.CodArt ");
                SbFrom.Append("INNER JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta AND R.IdRevisioneSL = PRDDistintaTesta.IdRevisione ");
            }
            if (Entity.Source == TipologiaDocumento.OrdineDaCliente && (Entity.Destination == TipologiaDocumento.FatturaImmediata ||
                Entity.Destination == TipologiaDocumento.FatturaDifferita || Entity.Destination == TipologiaDocumento.SchedaLavoroPreview)
                || (Entity.Source == TipologiaDocumento.Preventivo && Entity.Destination == TipologiaDocumento.OrdineDaCliente))
            {
                // The billing typology is joined only for these source/target pairs; the LEFT JOIN
                // keeps documents without one.
                SbFrom.Append("LEFT JOIN STDTipologieFatturazione TF on  T.CodTipologiaFat = TF.CodTipologia ");
            }
            // The temp table holds rows already loaded in the document being built. Rows with no
            // link get NULLs here, which the ISNULL calls in the remaining-quantity formulas turn
            // into 0.
            SbFrom.Append("LEFT JOIN " + tempTableRigheDocumento.TableName + " AS TmpTableLink ON R.IdDoc = TmpTableLink.IdDocumentoLink AND " +
            "R.IdRiga = TmpTableLink.IdRigaLink ");
            if (Entity.Source == TipologiaDocumento.CaricoMagazzino && Entity.Destination == TipologiaDocumento.OrdineDaCliente)
            {
                // Warehouse loads toward customer orders keep only documents whose property code
                // exists in the passive property table.
                SbFrom.Append("INNER JOIN PASProprieta ON T.CodProprieta = PASProprieta.CodProprieta ");
            }
            if (Entity.Source == TipologiaDocumento.OrdineDaCliente && Entity.Destination == TipologiaDocumento.OrdineDaCliente)
            {
                SbFrom.Append("INNER JOIN ATTProprieta ON T.CodProprieta = ATTProprieta.CodProprieta ");
            }
            // FC gives the factor from the row's unit to the linked temp row's unit, or to the
            // row's own unit when there is no link. OUTER APPLY keeps the row even if the function
            // returns nothing.
            SbFrom.Append("OUTER APPLY dbo.FUNFattoreConversione(R.CodArt,R.CodUnMis,ISNULL(TmpTableLink.UnitaMisura,R.CodUnMis),0) FC ");
            // SbFrom has its own placeholders, so they are replaced separately. {A} switches to
            // the CRM registry when Entity.Leads is true.
            SbFrom.Replace("{T}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocTeste" : "PASDocTeste");
            SbFrom.Replace("{R}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocRighe" : "PASDocRighe");
            SbFrom.Replace("{C}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocCoda" : "PASDocCoda");
            SbFrom.Replace("{O}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "ATTDocOfferte" : "PASDocOfferte");
            SbFrom.Replace("{A}", (Entity.Leads == false) ? "STDAnagrafiche" : "CRMAnagrafiche");
            SbFrom.Replace("{AC}", (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo) ? "MAGArticoliClienti" : "MAGArticoliFornitori");
            sbReturn.Add(SbFrom);
            // The WHERE part is built last and receives parWhere by reference.
            sbReturn.Add(ComponiSQLWhere(ref parWhere));

            return sbReturn;
        }

    }
}
