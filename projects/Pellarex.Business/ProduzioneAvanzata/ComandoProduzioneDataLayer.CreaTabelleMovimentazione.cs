/*
 * Builds and completes the temporary tables that hold movement details (lot, serial, year,
 * coordinates, variants, dates) for production document heads and rows. The two creator methods
 * copy the column layout of a detail table through an empty SELECT INTO and add typed extra
 * columns. When the company enables detail attributes they also add thirty attribute columns, and
 * each stores the resulting table in DettagliMovimentazioneTeste or DettagliMovimentazioneRighe.
 * CompilaInfoMancantiDettagli works on a temp table passed in and runs three UPDATE statements in
 * a fixed order. They fill codes from IDs, resolve missing IDs from codes, then copy year,
 * description and dates from the lot or serial now identified.
 */
using System.Text;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Produzione;

namespace Pellarex.ProduzioneAvanzata
{
    public partial class ComandoProduzioneDataLayer : DataLayerBase
    {
        /// <summary>
        /// Completes detail rows in place in the given temp table, so each row ends up with both
        /// the ID and the readable code of its lot, serial, coordinates and variants. The three
        /// statements depend on their order: the second only acts on rows whose ID is still 0 after
        /// the first, and the third reads IDs that the second has just written.
        /// </summary>
        protected void CompilaInfoMancantiDettagli(TempTable tempTable)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlUpdate = new StringBuilder();
            DataParameters parameters = new DataParameters();

            sqlUpdate.Clear();

            // Compilo le info basandomi sugli ID
            sqlUpdate.Append("UPDATE TT ");
            sqlUpdate.Append("SET ");
            // A value already typed in the row always wins; the master value is copied only when
            // the ID is positive and the text is NULL or empty. If the ID matches no master row,
            // the LEFT JOIN yields NULL and the column is set to NULL.
            sqlUpdate.Append("Lotto = CASE WHEN TT.IdLotto > 0 AND ISNULL(TT.Lotto,'') = '' THEN AL.CodLotto ELSE TT.Lotto END, ");
            sqlUpdate.Append("Matricola = CASE WHEN TT.IdMatricola > 0 AND ISNULL(TT.Matricola,'') = '' THEN AM.CodMatricola ELSE TT.Matricola END, ");
            // The lot takes precedence over the serial for the year: with IdLotto 7, IdMatricola 3
            // and Anno 0, the year comes from lot 7 and the serial is not consulted.
            sqlUpdate.Append("Anno = CASE WHEN TT.IdLotto > 0 AND ISNULL(TT.Anno,0) = 0 THEN AL.Anno ELSE (CASE WHEN TT.IdMatricola > 0 AND ISNULL(TT.Anno,0) = 0 THEN AM.Anno ELSE TT.Anno END) END, ");
            sqlUpdate.Append("CoordinataX = CASE WHEN TT.IdCoordinataX > 0 AND ISNULL(TT.CoordinataX,'') = '' THEN CX.Descrizione ELSE TT.CoordinataX END, ");
            sqlUpdate.Append("CoordinataY = CASE WHEN TT.IdCoordinataY > 0 AND ISNULL(TT.CoordinataY,'') = '' THEN CY.Descrizione ELSE TT.CoordinataY END, ");
            sqlUpdate.Append("CoordinataZ = CASE WHEN TT.IdCoordinataZ > 0 AND ISNULL(TT.CoordinataZ,'') = '' THEN CZ.Descrizione ELSE TT.CoordinataZ END, ");
            sqlUpdate.Append("CoordinataW = CASE WHEN TT.IdCoordinataW > 0 AND ISNULL(TT.CoordinataW,'') = '' THEN CW.Descrizione ELSE TT.CoordinataW END, ");
            sqlUpdate.Append("Variante1 = CASE WHEN TT.IdVariante1 > 0 AND ISNULL(TT.Variante1,'') = '' THEN V1.Descrizione ELSE TT.Variante1 END, ");
            sqlUpdate.Append("Variante2 = CASE WHEN TT.IdVariante2 > 0 AND ISNULL(TT.Variante2,'') = '' THEN V2.Descrizione ELSE TT.Variante2 END, ");
            sqlUpdate.Append("Variante3 = CASE WHEN TT.IdVariante3 > 0 AND ISNULL(TT.Variante3,'') = '' THEN V3.Descrizione ELSE TT.Variante3 END, ");
            sqlUpdate.Append("Variante4 = CASE WHEN TT.IdVariante4 > 0 AND ISNULL(TT.Variante4,'') = '' THEN V4.Descrizione ELSE TT.Variante4 END, ");
            sqlUpdate.Append("Variante5 = CASE WHEN TT.IdVariante5 > 0 AND ISNULL(TT.Variante5,'') = '' THEN V5.Descrizione ELSE TT.Variante5 END ");
            // The temp table's name is placed directly into the statement text, and every join
            // below hangs off the alias TT.
            sqlUpdate.AppendFormat("FROM {0} TT ", tempTable.TableName);
            // Outer joins keep every temp row in the update even when an ID is 0 or unknown; the
            // CASE tests above then decide whether the joined value is used. Each coordinate and
            // variant slot joins the same master table under its own alias.
            sqlUpdate.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON TT.IdLotto = AL.IdLotto ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON TT.IdMatricola = AM.IdMatricola ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGCoordinate CX ON TT.IdCoordinataX = CX.IdCoordinata ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGCoordinate CY ON TT.IdCoordinataY = CY.IdCoordinata ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGCoordinate CZ ON TT.IdCoordinataZ = CZ.IdCoordinata ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGCoordinate CW ON TT.IdCoordinataW = CW.IdCoordinata ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON TT.IdVariante1 = V1.IdVariante ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON TT.IdVariante2 = V2.IdVariante ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON TT.IdVariante3 = V3.IdVariante ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON TT.IdVariante4 = V4.IdVariante ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON TT.IdVariante5 = V5.IdVariante ");

            dataDB.ExecuteCommand(sqlUpdate.ToString());

            sqlUpdate.Clear();

            // Compilo le info basandomi sulle descrizioni
            sqlUpdate.Append("UPDATE TT ");
            sqlUpdate.Append("SET ");
            // The reverse lookup applies only to rows that have a code but an ID of exactly 0. A
            // code with no master match gives 0 through ISNULL, and the ELSE branch turns a NULL
            // ID into 0 without trying a lookup.
            sqlUpdate.Append("IdLotto = CASE WHEN TT.IdLotto = 0 AND ISNULL(TT.Lotto,'') <> '' THEN ISNULL(AL.IdLotto,0) ELSE ISNULL(TT.IdLotto,0) END, ");
            sqlUpdate.Append("IdMatricola = CASE WHEN TT.IdMatricola = 0 AND ISNULL(TT.Matricola,'') <> '' THEN ISNULL(AM.IdMatricola,0) ELSE ISNULL(TT.IdMatricola,0) END, ");
            // Every expression in one SET sees the row as it was before the update, so TT.IdLotto
            // = 0 here still means the lot was found by code in this same statement. That is why
            // the year is taken from AL directly instead of from the newly written IdLotto.
            sqlUpdate.Append("Anno = CASE WHEN TT.IdLotto = 0 AND ISNULL(TT.Lotto,'') <> '' AND ISNULL(TT.Anno,0) = 0 THEN ISNULL(AL.Anno,0) ");
            sqlUpdate.Append("ELSE (CASE WHEN ISNULL(TT.IdMatricola,0) = 0 AND ISNULL(TT.Matricola,'') <> '' AND ISNULL(TT.Anno,0) = 0 THEN ISNULL(AM.Anno,0) ELSE ISNULL(TT.Anno,0) END) END,  ");
            sqlUpdate.Append("IdCoordinataX = CASE WHEN TT.IdCoordinataX = 0 AND ISNULL(TT.CoordinataX,'') <> '' THEN ISNULL(CX.IdCoordinata,0) ELSE ISNULL(TT.IdCoordinataX,0) END, ");
            sqlUpdate.Append("IdCoordinataY = CASE WHEN TT.IdCoordinataY = 0 AND ISNULL(TT.CoordinataY,'') <> '' THEN ISNULL(CY.IdCoordinata,0) ELSE ISNULL(TT.IdCoordinataY,0) END, ");
            sqlUpdate.Append("IdCoordinataZ = CASE WHEN TT.IdCoordinataZ = 0 AND ISNULL(TT.CoordinataZ,'') <> '' THEN ISNULL(CZ.IdCoordinata,0) ELSE ISNULL(TT.IdCoordinataZ,0) END, ");
            sqlUpdate.Append("IdCoordinataW = CASE WHEN TT.IdCoordinataW = 0 AND ISNULL(TT.CoordinataW,'') <> '' THEN ISNULL(CW.IdCoordinata,0) ELSE ISNULL(TT.IdCoordinataW,0) END, ");
            sqlUpdate.Append("IdVariante1 = CASE WHEN TT.IdVariante1 = 0 AND ISNULL(TT.Variante1,'') <> '' THEN ISNULL(V1.IdVariante,0) ELSE ISNULL(TT.IdVariante1,0) END, ");
            sqlUpdate.Append("IdVariante2 = CASE WHEN TT.IdVariante2 = 0 AND ISNULL(TT.Variante2,'') <> '' THEN ISNULL(V2.IdVariante,0) ELSE ISNULL(TT.IdVariante2,0) END, ");
            sqlUpdate.Append("IdVariante3 = CASE WHEN TT.IdVariante3 = 0 AND ISNULL(TT.Variante3,'') <> '' THEN ISNULL(V3.IdVariante,0) ELSE ISNULL(TT.IdVariante3,0) END, ");
            sqlUpdate.Append("IdVariante4 = CASE WHEN TT.IdVariante4 = 0 AND ISNULL(TT.Variante4,'') <> '' THEN ISNULL(V4.IdVariante,0) ELSE ISNULL(TT.IdVariante4,0) END, ");
            sqlUpdate.Append("IdVariante5 = CASE WHEN TT.IdVariante5 = 0 AND ISNULL(TT.Variante5,'') <> '' THEN ISNULL(V5.IdVariante,0) ELSE ISNULL(TT.IdVariante5,0) END ");
            sqlUpdate.AppendFormat("FROM {0} TT ", tempTable.TableName);
            // Lots and serials are matched by article, code and year. When TT.Anno is 0 any year
            // matches, and when it is NULL the ISNULL compares AL.Anno with itself, so any year
            // matches as well. Example: CodArt 'A', Lotto 'L1', Anno 2 matches only lot L1 of
            // article A with year 2.
            sqlUpdate.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON TT.CodArt = AL.CodArt AND TT.Lotto = AL.CodLotto AND (ISNULL(TT.Anno,AL.Anno) = AL.Anno OR TT.Anno = 0) ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON TT.CodArt = AM.CodArt AND TT.Matricola = AM.CodMatricola AND (ISNULL(TT.Anno,AM.Anno) = AM.Anno OR TT.Anno = 0) ");
            // Coordinates and variants are matched on their description alone, with no article or
            // other filter.
            sqlUpdate.Append("LEFT OUTER JOIN MAGCoordinate CX ON TT.CoordinataX = CX.Descrizione ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGCoordinate CY ON TT.CoordinataY = CY.Descrizione ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGCoordinate CZ ON TT.CoordinataZ = CZ.Descrizione ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGCoordinate CW ON TT.CoordinataW = CW.Descrizione ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON TT.Variante1 = V1.Descrizione ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON TT.Variante2 = V2.Descrizione ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON TT.Variante3 = V3.Descrizione ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON TT.Variante4 = V4.Descrizione ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON TT.Variante5 = V5.Descrizione ");

            // Once this runs, no Id column touched by this statement is left NULL: each is either
            // a found ID or 0.
            dataDB.ExecuteCommand(sqlUpdate.ToString());

            sqlUpdate.Clear();

            // Compilo le info basandomi sugli ID
            sqlUpdate.Append("UPDATE TT ");
            sqlUpdate.Append("SET ");
            // This pass needs the IDs resolved by the previous statement, which could not read its
            // own writes. Example: a row with Lotto 'L1' and IdLotto 0 gets its IdLotto in the
            // second statement, and only here do its Descrizione and dates come from that lot.
            sqlUpdate.Append("Anno = CASE WHEN TT.IdLotto > 0 AND ISNULL(TT.Anno,0) = 0 THEN AL.Anno ELSE (CASE WHEN TT.IdMatricola > 0 AND ISNULL(TT.Anno,0) = 0 THEN AM.Anno ELSE TT.Anno END) END, ");
            sqlUpdate.Append("Descrizione = CASE WHEN TT.IdLotto > 0 AND ISNULL(TT.Descrizione,'') = '' THEN AL.Descrizione ELSE (CASE WHEN TT.IdMatricola > 0 AND ISNULL(TT.Descrizione,'') = '' THEN AM.Descrizione ELSE TT.Descrizione END) END, ");
            // A NULL date counts as empty, so a missing date is filled from the lot first and
            // otherwise from the serial; a date already present is kept.
            sqlUpdate.Append("DataScadenza = CASE WHEN TT.IdLotto > 0 AND ISNULL(TT.DataScadenza,'') = '' THEN AL.DataScadenza ELSE (CASE WHEN TT.IdMatricola > 0 AND ISNULL(TT.DataScadenza,'') = '' THEN AM.DataScadenza ELSE TT.DataScadenza END) END, ");
            sqlUpdate.Append("DataProduzione = CASE WHEN TT.IdLotto > 0 AND ISNULL(TT.DataProduzione,'') = '' THEN AL.DataProduzione ELSE (CASE WHEN TT.IdMatricola > 0 AND ISNULL(TT.DataProduzione,'') = '' THEN AM.DataProduzione ELSE TT.DataProduzione END) END, ");
            sqlUpdate.Append("DataCarico = CASE WHEN TT.IdLotto > 0 AND ISNULL(TT.DataCarico,'') = '' THEN AL.DataCarico ELSE (CASE WHEN TT.IdMatricola > 0 AND ISNULL(TT.DataCarico,'') = '' THEN AM.DataCarico ELSE TT.DataCarico END) END ");
            sqlUpdate.AppendFormat("FROM {0} TT ", tempTable.TableName);
            sqlUpdate.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON TT.IdLotto = AL.IdLotto ");
            sqlUpdate.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON TT.IdMatricola = AM.IdMatricola ");

            dataDB.ExecuteCommand(sqlUpdate.ToString());
        }

        protected void CreaTabellaDettagliMovimentazioneTeste()
        {
            // The company parameters decide whether the attribute columns are added to the table
            // layout.
            Common.ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);

            StringBuilder selectFromElenco = new StringBuilder();
            // DM.* copies every column of the head detail table. Each added column is wrapped in
            // CAST because SELECT INTO takes the new column's type and length from the expression,
            // and the cast fixes them, for example varchar(50) for Lotto and Matricola.
            selectFromElenco.Append("SELECT DM.*, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            selectFromElenco.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita, ");
            // The non-invoiced quantity columns exist only in the heads table. The list ends
            // without a trailing comma, so the optional block below can be appended or left out.
            selectFromElenco.Append("CAST(0 As decimal(19,8)) As QtaNonFatturata, CAST(0 As decimal(19,8)) As QtaNonFatturataBase ");

            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                // The comma separates the base list from the attribute block. The last attribute
                // also has no comma, so the INTO clause follows directly in both cases.
                selectFromElenco.Append(",");
                // Thirty attribute columns in total: ten text, five numeric, five date and ten
                // boolean. Text starts empty, numbers and booleans start at zero and dates start
                // NULL.
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText1, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText2, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText3, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText4, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText5, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText6, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText7, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText8, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText9, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText10, ");
                selectFromElenco.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
                selectFromElenco.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
                selectFromElenco.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
                selectFromElenco.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
                selectFromElenco.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
                selectFromElenco.Append("CAST(NULL AS datetime) As AttDate1, ");
                selectFromElenco.Append("CAST(NULL AS datetime) As AttDate2, ");
                selectFromElenco.Append("CAST(NULL AS datetime) As AttDate3, ");
                selectFromElenco.Append("CAST(NULL AS datetime) As AttDate4, ");
                selectFromElenco.Append("CAST(NULL AS datetime) As AttDate5, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool1, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool2, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool3, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool4, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool5, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool6, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool7, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool8, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool9, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool10 ");
            }

            // WHERE 1=0 selects no rows, so the statement only creates an empty table with the
            // combined layout. The placeholder stands where the new table's name goes in the INTO
            // clause.
            selectFromElenco.AppendFormat("INTO {0} FROM PRDDocTesteDettaglioMovimentazione DM WHERE 1=0 ", TempTablePlaceHolder);

            // The created table is stored in the DettagliMovimentazioneTeste member under that
            // name and typed with the same row class the rows table uses.
            DettagliMovimentazioneTeste = CreateTempTable<Pellarex.Common.RigaDettaglioMovimentazioneTempTable>("DettagliMovimentazioneTeste", selectFromElenco.ToString());
        }

        /// <summary>
        /// Builds the row-level counterpart from PRDDocDettaglioMovimentazione with the same extra
        /// columns, minus the two non-invoiced quantity columns that only the heads table has.
        /// </summary>
        protected void CreaTabellaDettagliMovimentazioneRighe()
        {
            Common.ParametriAzienda parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            StringBuilder selectFromElenco = new StringBuilder();

            selectFromElenco.Clear();
            selectFromElenco.Append("SELECT DM.*, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            // This list also ends without a trailing comma, so the optional attribute block below
            // or the INTO clause can follow it.
            selectFromElenco.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");

            // The attribute block is identical to the heads version, so both tables gain the same
            // attribute columns with the same names and types when the option is on.
            if (parametriAzienda.AbilitaGestioneAttributiDettagli)
            {
                selectFromElenco.Append(",");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText1, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText2, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText3, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText4, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText5, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText6, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText7, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText8, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText9, ");
                selectFromElenco.Append("CAST('' AS varchar(max)) As AttText10, ");
                selectFromElenco.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
                selectFromElenco.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
                selectFromElenco.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
                selectFromElenco.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
                selectFromElenco.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
                selectFromElenco.Append("CAST(NULL AS datetime) As AttDate1, ");
                selectFromElenco.Append("CAST(NULL AS datetime) As AttDate2, ");
                selectFromElenco.Append("CAST(NULL AS datetime) As AttDate3, ");
                selectFromElenco.Append("CAST(NULL AS datetime) As AttDate4, ");
                selectFromElenco.Append("CAST(NULL AS datetime) As AttDate5, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool1, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool2, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool3, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool4, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool5, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool6, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool7, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool8, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool9, ");
                selectFromElenco.Append("CAST(0 AS bit) As AttBool10 ");
            }

            // As with the heads table, the empty SELECT INTO only creates the layout and copies no
            // movement rows.
            selectFromElenco.AppendFormat("INTO {0} FROM PRDDocDettaglioMovimentazione DM WHERE 1=0 ", TempTablePlaceHolder);

            // Stored in the DettagliMovimentazioneRighe member under that name, with the same row
            // class as DettagliMovimentazioneTeste.
            DettagliMovimentazioneRighe = CreateTempTable<Pellarex.Common.RigaDettaglioMovimentazioneTempTable>("DettagliMovimentazioneRighe", selectFromElenco.ToString());
        }
    }
}
