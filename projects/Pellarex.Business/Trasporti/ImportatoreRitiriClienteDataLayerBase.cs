/*
 * Builds and runs the SQL that fills a header and row temp table pair with the source document
 * rows available for a customer pickup import, then reads back whatever the user selected in those
 * tables. RefreshData first loads the rows already linked to the current document into aggregated
 * temp tables. It then asks the subclass queries (GetTmpTableTeste, GetTmpTableRighe) twice: with
 * mSoloStruttura true they only describe columns, so CreaTestaRigheImportatore can create the
 * master/slave pair; with it false they fill that pair. GetSelezioneTeste later validates the
 * selection and, when no errors are found, loads headers, rows, tail, movement detail and evasion
 * detail of the selected rows. Init must run first because nearly every query reads Entity, and
 * TipoFamigliaSource decides whether the ATT or PAS document tables are read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Importatore;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Trasporti
{
    /// <summary>
    /// Base data layer for the pickup importer; subclasses supply the header and row queries and
    /// the creation of the master/slave temp tables, while this class holds the shared SQL pieces
    /// and the selection checks.
    /// </summary>
    public abstract class ImportatoreRitiriClienteDataLayerBase : DataLayerBase
    {
        #region Members
        /// <summary>
        /// Filters and options of the current import, set by Init; read by almost every query
        /// builder, and CheckCoda writes back into the ValoreCampo of its transformation fields.
        /// </summary>
        protected ImportatorePerRitiriClienteEntity Entity;
        /// <summary>
        /// Switches the query builders between two modes: when true they emit WHERE 0 = 1 and
        /// SELECT ... INTO TempTablePlaceHolder so only an empty column structure results; when
        /// false they emit INSERT INTO the real temp tables. RefreshData sets it true, then false.
        /// </summary>
        protected bool mSoloStruttura;
        /// <summary>
        /// Master (headers) and slave (rows) temp tables created in RefreshData; the fill-mode
        /// queries insert into their table names, so it has to be assigned before mSoloStruttura is
        /// set back to false.
        /// </summary>
        protected TempTable1N mTempTesteRighe;
        #endregion

        #region Abstract Methods
        /// <summary>
        /// Returns the header query and its parameters; RefreshData calls it once in structure mode
        /// and once in fill mode, passing the aggregated link table of already imported rows.
        /// </summary>
        public abstract ImportatoreTempTableParameter GetTmpTableTeste(TempTable tempTableRigheDocumento);

        /// <summary>
        /// Returns the row query and its parameters; in the structure-mode call tempTableTeste is
        /// null, in the fill-mode call it is the master header temp table.
        /// </summary>
        public abstract ImportatoreTempTableParameter GetTmpTableRighe(TempTable tempTableTeste,
            TempTable tempTableRigheDocumento);

        /// <summary>
        /// Receives the two structure-only queries and the IdDoc-to-IdDoc relation and returns the
        /// created header/row temp table pair.
        /// </summary>
        protected abstract TempTable1N CreaTestaRigheImportatore(string sqlQueryTesta, DataParameters parametriWhereTesta, 
            string sqlQueryRighe, DataParameters parametriWhereRighe, PropertyRelation propertyRelation);
        #endregion

        #region Costruttori
        protected ImportatoreRitiriClienteDataLayerBase(string itemName)
            : base(itemName)
        {
        }
        #endregion

        /// <summary>
        /// Must be called before RefreshData, GetSelezioneTeste, ControlloTesteSelezionate or any
        /// query builder, since each of them dereferences Entity.
        /// </summary>
        public void Init(ImportatorePerRitiriClienteEntity entity)
        {
            this.Entity = entity;
        }

        protected virtual List<StringBuilder> ComponiSQLTeste(TempTable tempTableRigheDocumento, ref DataParameters parWhere)
        {
            List<StringBuilder> sqlQueryList = new List<StringBuilder>();

            StringBuilder sqlTesta = new StringBuilder();

            #region righe ordine

            // The CTE lists the (IdDoc, IdRiga) pairs of source rows of the requested document
            // type; the FROM piece joins on it, so it limits which rows can produce a header. In
            // structure mode WHERE 0 = 1 leaves it empty.
            sqlTesta.Append("; WITH CTE AS ");
            sqlTesta.Append("( ");
            sqlTesta.Append("SELECT ");
            sqlTesta.Append("" + "R.IdDoc, R.IdRiga, ");
            sqlTesta.Append("R.Chiusa, ");
            sqlTesta.Append("R.Qta AS QtaDaEvadere, ");
            sqlTesta.Append("R.QtaBase AS QtaDaEvadereBase  ");
            sqlTesta.Append("FROM {T} AS T ");
            sqlTesta.Append("INNER JOIN {R} AS R ON T.IdDoc = R.IdDoc ");

            if (mSoloStruttura == true)
                sqlTesta.Append("WHERE 0 = 1");
            else
            {
                sqlTesta.Append("WHERE T.TipoDocumento = @TipoDocumento ");

                //DATA
                if (DBHelper.IsNullDate(Entity.DataDocumento) == false)
                    sqlTesta.Append("AND T.DataDocumento >= @DataDocumento ");
            }
            sqlTesta.Append(") ");
            // Placeholders are replaced only after all text containing them has been appended:
            // CicloPassivo reads ATTDocTeste/ATTDocRighe, any other family reads
            // PASDocTeste/PASDocRighe.
            sqlTesta.Replace("{T}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloPassivo ? "ATTDocTeste" : "PASDocTeste");
            sqlTesta.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloPassivo ? "ATTDocRighe" : "PASDocRighe");

            // The INSERT column list is emitted only in fill mode; in structure mode the SELECT
            // instead ends up as SELECT ... INTO through the placeholder placed at the start of
            // the FROM piece, so the column order below must match this list.
            if (mSoloStruttura == false)
            {
                sqlTesta.AppendFormat("INSERT INTO {0} ( ", this.mTempTesteRighe.Master.TableName);
                sqlTesta.Append("Priorita, ChiusuraAValore, ");
                sqlTesta.Append("DataDocumento, NumeroDocumento, TipoDocumento, ");
                sqlTesta.Append("CodDivisa, RagioneSociale, IdDoc, Contatto  ");
                sqlTesta.Append(", CodCDC, CodSottoCDC, CodCausaleAnaCom, CodCommessa, CodSottoCommessa, ANADettaglio, ");
                sqlTesta.Append("CodArea, NostroRif, VostroRif, IdAnagrafica, TipoAnagrafica,IdAnagraficaRiferimento,IdAnagraficaSpedizione  ");
                sqlTesta.Append(") ");
            }

            // For CicloPassivo, Priorita comes from the header with 0 for NULL and ChiusuraAValore
            // is fixed to false; for other families Priorita is 0 and ChiusuraAValore is read from
            // the joined tables. Contatto is always a false bit.
            if (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloPassivo)
                sqlTesta.Append("SELECT DISTINCT ISNULL(T.Priorita,0) AS Priorita, CAST(0 AS BIT) AS ChiusuraAValore, ");
            else
                sqlTesta.Append("SELECT DISTINCT 0 AS Priorita, ChiusuraAValore, ");

            sqlTesta.Append("T.DataDocumento, T.NumeroDocumento, T.TipoDocumento, ");
            sqlTesta.Append("T.CodDivisa, A.RagioneSociale, T.IdDoc, Convert(bit,0) as Contatto  ");
            sqlTesta.Append(", T.CodCDC, T.CodSottoCDC, T.CodCausaleAnaCom, T.CodCommessa, T.CodSottoCommessa, T.ANADettaglio, ");
            sqlTesta.Append("T.CodArea, T.NostroRif, T.VostroRif, T.IdAnagrafica, T.TipoAnagrafica,C.IdAnagraficaRiferimento," +
                "C.IdAnagraficaSpedizione  ");

            sqlQueryList.Add(sqlTesta);

            StringBuilder sqlFrom = new StringBuilder();

            // In structure mode the INTO clause sits between the SELECT list and FROM, which is
            // why the FROM is built as a separate piece placed after the SELECT piece.
            if (mSoloStruttura == true)
                sqlFrom.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlFrom.Append("FROM {T} T ");
            sqlFrom.Append("INNER JOIN {A} A ON T.IdAnagrafica = A.IdAnagrafica ");
            sqlFrom.Append("INNER JOIN {R} R ON T.IdDoc = R.IdDoc ");
            // Joining the CTE keeps only rows that passed its type and date filter; duplicates
            // from the one-to-many joins are removed by SELECT DISTINCT.
            sqlFrom.Append("INNER JOIN CTE DE ON R.IdDoc = DE.IdDoc AND R.IdRiga = DE.IdRiga ");
            sqlFrom.Append("INNER JOIN {C} C ON T.IdDoc = C.IdDoc ");
            // Left join to the aggregated links of rows already imported into the current
            // document; the conversion function then gives the factor from the row unit to the
            // linked unit, or to the row's own unit when no link exists.
            sqlFrom.Append("LEFT JOIN " + tempTableRigheDocumento.TableName + " AS TmpTableLink ON " +
                "R.IdDoc = TmpTableLink.IdDocumentoLink AND ");
            sqlFrom.Append("R.IdRiga = TmpTableLink.IdRigaLink ");
            sqlFrom.Append("OUTER APPLY dbo.FUNFattoreConversione(R.CodArt,R.CodUnMis,"
                + "ISNULL(TmpTableLink.UnitaMisura,R.CodUnMis),0) FC ");
            // Sums QtaDaRitirare already recorded in other return/pickup documents for each source
            // row, excluding the current document (Entity.IdDocumento) and rows of type 3.
            sqlFrom.Append("LEFT JOIN (select TipoLinkDoc, TestaLinkDoc, RigaLinkDoc, TipoRiga, CodArt, " +
                           "SUM(QtaDaRitirare) as Qta FROM TRADocumentiResoRighe " +
                           " where " +
                           " IdDocReso <> " + Entity.IdDocumento.ToString() + " and TipoRiga<> 3 " +
                           "Group By TipoLinkDoc,TestaLinkDoc,RigaLinkDoc,TipoRiga,CodArt " +
                           ") AS RigheRitiri ON R.IdDoc = RigheRitiri.TestaLinkDoc AND R.IdRiga = RigheRitiri.RigaLinkDoc  ");
            sqlFrom.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");

            sqlFrom.Replace("{T}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloPassivo ? "ATTDocTeste" : "PASDocTeste");
            sqlFrom.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloPassivo ? "ATTDocRighe" : "PASDocRighe");
            sqlFrom.Replace("{C}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloPassivo ? "ATTDocCoda" : "PASDocCoda");
            // The customer registry comes from STDAnagrafiche, or from CRMAnagrafiche when
            // Entity.Leads is true.
            sqlFrom.Replace("{A}", Entity.Leads == false ? "STDAnagrafiche" : "CRMAnagrafiche");

            sqlQueryList.Add(sqlFrom);

            // The WHERE piece refers to aliases T, R and C, which the FROM piece above defines.
            sqlQueryList.Add(ComponiSQLWhere(ref parWhere));

            #endregion

            return sqlQueryList;
        }

        /// <summary>
        /// Returns the row query as three ordered pieces: CTE plus INSERT and SELECT list, FROM and
        /// joins, and the WHERE. In fill mode the CTE reads the header temp table, so rows are
        /// produced only for documents whose header was already inserted; the header query must
        /// therefore run first.
        /// </summary>
        protected virtual List<StringBuilder> ComponiSQLRighe(TempTable tempTableTeste, TempTable tempTableRigheDocumento, ref DataParameters parWhere)
        {
            List<StringBuilder> sqlQueryList = new List<StringBuilder>();

            StringBuilder sqlRighe = new StringBuilder();

            #region righe ordine

            sqlRighe.Append("; WITH CTE AS ");
            sqlRighe.Append("( ");
            sqlRighe.Append("SELECT ");
            sqlRighe.Append("" + "T.IdDoc, R.IdRiga, ");
            sqlRighe.Append("R.Chiusa, ");
            sqlRighe.Append("R.Qta AS QtaDaEvadere, ");
            sqlRighe.Append("R.QtaBase AS QtaDaEvadereBase,  ");
            sqlRighe.Append("T.IdAnagrafica, T.TipoAnagrafica, T.TipoDocumento ");
            sqlRighe.Append("FROM {T} AS T ");
            sqlRighe.Append("INNER JOIN {R} AS R ON T.IdDoc = R.IdDoc ");

            if (mSoloStruttura == true)
                sqlRighe.Append("WHERE 0 = 1");

            sqlRighe.Append(") ");
            // In structure mode {T} is the real header table; in fill mode it is tempTableTeste.
            // The conditional operator evaluates only the chosen branch, so the null
            // tempTableTeste of the structure pass is never dereferenced.
            sqlRighe.Replace("{T}", mSoloStruttura == true ? Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloPassivo ? "ATTDocTeste" : "PASDocTeste" : tempTableTeste.TableName);
            sqlRighe.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloPassivo ? "ATTDocRighe" : "PASDocRighe");


            // The INSERT target is the slave table; its column list must stay in the same order as
            // the SELECT list below.
            if (mSoloStruttura == false)
            {
                sqlRighe.AppendFormat("INSERT INTO {0} (TipoRiga, NrRiga,  CodArt, Descrizione,  CodUnMis, Qta, IdDoc, IdRiga, ",
                    this.mTempTesteRighe.Slave.TableName);
                sqlRighe.Append("QtaDaEvadere,  ");
                sqlRighe.Append("ValoreUnitario, Sconto1, Sconto2, Sconto3, Sconto4, ImportoSconto, Totale) ");
            }

            sqlRighe.Append("SELECT DISTINCT R.TipoRiga, R.NrRiga, ");
            sqlRighe.Append("R.CodArt, R.Descrizione, ");
            sqlRighe.Append("R.CodUnMis, R.Qta, R.IdDoc, R.IdRiga, ");
            // Remaining quantity = row Qta minus linked quantity times factor minus already picked
            // quantity times factor, rounded to 6 decimals. Example: Qta 10, linked 2, picked 3,
            // factor 1 gives 10 - 2 - 3 = 5.
            sqlRighe.Append("ROUND((IsNull(R.Qta,0) " +
                " - (IsNull(TmpTableLink.QtaDettaglio,0) " +
                "* FC.FattoreConversione)- " +
                "(IsNull(RigheRitiri.Qta,0) " +
                "* FC.FattoreConversione))" +
                ",6)  As QtaDaEvadere,  ");
            sqlRighe.Append("R.ValoreUnitario, R.PercSconto1 AS Sconto1, R.PercSconto2 AS Sconto2, R.PercSconto3 AS Sconto3, R.PercSconto4 AS Sconto4, R.ImportoSconto, R.Totale ");
            sqlQueryList.Add(sqlRighe);

            StringBuilder sqlFromSoloStruttura = new StringBuilder();

            // As in the header query, the INTO placeholder for structure mode has to sit right
            // before FROM.
            if (mSoloStruttura == true)
                sqlFromSoloStruttura.AppendFormat(" INTO {0} ", TempTablePlaceHolder);
            sqlFromSoloStruttura.Append("FROM CTE ");
            sqlFromSoloStruttura.Append("INNER JOIN {R} R ON CTE.IdDoc = R.IdDoc AND CTE.IdRiga = R.IdRiga ");
            sqlFromSoloStruttura.Append("LEFT JOIN " + tempTableRigheDocumento.TableName + " AS TmpTableLink ON " +
                "R.IdDoc = TmpTableLink.IdDocumentoLink AND ");
            sqlFromSoloStruttura.Append("R.IdRiga = TmpTableLink.IdRigaLink ");
            sqlFromSoloStruttura.Append("OUTER APPLY dbo.FUNFattoreConversione(R.CodArt,R.CodUnMis,"
                + "ISNULL(TmpTableLink.UnitaMisura,R.CodUnMis),0) FC ");
            // Same pickup subtotal as in the header query: other documents only, type 3 rows
            // excluded.
            sqlFromSoloStruttura.Append("LEFT JOIN (select TipoLinkDoc, TestaLinkDoc, RigaLinkDoc, TipoRiga, CodArt, " +
                "SUM(QtaDaRitirare) as Qta FROM TRADocumentiResoRighe " +
                " where " +
                "IdDocReso <> " + Entity.IdDocumento.ToString()  + " and TipoRiga<> 3 " +
                "Group By TipoLinkDoc,TestaLinkDoc,RigaLinkDoc,TipoRiga,CodArt " +
                ") AS RigheRitiri ON R.IdDoc = RigheRitiri.TestaLinkDoc AND R.IdRiga = RigheRitiri.RigaLinkDoc  ");
            sqlFromSoloStruttura.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");

            sqlFromSoloStruttura.Replace("{R}", Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloPassivo ? "ATTDocRighe" : "PASDocRighe");

            sqlQueryList.Add(sqlFromSoloStruttura);

            StringBuilder sqlWhereSoloStruttura = new StringBuilder();
            // @TipoDocumento is added in both modes because the WHERE below always uses it; in
            // structure mode the empty CTE already yields no rows.
            parWhere.Add(new DataParameter("@TipoDocumento", DataType.Int, Entity.Source));

            sqlWhereSoloStruttura.Append("WHERE CTE.TipoDocumento = @TipoDocumento ");
            //FILTRO Selezionate tutte le righe con qta da evadere > 0 e le righe di tipo nota
            sqlWhereSoloStruttura.Append("AND (( (ROUND(IsNull(R.Qta,0)  - IsNull(TmpTableLink.QtaDettaglio, 0),6) > 0 ) "
                + "AND (ROUND(IsNull(R.Qta,0)  - IsNull(RigheRitiri.Qta, 0),6) > 0 ) )");

            sqlWhereSoloStruttura.Append("OR ((R.TipoRiga = " + (short)TipoRigaDocumento.Nota + " ) " +
                "AND (TmpTableLink.IdDocumentoLink Is Null AND TmpTableLink.IdRigaLink Is Null))) ");


            //NON CONSIDERA LE NOTE
            if (Entity.ConsideraNote == false)
            {
                // Appended with AND after the OR group closes, so it applies to every row that
                // passed the quantity or note test.
                parWhere.Add(new DataParameter("@TipoRigaNota", DataType.Int, (short)TipoRigaDocumento.Nota));
                sqlWhereSoloStruttura.Append("AND R.TipoRiga <> @TipoRigaNota ");
            }

            //Filtro su tipo righe inviabili (RIGA ARTICOLO E RIGA OMAGGIO)
            parWhere.Add(new DataParameter("@TipoRigaArticolo", DataType.Int, (short)TipoRigaDocumento.Articolo));
            // This final AND keeps only article and free-gift rows, whatever the earlier
            // conditions allowed.
            parWhere.Add(new DataParameter("@TipoRigaOmaggio", DataType.Int, (short)TipoRigaDocumento.Omaggio));
            sqlWhereSoloStruttura.Append("AND R.TipoRiga IN (@TipoRigaArticolo, @TipoRigaOmaggio) ");

            sqlQueryList.Add(sqlWhereSoloStruttura);

            #endregion

            return sqlQueryList;
        }

        /// <summary>
        /// Reads full header rows of every source document that has at least one selected row in
        /// the given row temp table and where that row is either type 3 with zero QtaDaEvadere or
        /// any other type with positive QtaDaEvadere; the same selection rule appears in the other
        /// readers.
        /// </summary>
        protected virtual DataTable GetTesteSelezionate(string tempTableRighe)
        {
            StringBuilder sqlSelect = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sqlSelect.Append("SELECT DISTINCT T.* ");
            sqlSelect.Append("FROM {T} T ");
            sqlSelect.Append("INNER JOIN " + tempTableRighe + " As TempTableRighe ON T.IdDoc = TempTableRighe.IdDoc ");
            sqlSelect.Append("WHERE TempTableRighe.IsSelected <> " + (short)0 + " ");
            sqlSelect.Append("AND ((TempTableRighe.QtaDaEvadere = 0 AND TempTableRighe.TipoRiga = 3) OR (TempTableRighe.TipoRiga <> 3 AND TempTableRighe.QtaDaEvadere > 0))");

            // Only {T} occurs in this query; the header table follows the source family as
            // elsewhere.
            if (Entity.TipoFamigliaSource == Enum.TipoFamigliaDocumento.CicloPassivo)
            {
                sqlSelect.Replace("{T}", "ATTDocTeste");
                sqlSelect.Replace("{R}", "ATTDocRighe");
            }
            else
            {
                sqlSelect.Replace("{T}", "PASDocTeste");
                sqlSelect.Replace("{R}", "PASDocRighe");
            }

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sqlSelect.ToString());

            return dt;
        }

        /// <summary>
        /// Sends one batch that creates #MAGArticoliTable with the distinct articles of selected
        /// rows, creates #MAGCostoMedio, executes MAGCostoMedioVal with the application date and
        /// default warehouse, and then selects the source rows of selected lines with document
        /// number, date, numbering code, article master data, the temp table QtaDaEvadere and
        /// CostoMedio (0 when missing), ordered by IdDoc and NrRiga.
        /// </summary>
        protected virtual DataTable GetRigheTesteSelezionate(string tempTableTeste, string tempTableRighe, string tempTableRighePregresso)
        {
            DataDB db = DataDBFactory.DBCreate();

            DataParameters param = new DataParameters();

            // The default warehouse from the company stock parameters feeds the Magazzino
            // parameter of the cost procedure.
            ParametriAziendaMagazzino parametriMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
            
            param.Add(new DataParameter("DataCalcolo", DataType.Date, UserContext.Current.DataApplicazione));
            param.Add(new DataParameter("Magazzino", DataType.String, parametriMagazzino.MagazzinoDefault));

            // Despite the names, these hold the real source header and row tables for the family,
            // not temp tables.
            string TempTableName = Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloPassivo ? "ATTDocTeste" : "PASDocTeste" ;
            string TempTableNameSlave = Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloPassivo ?"ATTDocRighe" : "PASDocRighe" ;


            // Format arguments: {0} and {6} the row temp table, {1} the header column chosen by
            // CampoCodiceNumerazione, {2} the header table, {3} and {4} the row table, {5} an
            // inner join to STDAnagraficaClienti only for CicloPassivo without leads, {7} zero for
            // the IsSelected test.
            StringBuilder sqlCostoMedio = new StringBuilder(string.Format(
                "CREATE TABLE #MAGArticoliTable\r\n" +
                            "(\r\n" +
                                "CodArt Varchar(50) COLLATE DATABASE_DEFAULT NULL,\r\n" +
                                "[IdColumn] [int] NOT NULL IDENTITY (1, 1),\r\n" +
                                    "PRIMARY KEY CLUSTERED ([IdColumn] ASC)\r\n" +
                            ")\r\n" +
	                        "CREATE NONCLUSTERED INDEX #MAGArticoliTable_CodArt ON #MAGArticoliTable (CodArt ASC)\r\n" +
    
                            "INSERT INTO #MAGArticoliTable (CodArt)\r\n" +
                            "SELECT DISTINCT CodArt \r\n" +
                            "FROM {0} TempTableRighe\r\n" +
                            "WHERE IsSelected = 1\r\n"+
    
                            "CREATE TABLE #MAGCostoMedio\r\n" +
                            "(\r\n" +
                                "CodArt Varchar(50) COLLATE DATABASE_DEFAULT NULL,\r\n" +
                                "QtaEntrata DECIMAL(19,8) NOT NULL DEFAULT 0,\r\n" +
                                "ValEntrata DECIMAL(19,8) NOT NULL DEFAULT 0,\r\n" +
                                "QtaEntrataIniz DECIMAL(19,8) NOT NULL DEFAULT 0,\r\n" +
                                "ValEntrataIniz DECIMAL(19,8) NOT NULL DEFAULT 0,\r\n" +
                                "CostoMedio DECIMAL(19,8) NOT NULL DEFAULT 0,\r\n" +
                                "[IdColumn] [int] NOT NULL IDENTITY (1, 1),\r\n" +
                                    "PRIMARY KEY CLUSTERED ([IdColumn] ASC)\r\n" +
                            ")\r\n" +
    
                            "EXEC MAGCostoMedioVal @DataCalcolo, @Magazzino\r\n" +

                            ";WITH CTE AS \r\n" +
                            " ( "+
                                "SELECT T.IdDoc, R.IdRiga, T.NumeroDocumento, T.DataDocumento, " +
                                "T.{1} AS ImportatoreCodiceNumerazione, " +
                                "R.Chiusa, R.Qta AS QtaDaEvadere, R.QtaBase AS QtaDaEvadereBase,  " +
                                "T.IdAnagrafica, T.TipoAnagrafica, T.TipoDocumento " +
                                "FROM {2} AS T " +
                                "INNER JOIN {3} AS R ON T.IdDoc = R.IdDoc" +
                              ") "+
                            
                            "SELECT DISTINCT R.*, " +
                                            "CostoUnitario = ISNULL(#MAGCostoMedio.CostoMedio, 0),\r\n" +
                                            "ImportatoreNumeroDocumento = DE.NumeroDocumento, " +
                                            "ImportatoreDataDocumento = DE.DataDocumento,\r\n" +
                                            "DE.ImportatoreCodiceNumerazione,\r\n" +
                                            "NrColliImp = MAGAnagraficaArticoli.NrColli,\r\n" +
                                            "PesoNettoImp = MAGAnagraficaArticoli.PesoNetto,\r\n" +
                                            "PesoLordoImp = MAGAnagraficaArticoli.PesoLordo,\r\n" +
                                            "CubaggioImp = MAGAnagraficaArticoli.Cubaggio,\r\n" +
                                            "ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase,\r\n" +
                                            "MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole,\r\n" +
                                            "TempTableRighe.QtaDaEvadere\r\n"+
                            "FROM CTE DE \r\n" +
                            "INNER JOIN {4} R ON DE.IdDoc = R.IdDoc AND DE.IdRiga = R.IdRiga\r\n"+
                           "{5}\r\n" +
                            "INNER JOIN {6} AS TempTableRighe ON R.IdDoc = TempTableRighe.IdDoc AND R.IdRiga = TempTableRighe.IdRiga " +
                            "AND TempTableRighe.IsSelected <> {7} \r\n" +
                            "LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt \r\n" +
                            "LEFT JOIN #MAGCostoMedio ON R.CodArt = #MAGCostoMedio.CodArt\r\n" +
                            "ORDER BY R.IdDoc ASC, R.NrRiga ASC  ", tempTableRighe, CampoCodiceNumerazione(), TempTableName, TempTableNameSlave, TempTableNameSlave, (Entity.TipoFamigliaSource == Enum.TipoFamigliaDocumento.CicloPassivo) && (Entity.Leads == false) ?
                            "INNER JOIN STDAnagraficaClienti ON DE.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica" : "",tempTableRighe,(short)0));

            // The batch is executed with the two parameters; the rows returned are those of the
            // final SELECT.
            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sqlCostoMedio.ToString(), param);
            return dt;
           
        }

        /// <summary>
        /// Reads the movement detail rows of selected lines, with lot or serial data, coordinate
        /// and variant descriptions and the flag of the row's stock reason. Each CASE takes the lot
        /// field when IdLotto &gt; 0, else the serial field when IdMatricola &gt; 0, else NULL. The
        /// stock quantities are returned as zero placeholders.
        /// </summary>
        protected virtual DataTable GetRigheDettaglioMovimentazioneSelezionate(string tempTableRighe, string tempTableRighePregresso)
        {
            StringBuilder sqlDettaglio = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sqlDettaglio.Append("SELECT DISTINCT DM.*, R.CodArt AS Articolo, AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ");
            sqlDettaglio.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Anno WHEN DM.IdMatricola > 0 THEN AM.Anno END As Anno, ");
            sqlDettaglio.Append("CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, ");
            sqlDettaglio.Append("DM.IdVariante1, ISNULL(V1.Descrizione,'') AS Variante1, DM.IdVariante2, ISNULL(V2.Descrizione,'') AS Variante2, ");
            sqlDettaglio.Append("DM.IdVariante3, ISNULL(V3.Descrizione,'') AS Variante3, DM.IdVariante4, ISNULL(V4.Descrizione,'') AS Variante4, ");
            sqlDettaglio.Append("DM.IdVariante5, ISNULL(V5.Descrizione,'') AS Variante5, ");
            sqlDettaglio.Append("ISNULL(DM.Attributo,'') As Attributo, ISNULL(DM.CodCommessa, '') As CodCommessa, ISNULL(DM.CodSottoCommessa, '') As CodSottoCommessa, ");
            sqlDettaglio.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Descrizione WHEN DM.IdMatricola > 0 THEN AM.Descrizione END As DescrizioneDettaglio, ");
            sqlDettaglio.Append("CASE WHEN DM.IdLotto > 0 THEN AL.IdAnagrafica WHEN DM.IdMatricola > 0 THEN AM.IdAnagrafica END As IdAnagrafica, ");
            sqlDettaglio.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataProduzione WHEN DM.IdMatricola > 0 THEN AM.DataProduzione END As DataProduzione, ");
            sqlDettaglio.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataCarico WHEN DM.IdMatricola > 0 THEN AM.DataCarico END As DataCarico, ");
            sqlDettaglio.Append("CASE WHEN DM.IdLotto > 0 THEN AL.DataScadenza WHEN DM.IdMatricola > 0 THEN AM.DataScadenza END As DataScadenza, ");
            sqlDettaglio.Append("CASE WHEN DM.IdLotto > 0 THEN AL.Riferimento WHEN DM.IdMatricola > 0 THEN AM.Riferimento END As Riferimento, ");
            sqlDettaglio.Append("C.FlagQtaDisponibile, QtaGiacenza = CONVERT(DECIMAL(19,8),0), QtaGiacenzaBase = CONVERT(DECIMAL(19,8),0), ");
            sqlDettaglio.Append("QtaPresuntoDisponibile = CONVERT(DECIMAL(19,8),0), QtaPresuntoDisponibileBase = CONVERT(DECIMAL(19,8),0), ");
            sqlDettaglio.Append("QtaVendibile = CONVERT(DECIMAL(19,8),0), QtaVendibileBase = CONVERT(DECIMAL(19,8),0), ");
            sqlDettaglio.Append("CriterioScarico = 0, DataCarico = CONVERT(Datetime,Null), DataScadenza = CONVERT(Datetime,Null), DataProduzione = CONVERT(Datetime,Null) ");
            sqlDettaglio.Append("FROM {DM} DM ");
            sqlDettaglio.Append("INNER JOIN {DR} DR ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio ");
            sqlDettaglio.Append("INNER JOIN {R} R ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga ");
            // The evasion detail join requires a matching detail row on all four keys, so movement
            // details without one are not returned.
            sqlDettaglio.Append("INNER JOIN {DE} DE ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio ");
            sqlDettaglio.Append("AND DM.NrDettaglioMov = DE.NrDettaglioMov ");
            sqlDettaglio.Append("INNER JOIN " + tempTableRighe + " AS TempTableRighe ON R.IdDoc = TempTableRighe.IdDoc AND R.IdRiga = TempTableRighe.IdRiga ");
            sqlDettaglio.Append("AND TempTableRighe.IsSelected <> " + (short)0 + " ");
            sqlDettaglio.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON DM.IdLotto = AL.IdLotto ");
            sqlDettaglio.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON DM.IdMatricola = AM.IdMatricola ");
            sqlDettaglio.Append("LEFT OUTER JOIN MAGCoordinate CX ON DM.IdCoordinataX = CX.IdCoordinata ");
            sqlDettaglio.Append("LEFT OUTER JOIN MAGCoordinate CY ON DM.IdCoordinataY = CY.IdCoordinata ");
            sqlDettaglio.Append("LEFT OUTER JOIN MAGCoordinate CZ ON DM.IdCoordinataZ = CZ.IdCoordinata ");
            sqlDettaglio.Append("LEFT OUTER JOIN MAGCoordinate CW ON DM.IdCoordinataW = CW.IdCoordinata ");
            sqlDettaglio.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante ");
            sqlDettaglio.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante ");
            sqlDettaglio.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante ");
            sqlDettaglio.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante ");
            sqlDettaglio.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ");
            sqlDettaglio.Append("LEFT OUTER JOIN MAGCausaliMagazzino C ON DR.Codcausale = C.Codcausale ");
            sqlDettaglio.Append("WHERE ");
            sqlDettaglio.Append("((TempTableRighe.QtaDaEvadere = 0 AND TempTableRighe.TipoRiga = 3) OR (TempTableRighe.TipoRiga <> 3 AND TempTableRighe.QtaDaEvadere > 0)) ");
            // For a KIT sales order imported into a deferred invoice, rows of type 8 are left out
            // of the movement details.
            if (this.Entity.Source == TipologiaDocumento.OrdineVenditaKIT && this.Entity.Destination == TipologiaDocumento.FatturaDifferita)
                sqlDettaglio.Append("AND R.TipoRiga <> 8 ");
            
        
            sqlDettaglio.Replace("{R}", Entity.TipoFamigliaSource == Enum.TipoFamigliaDocumento.CicloPassivo ? "ATTDocRighe" : "PASDocRighe");
            sqlDettaglio.Replace("{DR}", Entity.TipoFamigliaSource == Enum.TipoFamigliaDocumento.CicloPassivo ? "ATTDocDettaglioRighe" : "PASDocDettaglioRighe");
            sqlDettaglio.Replace("{DE}", Entity.TipoFamigliaSource == Enum.TipoFamigliaDocumento.CicloPassivo ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");
            sqlDettaglio.Replace("{DM}", Entity.TipoFamigliaSource == Enum.TipoFamigliaDocumento.CicloPassivo ? "ATTDocDettaglioMovimentazione" : "PASDocDettaglioMovimentazione");

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sqlDettaglio.ToString());

            return dt;
        }
        /// <summary>
        /// Reads the evasion detail rows of selected lines, adding the source row number NrRiga,
        /// under the same selection rule on QtaDaEvadere and TipoRiga.
        /// </summary>
        protected virtual DataTable GetRigheDettaglioEvasioneSelezionate(string tempTableRighe, string tempTableRighePregresso)
        {
            StringBuilder sqlDettaglio = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sqlDettaglio.Append("SELECT DE.*, r.NrRiga ");
            sqlDettaglio.Append("FROM {DE} DE ");
            sqlDettaglio.Append("INNER JOIN {R} R ON DE.IdDoc = r.IdDoc AND ");
            sqlDettaglio.Append("DE.IdRiga = r.IdRiga ");
            sqlDettaglio.Append("INNER JOIN " + tempTableRighe + " AS TempTableRighe ON r.IdDoc = TempTableRighe.IdDoc AND r.IdRiga = TempTableRighe.IdRiga ");
            sqlDettaglio.Append("AND TempTableRighe.IsSelected <> " + (short)0 + " ");
            sqlDettaglio.Append("WHERE ");
            sqlDettaglio.Append("((TempTableRighe.QtaDaEvadere = 0 AND TempTableRighe.TipoRiga = 3) OR (TempTableRighe.TipoRiga <> 3 AND TempTableRighe.QtaDaEvadere > 0)) ");
            
            sqlDettaglio.Replace("{R}", Entity.TipoFamigliaSource == Enum.TipoFamigliaDocumento.CicloPassivo ? "ATTDocRighe" : "PASDocRighe");
            sqlDettaglio.Replace("{DE}", Entity.TipoFamigliaSource == Enum.TipoFamigliaDocumento.CicloPassivo ? "ATTDocDettaglioEvasione" : "PASDocDettaglioEvasione");

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sqlDettaglio.ToString());

            return dt;
        }

        /// <summary>
        /// Maps Entity.Source to the header column used as ImportatoreCodiceNumerazione in
        /// GetRigheTesteSelezionate: invoices use CodBollettario, the two listed credit notes use
        /// SezionaleIva, the four listed order types use CodClasse; any other source returns
        /// string.Empty.
        /// </summary>
        private string CampoCodiceNumerazione()
        {
            string sqlName = string.Empty;

            switch (Entity.Source)
            {
                case TipologiaDocumento.FatturaRicevuta:
                case TipologiaDocumento.FatturaAcquistoDifferita:
                case TipologiaDocumento.FatturaDifferita:
                case TipologiaDocumento.NotaCreditoAcquistoDifferita:
                    sqlName = "CodBollettario";
                    break;
                case TipologiaDocumento.NotaDiCreditoRicevuta:
                case TipologiaDocumento.NotaCreditoVenditaDifferita:
                    sqlName = "SezionaleIva";
                    break;
                case TipologiaDocumento.OrdineAcquistoKIT:
                case TipologiaDocumento.OrdineTrasferimento:
                case TipologiaDocumento.OrdineDaCliente:
                case TipologiaDocumento.OrdineVenditaKIT:
                    sqlName = "CodClasse";
                    break;
                default:
                    break;
            }
            return sqlName;
        }

        /// <summary>
        /// Reads the tail rows of documents that have selected lines, under the same selection
        /// rule; GetSelezioneTeste calls it only when the tail is carried into the destination.
        /// </summary>
        protected DataTable GetCodaTesteSelezionate(string tempTableRighe)
        {
            StringBuilder sqlSelect = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sqlSelect.Append("SELECT DISTINCT {C}.* FROM {C} ");
            sqlSelect.Append("INNER JOIN " + tempTableRighe + " As TempTable ON {C}.IdDoc = TempTable.IdDoc ");
            sqlSelect.Append("WHERE TempTable.IsSelected <> " + (short)0 + " ");
            sqlSelect.Append("AND ((TempTable.QtaDaEvadere = 0 AND TempTable.TipoRiga = 3) OR (TempTable.TipoRiga <> 3 AND TempTable.QtaDaEvadere > 0))");            

            DataTable dt = new DataTable();

            sqlSelect.Replace("{C}", Entity.TipoFamigliaSource == Enum.TipoFamigliaDocumento.CicloPassivo ? "ATTDocCoda" : "PASDocCoda");
   
            db.ExecuteRead(dt, sqlSelect.ToString());

            return dt;
        }

        /// <summary>
        /// Reads the distinct IdAnagrafica values of the headers of all selected rows; more than
        /// one means the selection spans different parties, which adds a message to result. The dt
        /// argument is not read.
        /// </summary>
        protected virtual void CheckTeste(TempTable righeSlave, MessageList result, DataTable dt)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable tmp = new DataTable();
            string query = "SELECT DISTINCT T.IdAnagrafica " +
                            "FROM " + righeSlave.TableName + " R\n" +
                            "INNER JOIN " + (Entity.TipoFamigliaSource == TipoFamigliaDocumento.CicloPassivo ? "ATTDocTeste" : "PASDocTeste") + " T ON R.IdDoc = T.IdDoc\n" +
                            "WHERE IsSelected <> 0";

            db.ExecuteRead(tmp, query);

            if (tmp.Rows.Count > 1)
                result.Add(new MessageItem("Impossibile importare righe da documenti relativi a differenti anagrafiche",-1));
        }

        /// <summary>
        /// Empty hook run by GetSelezioneTeste between CheckTeste and CheckCoda; subclasses may
        /// override it to add row checks to result.
        /// </summary>
        protected virtual void CheckRighe(TempTable righe, MessageList result)
        {
        }

        /// <summary>
        /// Restituisce il dataset risultato dei controlli eseguiti.
        /// </summary>
        public MessageList GetSelezioneTeste(TempTable teste, TempTable righe, TempTable righePregresso, DataTable[] tables)
        {
            // Collects the messages of all three checks; its state decides whether any data is
            // loaded.
            MessageList messaggi = new MessageList();
            DataTable dtTeste = null,
                      dtRighe = null,
                      dtCoda = null,
                      dtRigheDettaglioMovimentazioneSelezionate = null,
                      dtRigheDettaglioEvasioneSelezionate = null;

            TempTable temp = righe;
            DataTable dt = new DataTable();

            //controlli comuni per le varie tipologie di documenti
            CheckTeste(temp, messaggi, dt);
            // Checks run in this order and all append to the same list; CheckCoda may also
            // overwrite ValoreCampo on Entity's transformation fields.
            CheckRighe(temp, messaggi);
            CheckCoda(temp, messaggi);

            // Data is loaded only when no check produced an error; otherwise every table slot is
            // set to null below.
            if (messaggi.IsEmpty || !messaggi.HasErrors)
            {
                dtTeste = GetTesteSelezionate(righe.TableName);
                dtRighe = GetRigheTesteSelezionate(teste.TableName,
                    righe.TableName, righePregresso.TableName);
                // Where the average cost read for the article is not zero, it replaces Totale of
                // the row; e.g. CostoUnitario 12.5 sets Totale to 12.5, while 0 keeps the source
                // Totale.
                foreach (DataRow dr in dtRighe.Rows)
                {
                    if(DataTableHelper.GetField<decimal>(dr,"CostoUnitario") != 0)
                        dr["Totale"] = DataTableHelper.GetField<decimal>(dr, "CostoUnitario");
                }
                //La CODA viene considerata nel documento destinazione se il suo tipo coincide col tipo della sorgente
                if (this.Entity.TipoFamiglia == this.Entity.TipoFamigliaSource
                    || this.Entity.Destination == TipologiaDocumento.BuonoContabile)
                    dtCoda = GetCodaTesteSelezionate(righe.TableName);

                //DettaglioMovimentazione
                dtRigheDettaglioMovimentazioneSelezionate = GetRigheDettaglioMovimentazioneSelezionate(righe.TableName, righePregresso.TableName);

                //DettaglioEvasione
                dtRigheDettaglioEvasioneSelezionate = GetRigheDettaglioEvasioneSelezionate(righe.TableName, righePregresso.TableName);
            }

            // Results are stored by GruppoDataEval index, so the caller's array must be large
            // enough for every index used; the tail slot stays null when the tail is not loaded.
            tables[(short)GruppoDataEval.TestaDaImportare] = dtTeste;
            tables[(short)GruppoDataEval.RigheDaImportare] = dtRighe;
            tables[(short)GruppoDataEval.CodaDaImportare] = dtCoda;
            //Dettaglio righe
            tables[(short)GruppoDataEval.DettaglioMovimentazioneRigheDaImportare] = dtRigheDettaglioMovimentazioneSelezionate;
            tables[(short)GruppoDataEval.DettaglioEvasioneRigheDaImportare] = dtRigheDettaglioEvasioneSelezionate;

            return messaggi;
        }

        /// <summary>
        /// Builds the WHERE for the header query: in structure mode it is WHERE 0 = 1 with no
        /// parameters; otherwise the document type filter is always added and each optional filter
        /// adds both its condition and its parameter only when the Entity value is set (non-null
        /// date, non-zero id, non-blank text).
        /// </summary>
        protected virtual StringBuilder ComponiSQLWhere(ref DataParameters parWhere)
        {
            StringBuilder sqlWhere = new StringBuilder();

            if (mSoloStruttura == true)
                sqlWhere.Append("WHERE 0 = 1 ");
            else
            {
                parWhere.Add(new DataParameter("@TipoDocumento", DataType.Int, Entity.Source));
                sqlWhere.Append("WHERE T.TipoDocumento = @TipoDocumento ");

                //DATA
                if (DBHelper.IsNullDate(Entity.DataDocumento) == false)
                {
                    parWhere.Add(new DataParameter("@DataDocumento", DataType.Date, Entity.DataDocumento));
                    sqlWhere.Append("AND T.DataDocumento >= @DataDocumento ");
                }

                //CONTROPARTE
                if (Entity.Controparte != 0)
                {
                    parWhere.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.Controparte));
                    sqlWhere.Append("AND T.IdAnagrafica = @IdAnagrafica ");
                }

                //NUMERO DOCUMENTO
                if (string.IsNullOrWhiteSpace(Entity.NumeroDocumento) == false)
                {
                    parWhere.Add(new DataParameter("@NumeroDocumento", DataType.String, Entity.NumeroDocumento));
                    // LIKE is used, so any wildcards in Entity.NumeroDocumento are passed through
                    // to the match.
                    sqlWhere.Append("AND T.NumeroDocumento LIKE @NumeroDocumento ");
                }

                //DIVISA
                if (string.IsNullOrWhiteSpace(Entity.Divisa) == false)
                {
                    parWhere.Add(new DataParameter("@Divisa", DataType.String, Entity.Divisa));
                    sqlWhere.Append("AND T.CodDivisa = @Divisa ");
                }

                //ARTICOLO 
                if (string.IsNullOrWhiteSpace(Entity.Articolo) == false)
                {
                    parWhere.Add(new DataParameter("@CodArt", DataType.String, Entity.Articolo));
                    // The article filter on R keeps only headers whose rows include that article.
                    sqlWhere.Append("AND R.CodArt = @CodArt ");
                }

                //NON CONSIDERA LE NOTE
                if (Entity.ConsideraNote == false)
                {
                    parWhere.Add(new DataParameter("@TipoRigaNota", DataType.Int, TipoRigaDocumento.Nota));
                    sqlWhere.Append("AND R.TipoRiga <> @TipoRigaNota ");
                }

                //VETTORE
                if (Entity.IdVettore != 0)
                {
                    parWhere.Add(new DataParameter("@IdVettore", DataType.Int, Entity.IdVettore));
                    // Vettore and shipping address filters read the tail table alias C.
                    sqlWhere.Append("AND C.IdVettore1 = @IdVettore ");
                }

                //INDIRIZZO SPEDIZIONE MERCE
                if (Entity.IdIndirizzoSpedizioneMerce != 0)
                {
                    parWhere.Add(new DataParameter("@IdIndirizzoSpedMerce", DataType.Int, Entity.IdIndirizzoSpedizioneMerce));
                    sqlWhere.Append("AND C.IdIndirizzoMerce = @IdIndirizzoSpedMerce ");
                }
            }

            return sqlWhere;
        }

        /// <summary>
        /// When Entity.ControlloIntegrita is true, checks that selected documents agree on tail
        /// values mapped in Entity.CampiTrasformazioneSorgenteList, adding an error message for
        /// each mismatch. One row is read per distinct pair of IdIndirizzoMerce and IdVettore1 over
        /// the tails of selected documents.
        /// </summary>
        private void CheckCoda(TempTable righeSlave, MessageList result)
        {
            #region Controllo integrità documento se attivo
            if (Entity.ControlloIntegrita)
            {
                DataTable dt = new DataTable();

                StringBuilder sqlSelect = new StringBuilder();
                DataDB db = DataDBFactory.DBCreate();

                sqlSelect.Append("SELECT ");

                StringBuilder sqlSelectCampi = new StringBuilder();
                StringBuilder sqlSelectCampiGroupBy = new StringBuilder();

                string tmpTableRighe = righeSlave.TableName;
                string sqlSelectSenzaGroupBy = string.Empty;

                sqlSelectCampi.Append("TS.IdIndirizzoMerce , TS.IdVettore1  ");
                sqlSelectCampiGroupBy.Append("TS.IdIndirizzoMerce , TS.IdVettore1  ");

                // The string always starts with SELECT, so this test is true and the grouped query
                // below is always built.
                sqlSelectSenzaGroupBy = sqlSelect.ToString() + sqlSelectCampi.ToString();

                if (string.IsNullOrWhiteSpace(sqlSelectSenzaGroupBy) == false)
                {
                    sqlSelect.Clear();

                    sqlSelect.Append("SELECT ");
                    sqlSelect.Append(sqlSelectCampi.ToString());
                    sqlSelect.Append("FROM {0} TS ");
                    sqlSelect.Append("INNER JOIN " + tmpTableRighe + " As TempTable ON TS.IdDoc = TempTable.IdDoc ");
                    sqlSelect.Append("WHERE TempTable.IsSelected <> " + (short)0 + " ");
                    sqlSelect.Append("GROUP BY ");
                    sqlSelect.Append(sqlSelectCampiGroupBy.ToString());
                    sqlSelect.Replace("{0}", Entity.TipoFamigliaSource == Enum.TipoFamigliaDocumento.CicloPassivo ? "ATTDocCoda" : "PASDocCoda");
                    
                    db.ExecuteRead(dt, sqlSelect.ToString());

                    // Each transformation field compares its stored ValoreCampo with the current
                    // row and then takes that row's value, so each row is compared with the
                    // previous one. Example: IdVettore1 rows 5 and 7, stored 0, TestaImportata
                    // false: row 0 skips the test (0 counts as unset) and stores 5; row 1 is
                    // compared because i > 0, 5 differs from 7 and an error is added.
                    if (dt.Rows.Count >= 1)
                    {
                        bool testaImportata = Entity.TestaImportata;
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            if (i > 0) testaImportata = true;

                            foreach (CampoTrasformazioneSorgenteCliente campoTrasformato in Entity.CampiTrasformazioneSorgenteList)
                            {
                                // Only fields of the tail tables of either family are compared,
                                // matched case-insensitively; fields of other tables are ignored.
                                if (campoTrasformato.NomeTabella.ToUpper() == "ATTDocCoda".ToUpper() ||
                                    campoTrasformato.NomeTabella.ToUpper() == "PASDocCoda".ToUpper())
                                {
                                    switch (campoTrasformato.TipoCampo)
                                    {
                                        case "System.Int16":
                                            if (testaImportata || Convert.ToInt16(campoTrasformato.ValoreCampo) != 0)
                                            {
                                                if (Convert.ToInt16(campoTrasformato.ValoreCampo) != DataTableHelper.GetField<Int16>(dt.Rows[i], campoTrasformato.NomeCampo))
                                                {
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Error, new string[] { campoTrasformato.DescrizioneCampo }));
                                                }
                                            }
                                            campoTrasformato.ValoreCampo = DataTableHelper.GetField<Int16>(dt.Rows[i], campoTrasformato.NomeCampo);
                                            break;

                                        case "System.Int32":
                                            if (testaImportata || Convert.ToInt32(campoTrasformato.ValoreCampo) != 0)
                                            {
                                                if (Convert.ToInt32(campoTrasformato.ValoreCampo) != DataTableHelper.GetField<Int32>(dt.Rows[i], campoTrasformato.NomeCampo))
                                                {
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Error, new string[] { campoTrasformato.DescrizioneCampo }));
                                                }
                                            }
                                            campoTrasformato.ValoreCampo = DataTableHelper.GetField<Int32>(dt.Rows[i], campoTrasformato.NomeCampo);
                                            break;

                                        case "System.Decimal":
                                            if (testaImportata || Convert.ToDecimal(campoTrasformato.ValoreCampo) != 0)
                                            {
                                                if (Convert.ToDecimal(campoTrasformato.ValoreCampo) != DataTableHelper.GetField<decimal>(dt.Rows[i], campoTrasformato.NomeCampo))
                                                {
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Error, new string[] { campoTrasformato.DescrizioneCampo }));
                                                }
                                            }
                                            campoTrasformato.ValoreCampo = DataTableHelper.GetField<decimal>(dt.Rows[i], campoTrasformato.NomeCampo);
                                            break;

                                        case "System.Boolean":
                                            // For booleans only a stored true counts as already
                                            // set; a stored false is compared only once
                                            // testaImportata is true.
                                            if (testaImportata || Convert.ToBoolean(campoTrasformato.ValoreCampo) == true)
                                            {
                                                if (Convert.ToBoolean(campoTrasformato.ValoreCampo) != DataTableHelper.GetField<bool>(dt.Rows[i], campoTrasformato.NomeCampo))
                                                {
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Error, new string[] { campoTrasformato.DescrizioneCampo }));
                                                }
                                            }
                                            campoTrasformato.ValoreCampo = DataTableHelper.GetField<bool>(dt.Rows[i], campoTrasformato.NomeCampo);
                                            break;

                                        case "System.String":
                                            // Strings are compared only when the stored value is
                                            // non-blank, regardless of testaImportata.
                                            if (string.IsNullOrWhiteSpace(Convert.ToString(campoTrasformato.ValoreCampo)) == false)
                                            {
                                                if (Convert.ToString(campoTrasformato.ValoreCampo) != DataTableHelper.GetField<String>(dt.Rows[i], campoTrasformato.NomeCampo))
                                                {
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Error, new string[] { campoTrasformato.DescrizioneCampo }));
                                                }
                                            }
                                            campoTrasformato.ValoreCampo = DataTableHelper.GetField<String>(dt.Rows[i], campoTrasformato.NomeCampo);
                                            break;

                                        case "System.DateTime":
                                            if (testaImportata || DBHelper.IsNullDate(Convert.ToDateTime(campoTrasformato.ValoreCampo)) == false)
                                            {
                                                if (Convert.ToDateTime(campoTrasformato.ValoreCampo) != DataTableHelper.GetField<DateTime>(dt.Rows[i], campoTrasformato.NomeCampo))
                                                {
                                                    result.Add(new MessageItem("{0} incongruente con documento corrente",
                                                        -1, MessageType.Error, new string[] { campoTrasformato.DescrizioneCampo }));
                                                }
                                            }
                                            campoTrasformato.ValoreCampo = DataTableHelper.GetField<DateTime>(dt.Rows[i], campoTrasformato.NomeCampo);
                                            break;                                        
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            #endregion
        }
        
        /// <summary>
        /// Returns the absolute month distance, ignoring days: March of year Y+1 against November
        /// of year Y gives |12*1 + 3 - 11| = 4.
        /// </summary>
        private int DifferenzaMesi(DateTime dataInizio, DateTime dataFine)
        {
            return (Math.Abs((12 * (dataInizio.Year - dataFine.Year)) + dataInizio.Month - dataFine.Month));
        }

        /// <summary>
        /// Prepares the import data: fills the link tables of rows already imported, creates the
        /// header/row temp tables from structure-only queries, fills them, removes note-only
        /// documents and empty headers, then calls Refresh. The mSoloRighe argument is not read.
        /// </summary>
        public ImportatoreResult RefreshData(bool mSoloRighe, List<RigaDocumentoClienteImportatore> righeDocumento, TipoFamigliaDocumento famigliaDocumentoSource)
        {
            ImportatoreResult importatoreResult = new ImportatoreResult();

            TempTable tempRigheDocumentoEvasione = null;
            TempTable tempRigheDocumento = null;
            // la preparazione è fatta sempre la preparalateste e righe la usa per qualsiasi documento
            // sia ciclo attivo e passivo
            PreparaTmpRigheImportate(righeDocumento, famigliaDocumentoSource, out tempRigheDocumentoEvasione, out tempRigheDocumento);
            DataDB db = DataDBFactory.DBCreate();
            // produco la struttura che contiene i dati aggregati per la/le testa/e delle righe prelevate dai documenti sorgenti
            mSoloStruttura = true;
            ImportatoreTempTableParameter tmpTestaTableParameter = this.GetTmpTableTeste(tempRigheDocumento);
            // No header temp table exists yet, so null is passed; the row query reads it only in
            // fill mode.
            TempTable tempRigheDummyDocumento = null;
            ImportatoreTempTableParameter tmpRigaTableParameter = this.GetTmpTableRighe(tempRigheDummyDocumento, tempRigheDocumento);
            // Master and slave are linked on IdDoc in both tables.
            this.mTempTesteRighe = this.CreaTestaRigheImportatore(tmpTestaTableParameter.SqlQuery, tmpTestaTableParameter.ParametriWhere, tmpRigaTableParameter.SqlQuery, tmpRigaTableParameter.ParametriWhere, new PropertyRelation("IdDoc", "IdDoc", DataType.Int));
            importatoreResult.TempTableTesteRighe = this.mTempTesteRighe;
            // In fill mode the queries must be rebuilt, because their text now contains INSERT
            // INTO the new temp tables and the row query reads the master table.
            mSoloStruttura = false;
            tmpTestaTableParameter = this.GetTmpTableTeste(tempRigheDocumento);
            tmpRigaTableParameter = this.GetTmpTableRighe(this.mTempTesteRighe.Master, tempRigheDocumento);
            // ora produco l'elenco dei documenti da proporre. Qui cominciano differenziazioni a seconda del caso
            db.ExecuteCommand(tmpTestaTableParameter.SqlQuery, tmpTestaTableParameter.ParametriWhere);
            db.ExecuteCommand(tmpRigaTableParameter.SqlQuery, tmpRigaTableParameter.ParametriWhere);
            // Note-only rows must be removed before empty headers are removed, so documents left
            // without rows lose their header too.
            this.EliminaRigheSoloNote(importatoreResult.TempTableTesteRighe);
            this.EliminaTesteDocumentiSenzaRighe(importatoreResult.TempTableTesteRighe);
            this.Refresh(importatoreResult.TempTableTesteRighe);
            // The aggregated link table is returned so later selection reads can receive it as the
            // pregresso table.
            importatoreResult.TempRighePregresso = tempRigheDocumento;
            return importatoreResult;
        }

        /// <summary>
        /// This method deletes the rows of documents that contain only notes.
        /// </summary>
        /// <param name="testeRighe">The headers + rows structure containing data imported from source documents</param>
        protected virtual void EliminaRigheSoloNote(TempTable1N testeRighe)
        {
            // The CTE picks documents whose slave rows contain no row of type 1 or 4, and all
            // their rows are deleted. Example: a document with two type 3 rows has sum 0 and is
            // emptied; one with a type 1 and a type 3 row keeps both.
            string sqlBuilder = string.Format(";WITH CTE_IDDOC(IdDoc) AS\r\n" +
                                        "(\r\n\t" +
                                        "SELECT IdDoc\r\n\t" +
                                        "FROM {0}\r\n\t" +
                                        "GROUP BY IdDoc\r\n\t " +
                                        "HAVING SUM(CASE WHEN TipoRiga = 1 or TipoRiga=4 THEN 1 ELSE 0 END) = 0\r\n" +
                                        ")\r\n\r\n" +
                                        "DELETE T\r\n" +
                                        "FROM {0} T\r\n" +
                                        "INNER JOIN CTE_IDDOC R ON T.IdDoc = R.IdDoc", testeRighe.Slave.TableName);

            DataDB dataDb = DataDBFactory.DBCreate();
            dataDb.ExecuteCommand(sqlBuilder);
            
        }
        /// <summary>
        /// This method deletes all headers that have no related rows.
        /// This method is called after deletion of the rows of documents containing only description rows.
        /// </summary>
        /// <param name="testeRighe">Headers + rows temp table combination</param>
        protected virtual void EliminaTesteDocumentiSenzaRighe(TempTable1N testeRighe)
        {
            // The left join leaves R.IdDoc NULL for headers without rows; ISNULL maps that to 0
            // and those headers are deleted.
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append("DELETE T ");

            sqlBuilder.AppendFormat("FROM {0} T ", testeRighe.Master.TableName);
            sqlBuilder.AppendFormat("LEFT JOIN {0} R ON T.IdDoc = R.IdDoc ", testeRighe.Slave.TableName);
            sqlBuilder.Append("WHERE ISNULL(R.IdDoc,0) = 0 ");

            DataDB dataDB = DataDBFactory.DBCreate();
            dataDB.ExecuteCommand(sqlBuilder.ToString());
            
        }

        // questa metodo mette nella tabella temporanea i legami delle righe documenti imported
        private void PreparaTmpRigheImportate( List<RigaDocumentoClienteImportatore> righeDocumento, 
            TipoFamigliaDocumento famigliaDocumentoSource, out TempTable tempRigheDocumentoEvasione, out TempTable tempRigheDocumento)
        {
            // Creates three temp tables shaped like _TMPRigheDocumentoImportatore, writes one row
            // into the dummy table per input line linked to a source document and row (both ids
            // above zero), then aggregates: first by the full link key and unit into the evasion
            // table, then by document, row and unit into the document table. With an empty list no
            // rows are inserted; the dummy table is always dropped.
            StringBuilder sqlQuery = new StringBuilder();

            // A single set of parameter objects is added once and their Value is reassigned for
            // each line, so every ExecuteCommand sends the current line's values.
            DataParameter parIdDocumentoLink = new DataParameter("@IdDocumentoLink", DataType.Int, 0);
            DataParameter parIdRigaLink = new DataParameter("@IdRigaLink", DataType.Int, 0);
            DataParameter parTipoDocumentoLink = new DataParameter("@TipoDocumentoLink", DataType.Int, 0);
            DataParameter parNrDettaglioLink = new DataParameter("@NrDettaglioLink", DataType.Int, 0);
            DataParameter parNrDettaglioMovLink = new DataParameter("@NrDettaglioMovLink", DataType.Int, 0);
            DataParameter parNrDettaglioEvasioneLink = new DataParameter("@NrDettaglioEvasioneLink", DataType.Int, 0);
            DataParameter parQtaDettaglio = new DataParameter("@QtaDettaglio", DataType.Decimal, 0);
            DataParameter parUnitaMisura = new DataParameter("@UnitaMisura", DataType.String, "");
            DataParameter parValoreEvaso = new DataParameter("@ValoreEvaso", DataType.Decimal, 0);

            DataParameters param = new DataParameters();
            decimal qtaDettaglio = 0;

            TempTable tempRigheDocumentoEvaso = CreateTempTable<RigheImportatoreLink>("tempRigheDocEvasione",
                "SELECT * INTO " + TempTablePlaceHolder + " FROM _TMPRigheDocumentoImportatore");
            TempTable tempRigheDummy = CreateTempTable<RigheImportatoreLink>("tempRigheDummy",
                "SELECT * INTO " + TempTablePlaceHolder + " FROM _TMPRigheDocumentoImportatore");
            TempTable tempRigheDoc = CreateTempTable<RigheImportatoreLink>("tempRigheDoc",
                "SELECT * INTO " + TempTablePlaceHolder + " FROM _TMPRigheDocumentoImportatore");

            if (righeDocumento.Count > 0)
            {
                sqlQuery.AppendFormat("INSERT INTO {0} (IdDocumentoLink, IdRigaLink, TipoDocumentoLink, NrDettaglioLink, NrDettaglioMovLink, NrDettaglioEvasioneLink, " +
                    "QtaDettaglio, UnitaMisura, ValoreEvaso) ", tempRigheDummy.TableName);
                sqlQuery.Append("SELECT @IdDocumentoLink, @IdRigaLink, @TipoDocumentoLink, @NrDettaglioLink, @NrDettaglioMovLink, @NrDettaglioEvasioneLink, " +
                    "@QtaDettaglio, @UnitaMisura, @ValoreEvaso");

                DataDB dataDB = DataDBFactory.DBCreate();

                param.Add(parIdDocumentoLink);
                param.Add(parIdRigaLink);
                param.Add(parTipoDocumentoLink);
                param.Add(parNrDettaglioLink);
                param.Add(parNrDettaglioMovLink);
                param.Add(parNrDettaglioEvasioneLink);
                param.Add(parQtaDettaglio);
                param.Add(parUnitaMisura);
                param.Add(parValoreEvaso);
                

               
                foreach (RigaDocumentoClienteImportatore rigaDocumentoCliente in righeDocumento)
                {
                    if ((rigaDocumentoCliente.IdDocumentoCollegato > 0) &&
                        (rigaDocumentoCliente.IdRigaDocumentoCollegato > 0))
                    {
                        // Note rows contribute zero linked quantity, so they never reduce the
                        // remaining quantity of the source row.
                        if (rigaDocumentoCliente.TipoRiga == TipoRigaDocumento.Nota)
                        {
                            qtaDettaglio = 0;
                        }
                        else
                        {
                            qtaDettaglio = rigaDocumentoCliente.QtaDettaglio;
                        }
                        
                        parIdDocumentoLink.Value = rigaDocumentoCliente.IdDocumentoCollegato;
                        parIdRigaLink.Value = rigaDocumentoCliente.IdRigaDocumentoCollegato;
                        parTipoDocumentoLink.Value = rigaDocumentoCliente.TipoDocumentoCollegato;
                        parNrDettaglioLink.Value = rigaDocumentoCliente.NrDettaglioDocumentoCollegato;
                        parNrDettaglioMovLink.Value = rigaDocumentoCliente.NrDettaglioMovimentazioneDocumentoCollegato;
                        parNrDettaglioEvasioneLink.Value = rigaDocumentoCliente.NrDettaglioEvasioneDocumentoCollegato;
                        parQtaDettaglio.Value = qtaDettaglio;
                        parUnitaMisura.Value = rigaDocumentoCliente.UnitaMisura;
                        parValoreEvaso.Value = rigaDocumentoCliente.ValoreEvaso;

                        dataDB.ExecuteCommand(sqlQuery.ToString(), param);
                    }
                }

                // devo avere 3 tabelle
                // tmpRighe_doc = tempRigheDummy GROUP BY IdDocumentoLink, IdRigaLink, TipoDocumentoLink, NrDettaglioLink, NrDettaglioMovLink, NrDettaglioEvasioneLink
                sqlQuery = new StringBuilder();
                // The evasion table is cleared before the aggregate insert so it holds only the
                // grouped rows of this call.
                sqlQuery.AppendFormat("DELETE FROM {0}", tempRigheDocumentoEvaso.TableName);

                dataDB.ExecuteCommand(sqlQuery.ToString());

                sqlQuery = new StringBuilder();
                // Example: two lines linking row 7 of document 100 with quantities 2 and 3 in the
                // same unit and the same detail numbers become one row with QtaDettaglio 5 and
                // summed ValoreEvaso.
                sqlQuery.AppendFormat("INSERT INTO {0} (IdDocumentoLink, IdRigaLink, TipoDocumentoLink, NrDettaglioLink, NrDettaglioMovLink, NrDettaglioEvasioneLink, QtaDettaglio, UnitaMisura, ValoreEvaso) ", tempRigheDocumentoEvaso.TableName);
                sqlQuery.AppendFormat("SELECT IdDocumentoLink, IdRigaLink, TipoDocumentoLink, NrDettaglioLink, NrDettaglioMovLink, NrDettaglioEvasioneLink," +
                "SUM(QtaDettaglio) As QtaDettaglio, UnitaMisura, SUM(ValoreEvaso) As ValoreEvaso FROM {0} ", tempRigheDummy.TableName);
                sqlQuery.Append("GROUP BY IdDocumentoLink, IdRigaLink, TipoDocumentoLink, NrDettaglioLink, NrDettaglioMovLink, NrDettaglioEvasioneLink,UnitaMisura");

                dataDB.ExecuteCommand(sqlQuery.ToString());
               
                // poi devo inserie nella tempRigheDoc un dato aggregato su IdDocumentoLink, IdRigaLink.
                sqlQuery = new StringBuilder();
                // Groups again dropping the detail numbers, so each source row and unit has one
                // total; this is the table the header and row queries left join as TmpTableLink.
                sqlQuery.AppendFormat("INSERT INTO {0} (IdDocumentoLink,IdRigaLink,QtaDettaglio,UnitaMisura, ValoreEvaso) SELECT IdDocumentoLink,IdRigaLink,QtaDettaglio = SUM(QtaDettaglio),UnitaMisura, SUM(ValoreEvaso) As ValoreEvaso FROM {1} ", tempRigheDoc.TableName, tempRigheDocumentoEvaso.TableName);
                sqlQuery.Append("GROUP BY IdDocumentoLink, IdRigaLink,UnitaMisura ");
               
                dataDB.ExecuteCommand(sqlQuery.ToString());

            }
            DropTempTable(tempRigheDummy);
            tempRigheDocumentoEvasione = tempRigheDocumentoEvaso;
            tempRigheDocumento = tempRigheDoc;
        }
        /// <summary>
        /// This method checks that at least one line has been selected and that the remaining
        /// quantities to be evaded are greater than zero
        /// </summary>
        /// <param name="tmpTableName"></param>
        public MessageList ControlloTesteSelezionate(string tmpTableName)
        {
            #region Local declarations
            MessageList messages = new MessageList();
            StringBuilder sqlSelect = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();


            #endregion


            // Grouping by IdDoc and IsSelected returns one row per selected document for each
            // distinct IsSelected value, so the row count measures how many documents are
            // selected.
            sqlSelect.AppendFormat("SELECT IsSelected FROM {0}  WHERE IsSelected <> " + (short)0 + " GROUP BY IdDoc, IsSelected ",
                tmpTableName);

            dt = new DataTable();
            db.ExecuteRead(dt, sqlSelect.ToString());


            // No selected row at all produces the first message and skips the quantity check.
            if (dt.Rows.Count <= 0)
                messages.Add(new MessageItem("Non sono stati selezionati documenti o righe per l'importazione", -1));
            else
            {
                // For the listed imported-order sources only one document may be selected at a
                // time; more than one adds the message and skips the quantity check.
                if ((Entity.Source == TipologiaDocumento.OrdineImportato
                    || Entity.Source == TipologiaDocumento.OrdineVenditaWEBImportato
                    || Entity.Source == TipologiaDocumento.OrdineImportatoFissoPerContratto
                    || Entity.Source == TipologiaDocumento.OrdineVenditaWEBImportatoFissoPerContratto
                    || Entity.Source == TipologiaDocumento.OrdineFissoPerContrattoImportatoPerBC)
                    && dt.Rows.Count > 1)
                {
                    messages.Add(new MessageItem("E' stato selezionato più di un documento per l'importazione di provvisorie", -1));
                }
                else
                {
                    // At least one selected row must satisfy the same rule used when reading: type
                    // 3 with zero QtaDaEvadere, or another type with positive QtaDaEvadere.
                    sqlSelect.Clear();
                    sqlSelect.AppendFormat("SELECT IsSelected FROM {0} WHERE IsSelected <> " + (short)0 + " ",
                        tmpTableName);
                    sqlSelect.Append("AND ((QtaDaEvadere = 0 AND TipoRiga = 3) OR (TipoRiga <> 3 AND QtaDaEvadere > 0))");

                    dt = new DataTable();
                    db.ExecuteRead(dt, sqlSelect.ToString());

                    if (dt.Rows.Count <= 0)
                        messages.Add(new MessageItem("La quantità da evadere per le righe selezionate è minore o uguale a zero",-1));
                }
                
            }
            

            return messages;
        }       
    }
}
