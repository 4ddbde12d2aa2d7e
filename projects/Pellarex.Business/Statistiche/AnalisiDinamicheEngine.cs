/*
 * Builds the dynamic purchase or sales analysis behind a pivot view: it picks the document family
 * from the item name, fills default filters and reads the saved pivot layout. On "Refresh" it
 * assembles one large SQL SELECT over the document rows, optionally appends receipt rows with
 * UNION ALL, runs it and returns the table. Custom columns whose names start with NCP are
 * discovered at run time from the SQL Server catalog and turned into select-list fragments. Column
 * order and parameter names must stay in step across the document and receipt parts, because UNION
 * ALL pairs columns by position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.Enum;



namespace Pellarex.Statistiche
{
    /// <summary>
    /// Engine for the dynamic-analysis data view. Entity filters are set on the entity, and Read
    /// must run before Action because Read sets TipoFamiglia, which every query builder here
    /// branches on.
    /// </summary>
    public class AnalisiDinamicheEngine : DataViewEngineBase
    {
        #region Protected costruttore

        /// <summary>
        /// The item name is only passed to the base. Read and GetLayoutPivot later use mItemName to
        /// choose the document family and the saved layout.
        /// </summary>
        protected AnalisiDinamicheEngine(string itemName)
            : base(itemName)
        { }

        #endregion

        #region Protected properties

        /// <summary>
        /// Typed view of mEntity. The hard cast throws InvalidCastException if the base holds an
        /// entity of another type.
        /// </summary>
        protected AnalisiDinamicheEntity Entity
        {
            get
            {
                return (AnalisiDinamicheEntity) mEntity;
            }
        }

        #endregion
         
        #region Protected override methods

        /// <summary>
        /// Runs the base read, then overwrites the period filters with defaults, so values from an
        /// earlier read are not kept. It also computes the NCP field list and loads the default
        /// layout before returning the same entity instance.
        /// </summary>
        protected override AbstractDataViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // Item names other than these two leave TipoFamiglia as the base read left it, and all
            // later SQL branches on that value.
            switch (mItemName)
            {
                case "AnalisiDinamicheAcquisti":
                    Entity.TipoFamiglia = TipoFamigliaDocumento.CicloPassivo;
                    break;

                case "AnalisiDinamicheVendite":
                    Entity.TipoFamiglia = TipoFamigliaDocumento.CicloAttivo;
                    break;
            }

            // Imposta il periodo da gennaio al mese corrente dell'anno corrente
            Entity.MeseDa = RicorrenzaAnnualeMese.Gennaio;
            // The cast uses the month number as the enum value. With an application date in month
            // 7, MeseA becomes the member whose value is 7, giving a January-to-July range in the
            // same year.
            Entity.MeseA = (RicorrenzaAnnualeMese)UserContext.Current.DataApplicazione.Month;
            Entity.AnnoDa = UserContext.Current.DataApplicazione.Year;
            Entity.AnnoA = UserContext.Current.DataApplicazione.Year;
 
            Entity.ChartProvideDataByColumns = true;
            // Computed with IncludiScontrini as it stands right after the base read.
            // LeggiDatiPivot rebuilds the list on each refresh, so later flag changes are picked
            // up there.
            Entity.CampiNCP = LeggiCampiNCP();
            // Called last so mItemName and the entity are ready. When no valid layout is found,
            // LayoutPivot keeps whatever value it had.
            GetLayoutPivot();

            return Entity;
        }

        protected override void CheckEntity(MessageList messageList)
        {
            base.CheckEntity(messageList);
        }

        /// <summary>
        /// Only "Refresh" produces a result. Any other action name returns null, leaving any
        /// further handling to the caller.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity resultEntity = null;
            
            if (actionName == "Refresh")
            {
                resultEntity = LeggiDatiPivot();
            }

            return resultEntity;
        }

        #endregion

        #region Protected methods

        #region Predisposizione layout pivot

        /// <summary>
        /// Asks for the default pivot layout of this item and the current user. LayoutPivot is
        /// assigned only when the returned definition reports IsValid.
        /// </summary>
        protected virtual void GetLayoutPivot()
        {
            var pivotDataQueryDefinition = AlbeTorCommon.GetLayoutPivotPredefinito(AlbeTor, mItemName, UserContext.Current.User);
            if (pivotDataQueryDefinition.IsValid)
                Entity.LayoutPivot = pivotDataQueryDefinition.LayoutXML;
        }

        #endregion

        #region Predisposizione campi NCP

        /// <summary>
        /// Preparo stringa contenente la lista dei campi SELECT con i campi appartententi alle coda facendo la relativa 
        /// trasformazione del campo in stringa
        /// </summary>
        protected virtual string LeggiCampiNCP()
        {
            // Reads the NCP columns of the document tables for the current family from the
            // catalog, then optionally the receipt tables. It returns select-list fragments, each
            // followed by "; ". An empty string means no NCP column exists. Returned fragments go
            // into the main SELECT in LeggiDatiPivot and, unchanged, into the result as CampiNCP.
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder cmd = new StringBuilder();

            // The SQL builds the whole fragment per column. For a column NCPCampo1 in the header
            // table it yields "T.NCPCampo1 AS [Testa-NCPCampo1]"; footer columns get prefix C and
            // "[Coda-", row columns R and "[Righe-". The letters match the aliases T, C and R of
            // the main query.
            cmd.Append(
                "SELECT NomeCampo = CASE WHEN T.NAME = 'ATTDocTeste' OR T.NAME = 'PASDocTeste' THEN 'T' ");
            cmd.Append(
                "WHEN T.NAME = 'ATTDocCoda' OR T.NAME = 'PASDocCoda' THEN 'C' WHEN T.NAME = 'ATTDocRighe' OR T.NAME = 'PASDocRighe' THEN 'R'  ELSE '' END + '.' + C.name + ' AS ' + ");
            cmd.Append("CASE WHEN T.NAME = 'ATTDocTeste' OR T.NAME = 'PASDocTeste' THEN '[Testa-' WHEN T.NAME = 'ATTDocCoda' OR T.NAME = 'PASDocCoda' THEN '[Coda-' WHEN T.NAME = 'ATTDocRighe' ");
            cmd.Append("OR T.NAME = 'PASDocRighe' THEN '[Righe-'  ELSE '' END + C.Name + ']', ");
            cmd.Append("NomeCampoDatabase = C.name, Lunghezza = C.max_length, Precisione = c.precision, Scala = c.scale,");
            cmd.Append("TipoCampo = tt.name ");
            cmd.Append("FROM sys.tables T ");
            cmd.Append("INNER JOIN sys.columns C ON T.object_id = C.object_id ");
            // Joining system_type_id to user_type_id resolves each column to its system type row.
            // TipoCampo then holds names such as varchar, decimal or int, which the type switch
            // below tests.
            cmd.Append("INNER JOIN sys.types TT ON C.system_type_id = TT.user_type_id ");
            cmd.Append("WHERE ");

            // Family other than CicloAttivo, including an unset one, falls into the purchase
            // tables.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                cmd.Append("(T.NAME = 'ATTDocTeste' OR T.NAME = 'ATTDocCoda' OR T.NAME = 'ATTDocRighe') ");
            else
                cmd.Append("(T.NAME = 'PASDocTeste' OR T.NAME = 'PASDocCoda' OR T.NAME = 'PASDocRighe') ");

            // Only columns whose name starts with NCP are listed, so no other column of these
            // tables reaches the pivot.
            cmd.Append("AND C.NAME LIKE 'NCP%' ");

            // The query aliases match the CampoNCP members this method reads, such as NomeCampo,
            // NomeCampoDatabase, TipoCampo and Lunghezza.
            var recordset = dataDB.ExecuteRead<List<CampoNCP>>(cmd.ToString());
            List<CampoNCP> recordsetScontrini = new List<CampoNCP>();

            // Receipt columns are read only for sales with receipts included, since only then does
            // LeggiDatiPivot append the receipt query. In every other case recordsetScontrini
            // stays empty.
            if (Entity.IncludiScontrini && Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                cmd = new StringBuilder();
                // This query returns NomeTabella instead of a ready fragment, because the fragment
                // for a receipt-only field is built in C# from the table name and type.
                cmd.Append(
                    "SELECT NomeTabella = T.Name, NomeCampoDatabase = C.name, Lunghezza = C.max_length, Precisione = c.precision, Scala = c.scale, ");
                cmd.Append("TipoCampo = tt.name ");
                cmd.Append("FROM sys.tables T ");
                cmd.Append("INNER JOIN sys.columns C ON T.object_id = C.object_id ");
                cmd.Append("INNER JOIN sys.types TT ON C.system_type_id = TT.user_type_id ");
                cmd.Append("WHERE ");
                cmd.Append("(T.NAME = 'MAGScontriniTeste' OR T.NAME = 'MAGScontriniRighe') ");
                cmd.Append("AND C.NAME LIKE 'NCP%' ");

                recordsetScontrini = dataDB.ExecuteRead<List<CampoNCP>>(cmd.ToString());
            }

            // Preparo stringa contenente i campi NCP
            StringBuilder stringaCampi = new StringBuilder();
            // Each document field adds its fragment plus "; ", so the text always ends with a
            // separator. LeggiDatiPivot relies on that trailing separator, after replacing ";"
            // with ",", to join the next select item.
            if (recordset.Count > 0)
            {
                foreach (var item in recordset)
                {
                    stringaCampi.Append(item.NomeCampo);
                    stringaCampi.Append("; ");
                }
            }

            // Per gli scontrini utilizzo la testata e le righe dei documenti di fatturazione, 
            // ma possono essere presenti dei campi NCP che non sono presenti sui documenti di fatturazione
            // in questo caso aggiungo questi campi alla stringa di output
            if (Entity.IncludiScontrini && recordsetScontrini.Count > 0)
            {
                // A receipt field counts as already present only if some document field has the
                // same name, type and length. For example, NCPCampo1 varchar(50) on documents
                // against varchar(100) on receipts is not a match, so the receipt field still gets
                // its own placeholder column here.
                foreach (var item in recordsetScontrini)
                {
                    // Se non ho trovato il campo lo inserico
                    if (recordset.Where(a => a.NomeCampoDatabase == item.NomeCampoDatabase && a.TipoCampo == item.TipoCampo &&
                                            a.Lunghezza == item.Lunghezza).Count() == 0)
                    {
                        string stringaDefault = "CONVERT(";
                        // Receipt-only fields need a typed constant in the document query so both
                        // UNION branches have the same number of columns. Text gets '', numbers
                        // get 0 and datetime gets NULL, each converted to the field's own type.
                        switch (item.TipoCampo)
                        {
                            // A max_length of -1 is SQL Server's mark for varchar(MAX). Other
                            // lengths are written as given, e.g. 50 gives "CONVERT(varchar(50),
                            // '') ".
                            case "varchar":
                            {
                                // Se la lunghezza è -1 allora setto il tipo di campo a MAX
                                if(item.Lunghezza == -1)
                                    stringaDefault = stringaDefault + item.TipoCampo + "(MAX), '') ";
                                else
                                    stringaDefault = stringaDefault + item.TipoCampo + "(" +item.Lunghezza + "), '') ";
                                break;
                            }
                            // Precision and scale come from the catalog. A decimal(18,5) field
                            // yields "CONVERT(decimal(18,5), 0) ".
                            case "decimal":
                            {
                                stringaDefault = stringaDefault + item.TipoCampo + "(" + item.Precisione + "," + item.Scala + "), 0) ";
                                break;
                            }
                            case "int":
                            case "bit":
                            case "smallint":
                            case "money":
                            {
                                stringaDefault = stringaDefault + item.TipoCampo + ", 0) ";
                                break;
                            }
                            case "datetime":
                            {
                                stringaDefault = stringaDefault + item.TipoCampo + ", NULL) ";
                                break;
                            }
                            // Types not listed, such as nvarchar or date, become an untyped NULL,
                            // so the column's type is decided by the matching column of the other
                            // UNION branch.
                            default:
                            {
                                stringaDefault = "NULL ";
                                break;
                            }
                        }

                        // Any table other than the receipt header is treated as the receipt rows.
                        // The alias names the column in the pivot, e.g. "[RigheScontr-NCPCampo1]
                        // ".
                        if (item.NomeTabella == "MAGScontriniTeste")
                            stringaDefault = stringaDefault + " AS [TestaScontr-";
                        else 
                            stringaDefault = stringaDefault + " AS [RigheScontr-";

                        stringaDefault = stringaDefault + item.NomeCampoDatabase + "] ";

                        stringaCampi.Append(stringaDefault);
                        stringaCampi.Append("; ");
                    }
                }
            }

            // Document fragments come first, then receipt-only placeholders, in the order the two
            // reads returned them.
            return stringaCampi.ToString();
        }
        
        /// <summary>
        /// Preparo stringa contenente la lista dei campi SELECT con i campi appartententi alle coda facendo la relativa 
        /// trasformazione del campo in stringa
        /// </summary>
        protected virtual string LeggiCampiNCPScontrini()
        {
            // Builds the NCP part of the receipt SELECT with the same column count and order as
            // LeggiCampiNCP builds for the document SELECT: one column per sales document NCP
            // field, then one per receipt-only field. Unlike LeggiCampiNCP, each fragment is
            // followed by ", ", because this text is inserted into SQL directly.
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder cmd = new StringBuilder();

            cmd.Append(
                "SELECT NomeTabella = T.Name, NomeCampoDatabase = C.name, Lunghezza = C.max_length, Precisione = c.precision, Scala = c.scale, ");
            cmd.Append("TipoCampo = tt.name, NomeCampo = CASE WHEN T.NAME = 'MAGScontriniTeste' THEN 'T' ");
            cmd.Append("WHEN T.NAME = 'MAGScontriniRighe' THEN 'R'  ELSE '' END + C.name + ' AS ' + ");
            cmd.Append("CASE WHEN T.NAME = 'MAGScontriniTeste' THEN '[Testa-'WHEN T.NAME = 'MAGScontriniRighe' THEN '[Righe-'  ELSE '' END + C.Name + ']' ");
            cmd.Append("FROM sys.tables T ");
            cmd.Append("INNER JOIN sys.columns C ON T.object_id = C.object_id ");
            cmd.Append("INNER JOIN sys.types TT ON C.system_type_id = TT.user_type_id ");
            cmd.Append("WHERE ");
            cmd.Append("(T.NAME = 'MAGScontriniTeste' OR T.NAME = 'MAGScontriniRighe') ");
            cmd.Append("AND C.NAME LIKE 'NCP%' ");

            var recordsetScontrini = dataDB.ExecuteRead<List<CampoNCP>>(cmd.ToString());

            // Ricavo la lista fo campi NCP da utilizzare per i documenti di vendita, 
            // in questo modo posso escludere dagli scontrini i campi che non sono presenti sulle fatture
            cmd = new StringBuilder();
            // Always reads the sales document tables, since the receipt query is built only for
            // CicloAttivo. This query must select NomeTabella, because the alias switches below
            // use it.
            cmd.Append(
                "SELECT NomeTabella = T.Name, NomeCampoDatabase = C.name, Lunghezza = C.max_length, Precisione = c.precision, Scala = c.scale, ");
            cmd.Append("TipoCampo = tt.name ");
            cmd.Append("FROM sys.tables T ");
            cmd.Append("INNER JOIN sys.columns C ON T.object_id = C.object_id ");
            cmd.Append("INNER JOIN sys.types TT ON C.system_type_id = TT.user_type_id ");
            cmd.Append("WHERE ");
            cmd.Append("(T.NAME = 'ATTDocTeste' OR T.NAME = 'ATTDocCoda' OR T.NAME = 'ATTDocRighe') ");
            cmd.Append("AND C.NAME LIKE 'NCP%' ");

            var recordset = dataDB.ExecuteRead<List<CampoNCP>>(cmd.ToString());
            
            // Preparo stringa contenente i campi NCP
            StringBuilder stringaCampi = new StringBuilder();

            // Emits one column for each document field, in the same order as the document part,
            // whatever the receipt tables hold, so positions in the UNION stay aligned.
            if (recordset.Count > 0)
            {
                foreach (var item in recordset)
                {
                    string stringaDefault = string.Empty;
                    // Se non ho trovato il campo lo inserico
                    if (recordsetScontrini.Where(a => a.NomeCampoDatabase == item.NomeCampoDatabase && a.TipoCampo == item.TipoCampo &&
                                            a.Lunghezza == item.Lunghezza).Count() == 0)
                    {
                        // The receipt tables have no field with the same name, type and length, so
                        // a typed constant fills the slot. The same type rules apply as in
                        // LeggiCampiNCP: '' for varchar, 0 for numbers, NULL for datetime and NULL
                        // for other types.
                        stringaDefault = "CONVERT(";
                        switch (item.TipoCampo)
                        {
                            case "varchar":
                                {
                                    // Se la lunghezza è -1 allora setto il tipo di campo a MAX
                                    if (item.Lunghezza == -1)
                                        stringaDefault = stringaDefault + item.TipoCampo + "(MAX), '') ";
                                    else
                                        stringaDefault = stringaDefault + item.TipoCampo + "(" + item.Lunghezza + "), '') ";
                                    break;
                                }
                            case "decimal":
                                {
                                    stringaDefault = stringaDefault + item.TipoCampo + "(" + item.Precisione + "," + item.Scala + "), 0) ";
                                    break;
                                }
                            case "int":
                            case "bit":
                            case "smallint":
                            case "money":
                                {
                                    stringaDefault = stringaDefault + item.TipoCampo + ", 0) ";
                                    break;
                                }
                            case "datetime":
                                {
                                    stringaDefault = stringaDefault + item.TipoCampo + ", NULL) ";
                                    break;
                                }
                            default:
                                {
                                    stringaDefault = "NULL ";
                                    break;
                                }
                        }
                                
                        // The alias repeats the document alias, e.g. "[Testa-NCPCampo1]". Only the
                        // first UNION branch names the columns, so this alias mainly keeps both
                        // parts readable.
                        switch (item.NomeTabella)
                        {
                            case "ATTDocTeste":
                                stringaDefault = stringaDefault + " AS [Testa-";
                                break;
                            case "ATTDocRighe":
                                stringaDefault = stringaDefault + " AS [Righe-";
                                break;
                            case "ATTDocCoda":
                                stringaDefault = stringaDefault + " AS [Coda-";
                                break;
                        }

                        stringaDefault = stringaDefault + item.NomeCampoDatabase + "] ";
                    }
                    else
                    {
                        // A matching receipt field is read from the receipt header (T.) or rows
                        // (R.), taken from the first match. For example, document header field
                        // NCPCampo1 found on receipt rows becomes "R.NCPCampo1 AS
                        // [Testa-NCPCampo1] ".
                        stringaDefault = recordsetScontrini.First(a => a.NomeCampoDatabase == item.NomeCampoDatabase && a.TipoCampo == item.TipoCampo &&
                                            a.Lunghezza == item.Lunghezza).NomeTabella == "MAGScontriniTeste" ? "T." : "R.";

                        stringaDefault = stringaDefault + item.NomeCampoDatabase;

                        switch (item.NomeTabella)
                        {
                            case "ATTDocTeste":
                                stringaDefault = stringaDefault + " AS [Testa-";
                                break;
                            case "ATTDocRighe":
                                stringaDefault = stringaDefault + " AS [Righe-";
                                break;
                            case "ATTDocCoda":
                                stringaDefault = stringaDefault + " AS [Coda-";
                                break;
                           }

                        stringaDefault = stringaDefault + item.NomeCampoDatabase + "] ";
                    }

                    // The ", " separator is written after every item, including the last, because
                    // LeggiScontrini appends the margin columns right after this text.
                    stringaCampi.Append(stringaDefault);
                    stringaCampi.Append(", ");
                }
            }

            // These are the receipt-only fields that LeggiCampiNCP placed last as constants. Here
            // they are read from the receipt tables in the same slots. Using the same name, type
            // and length test on both sides keeps the two lists the same length.
            if (recordsetScontrini.Count > 0)
            {
                foreach (var item in recordsetScontrini)
                {
                    // Se non ho trovato il campo lo inserico
                    if (recordset.Where(a => a.NomeCampoDatabase == item.NomeCampoDatabase && a.TipoCampo == item.TipoCampo &&
                                            a.Lunghezza == item.Lunghezza).Count() == 0)
                    {
                        // Continuing the earlier example, receipt NCPCampo1 varchar(100) on rows
                        // yields "R.NCPCampo1 AS  [RigheScontr-NCPCampo1] ". The document part
                        // fills this slot with CONVERT(varchar(100), '').
                        String stringaDefault = item.NomeTabella == "MAGScontriniTeste" ? "T." : "R.";
                        stringaDefault = stringaDefault + item.NomeCampoDatabase + " AS ";
                        if (item.NomeTabella == "MAGScontriniTeste")
                            stringaDefault = stringaDefault + " [TestaScontr-";
                        else
                            stringaDefault = stringaDefault + " [RigheScontr-";

                        stringaDefault = stringaDefault + item.NomeCampoDatabase + "] ";

                        stringaCampi.Append(stringaDefault);
                        stringaCampi.Append(", ");
                    }
                }
            }

            // Returns an empty string when neither side has NCP fields, and the receipt SELECT
            // then goes straight from CodArea to the margin columns.
            return stringaCampi.ToString();
        }

        #endregion

        #region Predisposizione campi per predisposizione righe e lettura

        /// <summary>
        /// Predispone la selezione per la lettura dei dati
        /// </summary>
        protected virtual ResultEntity LeggiDatiPivot()
        {
            // Builds and runs the pivot query. It creates one SELECT over document rows joined to
            // header, footer, party and article data, with optional variant columns, NCP columns,
            // family-specific columns, document-type filters and parameterised user filters. For
            // sales with receipts included, a receipt SELECT is added with UNION ALL, and both
            // parts share this method's parameters.
            DataDB dataDB = DataDBFactory.DBCreate();
            DataParameters dataParameters = new DataParameters();
            ResultEntity resultEntity = new ResultEntity();

            string stringaCampiNCP = string.Empty;
            string stringaCampiNCPPivot = string.Empty;

            // Leggo la stringa dei campi NCP da selezionare
            stringaCampiNCP = LeggiCampiNCP();

            // Se ritorna una stringa valorizzata la aggiungo alla select,
            // altriemtni non aggiungo
            if (!String.IsNullOrWhiteSpace(stringaCampiNCP))
            {
                // LeggiCampiNCP separates fragments with "; ", and in SQL they must be commas. The
                // original semicolon text is still returned to the caller as CampiNCP.
                stringaCampiNCPPivot = stringaCampiNCP.Replace(";", ",");
            }

            // DISTINCT applies only to this first SELECT; rows from the receipt part added by
            // UNION ALL are never deduplicated. The tripled quotes make each month value carry its
            // own single quotes, e.g. '01 - Gennaio', and the two-digit prefix keeps months in
            // calendar order when sorted as text.
            string textCommand =
                " \r\n" +
                "                    SELECT DISTINCT T.IdDoc, YEAR(DataRegistrazione) AS Anno,    \r\n" +
                "                           CASE MONTH(DataRegistrazione) \r\n" +
                "                             WHEN 1 THEN '''01 - Gennaio''' \r\n" +
                "                             WHEN 2 THEN '''02 - Febbraio'''\r\n" +
                "                             WHEN 3 THEN '''03 - Marzo'''\r\n" +
                "                             WHEN 4 THEN '''04 - Aprile'''\r\n" +
                "                             WHEN 5 THEN '''05 - Maggio'''\r\n" +
                "                             WHEN 6 THEN '''06 - Giugno'''\r\n" +
                "                             WHEN 7 THEN '''07 - Luglio'''\r\n" +
                "                             WHEN 8 THEN '''08 - Agosto'''\r\n" +
                "                             WHEN 9 THEN '''09 - Settembre'''\r\n" +
                "                             WHEN 10 THEN '''10 - Ottobre'''\r\n" +
                "                             WHEN 11 THEN '''11 - Novembre'''\r\n" +
                "                             WHEN 12 THEN '''12 - Dicembre'''\r\n" +
                "                          END AS Mese, \r\n" +
                "\r\n" +
                "                    ISNULL(STDAnagrafiche.RagioneSociale,'') + ' (Id. ' + CAST(T.IDAnagrafica AS VarChar(10)) + ')' AS RagioneSociale, \r\n" +
                "                    ISNULL(R.CodArt,'') + '-' + ISNULL(MAGAnagraficaArticoli.Descrizione, '') AS CodArt, ISNULL(R.Descrizione,'') AS Descrizione, \r\n" +
                "                    \r\n" +
                "                    CASE \r\n" +
                "                        WHEN  R.TipoRiga <> 4 THEN \r\n" +
                "                            CASE WHEN (T.TipoDocumento = 5 OR T.TipoDocumento = 14) THEN \r\n" +
                "                                    -1 * R.ImportoNettoRigaVB \r\n" +
                "                                ELSE \r\n" +
                "                                    R.ImportoNettoRigaVB   \r\n" +
                "                            END \r\n" +
                "                        ELSE \r\n" +
                "                            0 \r\n" +
                "                    END AS ImportoNettoRiga, ";

            // Both families must produce an ImportoCONAI column so the column list has the same
            // shape. Purchases get a constant 0.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                textCommand = textCommand + "R.ImportoCONAI AS ImportoCONAI,";
            }
            else
            {
                textCommand = textCommand + "0 AS ImportoCONAI,";
            }

            // Rows of document types 5 and 14 get their amounts and quantities negated. Rows with
            // TipoRiga 4 are counted only in Omaggi and QuantitaBaseOmaggio, and give 0 to
            // ImportoNettoRiga and QuantitaBase; other rows do the reverse. FatturatoLordo adds
            // SpeseRipartiteVB to the net row amount before any sign change.
            textCommand = textCommand +
                "CASE \r\n" +
                "                        WHEN T.TipoDocumento = 5 OR T.TipoDocumento = 14 THEN \r\n" +
                "                            -1 * R.MaggiorazioniScontiRipartitiVB \r\n" +
                "                        ELSE R.MaggiorazioniScontiRipartitiVB \r\n" +
                "                    END AS MaggiorazioniScontiRipartiti, \r\n" +
                "                    \r\n" +
                "                    CASE \r\n" +
                "                        WHEN T.TipoDocumento = 5 OR T.TipoDocumento = 14 THEN \r\n" +
                "                            -1 * R.SpeseRipartiteVB \r\n" +
                "                        ELSE \r\n" +
                "                            R.SpeseRipartiteVB \r\n" +
                "                    END AS SpeseRipartite,\r\n" +
                "\r\n" +
                "                    CASE \r\n" +
                "                        WHEN T.TipoDocumento = 5 OR T.TipoDocumento = 14 THEN \r\n" +
                "                            -1 * (R.ImportoNettoRigaVB + R.SpeseRipartiteVB) \r\n" +
                "                        ELSE \r\n" +
                "                            R.ImportoNettoRigaVB + R.SpeseRipartiteVB \r\n" +
                "                    END AS FatturatoLordo ,  \r\n" +
                "                    \r\n" +
                "                    CASE \r\n" +
                "                        WHEN R.TipoRiga = 4 THEN \r\n" +
                "                            CASE WHEN (T.TipoDocumento = 5 OR T.TipoDocumento = 14) THEN \r\n" +
                "                                -1 * R.ImportoNettoRigaVB \r\n" +
                "                                ELSE R.ImportoNettoRigaVB \r\n" +
                "                            END \r\n" +
                "                    ELSE \r\n" +
                "                        0 \r\n" +
                "                    END AS Omaggi, \r\n" +
                "\r\n" +
                "                    CASE \r\n" +
                "                        WHEN R.TipoRiga <> 4 THEN \r\n" +
                "                            CASE \r\n" +
                "                                WHEN (T.TipoDocumento = 5 OR T.TipoDocumento = 14) THEN \r\n" +
                "                                    -1 * R.QtaBase \r\n" +
                "                                ELSE R.QtaBase \r\n" +
                "                            END \r\n" +
                "                    ELSE 0 END AS QuantitaBase, \r\n" +
                "\r\n" +
                "                    CASE \r\n" +
                "                        WHEN R.TipoRiga = 4 THEN \r\n" +
                "                            CASE \r\n" +
                "                                WHEN (T.TipoDocumento = 5 OR T.TipoDocumento = 14) THEN \r\n" +
                "                                    -1 * R.QtaBase \r\n" +
                "                                ELSE R.QtaBase \r\n" +
                "                            END \r\n" +
                "                    ELSE 0 END AS QuantitaBaseOmaggio, ";

            // The nine lot, serial and variant columns exist only when ConsideraVarianti is set.
            // LeggiScontrini adds nine blank columns under the same flag to keep the UNION
            // aligned.
            if (Entity.ConsideraVarianti)
            {
                textCommand = textCommand +
                    "ISNULL(L.CodLotto, '') As CodLotto, ISNULL(L.Descrizione, '') As DescrizioneLotto, ISNULL(M.CodMatricola, '') As CodMatricola, ISNULL(M.Descrizione, '') As DescrizioneMatricola, \r\n" +
                    "                         ISNULL(V1.Descrizione, '') As Variante1, ISNULL(V2.Descrizione, '') As Variante2, ISNULL(V3.Descrizione, '') As Variante3, ISNULL(V4.Descrizione, '') As Variante4, ISNULL(V5.Descrizione, '') As Variante5, ";
            }

            // Each code column joins code and description as "code-description", with ISNULL so a
            // missing article or lookup gives "-" instead of NULL. The NCP columns follow CodArea
            // and end with a comma, or add nothing when there are none.
            textCommand = textCommand +
                "ISNULL(MAGAnagraficaArticoli.CodStat,'') + '-' + ISNULL(f.Descrizione, '') AS CodStat, (ISNULL(MAGAnagraficaArticoli.CodMerc,'') + '-' + ISNULL(e.Descrizione, '')) AS CodMerc, \r\n" +
                "                     ISNULL(MAGAnagraficaArticoli.CodClasse,'') + '-' + ISNULL(b.Descrizione, '') AS CodClasse, \r\n" +
                "                     ISNULL(MAGAnagraficaArticoli.CodNatura,'') + '-' + ISNULL(n.Descrizione, '') AS CodNatura, (ISNULL(MAGAnagraficaArticoli.CodFamiglia,'') + '-' + ISNULL(d.Descrizione, '')) AS CodFamiglia, \r\n" +
                "                     ISNULL(T.CodArea, '') + '-' + ISNULL(a.Descrizione, '') AS CodArea, " + stringaCampiNCPPivot;

            // Margins subtract ValoreAcquistoVB times QtaBase from the net amount (MargineNetto)
            // or from net plus spese (MargineLordo), and flip sign for types 5 and 14. Purchases
            // end the select list with the supplier category only, so their column count differs
            // from the sales query.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                textCommand = textCommand +
                               "CASE\r\n" +
                               "                                WHEN (T.TipoDocumento = 5 OR T.TipoDocumento = 14) THEN \r\n" +
                               "                                    - 1 * (R.ImportoNettoRigaVB - (R.ValoreAcquistoVB * R.QtaBase)) \r\n" +
                               "                                ELSE \r\n" +
                               "                                    (R.ImportoNettoRigaVB - (R.ValoreAcquistoVB * R.QtaBase)) \r\n" +
                               "                          END AS MargineNetto, \r\n" +
                               "\r\n" +
                               "                          CASE \r\n" +
                               "                                WHEN (T.TipoDocumento = 5 OR T.TipoDocumento = 14) THEN \r\n" +
                               "                                    -1 * ((R.ImportoNettoRigaVB + R.SpeseRipartiteVB) - (R.ValoreAcquistoVB * R.QtaBase)) \r\n" +
                               "                                ELSE ((R.ImportoNettoRigaVB + R.SpeseRipartiteVB) - (R.ValoreAcquistoVB * R.QtaBase)) \r\n" +
                               "                           END AS MargineLordo, \r\n" +
                               "\r\n" +
                               "                (ISNULL(AC.CodCatCliente,'') + '-' + ISNULL(g.Descrizione, '')) AS Categoria, \r\n" +
                               "                ISNULL(Rif.RagioneSociale,'') + ' (Id. ' + CAST(C.IdAnagraficaRiferimento AS VarChar(10)) + ')' AS RagioneSocialeRiferimento, \r\n" +
                               "                ISNULL(Sped.RagioneSociale,'') + ' (Id. ' + CAST(C.IdAnagraficaSpedizione AS VarChar(10)) + ')' AS RagioneSocialeSpedizione ";
            }
            else
                textCommand = textCommand + "ISNULL(AC.CodCatFornitore,'') AS Categoria ";

            // Predispongo variabili da utilizzare per le ATT o PAS
            string projectionRighe, projectionTeste, projectionProprieta, projectionCode, projectionAnagraficaCF, projectionDocumentiDettagliMovimentiCarico;

            // Each name switches between the ATT tables for sales and the PAS tables for
            // purchases. All following joins use these names through fixed aliases.
            projectionRighe = this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocRighe" : "PASDocRighe";
            projectionTeste = this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocTeste" : "PASDocTeste";
            projectionProprieta = this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTProprieta" : "PASProprieta";
            projectionCode = this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocCoda" : "PASDocCoda";
            projectionAnagraficaCF = this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "STDAnagraficaClienti" : "STDAnagraficaFornitori";
            projectionDocumentiDettagliMovimentiCarico = this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "ATTDocDettaglioMovimentazione" : "PASDocDettaglioMovimentazione";

            textCommand = textCommand + "FROM " + projectionRighe + " R ";
            // The INNER JOIN on detail number 1 keeps only rows that have such a movement detail,
            // and takes lot, serial and variants from that first detail only.
            if (Entity.ConsideraVarianti)
            {
                textCommand = textCommand +
                    " INNER JOIN " + projectionDocumentiDettagliMovimentiCarico + " DM on R.IdDoc = DM.IdDoc AND R.IdRiga = DM.IdRiga AND DM.NrDettaglio = 1 \r\n" +
                    "                           LEFT JOIN MAGAnagraficaLotti L ON DM.IdLotto = L.IdLotto\r\n" +
                    "                           LEFT JOIN MAGAnagraficaMatricole M ON DM.IdMatricola = M.IdMatricola\r\n" +
                    "                           LEFT JOIN MAGVariantiRighe V1 ON DM.IdVariante1 = V1.IdVariante            \r\n" +
                    "                           LEFT JOIN MAGVariantiRighe V2 ON DM.IdVariante2 = V2.IdVariante            \r\n" +
                    "                           LEFT JOIN MAGVariantiRighe V3 ON DM.IdVariante3 = V3.IdVariante            \r\n" +
                    "                           LEFT JOIN MAGVariantiRighe V4 ON DM.IdVariante4 = V4.IdVariante            \r\n" +
                    "                           LEFT JOIN MAGVariantiRighe V5 ON DM.IdVariante5 = V5.IdVariante ";
            }

            // These joins are INNER, so a row is left out if its document lacks a property record,
            // a footer, a party or a customer/supplier record. The article join is LEFT, so rows
            // without a known article stay in.
            textCommand = textCommand +
                    " INNER JOIN " + projectionTeste + " T on R.IDDoc = T.IDDoc \r\n" +
                    "                       INNER JOIN " + projectionProprieta + " P on T.CodProprieta = P.CodProprieta \r\n" +
                    "                       INNER JOIN " + projectionCode + " C on T.IDDoc = C.IDDoc \r\n" +
                    "                       INNER JOIN STDAnagrafiche on T.IDAnagrafica = STDAnagrafiche.IdAnagrafica \r\n" +
                    "                       INNER JOIN " + projectionAnagraficaCF + " AC on STDAnagrafiche.IDAnagrafica = AC.IdAnagrafica \r\n" +
                    "                       LEFT JOIN MAGAnagraficaArticoli on R.CodArt = MAGAnagraficaArticoli.CodArt ";

            // Reference and shipping parties and row agents are joined only for sales, matching
            // the sales-only columns above.
            if (Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                textCommand = textCommand +
                    "LEFT JOIN STDAnagrafiche Rif on C.IdAnagraficaRiferimento = Rif.IdAnagrafica \r\n" +
                    "                         LEFT JOIN STDAnagrafiche Sped on C.IdAnagraficaSpedizione = Sped.IdAnagrafica \r\n" +
                    "                        \r\n" +
                    "                         LEFT JOIN ATTDocRigheAgenti AG on R.IdDoc = AG.Iddoc AND R.IdRiga = AG.IdRiga ";
            }

            // Lookup joins that give descriptions for the code columns. Being LEFT joins, they
            // never remove rows.
            textCommand = textCommand +
                     "LEFT JOIN STDAree a ON T.CodArea = a.CodArea \r\n" +
                     "                     LEFT JOIN MAGClasseArticoli b ON MAGAnagraficaArticoli.CodClasse = b.CodClasse \r\n" +
                     "                     LEFT JOIN MAGCategorieMerceologiche e ON MAGAnagraficaArticoli.CodMerc = e.CodCatMerc \r\n" +
                     "                     LEFT JOIN MAGFamiglie d ON MAGAnagraficaArticoli.CodFamiglia = d.CodFamiglia \r\n" +
                     "                     LEFT JOIN MAGNaturaArticoli n ON MAGAnagraficaArticoli.CodNatura = n.CodNatura \r\n" +
                     "                     LEFT JOIN MAGCategorieStatistiche f ON MAGAnagraficaArticoli.CodStat = f.CodCatStat ";

            // preparo variabili da utilizzare per le ATT o PAS
            string projectionCategorieCF, tabellaCategorie;

            // Category table and key column follow the family. The key name is used on both sides
            // of the join condition.
            projectionCategorieCF = Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "STDCategorieClienti " : "STDCategorieFornitori ";
            tabellaCategorie = this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "CodCatCliente " : "CodCatFornitore";

            // Only rows whose property has ConsideraInStatistiche = 1 and whose TipoRiga is in the
            // listed set are read.
            textCommand = textCommand +
                     "LEFT JOIN " + projectionCategorieCF + " g on AC." + tabellaCategorie + " = g." + tabellaCategorie + " \r\n" +
                     "                      WHERE P.ConsideraInStatistiche = 1 AND R.TipoRiga IN (1,2,4,5,7,8) ";

            // With IncludiDDTDaFatturare set, type 3 (sales) or 12 (purchases) documents with
            // SegueFattura = 1 and StatoChiusura = 0 are also included. IncludiFattureNumerata
            // drops the Registrato = 1 requirement on the invoice types. Every purchase branch
            // also excludes TipoRiga 5.
            if (this.Entity.IncludiDDTDaFatturare)
            {
                if (Entity.IncludiFattureNumerata)
                {
                    if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                    {
                        textCommand = textCommand + "AND ((T.TipoDocumento = 3 AND T.SegueFattura = 1 AND T.StatoChiusura = 0) OR T.TipoDocumento IN (4,5,6)) ";
                    }
                    else
                    {
                        textCommand = textCommand + "AND ((T.TipoDocumento = 12 AND T.SegueFattura = 1 AND T.StatoChiusura = 0) OR T.TipoDocumento IN (13,14)) AND R.TipoRiga <> 5 ";
                    }
                }
                else
                {
                    if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                        textCommand = textCommand + "AND ((T.TipoDocumento = 3 AND T.SegueFattura = 1 AND T.StatoChiusura = 0) OR (T.TipoDocumento IN (4,5,6) AND T.Registrato = 1)) ";
                    else
                        textCommand = textCommand + "AND ((T.TipoDocumento = 12 AND T.SegueFattura = 1 AND T.StatoChiusura = 0) OR (T.TipoDocumento IN (13,14) AND T.Registrato = 1)) AND R.TipoRiga <> 5 ";
                }
            }
            else
            {
                if (this.Entity.IncludiFattureNumerata)
                {
                    if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                        textCommand = textCommand + "AND T.TipoDocumento IN (4,5,6) ";
                    else
                        textCommand = textCommand + "AND T.TipoDocumento IN (13,14) AND R.TipoRiga <> 5 ";
                }
                else
                {
                    if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                        textCommand = textCommand + "AND T.TipoDocumento IN (4,5,6) AND T.Registrato = 1 ";
                    else
                        textCommand = textCommand + "AND T.TipoDocumento IN (13,14) AND T.Registrato = 1 AND R.TipoRiga <> 5 ";
                }
            }

            // Sales documents must also have Emesso = 1, whichever branch above was taken.
            if (this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
                textCommand = textCommand + "AND T.Emesso = 1 ";

            #region Filtri

            // A zero value means no filter. Each condition adds its parameter here, and
            // LeggiScontrini reuses the same parameter names under the same conditions, so the two
            // sets of tests must stay identical.
            if (Entity.IdAnagrafica != 0)
            {
                textCommand = textCommand + "AND T.IdAnagrafica = @IdAnagrafica ";
                dataParameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
            }

            if (Entity.AgenteRiga != 0)
            {
                textCommand = textCommand + "AND AG.IdAnagrafica = @IdAnagraficaAgente ";
                dataParameters.Add(new DataParameter("@IdAnagraficaAgente", DataType.Int, Entity.AgenteRiga));
            }

            // Month and year bounds are checked separately. MeseDa 3, MeseA 5, AnnoDa Y and AnnoA
            // Y+1 select March to May of each of the two years, not a continuous span from March
            // of Y to May of Y+1.
            if (Entity.MeseDa != 0)
            {
                textCommand = textCommand + "AND MONTH(DataRegistrazione) >= @MeseDa ";
                dataParameters.Add(new DataParameter("@MeseDa", DataType.Int, Entity.MeseDa));
            }

            if (Entity.AnnoDa != 0)
            {
                textCommand = textCommand + "AND YEAR(DataRegistrazione) >= @AnnoDa ";
                dataParameters.Add(new DataParameter("@AnnoDa", DataType.Int, Entity.AnnoDa));
            }

            if (Entity.MeseA != 0)
            {
                textCommand = textCommand + "AND MONTH(DataRegistrazione) <= @MeseA ";
                dataParameters.Add(new DataParameter("@MeseA", DataType.Int, Entity.MeseA));
            }

            if (Entity.AnnoA != 0)
            {
                textCommand = textCommand + "AND YEAR(DataRegistrazione) <= @AnnoA ";
                dataParameters.Add(new DataParameter("@AnnoA", DataType.Int, Entity.AnnoA));
            }

            // ISNULL makes rows without an article code compare as '', and a blank Prodotto adds
            // no filter.
            if (!String.IsNullOrWhiteSpace(Entity.Prodotto))
            {
                textCommand = textCommand + "AND ISNULL(R.CodArt,'') = @Prodotto ";
                dataParameters.Add(new DataParameter("@Prodotto", DataType.String, Entity.Prodotto));
            }

            #endregion

            // The receipt SELECT is appended only for sales, matching the condition under which
            // LeggiCampiNCP added the receipt placeholder columns.
            if (Entity.IncludiScontrini && Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo)
            {
                textCommand = textCommand + " UNION ALL ";
                textCommand = textCommand + LeggiScontrini();
            }

            DataTable resultDataTable = new DataTable();
            // A single command runs both parts, so parameters added above also bind in the receipt
            // part.
            dataDB.ExecuteRead(resultDataTable, textCommand, dataParameters);

            // Both keys are added only when rows exist. With no rows, the result carries just an
            // Info message with code -1.
            if (resultDataTable.Rows.Count > 0)
            {
                resultEntity.Data.Add("DatiPivot", resultDataTable);
                resultEntity.Data.Add("CampiNCP", stringaCampiNCP);
            }
            else
            {
                resultEntity.MessageList.Add(new MessageItem("Non è stato trovato nessun dato per i filtri di ricerca impostati",
                                                             -1, MessageType.Info));
            }

            return resultEntity;
        }
        
        /// <summary>
        /// Predispone la selezione dei campi da leggersi sugli scontrini
        /// </summary>
        protected virtual string LeggiScontrini()
        {
            // Leggo la stringa dei campi NCP da selezionare
            string stringaCampiNCP = LeggiCampiNCPScontrini();

            // Builds the receipt SELECT that is appended with UNION ALL; it mirrors the sales
            // select list column for column. Returns and cancellations (Reso or Storno) negate
            // amounts. A receipt without a party (IDAnagrafica 0) shows "Corrispettivo". CONAI,
            // discounts and expenses are 0, so FatturatoLordo equals the net amount.
            string textCommand = 
                   "\r\n" +
                   "                    SELECT T.IdDoc, YEAR(DataRegistrazione) AS Anno,    \r\n" +
                   "                           CASE MONTH(DataRegistrazione) \r\n" +
                   "                             WHEN 1 THEN '''01 - Gennaio''' \r\n" +
                   "                             WHEN 2 THEN '''02 - Febbraio'''\r\n" +
                   "                             WHEN 3 THEN '''03 - Marzo'''\r\n" +
                   "                             WHEN 4 THEN '''04 - Aprile'''\r\n" +
                   "                             WHEN 5 THEN '''05 - Maggio'''\r\n" +
                   "                             WHEN 6 THEN '''06 - Giugno'''\r\n" +
                   "                             WHEN 7 THEN '''07 - Luglio'''\r\n" +
                   "                             WHEN 8 THEN '''08 - Agosto'''\r\n" +
                   "                             WHEN 9 THEN '''09 - Settembre'''\r\n" +
                   "                             WHEN 10 THEN '''10 - Ottobre'''\r\n" +
                   "                             WHEN 11 THEN '''11 - Novembre'''\r\n" +
                   "                             WHEN 12 THEN '''12 - Dicembre'''\r\n" +
                   "                          END AS Mese, \r\n" +
                   "                    CASE WHEN T.IDAnagrafica = 0 \r\n" +
                   "                        THEN 'Corrispettivo' \r\n" +
                   "                        ELSE  ISNULL(STDAnagrafiche.RagioneSociale,'') + ' (Id. ' + CAST(T.IDAnagrafica AS VarChar(10)) + ')' \r\n" +
                   "                    END AS RagioneSociale, \r\n" +
                   "                    ISNULL(R.CodArt,'') + '-' + ISNULL(MAGAnagraficaArticoli.Descrizione, '') AS CodArt, ISNULL(R.Descrizione,'') AS Descrizione, \r\n" +
                   "                    \r\n" +
                   "                    CASE \r\n" +
                   "                        WHEN  R.TipoRiga <> 4 THEN \r\n" +
                   "                            CASE WHEN (R.Reso = 1 OR R.Storno = 1) THEN \r\n" +
                   "                                    -1 * R.ImponibileNetto \r\n" +
                   "                                ELSE \r\n" +
                   "                                    R.ImponibileNetto   \r\n" +
                   "                            END \r\n" +
                   "                        ELSE \r\n" +
                   "                            0 \r\n" +
                   "                    END AS ImportoNettoRiga,\r\n" +
                   "                    \r\n" +
                   "                    0 AS ImportoCONAI,\r\n" +
                   "\r\n" +
                   "                    \r\n" +
                   "                    0 AS MaggiorazioniScontiRipartiti, 0 AS SpeseRipartite,  \r\n" +
                   "                    \r\n" +
                   "                    CASE \r\n" +
                   "                        WHEN (R.Reso = 1 OR R.Storno = 1) THEN \r\n" +
                   "                            -1 * ImponibileNetto \r\n" +
                   "                        ELSE \r\n" +
                   "                            ImponibileNetto \r\n" +
                   "                    END AS FatturatoLordo ,  \r\n" +
                   "                    \r\n" +
                   "                    CASE \r\n" +
                   "                        WHEN R.TipoRiga = 4 THEN \r\n" +
                   "                            CASE WHEN (R.Reso = 1 OR R.Storno = 1) THEN \r\n" +
                   "                                    -1 * R.ImponibileNetto \r\n" +
                   "                                ELSE \r\n" +
                   "                                    R.ImponibileNetto   \r\n" +
                   "                            END \r\n" +
                   "                    ELSE \r\n" +
                   "                        0 \r\n" +
                   "                    END AS Omaggi, \r\n" +
                   "\r\n" +
                   "                    CASE \r\n" +
                   "                        WHEN R.TipoRiga <> 4 THEN \r\n" +
                   "                            CASE \r\n" +
                   "                                WHEN (R.Reso = 1 OR R.Storno = 1) THEN \r\n" +
                   "                                    -1 * R.QtaBase \r\n" +
                   "                                ELSE R.QtaBase \r\n" +
                   "                            END \r\n" +
                   "                    ELSE 0 END AS QuantitaBase, \r\n" +
                   "\r\n" +
                   "                    CASE \r\n" +
                   "                        WHEN R.TipoRiga = 4 THEN \r\n" +
                   "                            CASE \r\n" +
                   "                                WHEN (R.Reso = 1 OR R.Storno = 1) THEN \r\n" +
                   "                                    -1 * R.QtaBase \r\n" +
                   "                                ELSE R.QtaBase \r\n" +
                   "                            END \r\n" +
                   "                    ELSE 0 END AS QuantitaBaseOmaggio, \r\n";

            // Blank placeholders under the same flag as the lot and variant columns of the
            // document query, keeping column positions aligned.
            if (Entity.ConsideraVarianti)
            {
                textCommand = textCommand +
                    "'' As CodLotto, '' As DescrizioneLotto, '' As CodMatricola, '' As DescrizioneMatricola, '' As Variante1, '' As Variante2, '' As Variante3, '' As Variante4, '' As Variante5, ";
            }

            // CodArea is always '' for receipts. The NCP text from LeggiCampiNCPScontrini already
            // ends with ", " when not empty.
            textCommand = textCommand +
                   "\r\n" +
                   "                    ISNULL(MAGAnagraficaArticoli.CodStat,'') + '-' + ISNULL(f.Descrizione, '') AS CodStat, (ISNULL(MAGAnagraficaArticoli.CodMerc,'') + '-' + ISNULL(e.Descrizione, '')) AS CodMerc, \r\n" +
                   "                    ISNULL(MAGAnagraficaArticoli.CodClasse,'') + '-' + ISNULL(b.Descrizione, '') AS CodClasse, \r\n" +
                   "                    ISNULL(MAGAnagraficaArticoli.CodNatura,'') + '-' + ISNULL(n.Descrizione, '') AS CodNatura, (ISNULL(MAGAnagraficaArticoli.CodFamiglia,'') + '-' + ISNULL(d.Descrizione, '')) AS CodFamiglia, \r\n" +
                   "                    '' AS CodArea," + stringaCampiNCP;

            // With no distributed expenses on receipts, MargineLordo repeats the MargineNetto
            // formula.
            textCommand = textCommand +
                   "CASE\r\n" +
                   "                        WHEN (R.Reso = 1 OR R.Storno = 1) THEN \r\n" +
                   "                            - 1 * (R.ImponibileNetto - (R.ValoreAcquistoVB * R.QtaBase)) \r\n" +
                   "                        ELSE \r\n" +
                   "                            (R.ImponibileNetto - (R.ValoreAcquistoVB * R.QtaBase)) \r\n" +
                   "                    END AS MargineNetto, \r\n" +
                   "\r\n" +
                   "                    CASE \r\n" +
                   "                        WHEN (R.Reso = 1 OR R.Storno = 1) THEN \r\n" +
                   "                            - 1 * (R.ImponibileNetto - (R.ValoreAcquistoVB * R.QtaBase)) \r\n" +
                   "                        ELSE \r\n" +
                   "                            (R.ImponibileNetto - (R.ValoreAcquistoVB * R.QtaBase)) \r\n" +
                   "                    END AS MargineLordo, \r\n" +
                   "\r\n" +
                   "                    (ISNULL(AC.CodCatCliente,'') + '-' + ISNULL(g.Descrizione, '')) AS Categoria, \r\n" +
                   "                    '' AS RagioneSocialeRiferimento, \r\n" +
                   "                    '' AS RagioneSocialeSpedizione ";

            // Party, customer and article joins are LEFT, so receipts without a party or known
            // article are kept. The missing party row then gives a NULL category, shown as "-".
            textCommand = textCommand + 
                            "FROM MAGScontriniRighe R\r\n" +
                            "                      INNER JOIN MAGScontriniTeste T on R.IDDoc = T.IDDoc \r\n" +
                            "                      LEFT JOIN STDAnagrafiche on T.IDAnagrafica = STDAnagrafiche.IdAnagrafica \r\n" +
                            "                      LEFT JOIN STDAnagraficaClienti AC on STDAnagrafiche.IDAnagrafica = AC.IdAnagrafica \r\n" +
                            "                      LEFT JOIN MAGAnagraficaArticoli on R.CodArt = MAGAnagraficaArticoli.CodArt ";
            textCommand = textCommand +       
                            "LEFT JOIN MAGClasseArticoli b ON MAGAnagraficaArticoli.CodClasse = b.CodClasse \r\n" +
                            "                     LEFT JOIN MAGCategorieMerceologiche e ON MAGAnagraficaArticoli.CodMerc = e.CodCatMerc \r\n" +
                            "                     LEFT JOIN MAGFamiglie d ON MAGAnagraficaArticoli.CodFamiglia = d.CodFamiglia \r\n" +
                            "                     LEFT JOIN MAGNaturaArticoli n ON MAGAnagraficaArticoli.CodNatura = n.CodNatura \r\n" +
                            "                     LEFT JOIN MAGCategorieStatistiche f ON MAGAnagraficaArticoli.CodStat = f.CodCatStat ";

            // LeggiDatiPivot calls this method only for sales, so in practice the customer
            // category table is chosen.
            string projectionCategorieCF = Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "STDCategorieClienti " : "STDCategorieFornitori ";
            string tabellaCategorie = this.Entity.TipoFamiglia == TipoFamigliaDocumento.CicloAttivo ? "CodCatCliente " : "CodCatFornitore";

            // Same TipoRiga set as the document query, and receipts with TipoPagamento 4 are left
            // out. No agent filter exists in this part.
            textCommand = textCommand +
                     "LEFT JOIN " + projectionCategorieCF + " g on AC." + tabellaCategorie + " = g." + tabellaCategorie + " \r\n" +
                     "                      WHERE R.TipoRiga IN (1,2,4,5,7,8) AND T.TipoPagamento <> 4 ";

            #region Filtri

            // The parameters are not added here. They come from the DataParameters of
            // LeggiDatiPivot, which adds each one under the same "not zero" or "not blank" test
            // used below.
            if (Entity.IdAnagrafica != 0)
            {
                textCommand = textCommand + "AND T.IdAnagrafica = @IdAnagrafica ";
            }

            if (Entity.MeseDa != 0)
            {
                textCommand = textCommand + "AND MONTH(DataRegistrazione) >= @MeseDa ";
            }

            if (Entity.AnnoDa != 0)
            {
                textCommand = textCommand + "AND YEAR(DataRegistrazione) >= @AnnoDa ";
            }

            if (Entity.MeseA != 0)
            {
                textCommand = textCommand + "AND MONTH(DataRegistrazione) <= @MeseA ";
            }

            if (Entity.AnnoA != 0)
            {
                textCommand = textCommand + "AND YEAR(DataRegistrazione) <= @AnnoA ";
            }

            if (!String.IsNullOrWhiteSpace(Entity.Prodotto))
            {
                textCommand = textCommand + "AND ISNULL(R.CodArt,'') = @Prodotto ";
            }

            #endregion

            // The returned text starts with a line break and ends after the last filter, ready to
            // follow " UNION ALL ".
            return textCommand;
        }
       
        #endregion
      
        #endregion
    }    
}
