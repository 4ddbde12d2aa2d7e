/*
 * Reads a material-withdrawal file through a chosen import schema and merges its rows into the
 * movement details of the production order lines shown in a modal dialog, working only on the
 * dialog's SQL temp tables. Action routes "ControllaDati" to a check of the schema against the
 * file's extension, and "ImportaArticoli" to the import. The import fills a file data layer and,
 * when it reports no errors, calls AggiornaDettagliDaPrelievoMateriali. That method runs a fixed
 * chain of SQL statements on the temp detail table and then recomputes IsSelected and QtaEvadibile
 * on the order-line table. The import then reads back the selected lines and all details and
 * refreshes the three temp tables into the result. The import's Excel branch depends on
 * Entity.TipoFile, which ControllaDati sets from the schema, so the check has to run before the
 * import for that choice to follow the schema.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Produzione;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;


namespace Pellarex.Produzione
{
    /// <summary>
    /// Engine for the dialog that imports a material-withdrawal file against the production orders
    /// it lists. It works on the dialog's temp tables: the order lines and the movement details.
    /// </summary>
    public class SelezioneSchemaImportazioneFilePrelievoMaterialiEngine : ModalEngineBase
    {
        /// <summary>
        /// Get the Entity
        /// </summary>
        protected SelezioneSchemaImportazioneFilePrelievoMaterialiEntity Entity
        {
            // Returns null when the entity is not of this dialog's type, because of the "as" cast.
            get { return mEntity as SelezioneSchemaImportazioneFilePrelievoMaterialiEntity; }
        }

        /// <summary>
        /// The item name goes to the base class. The import later passes the base field mItemName
        /// to both Init overloads of the file data layer.
        /// </summary>
        protected SelezioneSchemaImportazioneFilePrelievoMaterialiEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Adds no behaviour of its own, so all reading is left to the base implementation.
        /// </summary>
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            return base.Read(param);
        }

        /// <summary>
        /// Dispatches the dialog actions. An action name that is not listed returns an empty result
        /// with no messages.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            // ControllaDati writes its warnings into this object's MessageList. The import path
            // replaces the object with the one it builds itself.
            ResultEntity result = new ResultEntity();
            switch (actionName)
            {
                case "ControllaDati":
                    // ControllaDati returns nothing, so its warnings reach the caller only through
                    // result.MessageList, and result.Data stays empty for this action.
                    ControllaDati(result.MessageList);
                    break;

                case "ImportaArticoli":
                    // ImportaArticoliDaFilePrelievoMateriali creates and fills its own
                    // ResultEntity, so the instance created above is dropped on this path.
                    result = ImportaArticoliDaFilePrelievoMateriali();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Checks that a schema is chosen and that it fits the file's extension. Any problem is
        /// added to the given list as a warning.
        /// </summary>
        private void ControllaDati(MessageList messageList)
        {
            // The schema is looked up from the code stored in Entity.SchemaImportazione, and the
            // returned object is used without a null check, so IsValid alone decides which branch
            // runs.
            var schema = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.SchemaImportazione);
            if (schema.IsValid)
            {
                // TipoFile is stored before the extension check, so it keeps the schema's type
                // even when the warning below is raised.
                Entity.TipoFile = schema.TipoFile;
                // Only text and XML schemas are checked against the file. Text accepts .txt or
                // .cls, and XML accepts .xml. Both sides are upper-cased, so the check ignores
                // case. An Excel schema is accepted with any extension.
                if ((schema.TipoFile == Enum.TipoEstensioneFileImportazione.Txt && Entity.Estensione.ToUpper() != ".txt".ToUpper() && Entity.Estensione.ToUpper() != ".cls".ToUpper()) ||
                   ((schema.TipoFile == Enum.TipoEstensioneFileImportazione.Xml && Entity.Estensione.ToUpper() != ".xml".ToUpper())))    {
                    // For example, an XML schema with Estensione ".TXT" fails the ".XML" test and
                    // lands here. A text schema with ".Cls" passes, because ".CLS" equals ".cls"
                    // upper-cased. Estensione must not be null, because ToUpper is called on it
                    // for text and XML schemas.
                    messageList.Add(new MessageItem("Lo schema selezionato non è adatto al tipo di file indicato", -1, MessageType.Warning));
                    return;
                }
            }
            else
            {
                // Raised when the chosen schema is not valid, for example when no schema was
                // selected.
                messageList.Add(new MessageItem("Selezionare uno schema di importazione", -1, MessageType.Warning));
            }
        }

        /// <summary>
        /// Imports the file with the chosen schema, merges its rows into the dialog's detail tables
        /// and returns the updated tables together with the selected order lines.
        /// </summary>
        private ResultEntity ImportaArticoliDaFilePrelievoMateriali()
        {
            // A new result built just for the import. The method has no early return, so the
            // tables and lists are always added before the messages.
            ResultEntity result = new ResultEntity();

            // The schema is fetched again here instead of being taken from ControllaDati. The data
            // layer receives this object through Init and reads the file with it.
            SchemaImportazioneFile schema = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.SchemaImportazione);

            // The same data-layer instance must be used for Init, the fill and
            // CheckCongruenzaDettagliPrelievoMateriali, because the congruence check takes no
            // arguments and works on what the earlier calls loaded.
            ImportaFileDataLayer fileDataLayer = CreateDataLayer<ImportaFileDataLayer>("ImportaFileDataLayer");

            // Both branches below assign this. Later the method reads its MessageList, and
            // AggiornaDettagliDaPrelievoMateriali reads its DettagliImportatiTable.
            FileDaImportareResult righeImportate = null;
            
            // For Excel, the file is read from the uploaded bytes. For text and XML, it is read
            // from TestoFile. The branch follows Entity.TipoFile, which ControllaDati set from the
            // chosen schema.
            if (Entity.TipoFile == Enum.TipoEstensioneFileImportazione.Xls)
            { 
                // Wraps the uploaded Excel bytes so the data layer can read them as a stream.
                // Entity.BinaryResult must be present on this path.
                MemoryStream ms = new MemoryStream(Entity.BinaryResult.Bytes);

                // The full-parameter Init is the same call the text branch makes:
                // TipoAnagrafica.Fornitore, 0, ImportazioneDaFile and Entity.DataCalcolo. Here it
                // is followed by the stream overload.
                fileDataLayer.Init(mItemName, Entity.TestoFile, schema,
                                   Enum.TipoAnagrafica.Fornitore, 0, Enum.TipoImportazione.ImportazioneDaFile, Entity.DataCalcolo);

                // The stream overload runs after the full Init, so the data layer receives the
                // Excel content last.
                fileDataLayer.Init(mItemName, ms, schema);

                // Only the Excel reader is given the order-line temp table name before filling.
                // The text and XML path makes no such call.
                fileDataLayer.SetOrdiniProduzioneTableName(Entity.OrdiniProduzione.TableName);

                righeImportate = fileDataLayer.FillFilePrelievoMaterialiXLS();
            }
            else
            {
                // Text and XML content comes from Entity.TestoFile. The uploaded byte buffer is
                // not used on this path.
                fileDataLayer.Init(mItemName, Entity.TestoFile, schema,
                                   Enum.TipoAnagrafica.Fornitore, 0, Enum.TipoImportazione.ImportazioneDaFile, Entity.DataCalcolo);

                // RigaArticoloImportatoMagazzino is the row type used for each parsed line, and
                // TipologiaDocumento.SelezioniPrelievoMateriali is the document type handed to the
                // reader.
                righeImportate = fileDataLayer.FillFile<RigaArticoloImportatoMagazzino>(Enum.TipologiaDocumento.SelezioniPrelievoMateriali);
            }
            // controllo che i lotti e le matricole collegati ai dettagli siano gli stessi di quelli impostati sulla riga
            fileDataLayer.CheckCongruenzaDettagliPrelievoMateriali();

            // The imported rows are merged only when the import reported no errors. Even with
            // errors, the selected lines, the details and the refreshed tables are still read and
            // returned, so the dialog shows the current state next to the messages.
            if (!righeImportate.MessageList.HasErrors)
            {
                // The whole import result is passed in, but the merge reads only its
                // DettagliImportatiTable, not its messages.
                AggiornaDettagliDaPrelievoMateriali(righeImportate);             
            }

            // Reads the order lines after the merge, so the selection reflects the IsSelected
            // values computed from the imported quantities.
            List<RigaDocumentoSelezioniPrelievoMateriali> righeOrdini = this.GetRigheSelezionate();
            // Stored under "RigheSelezionate". The list holds only the lines with IsSelected = 1,
            // so it may be empty when the merge skipped every line or did not run.
            result.Data.Add("RigheSelezionate", righeOrdini);
            // Unlike the order lines, the details are not filtered by selection: rows of
            // unselected lines are returned too.
            List<RigaDettaglioMovimentazioneBase> righeDettagli = this.GetRigheDettagliMovimentazione();
            // Stored under "RigheDettagliMovimentazione", next to the raw detail table added
            // below.
            result.Data.Add("RigheDettagliMovimentazione", righeDettagli);

            // Each table is refreshed before it is added to the result, so the caller receives the
            // rows as written by the SQL above.
            this.Refresh(Entity.OrdiniProduzione);
            // The tables are added without a key, unlike the two lists above.
            result.Data.Add(Entity.OrdiniProduzione);
            // Refreshed after the merge, so the table holds the rows inserted, updated and deleted
            // by AggiornaDettagliDaPrelievoMateriali.
            this.Refresh(Entity.TabellaDettagliMovimentazione);
            result.Data.Add(Entity.TabellaDettagliMovimentazione);
            // No statement in this class writes to the WIP detail table. It is refreshed and
            // returned so the caller gets its current rows along with the others.
            this.Refresh(Entity.TabellaDettagliMovimentazioneWIP);
            result.Data.Add(Entity.TabellaDettagliMovimentazioneWIP);

            // The import messages are added after the data, so the caller receives the warnings
            // and errors from reading the file even when nothing was merged.
            result.MessageList.AddRange(righeImportate.MessageList);

            // On an import with errors, this still returns the current selection and tables, just
            // without the merged rows.
            return result;
        }


        /// <summary>
        /// Returns the order lines currently flagged IsSelected = 1 in the dialog's order table.
        /// </summary>
        private List<RigaDocumentoSelezioniPrelievoMateriali> GetRigheSelezionate()
        {
            // A new DataDB is created per call. The query runs on the temp table named by the
            // entity, so it sees what the merge wrote.
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlCmd = new StringBuilder();
            List<RigaDocumentoSelezioniPrelievoMateriali> righe = new List<RigaDocumentoSelezioniPrelievoMateriali>();
            sqlCmd.Clear();
            sqlCmd.Append("SELECT * ");
            sqlCmd.AppendFormat("FROM {0} ", Entity.OrdiniProduzione.TableName);
            // Compares with 1, which is the value the last statement of
            // AggiornaDettagliDaPrelievoMateriali writes for lines with a positive quantity.
            sqlCmd.Append("WHERE IsSelected = 1 ");

            // The new list created above is replaced by the one ExecuteRead returns.
            righe = dataDB.ExecuteRead<List<RigaDocumentoSelezioniPrelievoMateriali>>(sqlCmd.ToString());
            return righe;
        }

        /// <summary>
        /// Returns every row of the temp detail table, at both levels, without any filter.
        /// </summary>
        private List<RigaDettaglioMovimentazioneBase> GetRigheDettagliMovimentazione()
        {
            // The same pattern as GetRigheSelezionate, but on the main detail table. The WIP
            // detail table is not read here.
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlCmd = new StringBuilder();
            List<RigaDettaglioMovimentazioneBase> righe = new List<RigaDettaglioMovimentazioneBase>();
            sqlCmd.Clear();
            sqlCmd.Append("SELECT * ");
            sqlCmd.AppendFormat("FROM {0} ", Entity.TabellaDettagliMovimentazione.TableName);

            // Every row is read as RigaDettaglioMovimentazioneBase, whatever its NrDettaglio level
            // or origin.
            righe = dataDB.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sqlCmd.ToString());
            return righe;
        }

        /// <summary>
        /// Inserts into the detail table one row per group of imported rows, grouped by article,
        /// lot, serial, X/Y/Z/W location and matching order line, with the group's quantities
        /// summed into GiacenzaFisica. For example, two file rows for the same article and lot with
        /// quantities 2 and 3 give one row with GiacenzaFisica 5 for each order line of that
        /// article. A group is left out when the detail table already has a row with the same
        /// article, lot, serial and location texts, or when the article's TipoArticolo is not 0.
        /// </summary>
        private void AggiungiDettagliDaFile(FileDaImportareResult fileDaImportare)
        {
            DataDB dataDB = DataDBFactory.DBCreate();
            StringBuilder sqlCmd = new StringBuilder();

            sqlCmd.Clear();
            sqlCmd.AppendFormat("INSERT INTO {0} ", Entity.TabellaDettagliMovimentazione.TableName);
            sqlCmd.Append("(IsSelected, Articolo, GiacenzaFisica, IdLotto, Lotto, IdMatricola, Matricola, ");
            sqlCmd.Append("IdCoordinataX, CoordinataX, IdCoordinataY, CoordinataY, IdCoordinataZ, CoordinataZ, IdCoordinataW, CoordinataW, ImportatoDaFile, IdRiga) ");
            // Every inserted row starts unselected (IsSelected = 0) and flagged as coming from the
            // file (ImportatoDaFile = 1).
            sqlCmd.Append("SELECT IsSelected = 0, AIT.CodArt, ");
            sqlCmd.Append("GiacenzaFisica = SUM(AIT.Quantita),  ");
            // A lot or serial that is missing or unknown gives id 0 and an empty text, so rows
            // without them still group together instead of dropping out as NULL.
            sqlCmd.Append("IdLotto = ISNULL(AL.IdLotto,0), Lotto = ISNULL(AIT.Lotto,''), IdMatricola = ISNULL(AM.IdMatricola,0), Matricola = ISNULL(AIT.Matricola, ''),  ");
            sqlCmd.Append("IdCoordinataX = ISNULL(CX.IdCoordinata,0), CoordinataX = ISNULL(AIT.CoordinataX,''), ");
            sqlCmd.Append("IdCoordinataY = ISNULL(CY.IdCoordinata,0), CoordinataY = ISNULL(AIT.CoordinataY,''), ");
            sqlCmd.Append("IdCoordinataZ = ISNULL(CZ.IdCoordinata,0), CoordinataZ = ISNULL(AIT.CoordinataZ,''), ");
            sqlCmd.Append("IdCoordinataW = ISNULL(CW.IdCoordinata,0), CoordinataW = ISNULL(AIT.CoordinataW,''), ");
            sqlCmd.Append("ImportatoDaFile = 1, RDM.IdRiga ");
            sqlCmd.AppendFormat("FROM {0} AIT ",fileDaImportare.DettagliImportatiTable.TableName);
            sqlCmd.Append("INNER JOIN MAGAnagraficaArticoli AA ");
            sqlCmd.Append("ON  AA.CodArt = AIT.CodArt ");
            // Order lines are joined on the article only. An article that appears on two order
            // lines therefore yields two detail rows, one for each IdRiga.
            sqlCmd.AppendFormat("INNER  JOIN {0} RDM ", Entity.OrdiniProduzione.TableName);
            sqlCmd.Append("ON  RDM.Articolo = AIT.CodArt ");
            // The existing-row check compares texts with NULL read as empty, so a file row with no
            // lot matches a stored row whose Lotto is NULL or empty.
            sqlCmd.AppendFormat("LEFT OUTER JOIN {0} RDT ", Entity.TabellaDettagliMovimentazione.TableName);
            sqlCmd.Append("ON ISNULL(AIT.CodArt,'') = ISNULL(RDT.Articolo,'') AND ");
            sqlCmd.Append("ISNULL(AIT.Lotto,'') = ISNULL(RDT.Lotto,'') AND ");
            sqlCmd.Append("ISNULL(AIT.Matricola,'') = ISNULL(RDT.Matricola,'') AND ");
            sqlCmd.Append("ISNULL(AIT.CoordinataX,'') = ISNULL(RDT.CoordinataX,'') AND ");
            sqlCmd.Append("ISNULL(AIT.CoordinataY,'') = ISNULL(RDT.CoordinataY,'') AND ");
            sqlCmd.Append("ISNULL(AIT.CoordinataZ,'') = ISNULL(RDT.CoordinataZ,'') AND ");
            sqlCmd.Append("ISNULL(AIT.CoordinataW,'') = ISNULL(RDT.CoordinataW,'') ");
            // Lots and serials are resolved by article plus code, so the same lot code under
            // another article is not picked up.
            sqlCmd.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ");
            sqlCmd.Append("ON AIT.CodArt = AL.CodArt AND AIT.Lotto = AL.CodLotto ");
            sqlCmd.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ");
            sqlCmd.Append("ON AIT.CodArt = AM.CodArt AND AIT.Matricola = AM.CodMatricola ");
            // Location texts are matched by description. Type 0 is accepted on every axis,
            // together with that axis's own type: 1 for X, 2 for Y, 3 for Z and 4 for W.
            sqlCmd.Append("LEFT OUTER JOIN MAGCoordinate CX ");
            sqlCmd.Append("ON AIT.CoordinataX = CX.Descrizione AND (CX.TipoCoordinata = 0 OR CX.TipoCoordinata = 1) ");
            sqlCmd.Append("LEFT OUTER JOIN MAGCoordinate CY ");
            sqlCmd.Append("ON AIT.CoordinataY = CY.Descrizione AND (CY.TipoCoordinata = 0 OR CY.TipoCoordinata = 2) ");
            sqlCmd.Append("LEFT OUTER JOIN MAGCoordinate CZ ");
            sqlCmd.Append("ON AIT.CoordinataZ = CZ.Descrizione AND (CZ.TipoCoordinata = 0 OR CZ.TipoCoordinata = 3) ");
            sqlCmd.Append("LEFT OUTER JOIN MAGCoordinate CW ");
            sqlCmd.Append("ON AIT.CoordinataW = CW.Descrizione AND (CW.TipoCoordinata = 0 OR CW.TipoCoordinata = 4) ");
            // RDT.Articolo IS NULL keeps only the groups that found no existing row in the LEFT
            // JOIN above.
            sqlCmd.Append("WHERE RDT.Articolo IS NULL AND AA.TipoArticolo = 0  ");
            // The GROUP BY repeats the ISNULL expressions of the SELECT, so a NULL lot and an
            // empty lot fall into the same group.
            sqlCmd.Append("GROUP BY AIT.CodArt, ");
            sqlCmd.Append("ISNULL(AL.IdLotto,0), ISNULL(AIT.Lotto,''), ");
            sqlCmd.Append("ISNULL(AM.IdMatricola,0), ISNULL(AIT.Matricola, ''), ");
            sqlCmd.Append("ISNULL(CX.IdCoordinata,0), ISNULL(AIT.CoordinataX,''), ");
            sqlCmd.Append("ISNULL(CY.IdCoordinata,0), ISNULL(AIT.CoordinataY,''), ");
            sqlCmd.Append("ISNULL(CZ.IdCoordinata,0), ISNULL(AIT.CoordinataZ,''), ");
            sqlCmd.Append("ISNULL(CW.IdCoordinata,0), ISNULL(AIT.CoordinataW,''), ");
            sqlCmd.Append("RDM.IdRiga ");
            dataDB.ExecuteCommand(sqlCmd.ToString());
        }

        /// <summary>
        /// Replaces the placeholder lot text "&lt;Da Assegnare&gt;" with a generated code, for
        /// lot-managed articles whose registry flag GeneraCodiceLottoPreSalvataggio is set. The
        /// SELECT returns one row per placeholder detail row, not one per article. When an article
        /// has two such rows, the first UPDATE already changes both. The second pass still calls
        /// GetCodice, but its UPDATE finds no placeholder left.
        /// </summary>
        private void AggiornaRigheLottoDaAssegnare()
        {
            StringBuilder sqlCmd = new StringBuilder();

            DataDB dataDB = DataDBFactory.DBCreate();
            DataTable dtb = new DataTable();
            sqlCmd.AppendFormat("SELECT RS.Articolo, AA.GeneraCodiceLottoPreSalvataggio FROM {0} RS ", Entity.TabellaDettagliMovimentazione.TableName);
            sqlCmd.Append("INNER JOIN MAGAnagraficaArticoli AA ON RS.Articolo = AA.CodArt ");
            // The placeholder is matched as an exact string, so rows with any other lot text,
            // including an empty one, are not touched.
            sqlCmd.AppendFormat("WHERE Lotto = '{0}' AND AA.GestitoLotti = 1 ", "<Da Assegnare>");

            dataDB.ExecuteRead(dtb, sqlCmd.ToString());
            if (dtb.Rows.Count > 0)
            {
                foreach (DataRow r in dtb.Rows)
                {
                    //Calcola numero assegnato
                    Common.NumerazioneLottiMatricoleDataLayer nlmDataLayer = CreateDataLayer<Common.NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");

                    // When the flag is false, the placeholder stays and no UPDATE runs, so those
                    // rows still read "<Da Assegnare>".
                    string CodiceLottoDaAssegnare = "<Da Assegnare>";
                    if (DataTableHelper.GetField<bool>(r, "GeneraCodiceLottoPreSalvataggio"))
                    {
                        // The lot code is requested for this row's article and the application
                        // date, with true as the first argument.
                        CodiceLottoDaAssegnare = nlmDataLayer.GetCodice<Common.ParametriLotti>(true, DataTableHelper.GetField<string>(r, "Articolo"), UserContext.Current.DataApplicazione.Date);

                        sqlCmd.Clear();
                        sqlCmd.AppendFormat("UPDATE {0} ", Entity.TabellaDettagliMovimentazione.TableName);
                        // The generated code goes through SqlText, so a quote inside it is doubled
                        // before being placed in the literal.
                        sqlCmd.AppendFormat("SET Lotto = '{0}' ", SqlText(CodiceLottoDaAssegnare));
                        // The UPDATE works by article and placeholder, not by row, so every
                        // placeholder row of that article gets the same code.
                        sqlCmd.AppendFormat("WHERE Articolo = '{0}' AND Lotto = '{1}' ", SqlText(DataTableHelper.GetField<string>(r, "Articolo")), "<Da Assegnare>");

                        dataDB.ExecuteCommand(sqlCmd.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// First deletes every detail row whose Matricola is the placeholder. Then it adds
        /// single-unit detail rows for serial-managed articles in the given imported table that
        /// match an order line by article. For each such imported row, the number of rows added is
        /// Quantita minus Giacenza, but only when Quantita exceeds Giacenza and Giacenza is
        /// positive. For example, Quantita 5 with Giacenza 2 adds three rows, while Giacenza 0 adds
        /// none.
        /// </summary>
        private void AggiungiRigheMatricola(string tabellaRigheDaImportare)
        {
            StringBuilder sqlCmd = new StringBuilder();


            DataDB dataDB = DataDBFactory.DBCreate();


            // The delete runs before the inserts, so placeholder rows written by an earlier call
            // are removed rather than added to.
            sqlCmd.AppendFormat("DELETE {0} WHERE Matricola = '{1}'", Entity.TabellaDettagliMovimentazione.TableName, "<Da Assegnare>");
            dataDB.ExecuteCommand(sqlCmd.ToString());

            sqlCmd.Clear();
            // AIT.* and RDM.* are read into one row, so the loop can take Quantita, Giacenza,
            // CodArt and MatricoleCaricoAutomatico from the same DataRow.
            sqlCmd.AppendFormat("SELECT AIT.*, RDM.*, AA.GeneraCodiceMatricolaPreSalvataggio FROM {0} AIT ", tabellaRigheDaImportare);
            sqlCmd.Append("INNER JOIN MAGAnagraficaArticoli AA ON AIT.CodArt = AA.CodArt ");
            sqlCmd.AppendFormat("INNER  JOIN {0} RDM ", Entity.OrdiniProduzione.TableName);
            sqlCmd.Append("ON  RDM.Articolo = AIT.CodArt ");
            sqlCmd.Append("WHERE AA.GestitoMatricole = 1 ");

            DataTable dtb = new DataTable();
            dataDB.ExecuteRead(dtb, sqlCmd.ToString());
            if (dtb.Rows.Count > 0)
            {
                foreach (DataRow r in dtb.Rows)
                {
                    // la matricola deve essere aggiunta solo se è gestita matricole e se la quantità della riga è maggiore della giacenza presente nel file
                    // la matricola non deve essere aggiunta se il campo giacenza disponibile in file excel è vuoto
                    if (DataTableHelper.GetField<decimal>(r, "Quantita") > DataTableHelper.GetField<decimal>(r, "Giacenza") && DataTableHelper.GetField<decimal>(r, "Giacenza") > 0)
                    {
                        // Convert.ToInt32 rounds the decimal difference to the nearest integer,
                        // with halves going to the even number. For example, 4.5 − 2 = 2.5 becomes
                        // 2, and 5.5 − 2 = 3.5 becomes 4.
                        int numeroMatricoleDaAggiungere = Convert.ToInt32(DataTableHelper.GetField<decimal>(r, "Quantita") - DataTableHelper.GetField<decimal>(r, "Giacenza"));

                        //Calcola numero assegnato
                        Common.NumerazioneLottiMatricoleDataLayer nlmDataLayer = CreateDataLayer<Common.NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");

                        // Stays empty unless MatricoleCaricoAutomatico is set, in which case the
                        // placeholder is used. A generated code in the loop below overwrites
                        // either value.
                        string CodiceMatricola = string.Empty;

                        if (DataTableHelper.GetField<bool>(r, "MatricoleCaricoAutomatico"))
                        {
                            CodiceMatricola = "<Da Assegnare>";
                        }

                        sqlCmd.Clear();
                        sqlCmd.AppendFormat("SELECT MAX(NrDettaglioMovimentazione) As NrDettaglioMovimentazione FROM {0} WHERE Articolo = '{1}'", Entity.TabellaDettagliMovimentazione.TableName, SqlText(DataTableHelper.GetField<string>(r, "CodArt")) );
                        // The highest NrDettaglioMovimentazione for the article is read once,
                        // before the loop. Each INSERT then increments it first, so with a maximum
                        // of 4 the new rows get 5, 6 and 7.
                        int numeroProgressivo = dataDB.ExecuteScalar<int>(sqlCmd.ToString());
                        // Each pass runs one INSERT. That INSERT writes one row for each group of
                        // the article's imported rows, so an article present in the file with two
                        // lots gets two rows per pass.
                        for (int i = 1; i <= numeroMatricoleDaAggiungere; i++)
                        {
                            // When the flag is set, a new code is generated on every pass, so each
                            // added row gets its own serial. Otherwise all rows share
                            // CodiceMatricola.
                            if (DataTableHelper.GetField<bool>(r, "GeneraCodiceMatricolaPreSalvataggio"))
                            {
                                CodiceMatricola = nlmDataLayer.GetCodice<Common.ParametriMatricole>(true, DataTableHelper.GetField<string>(r, "CodArt"), UserContext.Current.DataApplicazione.Date);
                            }

                            sqlCmd.Clear();
                            sqlCmd.AppendFormat("INSERT INTO {0} ", Entity.TabellaDettagliMovimentazione.TableName);
                            sqlCmd.Append("(IsSelected, NrDettaglioMovimentazione, Articolo, GiacenzaFisica, QuantitaRettifica, IdLotto, Lotto, IdMatricola, Matricola, ");
                            sqlCmd.Append("GestitoMatricole, MatricoleAutomatiche, GeneraCodiceMatricolaPreSalvataggio, CodClasseNumerazioneMatricole, ");
                            sqlCmd.Append("IdCoordinataX, CoordinataX, IdCoordinataY, CoordinataY, IdCoordinataZ, CoordinataZ, IdCoordinataW, CoordinataW, ImportatoDaFile, IdRiga) ");
                            // The incremented number is written into the SQL text, so it is fixed
                            // in the statement before the statement runs.
                            sqlCmd.AppendFormat("SELECT IsSelected = 0, {0},  AIT.CodArt, ", ++numeroProgressivo);
                            // Each added row stands for exactly one unit: both its stock and its
                            // adjustment quantity are 1.
                            sqlCmd.Append("GiacenzaFisica = 1, QuantitaRettifica = 1, ");
                            sqlCmd.AppendFormat("IdLotto = ISNULL(AL.IdLotto,0), Lotto = ISNULL(AIT.Lotto,''), IdMatricola = ISNULL(AM.IdMatricola,0), Matricola = '{0}',  ", SqlText(CodiceMatricola));
                            // The serial-management settings are copied from the matching order
                            // line, and are repeated in the GROUP BY below.
                            sqlCmd.Append("GestitoMatricole = RDM.GestitoMatricole, MatricoleAutomatiche = RDM.MatricoleAutomatiche, GeneraCodiceMatricolaPreSalvataggio = RDM.GeneraCodiceMatricolaPreSalvataggio, CodClasseNumerazioneMatricole = RDM.CodClasseNumerazioneMatricole, ");
                            sqlCmd.Append("IdCoordinataX = ISNULL(CX.IdCoordinata,0), CoordinataX = ISNULL(AIT.CoordinataX,''), ");
                            sqlCmd.Append("IdCoordinataY = ISNULL(CY.IdCoordinata,0), CoordinataY = ISNULL(AIT.CoordinataY,''), ");
                            sqlCmd.Append("IdCoordinataZ = ISNULL(CZ.IdCoordinata,0), CoordinataZ = ISNULL(AIT.CoordinataZ,''), ");
                            sqlCmd.Append("IdCoordinataW = ISNULL(CW.IdCoordinata,0), CoordinataW = ISNULL(AIT.CoordinataW,''), ");
                            sqlCmd.Append("ImportatoDaFile = CAST(1 AS BIT), RDM.IdRiga ");
                            sqlCmd.AppendFormat("FROM {0} AIT ", tabellaRigheDaImportare);
                            sqlCmd.Append("INNER JOIN MAGAnagraficaArticoli AA ");
                            sqlCmd.Append("ON  AA.CodArt = AIT.CodArt ");
                            sqlCmd.AppendFormat("INNER  JOIN {0} RDM ", Entity.OrdiniProduzione.TableName);
                            sqlCmd.Append("ON  RDM.Articolo = AIT.CodArt ");
                            sqlCmd.AppendFormat("LEFT OUTER JOIN {0} RDT ", Entity.TabellaDettagliMovimentazione.TableName);
                            sqlCmd.Append("ON ISNULL(AIT.CodArt,'') = ISNULL(RDT.Articolo,'') AND ");
                            sqlCmd.Append("ISNULL(AIT.Lotto,'') = ISNULL(RDT.Lotto,'') AND ");
                            sqlCmd.Append("ISNULL(AIT.Matricola,'') = ISNULL(RDT.Matricola,'') AND ");
                            sqlCmd.Append("ISNULL(AIT.CoordinataX,'') = ISNULL(RDT.CoordinataX,'') AND ");
                            sqlCmd.Append("ISNULL(AIT.CoordinataY,'') = ISNULL(RDT.CoordinataY,'') AND ");
                            sqlCmd.Append("ISNULL(AIT.CoordinataZ,'') = ISNULL(RDT.CoordinataZ,'') AND ");
                            sqlCmd.Append("ISNULL(AIT.CoordinataW,'') = ISNULL(RDT.CoordinataW,'') ");
                            sqlCmd.Append("LEFT OUTER JOIN MAGAnagraficaLotti AL ");
                            sqlCmd.Append("ON AIT.Lotto = AL.CodLotto ");
                            sqlCmd.Append("LEFT OUTER JOIN MAGAnagraficaMatricole AM ");
                            sqlCmd.Append("ON AIT.Lotto = AM.CodMatricola ");
                            sqlCmd.Append("LEFT OUTER JOIN MAGCoordinate CX ");
                            sqlCmd.Append("ON AIT.CoordinataX = CX.Descrizione AND (CX.TipoCoordinata = 0 OR CX.TipoCoordinata = 1) ");
                            sqlCmd.Append("LEFT OUTER JOIN MAGCoordinate CY ");
                            sqlCmd.Append("ON AIT.CoordinataY = CY.Descrizione AND (CY.TipoCoordinata = 0 OR CY.TipoCoordinata = 2) ");
                            sqlCmd.Append("LEFT OUTER JOIN MAGCoordinate CZ ");
                            sqlCmd.Append("ON AIT.CoordinataZ = CZ.Descrizione AND (CZ.TipoCoordinata = 0 OR CZ.TipoCoordinata = 3) ");
                            sqlCmd.Append("LEFT OUTER JOIN MAGCoordinate CW ");
                            sqlCmd.Append("ON AIT.CoordinataW = CW.Descrizione AND (CW.TipoCoordinata = 0 OR CW.TipoCoordinata = 4) ");
                            // The article filter ties each INSERT to the article of the DataRow
                            // being processed, even though the source table holds every imported
                            // row.
                            sqlCmd.AppendFormat("WHERE AA.TipoArticolo = 0  AND AA.CodArt = '{0}' ", SqlText(DataTableHelper.GetField<string>(r, "CodArt")));
                            sqlCmd.Append("GROUP BY AIT.CodArt, ");
                            sqlCmd.Append("ISNULL(AL.IdLotto,0), ISNULL(AIT.Lotto,''), ");
                            sqlCmd.Append("ISNULL(AM.IdMatricola,0), ISNULL(AIT.Matricola, ''), ");
                            sqlCmd.Append("ISNULL(CX.IdCoordinata,0), ISNULL(AIT.CoordinataX,''), ");
                            sqlCmd.Append("ISNULL(CY.IdCoordinata,0), ISNULL(AIT.CoordinataY,''), ");
                            sqlCmd.Append("ISNULL(CZ.IdCoordinata,0), ISNULL(AIT.CoordinataZ,''), ");
                            sqlCmd.Append("ISNULL(CW.IdCoordinata,0), ISNULL(AIT.CoordinataW,''), ");
                            // The order-line settings and IdRiga are part of the grouping, so two
                            // order lines for the same article give separate rows.
                            sqlCmd.Append("RDM.GestitoMatricole, RDM.MatricoleAutomatiche, RDM.GeneraCodiceMatricolaPreSalvataggio, RDM.CodClasseNumerazioneMatricole, ");
                            sqlCmd.Append("RDM.IdRiga ");
                            dataDB.ExecuteCommand(sqlCmd.ToString());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can be placed inside a T-SQL string literal. A null
        /// value returns null, which AppendFormat writes as an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            // For example, the text l'articolo becomes l''articolo, which SQL Server reads back as
            // a single quote inside the literal.
            return value == null ? null : value.Replace("'", "''");
        }


        /// <summary>
        /// Merges the valid imported rows into the temp detail table and then marks the order lines
        /// that have something to withdraw. The statements depend on each other's results, so their
        /// order matters: copy stored details, update matching rows at level 2 and level 1, insert
        /// new level-2 rows, derive level-1 rows from them, refresh descriptions, delete empty
        /// rows, recompute the order lines.
        /// </summary>
        protected virtual void AggiornaDettagliDaPrelievoMateriali(FileDaImportareResult fileDaImportare)
        {
            // One DataDB runs every statement of the merge, each sent separately through
            // ExecuteCommand in the order written.
            DataDB dataDBTemp = DataDBFactory.DBCreate();
            StringBuilder sqlCmd = new StringBuilder();

            sqlCmd.Clear();
            // Keeps only imported rows that match an order line in the dialog on three things: the
            // document year (taken from DataDocumento), the document number and the article. Rows
            // that match no order line are dropped here without any message.
            sqlCmd.Append("SELECT DettagliImportatiTable.* " +
                            "INTO " + TempTablePlaceHolder + " " +
                            "FROM " + fileDaImportare.DettagliImportatiTable.TableName + " AS DettagliImportatiTable " +
                            "INNER JOIN " + Entity.OrdiniProduzione.TableName + " AS OrdiniProduzione " +
                            "ON DettagliImportatiTable.AnnoDocumento = YEAR(OrdiniProduzione.DataDocumento) " +
                            "AND DettagliImportatiTable.NumeroDocumento = OrdiniProduzione.NumeroDocumento " +
                            "AND DettagliImportatiTable.CodArt = OrdiniProduzione.CodArt ");

            // This looser table is used only to build the stricter table below and to drive the
            // copy of stored details. The quantity updates and the inserts read the stricter
            // table.
            TempTable ImportedLinesValidiTable = CreateTempTable<Common.RigaArticoloImportatoPrelievoMateriali>("ArticoliImportatiValidiTable", sqlCmd.ToString());

            sqlCmd.Clear();
            // Keeps only the matched rows whose references resolve. A lot-managed article needs a
            // lot that exists for that article. A serial-managed article needs a serial that
            // exists for that article. When the order's deposit manages locations, a non-empty X
            // coordinate must match a known location. Only the X coordinate is checked. An
            // unresolved Y, Z or W value is kept and ends up with id 0 in the later joins.
            sqlCmd.Append("SELECT ArticoliImportatiValidiTable.* " +
                            "INTO " + TempTablePlaceHolder + " " +
                            "FROM " + ImportedLinesValidiTable.TableName + " AS ArticoliImportatiValidiTable " +
                            "INNER JOIN " + Entity.OrdiniProduzione.TableName + " AS OrdiniProduzione " +
                                "ON ArticoliImportatiValidiTable.AnnoDocumento = YEAR(OrdiniProduzione.DataDocumento) " +
                                    "AND ArticoliImportatiValidiTable.NumeroDocumento = OrdiniProduzione.NumeroDocumento " +
                                    "AND ArticoliImportatiValidiTable.CodArt = OrdiniProduzione.CodArt " +
                            "LEFT JOIN MAGAnagraficaArticoli AA " +
                                "ON ArticoliImportatiValidiTable.CodArt = AA.CodArt " +
                            "LEFT JOIN MAGAnagraficaLotti AL " +
                                "ON ArticoliImportatiValidiTable.CodArt = AL.CodArt " +
                                    "AND ArticoliImportatiValidiTable.Lotto = AL.CodLotto " +
                            "LEFT JOIN MAGAnagraficaMatricole AM " +
                                "ON ArticoliImportatiValidiTable.CodArt = AM.CodArt " +
                                    "AND ArticoliImportatiValidiTable.Matricola = AM.CodMatricola " +
                            "LEFT JOIN MAGCoordinate CX " +
                                "ON ArticoliImportatiValidiTable.CoordinataX = CX.Descrizione " +
                                    "AND(CX.TipoCoordinata = 0 OR CX.TipoCoordinata = 1) " +
                            "LEFT JOIN MAGCoordinate CY " +
                                "ON ArticoliImportatiValidiTable.CoordinataY = CY.Descrizione " +
                                    "AND(CY.TipoCoordinata = 0 OR CY.TipoCoordinata = 2) " +
                            "LEFT JOIN MAGCoordinate CZ " +
                                "ON ArticoliImportatiValidiTable.CoordinataZ = CZ.Descrizione " +
                                    "AND(CZ.TipoCoordinata = 0 OR CZ.TipoCoordinata = 3) " +
                            "LEFT JOIN MAGCoordinate CW " +
                                "ON ArticoliImportatiValidiTable.CoordinataW = CW.Descrizione " +
                                    "AND(CW.TipoCoordinata = 0 OR CW.TipoCoordinata = 4) " +
                            "WHERE " +
                            "1 = CASE WHEN AA.GestitoLotti = 1 THEN " +
                                "CASE WHEN ISNULL(AL.CodLotto,'') = '' THEN 0 ELSE 1 END " +
                                "ELSE 1 END AND " +
                            "1 = CASE WHEN AA.GestitoMatricole = 1 THEN " +
                                "CASE WHEN ISNULL(AM.CodMatricola,'') = '' THEN 0 ELSE 1 END " +
                                "ELSE 1 END AND " +
                            "1 = CASE WHEN OrdiniProduzione.Deposito_GestisceUbicazioni = 1 THEN " +
                                "CASE WHEN ISNULL(ArticoliImportatiValidiTable.CoordinataX,'') <> '' AND ISNULL(CX.Descrizione,'') = '' THEN 0 ELSE 1 END " +
                                "ELSE 1 END "
                                );

            // Built from the first filter's rows, so every row here still matches an order line.
            // It feeds both quantity UPDATEs and the level-2 INSERT.
            TempTable DettagliImportatiValidiTable = CreateTempTable<Common.RigaArticoloImportatoPrelievoMateriali>("DettagliImportatiValidiTable", sqlCmd.ToString());

            // Takes the table name without its first 16 characters and its last character, and
            // uses the result as the name to look up in the tempdb catalog. For example, a
            // 40-character name gives the 23 characters at positions 16 to 38. The IF NOT EXISTS
            // below is only correct if this equals the name stored in tempdb sysobjects; if it
            // does not, the Lotto column is never found. The name must be at least 17 characters
            // long, or Substring throws.
            string temptableName = Entity.TabellaDettagliMovimentazione.TableName.Substring(16, Entity.TabellaDettagliMovimentazione.TableName.Length - 17);

            sqlCmd.Clear();
            // Adds the descriptive columns only when the temp detail table has no Lotto column
            // yet, so running the import again on the same table does not try to add them a second
            // time. Every added column is nullable or has a default, so rows already in the table
            // stay valid.
            sqlCmd.AppendFormat("IF NOT EXISTS(SELECT * FROM [tempdb].[dbo].sysobjects o INNER JOIN [tempdb].[dbo].syscolumns c ON o.id = c.id WHERE o.name = '{0}' AND c.name = 'Lotto') ", temptableName);
            sqlCmd.Append("BEGIN ");
            // The columns are added to the temp detail table itself, so the statements that
            // follow, and the reads in GetRigheDettagliMovimentazione, can use them.
            sqlCmd.AppendFormat("ALTER TABLE {0} ADD ", Entity.TabellaDettagliMovimentazione.TableName);
            sqlCmd.Append("Lotto varchar(50) NULL, ");
            sqlCmd.Append("Matricola varchar(50) NULL, ");
            sqlCmd.Append("CodMatricolaEsterna varchar(50) NULL, ");
            sqlCmd.Append("Anno INT NOT NULL DEFAULT(0), ");
            sqlCmd.Append("CoordinataX varchar(40) NULL, ");
            sqlCmd.Append("CoordinataY varchar(40) NULL, ");
            sqlCmd.Append("CoordinataZ varchar(40) NULL, ");
            sqlCmd.Append("CoordinataW varchar(40) NULL, ");
            sqlCmd.Append("Variante1 varchar(40) NULL, ");
            sqlCmd.Append("Variante2 varchar(40) NULL, ");
            sqlCmd.Append("Variante3 varchar(40) NULL, ");
            sqlCmd.Append("Variante4 varchar(40) NULL, ");
            sqlCmd.Append("Variante5 varchar(40) NULL, ");
            sqlCmd.Append("DescrizioneDettaglio varchar(50) NULL, ");
            sqlCmd.Append("IdAnagrafica INT NOT NULL DEFAULT(0), ");
            sqlCmd.Append("DataProduzione DateTime NULL, ");
            sqlCmd.Append("DataCarico DateTime NULL, ");
            sqlCmd.Append("DataScadenza DateTime NULL, ");
            sqlCmd.Append("Riferimento varchar(100) NULL, ");
            sqlCmd.Append("StatoQualita smallint NOT NULL DEFAULT(0) ");
            sqlCmd.Append("END ");
            // Runs as its own command before any statement that writes Lotto, Matricola or the
            // other added columns.
            dataDBTemp.ExecuteCommand(sqlCmd.ToString());

            // The HAVING clause below keeps only details that still have a quantity open.
            // QtaDettaglio minus the summed QtaPrelevata and QtaProduzione must be positive, and
            // the same must hold for the base amounts. For example, 10 ordered, 4 withdrawn and 3
            // produced leaves 3, so the detail is copied. With 10, 6 and 4, nothing is left, and
            // it is not copied.
            sqlCmd.Clear();
            // For order lines that have no rows yet in the temp detail table, this copies the
            // existing movement details from PRDDocDettaglioMovimentazione with their quantities
            // set to zero. Lines that already have details are skipped by the
            // ISNULL(Dettagli.IdDoc, 0) = 0 filter. The imported quantities are written onto these
            // rows by the UPDATE statements that follow.
            sqlCmd.Append(";WITH CTE_OrdiniProduzioneSenzaDettagli " +
                              "AS( " +
                              "  SELECT OrdiniProduzione.IdDoc, OrdiniProduzione.IdRiga " +
                              "  FROM " + ImportedLinesValidiTable.TableName + " AS ArticoliImportatiValidiTable " +
                              "  INNER JOIN " + Entity.OrdiniProduzione.TableName + " AS OrdiniProduzione " +
                              "        ON ArticoliImportatiValidiTable.AnnoDocumento = YEAR(OrdiniProduzione.DataDocumento) " +
                              "            AND ArticoliImportatiValidiTable.NumeroDocumento = OrdiniProduzione.NumeroDocumento " +
                              "            AND ArticoliImportatiValidiTable.CodArt = OrdiniProduzione.CodArt " +
                              "        LEFT JOIN " + Entity.TabellaDettagliMovimentazione.TableName + " Dettagli " +
                              "            ON OrdiniProduzione.IdDoc = Dettagli.IdDoc AND OrdiniProduzione.IdRiga = Dettagli.IdRiga " +
                              "    WHERE ISNULL(Dettagli.IdDoc, 0) = 0 " +
                              "    ) " +

                            "INSERT INTO " + Entity.TabellaDettagliMovimentazione.TableName + " " +
                                "(IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, " +
                                "QtaDettaglio, QtaDettaglioBase, FattoreConversione, " +
                                "IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, " +
                                "NrDettaglioMovLink, NrRigaDettaglioFiltrato, " +
                                "IdVariante1, IdVariante2, IdVariante3, IdVariante4, IdVariante5, " +
                                "Attributo, CodCommessa, CodSottoCommessa, RigaSostituita, " +
                                "Lotto, Matricola, CodMatricolaEsterna, Anno, " +
                                "CoordinataX, CoordinataY, CoordinataZ, CoordinataW, " +
                                "Variante1, Variante2, Variante3, Variante4, Variante5) " +
                            "SELECT DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, " +
                                "QtaDettaglio = CAST(0 as decimal(19,8)), QtaDettaglioBase = CAST(0 as decimal(19,8)), DM.FattoreConversione, " +
                                "DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, " +
                                "DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, " +
                                "DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, " +
                                "DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, DM.RigaSostituita, " +
                                "AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)) As Anno, " +
                                "CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, " +
                                "V1.Descrizione Variante1, V2.Descrizione Variante2, V3.Descrizione Variante3, V4.Descrizione Variante4, V5.Descrizione Variante5 " +
                            "FROM CTE_OrdiniProduzioneSenzaDettagli " +
                                "INNER JOIN PRDDocDettaglioMovimentazione DM " +
                                    "ON CTE_OrdiniProduzioneSenzaDettagli.IdDoc = DM.IdDoc AND CTE_OrdiniProduzioneSenzaDettagli.IdRiga = DM.IdRiga " +
                                "INNER JOIN PRDDocDettaglioRighe DR " +
                                    "ON DM.IdDoc = DR.IdDoc AND DM.IdRiga = DR.IdRiga AND DM.NrDettaglio = DR.NrDettaglio " +
                                "INNER JOIN PRDDocDettaglioEvasione DE " +
                                    "ON DM.IdDoc = DE.IdDoc AND DM.IdRiga = DE.IdRiga AND DM.NrDettaglio = DE.NrDettaglio AND DM.NrDettaglioMov = DE.NrDettaglioMov " +
                                "INNER JOIN PRDDocRighe R " +
                                    "ON DR.IdDoc = R.IdDoc AND DR.IdRiga = R.IdRiga " +
                                "LEFT OUTER JOIN MAGAnagraficaLotti AL " +
                                    "ON DM.IdLotto = AL.IdLotto " +
                                "LEFT OUTER JOIN MAGAnagraficaMatricole AM " +
                                    "ON DM.IdMatricola = AM.IdMatricola " +
                                "LEFT OUTER JOIN MAGCoordinate CX " +
                                    "ON DM.IdCoordinataX = CX.IdCoordinata " +
                                "LEFT OUTER JOIN MAGCoordinate CY " +
                                    "ON DM.IdCoordinataY = CY.IdCoordinata " +
                                "LEFT OUTER JOIN MAGCoordinate CZ " +
                                    "ON DM.IdCoordinataZ = CZ.IdCoordinata " +
                                "LEFT OUTER JOIN MAGCoordinate CW " +
                                    "ON DM.IdCoordinataW = CW.IdCoordinata " +
                                "LEFT OUTER JOIN MAGVariantiRighe V1 " +
                                    "ON DM.IdVariante1 = V1.IdVariante " +
                                "LEFT OUTER JOIN MAGVariantiRighe V2 " +
                                    "ON DM.IdVariante2 = V2.IdVariante " +
                                "LEFT OUTER JOIN MAGVariantiRighe V3 " +
                                    "ON DM.IdVariante3 = V3.IdVariante " +
                                "LEFT OUTER JOIN MAGVariantiRighe V4 " +
                                    "ON DM.IdVariante4 = V4.IdVariante " +
                                "LEFT OUTER JOIN MAGVariantiRighe V5 " +
                                    "ON DM.IdVariante5 = V5.IdVariante " +
                                "LEFT OUTER JOIN MAGCausaliMagazzino C " +
                                    "ON DR.Codcausale = C.Codcausale " +
                            "GROUP BY DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov, DM.QtaDettaglio, DM.QtaDettaglioBase, DM.FattoreConversione, DM.IdMatricola, DM.IdLotto, DM.IdCoordinataX, DM.IdCoordinataY, DM.IdCoordinataZ, DM.IdCoordinataW, DM.NrDettaglioMovLink, DM.NrRigaDettaglioFiltrato, DM.IdVariante1, DM.IdVariante2, DM.IdVariante3, DM.IdVariante4, DM.IdVariante5, DM.Attributo, DM.CodCommessa, DM.CodSottoCommessa, DM.RigaSostituita, R.CodArt, AL.CodLotto, AM.CodMatricola, AM.CodMatricolaEsterna,  ISNULL(AL.Anno, ISNULL(AM.Anno, 0)), CX.Descrizione, CY.Descrizione, CZ.Descrizione, CW.Descrizione, V1.Descrizione, V2.Descrizione, V3.Descrizione, V4.Descrizione, V5.Descrizione, C.FlagQtaDisponibile " +
                            "HAVING(DM.QtaDettaglio - SUM(DE.QtaPrelevata) - SUM(DE.QtaProduzione)) > 0 AND(DM.QtaDettaglioBase - SUM(DE.QtaPrelevataBase) - SUM(DE.QtaProduzioneBase)) > 0 " +
                            "ORDER BY DM.IdDoc, DM.IdRiga, DM.NrDettaglio, DM.NrDettaglioMov "
                            );
            // The CTE is driven by the looser filter table. An order line therefore gets its
            // stored details copied even when its imported rows later fail the lot, serial or
            // location checks. Copied rows keep their original NrDettaglio and NrDettaglioMov,
            // which lets the UPDATEs below find them by id.
            dataDBTemp.ExecuteCommand(sqlCmd.ToString());

            // The quantity is overwritten with the file's value, not added to it. For example, a
            // stored level-2 detail for lot L1 that held 0 after the copy above becomes 3 when the
            // file lists 3 for L1, and importing the same file again still gives 3.
            sqlCmd.Clear();
            // Writes the imported quantity onto level-2 details (NrDettaglio = 2) that already
            // exist and have the same lot, serial and X/Y/Z/W location ids. A missing id counts as
            // 0 on both sides. The base quantity is Quantita times the order line's
            // FattoreConversione; for example, 3 × 2.5 = 7.5. The WHERE clause limits the update
            // to rows the LEFT JOIN actually matched.
            sqlCmd.Append("UPDATE Dettagli " +
                            "SET QtaDettaglio = DettagliImportatiValidiTable.Quantita, QtaDettaglioBase = DettagliImportatiValidiTable.Quantita * OrdiniProduzione.FattoreConversione " +
                            "FROM " + DettagliImportatiValidiTable.TableName + " AS DettagliImportatiValidiTable " +
                                "INNER JOIN " + Entity.OrdiniProduzione.TableName + " AS OrdiniProduzione " +
                                    "ON DettagliImportatiValidiTable.AnnoDocumento = YEAR(OrdiniProduzione.DataDocumento) " +
                                        "AND DettagliImportatiValidiTable.NumeroDocumento = OrdiniProduzione.NumeroDocumento " +
                                        "AND DettagliImportatiValidiTable.CodArt = OrdiniProduzione.CodArt " +
                                "LEFT JOIN MAGAnagraficaArticoli AA " +
                                    "ON DettagliImportatiValidiTable.CodArt = AA.CodArt " +
                                "LEFT JOIN MAGAnagraficaLotti AL " +
                                    "ON DettagliImportatiValidiTable.CodArt = AL.CodArt " +
                                        "AND DettagliImportatiValidiTable.Lotto = AL.CodLotto " +
                                "LEFT JOIN MAGAnagraficaMatricole AM " +
                                    "ON DettagliImportatiValidiTable.CodArt = AM.CodArt " +
                                        "AND DettagliImportatiValidiTable.Matricola = AM.CodMatricola " +
                                "LEFT JOIN MAGCoordinate CX " +
                                    "ON DettagliImportatiValidiTable.CoordinataX = CX.Descrizione " +
                                        "AND(CX.TipoCoordinata = 0 OR CX.TipoCoordinata = 1) " +
                                "LEFT JOIN MAGCoordinate CY " +
                                    "ON DettagliImportatiValidiTable.CoordinataY = CY.Descrizione " +
                                        "AND(CY.TipoCoordinata = 0 OR CY.TipoCoordinata = 2) " +
                                "LEFT JOIN MAGCoordinate CZ " +
                                    "ON DettagliImportatiValidiTable.CoordinataZ = CZ.Descrizione " +
                                        "AND(CZ.TipoCoordinata = 0 OR CZ.TipoCoordinata = 3) " +
                                "LEFT JOIN MAGCoordinate CW " +
                                    "ON DettagliImportatiValidiTable.CoordinataW = CW.Descrizione " +
                                        "AND(CW.TipoCoordinata = 0 OR CW.TipoCoordinata = 4) " +
                                "LEFT JOIN " + Entity.TabellaDettagliMovimentazione.TableName + " Dettagli " +
                                   "ON OrdiniProduzione.IdDoc = Dettagli.IdDoc " +
                                        "AND OrdiniProduzione.IdRiga = Dettagli.IdRiga " +
                                        "AND Dettagli.NrDettaglio = 2 " +
                                        "AND ISNULL(Dettagli.IdLotto,0) = ISNULL(AL.IdLotto,0) " +
                                        "AND ISNULL(Dettagli.IdMatricola, 0) = ISNULL(AM.IdMatricola, 0) " +
                                        "AND ISNULL(Dettagli.IdCoordinataX, 0) = ISNULL(CX.IdCoordinata, 0) " +
                                        "AND ISNULL(Dettagli.IdCoordinataY, 0) = ISNULL(CY.IdCoordinata, 0) " +
                                        "AND ISNULL(Dettagli.IdCoordinataZ, 0) = ISNULL(CZ.IdCoordinata, 0) " +
                                        "AND ISNULL(Dettagli.IdCoordinataW, 0) = ISNULL(CW.IdCoordinata, 0) " +
                            "WHERE ISNULL(Dettagli.IdDoc, 0) <> 0 ");
            // Only the level-2 rows that matched were changed. Imported rows without a match are
            // handled by the level-2 INSERT further down.
            dataDBTemp.ExecuteCommand(sqlCmd.ToString());

            sqlCmd.Clear();
            // Does the same as the level-2 update, for level-1 details (NrDettaglio = 1) with the
            // same lot, serial and location ids. It does not depend on the level-2 update, because
            // both read directly from the valid imported rows.
            sqlCmd.Append("UPDATE Dettagli " +
                            "SET QtaDettaglio = DettagliImportatiValidiTable.Quantita, QtaDettaglioBase = DettagliImportatiValidiTable.Quantita * OrdiniProduzione.FattoreConversione " +
                            "FROM " + DettagliImportatiValidiTable.TableName + " AS DettagliImportatiValidiTable " +
                                "INNER JOIN " + Entity.OrdiniProduzione.TableName + " AS OrdiniProduzione " +
                                    "ON DettagliImportatiValidiTable.AnnoDocumento = YEAR(OrdiniProduzione.DataDocumento) " +
                                        "AND DettagliImportatiValidiTable.NumeroDocumento = OrdiniProduzione.NumeroDocumento " +
                                        "AND DettagliImportatiValidiTable.CodArt = OrdiniProduzione.CodArt " +
                                "LEFT JOIN MAGAnagraficaArticoli AA " +
                                    "ON DettagliImportatiValidiTable.CodArt = AA.CodArt " +
                                "LEFT JOIN MAGAnagraficaLotti AL " +
                                    "ON DettagliImportatiValidiTable.CodArt = AL.CodArt " +
                                        "AND DettagliImportatiValidiTable.Lotto = AL.CodLotto " +
                                "LEFT JOIN MAGAnagraficaMatricole AM " +
                                    "ON DettagliImportatiValidiTable.CodArt = AM.CodArt " +
                                        "AND DettagliImportatiValidiTable.Matricola = AM.CodMatricola " +
                                "LEFT JOIN MAGCoordinate CX " +
                                    "ON DettagliImportatiValidiTable.CoordinataX = CX.Descrizione " +
                                        "AND(CX.TipoCoordinata = 0 OR CX.TipoCoordinata = 1) " +
                                "LEFT JOIN MAGCoordinate CY " +
                                    "ON DettagliImportatiValidiTable.CoordinataY = CY.Descrizione " +
                                        "AND(CY.TipoCoordinata = 0 OR CY.TipoCoordinata = 2) " +
                                "LEFT JOIN MAGCoordinate CZ " +
                                    "ON DettagliImportatiValidiTable.CoordinataZ = CZ.Descrizione " +
                                        "AND(CZ.TipoCoordinata = 0 OR CZ.TipoCoordinata = 3) " +
                                "LEFT JOIN MAGCoordinate CW " +
                                    "ON DettagliImportatiValidiTable.CoordinataW = CW.Descrizione " +
                                        "AND(CW.TipoCoordinata = 0 OR CW.TipoCoordinata = 4) " +
                                "LEFT JOIN " + Entity.TabellaDettagliMovimentazione.TableName + " Dettagli " +
                                   "ON OrdiniProduzione.IdDoc = Dettagli.IdDoc " +
                                        "AND OrdiniProduzione.IdRiga = Dettagli.IdRiga " +
                                        "AND Dettagli.NrDettaglio = 1 " +
                                        "AND ISNULL(Dettagli.IdLotto,0) = ISNULL(AL.IdLotto,0) " +
                                        "AND ISNULL(Dettagli.IdMatricola, 0) = ISNULL(AM.IdMatricola, 0) " +
                                        "AND ISNULL(Dettagli.IdCoordinataX, 0) = ISNULL(CX.IdCoordinata, 0) " +
                                        "AND ISNULL(Dettagli.IdCoordinataY, 0) = ISNULL(CY.IdCoordinata, 0) " +
                                        "AND ISNULL(Dettagli.IdCoordinataZ, 0) = ISNULL(CZ.IdCoordinata, 0) " +
                                        "AND ISNULL(Dettagli.IdCoordinataW, 0) = ISNULL(CW.IdCoordinata, 0) " +
                            "WHERE ISNULL(Dettagli.IdDoc, 0) <> 0 ");
            // Level-1 rows created by the insert further down carry location ids of 0. On a later
            // run they therefore match only imported rows whose locations all resolve to id 0.
            dataDBTemp.ExecuteCommand(sqlCmd.ToString());
            

            // NrDettaglioMov continues after the highest existing number among the line's level-2
            // rows that carry a lot, serial, location, variant, job, sub-job or attribute. For
            // example, with a maximum of 3 and two new rows for the line, the new rows get 4 and
            // 5. Rows with none of these values do not count toward the maximum, and a line that
            // has no counted rows starts at 1.
            sqlCmd.Clear();                       
            // Inserts level-2 details (NrDettaglio = 2) for valid imported rows that found no
            // level-2 row with the same lot, serial and location ids in the UPDATE above.
            // ISNULL(Dettagli.IdDoc, 0) = 0 keeps the rows that were already updated from being
            // inserted again.
            sqlCmd.Append("INSERT INTO " + Entity.TabellaDettagliMovimentazione.TableName + " " +
                        "(IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, " +
                        "QtaDettaglio, QtaDettaglioBase, FattoreConversione, " +
                        "IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, " +
                        "Lotto, Matricola, CodMatricolaEsterna, Anno, " +
                        "CoordinataX, CoordinataY, CoordinataZ, CoordinataW, " +
                        "DescrizioneDettaglio, IdAnagrafica, DataProduzione, DataCarico, DataScadenza, Riferimento, StatoQualita, " +
                        "NrDettaglioMovLink, NrRigaDettaglioFiltrato, " +
                        "DettaglioFittizioDaImportazione, IsSelected, TempTableColumnState) " +
                        "SELECT OrdiniProduzione.IdDoc, OrdiniProduzione.IdRiga, NrDettaglio = 2,  " +
                        "NrDettaglioMov = ISNULL(MaxNrDettMov.NrDettaglioMov, 0) + Row_number() OVER(PARTITION BY OrdiniProduzione.IdDoc, OrdiniProduzione.IdRiga ORDER BY OrdiniProduzione.IdDoc, OrdiniProduzione.IdRiga),  " +
                        "QtaDettaglio = DettagliImportatiValidiTable.Quantita, QtaDettaglioBase = DettagliImportatiValidiTable.Quantita * OrdiniProduzione.FattoreConversione, OrdiniProduzione.FattoreConversione,  " +
                        "IdMatricola = ISNULL(AM.IdMatricola, 0), IdLotto = ISNULL(AL.IdLotto, 0), IdCoordinataX = ISNULL(CX.IdCoordinata, 0), IdCoordinataY = ISNULL(CY.IdCoordinata, 0), IdCoordinataZ = ISNULL(CZ.IdCoordinata, 0), IdCoordinataW = ISNULL(CW.IdCoordinata, 0),  " +
                        "AL.CodLotto Lotto, AM.CodMatricola Matricola, AM.CodMatricolaEsterna, ISNULL(AL.Anno, ISNULL(AM.Anno, 0)) As Anno, " +
                        "CX.Descrizione CoordinataX, CY.Descrizione CoordinataY, CZ.Descrizione CoordinataZ, CW.Descrizione CoordinataW, " +
                        "DescrizioneDettaglio = Isnull(AL.Descrizione, AM.Descrizione), IdAnagrafica = Isnull(AL.IdAnagrafica, ISNULL(AM.IdAnagrafica,0)), " +
                        "DataProduzione = Isnull(AL.DataProduzione, AM.DataProduzione), DataCarico = Isnull(AL.DataCarico, AM.DataCarico), " +
                        "DataScadenza = Isnull(AL.DataScadenza, AM.DataScadenza), Riferimento = Isnull(AL.Riferimento, AM.Riferimento), StatoQualita = Isnull(AL.StatoQualita, Isnull(AM.StatoQualita,0)), " +
                        "NrDettaglioMovLink = 0, NrRigaDettaglioFiltrato = 1, " +
                        "DettaglioFittizioDaImportazione = 1, IsSelected = 0, TempTableColumnState = 0 " +
                        "FROM " + DettagliImportatiValidiTable.TableName + " AS DettagliImportatiValidiTable " +
                            "INNER JOIN " + Entity.OrdiniProduzione.TableName + " AS OrdiniProduzione " +
                                "ON DettagliImportatiValidiTable.AnnoDocumento = YEAR(OrdiniProduzione.DataDocumento) " +
                                    "AND DettagliImportatiValidiTable.NumeroDocumento = OrdiniProduzione.NumeroDocumento " +
                                    "AND DettagliImportatiValidiTable.CodArt = OrdiniProduzione.CodArt " +
                            "LEFT JOIN MAGAnagraficaArticoli AA " +
                                "ON DettagliImportatiValidiTable.CodArt = AA.CodArt " +
                            "LEFT JOIN MAGAnagraficaLotti AL " +
                                "ON DettagliImportatiValidiTable.CodArt = AL.CodArt " +
                                    "AND DettagliImportatiValidiTable.Lotto = AL.CodLotto " +
                            "LEFT JOIN MAGAnagraficaMatricole AM " +
                                "ON DettagliImportatiValidiTable.CodArt = AM.CodArt " +
                                    "AND DettagliImportatiValidiTable.Matricola = AM.CodMatricola " +
                            "LEFT JOIN MAGCoordinate CX " +
                                "ON DettagliImportatiValidiTable.CoordinataX = CX.Descrizione " +
                                    "AND(CX.TipoCoordinata = 0 OR CX.TipoCoordinata = 1) " +
                            "LEFT JOIN MAGCoordinate CY " +
                                "ON DettagliImportatiValidiTable.CoordinataY = CY.Descrizione " +
                                    "AND(CY.TipoCoordinata = 0 OR CY.TipoCoordinata = 2) " +
                            "LEFT JOIN MAGCoordinate CZ " +
                                "ON DettagliImportatiValidiTable.CoordinataZ = CZ.Descrizione " +
                                    "AND(CZ.TipoCoordinata = 0 OR CZ.TipoCoordinata = 3) " +
                            "LEFT JOIN MAGCoordinate CW " +
                                "ON DettagliImportatiValidiTable.CoordinataW = CW.Descrizione " +
                                    "AND(CW.TipoCoordinata = 0 OR CW.TipoCoordinata = 4) " +
                            "LEFT JOIN " + Entity.TabellaDettagliMovimentazione.TableName + " Dettagli " +
                               "ON OrdiniProduzione.IdDoc = Dettagli.IdDoc " +
                                    "AND OrdiniProduzione.IdRiga = Dettagli.IdRiga " +
                                    "AND Dettagli.NrDettaglio = 2 " +
                                    "AND ISNULL(Dettagli.IdLotto,0) = ISNULL(AL.IdLotto,0) " +
                                    "AND ISNULL(Dettagli.IdMatricola, 0) = ISNULL(AM.IdMatricola, 0) " +
                                    "AND ISNULL(Dettagli.IdCoordinataX, 0) = ISNULL(CX.IdCoordinata, 0) " +
                                    "AND ISNULL(Dettagli.IdCoordinataY, 0) = ISNULL(CY.IdCoordinata, 0) " +
                                    "AND ISNULL(Dettagli.IdCoordinataZ, 0) = ISNULL(CZ.IdCoordinata, 0) " +
                                    "AND ISNULL(Dettagli.IdCoordinataW, 0) = ISNULL(CW.IdCoordinata, 0) " +
                            "LEFT JOIN(SELECT D.IdDoc, D.IdRiga, NrDettaglioMov = Max(ISNULL(D.NrDettaglioMov,0)) " +
                                        "FROM " + Entity.TabellaDettagliMovimentazione.TableName + " D " +
                                        "WHERE D.NrDettaglio = 2 " +
                                            "AND (ISNULL(D.IdLotto,0) <> 0 " +
						                        "OR ISNULL(D.IdMatricola, 0) <> 0 " +
            			                        "OR ISNULL(D.IdCoordinataX, 0) <> 0 " +
            			                        "OR ISNULL(D.IdCoordinataY, 0) <> 0 " +
            			                        "OR ISNULL(D.IdCoordinataZ, 0) <> 0 " +
            			                        "OR ISNULL(D.IdCoordinataW, 0) <> 0 " +
                                                "OR ISNULL(D.IdVariante1, 0) <> 0 " +
                                                "OR ISNULL(D.IdVariante2, 0) <> 0 " +
                                                "OR ISNULL(D.IdVariante3, 0) <> 0 " +
                                                "OR ISNULL(D.IdVariante4, 0) <> 0 " +
                                                "OR ISNULL(D.IdVariante5, 0) <> 0 " +
                                                "OR ISNULL(D.CodCommessa, '') <> '' " +
                                                "OR ISNULL(D.CodSottoCommessa, '') <> '' " +
                                                "OR ISNULL(D.Attributo, '') <> '') " +
                                        "GROUP BY D.IdDoc, D.IdRiga) MaxNrDettMov " +
                                "ON OrdiniProduzione.IdDoc = MaxNrDettMov.IdDoc " +
                                    "AND OrdiniProduzione.IdRiga = MaxNrDettMov.IdRiga " +
                        "WHERE ISNULL(Dettagli.IdDoc, 0) = 0 ");
            // New rows carry DettaglioFittizioDaImportazione = 1, NrDettaglioMovLink = 0 and
            // NrRigaDettaglioFiltrato = 1. Their descriptive texts are filled here and rebuilt
            // again by the description UPDATE below.
            dataDBTemp.ExecuteCommand(sqlCmd.ToString());

            // The source alias Dettagli2 has no NrDettaglio filter, so every row in the table is a
            // candidate. A level-1 row with zero location ids finds itself in the join and is
            // skipped. The join sees the table as it was before this statement. For example, two
            // level-2 rows for lot L2 with different locations both produce level-1 rows when no
            // level-1 row for L2 exists yet.
            sqlCmd.Clear();
            // Builds the level-1 details from the level-2 rows already in the table, so it must
            // run after the level-2 insert. The new rows copy lot, serial, quantities and
            // descriptions from the level-2 row, but their location ids are set to 0 and their
            // location texts to NULL. NrDettaglioMovLink stores the NrDettaglioMov of the source
            // row. A source row is skipped when a level-1 row already exists with the same lot
            // and serial and with location ids of 0.
            sqlCmd.Append("INSERT INTO " + Entity.TabellaDettagliMovimentazione.TableName + " " +
                        "(IdDoc, IdRiga, NrDettaglio, NrDettaglioMov, " +
                        "QtaDettaglio, QtaDettaglioBase, FattoreConversione, " +
                        "IdMatricola, IdLotto, IdCoordinataX, IdCoordinataY, IdCoordinataZ, IdCoordinataW, " +
                        "Lotto, Matricola, CodMatricolaEsterna, Anno, " +
                        "CoordinataX, CoordinataY, CoordinataZ, CoordinataW, " +
                        "DescrizioneDettaglio, IdAnagrafica, DataProduzione, DataCarico, DataScadenza, Riferimento, StatoQualita, " +
                        "NrDettaglioMovLink, NrRigaDettaglioFiltrato, " +
                        "DettaglioFittizioDaImportazione, IsSelected, TempTableColumnState) " +
                        "SELECT Dettagli2.IdDoc, Dettagli2.IdRiga, NrDettaglio = 1, " +
                        "NrDettaglioMov = ISNULL(MaxNrDettMov.NrDettaglioMov, 0) + Row_number() OVER(PARTITION BY Dettagli2.IdDoc, Dettagli2.IdRiga ORDER BY Dettagli2.IdDoc, Dettagli2.IdRiga), " +
                        "Dettagli2.QtaDettaglio, Dettagli2.QtaDettaglioBase, Dettagli2.FattoreConversione, " +
                        "Dettagli2.IdMatricola, Dettagli2.IdLotto, IdCoordinataX = 0, IdCoordinataY = 0, IdCoordinataZ = 0, IdCoordinataW = 0, " +
                        "Dettagli2.Lotto, Dettagli2.Matricola, Dettagli2.CodMatricolaEsterna, Dettagli2.Anno, " +
                        "CoordinataX = NULL, CoordinataY = NULL, CoordinataZ = NULL, CoordinataW = NULL, " +
                        "Dettagli2.DescrizioneDettaglio, Dettagli2.IdAnagrafica, " +
                        "Dettagli2.DataProduzione, Dettagli2.DataCarico, " +
                        "Dettagli2.DataScadenza, Dettagli2.Riferimento, " +
                        "Dettagli2.StatoQualita, " +
                        "NrDettaglioMovLink = Dettagli2.NrDettaglioMov, NrRigaDettaglioFiltrato = 1, " +
                        "DettaglioFittizioDaImportazione = 1, IsSelected = 0, TempTableColumnState = 0 " +
                        "FROM " + Entity.TabellaDettagliMovimentazione.TableName + " AS Dettagli2 " +
                            "LEFT JOIN " + Entity.TabellaDettagliMovimentazione.TableName + " AS Dettagli1 " +
                                "ON Dettagli2.IdDoc = Dettagli1.IdDoc " +
                                    "AND Dettagli2.IdRiga = Dettagli1.IdRiga " +
									"AND Dettagli1.NrDettaglio = 1 " +
									"AND ISNULL(Dettagli2.IdLotto,0) = ISNULL(Dettagli1.IdLotto,0) " +
						            "AND ISNULL(Dettagli2.IdMatricola, 0) = ISNULL(Dettagli1.IdMatricola, 0) " +
            			            "AND ISNULL(Dettagli1.IdCoordinataX, 0) = 0 " +
            			            "AND ISNULL(Dettagli1.IdCoordinataY, 0) = 0 " +
            			            "AND ISNULL(Dettagli1.IdCoordinataZ, 0) = 0 " +
            			            "AND ISNULL(Dettagli1.IdCoordinataW, 0) = 0 " +
                            "LEFT JOIN(SELECT D.IdDoc, D.IdRiga, NrDettaglioMov = Max(ISNULL(D.NrDettaglioMov,0)) " +
                                        "FROM " + Entity.TabellaDettagliMovimentazione.TableName + " D " +
                                        "WHERE D.NrDettaglio = 1 " +
                                            "AND (ISNULL(D.IdLotto,0) <> 0 " +
						                        "OR ISNULL(D.IdMatricola, 0) <> 0 " +
            			                        "OR ISNULL(D.IdCoordinataX, 0) <> 0 " +
            			                        "OR ISNULL(D.IdCoordinataY, 0) <> 0 " +
            			                        "OR ISNULL(D.IdCoordinataZ, 0) <> 0 " +
            			                        "OR ISNULL(D.IdCoordinataW, 0) <> 0 " +
                                                "OR ISNULL(D.IdVariante1, 0) <> 0 " +
                                                "OR ISNULL(D.IdVariante2, 0) <> 0 " +
                                                "OR ISNULL(D.IdVariante3, 0) <> 0 " +
                                                "OR ISNULL(D.IdVariante4, 0) <> 0 " +
                                                "OR ISNULL(D.IdVariante5, 0) <> 0 " +
                                                "OR ISNULL(D.CodCommessa, '') <> '' " +
                                                "OR ISNULL(D.CodSottoCommessa, '') <> '' " +
                                                "OR ISNULL(D.Attributo, '') <> '') " +
                                        "GROUP BY D.IdDoc, D.IdRiga) MaxNrDettMov " +
                                "ON Dettagli2.IdDoc = MaxNrDettMov.IdDoc " +
                                    "AND Dettagli2.IdRiga = MaxNrDettMov.IdRiga " +
                        "WHERE ISNULL(Dettagli1.Iddoc,0) = 0 ");
            // Quantities are copied unchanged. Each source row gives its own level-1 row, so two
            // sources with the same lot are not summed into one.
            dataDBTemp.ExecuteCommand(sqlCmd.ToString());

            sqlCmd.Clear();
            // Rebuilds the descriptive columns of every row in the table from its ids. This way,
            // rows copied from stored details and rows inserted from the file show the same texts.
            // A lookup that finds nothing leaves the text NULL. Anno, IdAnagrafica and
            // StatoQualita take the lot's value first, then the serial's value, then 0.
            sqlCmd.Append("UPDATE Dettagli " +
                            "SET Lotto = AL.CodLotto, Matricola = AM.CodMatricola, CodMatricolaEsterna = AM.CodMatricolaEsterna, Anno = ISNULL(AL.Anno, ISNULL(AM.Anno, 0)), " +
                                "CoordinataX = CX.Descrizione, CoordinataY = CY.Descrizione, CoordinataZ = CZ.Descrizione, CoordinataW = CW.Descrizione, " +
                                "Variante1 = V1.Descrizione, Variante2 = V2.Descrizione, Variante3 = V3.Descrizione, Variante4 = V4.Descrizione, Variante5 = V5.Descrizione, " +
                                "DescrizioneDettaglio = Isnull(AL.Descrizione, AM.Descrizione), IdAnagrafica = Isnull(AL.IdAnagrafica, ISNULL(AM.IdAnagrafica,0)), " +
                                "DataProduzione = Isnull(AL.DataProduzione, AM.DataProduzione), DataCarico = Isnull(AL.DataCarico, AM.DataCarico), " +
                                "DataScadenza = Isnull(AL.DataScadenza, AM.DataScadenza), Riferimento = Isnull(AL.Riferimento, AM.Riferimento), StatoQualita = Isnull(AL.StatoQualita, Isnull(AM.StatoQualita,0)) " +
                            "FROM " + Entity.TabellaDettagliMovimentazione.TableName + " AS Dettagli " +
                                "LEFT JOIN MAGAnagraficaLotti AL " +
                                    "ON Dettagli.IdLotto = AL.IdLotto " +
                                "LEFT JOIN MAGAnagraficaMatricole AM " +
                                    "ON Dettagli.IdMatricola = AM.IdMatricola " +
                                "LEFT JOIN MAGCoordinate CX " +
                                    "ON Dettagli.IdCoordinataX = CX.IdCoordinata " +
                                "LEFT JOIN MAGCoordinate CY " +
                                    "ON Dettagli.IdCoordinataY = CY.IdCoordinata " +
                                "LEFT JOIN MAGCoordinate CZ " +
                                    "ON Dettagli.IdCoordinataZ = CZ.IdCoordinata " +
                                "LEFT JOIN MAGCoordinate CW " +
                                    "ON Dettagli.IdCoordinataW = CW.IdCoordinata " +
                                "LEFT JOIN MAGVariantiRighe V1 " +
                                    "ON Dettagli.IdVariante1 = V1.IdVariante " +
                                "LEFT JOIN MAGVariantiRighe V2 " +
                                    "ON Dettagli.IdVariante2 = V2.IdVariante " +
                                "LEFT JOIN MAGVariantiRighe V3 " +
                                    "ON Dettagli.IdVariante3 = V3.IdVariante " +
                                "LEFT JOIN MAGVariantiRighe V4 " +
                                    "ON Dettagli.IdVariante4 = V4.IdVariante " +
                                "LEFT JOIN MAGVariantiRighe V5 " +
                                    "ON Dettagli.IdVariante5 = V5.IdVariante ");
            // Runs after both inserts, so their rows get the same lookups. The variant texts come
            // only from here for rows inserted from the file, because those inserts write no
            // Variante columns.
            dataDBTemp.ExecuteCommand(sqlCmd.ToString());

            // cancello le righe dei dettagli che non hanno quantita 
            sqlCmd.Clear();
            // Removes zero-quantity rows that carry no lot, serial, location, variant, job,
            // sub-job or attribute, because such rows say nothing about what to withdraw. A
            // zero-quantity row that has any of these values is kept. This includes the zeroed
            // copies made from the stored movement details.
            sqlCmd.Append("DELETE Dettagli " +
                        "FROM " + Entity.TabellaDettagliMovimentazione.TableName + " AS Dettagli " +
                        "WHERE ISNULL(Dettagli.QtaDettaglio, 0) = 0 " +
                            "AND (ISNULL(Dettagli.IdLotto,0) = 0 " +
						        "AND ISNULL(Dettagli.IdMatricola, 0) = 0 " +
            			        "AND ISNULL(Dettagli.IdCoordinataX, 0) = 0 " +
            			        "AND ISNULL(Dettagli.IdCoordinataY, 0) = 0 " +
            			        "AND ISNULL(Dettagli.IdCoordinataZ, 0) = 0 " +
            			        "AND ISNULL(Dettagli.IdCoordinataW, 0) = 0 " +
                                "AND ISNULL(Dettagli.IdVariante1, 0) = 0 " +
                                "AND ISNULL(Dettagli.IdVariante2, 0) = 0 " +
                                "AND ISNULL(Dettagli.IdVariante3, 0) = 0 " +
                                "AND ISNULL(Dettagli.IdVariante4, 0) = 0 " +
                                "AND ISNULL(Dettagli.IdVariante5, 0) = 0 " +
                                "AND ISNULL(Dettagli.CodCommessa, '') = '' " +
                                "AND ISNULL(Dettagli.CodSottoCommessa, '') = '' " +
                                "AND ISNULL(Dettagli.Attributo, '') = '') ");
            // Only QtaDettaglio is tested, not QtaDettaglioBase. For example, a copied stored
            // detail with no lot, serial, location, variant, job or attribute, whose quantity the
            // file did not set, still holds 0 and is removed here.
            dataDBTemp.ExecuteCommand(sqlCmd.ToString());

            // Runs last, after the delete, so the totals are taken from the final state of the
            // detail table.
            sqlCmd.Clear();
            // QtaEvadibile is set to the sum of the level-2 base quantities for each order line. A
            // line is selected when that sum or its QtaEvadibileWIP is positive. For example, 7.5
            // + 2.5 gives QtaEvadibile 10, and the line is selected. Lines with no level-2 rows
            // are not in the CTE, so their IsSelected and QtaEvadibile keep their previous values.
            sqlCmd.Append(";WITH CTE_SommatoriDettagli AS( " +
                            "SELECT Dettagli.IdDoc, Dettagli.IdRiga, QtaEvadibile = SUM(Dettagli.QtaDettaglioBase) " +
                            "FROM " + Entity.TabellaDettagliMovimentazione.TableName + " AS Dettagli " +
                            "WHERE Dettagli.NrDettaglio = 2 " +
                            "GROUP BY Dettagli.IdDoc, Dettagli.IdRiga ) " +

                        "UPDATE OrdiniProduzione " +
                        "SET IsSelected = CASE WHEN (OrdiniProduzione.QtaEvadibileWIP > 0 OR (CTE_SommatoriDettagli.QtaEvadibile > 0)) THEN 1 ELSE 0 END, QtaEvadibile = CTE_SommatoriDettagli.QtaEvadibile " +
                        "FROM " + Entity.OrdiniProduzione.TableName + " AS OrdiniProduzione " +
                            "INNER JOIN CTE_SommatoriDettagli " +
                                "ON OrdiniProduzione.IdDoc = CTE_SommatoriDettagli.IdDoc AND OrdiniProduzione.IdRiga = CTE_SommatoriDettagli.IdRiga ");

            // Level-1 rows are left out of the sum. Level-1 rows built by the insert above copy
            // their source quantities, so counting them as well would double the total for those
            // rows.
            dataDBTemp.ExecuteCommand(sqlCmd.ToString());
        }
    }
}
