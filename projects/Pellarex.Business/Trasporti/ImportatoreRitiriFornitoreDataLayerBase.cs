/*
 * Lists source documents (headers and lines) that a supplier pickup document can still draw from,
 * fills a master/detail pair of temp tables with them, and then reads back whatever the user
 * selected. RefreshData is the entry point: it records lines already linked to the current
 * document, builds the temp tables once with mSoloStruttura set to true (column shape only), then
 * again with it false to insert rows, and finally prunes the result. GetSelezioneTeste and
 * ControlloTesteSelezionate then run checks and reads against the selection. Every query reads
 * Entity, so Init must run first. Each query picks the ATT or PAS tables from
 * Entity.TipoFamigliaSource.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Importatore;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Abstract data layer. Subclasses wrap the SQL pieces built here into temp table queries and
    /// create the linked header/line temp tables. The base class drives the refresh sequence and
    /// the reads of the selection.
    /// </summary>
    public abstract class ImportatoreRitiriFornitoreDataLayerBase : DataLayerBase
    {
        /// <summary>
        /// Holds the filters and options for the import. It is set only by Init. Every query
        /// builder and check dereferences it, so any call made before Init fails with a null
        /// reference.
        /// </summary>
        protected ImportatorePerRitiriFornitoreEntity Entity;

        /// <summary>
        /// When true, the builders emit "WHERE 0 = 1" and SELECT ... INTO the temp table
        /// placeholder, which gives the column shape with no rows. When false, they emit INSERT
        /// INTO the existing temp tables. RefreshData sets it to true for the first pass and to
        /// false for the second.
        /// </summary>
        protected bool mSoloStruttura;

        /// <summary>
        /// Header (Master) and line (Slave) temp tables, linked on IdDoc. RefreshData assigns this
        /// between its two passes. It must be assigned before the insert pass, because the
        /// non-structure builders read its table names.
        /// </summary>
        protected TempTable1N mTempTesteRighe;

        /// <summary>
        /// Returns the SQL text and parameters that produce the header temp table. RefreshData
        /// calls it once per mSoloStruttura phase and passes in the table of lines already linked
        /// to the current document.
        /// </summary>
        public abstract ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento); 

        /// <summary>
        /// tempTableTeste is null during the structure pass and is the header temp table during the
        /// insert pass. The line query in the insert pass reads its headers from that table.
        /// </summary>
        public abstract ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento);
    
        /// <summary>
        /// Builds the linked header/line temp tables from the two structure queries, joined through
        /// the given relation. RefreshData relates them on IdDoc.
        /// </summary>
        protected abstract TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation);

        protected ImportatoreRitiriFornitoreDataLayerBase(string itemName) : base(itemName) { }

        /// <summary>
        /// Must be called before any other member, because every builder reads Entity without a
        /// null check.
        /// </summary>
        public void Init(ImportatorePerRitiriFornitoreEntity entity)
        {
            this.Entity = entity;
        }

        /// <summary>
        /// Returns three builders that together form one statement. Piece 0 holds the CTE, the
        /// INSERT header in fill mode, and the SELECT column list. Piece 1 holds FROM and JOINs,
        /// and it references the CTE defined in piece 0. Piece 2 holds the WHERE clause from
        /// ComponiSQLWhere. Parameters are added to parWhere only while piece 2 is built.
        /// </summary>
        protected virtual List<StringBuilder> ComponiSQLTeste(TempTable tempTableRigheDocumento, ref DataParameters parWhere)
        {
            List<StringBuilder> returnValue = new List<StringBuilder>();

            StringBuilder sbSelectCTE = new StringBuilder();
            // The leading semicolon closes any statement placed before this text, because T-SQL
            // requires the statement before WITH to be terminated.
            sbSelectCTE.Append("; WITH CTE AS ");
            sbSelectCTE.Append("( ");
            sbSelectCTE.Append("SELECT ");
            // The CTE aggregates the evasion detail rows of each document line, giving its closed
            // state and its remaining quantity.
            sbSelectCTE.Append("R.IdDoc, R.IdRiga, ");
            // For TipoRiga 3 the flag is DE.Chiusa itself. For other lines it is 1 when the sum of
            // (QtaDettaglio if closed, else Qta) is at least the sum of QtaDettaglio. Example:
            // QtaDettaglio 10 and 5, Qta 4 and 5, none closed gives 9 < 15, so 0. If the first row
            // is closed, 10+5 = 15 >= 15, so 1.
            sbSelectCTE.Append("Chiusa = CASE WHEN R.TIPORIGA = 3 ");
            sbSelectCTE.Append("THEN CASE WHEN R.TipoRiga = 3 ");
            sbSelectCTE.Append("THEN DE.Chiusa ELSE CONVERT(bit, 0) END ");
            sbSelectCTE.Append("ELSE CASE WHEN SUM(CASE WHEN de.chiusa = 1 THEN de.qtadettaglio ELSE de.Qta END) >= SUM(de.QtaDettaglio) ");
            sbSelectCTE.Append(" THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END END, ");
            // Remaining quantity is the sum of QtaDettaglio minus Qta. With the numbers above, 15
            // - 9 = 6. The Base column does the same in base units.
            sbSelectCTE.Append("SUM(DE.QtaDettaglio - DE.Qta) AS QtaDaEvadere, ");
            sbSelectCTE.Append("SUM(DE.QtaDettaglioBase - DE.QtaBase) AS QtaDaEvadereBase ");
            sbSelectCTE.Append("FROM {T} AS T ");
            sbSelectCTE.Append("INNER JOIN {R} AS R ON T.IdDoc = R.IdDoc ");
            // DR is restricted to NrDettaglio = 1, so only movement and evasion rows under the
            // first detail of each line are aggregated.
            sbSelectCTE.Append("INNER JOIN {DR} AS DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = 1 ");
            sbSelectCTE.Append("INNER JOIN {DM} AS DM ON DR.IdDoc = DM.IdDoc AND DR.IDRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            sbSelectCTE.Append("INNER JOIN {DE} AS DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            // In structure mode the CTE returns no rows. In fill mode it filters by document type
            // and, if a date is set, by date.
            if (mSoloStruttura)
                sbSelectCTE.Append("WHERE 0 = 1");
            else
            {
                // @TipoDocumento and @DataDocumento are declared only by ComponiSQLWhere below,
                // under the same conditions. If that call or its date test changed, this text
                // would reference undeclared variables.
                sbSelectCTE.Append("WHERE T.TipoDocumento = @TipoDocumento ");
                if (!DBHelper.IsNullDate(Entity.DataDocumento))
                    sbSelectCTE.Append("AND T.DataDocumento >= @DataDocumento ");
            }
            // The TipoRiga-3 CASE is part of the GROUP BY, so closed and open evasion rows of such
            // a line become separate CTE rows. The closing parenthesis ends the CTE.
            sbSelectCTE.Append(" GROUP BY R.IdDoc, R.IdRiga, R.TipoRiga, CASE WHEN R.TipoRiga = 3 THEN DE.Chiusa ELSE CONVERT(bit, 0) END) ");
            // The placeholders are replaced only after the text is complete. Active cycle maps to
            // ATT tables, and any other family maps to PAS tables.
            sbSelectCTE.Replace("{T}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");
            sbSelectCTE.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
            sbSelectCTE.Replace("{DR}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");
            sbSelectCTE.Replace("{DM}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioMovimentazione" : "PASDocDettaglioMovimentazione");
            sbSelectCTE.Replace("{DE}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");

            if (!mSoloStruttura)
            {
                // In fill mode the SELECT below feeds the header temp table. The column order here
                // must match the SELECT list item by item.
                sbSelectCTE.AppendFormat("INSERT INTO {0} ( ", mTempTesteRighe.Master.TableName);
                sbSelectCTE.Append("Priorita, ChiusuraAValore, ");
                sbSelectCTE.Append("DataDocumento, NumeroDocumento, TipoDocumento, ");
                sbSelectCTE.Append("CodDivisa, RagioneSociale, IdDoc, Contatto  ");
                sbSelectCTE.Append(", CodCDC, CodSottoCDC, CodCausaleAnaCom, CodCommessa, CodSottoCommessa, ANADettaglio, ");
                sbSelectCTE.Append("CodArea, NostroRif, VostroRif, IdAnagrafica, TipoAnagrafica  ");
                sbSelectCTE.Append(") ");
            }
            // Active cycle takes Priorita from the header (0 when null) and a false
            // ChiusuraAValore. The other family uses a fixed priority of 0 and reads the
            // ChiusuraAValore column. DISTINCT folds the one row per matching line into one row
            // per header.
            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
                sbSelectCTE.Append("SELECT DISTINCT ISNULL(T.Priorita,0) AS Priorita, CAST(0 AS BIT) AS ChiusuraAValore, ");
            else
                sbSelectCTE.Append("SELECT DISTINCT 0 AS Priorita, ChiusuraAValore, ");

            sbSelectCTE.Append("T.DataDocumento, T.NumeroDocumento, T.TipoDocumento, ");
            // Contatto is always a false bit at this stage.
            sbSelectCTE.Append("T.CodDivisa, A.RagioneSociale, T.IdDoc, Convert(bit,0) as Contatto  ");
            sbSelectCTE.Append(", T.CodCDC, T.CodSottoCDC, T.CodCausaleAnaCom, T.CodCommessa, T.CodSottoCommessa, T.ANADettaglio, ");
            sbSelectCTE.Append("T.CodArea, T.NostroRif, T.VostroRif, T.IdAnagrafica, T.TipoAnagrafica  ");

            returnValue.Add(sbSelectCTE);

            StringBuilder sbResult = new StringBuilder();
            // Structure mode turns the SELECT into SELECT ... INTO the placeholder, so the header
            // temp table takes these column types.
            if (mSoloStruttura)
                sbResult.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            
            sbResult.Append("FROM {T} T ");
            // The anagrafica table is chosen further down from Entity.Leads.
            sbResult.Append("INNER JOIN {A} A ON T.IdAnagrafica = A.IdAnagrafica ");
            sbResult.Append("INNER JOIN {R} R ON T.IdDoc = R.IdDoc ");

            // The inner join with the CTE keeps only headers that have at least one line with
            // evasion detail rows.
            sbResult.Append("INNER JOIN CTE DE ON R.IdDoc = DE.IdDoc AND R.IdRiga = DE.IdRiga ");

            // Coda is inner joined, so headers without a coda row drop out. Its alias C is needed
            // by the carrier and shipping address filters in ComponiSQLWhere.
            sbResult.Append("INNER JOIN {C} C ON T.IdDoc = C.IdDoc ");
            // Lines already linked to the current document (from PreparaTmpRigheImportate) are
            // joined optionally. The conversion function receives the linked unit of measure, or
            // the line's own unit when there is no link.
            sbResult.Append("LEFT JOIN " + tempTableRigheDocumento.TableName + " AS TmpTableLink ON R.IdDoc = TmpTableLink.IdDocumentoLink AND ");
            sbResult.Append("R.IdRiga = TmpTableLink.IdRigaLink ");
            sbResult.Append("OUTER APPLY dbo.FUNFattoreConversione(R.CodArt,R.CodUnMis,ISNULL(TmpTableLink.UnitaMisura,R.CodUnMis),0) FC ");
            // RigheRitiri sums QtaDaRitirare over pickup lines of other documents (IdDocReso
            // differs from the current one), excluding TipoRiga 3, for each source line.
            sbResult.Append("LEFT JOIN (select TipoLinkDoc, TestaLinkDoc, RigaLinkDoc, TipoRiga, CodArt, SUM(QtaDaRitirare) as Qta FROM TRARitiroMerciFornitoriRighe ");
            sbResult.Append(" where  IdDocReso <> " + Entity.IdDocumento.ToString() + " and TipoRiga<> 3 Group By TipoLinkDoc,TestaLinkDoc,RigaLinkDoc,TipoRiga,CodArt ) AS RigheRitiri ON R.IdDoc = RigheRitiri.TestaLinkDoc AND R.IdRiga = RigheRitiri.RigaLinkDoc  ");
            sbResult.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
            sbResult.Replace("{T}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");
            sbResult.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
            sbResult.Replace("{C}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocCoda" : "PASDocCoda");
            // CRMAnagrafiche is used when Entity.Leads is set, otherwise STDAnagrafiche.
            sbResult.Replace("{A}", Entity.Leads ? "CRMAnagrafiche" : "STDAnagrafiche");

            returnValue.Add(sbResult);
            // The WHERE clause must be built here, because it also declares the parameters that
            // the CTE text above uses.
            returnValue.Add(ComponiSQLWhere(ref parWhere));

            return returnValue;
        }

        /// <summary>
        /// Same three-part layout as ComponiSQLTeste, for lines. In fill mode the CTE reads headers
        /// from tempTableTeste, so only lines of headers already inserted qualify. For that reason
        /// RefreshData runs the header insert before this one.
        /// </summary>
        protected virtual List<StringBuilder> ComponiSQLRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento, ref DataParameters parWhere)
        {
            List<StringBuilder> returnValue = new List<StringBuilder>();

            StringBuilder sbSelectCTE = new StringBuilder();
            sbSelectCTE.Append("; WITH CTE AS ");
            sbSelectCTE.Append("( ");
            sbSelectCTE.Append("SELECT ");
            sbSelectCTE.Append("T.IdDoc, R.IdRiga, ");
            sbSelectCTE.Append("Chiusa = CASE WHEN R.TIPORIGA = 3 ");
            sbSelectCTE.Append("THEN CASE WHEN R.TipoRiga = 3 ");
            sbSelectCTE.Append("THEN DE.Chiusa ELSE CONVERT(bit, 0) END ");
            sbSelectCTE.Append("ELSE CASE WHEN SUM(CASE WHEN de.chiusa = 1 THEN de.qtadettaglio ELSE de.Qta END) >= SUM(de.QtaDettaglio) ");
            sbSelectCTE.Append(" THEN CONVERT(bit, 1) ELSE CONVERT(bit, 0) END END, ");
            // QtaEvasa, the sum of Qta already fulfilled, is subtracted from the line quantity in
            // the residual below.
            sbSelectCTE.Append("SUM(DE.Qta) AS QtaEvasa, ");
            sbSelectCTE.Append("SUM(DE.QtaDettaglio - DE.Qta) AS QtaDaEvadere, ");
            sbSelectCTE.Append("SUM(DE.QtaDettaglioBase - DE.QtaBase) AS QtaDaEvadereBase, ");
            sbSelectCTE.Append("T.IdAnagrafica, T.TipoAnagrafica, T.TipoDocumento ");
            sbSelectCTE.Append("FROM {T} AS T ");
            sbSelectCTE.Append("INNER JOIN {R} AS R ON T.IdDoc = R.IdDoc ");
            sbSelectCTE.Append("INNER JOIN {DR} AS DR ON R.IdDoc = DR.IdDoc AND R.IdRiga = DR.IDRiga AND DR.NrDettaglio = 1 ");
            sbSelectCTE.Append("INNER JOIN {DM} AS DM ON DR.IdDoc = DM.IdDoc AND DR.IDRiga = DM.IdRiga AND DR.NrDettaglio = DM.NrDettaglio ");
            sbSelectCTE.Append("INNER JOIN {DE} AS DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            // Fill mode adds no WHERE inside the CTE, because the header temp table already
            // carries the header filters.
            if (mSoloStruttura)
                sbSelectCTE.Append("WHERE 0 = 1");
            // Type, anagrafica id and type are grouped so the outer WHERE can filter on
            // CTE.TipoDocumento.
            sbSelectCTE.Append(" GROUP BY T.IdDoc, R.IdRiga, R.TipoRiga, T.IdAnagrafica, T.TipoAnagrafica, T.TipoDocumento, CASE WHEN R.TipoRiga = 3 THEN DE.Chiusa ELSE CONVERT(bit, 0) END ) ");

            // {T} is the real header table in structure mode, when tempTableTeste is null. It is
            // the header temp table's name in fill mode.
            sbSelectCTE.Replace("{T}", mSoloStruttura ? (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste") : tempTableTeste.TableName);
            sbSelectCTE.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
            sbSelectCTE.Replace("{DR}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");
            sbSelectCTE.Replace("{DM}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioMovimentazione" : "PASDocDettaglioMovimentazione");
            sbSelectCTE.Replace("{DE}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");

            if (!mSoloStruttura)
            {
                // Fill mode inserts into the line temp table. The column list must follow the
                // SELECT order.
                sbSelectCTE.AppendFormat("INSERT INTO {0} (TipoRiga, NrRiga,  CodArt, Descrizione,  CodUnMis, Qta, IdDoc, IdRiga, ", mTempTesteRighe.Slave.TableName);
                sbSelectCTE.Append("QtaDaEvadere, ");
                sbSelectCTE.Append("ValoreUnitario, Totale) ");
            }

            sbSelectCTE.Append("SELECT  R.TipoRiga, R.NrRiga, ");
            sbSelectCTE.Append("R.CodArt, R.Descrizione, ");
            sbSelectCTE.Append("R.CodUnMis, R.Qta, R.IdDoc, R.IdRiga, ");
            // Residual = line Qta − evaded − quantity linked in the current document − quantity in
            // other pickups, with nulls as 0, rounded to 6 decimals. Example: 100 − 30 − 20 − 10 =
            // 40.
            sbSelectCTE.Append("QtaDaEvadere =  ROUND((IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio,0)-IsNull(RigheRitiri.Qta,0) ),6), ");
            sbSelectCTE.Append("R.ValoreUnitario, R.Totale ");
            returnValue.Add(sbSelectCTE);

            StringBuilder sbResult = new StringBuilder();
            if (mSoloStruttura)
                sbResult.AppendFormat(" INTO {0} ", TempTablePlaceHolder);

            // Lines are reached through the CTE, so only lines with evasion detail rows appear.
            sbResult.Append("FROM CTE ");
            sbResult.Append("INNER JOIN {R} R ON CTE.IdDoc = R.IdDoc AND CTE.IdRiga = R.IdRiga ");
            // Same optional link and pickup joins as the header query, so the residual here
            // matches the one used to pick headers.
            sbResult.Append("LEFT JOIN " + tempTableRigheDocumento.TableName + " AS TmpTableLink ON R.IdDoc = TmpTableLink.IdDocumentoLink AND ");
            sbResult.Append("R.IdRiga = TmpTableLink.IdRigaLink ");
            sbResult.Append("OUTER APPLY dbo.FUNFattoreConversione(R.CodArt,R.CodUnMis,ISNULL(TmpTableLink.UnitaMisura,R.CodUnMis),0) FC ");
            sbResult.Append("LEFT JOIN (select TipoLinkDoc, TestaLinkDoc, RigaLinkDoc, TipoRiga, CodArt, SUM(QtaDaRitirare) as Qta FROM TRARitiroMerciFornitoriRighe ");
            sbResult.Append(" where IdDocReso <> " + Entity.IdDocumento.ToString() + " and TipoRiga<> 3 Group By TipoLinkDoc,TestaLinkDoc,RigaLinkDoc,TipoRiga,CodArt ) AS RigheRitiri ON R.IdDoc = RigheRitiri.TestaLinkDoc AND R.IdRiga = RigheRitiri.RigaLinkDoc  ");
            sbResult.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
            sbResult.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");

            returnValue.Add(sbResult);

            StringBuilder sbWhere = new StringBuilder();
            // Source document type taken from Entity.Source. It is added to parWhere before the
            // WHERE text that uses it.
            parWhere.Add(new DataParameter("@TipoDocumento", DataType.Int, Entity.Source));
            sbWhere.Append("WHERE CTE.TipoDocumento = @TipoDocumento ");
            // AND binds tighter than OR. A row matches when it has the right type, a positive
            // residual and is not closed, or when it is a note line with no link in the current
            // document.
            sbWhere.Append("AND ((ROUND(IsNull(R.Qta,0) - IsNull(CTE.QtaEvasa,0) - IsNull(TmpTableLink.QtaDettaglio, 0)- IsNull(RigheRitiri.Qta, 0),6) > 0 )");
            sbWhere.Append("AND CTE.Chiusa = 0) ");
            sbWhere.Append("OR ((R.TipoRiga = " + (short)TipoRigaDocumento.Nota + " ) ");
            sbWhere.Append("AND (TmpTableLink.IdDocumentoLink Is Null AND TmpTableLink.IdRigaLink Is Null)) ");

            // The appended condition joins the note branch of the OR, which can then no longer
            // match. The first branch is unaffected.
            if (Entity.ConsideraNote == false)
            {
                parWhere.Add(new DataParameter("@TipoRigaNota", DataType.Int, TipoRigaDocumento.Nota));
                sbWhere.Append("AND R.TipoRiga <> @TipoRigaNota ");
            }

            returnValue.Add(sbWhere);

            return returnValue;
        }

        /// <summary>
        /// Returns full header rows of documents that have at least one selected line meeting the
        /// quantity rule. DISTINCT keeps one row per header.
        /// </summary>
        protected virtual DataTable GetTesteSelezionate(string tempTableRighe)
        {
            StringBuilder sb = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();
            sb.Append("SELECT DISTINCT T.* ");
            sb.Append("FROM {T} T ");
            sb.Append("INNER JOIN " + tempTableRighe + " As TempTableRighe ON T.IdDoc = TempTableRighe.IdDoc ");
            sb.Append("WHERE TempTableRighe.IsSelected <> " + (short)0 + " ");
            // Quantity rule, repeated in the other selection reads: a TipoRiga 3 line qualifies
            // only with a residual of exactly 0, and any other line only with a residual above 0.
            // Example: residual 0 on type 3 is kept, residual 0 on type 1 is dropped.
            sb.Append("AND ((TempTableRighe.QtaDaEvadere = 0 AND TempTableRighe.TipoRiga = 3) OR (TempTableRighe.TipoRiga <> 3 AND TempTableRighe.QtaDaEvadere > 0))");

            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo)
            {
                sb.Replace("{T}", "ATTDocTeste");
                sb.Replace("{R}", "ATTDocRighe");
            }
            else
            {
                sb.Replace("{T}", "PASDocTeste");
                sb.Replace("{R}", "PASDocRighe");
            }

            DataTable result = new DataTable();
            dataDB.ExecuteRead(result, sb.ToString());

            return result;
        }

        /// <summary>
        /// Returns selected lines with their article data (packages, weights, volume, base unit,
        /// lot and serial numbering classes) and the residual from the line temp table, ordered by
        /// document and line number. Unlike the header read, it does not apply the quantity rule.
        /// </summary>
        protected virtual DataTable GetRigheTesteSelezionate(string tempTableTeste, string tempTableRighe, string tempTableRighePregresso)
        {
            StringBuilder sb = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();

            // CTE
            sb.Append("; WITH CTE AS ");
            sb.Append("( ");
            sb.Append("SELECT ");
            sb.Append("T.IdDoc, R.IdRiga, T.NumeroDocumento, T.DataDocumento, ");
            // The numbering column depends on the source type (see CampoCodiceNumerazione). When
            // the type has none, a NULL column is emitted.
            sb.Append((string.IsNullOrEmpty(CampoCodiceNumerazione()) ? "NULL" : "T." + CampoCodiceNumerazione()) + " AS ImportatoreCodiceNumerazione, ");
            sb.Append("R.Chiusa, ");
            sb.Append("R.Qta AS QtaDaEvadere, ");
            sb.Append("R.QtaBase AS QtaDaEvadereBase,  ");
            sb.Append("T.IdAnagrafica, T.TipoAnagrafica, T.TipoDocumento ");
            sb.Append("FROM {T} AS T ");
            sb.Append("INNER JOIN {R} AS R ON T.IdDoc = R.IdDoc ");
            sb.Append(") ");

            // The CTE placeholders are replaced before more text is appended, and the later
            // replacements repeat them for the outer query.
            sb.Replace("{T}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");
            sb.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");

            // GET
            sb.Append("SELECT DISTINCT R.*, ");
            sb.Append("NrColliImp = MAGAnagraficaArticoli.NrColli, ");
            sb.Append("PesoNettoImp = MAGAnagraficaArticoli.PesoNetto, ");
            sb.Append("PesoLordoImp = MAGAnagraficaArticoli.PesoLordo, ");
            sb.Append("CubaggioImp = MAGAnagraficaArticoli.Cubaggio, ");
            sb.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
            sb.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
            // The residual computed in the line temp table is returned next to the document line's
            // own columns.
            sb.Append("TempTableRighe.QtaDaEvadere ");
            sb.Append("FROM CTE DE ");
            sb.Append("INNER JOIN {R} R ON DE.IdDoc = R.IdDoc AND DE.IdRiga = R.IdRiga ");
            // For active cycle without leads, the inner join with STDAnagraficaClienti drops lines
            // whose counterpart has no customer record.
            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo && Entity.Leads == false)
                sb.Append("INNER JOIN STDAnagraficaClienti ON DE.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica ");
            sb.Append("INNER JOIN " + tempTableRighe + " AS TempTableRighe ON R.IdDoc = TempTableRighe.IdDoc AND R.IdRiga = TempTableRighe.IdRiga ");
            sb.Append("AND TempTableRighe.IsSelected < > " + (short)0 + " ");
            sb.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
            sb.Append("ORDER BY ");
            sb.Append("R.IdDoc ASC, R.NrRiga ASC ");

            sb.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
            sb.Replace("{T}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste");

            DataTable result = new DataTable();
            dataDB.ExecuteRead(result, sb.ToString());

            return result;
        }

        /// <summary>
        /// Returns the movement detail rows of the selected lines. Each row carries its lot or
        /// serial data, coordinate and variant descriptions, and the inventory-cause flag. DISTINCT
        /// is needed because the evasion join yields one row per evasion detail.
        /// </summary>
        protected virtual DataTable GetRigheDettaglioMovimentazioneSelezionate(string tempTableRighe, string tempTableRighePregresso)
        {
            StringBuilder sb = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();

            sb.Append("SELECT DISTINCT DM.*, R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
            // Lot data is used when IdLotto > 0, otherwise serial data when IdMatricola > 0. When
            // neither holds, the CASE gives NULL.
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
            sb.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            sb.Append("DM.IdVariante1, ISNULL(V1.Descrizione,'') AS Variante1, DM.IdVariante2, ISNULL(V2.Descrizione,'') AS Variante2, ");
            sb.Append("DM.IdVariante3, ISNULL(V3.Descrizione,'') AS Variante3, DM.IdVariante4, ISNULL(V4.Descrizione,'') AS Variante4, ");
            sb.Append("DM.IdVariante5, ISNULL(V5.Descrizione,'') AS Variante5, ");
            sb.Append("ISNULL(DM.Attributo,'') As Attributo, ISNULL(DM.CodCommessa, '') As CodCommessa, ISNULL(DM.CodSottoCommessa, '') As CodSottoCommessa, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
            sb.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
            // Stock quantities, criterion and the trailing dates are constants (0 or NULL). Only
            // their column types come from the CONVERT.
            sb.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
            sb.Append("QtaPresuntoDisponibile = CONVERT(DECIMAL(19,8),0), QtaPresuntoDisponibileBase = CONVERT(DECIMAL(19,8),0), ");
            sb.Append("QtaVendibile = CONVERT(DECIMAL(19,8),0), QtaVendibileBase = CONVERT(DECIMAL(19,8),0), ");
            sb.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), DataProduzione = CONVERT(Datetime,Null) ");
            sb.Append("FROM {DM} DM ");
            sb.Append("INNER JOIN {DR} DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            sb.Append("INNER JOIN {R} R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
            // The evasion join uses the full movement key, so only movement rows that have evasion
            // detail are returned.
            sb.Append("INNER JOIN {DE} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
            sb.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            sb.Append("INNER JOIN " + tempTableRighe + " AS TempTableRighe ON R.IdDoc = TempTableRighe.IdDoc AND R.IdRiga = TempTableRighe.IdRiga ");
            sb.Append("AND TempTableRighe.IsSelected <> " + (short)0 + " ");

            sb.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            sb.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            sb.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");

            sb.Append("WHERE ");
            // Same quantity rule as the other selection reads.
            sb.Append("((TempTableRighe.QtaDaEvadere = 0 AND TempTableRighe.TipoRiga = 3) OR (TempTableRighe.TipoRiga <> 3 AND TempTableRighe.QtaDaEvadere > 0)) ");

            // For this source/destination pair only, lines of TipoRiga 8 are excluded.
            if (this.Entity.Source == TipologiaDocumento.ProvvisorioFatturazioneIn && this.Entity.Destination == TipologiaDocumento.DDTRicevuto)
                sb.Append("AND R.TipoRiga <> 8 ");

            sb.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
            sb.Replace("{DR}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");
            sb.Replace("{DE}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");
            sb.Replace("{DM}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioMovimentazione" : "PASDocDettaglioMovimentazione");

            DataTable result = new DataTable();
            dataDB.ExecuteRead(result, sb.ToString());

            return result;
        }

        /// <summary>
        /// Returns the evasion detail rows of selected lines that pass the quantity rule, each with
        /// its line's NrRiga.
        /// </summary>
        protected virtual DataTable GetRigheDettaglioEvasioneSelezionate(string tempTableRighe, string tempTableRighePregresso)
        {
            StringBuilder sb = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();

            sb.Append("SELECT DE.*, r.NrRiga ");
            sb.Append("FROM {DE} DE ");
            sb.Append("INNER JOIN {R} R ON DE.IdDoc = r.IdDoc AND ");
            sb.Append("DE.IdRiga = r.IdRiga ");
            sb.Append("INNER JOIN " + tempTableRighe + " AS TempTableRighe ON r.IdDoc = TempTableRighe.IdDoc AND r.IdRiga = TempTableRighe.IdRiga ");
            sb.Append("AND TempTableRighe.IsSelected <> " + (short)0 + " ");

            sb.Append("WHERE ");
            sb.Append("((TempTableRighe.QtaDaEvadere = 0 AND TempTableRighe.TipoRiga = 3) OR (TempTableRighe.TipoRiga <> 3 AND TempTableRighe.QtaDaEvadere > 0)) ");

            sb.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe");
            sb.Replace("{DE}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");

            DataTable result = new DataTable();
            dataDB.ExecuteRead(result, sb.ToString());

            return result;
        }

       /// <summary>
       /// Maps Entity.Source to the header column that holds its numbering code. Any type not
       /// listed returns an empty string, and GetRigheTesteSelezionate then emits NULL.
       /// </summary>
       private string CampoCodiceNumerazione()
        {
            string campoCodiceNumerazione = string.Empty;

            switch (Entity.Source)
            {
                case TipologiaDocumento.PrevisioneFatturazioneIn:
                case TipologiaDocumento.PrevisioneFatturazioneOut:
                case TipologiaDocumento.NotaDiCreditoEmessa:
                case TipologiaDocumento.DDTRicevuto:
                    campoCodiceNumerazione = "CodBollettario";
                    break;
                case TipologiaDocumento.BollettaVendita:
                case TipologiaDocumento.DDTNotaCreditoAcquisto:
                    campoCodiceNumerazione = "SezionaleIva";
                    break;
                case TipologiaDocumento.OrdineAFornitore:
                case TipologiaDocumento.ProvvisorioFatturazioneIn:
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.BollaRendimento:
                    campoCodiceNumerazione = "CodClasse";
                    break;
            }

            return campoCodiceNumerazione;
        }

        /// <summary>
        /// Returns the coda rows of documents that have a selected line meeting the quantity rule,
        /// one per document through DISTINCT.
        /// </summary>
        protected DataTable GetCodaTesteSelezionate(string tempTableRighe)
        {
            StringBuilder sb = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();
            sb.Append("SELECT DISTINCT {C}.* FROM {C} ");
            sb.Append("INNER JOIN " + tempTableRighe + " As TempTable ON {C}.IdDoc = TempTable.IdDoc ");
            sb.Append("WHERE TempTable.IsSelected <> " + (short)0 + " ");
            sb.Append("AND ((TempTable.QtaDaEvadere = 0 AND TempTable.TipoRiga = 3) OR (TempTable.TipoRiga <> 3 AND TempTable.QtaDaEvadere > 0))");

            DataTable result = new DataTable();
            sb.Replace("{C}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocCoda" : "PASDocCoda");
            dataDB.ExecuteRead(result, sb.ToString());
            return result;
        }

        /// <summary>
        /// Hook for header checks. It does nothing here. Messages that overrides add as errors stop
        /// GetSelezioneTeste from loading data.
        /// </summary>
        protected virtual void CheckTeste(TempTable righeSlave, MessageList result, DataTable dt)
        { }
        /// <summary>
        /// Hook for line checks, with the same effect on GetSelezioneTeste as CheckTeste.
        /// </summary>
        protected virtual void CheckRighe(TempTable righe, MessageList result)
        { }

        /// <summary>
        /// Runs the three checks against the line temp table, then loads the selection into tables.
        /// tables needs at least seven slots. Slots 3 and 4 are never written. When an error was
        /// reported, slots 0, 1, 2, 5 and 6 are set to null.
        /// </summary>
        public MessageList GetSelezioneTeste(TempTable teste, TempTable righe, TempTable righePregresso, DataTable[] tables)
        {
            MessageList result = new MessageList();

            TempTable tempTable = righe;
            DataTable dt = new DataTable();
            DataTable tableTesteSelezionate = null;
            DataTable tableRigheTesteSelezionate = null;
            DataTable tableCodaTesteSelezionate = null;
            DataTable tableRigheDettaglioMovimentazioneSelezionate = null;
            DataTable tableRigheDettaglioEvasioneSelezionate = null;
            CheckTeste(tempTable, result, dt);
            CheckRighe(tempTable, result);
            CheckCoda(tempTable, result);

            // Data is loaded unless an error message exists. Messages of other types do not block
            // it.
            if (result.IsEmpty || !result.HasErrors)
            {
                tableTesteSelezionate = GetTesteSelezionate(righe.TableName);
                tableRigheTesteSelezionate = GetRigheTesteSelezionate(teste.TableName, righe.TableName, righePregresso.TableName);
                // Coda rows are read only when the target family equals the source family, or the
                // destination is PrevisioneIncassoCliente. Otherwise slot 2 stays null.
                if (Entity.TipoFamiglia == Entity.TipoFamigliaSource || Entity.Destination == TipologiaDocumento.PrevisioneIncassoCliente)
                    tableCodaTesteSelezionate = GetCodaTesteSelezionate(righe.TableName);
                tableRigheDettaglioMovimentazioneSelezionate = GetRigheDettaglioMovimentazioneSelezionate(righe.TableName, righePregresso.TableName);
                tableRigheDettaglioEvasioneSelezionate = GetRigheDettaglioEvasioneSelezionate(righe.TableName, righePregresso.TableName);
            }

            tables[0] = tableTesteSelezionate;
            tables[1] = tableRigheTesteSelezionate;
            tables[2] = tableCodaTesteSelezionate;
            tables[5] = tableRigheDettaglioMovimentazioneSelezionate;
            tables[6] = tableRigheDettaglioEvasioneSelezionate;
            return result;
        }

        /// <summary>
        /// Builds the header WHERE clause and adds each parameter at the same time as the text that
        /// uses it. Every optional filter applies only when its Entity value is non-zero or
        /// non-blank. The text uses aliases T, R and C, so the FROM before it must define all
        /// three.
        /// </summary>
        protected virtual StringBuilder ComponiSQLWhere(ref DataParameters parWhere)
        {
            StringBuilder sbWhere = new StringBuilder();
            // Structure mode returns no rows and declares no parameters. The CTE in
            // ComponiSQLTeste does the same then, so it needs none.
            if (mSoloStruttura == true)
                sbWhere.Append("WHERE 0 = 1 ");
            else
            {
                parWhere.Add(new DataParameter("@TipoDocumento", DataType.Int, Entity.Source));
                sbWhere.Append("WHERE T.TipoDocumento = @TipoDocumento ");
                if (!DBHelper.IsNullDate(Entity.DataDocumento))
                {
                    parWhere.Add(new DataParameter("@DataDocumento", DataType.Date, Entity.DataDocumento));
                    sbWhere.Append("AND T.DataDocumento >= @DataDocumento ");
                }
                // Controparte 0 means no counterpart filter.
                if (Entity.Controparte != 0)
                {
                    parWhere.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.Controparte));
                    sbWhere.Append("AND T.IdAnagrafica = @IdAnagrafica ");

                }
                if (!String.IsNullOrWhiteSpace(Entity.NumeroDocumento))
                {
                    // LIKE is used, so wildcards in Entity.NumeroDocumento act as a pattern.
                    // Without wildcards the test is an exact match.
                    parWhere.Add(new DataParameter("@NumeroDocumento", DataType.String, Entity.NumeroDocumento));
                    sbWhere.Append("AND T.NumeroDocumento LIKE @NumeroDocumento ");
                }
                if (!String.IsNullOrWhiteSpace(Entity.Articolo))
                {
                    parWhere.Add(new DataParameter("@CodArt", DataType.String, Entity.Articolo));
                    sbWhere.Append("AND R.CodArt = @CodArt ");
                }
                // Note lines are excluded when ConsideraNote is false. On headers this drops
                // documents whose only matching lines are notes.
                if (Entity.ConsideraNote == false)
                {
                    parWhere.Add(new DataParameter("@TipoRigaNota", DataType.Int, TipoRigaDocumento.Nota));
                    sbWhere.Append("AND R.TipoRiga <> @TipoRigaNota ");
                }
                // Carrier and shipping address are filtered on the coda row joined as C.
                if (Entity.IdVettore != 0)
                {
                    parWhere.Add(new DataParameter("@IdVettore", DataType.Int, Entity.IdVettore));
                    sbWhere.Append("AND C.IdVettore1 = @IdVettore ");
                }
                if (Entity.IdIndirizzoSpedizioneMerce != 0)
                {
                    parWhere.Add(new DataParameter("@IdIndirizzoSpedMerce", DataType.Int, Entity.IdIndirizzoSpedizioneMerce));
                    sbWhere.Append("AND C.IdIndirizzoMerce = @IdIndirizzoSpedMerce ");
                }
            }
            return sbWhere;
        }

        /// <summary>
        /// Runs only when Entity.ControlloIntegrita is set. It reads each distinct
        /// (IdIndirizzoMerce, IdVettore1) pair across the coda rows of the selected documents and
        /// compares it with the coda entries of CampiTrasformazioneSorgenteList. A mismatch adds an
        /// error for that field, and each entry keeps the last value read. Example: two documents
        /// with carriers 5 and 7 give two rows. Row 0 stores 5, then row 1 compares 5 with 7 and
        /// reports an error.
        /// </summary>
        private void CheckCoda(TempTable righeSlave, MessageList result)
        {

            if (Entity.ControlloIntegrita == true)
            {

                DataTable dt = new DataTable();
                StringBuilder sb = new StringBuilder();
                DataDB dataDB = DataDBFactory.DBCreate();
                string slaveTempTable = righeSlave.TableName;
                string fields = string.Empty;
                string group = string.Empty;

                // The selected columns must include every NomeCampo of the coda entries.
                // DataRow.GetField on a column that is not in the result throws.
                fields = "TS.IdIndirizzoMerce , TS.IdVettore1  ";
                group = "TS.IdIndirizzoMerce , TS.IdVettore1  ";

                if (!String.IsNullOrWhiteSpace(fields))
                {
                    sb.Clear();
                    sb.Append("SELECT ");
                    sb.Append(fields);
                    sb.Append("FROM {0} TS ");
                    sb.Append("INNER JOIN " + slaveTempTable + " As TempTable ON TS.IdDoc = TempTable.IdDoc ");
                    sb.Append("WHERE TempTable.IsSelected <> " + (short)0 + " ");
                    sb.Append("GROUP BY ");
                    sb.Append(group);

                    sb.Replace("{0}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloAttivo ? "ATTDocCoda" : "PASDocCoda");

                    dataDB.ExecuteRead(dt, sb.ToString());

                    if (dt.Rows.Count >= 1)
                    {
                        // On the first row a field is compared only when the header was already
                        // imported or a value is already stored. From the second row on, every
                        // field is compared.
                        bool isFirstRowImportata = Entity.TestaImportata;

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (i > 0)
                                isFirstRowImportata = true;

                            foreach (var item in Entity.CampiTrasformazioneSorgenteList)
                            {
                                // Both ATT and PAS coda names are matched, case-insensitively.
                                // Entries for other tables are skipped.
                                if (item.NomeTabella.ToUpper() == "ATTDocCoda".ToUpper() || item.NomeTabella.ToUpper() == "PASDocCoda".ToUpper())
                                {
                                    // TipoCampo holds a .NET type name. Entries with any other
                                    // type name are neither compared nor updated.
                                    switch (item.TipoCampo)
                                    {
                                        case "System.Int16":
                                            if (isFirstRowImportata || Convert.ToInt16(item.ValoreCampo) != 0)
                                            {
                                                if (Convert.ToInt16(item.ValoreCampo) != dt.Rows[i].GetField<Int16>(item.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, item.DescrizioneCampo));
                                            }
                                            // The value read becomes the reference for the next
                                            // row, so mismatches are detected between consecutive
                                            // distinct rows.
                                            item.ValoreCampo = dt.Rows[i].GetField<Int16>(item.NomeCampo);
                                            break;
                                        case "System.Int32":
                                            if (isFirstRowImportata || Convert.ToInt32(item.ValoreCampo) != 0)
                                            {
                                                if (Convert.ToInt32(item.ValoreCampo) != dt.Rows[i].GetField<Int32>(item.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, item.DescrizioneCampo));
                                            }
                                            item.ValoreCampo = dt.Rows[i].GetField<Int32>(item.NomeCampo);
                                            break;
                                        case "System.Decimal":
                                            if (isFirstRowImportata || Convert.ToDecimal(item.ValoreCampo) != 0)
                                            {
                                                if (Convert.ToDecimal(item.ValoreCampo) != dt.Rows[i].GetField<Decimal>(item.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, item.DescrizioneCampo));
                                            }
                                            item.ValoreCampo = dt.Rows[i].GetField<Decimal>(item.NomeCampo);
                                            break;
                                        case "System.Boolean":
                                            if (isFirstRowImportata || Convert.ToBoolean(item.ValoreCampo) != false)
                                            {
                                                if (Convert.ToBoolean(item.ValoreCampo) != dt.Rows[i].GetField<Boolean>(item.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, item.DescrizioneCampo));
                                            }
                                            item.ValoreCampo = dt.Rows[i].GetField<Boolean>(item.NomeCampo);
                                            break;
                                        // Strings are compared whenever a non-blank value is
                                        // stored, whatever isFirstRowImportata says.
                                        case "System.String":
                                            if (string.IsNullOrWhiteSpace(Convert.ToString(item.ValoreCampo)) == false)
                                            {
                                                if (Convert.ToString(item.ValoreCampo) != dt.Rows[i].GetField<String>(item.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, item.DescrizioneCampo));
                                            }
                                            item.ValoreCampo = dt.Rows[i].GetField<String>(item.NomeCampo);
                                            break;
                                        case "System.DateTime":
                                            // Dates count as unset when DBHelper.IsNullDate says
                                            // so. Then the first row is not compared unless the
                                            // header was imported.
                                            if (isFirstRowImportata || DBHelper.IsNullDate(Convert.ToDateTime(item.ValoreCampo)) == false)
                                            {
                                                if (Convert.ToDateTime(item.ValoreCampo) != dt.Rows[i].GetField<DateTime>(item.NomeCampo))
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente", -1, MessageType.Error, item.DescrizioneCampo));
                                            }
                                            item.ValoreCampo = dt.Rows[i].GetField<DateTime>(item.NomeCampo);

                                            break;
                                    }
                                }
                                 
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Absolute difference in calendar months, ignoring days. Example: start in November and
        /// end in February of the next year gives 12·(−1) + 11 − 2 = −3, so 3.
        /// </summary>
        private int DifferenzaMesi(DateTime dataInizio, DateTime dataFine)
        {
            return Math.Abs(12 * (dataInizio.Year - dataFine.Year) + dataInizio.Month - dataFine.Month);
        }

        /// <summary>
        /// Returns the filled header/line temp tables and the table of already linked lines. The
        /// order is fixed: link tables first, then the structure pass, then the insert pass, then
        /// pruning.
        /// </summary>
        public ImportatoreResult RefreshData(bool mSoloRighe, List<RigaDocumentoFornitoreImportatore> righeDocumento, TipoFamigliaDocumento famigliaDocumentoSource) 
        {
            ImportatoreResult importatoreResult = new ImportatoreResult();
            
            TempTable tempRigheDocumentoEvasione = null, tempRigheDocumento = null;

            // The link tables must exist before any query text is built, because both passes join
            // tempRigheDocumento by name.
            PreparaTmpRigheImportate(righeDocumento, famigliaDocumentoSource, out tempRigheDocumentoEvasione, out tempRigheDocumento);
            
            DataDB dataDb = DataDBFactory.DBCreate();
            // First pass: only column shapes, used to create the temp tables.
            this.mSoloStruttura = true;

            ImportatoreTempTableParameter paramTableTeste = GetTmpTableTeste(tempRigheDocumento);
            TempTable tempRighe = null;
            // No header temp table exists yet, so the line query uses the real header table.
            ImportatoreTempTableParameter parmTableRighe = GetTmpTableRighe(tempRighe, tempRigheDocumento);

            // The created pair is stored before the second pass, because the INSERT text reads its
            // table names.
            this.mTempTesteRighe = CreaTestaRigheImportatore(paramTableTeste.SqlQuery, paramTableTeste.ParametriWhere, parmTableRighe.SqlQuery, parmTableRighe.ParametriWhere, new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
            importatoreResult.TempTableTesteRighe = mTempTesteRighe;

            // Second pass: the same builders now produce INSERT statements into the pair.
            this.mSoloStruttura = false;

            paramTableTeste = GetTmpTableTeste(tempRigheDocumento);
            parmTableRighe = GetTmpTableRighe(mTempTesteRighe.Master, tempRigheDocumento);

            // Headers are inserted before lines, because the line query reads the header temp
            // table.
            dataDb.ExecuteCommand(paramTableTeste.SqlQuery, paramTableTeste.ParametriWhere);
            dataDb.ExecuteCommand(parmTableRighe.SqlQuery, parmTableRighe.ParametriWhere);

            // Lines of documents without a TipoRiga 1 or 4 line are removed first. Headers left
            // without lines are then deleted, so the order matters.
            EliminaRigheSoloNote(importatoreResult.TempTableTesteRighe);
            EliminaTesteDocumentiSenzaRighe(importatoreResult.TempTableTesteRighe);

            Refresh(importatoreResult.TempTableTesteRighe);

            // The evasion-level link table is returned for the later detail reads.
            importatoreResult.TempRighePregresso = tempRigheDocumentoEvasione;

            return importatoreResult;
        }

        /// <summary>
        /// Deletes every line row of any document in the line temp table that has no line of
        /// TipoRiga 1 or 4. Example: a document with only types 2 and 3 loses all its lines, and a
        /// document with one type 1 line keeps all of them.
        /// </summary>
        protected virtual void EliminaRigheSoloNote(TempTable1N testeRighe)
        {

            string sqlDeleteRigheSoloNote = string.Format(@";WITH CTE_IDDOC(IdDoc) AS
                                        (
	                                        SELECT IdDoc
	                                        FROM {0}
	                                        GROUP BY IdDoc
	                                         HAVING SUM(CASE WHEN TipoRiga = 1 or TipoRiga=4 THEN 1 ELSE 0 END) = 0
                                        )

                                        DELETE T
                                        FROM {0} T
                                        INNER JOIN CTE_IDDOC R ON T.IdDoc = R.IdDoc", testeRighe.Slave.TableName);

            DataDB dataDb = DataDBFactory.DBCreate();
            dataDb.ExecuteCommand(sqlDeleteRigheSoloNote);
        }

        /// <summary>
        /// Deletes header rows with no matching line. The LEFT JOIN leaves R.IdDoc null for them,
        /// and ISNULL turns that into 0.
        /// </summary>
        protected virtual void EliminaTesteDocumentiSenzaRighe(TempTable1N testeRighe)
        {
            StringBuilder sqlDeleteDocumentiSenzaRighe = new StringBuilder();
            sqlDeleteDocumentiSenzaRighe.Append("DELETE T ");
            sqlDeleteDocumentiSenzaRighe.AppendFormat("FROM {0} T ", testeRighe.Master.TableName);
            sqlDeleteDocumentiSenzaRighe.AppendFormat("LEFT JOIN {0} R ON T.IdDoc = R.IdDoc ", testeRighe.Slave.TableName);
            sqlDeleteDocumentiSenzaRighe.Append("WHERE ISNULL(R.IdDoc,0) = 0 ");

            DataDB dataDb = DataDBFactory.DBCreate();
            dataDb.ExecuteCommand(sqlDeleteDocumentiSenzaRighe.ToString());
        }

      /// <summary>
      /// Creates three temp tables shaped like _TMPRigheDocumentoImportatore. SELECT * INTO copies
      /// that table's columns and any rows it holds. Each linked line from righeDocumento is
      /// inserted into the scratch table, one command per item. The rows are then grouped into the
      /// evasion table (full evasion key) and the final table (document, line and unit). The
      /// scratch table is dropped at the end.
      /// </summary>
      private void PreparaTmpRigheImportate(List<RigaDocumentoFornitoreImportatore> righeDocumento, TipoFamigliaDocumento famigliaDocumentoSource, out TempTable tempRigheDocumentoEvasione, out TempTable tempRigheDocumento) 
        {
            StringBuilder sqlText = new StringBuilder();
            DataParameter paramIdDocumentoLink = new DataParameter("@IdDocumentoLink", DataType.Int, 0);
            DataParameter paramIdRigaLink = new DataParameter("@IdRigaLink", DataType.Int, 0);
            DataParameter paramTipoDocumentoLink = new DataParameter("@TipoDocumentoLink", DataType.Int, 0);
            DataParameter paramNrDettaglioLink = new DataParameter("@NrDettaglioLink", DataType.Int, 0);
            DataParameter paramNrDettaglioMovLink = new DataParameter("@NrDettaglioMovLink", DataType.Int, 0);
            DataParameter paramNrDettaglioEvasioneLink = new DataParameter("@NrDettaglioEvasioneLink", DataType.Int, 0);
            DataParameter paramQtaDettaglio = new DataParameter("@QtaDettaglio", DataType.Decimal, 0);
            DataParameter paramUnitaMisura = new DataParameter("@UnitaMisura", DataType.String, "");
            DataParameter paramValoreEvaso = new DataParameter("@ValoreEvaso", DataType.Decimal, 0);
            DataParameters parameters = new DataParameters();
            // Reused for each item, so note lines can carry 0 instead of their quantity.
            decimal qtaDettaglio = new decimal();

            //Temptable con le righe raggruppate per riferimento di evasione.
            tempRigheDocumentoEvasione = CreateTempTable<RigheImportatoreLink>("tempRigheDocEvasione", "SELECT * INTO " + TempTablePlaceHolder + " FROM _TMPRigheDocumentoImportatore");

            //Temptable di appoggio che verrà eliminata.
            TempTable tempRigheDummy = CreateTempTable<RigheImportatoreLink>("tempRigheDummy", "SELECT * INTO " + TempTablePlaceHolder + " FROM _TMPRigheDocumentoImportatore");
            
            //Temptable finale con le righe aggregate.
            tempRigheDocumento = CreateTempTable<RigheImportatoreLink>("tempRigheDoc", "SELECT * INTO " + TempTablePlaceHolder + " FROM _TMPRigheDocumentoImportatore");

            // With an empty list the tables are only created, and they keep whatever rows the
            // SELECT INTO copied.
            if (righeDocumento.Count > 0)
            {
                //inserisco i riferimenti alle righe di documenti nell'importatore di ritiri fornitore
                sqlText.AppendFormat("INSERT INTO {0} (IdDocumentoLink, IdRigaLink, TipoDocumentoLink, NrDettaglioLink, NrDettaglioMovLink, NrDettaglioEvasioneLink, QtaDettaglio, UnitaMisura, ValoreEvaso) ", tempRigheDummy.TableName);
                // One parameter set is bound once and re-executed per item, after its values are
                // reassigned below.
                sqlText.Append("SELECT @IdDocumentoLink, @IdRigaLink, @TipoDocumentoLink, @NrDettaglioLink, @NrDettaglioMovLink, @NrDettaglioEvasioneLink, @QtaDettaglio, @UnitaMisura, @ValoreEvaso");

                DataDB dataDB = DataDBFactory.DBCreate();

                parameters.Add(paramIdDocumentoLink);
                parameters.Add(paramIdRigaLink);
                parameters.Add(paramTipoDocumentoLink);
                parameters.Add(paramNrDettaglioLink);
                parameters.Add(paramNrDettaglioMovLink);
                parameters.Add(paramNrDettaglioEvasioneLink);
                parameters.Add(paramQtaDettaglio);
                parameters.Add(paramUnitaMisura);
                parameters.Add(paramValoreEvaso);


                foreach (var item in righeDocumento)
                {
                    //ESCLUDO DALL'INSERIMENTO IN TEMP-TABLE LE RIGHE SENZA RIFERIMENTO DI DOCUMENTO O DI RIGA
                    if (item.IdDocumentoCollegato > 0 && item.IdRigaDocumentoCollegato > 0)
                    {
                        // Note lines are recorded with quantity 0, so they mark the line as linked
                        // without lowering its residual.
                        if (item.TipoRiga != TipoRigaDocumento.Nota)
                        {
                            qtaDettaglio = item.QtaDettaglio;
                        }
                        else
                        {
                            qtaDettaglio = 0;
                        }

                        paramIdDocumentoLink.Value = item.IdDocumentoCollegato;
                        paramIdRigaLink.Value = item.IdRigaDocumentoCollegato;
                        paramTipoDocumentoLink.Value = item.TipoDocumentoCollegato;
                        paramNrDettaglioLink.Value = item.NrDettaglioDocumentoCollegato;
                        paramNrDettaglioMovLink.Value = item.NrDettaglioMovimentazioneDocumentoCollegato;
                        paramNrDettaglioEvasioneLink.Value = item.NrDettaglioEvasioneDocumentoCollegato;
                        paramQtaDettaglio.Value = qtaDettaglio;
                        paramUnitaMisura.Value = item.UnitaMisura;
                        paramValoreEvaso.Value = item.ValoreEvaso;
                        dataDB.ExecuteCommand(sqlText.ToString(), parameters);
                    }
                }

                //drop all
                sqlText = new StringBuilder();
                // Empties the evasion table of rows copied at creation before the grouped insert.
                sqlText.AppendFormat("DELETE FROM {0}", tempRigheDocumentoEvasione.TableName);
                dataDB.ExecuteCommand(sqlText.ToString());

                //inserisco in campo tt in base al riferimento di evasione
                sqlText = new StringBuilder();
                sqlText.AppendFormat("INSERT INTO {0} (IdDocumentoLink, IdRigaLink, TipoDocumentoLink, NrDettaglioLink, NrDettaglioMovLink, NrDettaglioEvasioneLink, QtaDettaglio, UnitaMisura, ValoreEvaso) ", tempRigheDocumentoEvasione.TableName);
                // Rows with the same full evasion key and unit are summed. Example: two items for
                // one evasion row with quantities 3 and 2 give one row of 5.
                sqlText.AppendFormat("SELECT IdDocumentoLink, IdRigaLink, TipoDocumentoLink, NrDettaglioLink, NrDettaglioMovLink, NrDettaglioEvasioneLink,SUM(QtaDettaglio) As QtaDettaglio, UnitaMisura, SUM(ValoreEvaso) As ValoreEvaso FROM {0} ", tempRigheDummy.TableName);
                sqlText.Append("GROUP BY IdDocumentoLink, IdRigaLink, TipoDocumentoLink, NrDettaglioLink, NrDettaglioMovLink, NrDettaglioEvasioneLink,UnitaMisura");
                dataDB.ExecuteCommand(sqlText.ToString());

                //inserisco le righe aggregate con valori
                sqlText = new StringBuilder();
                // Groups again by document, line and unit only, summing across evasion keys. This
                // table is what the list queries join as TmpTableLink.
                sqlText.AppendFormat("INSERT INTO {0} (IdDocumentoLink,IdRigaLink,QtaDettaglio,UnitaMisura, ValoreEvaso) SELECT IdDocumentoLink,IdRigaLink,QtaDettaglio = SUM(QtaDettaglio),UnitaMisura, SUM(ValoreEvaso) As ValoreEvaso FROM {1} ", tempRigheDocumento.TableName, tempRigheDocumentoEvasione.TableName);
                sqlText.Append("GROUP BY IdDocumentoLink, IdRigaLink,UnitaMisura ");
                dataDB.ExecuteCommand(sqlText.ToString());

            }

            // Dropped whether or not the list was empty.
            DropTempTable(tempRigheDummy);

        }

        /// <summary>
        /// Checks the selection in the given line temp table and returns messages. The first query
        /// returns one row per document and non-zero IsSelected value, so zero rows means nothing
        /// was selected.
        /// </summary>
        public MessageList ControlloTesteSelezionate(string tmpTableName)
        {
            MessageList result = new MessageList();
            StringBuilder sb = new StringBuilder();
            DataDB dataDB = DataDBFactory.DBCreate();
            sb.AppendFormat("SELECT IsSelected FROM {0}  WHERE IsSelected <> " + (short)0, tmpTableName);
            sb.Append(" GROUP BY IdDoc, IsSelected ");
            DataTable dt = new DataTable();
            dataDB.ExecuteRead(dt, sb.ToString());
            if (dt.Rows.Count <= 0)
                result.Add(new MessageItem("Non sono stati selezionati documenti o righe per l'importazione", -1));
            else
            {
                // For provisional and packing list sources, more than one selected row stops the
                // check and returns at once.
                if (Entity.Source == TipologiaDocumento.ProvvisorioVenditaFornitore || Entity.Source == TipologiaDocumento.ProvvisorioAcquistoFornitore || Entity.Source == TipologiaDocumento.ProvvisorioVenditaCliente || Entity.Source == TipologiaDocumento.ProvvisorioAcquistoCliente || Entity.Source == TipologiaDocumento.PackingList)
                {
                    if (dt.Rows.Count > 1)
                    {
                        result.Add(new MessageItem("E' stato selezionato più di un documento per l'importazione di provvisorie", -1));
                        return result;
                    }
                }
                sb.Clear();
                // Then at least one selected line must pass the quantity rule used by the
                // selection reads. Otherwise a message is added.
                sb.AppendFormat("SELECT IsSelected FROM {0} WHERE IsSelected <> " + (short)0 + " ", tmpTableName);
                sb.Append("AND ((QtaDaEvadere = 0 AND TipoRiga = 3) OR (TipoRiga <> 3 AND QtaDaEvadere > 0))");
                dt = new DataTable();
                dataDB.ExecuteRead(dt, sb.ToString());
                if (dt.Rows.Count <= 0)
                    result.Add(new MessageItem("La quantità da evadere per le righe selezionate è minore o uguale a zero", -1));
            }
            return result;
        }
    }
}
