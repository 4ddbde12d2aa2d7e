/*
 * Builds the SQL that lists document rows still available for import into another document, and
 * reads the headers of documents that have selected rows. ComponiSQLRighe returns three parts, in
 * order SELECT, FROM and WHERE, and adds its parameters to parWhere. The SELECT part starts with a
 * CTE that sums the evasion details of each row. When mSoloStruttura is set, the CTE returns no
 * rows and the FROM part begins with SELECT INTO a placeholder table, so only the column structure
 * is produced. Otherwise the rows go into the slave temp table of mTempTesteRighe. Table names
 * depend on the source family (active or passive cycle). GetTesteSelezionate joins the headers to
 * a named rows table and keeps documents that have at least one selected, still usable row.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

#pragma warning disable 1591

namespace Pellarex.Importatore
{
    public abstract partial class ImportatoreDataLayerBase : DataLayerBase
    {
        #region Protected Methods

        // compone le tre parti (CTE + select, from, where) della query delle righe da importare
        protected virtual List<StringBuilder> ComponiSQLRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento, ref DataParameters parWhere)
        {
            // Parts are added in the order select, from, where. Callers can rely on indexes 0, 1
            // and 2.
            var parti = new List<StringBuilder>();

            var select = new StringBuilder();
            // The leading semicolon ends any earlier statement in the batch, because T-SQL
            // requires a WITH clause to follow a terminated statement.
            select.Append("; WITH CTE AS ");
            select.Append("( ");
            select.Append("SELECT ");
            select.Append("T.IdDoc, R.IdRiga, ");
            // For note rows (TipoRiga 3), the closed flag is the detail's own Chiusa. For other
            // rows, the row is closed when the sum of (QtaDettaglio if the detail is closed, else
            // Qta) reaches the total QtaDettaglio. Example: details of 10 and 10, the first closed
            // with Qta 4 and the second with Qta 10, give 10 + 10 = 20 >= 20, so the row is
            // closed.
            select.Append("Chiusa = CASE WHEN TIPORIGA = 3 ");
            select.Append("THEN CASE WHEN R.TipoRiga = 3 ");
            select.Append("THEN DE.Chiusa ELSE CONVERT(bit, 0) END ");
            select.Append("ELSE CASE WHEN SUM(CASE WHEN de.chiusa = 1 THEN de.qtadettaglio ELSE de.Qta END) >= SUM(de.QtaDettaglio) ");
            select.Append(" THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END END, ");
            select.Append("SUM(DE.QtaDettaglioBase) as QtaDettaglioBase, ");
            select.Append("SUM(DE.QtaDettaglio) AS QtaDettaglio, ");
            select.Append("SUM(DE.Qta) AS QtaEvasa, ");
            select.Append("SUM(DE.QtaBase) AS QtaEvasaBase, ");
            select.Append("SUM(DE.QtaDettaglio - DE.Qta) AS QtaDaEvadere, ");
            select.Append("SUM(DE.QtaDettaglioBase - DE.QtaBase) AS QtaDaEvadereBase, ");
            select.Append("SUM(DE.QtaCrossAreaBase) as QtaCrossAreaBase, ");
            select.Append("SUM(DE.QtaCrossArea) AS QtaCrossArea, ");

            // The two families expose different CTE columns. Later expressions use
            // CTE.QtaProdottaBase only in the active case, and CTE.QtaLavorata, CTE.QtaTerzista,
            // CTE.ValoreEvaso and CTE.ChiusuraAValore only in the passive case.
            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
            {
                select.Append("SUM(DE.QtaProdotta) AS QtaProdotta, ");
                select.Append("SUM(DE.QtaProdottaBase) AS QtaProdottaBase, ");
            }
            else
            {
                select.Append("SUM(DE.QtaTerzista) AS QtaTerzista, ");
                select.Append("SUM(DE.QtaTerzistaBase) AS QtaTerzistaBase, ");
                select.Append("SUM(DE.QtaLavorata) AS QtaLavorata, ");
                select.Append("SUM(DE.QtaLavorata) AS QtaLavorataBase, ");
                select.Append("SUM(DE.ValoreEvaso) AS ValoreEvaso, ");
                select.Append("T.ChiusuraAValore, ");
            }

            select.Append("RigaImportata = CONVERT(BIT, CASE WHEN SUM(DE.TipoDocumentoLink) > 0 THEN 1 ELSE 0 END), ");
            select.Append("T.IdAnagrafica, T.TipoAnagrafica, T.TipoDocumento ");
            // The {T}, {R}, {DR}, {DM}, {DE} and {NrDett} placeholders are replaced below, once
            // the text is complete.
            select.Append("FROM {T} AS T ");
            select.Append("INNER JOIN {R} AS R ON T.IdDoc = R.IdDoc ");
            // Joining on a single NrDettaglio value limits the sums to one detail level of each
            // row.
            select.Append("INNER JOIN {DR} AS DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = {NrDett} ");
            select.Append("INNER JOIN {DM} AS DM ON DR.IdDoc = DM.IdDoc AND DR.IDRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            select.Append("INNER JOIN {DE} AS DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");

            // WHERE 0 = 1 empties the CTE, so the final SELECT INTO only creates the target
            // columns.
            if (mSoloStruttura)
                select.Append("WHERE 0 = 1 ");

            // The same CASE used for Chiusa is grouped so that DE.Chiusa can appear unaggregated.
            // A note row whose details differ in Chiusa therefore produces one CTE row per flag
            // value.
            select.Append("GROUP BY T.IdDoc, R.IdRiga, R.TipoRiga, T.IdAnagrafica, T.TipoAnagrafica, T.TipoDocumento, CASE WHEN R.TipoRiga = 3 THEN DE.Chiusa ELSE CONVERT(bit, 0) END ");

            // ChiusuraAValore is selected unaggregated in the passive branch, so it must also be
            // grouped there.
            if (Entity.TipoFamigliaSource != TipoFamigliaDocumento.CicloAttivo)
                select.Append(", T.ChiusuraAValore ");

            select.Append(") ");

            // The ternary reads tempTableTeste only when mSoloStruttura is false. In structure
            // mode the real header table is used instead.
            select.Replace("{T}", mSoloStruttura
                ? (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste")
                : tempTableTeste.TableName);
            select.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
            select.Replace("{DR}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");
            select.Replace("{DM}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioMovimentazione" : "PASDocDettaglioMovimentazione");
            select.Replace("{DE}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");

            // Detail level 2 is used only for a work order imported into a received DDT without
            // subcontractor product entry. Every other case uses level 1.
            if (Entity.Source == TipologiaDocumento.OrdineLavorazione && Entity.Destination == TipologiaDocumento.DDTRicevuto && !Entity.EntrataProdottiTerzista)
                select.Replace("{NrDett}", "2");
            else
                select.Replace("{NrDett}", "1");

            // The INSERT is positional. Its column list must line up one to one with the SELECT
            // list built below, including the two quantity/value columns.
            if (!mSoloStruttura)
            {
                select.AppendFormat("INSERT INTO {0} (TipoRiga, NrRiga, DataPresConsegna, CodArt, Descrizione, ArticoloControparte, CodUnMis, Qta, IdDoc, IdRiga, ", mTempTesteRighe.Slave.TableName);

                // These branches follow the same order as the SELECT branches below. The first
                // three emit ValoreEvaso and the last one emits TotaleDaEvadere, so both lists
                // keep the same length.
                if (Entity.TipoFamigliaSource != Entity.TipoFamiglia && Entity.Source != TipologiaDocumento.OrdineLavorazione)
                    select.Append("QtaDaEvadere, ValoreEvaso, ");
                else if (Entity.Source == TipologiaDocumento.OrdineLavorazione)
                    select.Append("QtaDaEvadere, ValoreEvaso, ");
                else if (Entity.Source == TipologiaDocumento.OrdineAFornitore)
                    select.Append("QtaDaEvadere, ValoreEvaso, ");
                else
                    select.Append("QtaDaEvadere, TotaleDaEvadere, ");

                select.Append("ValoreUnitario, Totale) ");
            }

            // The due quantity is the row quantity minus what the CTE reports as already
            // processed, minus what is already linked in the document being built (TmpTableLink).
            // It is rounded to 6 decimals.
            select.Append("SELECT DISTINCT R.TipoRiga, R.NrRiga, ");
            select.Append("ISNULL(R.DataPresConsegna,R.DataPresConsegnaRichiesta) as DataPresConsegna, ");
            select.Append("R.CodArt, R.Descrizione, ");

            // The counterpart article code comes from the customer table (active cycle) or the
            // supplier table (passive cycle), joined as AC below.
            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
                select.Append("AC.ArtCliente AS ArticoloControparte, ");
            else
                select.Append("AC.ArtFornitore AS ArticoloControparte, ");

            select.Append("R.CodUnMis, R.Qta, R.IdDoc, R.IdRiga, ");

            // This is a cross-family import other than from a work order. Here the linked quantity
            // is multiplied by FC.FattoreConversione before it is subtracted. Example: Qta 10,
            // QtaEvasa 3, linked 2 with factor 1 gives QtaDaEvadere 5.
            if (Entity.TipoFamigliaSource != Entity.TipoFamiglia && Entity.Source != TipologiaDocumento.OrdineLavorazione)
            {
                if (Entity.Destination == TipologiaDocumento.OrdineProduzione)
                    select.Append("ROUND((IsNull(R.Qta,0) - IsNull(CTE.QtaProdottaBase,0) - (IsNull(TmpTableLink.QtaDettaglio,0) * FC.FattoreConversione)),6) As QtaDaEvadere, ");
                else if (Entity.Destination == TipologiaDocumento.RichiestaDiOffertaFornitore || Entity.Destination == TipologiaDocumento.DDTEmessoAFornitore || Entity.Destination == TipologiaDocumento.ImpegnoProduzione)
                    select.Append("ROUND((IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio,0)),6) As QtaDaEvadere, ");
                else if (Entity.Source == TipologiaDocumento.Contratto && Entity.Destination == TipologiaDocumento.OrdineDaCliente)
                    select.Append("ROUND(IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6) As QtaDaEvadere, ");
                else if (Entity.Source == TipologiaDocumento.OrdineDaCliente && Entity.Destination == TipologiaDocumento.OrdineAFornitore)
                    select.Append("ROUND((IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa,0) - IsNull(CTE.QtaCrossAreaBase,0) - (IsNull(TmpTableLink.QtaDettaglio,0) * FC.FattoreConversione)),6) As QtaDaEvadere, ");
                else
                    select.Append("ROUND((IsNull(R.Qta,0) - IsNull(CTE.QtaCrossAreaBase,0) - (IsNull(TmpTableLink.QtaDettaglio,0) * FC.FattoreConversione)),6) As QtaDaEvadere, ");

                // A zero money value fills the ValoreEvaso column that the INSERT list expects for
                // this branch.
                select.Append("CAST(0 AS money) AS ValoreEvaso, ");
            }
            else if (Entity.Source == TipologiaDocumento.OrdineLavorazione)
            {
                // With subcontractor product entry, rows of type 7 subtract the evaded quantity
                // and rows of type 1 subtract the processed quantity. Any other row type gets
                // NULL, because the CASE has no ELSE.
                if (Entity.Destination == TipologiaDocumento.DDTRicevuto)
                {
                    if (Entity.EntrataProdottiTerzista)
                    {
                        select.Append("QtaDaEvadere = CASE WHEN R.TipoRiga = 7 THEN ROUND((IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio,0)),6) ");
                        select.Append("WHEN R.TipoRiga = 1 THEN ROUND((IsNull(R.Qta,0) - IsNull(CTE.QtaLavorata,0) - IsNull(TmpTableLink.QtaDettaglio,0)),6) END, ");
                    }
                    else
                        select.Append("QtaDaEvadere = ROUND(IsNull(CTE.QtaCrossArea,0) - IsNull(CTE.QtaLavorata,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6),  ");
                }
                else if (Entity.Destination == TipologiaDocumento.FatturaRicevuta)
                    select.Append("QtaDaEvadere = ROUND(IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa, 0) - IsNull(TmpTableLink.QtaDettaglio,0),6), ");
                else
                    select.Append("QtaDaEvadere = ROUND(IsNull(R.Qta,0) - IsNull(CTE.QtaCrossArea, 0) - IsNull(CTE.QtaTerzista,0) - IsNull(TmpTableLink.QtaDettaglio,0),6), ");

                // A zero ValoreEvaso keeps the column count equal to the INSERT list for
                // work-order imports.
                select.Append("CAST(0 AS money) AS ValoreEvaso, ");
            }
            else if (Entity.Source == TipologiaDocumento.OrdineAFornitore)
            {
                // A supplier order closed by value proposes its full quantity and the residual
                // value. Example: Totale 100, ValoreEvaso 30, linked 20 gives ValoreEvaso 50.
                // Otherwise the residual quantity is proposed with zero value.
                select.Append("QtaDaEvadere = CASE WHEN CTE.ChiusuraAValore = 0 THEN ROUND((IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio,0)),6) ");
                select.Append("ELSE IsNull(R.Qta,0) END, ");
                select.Append("ValoreEvaso = CASE WHEN CTE.ChiusuraAValore = 1 THEN ROUND((IsNull(R.Totale,0) - IsNull(CTE.ValoreEvaso,0) - IsNull(TmpTableLink.ValoreEvaso,0)),6) ");
                select.Append("ELSE CAST(0 AS money) END, ");
            }
            else if (Entity.Source == TipologiaDocumento.OrdineDaCliente && Entity.Destination == TipologiaDocumento.DDTEmesso)
                select.Append("ROUND((IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa,0) - IsNull(CTE.QtaCrossArea,0) - IsNull(TmpTableLink.QtaDettaglio,0)),6) As QtaDaEvadere, 0 AS TotaleDaEvadere, ");
            else
                select.Append("ROUND((IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio,0)),6) As QtaDaEvadere, 0 AS TotaleDaEvadere, ");

            // These are the last columns, so the list ends without a trailing comma before the
            // FROM part.
            select.Append("R.ValoreUnitario, R.Totale ");
            parti.Add(select);

            var from = new StringBuilder();

            // SELECT INTO needs INTO between the select list and FROM, so it opens the FROM part
            // that directly follows the select part.
            if (mSoloStruttura)
                from.AppendFormat(" INTO {0} ", TempTablePlaceHolder);

            from.Append("FROM CTE ");
            from.Append("INNER JOIN {R} R ON CTE.IdDoc = R.IdDoc AND CTE.IdRiga = R.IdRiga ");
            from.Append("LEFT JOIN {AC} AC ON (CTE.idAnagrafica = AC.idAnagrafica AND ");
            from.Append("R.CodArt = AC.CodArt) ");
            // The LEFT JOIN keeps rows with no link yet. Their NULL link quantities become 0
            // through IsNull in the select and where expressions.
            from.Append("LEFT JOIN " + tempTableRigheDocumento.TableName + " AS TmpTableLink ON R.IdDoc = TmpTableLink.IdDocumentoLink AND ");
            from.Append("R.IdRiga = TmpTableLink.IdRigaLink ");
            // OUTER APPLY keeps a row even when the function returns nothing. Without a link, the
            // target unit falls back to the row's own CodUnMis.
            from.Append("OUTER APPLY dbo.FUNFattoreConversione(R.CodArt,R.CodUnMis,ISNULL(TmpTableLink.UnitaMisura,R.CodUnMis),0) FC ");

            // For a production order destination, INNER JOINs keep only articles with production
            // data and a bill of materials whose CodDistinta equals the article code. Other
            // destinations only optionally join these tables.
            if (Entity.Destination != TipologiaDocumento.OrdineProduzione)
            {
                from.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
                from.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
            }
            else
            {
                from.Append("INNER JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
                from.Append("INNER JOIN MAGArticoliProduzione ON R.CodArt = MAGArticoliProduzione.CodArt ");
                from.Append("INNER JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
            }

            // The FROM part has its own placeholders, so they are replaced separately from the
            // select part.
            from.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
            from.Replace("{O}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocOfferte" : "PASDocOfferte");
            from.Replace("{AC}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "MAGArticoliClienti" : "MAGArticoliFornitori");
            parti.Add(from);

            var where = new StringBuilder();

            // Rows are restricted to source documents of type Entity.Source. parWhere is passed by
            // ref, so its parameters accumulate for the caller.
            parWhere.Add(new DataParameter("@TipoDocumento", DataType.Int, Entity.Source));
            where.Append("WHERE CTE.TipoDocumento = @TipoDocumento ");

            // The filters repeat the same due-quantity expressions as the select list and require
            // the row to be open. Unlinked, open note rows are always admitted through the OR
            // added at the end.
            if (Entity.SoloRigheDaEvadere)
            {
                // Offer to offer: only rows not yet linked in the document being built are kept,
                // whatever their quantities.
                if (Entity.Source == TipologiaDocumento.OffertaDiVendita && Entity.Destination == TipologiaDocumento.OffertaDiVendita)
                    where.Append("AND (TmpTableLink.IdDocumentoLink Is Null AND TmpTableLink.IdRigaLink Is Null) ");
                else
                {
                    // The opening "((" is closed by "AND CTE.Chiusa = 0)", and the outer
                    // parenthesis is closed after the note-row OR clause. Any new branch must keep
                    // this balance.
                    if (Entity.TipoFamigliaSource != Entity.TipoFamiglia && Entity.Source != TipologiaDocumento.OrdineLavorazione)
                    {
                        if (Entity.Destination == TipologiaDocumento.OrdineProduzione)
                            where.Append("AND ((ROUND(IsNull(R.Qta,0) - IsNull(CTE.QtaProdottaBase,0) - (IsNull(TmpTableLink.QtaDettaglio, 0) * FC.FattoreConversione),6) > 0 ");
                        else if (Entity.Source == TipologiaDocumento.OrdineDaCliente && Entity.Destination == TipologiaDocumento.OrdineAFornitore)
                            where.Append("AND ((ROUND(IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa,0) - IsNull(CTE.QtaCrossAreaBase,0) - (IsNull(TmpTableLink.QtaDettaglio, 0) * FC.FattoreConversione),6) > 0 ");
                        else
                            where.Append("AND ((ROUND(IsNull(R.Qta,0) - IsNull(CTE.QtaCrossAreaBase,0) - (IsNull(TmpTableLink.QtaDettaglio, 0) * FC.FattoreConversione),6) > 0 ");

                        where.Append("AND CTE.Chiusa = 0) ");
                    }
                    else if (Entity.Source == TipologiaDocumento.OrdineLavorazione)
                    {
                        // This branch opens three parentheses and closes two. The last one is
                        // closed after the note-row OR clause.
                        if (Entity.Destination == TipologiaDocumento.DDTRicevuto)
                        {
                            if (Entity.EntrataProdottiTerzista)
                            {
                                where.Append("AND (((ROUND(IsNull(R.Qta,0) - IsNull(CTE.QtaLavorata,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6) > 0 AND TipoRiga = 1 AND CTE.Chiusa = 0) ");
                                where.Append("OR (ROUND(IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6) > 0 AND TipoRiga = 7 AND CTE.Chiusa = 0)) ");
                            }
                            else
                                where.Append("AND ((ROUND(IsNull(CTE.QtaCrossArea,0) - IsNull(CTE.QtaLavorata,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6) > 0 AND CTE.Chiusa = 0) ");
                        }
                        else if (Entity.Destination == TipologiaDocumento.FatturaRicevuta)
                            where.Append("AND ((ROUND(IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa, 0) - IsNull(TmpTableLink.QtaDettaglio,0),6) > 0 AND DaFatturare <> 0 AND CTE.Chiusa = 0) ");
                        else
                            where.Append("AND ((ROUND(IsNull(R.Qta,0) - IsNull(CTE.QtaCrossArea,0) - IsNull(CTE.QtaTerzista,0) - IsNull(TmpTableLink.QtaDettaglio,0),6) > 0 AND TipoRiga = 1 AND CTE.Chiusa = 0) ");
                    }
                    else
                    {
                        // A value-closed supplier order stays while its residual value is
                        // positive. Otherwise it stays while its residual quantity is positive.
                        if (Entity.Source == TipologiaDocumento.OrdineAFornitore)
                        {
                            where.Append("AND (((CTE.ChiusuraAValore = 1 AND ROUND(IsNull(R.Totale,0) - IsNull(CTE.ValoreEvaso,0) - IsNull(TmpTableLink.ValoreEvaso, 0),6) > 0) ");
                            where.Append("OR (CTE.ChiusuraAValore = 0 AND ROUND(IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6) > 0) ");
                        }
                        else if (Entity.Source == TipologiaDocumento.OrdineDaCliente && Entity.Destination == TipologiaDocumento.DDTEmesso)
                            where.Append("AND ((ROUND((IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa,0) - IsNull(CTE.QtaCrossArea,0) - IsNull(TmpTableLink.QtaDettaglio,0)),6) > 0 ");
                        else
                            where.Append("AND ((ROUND(IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio, 0),6) > 0 ");

                        where.Append("AND CTE.Chiusa = 0) ");
                    }

                    // le righe nota sono sempre proposte se non chiuse
                    where.Append("OR ((TipoRiga = 3 AND CTE.Chiusa = 0) ");
                    where.Append("AND (TmpTableLink.IdDocumentoLink Is Null AND TmpTableLink.IdRigaLink Is Null))) ");
                }
            }

            // This condition is added after the fully bracketed filter above, so note rows are
            // excluded even when the note-row OR would have admitted them.
            if (!Entity.ConsideraNote)
            {
                parWhere.Add(new DataParameter("@TipoRigaNota", DataType.Int, TipoRigaDocumento.Nota));
                where.Append("AND TipoRiga <> @TipoRigaNota ");
            }

            where.Append("AND R.InTrasformazione = 0 ");
            // The InTrasformazione condition just above is always applied, so rows flagged as in
            // transformation are never proposed.
            parti.Add(where);

            return parti;
        }

        // restituisce le teste dei documenti che hanno almeno una riga selezionata
        protected virtual DataTable GetTesteSelezionate(string tempTableRighe)
        {
            // The {T} and {R} placeholders, including those inside the subqueries, are replaced
            // after the text is built.
            var sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            // TipoScadenzaCollegata is the type of the first installment (NrRata 1) of the
            // header's due date, or 0 when there is none.
            sql.Append("SELECT DISTINCT T.*, IsNull(CogScadenze.TipoRata,0) as TipoScadenzaCollegata, ");
            // These count the automatic and manual cost-centre movements referenced by any row of
            // the same document, skipping empty or zero links.
            sql.Append("MovANACdcAutomatici = (SELECT COUNT(IdMovCdc) \r\n                                                FROM ANAMovCdcTesta \r\n                                                WHERE ANAMovCdcTesta.MovimentoManuale = 0 \r\n                                                      AND ANAMovCdcTesta.IdMovCdc IN (SELECT LinkMovimentoANAcdc \r\n                                                                                      FROM {R} \r\n                                                                                      WHERE IdDoc = T.IdDoc AND IsNull(LinkMovimentoAnaCdc, 0) > 0)),");
            sql.Append("MovANACdcManuali = (SELECT COUNT(IdMovCdc) \r\n                                                FROM ANAMovCdcTesta \r\n                                                WHERE ANAMovCdcTesta.MovimentoManuale = 1 \r\n                                                      AND ANAMovCdcTesta.IdMovCdc IN (SELECT LinkMovimentoANAcdc \r\n                                                                                      FROM {R} \r\n                                                                                      WHERE IdDoc = T.IdDoc AND IsNull(LinkMovimentoAnaCdc, 0) > 0)),");
            sql.Append("MovANAComManuale = COM.MovimentoManuale, ");
            sql.Append("MovANACdcDettagliManuale = CDC.MovimentoManuale ");

            // Only the active cycle adds GeneraAutofattura, fixed to false, so its result has one
            // more column than the passive one.
            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
                sql.Append(", CONVERT(bit, 0) AS GeneraAutofattura ");

            sql.Append("FROM {T} T ");
            // A header appears once for each matching row, and DISTINCT collapses these back to
            // one header.
            sql.Append("INNER JOIN " + tempTableRighe + " As TempTableRighe ON T.IdDoc = TempTableRighe.IdDoc ");
            sql.Append("LEFT JOIN COGScadenze ON T.IdScadenza = COGScadenze.IdScadenza AND COGScadenze.NrRata=1 ");
            sql.Append("LEFT JOIN ANAMovCommessaTeste COM ON (T.LinkMovimentoANACommesse = COM.IdMovCommessa) ");
            sql.Append("LEFT JOIN ANAMovCdcTesta CDC ON (T.LinkMovimentoANACdc = CDC.IdMovCdc) ");
            // A selected row counts only if it is a note with nothing due or a non-note row with a
            // positive due quantity.
            sql.Append("WHERE TempTableRighe.IsSelected <> 0 ");
            sql.Append("AND ((TempTableRighe.QtaDaEvadere = 0 AND TempTableRighe.TipoRiga = 3) OR (TempTableRighe.TipoRiga <> 3 AND TempTableRighe.QtaDaEvadere > 0))");

            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
            {
                sql.Replace("{T}", "ATTDocTeste");
                sql.Replace("{R}", "ATTDocRighe");
            }
            else
            {
                sql.Replace("{T}", "PASDocTeste");
                sql.Replace("{R}", "PASDocRighe");
            }

            var teste = new DataTable();
            // The result is read into a new DataTable through a database object created for this
            // call.
            db.ExecuteRead(teste, sql.ToString());

            return teste;
        }

        #endregion Protected Methods
    }
}
