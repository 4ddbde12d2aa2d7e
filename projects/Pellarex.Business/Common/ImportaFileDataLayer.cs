/*
 * Holds the state of one import and the entry points that read it. An Init overload stores the
 * file text or Excel stream, the schema and the counterpart; a Fill method then parses, validates
 * and files the rows into a FileDaImportareResult kept in mFileDaImportare. Text and XML go
 * through FillFile, which after parsing aggregates the accepted article rows in temp tables and
 * replaces RigheImportate with the aggregated detail rows. The Excel methods read the first
 * worksheet with EPPlus, map schema headers to column letters and parse row by row. The
 * CheckCongruenza methods work afterwards on the temp tables of the same instance, so the order
 * the code needs is Init, then a Fill method, then the checks.
 */
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using OfficeOpenXml;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Pellarex.Common
{
    public partial class ImportaFileDataLayer : DataLayerBase
    {
        /// <summary>
        /// Raw text for the text and XML imports; only the text Init overloads set it.
        /// </summary>
        string mFile;
        /// <summary>
        /// Chooses the branch in FillFile. The stream Init overloads force Xls, which FillFile's
        /// switch has no case for.
        /// </summary>
        TipoEstensioneFileImportazione mEstensione;
        /// <summary>
        /// Schema code, used to name the schema in the 'schema not found' messages.
        /// </summary>
        string mCodiceSchemaImportazione;
        /// <summary>
        /// Connection used by the scrap inserts and the temp table fills; several checks open a
        /// connection of their own instead.
        /// </summary>
        DataDB mDb;
        /// <summary>
        /// The mValore* fields are scratch out-targets for the parsers in
        /// ImpostaCampiPerImportazione; each call overwrites them, so they carry no meaning between
        /// calls.
        /// </summary>
        bool mValoreBool;
        decimal mValoreDecimal;
        int mValoreInt;
        short mValoreShort;
        DateTime mValoreDateTime;
        /// <summary>
        /// Counterpart used by client/supplier code decoding. The short Init overloads set
        /// mIdAnagrafica to -1, and FillFileListinoXLS decodes only when it is above zero.
        /// </summary>
        TipoAnagrafica mTipoAnagrafica;
        int mIdAnagrafica;
        /// <summary>
        /// Name of the production orders table joined by CheckCongruenzaDettagliPrelievoMateriali;
        /// set through SetOrdiniProduzioneTableName.
        /// </summary>
        string mOrdiniProduzioneTableName;
        /// <summary>
        /// Excel content for the FillFile*XLS methods; each of them opens its own ExcelPackage on
        /// it.
        /// </summary>
        MemoryStream mStreamFile;
        /// <summary>
        /// Only the first Init overload sets it; it switches on the barcode path and the leads
        /// exclusion in FillFile.
        /// </summary>
        TipoImportazione mTipoImportazione;
        SchemaImportazioneFile mSchemaImportazione;
        /// <summary>
        /// Result of the current import. Every Fill method replaces it at the start, and the
        /// congruence checks read the temp tables hanging from it.
        /// </summary>
        FileDaImportareResult mFileDaImportare;
        /// <summary>
        /// Source of the year for lot and serial lookups; a null date falls back to the application
        /// date.
        /// </summary>
        DateTime mDataImportazione;

        #region Constructor
        /// <summary>
        /// Being protected, the constructor is reached only through derived data layers. The
        /// connection created here is created again by every Init.
        /// </summary>
        protected ImportaFileDataLayer(string itemName) : base(itemName)
        {
            mDb = DataDBFactory.DBCreate();
        }
        #endregion

        #region Method
        /// <summary>
        /// Entry point for text and XML files, where the order of steps matters. The schema and
        /// empty-file checks return early, before any temp table exists. The scrap tables are
        /// created before parsing because rejected rows are inserted as they are met. The
        /// aggregation runs after parsing because it stores RigheImportate and RigheNonLette.
        /// Barcode imports may proceed without a valid schema.
        /// </summary>
        public FileDaImportareResult FillFile<T>(TipologiaDocumento tipoDocumento) where T : RigaArticoloImportatoBase, new()
        {
            // Replacing the result first means a failed call still returns a fresh result that
            // holds only its own error.
            mFileDaImportare = new FileDaImportareResult();
            // check schema
            if (mTipoImportazione != TipoImportazione.ImportaArticoliBarCode && !mSchemaImportazione.IsValid)
            {
                mFileDaImportare.MessageList.Add(new MessageItem("Non si sono trovati schemi di importazione file con il codice {0}.", -1, MessageType.Error, mCodiceSchemaImportazione));
                return mFileDaImportare;
            }

            // Checked after the schema, so a missing schema is reported first; an empty file
            // creates no temp tables.
            if (string.IsNullOrWhiteSpace(mFile))
            {
                mFileDaImportare.MessageList.Add(new MessageItem("Il file fornito è vuoto.", -1, MessageType.Error));
                return mFileDaImportare;
            }

            // create temp table of scraps
            CreaTabelleAppoggio(mFileDaImportare);

            // An Xls extension matches no case here, so nothing is parsed and the aggregation
            // below runs on empty lists.
            switch (mEstensione)
            {
                case TipoEstensioneFileImportazione.Txt:
                    ImportaFileTxt<T>(mFileDaImportare, tipoDocumento);
                    break;
                case TipoEstensioneFileImportazione.Xml:
                    // The text is parsed straight from the string, so it is not decoded again.
                    // With the resolver cleared, external DTDs and entities named in the file are
                    // not fetched.
                    XmlTextReader reader = new XmlTextReader(new StringReader(mFile));
                    reader.XmlResolver = null;

                    XmlDocument xmlDoc = new XmlDocument();
                    // The catch covers both loading and ImportaFileXml, so an exception raised
                    // while importing the nodes, a database one included, is reported with the
                    // same structure message. The method then returns before the aggregation, and
                    // the rows already filed stay in the result.
                    try
                    {
                        xmlDoc.Load(reader);
                        ImportaFileXml<T>(mFileDaImportare, xmlDoc, tipoDocumento);
                    }
                    catch
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("La struttura del file non è corretta.", -1, MessageType.Error));
                        return mFileDaImportare;
                    }
                    break;
            }

            // Leads imports keep their per-row lists; every other import has RigheImportate
            // replaced by the aggregated detail rows.
            if (mTipoImportazione != TipoImportazione.ImportaGeneraleLeads)
            {
                RiempiTabelleArticoliImportazione<T>();
            }

            Refresh(mFileDaImportare.Scarti);

            return mFileDaImportare;
        }

        /// <summary>
        /// Turns the accepted rows into aggregated temp tables and reloads RigheImportate from
        /// them. Step 0 stages the raw rows; step 1 groups them by article; step 2 groups them with
        /// their lot, serial, variant and location details and resolves the ids; step 3 stores the
        /// rejected rows. All four tables are created here with the column layout of
        /// _TMPImportaArticoliDaFile, so every call starts from empty tables.
        /// </summary>
        void RiempiTabelleArticoliImportazione<T>() where T : RigaArticoloImportatoBase, new()
        {
            StringBuilder sql = new StringBuilder();

            sql.Clear();
            sql.Append("SELECT * ");
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            // WHERE 0 = 1 copies the columns of _TMPImportaArticoliDaFile into the new table
            // without any rows.
            sql.Append("FROM _TMPImportaArticoliDaFile WHERE 0 = 1");

            // This table only stages the raw rows and is not kept on the result.
            var ArticoliImportatiTempTable = CreateTempTable<T>("ArticoliImportatiTempTable", sql.ToString());

            // The grouped, detail and rejected tables are kept on the result, where
            // CheckEsistenzaArticoli and the congruence checks find them later.
            mFileDaImportare.DettagliImportatiTable = CreateTempTable<T>("ArticoliImportatiGroupTable", sql.ToString());
            mFileDaImportare.ArticoliImportatiTable = CreateTempTable<T>("ArticoliImportatiTable", sql.ToString());
            mFileDaImportare.ArticoliNonLettiTable = CreateTempTable<T>("ArticoliNonLettiTable", sql.ToString());

            // 0 - Riempimento delle tabelle temporanee articoli e delle righe non lette

            var righeImport = mFileDaImportare.RigheImportate.Cast<T>().ToList();
            // The accepted rows go to ExecuteUpdate together with the staging table's SELECT;
            // steps 1 and 2 then read that staging table.
            mDb.ExecuteUpdate(righeImport, "SELECT * FROM " + ArticoliImportatiTempTable.TableName);

            // 1 - Riempimento della tabella telemporanea degli articoli raggruppati 

            sql.Clear();
            // The step 1 columns leave out lot, serial, variant and location, so for inventory
            // schemas rows that differ only in those details merge here.
            sql.AppendFormat("INSERT INTO {0} ", mFileDaImportare.ArticoliImportatiTable.TableName);
            sql.Append("(IdRiga, TipoRiga, TipoArticolo, CodArt, Deposito, Descrizione, CodUnMis, ");
            sql.Append("Quantita, ValoreUnitario, PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ");
            sql.Append("Importo, ImportoSconto, UtilizzaScalaQta, ArticoloNonPresente, UserName, ItemName, ");
            sql.Append("AnnoDocumento, NumeroDocumento) "); 

            // Inventory schemas sum quantities across file rows: two rows for article A1 with
            // quantities 2 and 3 and otherwise equal values become one row with 5. ROW_NUMBER
            // restarts at 1 within each set of equal partition columns, so IdRiga no longer points
            // at a file row. Other schemas also group by IdRiga, so each file row stays a row of
            // its own.
            if (mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.InventarioXls)
            {
                sql.Append("SELECT IdRiga = ROW_NUMBER() OVER(PARTITION BY TipoRiga, TipoArticolo, CodArt, Deposito, Descrizione, CodUnMis, ValoreUnitario, PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, Importo, ImportoSconto  ORDER BY CodArt, Deposito), ");
            }
            else
            {
                sql.Append("SELECT IdRiga, ");
            }

            sql.Append("TipoRiga, TipoArticolo, CodArt, Deposito, Descrizione, CodUnMis, ");
            // Only the quantity is summed; every other listed column must be equal for rows to
            // merge.
            sql.Append("Quantita = SUM(Quantita), ValoreUnitario, PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ");
            sql.Append("Importo, ImportoSconto, UtilizzaScalaQta, ArticoloNonPresente, UserName, ItemName, ");
            sql.Append("AnnoDocumento, NumeroDocumento ");
            sql.AppendFormat("FROM {0} ", ArticoliImportatiTempTable.TableName);

            if (mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.InventarioXls)
            {
                sql.Append("GROUP BY TipoRiga, TipoArticolo, CodArt, Deposito, Descrizione, CodUnMis, ValoreUnitario, ");
            }
            else
            {
                sql.Append("GROUP BY IdRiga, TipoRiga, TipoArticolo, CodArt, Deposito, Descrizione, CodUnMis, ValoreUnitario, ");
            }            
            sql.Append("PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, Importo, ImportoSconto, UtilizzaScalaQta, ");
            sql.Append("ArticoloNonPresente, UserName, ItemName, AnnoDocumento, NumeroDocumento ");

            mDb.ExecuteCommand(sql.ToString());

            // 2 - Riempimento della tabella temporanea dei dettagli

            if (mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.InventarioXls)
            {
                RiempiTabellaDettagliImportazione(ArticoliImportatiTempTable, false);
                RiempiTabellaDettagliImportazione(ArticoliImportatiTempTable, true);
            }
            else
            {
                RiempiTabellaDettagliImportazione(ArticoliImportatiTempTable, false);
            }          

            // 3 - Riempimento della tabella temporanea delle righe non lette 

            var righeImportateSbagliate = mFileDaImportare.RigheNonLette.Cast<T>().ToList();
            // Rejected rows are stored as they are, without grouping.
            mDb.ExecuteUpdate(righeImportateSbagliate, "SELECT * FROM " + mFileDaImportare.ArticoliNonLettiTable.TableName);

            //Se non esiste l'articolo impongo la proprietà a true per segnalarlo

            sql.Clear();
            // Flags grouped rows whose article is absent from MAGAnagraficaArticoli. It touches
            // only ArticoliImportatiTable and runs after the detail table was filled, so the
            // detail rows keep the flag value they were inserted with.
            sql.AppendFormat("UPDATE {0} SET ArticoloNonPresente = 1 FROM {0} t LEFT JOIN MAGAnagraficaArticoli ON t.CodArt = MAGAnagraficaArticoli.CoDArt WHERE IsNull(MAGAnagraficaArticoli.CodArt , '') = ''", mFileDaImportare.ArticoliImportatiTable.TableName);
            mDb.ExecuteCommand(sql.ToString());

            // From here on RigheImportate holds the detail rows read back in IdRiga order, not the
            // parsed file rows; the congruence checks and the callers see this aggregated view.
            mFileDaImportare.RigheImportate.Clear();

            sql.Clear();
            sql.AppendFormat("SELECT * FROM {0} ORDER BY IdRiga", mFileDaImportare.DettagliImportatiTable.TableName);

            mFileDaImportare.RigheImportate = mDb.ExecuteRead<List<T>>(sql.ToString()).Cast<RigaImportataBase>().ToList();
            // Reloaded rows get the same State as freshly parsed ones.
            foreach (RigaImportataBase riga in mFileDaImportare.RigheImportate)
            {
                (riga as T).State = EntityState.Deleted;
            }
        }

        /// <summary>
        /// Inserts detail rows grouped from the staging table and resolves every detail description
        /// to its id, with 0 when nothing matches. Lots and serials match on article plus code,
        /// variants on the article's category for that position plus the description, and locations
        /// on the description plus a TipoCoordinata of 0 or of the axis number (1 for X up to 4 for
        /// W). Being virtual, it can be overridden by derived layers.
        /// </summary>
        protected virtual void RiempiTabellaDettagliImportazione(TempTable ArticoliImportatiTempTable, bool gestioneMatricole)
        {
            StringBuilder sql = new StringBuilder();

            sql.Clear();
            
            // One column list serves both inventory passes and the default pass; only the IdRiga
            // expression, the WHERE clause and the GROUP BY change.
            sql.AppendFormat("INSERT INTO {0} ", mFileDaImportare.DettagliImportatiTable.TableName);
            sql.Append("(IdRiga, TipoRiga, TipoArticolo, CodArt, Deposito, Descrizione, CodUnMis, ");
            sql.Append("Quantita, ValoreUnitario, PercentualeSconto1, PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ");
            sql.Append("Importo, ImportoSconto, UtilizzaScalaQta, ArticoloNonPresente, UserName, ItemName, ");
            sql.Append("Lotto, Matricola, Variante1, Variante2, Variante3, Variante4, Variante5, CoordinataX, CoordinataY, CoordinataZ, CoordinataW, ");
            sql.Append("IdLotto, IdMatricola, IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, ");
            sql.Append("DataScadenzaLotto, DataProduzioneLotto, DataScadenzaMatricola, DataProduzioneMatricola, ");
            sql.Append("AnnoDocumento, NumeroDocumento) ");

            if (mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.InventarioXls)
            {
                // Serial-managed articles keep their file IdRiga; the other articles are numbered
                // within each partition, as in step 1.
                if (gestioneMatricole)
                {
                    sql.Append("Select TTF.IdRiga, ");
                }
                else
                {
                    sql.Append("SELECT IdRiga = ROW_NUMBER() OVER(PARTITION BY TTF.TipoRiga, TTF.TipoArticolo, TTF.CodArt, TTF.Deposito, TTF.Descrizione, TTF.CodUnMis, TTF.ValoreUnitario, TTF.PercentualeSconto1, TTF.PercentualeSconto2, TTF.PercentualeSconto3, TTF.PercentualeSconto4, TTF.Importo, TTF.ImportoSconto  ORDER BY TTF.CodArt, TTF.Deposito), ");
                }
            }
            else
            {
                sql.Append("Select TTF.IdRiga, ");
            }

            sql.Append("TTF.TipoRiga, TTF.TipoArticolo, TTF.CodArt, TTF.Deposito, TTF.Descrizione, TTF.CodUnMis, ");
            sql.Append("Quantita = SUM(TTF.Quantita), TTF.ValoreUnitario, TTF.PercentualeSconto1, TTF.PercentualeSconto2, TTF.PercentualeSconto3, TTF.PercentualeSconto4, ");
            sql.Append("TTF.Importo, TTF.ImportoSconto, TTF.UtilizzaScalaQta, TTF.ArticoloNonPresente, TTF.UserName, TTF.ItemName, ");
            // Absent variant descriptions become '' so they group and compare as empty strings
            // rather than NULL.
            sql.Append("TTF.Lotto, TTF.Matricola, Variante1 = Isnull(TTF.Variante1, ''), Variante2 = Isnull(TTF.Variante2, ''), Variante3 = Isnull(TTF.Variante3, ''), Variante4 = Isnull(TTF.Variante4, ''), Variante5 = Isnull(TTF.Variante5, ''), TTF.CoordinataX, TTF.CoordinataY, TTF.CoordinataZ, TTF.CoordinataW, ");
            sql.Append("IdLotto = ISNULL(AL.IdLotto,0), IdMatricola = ISNULL(AM.IdMatricola,0), ");
            sql.Append("IdVariante1 = Isnull(V1.IdVariante, 0), ");
            sql.Append("IdVariante2 = Isnull(V2.IdVariante, 0), ");
            sql.Append("IdVariante3 = Isnull(V3.IdVariante, 0), ");
            sql.Append("IdVariante4 = Isnull(V4.IdVariante, 0), ");
            sql.Append("IdVariante5 = Isnull(V5.IdVariante, 0), ");
            sql.Append("IdCoordinataX = ISNULL(CX.IdCoordinata,0), ");
            sql.Append("IdCoordinataY = ISNULL(CY.IdCoordinata,0), ");
            sql.Append("IdCoordinataZ = ISNULL(CZ.IdCoordinata,0), ");
            sql.Append("IdCoordinataW = ISNULL(CW.IdCoordinata,0), ");
            sql.Append("TTF.DataScadenzaLotto, TTF.DataProduzioneLotto, TTF.DataScadenzaMatricola, TTF.DataProduzioneMatricola, ");
            sql.Append("TTF.AnnoDocumento, TTF.NumeroDocumento ");
            sql.AppendFormat("FROM {0} AS TTF ", ArticoliImportatiTempTable.TableName);
            // The article join supplies the variant categories and, in the inventory passes,
            // GestitoMatricole.
            sql.Append("LEFT OUTER JOIN MAGAnagraficaArticoli AA ON TTF.CodArt = AA.CodArt ");
            // Lots and serials match on article and code, so the same code under another article
            // does not resolve.
            sql.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ON TTF.CodArt = AL.CodArt AND TTF.Lotto = AL.CodLotto ");
            sql.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ON TTF.CodArt = AM.CodArt AND TTF.Matricola = AM.CodMatricola ");
            sql.Append("LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V1 ON AV.CodCategoriaVariante1 = V1.CodCategoriaVariante AND TTF.Variante1 = V1.Descrizione ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V2 ON AV.CodCategoriaVariante2 = V2.CodCategoriaVariante AND TTF.Variante2 = V2.Descrizione "); 
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V3 ON AV.CodCategoriaVariante3 = V3.CodCategoriaVariante AND TTF.Variante3 = V3.Descrizione ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V4 ON AV.CodCategoriaVariante4 = V4.CodCategoriaVariante AND TTF.Variante4 = V4.Descrizione ");
            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V5 ON AV.CodCategoriaVariante5 = V5.CodCategoriaVariante AND TTF.Variante5 = V5.Descrizione ");
            // Example: CoordinataY "B2" resolves to the id of a MAGCoordinate row described "B2"
            // with TipoCoordinata 0 or 2; with no such row IdCoordinataY is 0.
            sql.Append("LEFT OUTER JOIN MAGCoordinate CX ON TTF.CoordinataX = CX.Descrizione AND (CX.TipoCoordinata = 0 OR CX.TipoCoordinata = 1) ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CY ON TTF.CoordinataY = CY.Descrizione AND (CY.TipoCoordinata = 0 OR CY.TipoCoordinata = 2) ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CZ ON TTF.CoordinataZ = CZ.Descrizione AND (CZ.TipoCoordinata = 0 OR CZ.TipoCoordinata = 3) ");
            sql.Append("LEFT OUTER JOIN MAGCoordinate CW ON TTF.CoordinataW = CW.Descrizione AND (CW.TipoCoordinata = 0 OR CW.TipoCoordinata = 4) ");

            // The WHERE is an equality on a column from a LEFT JOIN, so rows whose article is
            // absent (NULL) fall out of both inventory passes.
            if (mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.InventarioXls)
            {
                if (gestioneMatricole)
                {
                    sql.Append("WHERE AA.GestitoMatricole = 1 ");
                    sql.Append("GROUP BY TTF.IdRiga, TTF.TipoRiga, AA.GestitoMatricole, ");
                }
                else
                {
                    sql.Append("WHERE AA.GestitoMatricole = 0 ");
                    sql.Append("GROUP BY TTF.TipoRiga, AA.GestitoMatricole, ");
                }
            }
            else
            {
                // Non-inventory schemas group by IdRiga, so file rows are never merged here.
                sql.Append("GROUP BY TTF.IdRiga, TTF.TipoRiga, ");
            }

            sql.Append("TTF.TipoArticolo, TTF.CodArt, TTF.Deposito, TTF.Descrizione, TTF.CodUnMis, TTF.ValoreUnitario, ");
            sql.Append("TTF.PercentualeSconto1, TTF.PercentualeSconto2, TTF.PercentualeSconto3, TTF.PercentualeSconto4, TTF.Importo, TTF.ImportoSconto, TTF.UtilizzaScalaQta, ");
            sql.Append("TTF.ArticoloNonPresente, TTF.UserName, TTF.ItemName, TTF.Lotto, TTF.Matricola, TTF.Variante1, TTF.Variante2, TTF.Variante3, TTF.Variante4, TTF.Variante5, TTF.CoordinataX, TTF.CoordinataY, TTF.CoordinataZ, TTF.CoordinataW, ");
            sql.Append("ISNULL(AL.IdLotto,0), ISNULL(AM.IdMatricola,0), Isnull(V1.IdVariante, 0), Isnull(V2.IdVariante, 0), Isnull(V3.IdVariante, 0), Isnull(V4.IdVariante, 0), Isnull(V5.IdVariante, 0), ");
            sql.Append("Isnull(V1.Descrizione, ''), Isnull(V2.Descrizione, ''), Isnull(V3.Descrizione, ''), Isnull(V4.Descrizione, ''), Isnull(V5.Descrizione, ''), ISNULL(CX.IdCoordinata,0), ISNULL(CY.IdCoordinata,0), ISNULL(CZ.IdCoordinata,0), ISNULL(CW.IdCoordinata,0), ");
            sql.Append("TTF.DataScadenzaLotto, TTF.DataProduzioneLotto, TTF.DataScadenzaMatricola, TTF.DataProduzioneMatricola , ");
            sql.Append("TTF.AnnoDocumento, TTF.NumeroDocumento ");

            mDb.ExecuteCommand(sql.ToString());
        }

        /// <summary>
        /// Price-list import through the text/XML path, with no document type.
        /// </summary>
        public FileDaImportareResult FillFileListino(TipoListino tipoListino)
        {
            return FillFile<RigaArticoloImportatoListini>(TipologiaDocumento.Nessuno);
        }

        /// <summary>
        /// Budget import in which the first four schema rows take their header names from the
        /// arguments.
        /// </summary>
        public FileDaImportareResult FillFileBudget(string CampoPrimoLivello, string DescrizionePrimoLivello, string CampoSecondoLivello, string DescrizioneSecondoLivello, int PartenzaRiga)
        {
            return FillFileBudgetXLS<RigaBudgetImportatoBase>(CampoPrimoLivello, DescrizionePrimoLivello, CampoSecondoLivello, DescrizioneSecondoLivello, PartenzaRiga);
        }

        /// <summary>
        /// Reads budget rows from the first worksheet starting at PartenzaRiga, without scrap
        /// tables or required-field checks. Column letters come from fixed letters for the month
        /// amount headers and from a search of row 1 for the others. The first row whose conversion
        /// leaves any message ends the import: its messages are added, and the rows read before it
        /// stay in RigheImportate.
        /// </summary>
        public FileDaImportareResult FillFileBudgetXLS<T>(string CampoPrimoLivello, string DescrizionePrimoLivello, string CampoSecondoLivello, string DescrizioneSecondoLivello, int PartenzaRiga) where T : RigaImportataBase, new()
        {
            mFileDaImportare = new FileDaImportareResult();

            using (ExcelPackage pck = new ExcelPackage(mStreamFile))
            {
                var book = pck.Workbook;

                if (book != null)
                {
                    var sheetlavoro = book.Worksheets.First();

                    if (sheetlavoro != null)
                    {
                        //elimino le righe vuote in fondo al foglio del file
                        sheetlavoro.TrimLastEmptyRows();
                        // A sheet left with no cells has a null Dimension and is reported as
                        // having no worksheet.
                        if (sheetlavoro.Dimension == null)
                        {
                            mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                            return mFileDaImportare;
                        }

                        // NomiCampi holds the header text for each schema row and NomiColonne the
                        // matching column letter, both in schema order, which is the order the row
                        // reader pairs them in.
                        List<string> NomiCampi = new List<string>();
                        List<string> NomiColonne = new List<string>();


                        foreach (SchemaImportazioneFileRighe item in mSchemaImportazione.Righe)
                        {
                            // NumeroRiga 1 to 4 take the caller's names, so the same schema can
                            // read sheets whose level headers differ; the other schema rows use
                            // their DescrizioneXls.
                            switch (item.NumeroRiga)
                            {
                                case 1:
                                    NomiCampi.Add(CampoPrimoLivello);
                                    break;

                                case 2:
                                    NomiCampi.Add(DescrizionePrimoLivello);
                                    break;

                                case 3:
                                    NomiCampi.Add(CampoSecondoLivello);
                                    break;

                                case 4:
                                    NomiCampi.Add(DescrizioneSecondoLivello);
                                    break;

                                default:
                                    // in caso di schemi nuovi inseriti su quelli di default
                                    NomiCampi.Add(item.DescrizioneXls);
                                    break;
                            }
                        }

                        // Last used row of the trimmed sheet; the loop below reads every row up to
                        // it, including blank rows in between.
                        int numberOfRows = sheetlavoro.Dimension.End.Row;
                        // Header names are searched only in row 1, from column 1 to the last used
                        // column.
                        var headers = sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column];

                        foreach (var nomeHeader in NomiCampi)
                        {
                            // The month amount headers and "Dic" map to fixed column letters and
                            // need not appear in row 1: "Gen Imp" always reads column F, whatever
                            // row 1 holds.
                            switch (nomeHeader)
                            {
                                case "Gen Imp":
                                    NomiColonne.Add("F");
                                    break;
                                case "Feb Imp":
                                    NomiColonne.Add("H");
                                    break;
                                case "Mar Imp":
                                    NomiColonne.Add("J");
                                    break;
                                case "Apr Imp":
                                    NomiColonne.Add("L");
                                    break;
                                case "Mag Imp":
                                    NomiColonne.Add("N");
                                    break;
                                case "Giu Imp":
                                    NomiColonne.Add("P");
                                    break;
                                case "Lug Imp":
                                    NomiColonne.Add("R");
                                    break;
                                case "Ago Imp":
                                    NomiColonne.Add("T");
                                    break;
                                case "Set Imp":
                                    NomiColonne.Add("V");
                                    break;
                                case "Ott Imp":
                                    NomiColonne.Add("X");
                                    break;
                                case "Nov Imp":
                                    NomiColonne.Add("Z");
                                    break;
                                case "Dic Imp":
                                    NomiColonne.Add("AB");
                                    break;
                                case "Dic":
                                    NomiColonne.Add("AA");
                                    break;

                                default:
                                    // Requires a row-1 cell with exactly this text, since First
                                    // throws when none matches. The letters of the address are
                                    // kept ("C1" gives "C", "AA1" gives "AA").
                                    NomiColonne.Add(new string(headers.First(h => (h.Value ?? string.Empty).Equals(nomeHeader)).Address.TakeWhile(c => char.IsLetter(c)).ToArray()));
                                    break;
                            }
                        }


                        // Row 1 is also kept on the result as one tab-joined string.
                        mFileDaImportare.HeaderFileXlsLeads = LeggiRigaXLS(sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column]);
                        mFileDaImportare.WorsheetDes = book.Worksheets[1].Name;

                        // PartenzaRiga is a 1-based sheet row.
                        for (int row = PartenzaRiga; row <= numberOfRows; row++)
                        {
                            RigaImportataBase rigaArticolo = null;

                            // Fields are read from the mapped column letters of this sheet row.
                            rigaArticolo = GetRigaImportataBudget<T>(NomiColonne, sheetlavoro.Cells, row);

                            // Any message ends the import here, not only an error; the row's
                            // message list is added to the result as a whole.
                            if (rigaArticolo.MessageList.Count > 0)
                            {
                                mFileDaImportare.MessageList.Add(rigaArticolo.MessageList);
                                return mFileDaImportare;
                            }

                            // Each row gets State Deleted and an IdRiga two below its sheet row,
                            // so with PartenzaRiga 3 the first row read has IdRiga 1.
                            rigaArticolo.State = EntityState.Deleted;

                            (rigaArticolo as RigaBudgetImportatoBase).IdRiga = row-2;

                            mFileDaImportare.RigheImportate.Add(rigaArticolo);
                        }
                    }
                    else
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                        return mFileDaImportare;
                    }
                }
                else
                {
                    mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                    return mFileDaImportare;
                }
            }

            return mFileDaImportare;
        }

        public FileDaImportareResult FillFileBudgetCdc(int partenzaRiga)
        {
            return FillFileBudgetCdcXLS<RigaBudgetCdcImportatoBase>(partenzaRiga);
        }

        public FileDaImportareResult FillFileBudgetEconomico(int partenzaRiga)
        {
            return FillFileBudgetEconomicoXLS<RigaBudgetEconomicoImportatoBase>(partenzaRiga);
        }


        /// <summary>
        /// Reads cost-centre budget rows from the first worksheet. Unlike FillFileBudgetXLS it
        /// neither trims trailing rows nor tests for an empty sheet, and every header must be
        /// present in row 1 before any row is read. The first row with any conversion message ends
        /// the import.
        /// </summary>
        public FileDaImportareResult FillFileBudgetCdcXLS<T>(int partenzaRiga) where T : RigaImportataBase, new()
        {
            mFileDaImportare = new FileDaImportareResult();

            using (ExcelPackage pck = new ExcelPackage(mStreamFile))
            {
                var book = pck.Workbook;

                if (book != null)
                {
                    var sheetlavoro = book.Worksheets.First();

                    if (sheetlavoro != null)
                    {
                        List<string> NomiCampi = new List<string>();
                        List<string> NomiColonne = new List<string>();


                        foreach (SchemaImportazioneFileRighe item in mSchemaImportazione.Righe)
                        {
                            // Cost-centre headers use Descrizione, not the DescrizioneXls used by
                            // most other Excel readers.
                            NomiCampi.Add(item.Descrizione);
                        }

                        int numberOfRows = sheetlavoro.Dimension.End.Row;
                        var headers = sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column];


                        // The header match uses the cell value's Equals with the name, so a header
                        // cell holding the number 2024 does not match the name "2024"; only a
                        // string cell with exactly the same text matches.
                        if (!NomiCampi.All(e => headers.Any(h => (h.Value != null) && h.Value.Equals(e.ToString()))))
                        {
                            mFileDaImportare.MessageList.Add(new MessageItem("Alcune colonne impostate nello schema non sono presenti nel file Excel", -1, MessageType.Error));
                            return mFileDaImportare;
                        }

                        foreach (var nomeHeader in NomiCampi)
                        {
                            // Column letters are kept in schema order, so the row parser can pair
                            // the n-th schema row with the n-th letter. All the letters of the
                            // address are taken, so "AA1" gives "AA".
                            NomiColonne.Add(new string(headers.First(h => (h.Value != null) && h.Value.Equals(nomeHeader)).Address.TakeWhile(c => char.IsLetter(c)).ToArray()));
                        }

                        mFileDaImportare.HeaderFileXlsLeads = LeggiRigaXLS(sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column]);

                        for (int row = partenzaRiga; row <= numberOfRows; row++)
                        {
                            RigaImportataBase rigaArticolo = null;

                            rigaArticolo = GetRigaImportataBudgetCdc<T>(NomiColonne, sheetlavoro.Cells, row);

                            // As in FillFileBudgetXLS, the first row with any message ends the
                            // import, and the rows read before it stay in the result.
                            if (rigaArticolo.MessageList.Count > 0)
                            {
                                mFileDaImportare.MessageList.Add(rigaArticolo.MessageList);
                                return mFileDaImportare;
                            }

                            rigaArticolo.State = EntityState.Deleted;

                            // IdRiga numbers the data rows from 1. With partenzaRiga 1 the sheet
                            // row is used as it is; otherwise one is subtracted, so partenzaRiga 2
                            // gives IdRiga 1 for sheet row 2.
                            if(partenzaRiga == 1)
                            {
                                ((RigaBudgetCdcImportatoBase)rigaArticolo).IdRiga = row;
                            }
                            else
                            {
                                ((RigaBudgetCdcImportatoBase)rigaArticolo).IdRiga = row-1;
                            }
                            

                            mFileDaImportare.RigheImportate.Add(rigaArticolo);
                        }
                    }
                    else
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                        return mFileDaImportare;
                    }
                }
                else
                {
                    mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                    return mFileDaImportare;
                }
            }

            return mFileDaImportare;
        }

        /// <summary>
        /// Same flow, header rule and IdRiga numbering as FillFileBudgetCdcXLS; rows are parsed by
        /// the same cell reader and typed as economic budget rows.
        /// </summary>
        public FileDaImportareResult FillFileBudgetEconomicoXLS<T>(int partenzaRiga) where T : RigaImportataBase, new()
        {
            mFileDaImportare = new FileDaImportareResult();

            using (ExcelPackage pck = new ExcelPackage(mStreamFile))
            {
                var book = pck.Workbook;

                if (book != null)
                {
                    var sheetlavoro = book.Worksheets.First();

                    if (sheetlavoro != null)
                    {
                        List<string> NomiCampi = new List<string>();
                        List<string> NomiColonne = new List<string>();


                        foreach (SchemaImportazioneFileRighe item in mSchemaImportazione.Righe)
                        {
                            NomiCampi.Add(item.Descrizione);
                        }

                        int numberOfRows = sheetlavoro.Dimension.End.Row;
                        var headers = sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column];


                        if (!NomiCampi.All(e => headers.Any(h => (h.Value != null) && h.Value.Equals(e.ToString()))))
                        {
                            mFileDaImportare.MessageList.Add(new MessageItem("Alcune colonne impostate nello schema non sono presenti nel file Excel", -1, MessageType.Error));
                            return mFileDaImportare;
                        }

                        foreach (var nomeHeader in NomiCampi)
                        {
                            NomiColonne.Add(new string(headers.First(h => (h.Value != null) && h.Value.Equals(nomeHeader)).Address.TakeWhile(c => char.IsLetter(c)).ToArray()));
                        }

                        mFileDaImportare.HeaderFileXlsLeads = LeggiRigaXLS(sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column]);

                        for (int row = partenzaRiga; row <= numberOfRows; row++)
                        {
                            RigaImportataBase rigaArticolo = null;

                            rigaArticolo = GetRigaImportataBudgetCdc<T>(NomiColonne, sheetlavoro.Cells, row);

                            if (rigaArticolo.MessageList.Count > 0)
                            {
                                mFileDaImportare.MessageList.Add(rigaArticolo.MessageList);
                                return mFileDaImportare;
                            }

                            rigaArticolo.State = EntityState.Deleted;

                            if (partenzaRiga == 1)
                            {
                                ((RigaBudgetEconomicoImportatoBase)rigaArticolo).IdRiga = row;
                            }
                            else
                            {
                                ((RigaBudgetEconomicoImportatoBase)rigaArticolo).IdRiga = row - 1;
                            }


                            mFileDaImportare.RigheImportate.Add(rigaArticolo);
                        }
                    }
                    else
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                        return mFileDaImportare;
                    }
                }
                else
                {
                    mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                    return mFileDaImportare;
                }
            }

            return mFileDaImportare;
        }

        public FileDaImportareResult FillFileLead()
        {
            return FillFileLeadsXLS<RigaLeadImportatoBase>();
        }

        /// <summary>
        /// Reads lead rows from row 2 to the last used row. Unlike the budget readers it validates
        /// required fields and files rejected rows in the scrap tables keyed by sheet row, but
        /// their messages are not copied into the result's own list. The schema must be present and
        /// valid.
        /// </summary>
        public FileDaImportareResult FillFileLeadsXLS<T>() where T : RigaImportataBase, new()
        {
            mFileDaImportare = new FileDaImportareResult();

            // check schema
            if (mSchemaImportazione == null || !mSchemaImportazione.IsValid)
            {
                mFileDaImportare.MessageList.Add(new MessageItem("Non si sono trovati schemi di importazione file con il codice {0}.", -1, MessageType.Error, mCodiceSchemaImportazione));
                return mFileDaImportare;
            }

            using (ExcelPackage pck = new ExcelPackage(mStreamFile))
            {
                var book = pck.Workbook;

                if (book != null)
                {
                    var sheetlavoro = book.Worksheets.First();

                    if (sheetlavoro != null)
                    {
                        sheetlavoro.TrimLastEmptyRows();
                        // A sheet left with no cells has a null Dimension and is reported as
                        // having no worksheet.
                        if (sheetlavoro.Dimension == null)
                        {
                            mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                            return mFileDaImportare;
                        }

                        // The scrap tables are created only once the sheet is known to have
                        // content; rejected rows need them.
                        CreaTabelleAppoggio(mFileDaImportare);

                        List<string> NomiCampi = new List<string>();
                        List<string> NomiColonne = new List<string>();
                        bool saltaRigaCorrente = false;


                        foreach (SchemaImportazioneFileRighe item in mSchemaImportazione.Righe)
                        {
                            NomiCampi.Add(item.DescrizioneXls);
                        }

                        int numberOfRows = sheetlavoro.Dimension.End.Row;
                        var headers = sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column];


                        // Every schema header must appear in row 1 before any row is read; one
                        // absent header ends the import with a single message.
                        if (!NomiCampi.All(e => headers.Any(h => (h.Value != null) && h.Value.Equals(e.ToString()))))
                        {
                            mFileDaImportare.MessageList.Add(new MessageItem("Alcune colonne impostate nello schema non sono presenti nel file Excel", -1, MessageType.Error));
                            return mFileDaImportare;
                        }

                        // The header search takes the first matching cell, so with duplicate
                        // header texts the leftmost column is used.
                        foreach (var nomeHeader in NomiCampi)
                        {
                             NomiColonne.Add(new string(headers.First(h => (h.Value != null) && h.Value.Equals(nomeHeader)).Address.TakeWhile(c => char.IsLetter(c)).ToArray()));
                        }

                        mFileDaImportare.HeaderFileXlsLeads = LeggiRigaXLS(sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column]);

                        // Row 1 is the header, so data starts at row 2, and IdRigaLeads is the
                        // sheet row number.
                        for (int row = 2; row <= numberOfRows;row++)
                        {
                            RigaImportataBase rigaLeads = null;

                            // These cells convert without a row number in their messages.
                            rigaLeads = GetRigaImportataLeads<T>(NomiColonne, sheetlavoro.Cells, row);

                            rigaLeads.State = EntityState.Deleted;

                            ((RigaLeadImportatoBase)rigaLeads).IdRigaLeads = row;
                            ((RigaLeadImportatoBase)rigaLeads).RigaExcel = LeggiRigaXLS(sheetlavoro.Cells[row,1,row,sheetlavoro.Dimension.End.Column]);

                            // CheckRigaFileXLS is called even for rows already rejected by
                            // conversion. It only ever turns the flag to true, so its
                            // required-field messages are added to the conversion messages.
                            saltaRigaCorrente = rigaLeads.MessageList.HasErrors || rigaLeads.MessageList.HasWarnings;
                            saltaRigaCorrente = CheckRigaFileXLS<RigaImportataBase>(rigaLeads, saltaRigaCorrente);

                            if (!saltaRigaCorrente)
                            {
                                mFileDaImportare.RigheImportate.Add(rigaLeads);
                                saltaRigaCorrente = false;
                            }
                            else 
                            {
                                mFileDaImportare.RigheNonLette.Add(rigaLeads);                            

                                // The sheet row number keys both scrap tables, and the saved text
                                // is the whole row joined by tabs.
                                InsertInTabellaMaster(LeggiRigaXLS(sheetlavoro.Cells[row, 1, row, sheetlavoro.Dimension.End.Column]), mFileDaImportare.Scarti.Master.TableName, row);

                                //qua ci devono essere tutti i messaggi
                                InsertErroriDaCheckRigaSlave(rigaLeads.MessageList, mFileDaImportare.Scarti.Slave.TableName, row);
                            }
                        }                    
                    }
                    else
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                        return mFileDaImportare;
                    }
                }
                else
                {
                    mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                    return mFileDaImportare;
                }
            }

            return mFileDaImportare;
        }

        /// <summary>
        /// Reads balance-schema rows from row 2, validates required fields and files rejected rows
        /// in the scrap tables, also copying their messages to the result. Here an empty sheet is
        /// detected by a null Dimension, without trimming trailing rows first.
        /// </summary>
        public FileDaImportareResult FillFileBilancioXLS()
        {
            mFileDaImportare = new FileDaImportareResult();

            using (ExcelPackage pck = new ExcelPackage(mStreamFile))
            {
                var book = pck.Workbook;

                if (book != null)
                {
                    var sheetlavoro = book.Worksheets.First();

                    if (sheetlavoro.Dimension != null)
                    {
                        CreaTabelleAppoggio(mFileDaImportare);

                        List<string> NomiCampi = new List<string>();
                        List<string> NomiColonne = new List<string>();
                        bool saltaRigaCorrente = false;

                        foreach (SchemaImportazioneFileRighe item in mSchemaImportazione.Righe)
                        {
                            NomiCampi.Add(item.DescrizioneXls);
                        }

                        int numberOfRows = sheetlavoro.Dimension.End.Row;

                        var headers = sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column];


                        if (!NomiCampi.All(e => headers.Any(h => (h.Value != null) && h.Value.Equals(e.ToString()))))
                        {
                            mFileDaImportare.MessageList.Add(new MessageItem("Alcune colonne impostate nello schema non sono presenti nel file Excel", -1, MessageType.Error));
                            return mFileDaImportare;
                        }

                        foreach (var nomeHeader in NomiCampi)
                        {
                            NomiColonne.Add(new string(headers.First(h => (h.Value != null) && h.Value.Equals(nomeHeader)).Address.TakeWhile(c => char.IsLetter(c)).ToArray()));
                        }

                        mFileDaImportare.HeaderFileXlsLeads = LeggiRigaXLS(sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column]);

                        for (int row = 2; row <= numberOfRows; row++)
                        {
                            RigaBilancioImportatoBase rigaBilancio = null;

                            rigaBilancio = GetRigaImportataSchemaBilancio<RigaBilancioImportatoBase>(NomiColonne, sheetlavoro.Cells, row);

                            rigaBilancio.State = EntityState.Deleted;

                            // IdRiga is the sheet row, so the row ids and the scrap entries agree.
                            rigaBilancio.IdRiga = row;

                            saltaRigaCorrente = rigaBilancio.MessageList.HasErrors || rigaBilancio.MessageList.HasWarnings;
                            // Required-field messages are added to any conversion messages, since
                            // the check also runs on rows already rejected.
                            saltaRigaCorrente = CheckRigaFileXLS<RigaImportataBase>(rigaBilancio, saltaRigaCorrente);

                            if (!saltaRigaCorrente)
                            {
                                mFileDaImportare.RigheImportate.Add(rigaBilancio);
                                saltaRigaCorrente = false;
                            }
                            else
                            {
                                mFileDaImportare.RigheNonLette.Add(rigaBilancio);

                                InsertInTabellaMaster(LeggiRigaXLS(sheetlavoro.Cells[row, 1, row, sheetlavoro.Dimension.End.Column]), mFileDaImportare.Scarti.Master.TableName, row);

                                //qua ci devono essere tutti i messaggi
                                InsertErroriDaCheckRigaSlave(rigaBilancio.MessageList, mFileDaImportare.Scarti.Slave.TableName, row);

                                // Unlike the leads import, the row's messages are also added to
                                // the result's list.
                                mFileDaImportare.MessageList.AddRange(rigaBilancio.MessageList);
                            }
                        }
                    }
                    else
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                        return mFileDaImportare;
                    }
                }
                else
                {
                    mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                    return mFileDaImportare;
                }
            }

            return mFileDaImportare;
        }

        /// <summary>
        /// Reads price-list rows from row 2 through staged checks, each run only while the row is
        /// still accepted: conversion messages, the all-empty test, client/supplier code decoding,
        /// required fields, then the code's allowed characters. A row therefore carries only the
        /// messages of its first failing stage.
        /// </summary>
        public FileDaImportareResult FillFileListinoXLS()
        {
            mFileDaImportare = new FileDaImportareResult();

            using (ExcelPackage pck = new ExcelPackage(mStreamFile))
            {
                var book = pck.Workbook;

                if (book != null)
                {
                    var sheetlavoro = book.Worksheets.First();

                    if (sheetlavoro != null)
                    {
                        CreaTabelleAppoggio(mFileDaImportare);

                        List<string> NomiCampi = new List<string>();
                        List<string> NomiColonne = new List<string>();
                        bool saltaRigaCorrente = false;


                        foreach (SchemaImportazioneFileRighe item in mSchemaImportazione.Righe)
                        {
                            NomiCampi.Add(item.DescrizioneXls);
                        }

                        int numberOfRows = sheetlavoro.Dimension.End.Row;
                        var headers = sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column];


                        if (!NomiCampi.All(e => headers.Any(h => ((h.Value != null) && h.Value.Equals(e.ToString())))))
                        {
                            mFileDaImportare.MessageList.Add(new MessageItem("Alcune colonne impostate nello schema non sono presenti nel file Excel", -1, MessageType.Error));
                            return mFileDaImportare;
                        }

                        foreach (var nomeHeader in NomiCampi)
                        {
                            NomiColonne.Add(new string(headers.First(h => (h.Value != null) && h.Value.Equals(nomeHeader)).Address.TakeWhile(c => char.IsLetter(c)).ToArray()));
                        }

                        mFileDaImportare.HeaderFileXlsLeads = LeggiRigaXLS(sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column]);

                        for (int row = 2; row <= numberOfRows; row++)
                        {
                            RigaArticoloImportatoListini rigaListino = null;

                            rigaListino = GetRigaImportataListino<RigaArticoloImportatoListini>(NomiColonne, sheetlavoro.Cells, row);

                            rigaListino.State = EntityState.Deleted;

                            // IdRiga is the sheet row.
                            rigaListino.IdRiga = row;

                            saltaRigaCorrente = rigaListino.MessageList.HasErrors || rigaListino.MessageList.HasWarnings;

                            if (!saltaRigaCorrente)
                            {
                                // A row with every schema field empty is rejected without a
                                // message, so it reaches the scrap master table with no slave
                                // entries.
                                saltaRigaCorrente = CheckRigaVuotaFileXLS<RigaImportataBase>(rigaListino, saltaRigaCorrente);
                            }

                            // Decoding needs a counterpart id above zero. The Init overloads
                            // without a counterpart set -1, so those imports keep the codes as
                            // read.
                            if (mSchemaImportazione.TipoDecodificaArticoli != TipoDecodificaProdottiFile.AnagraficaProdotti && mIdAnagrafica > 0 && !saltaRigaCorrente)
                            {
                                // The code as read is kept for the message below.
                                string articoloControparte = rigaListino.Field<string>("Codice");
                                rigaListino.Fields["Codice"] = LeggiArticoloFornitoreArticoloCliente(rigaListino.Field<string>("Codice"));

                                // A blank decoded code gives a Warning naming the code as read;
                                // any decoding type other than ProdottiClienti is reported as a
                                // supplier product.
                                if (string.IsNullOrWhiteSpace((string)rigaListino.Fields["Codice"]))
                                {
                                    string messaggio = "";

                                    if (mSchemaImportazione.TipoDecodificaArticoli == TipoDecodificaProdottiFile.ProdottiClienti)
                                    {
                                        messaggio = "Articolo " + articoloControparte + " non presente in Prodotti Clienti";
                                    }
                                    else
                                    {
                                        messaggio = "Articolo " + articoloControparte + " non presente in Prodotti Fornitori";
                                    }

                                    rigaListino.MessageList.Add(new MessageItem(messaggio, -1, MessageType.Warning));
                                    saltaRigaCorrente = true;
                                }
                            }

                            if (!saltaRigaCorrente)
                            {
                                // Required fields are checked after decoding, so a required Codice
                                // is judged on the decoded code.
                                saltaRigaCorrente = CheckRigaFileXLS<RigaImportataBase>(rigaListino, saltaRigaCorrente);
                            }

                            if (!saltaRigaCorrente)
                            {
                                // Runs after decoding, so it checks the internal code, not the one
                                // in the file.
                                saltaRigaCorrente = CheckCodiceArticolo<RigaImportataBase>(rigaListino, saltaRigaCorrente);
                            }

                            if (!saltaRigaCorrente)
                            {
                                mFileDaImportare.RigheImportate.Add(rigaListino);
                                saltaRigaCorrente = false;
                            }
                            else
                            {
                                mFileDaImportare.RigheNonLette.Add(rigaListino);

                                InsertInTabellaMaster(LeggiRigaXLS(sheetlavoro.Cells[row, 1, row, sheetlavoro.Dimension.End.Column]), mFileDaImportare.Scarti.Master.TableName, row);

                                //qua ci devono essere tutti i messaggi
                                InsertErroriDaCheckRigaSlave(rigaListino.MessageList, mFileDaImportare.Scarti.Slave.TableName, row);

                                mFileDaImportare.MessageList.AddRange(rigaListino.MessageList);
                            }
                        }
                    }
                    else
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                        return mFileDaImportare;
                    }
                }
                else
                {
                    mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                    return mFileDaImportare;
                }
            }

            return mFileDaImportare;
        }

        /// <summary>
        /// Reads inventory rows from row 2 and, after filing them, aggregates the accepted ones
        /// through RiempiTabelleArticoliImportazione, which sums quantities per article for
        /// InventarioXls schemas. Checks run in this order, each skipped once the row is rejected:
        /// conversion messages, not-stocked article, required fields, negative quantity.
        /// </summary>
        public FileDaImportareResult FillFileInventarioXLS()
        {
            mFileDaImportare = new FileDaImportareResult();

            using (ExcelPackage pck = new ExcelPackage(mStreamFile))
            {
                var book = pck.Workbook;

                if (book != null)
                {
                    var sheetlavoro = book.Worksheets.First();

                    if (sheetlavoro != null)
                    {
                        CreaTabelleAppoggio(mFileDaImportare);

                        List<string> NomiCampi = new List<string>();
                        List<string> NomiColonne = new List<string>();
                        bool saltaRigaCorrente = false;


                        foreach (SchemaImportazioneFileRighe item in mSchemaImportazione.Righe)
                        {
                            NomiCampi.Add(item.DescrizioneXls);
                        }

                        int numberOfRows = sheetlavoro.Dimension.End.Row;
                        var headers = sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column];


                        if (!NomiCampi.All(e => headers.Any(h => ((h.Value != null) && h.Value.Equals(e.ToString())))))
                        {
                            mFileDaImportare.MessageList.Add(new MessageItem("Alcune colonne impostate nello schema non sono presenti nel file Excel", -1, MessageType.Error));
                            return mFileDaImportare;
                        }

                        foreach (var nomeHeader in NomiCampi)
                        {
                            NomiColonne.Add(new string(headers.First(h => (h.Value != null) && h.Value.Equals(nomeHeader)).Address.TakeWhile(c => char.IsLetter(c)).ToArray()));
                        }

                        mFileDaImportare.HeaderFileXlsLeads = LeggiRigaXLS(sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column]);

                        for (int row = 2; row <= numberOfRows; row++)
                        {
                            RigaArticoloImportatoBase rigaInventario = null;

                            // Conversion messages from this reader carry the sheet row number.
                            rigaInventario = GetRigaImportataInventario<RigaArticoloImportatoBase>(NomiColonne, sheetlavoro.Cells, row);

                            rigaInventario.State = EntityState.Deleted;

                            rigaInventario.IdRiga = row;

                            saltaRigaCorrente = rigaInventario.MessageList.HasErrors || rigaInventario.MessageList.HasWarnings;

                            // Not-stocked articles are rejected before the required-field check,
                            // so such rows carry only the Info message.
                            saltaRigaCorrente = saltaRigaCorrente || CheckArticoloNoMagazzino(rigaInventario);

                            if (!saltaRigaCorrente)
                            {
                                saltaRigaCorrente = CheckRigaFileXLS<RigaImportataBase>(rigaInventario, saltaRigaCorrente);
                            }

                            // Negative quantities are checked last and only for rows still
                            // accepted.
                            saltaRigaCorrente = saltaRigaCorrente || CheckQuantitaNegativa(rigaInventario);

                            if (!saltaRigaCorrente)
                            {
                                mFileDaImportare.RigheImportate.Add(rigaInventario);
                                saltaRigaCorrente = false;
                            }
                            else
                            {
                                mFileDaImportare.RigheNonLette.Add(rigaInventario);

                                InsertInTabellaMaster(LeggiRigaXLS(sheetlavoro.Cells[row, 1, row, sheetlavoro.Dimension.End.Column]), mFileDaImportare.Scarti.Master.TableName, row);

                                //qua ci devono essere tutti i messaggi
                                InsertErroriDaCheckRigaSlave(rigaInventario.MessageList, mFileDaImportare.Scarti.Slave.TableName, row);

                                mFileDaImportare.MessageList.AddRange(rigaInventario.MessageList);
                            }
                        }

                        // After this call RigheImportate holds the aggregated detail rows, not the
                        // sheet rows.
                        RiempiTabelleArticoliImportazione<RigaArticoloImportatoBase>();
                    }
                    else
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                        return mFileDaImportare;
                    }
                }
                else
                {
                    mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                    return mFileDaImportare;
                }
            }

            return mFileDaImportare;
        }

        /// <summary>
        /// Reads material withdrawal rows from row 2 with conversion and required-field checks
        /// only, and files rejects in the scrap tables. The accepted rows are then aggregated
        /// through RiempiTabelleArticoliImportazione, whose tables
        /// CheckCongruenzaDettagliPrelievoMateriali reads later.
        /// </summary>
        public FileDaImportareResult FillFilePrelievoMaterialiXLS()
        {
            mFileDaImportare = new FileDaImportareResult();

            using (ExcelPackage pck = new ExcelPackage(mStreamFile))
            {
                var book = pck.Workbook;

                if (book != null)
                {
                    var sheetlavoro = book.Worksheets.First();

                    if (sheetlavoro != null)
                    {
                        CreaTabelleAppoggio(mFileDaImportare);

                        List<string> NomiCampi = new List<string>();
                        List<string> NomiColonne = new List<string>();
                        bool saltaRigaCorrente = false;


                        foreach (SchemaImportazioneFileRighe item in mSchemaImportazione.Righe)
                        {
                            NomiCampi.Add(item.DescrizioneXls);
                        }

                        int numberOfRows = sheetlavoro.Dimension.End.Row;
                        var headers = sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column];


                        if (!NomiCampi.All(e => headers.Any(h => ((h.Value != null) && h.Value.Equals(e.ToString())))))
                        {
                            mFileDaImportare.MessageList.Add(new MessageItem("Alcune colonne impostate nello schema non sono presenti nel file Excel", -1, MessageType.Error));
                            return mFileDaImportare;
                        }

                        foreach (var nomeHeader in NomiCampi)
                        {
                            NomiColonne.Add(new string(headers.First(h => (h.Value != null) && h.Value.Equals(nomeHeader)).Address.TakeWhile(c => char.IsLetter(c)).ToArray()));
                        }

                        mFileDaImportare.HeaderFileXlsLeads = LeggiRigaXLS(sheetlavoro.Cells[1, 1, 1, sheetlavoro.Dimension.End.Column]);

                        for (int row = 2; row <= numberOfRows; row++)
                        {
                            RigaArticoloImportatoPrelievoMateriali rigaInventario = null;

                            rigaInventario = GetRigaImportataInventario<RigaArticoloImportatoPrelievoMateriali>(NomiColonne, sheetlavoro.Cells, row);

                            rigaInventario.State = EntityState.Deleted;

                            rigaInventario.IdRiga = row;

                            saltaRigaCorrente = rigaInventario.MessageList.HasErrors || rigaInventario.MessageList.HasWarnings;
                            // The required-field check also runs on rows already rejected, adding
                            // its own messages.
                            saltaRigaCorrente = CheckRigaFileXLS<RigaImportataBase>(rigaInventario, saltaRigaCorrente);

                            if (!saltaRigaCorrente)
                            {
                                mFileDaImportare.RigheImportate.Add(rigaInventario);
                                saltaRigaCorrente = false;
                            }
                            else
                            {
                                mFileDaImportare.RigheNonLette.Add(rigaInventario);

                                InsertInTabellaMaster(LeggiRigaXLS(sheetlavoro.Cells[row, 1, row, sheetlavoro.Dimension.End.Column]), mFileDaImportare.Scarti.Master.TableName, row);

                                //qua ci devono essere tutti i messaggi
                                InsertErroriDaCheckRigaSlave(rigaInventario.MessageList, mFileDaImportare.Scarti.Slave.TableName, row);

                                mFileDaImportare.MessageList.AddRange(rigaInventario.MessageList);
                            }
                        }

                        // After this call RigheImportate holds the detail rows read back from the
                        // temp tables.
                        RiempiTabelleArticoliImportazione<RigaArticoloImportatoPrelievoMateriali>();
                    }
                    else
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                        return mFileDaImportare;
                    }
                }
                else
                {
                    mFileDaImportare.MessageList.Add(new MessageItem("Il File Excel non contiente nessun Foglio di Lavoro", -1, MessageType.Error));
                    return mFileDaImportare;
                }
            }

            return mFileDaImportare;
        }

        #endregion

        #region Private Methods        

        /// <summary>
        /// Joins the text of every cell in the range with a tab after each one, the last one
        /// included: cells "A1x" and "3" give "A1x\t3\t". Used for the header, for RigaExcel and
        /// for the scrap master text.
        /// </summary>
        private string LeggiRigaXLS(ExcelRangeBase riga)
        {
            StringBuilder stringrow = new StringBuilder();
            foreach (ExcelRangeBase cella in riga)
            {
                stringrow.Append(cella.GetValue<string>());
                stringrow.Append("\t");
            }

            return stringrow.ToString();
        }

        /// <summary>
        /// Rejects the row when its unit code has no row in MAGUnitaMisura, otherwise returns the
        /// incoming flag. It opens a connection of its own for the lookup, once for each row
        /// checked.
        /// </summary>
        private bool CheckUnitaMisuraRigaFile<T>(T rigaArticolo, string unitaMisura, bool saltaRigaCorrente) where T : RigaImportataBase, new()
        {
            bool rigaLetta = saltaRigaCorrente;
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            DataParameter dp = new DataParameter("@CodUnMis", DataType.String, unitaMisura);
            sql.Append("SELECT CodUnMis FROM MAGUnitaMisura WHERE CodUnMis = @CodUnMis");

            DataTable dt = new DataTable();
            db.ExecuteRead(dt, sql.ToString(), dp);

            if (dt.Rows.Count == 0)
            {
                rigaArticolo.MessageList.Add(new MessageItem("L'unità di misura {0} non è codificata", -1, MessageType.Error, unitaMisura));
                rigaLetta = true;
            }

            return rigaLetta;
        }

        
        /// <summary>
        /// Required-field check for the Excel readers. For each schema row marked Obbligatorio, a
        /// blank string, a zero number or the null date adds an error and rejects the row; zero
        /// counts as missing, so a required decimal column holding 0 is rejected. Int32 is not
        /// checked on prima nota rows or for TipoArticolo, and Int16 or Boolean columns are never
        /// checked. The flag only ever turns true, so a row rejected earlier stays rejected.
        /// </summary>
        private bool CheckRigaFileXLS<T>(T rigaLeads, bool saltaRigaCorrente) where T : RigaImportataBase, new()
        {
            var rigaLetta = saltaRigaCorrente;

            foreach (var schemaImportazione in mSchemaImportazione.Righe)
            {
                switch (schemaImportazione.DataType)
                {
                    case "System.String":
                        if (string.IsNullOrWhiteSpace(rigaLeads.Field<string>(schemaImportazione.Codice)) && schemaImportazione.Obbligatorio)
                        {
                            rigaLeads.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, MessageType.Error, schemaImportazione.Codice));
                            rigaLetta = true;
                        }
                        break;

                    case "System.Decimal":
                        if (rigaLeads.Field<decimal>(schemaImportazione.Codice) == decimal.Zero && schemaImportazione.Obbligatorio)
                        {
                            rigaLeads.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, MessageType.Error, schemaImportazione.Codice));
                            rigaLetta = true;
                        }
                        break;

                    case "System.Int32":
                        if (rigaLeads.GetType() != typeof(RigaPrimaNotaImportata) && (schemaImportazione.Codice != "TipoArticolo") && ((int)rigaLeads.Field<int>(schemaImportazione.Codice)) == 0 && schemaImportazione.Obbligatorio)
                        {
                            rigaLeads.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, MessageType.Error, schemaImportazione.Codice));
                            rigaLetta = true;
                        }
                        break;

                    case "System.DateTime":
                        if (DBHelper.IsNullDate(rigaLeads.Field<DateTime>(schemaImportazione.Codice)) && schemaImportazione.Obbligatorio)
                        {
                            rigaLeads.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, MessageType.Error, schemaImportazione.Codice));
                            rigaLetta = true;
                        }
                        break;
                }
            }

            return rigaLetta;
        }

        /// <summary>
        /// Blank codes pass; any other code must satisfy EntityHelper.CheckPrimaryKey, or an error
        /// naming the code is added.
        /// </summary>
        private bool CheckCodiceArticolo<T>(T rigaLeads, bool saltaRigaCorrente) where T : RigaImportataBase, new()
        {
            var rigaLetta = saltaRigaCorrente;
            var ArticoloProdotto = rigaLeads.Field<string>("Codice");

            if (!string.IsNullOrWhiteSpace(ArticoloProdotto)) 
            {
                if (!EntityHelper.CheckPrimaryKey(ArticoloProdotto))
                {
                    rigaLeads.MessageList.Add(new MessageItem("Il codice prodotto {0} contiene caratteri non ammessi", -1, MessageType.Error, ArticoloProdotto));
                    rigaLetta = true;
                }
            }
            return rigaLetta;
        }

       

        /// <summary>
        /// Counts the schema fields holding their empty value (blank string, zero number or null
        /// date) and rejects the row without a message when all of them are empty. Int16 and
        /// Boolean fields are never counted, so a schema with such a column never reaches the total
        /// and never treats a row as empty.
        /// </summary>
        private bool CheckRigaVuotaFileXLS<T>(T rigaLeads, bool saltaRigaCorrente) where T : RigaImportataBase, new()
        {
            var rigaLetta = saltaRigaCorrente;
            int contavuoti = 0;

            foreach (var schemaImportazione in mSchemaImportazione.Righe)
            {
                switch (schemaImportazione.DataType)
                {
                    case "System.String":
                        if (string.IsNullOrWhiteSpace(rigaLeads.Field<string>(schemaImportazione.Codice)))
                        {
                            contavuoti++;                           
                        }
                        break;

                    case "System.Decimal":
                        if (rigaLeads.Field<decimal>(schemaImportazione.Codice) == decimal.Zero)
                        {
                            contavuoti++;
                        }
                        break;

                    case "System.Int32":
                        if ((int)rigaLeads.Field<int>(schemaImportazione.Codice) == 0)
                        {
                            contavuoti++;
                        }
                        break;

                    case "System.DateTime":
                        if (DBHelper.IsNullDate(rigaLeads.Field<DateTime>(schemaImportazione.Codice)))
                        {
                            contavuoti++;
                        }
                        break;
                }
            }

            //se tutti i campi sono vuoti salto la riga
            if(contavuoti == mSchemaImportazione.Righe.Count)
            {
                rigaLetta = true;
            }

            return rigaLetta;
        }

        /// <summary>
        /// Validates a text, XML or tab-separated row against the schema and its family. For each
        /// schema row it applies required-value rules that depend on the family and on TipoRiga;
        /// then it checks that TipoRiga and TipoArticolo are allowed for the family and that a
        /// given unit of measure exists. The result only ever moves from false to true, so it can
        /// follow earlier checks, and every failing rule adds its own message.
        /// </summary>
        private bool CheckRigaFile<T>(T rigaArticolo, bool saltaRigaCorrente, bool daDecodificaProdottoClienteFornitore, string prodottoClienteFornitore, TipologiaDocumento tipoDocumento) where T : RigaImportataBase, new()
        {
            var rigaLetta = saltaRigaCorrente;

            foreach (var schemaImportazione in mSchemaImportazione.Righe)
            {
                switch (schemaImportazione.DataType)
                {
                    case "System.String":
                        // PartitaIva is never checked as required here.
                        if (schemaImportazione.Codice != "PartitaIva")
                        {
                            var campoDaVerificare = schemaImportazione.Codice;

                            // On warehouse rows the schema codes CodCommessa and CodSottocommessa
                            // are read from the Commessa and Sottocommessa fields, the same
                            // mapping ImpostaCampiPerImportazione applies when storing them.
                            if (schemaImportazione.Codice == "CodCommessa" && rigaArticolo is RigaArticoloImportatoMagazzino)
                            {
                                campoDaVerificare = "Commessa";
                            }

                            if (schemaImportazione.Codice == "CodSottocommessa" && rigaArticolo is RigaArticoloImportatoMagazzino)
                            {
                                campoDaVerificare = "Sottocommessa";
                            }

                            if (string.IsNullOrWhiteSpace(rigaArticolo.Field<string>(campoDaVerificare)) && schemaImportazione.Obbligatorio)
                            {
                                // In document and forecast families an empty required string only
                                // counts for article and processing lines, and for note lines that
                                // also lack a description; other line types may leave it empty.
                                if (mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.DocumentiXml ||
                                    mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.DocumentiXls ||
                                    mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.LavorazioniPrevisionaliXml ||
                                    mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.LavorazioniPrevisionaliXls)
                                {
                                    if (rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.Articolo
                                        || rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.Lavorazione
                                        || (rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.Nota && string.IsNullOrWhiteSpace(rigaArticolo.Field<string>("Descrizione"))))
                                    {
                                        // After a client/supplier decoding the empty field is the
                                        // decoded code, so the message names the code as read from
                                        // the file instead.
                                        if (daDecodificaProdottoClienteFornitore)
                                        {
                                            rigaArticolo.MessageList.Add(new MessageItem("Il prodotto {0} non è stato decodificato tramite i prodotti Clienti/Fornitori", -1, MessageType.Error, prodottoClienteFornitore));
                                        }
                                        else
                                        {
                                            rigaArticolo.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, MessageType.Error, campoDaVerificare));
                                        }                                        
                                        rigaLetta = true;
                                    }
                                }
                                else
                                {
                                    rigaArticolo.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, MessageType.Error, campoDaVerificare));
                                    rigaLetta = true;
                                }                                
                            }
                        }
                        break;
                    case "System.Decimal":
                        // Quantita rules: document and forecast families require it on article,
                        // processing and note lines; InventarioXls never requires it, so zero
                        // counts are accepted there; every other family requires a non-zero value
                        // when the field is marked.
                        if (schemaImportazione.Codice == "Quantita")
                        {
                            if (mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.DocumentiXml ||
                                    mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.DocumentiXls ||
                                    mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.LavorazioniPrevisionaliXml ||
                                    mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.LavorazioniPrevisionaliXls)
                            {
                                // Unlike the string rule above, note lines need a quantity
                                // whatever their description.
                                if ((rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.Articolo
                                        || rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.Lavorazione
                                        || rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") == TipoRigaDocumento.Nota)
                                        && rigaArticolo.Field<decimal>(schemaImportazione.Codice) == decimal.Zero
                                        && schemaImportazione.Obbligatorio)
                                {
                                    rigaArticolo.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, MessageType.Error, schemaImportazione.Codice));
                                    rigaLetta = true;
                                }
                            }
                            else if (mSchemaImportazione.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.InventarioXls)
                            {
                                if (rigaArticolo.Field<decimal>(schemaImportazione.Codice) == decimal.Zero && schemaImportazione.Obbligatorio)
                                {
                                    rigaArticolo.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, MessageType.Error, schemaImportazione.Codice));
                                    rigaLetta = true;
                                }
                            }                              
                        }
                        else if (schemaImportazione.Codice != "ScontoAValore")
                        {
                            if (rigaArticolo.Field<decimal>(schemaImportazione.Codice) == decimal.Zero && schemaImportazione.Obbligatorio)
                            {
                                rigaArticolo.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, MessageType.Error, schemaImportazione.Codice));
                                rigaLetta = true;
                            }
                        }
                        // On rows other than document rows, discount percentages must lie between
                        // 0 and 100 inclusive: 120 or -5 is an error, 100 passes.
                        if (rigaArticolo.GetType() != typeof(RigaArticoloImportatoDocumenti) && (schemaImportazione.Codice == "PercentualeSconto1" || schemaImportazione.Codice == "PercentualeSconto2" || schemaImportazione.Codice == "PercentualeSconto3" || schemaImportazione.Codice == "PercentualeSconto4") && (rigaArticolo.Field<decimal>(schemaImportazione.Codice) < decimal.Zero || rigaArticolo.Field<decimal>(schemaImportazione.Codice) > 100))
                        {
                            rigaArticolo.MessageList.Add(new MessageItem("Il campo {0} dev'essere compreso tra 0% e 100%.", -1, MessageType.Error, schemaImportazione.Codice));
                            rigaLetta = true;
                        }
                        break;

                    case "System.Int32":
                        // An Int32 zero counts as missing, except on prima nota rows and for
                        // TipoArticolo.
                        if (rigaArticolo.GetType() != typeof(RigaPrimaNotaImportata) && (schemaImportazione.Codice != "TipoArticolo") && ((int)rigaArticolo.Field<int>(schemaImportazione.Codice)) == 0 && schemaImportazione.Obbligatorio)
                        {
                            rigaArticolo.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, MessageType.Error, schemaImportazione.Codice));
                            rigaLetta = true;
                        }
                        break;

                    case "System.DateTime":
                        // A required date must differ from the null date.
                        if (DBHelper.IsNullDate(rigaArticolo.Field<DateTime>(schemaImportazione.Codice)) && schemaImportazione.Obbligatorio)
                        {
                            rigaArticolo.MessageList.Add(new MessageItem("Il campo {0} è un valore obbligatorio", -1, MessageType.Error, schemaImportazione.Codice));
                            rigaLetta = true;
                        }
                        break;
                }
            }

            // Allowed line types by family: documents accept Articolo, Nota, Omaggio, Lavorazione
            // and Scontrino; forecasts for a PrevisionaleTerzista document accept Articolo,
            // Omaggio, ProdottoFinito and Scontrino; other forecasts accept Articolo, Nota,
            // Omaggio, Lavorazione, Cespite and Scontrino.
            if (mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.DocumentiXml || mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.DocumentiXls)
            {
                if (rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.Articolo &&
                    rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.Nota &&
                    rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.Omaggio &&
                    rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.Lavorazione &&
                    rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.Scontrino)
                {
                    rigaArticolo.MessageList.Add(new MessageItem("Il Tipo Riga diverso da articolo, servizio, nota, omaggio o lavorazione non è previsto in questo contesto", -1, MessageType.Error));
                    rigaLetta = true;
                }
            }
            if (mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.LavorazioniPrevisionaliXml || mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.LavorazioniPrevisionaliXls)
            {
                if (tipoDocumento == TipologiaDocumento.PrevisionaleTerzista && rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.Articolo 
                    && rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.Omaggio 
                    && rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.ProdottoFinito 
                    && rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.Scontrino)
                {
                    rigaArticolo.MessageList.Add(new MessageItem("Il Tipo Riga diverso da materia prima, nota, prodotto finito o lavorazione non è previsto in questo contesto", -1, MessageType.Error));
                    rigaLetta = true;
                }
            }
            if (mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.LavorazioniPrevisionaliXml || mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.LavorazioniPrevisionaliXls)
            {
                if (tipoDocumento != TipologiaDocumento.PrevisionaleTerzista && rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.Articolo &&
                    rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.Nota &&
                    rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.Omaggio &&
                    rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.Lavorazione &&
                    rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.Cespite &&
                    rigaArticolo.Field<TipoRigaDocumento>("TipoRiga") != TipoRigaDocumento.Scontrino)
                {
                    rigaArticolo.MessageList.Add(new MessageItem("Il Tipo Riga diverso da articolo, servizio, cespite, nota, omaggio o lavorazione non è previsto in questo contesto", -1, MessageType.Error));
                    rigaLetta = true;
                }
            }
            // Default-family schemas accept only Articolo, Servizio and Lavorazione articles, and
            // only when the schema is valid; the field is read whether or not the schema lists it.
            if (mSchemaImportazione.IsValid && mSchemaImportazione.TipoFamiglia == TipoFamigliaSchemaImportazioneFile.Default)
            {
                if (rigaArticolo.Field<TipoArticolo>("TipoArticolo") != TipoArticolo.Articolo && rigaArticolo.Field<TipoArticolo>("TipoArticolo") != TipoArticolo.Servizio && rigaArticolo.Field<TipoArticolo>("TipoArticolo") != TipoArticolo.Lavorazione)
                {
                    rigaArticolo.MessageList.Add(new MessageItem("Il Tipo Articolo diverso da articolo, servizio o lavorazione non è previsto in questo contesto", -1, MessageType.Error));
                    rigaLetta = true;
                }
            }

            // The unit lookup runs for every family except InventarioTXT and only for a non-blank
            // unit, costing one query per row.
            if (mSchemaImportazione.TipoFamiglia != TipoFamigliaSchemaImportazioneFile.InventarioTXT)
            {
                if (!string.IsNullOrWhiteSpace(rigaArticolo.Field<string>("CodUnMis")))
                {
                    rigaLetta = CheckUnitaMisuraRigaFile<T>(rigaArticolo, rigaArticolo.Field<string>("CodUnMis"), rigaLetta);
                }
            }            

            return rigaLetta;
        }

        /// <summary>
        /// Maps a counterpart's product code to the internal article for client/supplier decoding,
        /// using mIdAnagrafica and mTipoAnagrafica from Init; for any other decoding type the code
        /// is returned unchanged. Callers treat a blank result as a failed decoding.
        /// </summary>
        private string LeggiArticoloFornitoreArticoloCliente(string prodotto)
        {
            switch (mSchemaImportazione.TipoDecodificaArticoli)
            {
                case TipoDecodificaProdottiFile.ProdottiClienti:
                case TipoDecodificaProdottiFile.ProdottiFornitori:
                    return AlbeTorCommon.GetCafCacProdotti(AlbeTor, prodotto, mIdAnagrafica, mTipoAnagrafica).Articolo;
                default:
                    return prodotto;
            }
        }

        /// <summary>
        /// Finds the article for a barcode in MAGArticoliBarCode and returns the first match's
        /// CodArt, or an empty string when nothing matches. It opens its own connection for each
        /// barcode.
        /// </summary>
        private string LeggiArticoloDaBarCode(string barCode)
        {
            string codArt = string.Empty;
            var dbM = DataDBFactory.DBCreate();
            DataTable dtCodArt = new DataTable();
            StringBuilder sql = new StringBuilder();
            // A -1 from the EAN-8 checksum sends the code on to the EAN-13 one; any other result
            // from either makes the query also accept the stored code without its last character.
            int check = UtilityGestionale.ChecksumEan8(barCode);

            if (check == -1)
            {
                //provo a vedere se è ean-13
                check = UtilityGestionale.ChecksumEan13(barCode);
            }

            DataParameters dpBarCode = new DataParameters();
            dpBarCode.Add(new DataParameter("BarCode", DataType.String, barCode));

            sql.Clear();
            sql.Append("SELECT CodArt, BarCodeType ");
            sql.Append("FROM MAGArticoliBarCode ");

            //nel caso in cui estraggo un EAN-8 o un EAN-13 ci metto anche LEFT(@BarCode, LEN(@BarCode) - 1)
            if (check != -1)
            {
                // Example: when the checksum gives a result for an 8-character code such as
                // "12345670", both "12345670" and "1234567" are looked up.
                sql.Append("WHERE TextCode = @BarCode OR TextCode = LEFT(@BarCode, LEN(@BarCode) - 1) ");
            }
            else
            {
                sql.Append("WHERE TextCode = @BarCode ");
            }

            dbM.ExecuteRead(dtCodArt, sql.ToString(), dpBarCode);

            // With several matches the first row returned is used; the query has no ORDER BY.
            if (dtCodArt.Rows.Count > 0)
            {
                codArt = DataTableHelper.GetField<string>(dtCodArt.Rows[0], "CodArt");
            }

            return codArt;
        }

        /// <summary>
        /// Converts one text value according to the schema DataType and stores it on the row: in
        /// Fields under the code or, for codes starting with NCP, as a new entry of CampiNCPRiga. A
        /// value that fails to convert leaves the field untouched and adds an error, prefixed
        /// "Riga: n -" when nrRiga is not zero. For numbers, booleans and dates, blank text stores
        /// the type's empty value (0, false or the null date). A DataType outside the listed types
        /// is ignored without a message.
        /// </summary>
        private void ImpostaCampiPerImportazione<T>(string codice, string valoreDaParsare, T riga, string dataType, int nrRiga = 0) where T : RigaImportataBase, new()
        {
            switch (dataType)
            {
                case "System.String":
                    {
                        // NCP strings skip the length check, and the literal <blank> stands for an
                        // empty value.
                        if(codice.StartsWith("NCP"))
                        {
                            //per i valori null li valorizzo in altro modo 
                            if (valoreDaParsare == "<blank>")
                            {
                                valoreDaParsare = "";
                            }
                            // NCP values are appended, not keyed, so a code repeated in the schema
                            // adds a second entry.
                            riga.CampiNCPRiga.Add(new CampiNCPRigaImportata() { NomeCampo = codice, TipoCampo = typeof(string).ToString(), ValoreCampo = valoreDaParsare });
                            break;
                        }

                        var campoDaVerificare = codice;

                        if (codice == "CodCommessa" && riga is RigaArticoloImportatoMagazzino)
                        {
                            campoDaVerificare = "Commessa";
                        }

                        if (codice == "CodSottocommessa" && riga is RigaArticoloImportatoMagazzino)
                        {
                            campoDaVerificare = "Sottocommessa";
                        }

                        // The limit comes from the string length attribute of the target field; a
                        // longer value is not truncated but rejected.
                        if (valoreDaParsare.Length <= EntityHelper.GetStringLenFromAttributeByFieldName(riga, campoDaVerificare))
                        {
                            riga.Fields[campoDaVerificare] = valoreDaParsare;
                        }
                        else
                        {
                            // The row number prefix appears only when the caller passed one, as
                            // the inventory readers do.
                            if (nrRiga != 0)
                            {
                                riga.MessageList.Add(new MessageItem("Riga: {0} - Tipo dato errato nel campo {1}, il dato presenta un numero troppo elevato di caratteri.", -1, MessageType.Error, nrRiga.ToString(), campoDaVerificare));
                            }
                            else
                            {
                                riga.MessageList.Add(new MessageItem("Tipo dato errato nel campo {0}, il dato presenta un numero troppo elevato di caratteri.", -1, MessageType.Error, campoDaVerificare));
                            }
                        }
                        break;
                    }
                case "System.Decimal":
                    {
                        // The separators come from the current culture's currency settings.
                        NumberFormatInfo formato = NumberFormatInfo.CurrentInfo;

                        //aggiustamento per i decimali per stabilire se il valore di default dei decimali è , oppure .
                        if (formato.CurrencyDecimalSeparator == "," && formato.CurrencyGroupSeparator == "." && valoreDaParsare.Contains("."))
                        {
                            valoreDaParsare = valoreDaParsare.Replace(".", ",");
                        }
                        if (formato.CurrencyDecimalSeparator == "." && formato.CurrencyGroupSeparator == "," && valoreDaParsare.Contains(","))
                        {
                            valoreDaParsare = valoreDaParsare.Replace(",", ".");
                        }

                        if (codice.StartsWith("NCP") && valoreDaParsare == "<blank>")
                        {
                            mValoreDecimal = 0;
                            riga.CampiNCPRiga.Add(new CampiNCPRigaImportata() { NomeCampo = codice, TipoCampo = typeof(decimal).ToString(), ValoreCampo = mValoreDecimal });
                        }
                        else if (!string.IsNullOrWhiteSpace(valoreDaParsare))
                        {                            
                            if (decimal.TryParse(valoreDaParsare, NumberStyles.Number, formato, out mValoreDecimal) == true)
                            {
                                if(codice.StartsWith("NCP"))
                                {
                                    riga.CampiNCPRiga.Add(new CampiNCPRigaImportata() { NomeCampo = codice, TipoCampo = typeof(decimal).ToString(), ValoreCampo = mValoreDecimal });
                                }
                                else
                                {
                                    riga.Fields[codice] = mValoreDecimal;
                                }
                            }
                            else
                            {
                                if (nrRiga != 0)
                                {
                                    riga.MessageList.Add(new MessageItem("Riga: {0} - Tipo dato errato nel campo {1}, il dato corretto è un decimale.", -1, MessageType.Error, nrRiga.ToString(), codice));
                                }
                                else
                                {
                                    riga.MessageList.Add(new MessageItem("Tipo dato errato nel campo {0}, il dato corretto è un decimale.", -1, MessageType.Error, codice));
                                }
                            }
                        }
                        else
                        {
                            // Blank or whitespace text stores 0 rather than leaving the field as
                            // it was.
                            mValoreDecimal = 0;
                            riga.Fields[codice] = mValoreDecimal;
                        }
                        break;
                    }

                case "System.Int32":
                    {
                        if (codice.StartsWith("NCP") && valoreDaParsare == "<blank>")
                        {
                            mValoreInt = 0;
                            riga.CampiNCPRiga.Add(new CampiNCPRigaImportata() { NomeCampo = codice, TipoCampo = typeof(int).ToString(), ValoreCampo = mValoreInt });
                        }
                        else if (!string.IsNullOrWhiteSpace(valoreDaParsare))
                        {                            
                            // A TipoArticolo value is accepted even when it does not parse:
                            // TryParse then leaves mValoreInt at 0, so "X" stores 0 without an
                            // error.
                            if (int.TryParse(valoreDaParsare, out mValoreInt) == true || codice == "TipoArticolo")
                            {
                                if (codice.StartsWith("NCP"))
                                {
                                    riga.CampiNCPRiga.Add(new CampiNCPRigaImportata() { NomeCampo = codice, TipoCampo = typeof(int).ToString(), ValoreCampo = mValoreInt });
                                }
                                else
                                {
                                    riga.Fields[codice] = mValoreInt;
                                }
                            }
                            else
                            {
                                if (nrRiga != 0)
                                {
                                    riga.MessageList.Add(new MessageItem("Riga: {0} - Tipo dato errato nel campo {1}, il dato corretto è un intero.", -1, MessageType.Error, nrRiga.ToString(), codice));
                                }
                                else
                                {
                                    riga.MessageList.Add(new MessageItem("Tipo dato errato nel campo {0}, il dato corretto è un intero.", -1, MessageType.Error, codice));
                                }
                            }
                        }
                        else
                        {
                            mValoreInt = 0;
                            riga.Fields[codice] = mValoreInt;
                        }
                        break;
                    }
                case "System.Int16":
                    {
                        if (codice.StartsWith("NCP") && valoreDaParsare == "<blank>")
                        {
                            mValoreShort = 0;
                            riga.CampiNCPRiga.Add(new CampiNCPRigaImportata() { NomeCampo = codice, TipoCampo = typeof(short).ToString(), ValoreCampo = mValoreShort });
                        }
                        else if (!string.IsNullOrWhiteSpace(valoreDaParsare))
                        {
                            // The same TipoArticolo exception as in the Int32 branch applies here.
                            if (short.TryParse(valoreDaParsare, out mValoreShort) == true || codice == "TipoArticolo")
                            {
                                if (codice.StartsWith("NCP"))
                                {
                                    riga.CampiNCPRiga.Add(new CampiNCPRigaImportata() { NomeCampo = codice, TipoCampo = typeof(short).ToString(), ValoreCampo = mValoreShort });
                                }
                                else
                                {
                                    riga.Fields[codice] = mValoreShort;
                                }
                            }
                            else
                            {
                                if (nrRiga != 0)
                                {
                                    riga.MessageList.Add(new MessageItem("Riga: {0} - Tipo dato errato nel campo {1}, il dato corretto è un intero.", -1, MessageType.Error, nrRiga.ToString(), codice));
                                }
                                else
                                {
                                    riga.MessageList.Add(new MessageItem("Tipo dato errato nel campo {0}, il dato corretto è un intero.", -1, MessageType.Error, codice));
                                }
                            }
                        }
                        else
                        {
                            mValoreShort = 0;
                            riga.Fields[codice] = mValoreShort;
                        }
                        break;
                    }
                case "System.Boolean":
                    {
                        if (codice.StartsWith("NCP") && valoreDaParsare == "<blank>")
                        {
                            mValoreBool = false;
                            riga.CampiNCPRiga.Add(new CampiNCPRigaImportata() { NomeCampo = codice, TipoCampo = typeof(bool).ToString(), ValoreCampo = mValoreBool });
                        }
                        else if (!string.IsNullOrWhiteSpace(valoreDaParsare))
                        {
                            // setValore records that "0" or "1" already gave the value, so
                            // bool.TryParse, which rejects those two strings, is not relied on for
                            // them.
                            bool setValore = false;

                            // "0" and "1" are accepted besides the boolean literals
                            if (valoreDaParsare == "0")
                            {
                                mValoreBool = false;
                                setValore = true;
                            }

                            if (valoreDaParsare == "1")
                            {
                                mValoreBool = true;
                                setValore = true;
                            }

                            // The literals go through bool.TryParse, which accepts "true" and
                            // "false" in any letter case; "yes" is an error.
                            if (setValore || bool.TryParse(valoreDaParsare, out mValoreBool) == true)
                            {
                                if (codice.StartsWith("NCP"))
                                {
                                    riga.CampiNCPRiga.Add(new CampiNCPRigaImportata() { NomeCampo = codice, TipoCampo = typeof(bool).ToString(), ValoreCampo = mValoreBool });
                                }
                                else
                                {
                                    riga.Fields[codice] = mValoreBool;
                                }
                            }
                            else
                            {
                                if (nrRiga != 0)
                                {
                                    riga.MessageList.Add(new MessageItem("Riga: {0} - Tipo dato errato nel campo {1}, il dato corretto è un booleano.", -1, MessageType.Error, nrRiga.ToString(), codice));
                                }
                                else
                                {
                                    riga.MessageList.Add(new MessageItem("Tipo dato errato nel campo {0}, il dato corretto è un booleano.", -1, MessageType.Error, codice));
                                }
                            }
                        }
                        else
                        {
                            // Blank text stores false.
                            mValoreBool = false;
                            riga.Fields[codice] = mValoreBool;
                        }
                        break;
                    }

                case "System.DateTime":
                    {
                        if (codice.StartsWith("NCP") && valoreDaParsare == "<blank>")
                        {
                            mValoreDateTime = DBHelper.NullDateValue;
                            riga.CampiNCPRiga.Add(new CampiNCPRigaImportata() { NomeCampo = codice, TipoCampo = typeof(DateTime).ToString(), ValoreCampo = mValoreDateTime });
                        }
                        else if (!string.IsNullOrWhiteSpace(valoreDaParsare))
                        {
                            // Dates parse with the invariant culture and must also fall within the
                            // bounds coded here; a parsed value outside them is reported like text
                            // that does not parse.
                            if (DateTime.TryParse(valoreDaParsare, CultureInfo.InvariantCulture, DateTimeStyles.None, out mValoreDateTime) == true && mValoreDateTime >= new DateTime(1900, 01, 01) && mValoreDateTime <= new DateTime(9999, 12, 31))
                            {
                                if (codice.StartsWith("NCP"))
                                {
                                    riga.CampiNCPRiga.Add(new CampiNCPRigaImportata() { NomeCampo = codice, TipoCampo = typeof(DateTime).ToString(), ValoreCampo = mValoreDateTime });
                                }
                                else
                                {
                                    riga.Fields[codice] = mValoreDateTime;
                                }
                            }
                            else
                            {
                                if (nrRiga != 0)
                                {
                                    riga.MessageList.Add(new MessageItem("Riga: {0} - Tipo dato errato nel campo {1}, il dato corretto è una data.", -1, MessageType.Error, nrRiga.ToString(), codice));
                                }
                                else
                                {
                                    riga.MessageList.Add(new MessageItem("Tipo dato errato nel campo {0}, il dato corretto è una data.", -1, MessageType.Error, codice));
                                }
                                mValoreDateTime = DBHelper.NullDateValue;
                                if (string.IsNullOrWhiteSpace(valoreDaParsare))
                                {
                                    riga.Fields[codice] = mValoreDateTime;
                                }
                            }
                        }
                        else
                        {
                            // Blank text stores DBHelper.NullDateValue, which the required-field
                            // checks treat as missing.
                            mValoreDateTime = DBHelper.NullDateValue;
                            riga.Fields[codice] = mValoreDateTime;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Maps the letters A, C, F and R, in any case, to the counterpart type, so "c" gives
        /// Cliente. Any other text adds an error and leaves TipoAnagrafica as it was.
        /// </summary>
        private void ImpostaCampoTipoAnagraficaPerImportazione(string tipoAnagrafica, RigaPrimaNotaImportata riga)
        {
            switch (tipoAnagrafica.ToUpper())
            {
                case "A":
                    riga.TipoAnagrafica = TipoAnagraficaOperativa.Amministrativa;
                    break;
                case "C":
                    riga.TipoAnagrafica = TipoAnagraficaOperativa.Cliente;
                    break;
                case "F":
                    riga.TipoAnagrafica = TipoAnagraficaOperativa.Fornitore;
                    break;
                case "R":
                    riga.TipoAnagrafica = TipoAnagraficaOperativa.Ritenuta;
                    break;
                default:
                    riga.MessageList.Add(new MessageItem("Tipo dato errato nel campo TipoAnagrafica, il dato deve valere A, C, F o R.", -1, MessageType.Error));
                    break;
            }
        }

        /// <summary>
        /// Resolves the counterpart id from the VAT number among counterparts of the given type; an
        /// id of 0 adds an error and leaves IdAnagrafica at 0.
        /// </summary>
        private void ImpostaCampoPartitaIvaImportazione(string partitaIva, TipoAnagraficaOperativa tipoAnagrafica, RigaPrimaNotaImportata riga)
        {
            PartitaIvaResult pi = AlbeTorCommon.GetPartitaIvaResult(AlbeTor, partitaIva, tipoAnagrafica);
            riga.IdAnagrafica = pi.IdAnagrafica;

            if (riga.IdAnagrafica == 0)
            {
                riga.MessageList.Add(new MessageItem("Tipo dato errato nel campo PartitaIva o valore non associato ad alcuna controparte. ", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Resolves ids for the detail values already stored on the row: lots and serials through
        /// AlbeTorCommon, variants and locations through direct queries. Schema rows are visited in
        /// order, and only those whose position exists in valoriSingolaRiga are handled. An
        /// unmatched variant or location leaves its id field as it was.
        /// </summary>
        private void ImpostaIdDettagli<T>(T riga, string[] valoriSingolaRiga) where T : RigaImportataBase, new()
        {
            DataTable dt = new DataTable();
            // One connection is opened per call and reused for every query made for the row.
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            DataParameters dp = new DataParameters();

            int contaCampo = 0;

            foreach (var campo in mSchemaImportazione.Righe)
            {
                // The position guard only checks that the line had this many values; the value
                // used is the one already stored in Fields.
                if (contaCampo < valoriSingolaRiga.Length)
                {
                    switch (campo.Codice)
                    {
                        case "Lotto":
                            // Lots and serials are looked up by article, code and year; the year
                            // is that of mDataImportazione, or of the application date when the
                            // import date is the null date.
                            var contrLotto = AlbeTorCommon.GetAnagraficaLotto(AlbeTor, ((string)riga.Fields["CodArt"]),
                                ((string)riga.Fields[campo.Codice]), DBHelper.IsNullDate(mDataImportazione) ? UserContext.Current.DataApplicazione.Year : mDataImportazione.Year);
                            // The id is stored whatever the lookup returns.
                            riga.Fields["IdLotto"] = contrLotto.IdLotto;
                            break;
                        case "Matricola":
                            var contrMatricola = AlbeTorCommon.GetAnagraficaMatricola(AlbeTor, ((string)riga.Fields["CodArt"]),
                                ((string)riga.Fields[campo.Codice]), DBHelper.IsNullDate(mDataImportazione) ? UserContext.Current.DataApplicazione.Year : mDataImportazione.Year);
                            riga.Fields["IdMatricola"] = contrMatricola.IdMatricola;
                            break;
                        case "Variante1":
                            // Each variant position uses the article's category for that position,
                            // so a description that exists only under another category does not
                            // match.
                            dt = new DataTable();
                            dp = new DataParameters();
                            dp.Add(new DataParameter("CodArt", DataType.String, ((string)riga.Fields["CodArt"])));
                            dp.Add(new DataParameter("DescrizioneVariante", DataType.String, ((string)riga.Fields[campo.Codice])));
                            sql.Clear();
                            sql.Append("SELECT V.IdVariante ");
                            sql.Append("FROM MAGAnagraficaArticoli AA ");
                            sql.Append("LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
                            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V ON AV.CodCategoriaVariante1 = V.CodCategoriaVariante ");
                            sql.Append("WHERE AA.CodArt = @CodArt AND V.Descrizione = @DescrizioneVariante ");                            

                            db.ExecuteRead(dt, sql.ToString(), dp);
                            
                            // With no row the id field keeps its value; with several rows the
                            // first one is used.
                            if (dt.Rows.Count > 0)
                            {
                                riga.Fields["IdVariante1"] = DataTableHelper.GetField<int>(dt.Rows[0], "IdVariante");
                            }
                            break;
                        case "Variante2":
                            dt = new DataTable();
                            dp = new DataParameters();
                            dp.Add(new DataParameter("CodArt", DataType.String, ((string)riga.Fields["CodArt"])));
                            dp.Add(new DataParameter("DescrizioneVariante", DataType.String, ((string)riga.Fields[campo.Codice])));
                            sql.Clear();
                            sql.Append("SELECT V.IdVariante ");
                            sql.Append("FROM MAGAnagraficaArticoli AA ");
                            sql.Append("LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
                            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V ON AV.CodCategoriaVariante2 = V.CodCategoriaVariante ");
                            sql.Append("WHERE AA.CodArt = @CodArt AND V.Descrizione = @DescrizioneVariante ");

                            db.ExecuteRead(dt, sql.ToString(), dp);

                            if (dt.Rows.Count > 0)
                            {
                                riga.Fields["IdVariante2"] = DataTableHelper.GetField<int>(dt.Rows[0], "IdVariante");
                            }
                            break;
                        case "Variante3":
                            dt = new DataTable();
                            dp = new DataParameters();
                            dp.Add(new DataParameter("CodArt", DataType.String, ((string)riga.Fields["CodArt"])));
                            dp.Add(new DataParameter("DescrizioneVariante", DataType.String, ((string)riga.Fields[campo.Codice])));
                            sql.Clear();
                            sql.Append("SELECT V.IdVariante ");
                            sql.Append("FROM MAGAnagraficaArticoli AA ");
                            sql.Append("LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
                            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V ON AV.CodCategoriaVariante3 = V.CodCategoriaVariante ");
                            sql.Append("WHERE AA.CodArt = @CodArt AND V.Descrizione = @DescrizioneVariante ");

                            db.ExecuteRead(dt, sql.ToString(), dp);

                            if (dt.Rows.Count > 0)
                            {
                                riga.Fields["IdVariante3"] = DataTableHelper.GetField<int>(dt.Rows[0], "IdVariante");
                            }
                            break;
                        case "Variante4":
                            dt = new DataTable();
                            dp = new DataParameters();
                            dp.Add(new DataParameter("CodArt", DataType.String, ((string)riga.Fields["CodArt"])));
                            dp.Add(new DataParameter("DescrizioneVariante", DataType.String, ((string)riga.Fields[campo.Codice])));
                            sql.Clear();
                            sql.Append("SELECT V.IdVariante ");
                            sql.Append("FROM MAGAnagraficaArticoli AA ");
                            sql.Append("LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
                            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V ON AV.CodCategoriaVariante4 = V.CodCategoriaVariante ");
                            sql.Append("WHERE AA.CodArt = @CodArt AND V.Descrizione = @DescrizioneVariante ");

                            db.ExecuteRead(dt, sql.ToString(), dp);

                            if (dt.Rows.Count > 0)
                            {
                                riga.Fields["IdVariante4"] = DataTableHelper.GetField<int>(dt.Rows[0], "IdVariante");
                            }
                            break;
                        case "Variante5":
                            dt = new DataTable();
                            dp = new DataParameters();
                            dp.Add(new DataParameter("CodArt", DataType.String, ((string)riga.Fields["CodArt"])));
                            dp.Add(new DataParameter("DescrizioneVariante", DataType.String, ((string)riga.Fields[campo.Codice])));
                            sql.Clear();
                            sql.Append("SELECT V.IdVariante ");
                            sql.Append("FROM MAGAnagraficaArticoli AA ");
                            sql.Append("LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
                            sql.Append("LEFT OUTER JOIN MAGVariantiRighe V ON AV.CodCategoriaVariante5 = V.CodCategoriaVariante ");
                            sql.Append("WHERE AA.CodArt = @CodArt AND V.Descrizione = @DescrizioneVariante ");

                            db.ExecuteRead(dt, sql.ToString(), dp);

                            if (dt.Rows.Count > 0)
                            {
                                riga.Fields["IdVariante5"] = DataTableHelper.GetField<int>(dt.Rows[0], "IdVariante");
                            }
                            break;
                        case "CoordinataX":
                            dt = new DataTable();
                            dp = new DataParameters();                            
                            dp.Add(new DataParameter("Coordinata", DataType.String, ((string)riga.Fields[campo.Codice])));
                            sql.Clear();
                            // A location row with TipoCoordinata 0 matches every axis, while the
                            // axis number (1 here, for X) matches only its own axis; the other
                            // three axes use 2, 3 and 4.
                            sql.Append("SELECT IdCoordinata FROM MAGCoordinate WHERE Descrizione = @Coordinata AND (TipoCoordinata = 0 OR TipoCoordinata = 1) ");

                            db.ExecuteRead(dt, sql.ToString(), dp);
                            if (dt.Rows.Count > 0)
                            {
                                riga.Fields["IdCoordinataX"] = DataTableHelper.GetField<int>(dt.Rows[0], "IdCoordinata");
                            }
                            break;
                        case "CoordinataY":
                            dt = new DataTable();
                            dp = new DataParameters();
                            dp.Add(new DataParameter("Coordinata", DataType.String, ((string)riga.Fields[campo.Codice])));
                            sql.Clear();
                            sql.Append("SELECT IdCoordinata FROM MAGCoordinate WHERE Descrizione = @Coordinata AND (TipoCoordinata = 0 OR TipoCoordinata = 2) ");

                            db.ExecuteRead(dt, sql.ToString(), dp);
                            if (dt.Rows.Count > 0)
                            {
                                riga.Fields["IdCoordinataY"] = DataTableHelper.GetField<int>(dt.Rows[0], "IdCoordinata");
                            }
                            break;
                        case "CoordinataZ":
                            dt = new DataTable();
                            dp = new DataParameters();
                            dp.Add(new DataParameter("Coordinata", DataType.String, ((string)riga.Fields[campo.Codice])));
                            sql.Clear();
                            sql.Append("SELECT IdCoordinata FROM MAGCoordinate WHERE Descrizione = @Coordinata AND (TipoCoordinata = 0 OR TipoCoordinata = 3) ");

                            db.ExecuteRead(dt, sql.ToString(), dp);
                            if (dt.Rows.Count > 0)
                            {
                                riga.Fields["IdCoordinataZ"] = DataTableHelper.GetField<int>(dt.Rows[0], "IdCoordinata");
                            }
                            break;
                        case "CoordinataW":
                            dt = new DataTable();
                            dp = new DataParameters();
                            dp.Add(new DataParameter("Coordinata", DataType.String, ((string)riga.Fields[campo.Codice])));
                            sql.Clear();
                            sql.Append("SELECT IdCoordinata FROM MAGCoordinate WHERE Descrizione = @Coordinata AND (TipoCoordinata = 0 OR TipoCoordinata = 4) ");

                            db.ExecuteRead(dt, sql.ToString(), dp);
                            if (dt.Rows.Count > 0)
                            {
                                riga.Fields["IdCoordinataW"] = DataTableHelper.GetField<int>(dt.Rows[0], "IdCoordinata");
                            }
                            break;
                    }
                }

                contaCampo++;
            }
        }

        #endregion

        /// <summary>
        /// Prepares a text or XML import with a counterpart, an import type and an import date; it
        /// is the only overload that sets mTipoImportazione and mDataImportazione. It must run
        /// before FillFile and also creates a fresh connection.
        /// </summary>
        public void Init(string itemName, string file, SchemaImportazioneFile schemaImportazione, TipoAnagrafica tipoAnagrafica, int idAnagrafica, TipoImportazione tipoImportazione, DateTime dataImportazione)
        {
            mFile = file;
            mEstensione = schemaImportazione.TipoFile;
            mCodiceSchemaImportazione = schemaImportazione.SchemaImportazione;
            mSchemaImportazione = schemaImportazione;
            mTipoAnagrafica = tipoAnagrafica;
            mIdAnagrafica = idAnagrafica;
            mTipoImportazione = tipoImportazione;
            mDataImportazione = dataImportazione;
            mDb = DataDBFactory.DBCreate();
        }

        /// <summary>
        /// Text/XML import without a counterpart: the decoding counterpart id is -1 and the type
        /// NessunoSenzaSaldi, while the import type and date keep whatever values they had.
        /// </summary>
        public void Init(string itemName, string file, SchemaImportazioneFile schemaImportazione)
        {
            mFile = file;
            mEstensione = schemaImportazione.TipoFile;
            mSchemaImportazione = schemaImportazione;
            mCodiceSchemaImportazione = schemaImportazione.SchemaImportazione;
            mTipoAnagrafica = TipoAnagrafica.NessunoSenzaSaldi;
            mIdAnagrafica = -1;
            mDb = DataDBFactory.DBCreate();
        }


        /// <summary>
        /// Excel import with a counterpart. The stream is kept, not read, until a FillFile*XLS
        /// method opens it, and the extension is forced to Xls.
        /// </summary>
        public void Init(string itemName, MemoryStream streamfile, SchemaImportazioneFile schemaImportazione, TipoAnagrafica tipoAnagrafica, int idAnagrafica)
        {
            mStreamFile = streamfile;
            mEstensione = TipoEstensioneFileImportazione.Xls;
            mSchemaImportazione = schemaImportazione;
            mCodiceSchemaImportazione = schemaImportazione.SchemaImportazione;
            mTipoAnagrafica = tipoAnagrafica;
            mIdAnagrafica = idAnagrafica;
            mDb = DataDBFactory.DBCreate();
        }

        /// <summary>
        /// Excel import without a counterpart: id -1 and type Generica.
        /// </summary>
        public void Init(string itemName, MemoryStream streamfile, SchemaImportazioneFile schemaImportazione)
        {
            mStreamFile = streamfile;
            mEstensione = TipoEstensioneFileImportazione.Xls;
            mSchemaImportazione = schemaImportazione;
            mCodiceSchemaImportazione = schemaImportazione.SchemaImportazione;
            mTipoAnagrafica = TipoAnagrafica.Generica;
            mIdAnagrafica = -1;
            mDb = DataDBFactory.DBCreate();
        }


        /// <summary>
        /// Must be called before CheckCongruenzaDettagliPrelievoMateriali, whose query joins this
        /// table by name.
        /// </summary>
        public void SetOrdiniProduzioneTableName(string ordiniProduzioneTableName)
        {
            mOrdiniProduzioneTableName = ordiniProduzioneTableName;
        }

        /// <summary>
        /// Checks the rows of the last import against one deposit: first article, lot, serial and
        /// variant consistency on the temp tables, then location coordinates against the number of
        /// coordinates the deposit manages. It reads RigheImportate, which after an aggregating
        /// import holds the detail rows, and adds at most one message per rule however many rows
        /// break it.
        /// </summary>
        public void CheckCongruenzaDettagli(string deposito)
        {
            CheckEsistenzaArticoli();

            // The deposit comes from the caller and is the same for every row.
            Deposito depositoEDI = AlbeTorCommon.GetDeposito(AlbeTor, deposito);
            // The cast requires every row to be a RigaArticoloImportatoBase.
            var vettoreArticoliImportati = mFileDaImportare.RigheImportate.Cast<RigaArticoloImportatoBase>().ToList();
            
            // A deposit without locations refuses any coordinate at all.
            if(vettoreArticoliImportati.Where(a => !depositoEDI.GestisceUbicazioni && (!string.IsNullOrWhiteSpace(a.CoordinataX) || !string.IsNullOrWhiteSpace(a.CoordinataY) || !string.IsNullOrWhiteSpace(a.CoordinataZ) || !string.IsNullOrWhiteSpace(a.CoordinataW))).Count() > 0)
            {
                mFileDaImportare.MessageList.Add(new MessageItem("Il deposito non gestisce ubicazioni, eliminarle dal file di importazione", -1, MessageType.Error));
            }
            // For a deposit with one coordinate, only CoordinataX may be filled.
            if (vettoreArticoliImportati.Where(a => depositoEDI.GestisceUbicazioni && depositoEDI.NumeroCoordinate == 1 && (!string.IsNullOrWhiteSpace(a.CoordinataY) || !string.IsNullOrWhiteSpace(a.CoordinataZ) || !string.IsNullOrWhiteSpace(a.CoordinataW))).Count() > 0)
            {
                mFileDaImportare.MessageList.Add(new MessageItem("Il deposito gestisce una coordinata, eliminare le successive dal file di importazione", -1, MessageType.Error));
            }
            // Example: for a deposit that manages two coordinates, any row with CoordinataZ or
            // CoordinataW set adds the "due coordinate" error once.
            if (vettoreArticoliImportati.Where(a => depositoEDI.GestisceUbicazioni && depositoEDI.NumeroCoordinate == 2 && (!string.IsNullOrWhiteSpace(a.CoordinataZ) || !string.IsNullOrWhiteSpace(a.CoordinataW))).Count() > 0)
            {
                mFileDaImportare.MessageList.Add(new MessageItem("Il deposito gestisce due coordinate, eliminare le successive dal file di importazione", -1, MessageType.Error));
            }
            // With three coordinates, only CoordinataW is refused.
            if (vettoreArticoliImportati.Where(a => depositoEDI.GestisceUbicazioni && depositoEDI.NumeroCoordinate == 3 && !string.IsNullOrWhiteSpace(a.CoordinataW)).Count() > 0)
            {
                mFileDaImportare.MessageList.Add(new MessageItem("Il deposito gestisce tre coordinate, eliminare le successive dal file di importazione", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Per-document version for material withdrawals. Each detail row is joined to the
        /// production order with the same year, document number and article to find its deposit,
        /// and its coordinates are checked against that deposit, with one message per offending
        /// row. It needs a prior aggregating import and SetOrdiniProduzioneTableName.
        /// </summary>
        public void CheckCongruenzaDettagliPrelievoMateriali()
        {
            CheckEsistenzaArticoli();

            // Without aggregation tables the import stopped before
            // RiempiTabelleArticoliImportazione, so there is nothing to check.
            if(mFileDaImportare.ArticoliImportatiTable == null)
            {
                return;
            }

            DataTable dt = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();

            sql.Clear();
            // Detail rows without an article, document number or year are left out; AnnoDocumento
            // is matched with the year of the order's DataDocumento.
            sql.Append("SELECT OrdiniProduzione.Deposito, AIT.NumeroDocumento, AIT.AnnoDocumento, AIT.CodArt, AIT.CoordinataX, AIT.CoordinataY, AIT.CoordinataZ, AIT.CoordinataW " +
                          "FROM " + mFileDaImportare.DettagliImportatiTable.TableName + " AIT " +
                            "LEFT JOIN " + mOrdiniProduzioneTableName + " OrdiniProduzione " +
                                "ON AIT.AnnoDocumento = YEAR(OrdiniProduzione.DataDocumento) " +
                                    "AND AIT.NumeroDocumento = OrdiniProduzione.NumeroDocumento " +
                                    "AND AIT.CodArt = OrdiniProduzione.CodArt " +
                          "WHERE ISNULL(AIT.CodArt,'') <> '' AND ISNULL(AIT.NumeroDocumento,'') <> '' AND ISNULL(AIT.AnnoDocumento,0) <> 0 ");

            db.ExecuteRead(dt, sql.ToString());

            foreach (DataRow row in dt.Rows)
            {
                // One deposit lookup is made per detail row.
                Deposito depositoEDI = AlbeTorCommon.GetDeposito(AlbeTor, DataTableHelper.GetField<string>(row, "Deposito"));

                if (!depositoEDI.GestisceUbicazioni)
                {
                    if (!string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(row, "CoordinataX")) || !string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(row, "CoordinataY")) ||
                        !string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(row, "CoordinataZ")) || !string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(row, "CoordinataW")))
                    {
                         mFileDaImportare.MessageList.Add(new MessageItem("Il deposito " + DataTableHelper.GetField<string>(row, "Deposito") + " non gestisce ubicazioni, " +
                                                                        "eliminarle dal file di importazione per il documento " + DataTableHelper.GetField<string>(row, "NumeroDocumento") + " del " + DataTableHelper.GetField<int>(row, "AnnoDocumento").ToString() + " ed articolo '" + DataTableHelper.GetField<string>(row,"CodArt") + "'", -1, MessageType.Error));
                    }
                }
                if (depositoEDI.GestisceUbicazioni && depositoEDI.NumeroCoordinate == 1)
                {
                    if (!string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(row, "CoordinataY")) || !string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(row, "CoordinataZ")) || !string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(row, "CoordinataW")))
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Il deposito " + DataTableHelper.GetField<string>(row, "Deposito") + " gestisce una coordinata, " +
                                                                       "eliminare le successive dal file di importazione per il documento " + DataTableHelper.GetField<string>(row, "NumeroDocumento") + " del " + DataTableHelper.GetField<int>(row, "AnnoDocumento").ToString() + " ed articolo '" + DataTableHelper.GetField<string>(row, "CodArt") + "'", -1, MessageType.Error));
                    }
                }
                if (depositoEDI.GestisceUbicazioni && depositoEDI.NumeroCoordinate == 2)
                {
                    if (!string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(row, "CoordinataZ")) || !string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(row, "CoordinataW")))
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Il deposito " + DataTableHelper.GetField<string>(row, "Deposito") + " gestisce due coordinate, " +
                                                                       "eliminare le successive dal file di importazione per il documento " + DataTableHelper.GetField<string>(row, "NumeroDocumento") + " del " + DataTableHelper.GetField<int>(row, "AnnoDocumento").ToString() + " ed articolo '" + DataTableHelper.GetField<string>(row, "CodArt") + "'", -1, MessageType.Error));
                    }
                }
                if (depositoEDI.GestisceUbicazioni && depositoEDI.NumeroCoordinate == 3 && !string.IsNullOrWhiteSpace(DataTableHelper.GetField<string>(row, "CoordinataW")))
                {
                    mFileDaImportare.MessageList.Add(new MessageItem("Il deposito " + DataTableHelper.GetField<string>(row, "Deposito") + " gestisce tre coordinate, " +
                                                                    "eliminare le successive dal file di importazione per il documento " + DataTableHelper.GetField<string>(row, "NumeroDocumento") + " del " + DataTableHelper.GetField<int>(row, "AnnoDocumento").ToString() + " ed articolo '" + DataTableHelper.GetField<string>(row, "CodArt") + "'", -1, MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Adds messages for problems the row-by-row checks cannot see: articles absent from the
        /// registry (Info), lot, serial or variant values on articles that do not manage them, more
        /// variant values than the article's NrVarianti allows, and, when the schema adds new
        /// details, variants that cannot be created. It only adds messages and removes no row from
        /// the tables. Without aggregation tables it does nothing.
        /// </summary>
        void CheckEsistenzaArticoli()
        {
            if (mFileDaImportare.ArticoliImportatiTable == null)
            {
                return;
            }
            //controllo l'esistenza degli articoli
            DataTable dt = new DataTable();
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();

            sql.Clear();

            // Absent articles are read from the grouped table; the detail checks below read the
            // detail table.
            sql.AppendFormat("SELECT AIT.CodArt FROM {0} AIT ", mFileDaImportare.ArticoliImportatiTable.TableName);
            sql.Append("LEFT JOIN MAGAnagraficaArticoli AA ");
            sql.Append("ON AIT.CodArt = AA.CodArt ");
            sql.Append("WHERE AA.CodArt IS NULL");

            db.ExecuteRead(dt, sql.ToString());

            foreach(DataRow row in dt.Rows)
            {
                // Absent articles are reported as Info, while the detail mismatches below are
                // errors.
                mFileDaImportare.MessageList.Add(new MessageItem("L'articolo {0} non è presente in anagrafica e non è stato importato", -1, MessageType.Info, DataTableHelper.GetField<string>(row, "CodArt")));
            }

            //controllo dettaglio Lotti
            dt = new DataTable();

            sql.Clear();

            // The INNER JOIN limits the detail checks to articles that exist; absent ones were
            // reported above.
            sql.AppendFormat("SELECT AIT.CodArt, Lotto = ISNULL(AIT.Lotto,'') FROM {0} AIT ", mFileDaImportare.DettagliImportatiTable.TableName);
            sql.Append("INNER JOIN MAGAnagraficaArticoli AA ");
            sql.Append("ON AIT.CodArt = AA.CodArt ");
            sql.Append("WHERE AA.GestitoLotti = 0 AND ISNULL(AIT.Lotto,'') <> '' ");

            db.ExecuteRead(dt, sql.ToString());

            foreach (DataRow row in dt.Rows)
            {
                mFileDaImportare.MessageList.Add(new MessageItem("All'articolo {0} non gestito a lotti è stato indicato un codice lotto {1}, correggere il file di importazione", -1, MessageType.Error, DataTableHelper.GetField<string>(row, "CodArt"), DataTableHelper.GetField<string>(row, "Lotto")));
            }

            //controllo dettaglio Matricole

            dt = new DataTable();

            sql.Clear();

            sql.AppendFormat("SELECT AIT.CodArt, Matricola = ISNULL(AIT.Matricola,'') FROM {0} AIT ", mFileDaImportare.DettagliImportatiTable.TableName);
            sql.Append("INNER JOIN MAGAnagraficaArticoli AA ");
            sql.Append("ON AIT.CodArt = AA.CodArt ");
            sql.Append("WHERE AA.GestitoMatricole = 0 AND ISNULL(AIT.Matricola,'') <> '' ");

            db.ExecuteRead(dt, sql.ToString());

            foreach (DataRow row in dt.Rows)
            {
                mFileDaImportare.MessageList.Add(new MessageItem("All'articolo {0} non gestito a matricole è stato indicato un codice matricola {1}, correggere il file di importazione", -1, MessageType.Error, DataTableHelper.GetField<string>(row, "CodArt"), DataTableHelper.GetField<string>(row, "Matricola")));
            }

            //controllo dettaglio Varianti

            dt = new DataTable();

            sql.Clear();

            sql.AppendFormat("SELECT AIT.CodArt, Variante1 = ISNULL(AIT.Variante1,''), Variante2 = ISNULL(AIT.Variante2,''), Variante3 = ISNULL(AIT.Variante3,''), Variante4 = ISNULL(AIT.Variante4,''), Variante5 = ISNULL(AIT.Variante5,'') FROM {0} AIT ", mFileDaImportare.DettagliImportatiTable.TableName);
            sql.Append("INNER JOIN MAGAnagraficaArticoli AA ");
            sql.Append("ON AIT.CodArt = AA.CodArt ");
            // Any variant value on an article with GestitoVarianti 0 is reported once per detail
            // row, with all five values.
            sql.Append("WHERE AA.GestitoVarianti = 0 AND (ISNULL(AIT.Variante1,'') <> '' OR ISNULL(AIT.Variante2,'') <> '' OR ISNULL(AIT.Variante3,'') <> '' OR ISNULL(AIT.Variante4,'') <> '' OR ISNULL(AIT.Variante5,'') <> '')");

            db.ExecuteRead(dt, sql.ToString());

            foreach (DataRow row in dt.Rows)
            {
                mFileDaImportare.MessageList.Add(new MessageItem("All'articolo {0} non gestito a varianti è stato indicato almeno un codice variante: Variante1 = {1}, Variante2 = {2}, Variante3 = {3}, Variante4 = {4}, Variante5 = {5}, correggere il file di importazione", -1, MessageType.Error, DataTableHelper.GetField<string>(row, "CodArt"), DataTableHelper.GetField<string>(row, "Variante1"), DataTableHelper.GetField<string>(row, "Variante2"), DataTableHelper.GetField<string>(row, "Variante3"), DataTableHelper.GetField<string>(row, "Variante4"), DataTableHelper.GetField<string>(row, "Variante5")));
            }

            dt = new DataTable();

            sql.Clear();

            // Example: an article with NrVarianti 1 and a value in Variante2 is reported here; the
            // queries for 2, 3 and 4 variants apply the same rule to the positions past the
            // article's count.
            sql.AppendFormat("SELECT AIT.CodArt, Variante1 = ISNULL(AIT.Variante1,''), Variante2 = ISNULL(AIT.Variante2,''), Variante3 = ISNULL(AIT.Variante3,''), Variante4 = ISNULL(AIT.Variante4,''), Variante5 = ISNULL(AIT.Variante5,'') FROM {0} AIT ", mFileDaImportare.DettagliImportatiTable.TableName);
            sql.Append("INNER JOIN MAGAnagraficaArticoli AA ");
            sql.Append("ON AIT.CodArt = AA.CodArt ");
            sql.Append("WHERE AA.GestitoVarianti = 1 AND AA.NrVarianti = 1 AND (ISNULL(AIT.Variante2,'') <> '' OR ISNULL(AIT.Variante3,'') <> '' OR ISNULL(AIT.Variante4,'') <> '' OR ISNULL(AIT.Variante5,'') <> '')");

            db.ExecuteRead(dt, sql.ToString());

            foreach (DataRow row in dt.Rows)
            {
                mFileDaImportare.MessageList.Add(new MessageItem("All'articolo {0} che gestisce una variante è stato indicato numero di codici varianti eccessive: Variante1 = {1}, Variante2 = {2}, Variante3 = {3}, Variante4 = {4}, Variante5 = {5}, correggere il file di importazione", -1, MessageType.Error, DataTableHelper.GetField<string>(row, "CodArt"), DataTableHelper.GetField<string>(row, "Variante1"), DataTableHelper.GetField<string>(row, "Variante2"), DataTableHelper.GetField<string>(row, "Variante3"), DataTableHelper.GetField<string>(row, "Variante4"), DataTableHelper.GetField<string>(row, "Variante5")));
            }

            dt = new DataTable();

            sql.Clear();

            sql.AppendFormat("SELECT AIT.CodArt, Variante1 = ISNULL(AIT.Variante1,''), Variante2 = ISNULL(AIT.Variante2,''), Variante3 = ISNULL(AIT.Variante3,''), Variante4 = ISNULL(AIT.Variante4,''), Variante5 = ISNULL(AIT.Variante5,'') FROM {0} AIT ", mFileDaImportare.DettagliImportatiTable.TableName);
            sql.Append("INNER JOIN MAGAnagraficaArticoli AA ");
            sql.Append("ON AIT.CodArt = AA.CodArt ");
            sql.Append("WHERE AA.GestitoVarianti = 1 AND AA.NrVarianti = 2 AND (ISNULL(AIT.Variante3,'') <> '' OR ISNULL(AIT.Variante4,'') <> '' OR ISNULL(AIT.Variante5,'') <> '')");

            db.ExecuteRead(dt, sql.ToString());

            foreach (DataRow row in dt.Rows)
            {
                mFileDaImportare.MessageList.Add(new MessageItem("All'articolo {0} che gestisce 2 varianti è stato indicato numero di codici varianti eccessive: Variante1 = {1}, Variante2 = {2}, Variante3 = {3}, Variante4 = {4}, Variante5 = {5}, correggere il file di importazione", -1, MessageType.Error, DataTableHelper.GetField<string>(row, "CodArt"), DataTableHelper.GetField<string>(row, "Variante1"), DataTableHelper.GetField<string>(row, "Variante2"), DataTableHelper.GetField<string>(row, "Variante3"), DataTableHelper.GetField<string>(row, "Variante4"), DataTableHelper.GetField<string>(row, "Variante5")));
            }

            dt = new DataTable();

            sql.Clear();

            sql.AppendFormat("SELECT AIT.CodArt, Variante1 = ISNULL(AIT.Variante1,''), Variante2 = ISNULL(AIT.Variante2,''), Variante3 = ISNULL(AIT.Variante3,''), Variante4 = ISNULL(AIT.Variante4,''), Variante5 = ISNULL(AIT.Variante5,'') FROM {0} AIT ", mFileDaImportare.DettagliImportatiTable.TableName);
            sql.Append("INNER JOIN MAGAnagraficaArticoli AA ");
            sql.Append("ON AIT.CodArt = AA.CodArt ");
            sql.Append("WHERE AA.GestitoVarianti = 1 AND AA.NrVarianti = 3 AND (ISNULL(AIT.Variante4,'') <> '' OR ISNULL(AIT.Variante5,'') <> '')");

            db.ExecuteRead(dt, sql.ToString());

            foreach (DataRow row in dt.Rows)
            {
                mFileDaImportare.MessageList.Add(new MessageItem("All'articolo {0} che gestisce 3 varianti è stato indicato numero di codici varianti eccessive: Variante1 = {1}, Variante2 = {2}, Variante3 = {3}, Variante4 = {4}, Variante5 = {5}, correggere il file di importazione", -1, MessageType.Error, DataTableHelper.GetField<string>(row, "CodArt"), DataTableHelper.GetField<string>(row, "Variante1"), DataTableHelper.GetField<string>(row, "Variante2"), DataTableHelper.GetField<string>(row, "Variante3"), DataTableHelper.GetField<string>(row, "Variante4"), DataTableHelper.GetField<string>(row, "Variante5")));
            }

            dt = new DataTable();

            sql.Clear();

            sql.AppendFormat("SELECT AIT.CodArt, Variante1 = ISNULL(AIT.Variante1,''), Variante2 = ISNULL(AIT.Variante2,''), Variante3 = ISNULL(AIT.Variante3,''), Variante4 = ISNULL(AIT.Variante4,''), Variante5 = ISNULL(AIT.Variante5,'') FROM {0} AIT ", mFileDaImportare.DettagliImportatiTable.TableName);
            sql.Append("INNER JOIN MAGAnagraficaArticoli AA ");
            sql.Append("ON AIT.CodArt = AA.CodArt ");
            sql.Append("WHERE AA.GestitoVarianti = 1 AND AA.NrVarianti = 4 AND (ISNULL(AIT.Variante5,'') <> '')");

            db.ExecuteRead(dt, sql.ToString());

            foreach (DataRow row in dt.Rows)
            {
                mFileDaImportare.MessageList.Add(new MessageItem("All'articolo {0} che gestisce 4 varianti è stato indicato numero di codici varianti eccessive: Variante1 = {1}, Variante2 = {2}, Variante3 = {3}, Variante4 = {4}, Variante5 = {5}, correggere il file di importazione", -1, MessageType.Error, DataTableHelper.GetField<string>(row, "CodArt"), DataTableHelper.GetField<string>(row, "Variante1"), DataTableHelper.GetField<string>(row, "Variante2"), DataTableHelper.GetField<string>(row, "Variante3"), DataTableHelper.GetField<string>(row, "Variante4"), DataTableHelper.GetField<string>(row, "Variante5")));
            }

            // A variant not resolved to an id (0) but with a non-blank value cannot be added
            // automatically when its category has DimensioneCodVariante above zero; such variants
            // get a Warning for each position concerned.
            if (mSchemaImportazione.AggiungiDettagliNuovi)
            {
                dt = new DataTable();

                sql.Clear();

                sql.Append("SELECT AIT.CodArt, ");
                sql.Append("AV.CodCategoriaVariante1, DimensioneCodVariante1 = ISNULL(VT1.DimensioneCodVariante, 0), IdVariante1 = ISNULL(AIT.IdVariante1,0), Variante1 = ISNULL(AIT.Variante1,''), ");
                sql.Append("AV.CodCategoriaVariante2, DimensioneCodVariante2 = ISNULL(VT2.DimensioneCodVariante, 0), IdVariante2 = ISNULL(AIT.IdVariante2,0), Variante2 = ISNULL(AIT.Variante2,''), ");
                sql.Append("AV.CodCategoriaVariante3, DimensioneCodVariante3 = ISNULL(VT3.DimensioneCodVariante, 0), IdVariante3 = ISNULL(AIT.IdVariante3,0), Variante3 = ISNULL(AIT.Variante3,''), ");
                sql.Append("AV.CodCategoriaVariante4, DimensioneCodVariante4 = ISNULL(VT4.DimensioneCodVariante, 0), IdVariante4 = ISNULL(AIT.IdVariante4,0), Variante4 = ISNULL(AIT.Variante4,''), ");
                sql.Append("AV.CodCategoriaVariante5, DimensioneCodVariante5 = ISNULL(VT5.DimensioneCodVariante, 0), IdVariante5 = ISNULL(AIT.IdVariante5,0), Variante5 = ISNULL(AIT.Variante5,'') ");
                sql.AppendFormat("FROM {0} AIT ", mFileDaImportare.DettagliImportatiTable.TableName);
                sql.Append("INNER JOIN MAGAnagraficaArticoli AA ON AIT.CodArt = AA.CodArt ");
                sql.Append("LEFT OUTER JOIN MAGArticoliVarianti AV ON AA.CodArt = AV.CodArt ");
                sql.Append("LEFT OUTER JOIN MAGVariantiTeste VT1 ON AV.CodCategoriaVariante1 = VT1.CodCategoriaVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe VR1 ON VT1.CodCategoriaVariante = VR1.CodCategoriaVariante AND AIT.Variante1 = VR1.Descrizione ");
                sql.Append("LEFT OUTER JOIN MAGVariantiTeste VT2 ON AV.CodCategoriaVariante2 = VT2.CodCategoriaVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe VR2 ON VT2.CodCategoriaVariante = VR2.CodCategoriaVariante AND AIT.Variante2 = VR2.Descrizione ");
                sql.Append("LEFT OUTER JOIN MAGVariantiTeste VT3 ON AV.CodCategoriaVariante3 = VT3.CodCategoriaVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe VR3 ON VT3.CodCategoriaVariante = VR3.CodCategoriaVariante AND AIT.Variante3 = VR3.Descrizione ");
                sql.Append("LEFT OUTER JOIN MAGVariantiTeste VT4 ON AV.CodCategoriaVariante4 = VT4.CodCategoriaVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe VR4 ON VT4.CodCategoriaVariante = VR4.CodCategoriaVariante AND AIT.Variante4 = VR4.Descrizione ");
                sql.Append("LEFT OUTER JOIN MAGVariantiTeste VT5 ON AV.CodCategoriaVariante5 = VT5.CodCategoriaVariante ");
                sql.Append("LEFT OUTER JOIN MAGVariantiRighe VR5 ON VT5.CodCategoriaVariante = VR5.CodCategoriaVariante AND AIT.Variante5 = VR5.Descrizione ");
                sql.Append("WHERE AA.GestitoVarianti = 1 AND ( ");
                sql.Append("(ISNULL(VT1.DimensioneCodVariante, 0) > 0 AND ISNULL(AIT.IdVariante1,'') = 0 AND ISNULL(AIT.Variante1,'') <> '') OR ");
                sql.Append("(ISNULL(VT2.DimensioneCodVariante, 0) > 0 AND ISNULL(AIT.IdVariante2,'') = 0 AND ISNULL(AIT.Variante2,'') <> '') OR ");
                sql.Append("(ISNULL(VT3.DimensioneCodVariante, 0) > 0 AND ISNULL(AIT.IdVariante3,'') = 0 AND ISNULL(AIT.Variante3,'') <> '') OR ");
                sql.Append("(ISNULL(VT4.DimensioneCodVariante, 0) > 0 AND ISNULL(AIT.IdVariante4,'') = 0 AND ISNULL(AIT.Variante4,'') <> '') OR ");
                sql.Append("(ISNULL(VT5.DimensioneCodVariante, 0) > 0 AND ISNULL(AIT.IdVariante5,'') = 0 AND ISNULL(AIT.Variante5,'') <> '') )");
                sql.Append("ORDER BY AIT.CodArt ");

                db.ExecuteRead(dt, sql.ToString());

                foreach (DataRow row in dt.Rows)
                {
                    // The query returns a row when any position qualifies; these tests pick the
                    // positions that do.
                    if (DataTableHelper.GetField<int>(row, "DimensioneCodVariante1") > 0 && DataTableHelper.GetField<int>(row, "IdVariante1") == 0 && DataTableHelper.GetField<string>(row, "Variante1") != "")
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Nell'articolo {0}, la Variante1 = {1} non può essere generata poiché la categoria {2} gestisce i codici varianti.", -1, MessageType.Warning, DataTableHelper.GetField<string>(row, "CodArt"), DataTableHelper.GetField<string>(row, "Variante1"), DataTableHelper.GetField<string>(row, "CodCategoriaVariante1")));
                    }
                    if (DataTableHelper.GetField<int>(row, "DimensioneCodVariante2") > 0 && DataTableHelper.GetField<int>(row, "IdVariante2") == 0 && DataTableHelper.GetField<string>(row, "Variante2") != "")
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Nell'articolo {0}, la Variante2 = {1} non può essere generata poiché la categoria {2} gestisce i codici varianti.", -1, MessageType.Warning, DataTableHelper.GetField<string>(row, "CodArt"), DataTableHelper.GetField<string>(row, "Variante2"), DataTableHelper.GetField<string>(row, "CodCategoriaVariante2")));
                    }
                    if (DataTableHelper.GetField<int>(row, "DimensioneCodVariante3") > 0 && DataTableHelper.GetField<int>(row, "IdVariante3") == 0 && DataTableHelper.GetField<string>(row, "Variante3") != "")
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Nell'articolo {0}, la Variante3 = {1} non può essere generata poiché la categoria {2} gestisce i codici varianti.", -1, MessageType.Warning, DataTableHelper.GetField<string>(row, "CodArt"), DataTableHelper.GetField<string>(row, "Variante3"), DataTableHelper.GetField<string>(row, "CodCategoriaVariante3")));
                    }
                    if (DataTableHelper.GetField<int>(row, "DimensioneCodVariante4") > 0 && DataTableHelper.GetField<int>(row, "IdVariante4") == 0 && DataTableHelper.GetField<string>(row, "Variante4") != "")
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Nell'articolo {0}, la Variante4 = {1} non può essere generata poiché la categoria {2} gestisce i codici varianti.", -1, MessageType.Warning, DataTableHelper.GetField<string>(row, "CodArt"), DataTableHelper.GetField<string>(row, "Variante4"), DataTableHelper.GetField<string>(row, "CodCategoriaVariante4")));
                    }
                    if (DataTableHelper.GetField<int>(row, "DimensioneCodVariante5") > 0 && DataTableHelper.GetField<int>(row, "IdVariante5") == 0 && DataTableHelper.GetField<string>(row, "Variante5") != "")
                    {
                        mFileDaImportare.MessageList.Add(new MessageItem("Nell'articolo {0}, la Variante5 = {1} non può essere generata poiché la categoria {2} gestisce i codici varianti.", -1, MessageType.Warning, DataTableHelper.GetField<string>(row, "CodArt"), DataTableHelper.GetField<string>(row, "Variante5"), DataTableHelper.GetField<string>(row, "CodCategoriaVariante5")));
                    }

                }
            }
        }

        /// <summary>
        /// Creates the scrap tables as a master/detail pair: the master (IdRiga, Testo) holds the
        /// rejected text and the slave (IdRiga, TipoErrore, Descrizione) its messages. Every
        /// importer that files rejects must call it first, and each call replaces
        /// fileDaImportare.Scarti.
        /// </summary>
        void CreaTabelleAppoggio(FileDaImportareResult fileDaImportare)
        {
            // IdRiga links a master row to its slave rows.
            PropertyRelation pr = new PropertyRelation("IdRiga", "IdRiga", DataType.Int);

            StringBuilder sql = new StringBuilder();
            StringBuilder sqlSlave = new StringBuilder();

            // The CAST expressions fix the column types of the table.
            sql.Append("SELECT CAST(0 As INT) As IdRiga, CAST('' As Text) As Testo ");
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);

            sqlSlave.Append("SELECT CAST(0 As INT) As IdRiga, CAST(0 As INT) As TipoErrore, CAST('' As Text) As Descrizione ");
            sqlSlave.AppendFormat("INTO {0} ", TempTablePlaceHolder);

            fileDaImportare.Scarti = CreateTempTable1N<Scarto, ErroreScarto>("Scarti", sql.ToString(), sqlSlave.ToString(), pr);
        }

        /// <summary>
        /// Finds the .NET type name for a custom NCP field by reading the SQL type of the column
        /// with that name in the table chosen by the schema code, with one query per call. Schema
        /// codes other than the three listed leave the table name empty. If no column matches, dt
        /// has no rows and Rows[0] throws. Types outside the mapping return the SQL type name,
        /// which ImpostaCampiPerImportazione does not recognise, so the value is ignored.
        /// </summary>
        string GetTipoCampoNCP(string campoNCP, string schemaImportazione)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            StringBuilder sql = new StringBuilder();
            DataParameters dp = new DataParameters();

            string tabella = "";
            // The schema code chooses the table whose columns the NCP field is looked up in.
            switch (schemaImportazione)
            {
                case "CicloAttCopiaInc":
                    tabella = "ATTDocRighe";
                    break;
                case "CicloPasCopiaInc":
                    tabella = "PASDocRighe";
                    break;
                case "MagazzinoCopiaInc":
                    tabella = "MAGMovRighe";
                    break;
                default:
                    break;
            }

            dp.Add(new DataParameter("tabella", DataType.String, tabella));
            dp.Add(new DataParameter("ncp", DataType.String, campoNCP));

            // The CASE turns the column's type id into the type names that
            // ImpostaCampiPerImportazione switches on.
            sql.Append("	SELECT	TipoCampo = case c.system_type_id	" + // convert system_type_id in a string
                                                "when 167 then 'System.String' " +
                                                "when 60 then 'System.Decimal' " + // money
                                                "when 106 then 'System.Decimal' " + // decimal
                                                "when 104 then 'System.Boolean' " + // bit
                                                "when 52 then 'System.Int32' " + // smallint
                                                "when 56 then 'System.Int32' " + // int
                                                "when 61 then 'System.DateTime' " +
                                                "else tt.name end" +
	                        " FROM sys.tables t" +
	                        " INNER JOIN sys.columns c" +
		                        " ON T.object_id = C.object_id" +
	                        " INNER JOIN sys.types tt" +
		                        " ON c.system_type_id = tt.system_type_id" +
	                        " WHERE T.NAME = @tabella" +
	                        " AND	C.NAME = @ncp");

            db.ExecuteRead(dt, sql.ToString(), dp);

            return DataTableHelper.GetField<string>(dt.Rows[0], "TipoCampo");
        }
    }
}
