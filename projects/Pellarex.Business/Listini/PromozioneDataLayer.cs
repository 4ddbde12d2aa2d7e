/*
 * Validates promotion rows held in a temporary table and builds the SQL text that reads, checks,
 * renumbers and saves those rows. CheckRighePromozioni runs queries from GetSqlStringCommandNew
 * against the temporary table named by the entity's RighePromozione, and adds errors to the
 * supplied MessageList instead of throwing. GetSqlStringCommandNew splices the temporary table
 * name into the text by string formatting, while data values stay as @-parameters that the caller
 * must supply. Rows flagged deleted through TempTableColumnState are filtered out by comparing
 * against @TempTableColumnStateDeleted. InsertRighePromozioni copies IdPromozione, IdRiga and
 * IdListino as they stand, so the three UPDATE commands are what give those columns their final
 * values.
 */
using System;
using System.Text;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;

namespace Pellarex.Listini
{
    /// <summary>
    /// Classe per la gestione del DataLayer per il productset Promozioni
    /// </summary>
    public class PromozioneDataLayer: DataLayerBase
    {
        #region COSTRUTTORE
        /// <summary>
        /// Creates a new instance of the PromozioneDataLayer class
        /// </summary>
        /// <param name="itemName"></param>
        protected PromozioneDataLayer(string itemName): base(itemName)
        {
        }
        #endregion        


        #region METODI PUBBLICI
        /// <summary>
        /// Metodo per il controllo della presenza delle righe
        /// </summary>
        /// <param name="promozioneEntity"></param>
        /// <param name="messageList"></param>
        public void CheckRighePromozioni(PromozioneEntity promozioneEntity, MessageList messageList)
        {
            // Only the row count of this table is inspected; its columns are never read.
            DataTable resuldDataTable = new DataTable();
            // One DataDB instance serves both reads in this method.
            DataDB myDataDB = DataDBFactory.DBCreate();
            DataParameters myParameters = new DataParameters();
            // Passing TempTableColumnState.Deleted as an Int lets the query skip rows flagged as
            // deleted without removing them from the temporary table.
            myParameters.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, TempTableColumnState.Deleted));

            // The table name comes from promozioneEntity.RighePromozione.TableName, so this checks
            // the rows being edited, not the rows already saved in STDPromozioneRighe.
            myDataDB.ExecuteRead(resuldDataTable, GetSqlStringCommandNew(SqlCommandPromozioni.CheckRighePromozioni, promozioneEntity.RighePromozione.TableName), myParameters);

            // An empty temporary table, or one whose rows are all flagged deleted, adds this
            // error. Execution continues, so the 3x2 check below can still add a second message.
            if (resuldDataTable.Rows.Count == 0)
                messageList.Add(new MessageItem("E' necessario inserire almeno una riga per poter definire la promozione", -1, MessageType.Error));

            // Only TrePerDue promotions get the extra check on the article type of their rows.
            if (promozioneEntity.TipoPromozione == TipoPromozione.TrePerDue)
            {
                // A fresh table and a fresh parameter set are used so that the count below
                // reflects only the 3x2 query, which also needs @IdPromozione.
                resuldDataTable = new DataTable();
                myParameters = new DataParameters();
                myParameters.Add(new DataParameter("@IdPromozione", DataType.Int, promozioneEntity.IdPromozione));
                myParameters.Add(new DataParameter("@TempTableColumnStateDeleted", DataType.Int, TempTableColumnState.Deleted));

                // Finds this promotion's non-deleted rows whose stored TipoArticolo is 1 or 4.
                myDataDB.ExecuteRead(resuldDataTable, GetSqlStringCommandNew(SqlCommandPromozioni.CheckRighePromozioni3x2, promozioneEntity.RighePromozione.TableName), myParameters);

                // Any number of matching rows, one or many, adds a single error.
                if (resuldDataTable.Rows.Count != 0)
                    messageList.Add(new MessageItem("Non è possibile definire una promozione 3x2 su righe di tipo servizio o lavorazione", -1, MessageType.Error));
            }
        }  
        #endregion


        #region GENERAZIONE STATEMENT
        /// <summary>
        /// Restituisce la sql string command
        /// </summary>
        /// <param name="command"></param>
        /// <param name="nomeTempTable"></param>
        /// <returns></returns>
        public string GetSqlStringCommandNew(SqlCommandPromozioni command, string nomeTempTable)
        {
            // Only the multi-part cases use the builder; the single-statement cases return a
            // literal or a formatted string directly.
            StringBuilder tempQuery = new StringBuilder();
            // Every case returns, so there is no fall-through between cases.
            switch (command)
            {
                // Reads the saved rows of one promotion, together with their lookup descriptions,
                // and materialises them with SELECT INTO. That statement creates the temporary
                // table, so a table with that name must not already exist.
                case SqlCommandPromozioni.ReadPromozioni:
                    tempQuery.Append("SELECT IdPromozione, IdRiga, TipoAnagrafica, R.IdAnagrafica, CodCatAnagrafica, R.CodArea, R.CodNazione, R.TipoListino, ");
                    // TipoAnagrafica 1 takes the customer category description, 2 takes the
                    // supplier one, and any other value gives an empty string. Both category
                    // tables are left-joined on the same CodCatAnagrafica.
                    tempQuery.Append("CASE TipoAnagrafica WHEN 1 THEN STDCategorieClienti.Descrizione WHEN 2 THEN STDCategorieFornitori.Descrizione ELSE ''END AS DescrizioneCategoriaAnagrafica, ");
                    tempQuery.Append("R.CodArt, R.CodCatMerc, R.CodCatStat, R.CodClasse, R.CodNatura, R.CodReparto, R.CodFamiglia, R.CodMarca, ");
                    tempQuery.Append("R.CodModello, R.CodCategoriaVal, R.CodCatScontoArt, R.CodCatProvvArt,RagioneSociale, ");
                    // The single stored IdListino is split by TipoListino. Values 1 or 3 fill
                    // IdListino, values 2 or 4 fill IdListinoAcquisto, and the other column gets
                    // 0. For example, TipoListino 4 with IdListino 7 gives IdListino 0 and
                    // IdListinoAcquisto 7.
                    tempQuery.Append("IdListino = CASE WHEN R.TipoListino IN (1,3) THEN R.IdListino ELSE 0 END, IdListinoAcquisto =CASE WHEN R.TipoListino IN (2,4) THEN R.IdListino ELSE 0 END, ");
                    // The listino description is split between the two columns by the same
                    // TipoListino rule.
                    tempQuery.Append("DescrizioneListino = CASE WHEN R.TipoListino IN (1,3) THEN DescrizioneListino ELSE '' END,\t");
                    tempQuery.Append("DescrizioneListinoFornitore = CASE WHEN R.TipoListino IN (2,4) THEN DescrizioneListino ELSE '' END, ");
                    tempQuery.Append("MAGCategorieMerceologiche.Descrizione AS DescrizioneCategoriaMerceologica, ");
                    tempQuery.Append("MAGCategorieStatistiche.Descrizione AS  DescrizioneCategoriaStatistica, ");
                    tempQuery.Append("STDCategorieProvvArticolo.Descrizione AS DescrizioneCategoriaProvvigioneArticolo, ");
                    tempQuery.Append("MAGReparti.Descrizione AS DescrizioneReparto, ");
                    tempQuery.Append("MAGFamiglie.Descrizione AS DescrizioneFamiglia, ");
                    tempQuery.Append("MAGClasseArticoli.Descrizione AS DescrizioneClasse, ");
                    tempQuery.Append("MAGNaturaArticoli.Descrizione AS DescrizioneNatura, ");
                    tempQuery.Append("MAGMarche.Descrizione AS DescrizioneMarca, ");
                    tempQuery.Append("MAGModelli.Descrizione AS DescrizioneModello, ");
                    tempQuery.Append("STDCategorieScontoArticolo.Descrizione AS DescrizioneCategoriaScontoArticolo,  R.TipoArticolo, ");
                    tempQuery.Append("STDNazioni.Descrizione AS DescrizioneNazione, STDAree.Descrizione AS DescrizioneArea, ");
                    tempQuery.Append("MAGCategorieValorizzazione.Descrizione AS DescrizioneCategoriaValorizzazione, MAGAnagraficaArticoli.Descrizione AS DescrizioneArticolo, R.CodCatListino ");
                    tempQuery.AppendFormat("INTO {0} ", nomeTempTable);
                    tempQuery.Append("FROM STDPromozioneRighe R ");
                    // All joins are LEFT, so a row whose codes find no match still appears, with
                    // null descriptions.
                    tempQuery.Append("LEFT JOIN STDAnagrafiche ON R.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
                    tempQuery.Append("LEFT JOIN STDListinoTesta ON R.IdListino = STDListinoTesta.IdListino ");
                    tempQuery.Append("LEFT JOIN MAGCategorieMerceologiche ON R.CodCatMerc = MAGCategorieMerceologiche.CodCatMerc ");
                    tempQuery.Append("LEFT JOIN MAGCategorieStatistiche ON R.CodCatStat = MAGCategorieStatistiche.CodCatStat ");
                    tempQuery.Append("LEFT JOIN MAGCategorieValorizzazione ON R.CodCategoriaVal = MAGCategorieValorizzazione.CodCategoria ");
                    tempQuery.Append("LEFT JOIN STDCategorieProvvArticolo ON R.CodCatProvvArt = STDCategorieProvvArticolo.CodCatProvvArt ");
                    tempQuery.Append("LEFT JOIN MAGReparti ON R.CodReparto = MAGReparti.CodReparto ");
                    tempQuery.Append("LEFT JOIN MAGFamiglie ON R.CodFamiglia = MAGFamiglie.CodFamiglia ");
                    tempQuery.Append("LEFT JOIN MAGClasseArticoli ON R.CodClasse = MAGClasseArticoli.CodClasse ");
                    tempQuery.Append("LEFT JOIN MAGNaturaArticoli ON R.CodNatura = MAGNaturaArticoli.CodNatura ");
                    tempQuery.Append("LEFT JOIN MAGMarche ON R.CodMarca = MAGMarche.CodMarca ");
                    tempQuery.Append("LEFT JOIN MAGModelli ON R.CodModello = MAGModelli.CodModello ");
                    tempQuery.Append("LEFT JOIN STDCategorieScontoArticolo ON R.CodCatScontoArt = STDCategorieScontoArticolo.CodCatScontoArt ");
                    tempQuery.Append("LEFT JOIN MAGAnagraficaArticoli ON R.CodArt = MAGAnagraficaArticoli.CodArt ");
                    tempQuery.Append("LEFT JOIN STDCategorieClienti ON R.CodCatAnagrafica = STDCategorieClienti.CodCatCliente ");
                    tempQuery.Append("LEFT JOIN STDCategorieFornitori ON R.CodCatAnagrafica = STDCategorieFornitori.CodCatFornitore ");
                    tempQuery.Append("LEFT JOIN STDNazioni ON R.CodNazione = STDNazioni.CodNazione ");
                    tempQuery.Append("LEFT JOIN STDAree ON R.CodArea = STDAree.CodArea ");
                    // @IdPromozione is the only parameter the caller must bind for this read.
                    tempQuery.Append("WHERE IdPromozione = @IdPromozione ");
                    return tempQuery.ToString();

                // Returns the header of one promotion without a temporary table.
                // DescrizioneValidita joins the start and end dates, each formatted with style 103
                // (day/month/year), around " - ".
                case SqlCommandPromozioni.ReadPromozioniRiga:
                    tempQuery.Append("SELECT IdPromozione,Descrizione, TipoPromozione, (CONVERT([varchar],[DataInizioValidita],103)+' - ')+CONVERT([varchar],[DataFineValidita],103) AS DescrizioneValidita ");
                    tempQuery.Append("FROM STDPromozioneTesta ");
                    tempQuery.Append("WHERE IdPromozione = @IdPromozione ");
                    return tempQuery.ToString();

                // Builds the same validity text plus the price and discount fields. It writes INTO
                // TempTablePlaceHolder from the base class, so the nomeTempTable argument is not
                // used by this case.
                case SqlCommandPromozioni.ReadPromozioniRigaDettaglio:
                    tempQuery.Append("SELECT TipoPromozione, Descrizione,(CONVERT([VARCHAR],[DataInizioValidita],103)+' - ') + ");
                    tempQuery.Append("CONVERT([VARCHAR],[DataFineValidita],103) AS DescrizioneValidita, ");
                    tempQuery.Append("ValoreUnitario, ImportoSconto, PercentualeSconto1, PercentualeSconto2, ");
                    tempQuery.Append("PercentualeSconto3, PercentualeSconto4, QtaTotale, QtaPagata ");
                    tempQuery.AppendFormat("INTO {0} ", TempTablePlaceHolder);
                    tempQuery.Append("FROM STDPromozioneTesta ");
                    tempQuery.Append("WHERE IdPromozione = @IdPromozione ");
                    return tempQuery.ToString();

                // Lists the articles of the non-deleted rows; CheckRighePromozioni only counts the
                // result.
                case SqlCommandPromozioni.CheckRighePromozioni:
                    tempQuery.AppendFormat("SELECT CodArt FROM {0} ", nomeTempTable);
                    tempQuery.Append("WHERE TempTableColumnState <> @TempTableColumnStateDeleted ");
                    return tempQuery.ToString();

                // Joins the article master A, but the filter uses R.TipoArticolo, the value stored
                // on the temporary row.
                case SqlCommandPromozioni.CheckRighePromozioni3x2:
                    tempQuery.Append("SELECT A.TipoArticolo, R.CodArt ");
                    tempQuery.AppendFormat("FROM {0} R ", nomeTempTable);
                    tempQuery.Append("LEFT JOIN MAGAnagraficaArticoli A ON R.CodArt = A.CodArt ");
                    tempQuery.Append("WHERE R.IdPromozione = @IdPromozione AND R.TipoArticolo IN (1,4) AND TempTableColumnState <> @TempTableColumnStateDeleted ");
                    return tempQuery.ToString();

                // Finds other saved promotions that have a row matching a temporary row on every
                // code column and on the three type columns.
                case SqlCommandPromozioni.CheckDateValiditaAltrePromozioni:
                    tempQuery.Append("select  b.descrizione,b.datainiziovalidita,b.datafinevalidita,b.IdPromozione ");
                    tempQuery.AppendFormat("from {0} a ", nomeTempTable);
                    tempQuery.Append("inner join (select STDPromozioneTesta.DataInizioValidita, STDPromozioneTesta.DataFineValidita, STDPromozioneTesta.Descrizione, STDPromozioneRighe.* ");
                    tempQuery.Append("from STDPromozioneTesta inner join STDPromozioneRighe on STDPromozioneTesta.IdPromozione = STDPromozioneRighe.IdPromozione ) b ");
                    tempQuery.Append("on ( ");
                    // ISNULL to '' on both sides makes a null code equal to an empty one. Without
                    // it, null codes would never match and overlapping promotions would go
                    // unreported.
                    tempQuery.Append("(ISNULL(a.CodArea,'') = ISNULL(b.CodArea,'')) ");
                    tempQuery.Append("and (ISNULL(a.CodArt, '') = ISNULL(b.CodArt, '')) ");
                    tempQuery.Append("and (ISNULL(a.CodCatAnagrafica, '') = ISNULL(b.CodCatAnagrafica, '')) ");
                    tempQuery.Append("and (ISNULL(a.CodCatListino, '') = ISNULL(b.CodCatListino, '')) ");
                    tempQuery.Append("and (ISNULL(a.CodCatMerc, '') = ISNULL(b.CodCatMerc, '')) ");
                    tempQuery.Append("and (ISNULL(a.CodCatProvvArt, '') = ISNULL(b.CodCatProvvArt, '')) ");
                    tempQuery.Append("and (ISNULL(a.CodCatScontoArt, '') = ISNULL(b.CodCatScontoArt, '')) ");
                    tempQuery.Append("and (ISNULL(a.CodCatStat, '') = ISNULL(b.CodCatStat, '')) ");
                    tempQuery.Append("and (ISNULL(a.CodCategoriaVal, '') = ISNULL(b.CodCategoriaVal, '')) ");
                    tempQuery.Append("and (ISNULL(a.CodClasse, '') = ISNULL(b.CodClasse, '')) ");
                    tempQuery.Append("and (ISNULL(a.CodFamiglia, '') = ISNULL(b.CodFamiglia, '')) ");
                    tempQuery.Append("and (ISNULL(a.CodMarca, '') = ISNULL(b.CodMarca, '')) ");
                    tempQuery.Append("and (ISNULL(a.CodModello, '') = ISNULL(b.CodModello, '')) ");
                    tempQuery.Append("and (ISNULL(a.CodNatura, '') = ISNULL(b.CodNatura, '')) ");
                    tempQuery.Append("and (ISNULL(a.CodNazione, '') = ISNULL(b.CodNazione, '')) ");
                    tempQuery.Append("and (ISNULL(a.CodReparto, '') = ISNULL(b.CodReparto, '')) ");
                    tempQuery.Append("and (a.TipoAnagrafica = b.TipoAnagrafica) ");
                    tempQuery.Append("and (a.TipoArticolo = b.TipoArticolo) ");
                    tempQuery.Append("and (a.TipoListino = b.TipoListino) ");
                    tempQuery.Append(") ");
                    tempQuery.Append("where ( ");
                    // The four OR branches cover every way the edited period [@DataInizioValidita,
                    // @DataFineValidita] can overlap a saved period: starting inside it and ending
                    // after, starting before and ending inside, lying within it, or containing it.
                    // For example, an edited period of days 10–20 against a saved period of 15–30
                    // matches the second branch. BETWEEN is inclusive, so periods that share only
                    // a boundary day also match.
                    tempQuery.Append("(@DataInizioValidita between b.DataInizioValidita AND b.DataFineValidita AND @DataFineValidita >= b.DataFineValidita) ");
                    tempQuery.Append("OR ");
                    tempQuery.Append("(@DataInizioValidita <= b.DataInizioValidita AND @DataFineValidita between b.DataInizioValidita and b.DataFineValidita) ");
                    tempQuery.Append("or ");
                    tempQuery.Append("(@DataInizioValidita >= b.DataInizioValidita and @DataFineValidita <= b.DataFineValidita) or (@DataInizioValidita <= b.DataInizioValidita and @DataFineValidita >= b.DataFineValidita)) ");
                    // Excludes the promotion being edited from its own conflicts, and requires the
                    // same IdAnagrafica on both rows.
                    tempQuery.Append("AND b.IdPromozione <> @IdPromozione AND a.IdAnagrafica = b.IdAnagrafica ");
                    tempQuery.Append("AND (a.TipoAnagrafica = b.TipoAnagrafica OR (a.TipoAnagrafica = 0 OR b.TipoAnagrafica = 0)) ");
                    tempQuery.Append("AND TempTableColumnState <> @TempTableColumnStateDeleted ");
                    // Grouping returns one row per conflicting promotion, ordered by its id.
                    tempQuery.Append("group by b.descrizione,b.datainiziovalidita,b.datafinevalidita,b.IdPromozione ");
                    tempQuery.Append("order by b.IdPromozione asc ");
                    return tempQuery.ToString();

                // Removes every saved row of the promotion. No temporary table is involved, and
                // rows are written back only by InsertRighePromozioni.
                case SqlCommandPromozioni.DeleteRighePromozioni:
                    return "DELETE FROM STDPromozioneRighe WHERE IdPromozione = @IdPromozione";

                // With no WHERE clause, every temporary row, deleted ones included, gets
                // @IdPromozione. Both the renumbering and the insert rely on this column.
                case SqlCommandPromozioni.UpdateRighePromozioni:
                    return string.Format("UPDATE {0} SET IdPromozione = @IdPromozione ", nomeTempTable);

                // Folds the two listino columns back into IdListino, reversing the split in
                // ReadPromozioni. TipoListino 1 or 3 keeps IdListino, 2 or 4 takes
                // IdListinoAcquisto, and anything else gets 0. This is needed because the insert
                // copies only IdListino.
                case SqlCommandPromozioni.UpdateIdListinoRighePromozioni:
                    tempQuery.AppendFormat("UPDATE {0} SET IdListino = CASE WHEN TipoListino IN (1,3) THEN IdListino WHEN TipoListino IN (2,4) THEN IdListinoAcquisto ELSE 0 END ", nomeTempTable);
                    return tempQuery.ToString();

                // Numbers the new rows (IdRiga 0) after the highest existing IdRiga of the same
                // promotion. ROW_NUMBER gives the new rows 1, 2, 3 within each promotion, and the
                // UPDATE adds the largest nonzero IdRiga, or 0 if there is none. For example,
                // existing rows 1, 2 and 5 plus three new rows give 6, 7 and 8.
                case SqlCommandPromozioni.UpdateIdRigaPromozione:
                    tempQuery.Append("WITH Rinumerazione( IdColumn,IdRiga) AS (SELECT Idcolumn,ROW_NUMBER() OVER (PARTITION BY IdPromozione ORDER BY IdPromozione)");
                    tempQuery.AppendFormat(" FROM {0} WHERE IdRiga =0 )", nomeTempTable);
                    tempQuery.AppendFormat(" UPDATE T SET T.idriga =  R.idriga +  ISNULL((SELECT MAX(IDRIGA) FROM {0} RN WHERE RN.IdPromozione = T.IdPromozione AND RN.IDRIGA <> 0),0)", nomeTempTable);
                    tempQuery.AppendFormat(" FROM {0} T ", nomeTempTable);
                    // The new numbers are joined back by Idcolumn, so each temporary row needs a
                    // distinct Idcolumn.
                    tempQuery.Append(" INNER JOIN Rinumerazione R On R.Idcolumn = T.Idcolumn");
                    return tempQuery.ToString();

                // Copies the non-deleted temporary rows into STDPromozioneRighe. The column list
                // and the select list must stay in the same order. IdListinoAcquisto is not
                // copied, so purchase rows keep their listino only if
                // UpdateIdListinoRighePromozioni has already run.
                case SqlCommandPromozioni.InsertRighePromozioni:
                    tempQuery.Append("INSERT INTO STDPromozioneRighe ");
                    tempQuery.Append("(IdPromozione, IdRiga, TipoAnagrafica, IdAnagrafica, CodCatAnagrafica, CodArea, CodNazione, TipoListino, IdListino, CodArt, CodCatMerc, CodCatStat, ");
                    tempQuery.Append("CodClasse, CodNatura, CodReparto, CodFamiglia, CodMarca, CodModello, CodCategoriaVal, CodCatScontoArt, CodCatProvvArt, CodCatListino, TipoArticolo) ");
                    tempQuery.Append("SELECT IdPromozione, IdRiga, TipoAnagrafica, IdAnagrafica, CodCatAnagrafica, CodArea, CodNazione, TipoListino, IdListino, CodArt, CodCatMerc, CodCatStat, ");
                    tempQuery.Append("CodClasse, CodNatura, CodReparto, CodFamiglia, CodMarca, CodModello, CodCategoriaVal, CodCatScontoArt, CodCatProvvArt, CodCatListino, TipoArticolo ");
                    tempQuery.AppendFormat("FROM {0} ", nomeTempTable);
                    tempQuery.Append("WHERE TempTableColumnState <> @TempTableColumnStateDeleted ");
                    return tempQuery.ToString();

                // Every named SqlCommandPromozioni member has a case, so only an undefined value
                // cast to the enum reaches here, and the caller gets an empty string rather than
                // an exception.
                default:
                    return String.Empty;
            }
        }
        #endregion
    }
}
