/*
 * Imports a price list from an uploaded spreadsheet in steps chosen by action name. LeggiFileXls
 * reads the server file into memory, deletes it, parses it through ImportaFileDataLayer and splits
 * the parsed article rows into up to ten serialized temporary files. The paths of those files are
 * kept on the entity and returned in the result. Each ImportaRigheXlsN step then loads one file,
 * deletes it and merges its rows into the table named by TemporaneoArticoli for the entity's
 * IdListino and IdValidita. The import steps find their rows only through the FullPathRighe paths
 * that the read step sets, so the read step has to run before them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;

namespace Pellarex.Listini
{
    /// <summary>
    /// Modal engine whose state lives on an ImportazioneListinoXlsEntity; each step is a separate
    /// Action call, so everything passed from one step to the next travels on that entity.
    /// </summary>
    public class ImportazioneListinoXlsEngine : ModalEngineBase
    {

        protected ImportazioneListinoXlsEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// The as cast yields null when mEntity is another type, and every step below uses the
        /// result without a null check.
        /// </summary>
        protected ImportazioneListinoXlsEntity Entity => mEntity as ImportazioneListinoXlsEntity;

        /// <summary>
        /// Dispatches one step by name: LeggiFileXls parses and splits the file, and
        /// ImportaRigheXls1 to ImportaRigheXls10 import the chunk with the same number. An unknown
        /// name matches no case and returns an empty ResultEntity. Messages and data produced by a
        /// step come back in that result.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity risultato = new ResultEntity();

            try
            {
                switch (actionName)
                {
                    case "LeggiFileXls":
                        LeggiFileXls(risultato);
                        break;
                    case "ImportaRigheXls1":
                        ImportaRigheXls(risultato, 1);
                        break;
                    case "ImportaRigheXls2":
                        ImportaRigheXls(risultato, 2);
                        break;
                    case "ImportaRigheXls3":
                        ImportaRigheXls(risultato, 3);
                        break;
                    case "ImportaRigheXls4":
                        ImportaRigheXls(risultato, 4);
                        break;
                    case "ImportaRigheXls5":
                        ImportaRigheXls(risultato, 5);
                        break;
                    case "ImportaRigheXls6":
                        ImportaRigheXls(risultato, 6);
                        break;
                    case "ImportaRigheXls7":
                        ImportaRigheXls(risultato, 7);
                        break;
                    case "ImportaRigheXls8":
                        ImportaRigheXls(risultato, 8);
                        break;
                    case "ImportaRigheXls9":
                        ImportaRigheXls(risultato, 9);
                        break;
                    case "ImportaRigheXls10":
                        ImportaRigheXls(risultato, 10);
                        break;
                }

                return risultato;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Saves the parsed article rows in chunks of righePerFile. Example: 600,000 rows give
        /// chunk 1 with rows 0 to 249,999, chunk 2 with rows 250,000 to 499,999 and chunk 3 with
        /// the last 100,000. Chunks 4 to 10 are empty, so no file is made and their paths on the
        /// entity are left as they were. With ten chunks at most, up to 2,500,000 rows are saved.
        /// </summary>
        private void LeggiFileXls(ResultEntity resultEntity)
        {
            var righePerFile = 250000; //per righe articolo, dimensione del singolo file salvato su file system

            // The whole file is buffered in memory so that the source can be deleted right after
            // copying, before parsing starts.
            MemoryStream stream = new MemoryStream();

            // FileMode.Open throws if the file does not exist, so calling this step again after
            // the delete below fails here.
            using (var fileStream = new FileStream(Entity.FullPathServerFile, FileMode.Open, FileAccess.Read))
            {
                fileStream.CopyTo(stream);
            }

            //eliminazione del file xls da ServerCache
            File.Delete(Entity.FullPathServerFile);

            var datalayer = CreateDataLayer<ImportaFileDataLayer>("ImportaFileDataLayer");

            // The schema is loaded by code only when the entity does not already carry one.
            if (Entity.SchemaImportazione == null)
            {
                Entity.SchemaImportazione = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.CodSchemaImportazione);
            }
            // With a registry id, the parser also receives the registry kind: a Cliente price list
            // maps to Cliente, and any other TipoListino maps to Fornitore.
            if (Entity.IdAnagrafica > 0)
            {
                Enum.TipoAnagrafica tipoAnagrafica = Entity.TipoListino == Enum.TipoListino.Cliente ? Enum.TipoAnagrafica.Cliente : Enum.TipoAnagrafica.Fornitore;
                datalayer.Init(mItemName, stream, Entity.SchemaImportazione, tipoAnagrafica, Entity.IdAnagrafica);
            }
            else
            {
                datalayer.Init(mItemName, stream, Entity.SchemaImportazione);
            }

            // Parse messages are copied into the result, but the step does not stop on them; rows
            // are still saved below when messages exist.
            var fileImportato = datalayer.FillFileListinoXLS();

            if (fileImportato.HasMessages)
            {
                resultEntity.MessageList.AddRange(fileImportato.MessageList);
            }

            //salvataggio su file delle righe xls
            for (int j = 1; j <= 10; j++)
            {
                // Only RigaArticoloImportatoListini entries are kept. Chunk j skips (j - 1) *
                // righePerFile of them, so j = 3 skips 500,000 and takes the next 250,000.
                var sublist = fileImportato.RigheImportate.OfType<RigaArticoloImportatoListini>().Skip((j - 1) * righePerFile).Take(righePerFile).ToList();
                if (sublist.Count > 0)
                {
                    // Each chunk becomes one DataContract text that ImportaRigheXls casts back to
                    // List<RigaArticoloImportatoListini>, so the object saved here must stay a
                    // List of that class.
                    var righeSerializzate = SerializeHelper.DataContractSerialize((object)sublist, false);
                    // The switch only picks which FullPathRigheN slot holds the chunk; every case
                    // performs the same three steps.
                    switch (j)
                    {
                        case 1:
                            // A new empty temp file is created for each chunk. Its path is stored
                            // both on the entity and in the result Data under the key
                            // FullPathRighe1, and the matching import step reads that path and
                            // deletes the file.
                            Entity.FullPathRighe1 = Path.GetTempFileName(); //genera un file tmp vuoto nella cartella temporanea di windows (di solito c:\users\<nameuser>\AppData\Local\Temp)
                            resultEntity.Data.Add("FullPathRighe1", Entity.FullPathRighe1);
                            System.IO.File.WriteAllText(Entity.FullPathRighe1, righeSerializzate);    
                            break;
                        case 2:
                            Entity.FullPathRighe2 = Path.GetTempFileName();
                            resultEntity.Data.Add("FullPathRighe2", Entity.FullPathRighe2);
                            System.IO.File.WriteAllText(Entity.FullPathRighe2, righeSerializzate);      
                            break;
                        case 3:
                            Entity.FullPathRighe3 = Path.GetTempFileName();
                            resultEntity.Data.Add("FullPathRighe3", Entity.FullPathRighe3);
                            System.IO.File.WriteAllText(Entity.FullPathRighe3, righeSerializzate);
                            break;
                        case 4:
                            Entity.FullPathRighe4 = Path.GetTempFileName();
                            resultEntity.Data.Add("FullPathRighe4", Entity.FullPathRighe4);
                            System.IO.File.WriteAllText(Entity.FullPathRighe4, righeSerializzate);
                            break;
                        case 5:
                            Entity.FullPathRighe5 = Path.GetTempFileName();
                            resultEntity.Data.Add("FullPathRighe5", Entity.FullPathRighe5);
                            System.IO.File.WriteAllText(Entity.FullPathRighe5, righeSerializzate);
                            break;
                        case 6:
                            Entity.FullPathRighe6 = Path.GetTempFileName();
                            resultEntity.Data.Add("FullPathRighe6", Entity.FullPathRighe6);
                            System.IO.File.WriteAllText(Entity.FullPathRighe6, righeSerializzate);
                            break;
                        case 7:
                            Entity.FullPathRighe7 = Path.GetTempFileName();
                            resultEntity.Data.Add("FullPathRighe7", Entity.FullPathRighe7);
                            System.IO.File.WriteAllText(Entity.FullPathRighe7, righeSerializzate);
                            break;
                        case 8:
                            Entity.FullPathRighe8 = Path.GetTempFileName();
                            resultEntity.Data.Add("FullPathRighe8", Entity.FullPathRighe8);
                            System.IO.File.WriteAllText(Entity.FullPathRighe8, righeSerializzate);
                            break;
                        case 9:
                            Entity.FullPathRighe9 = Path.GetTempFileName();
                            resultEntity.Data.Add("FullPathRighe9", Entity.FullPathRighe9);
                            System.IO.File.WriteAllText(Entity.FullPathRighe9, righeSerializzate);
                            break;
                        case 10:
                            Entity.FullPathRighe10 = Path.GetTempFileName();
                            resultEntity.Data.Add("FullPathRighe10", Entity.FullPathRighe10);
                            System.IO.File.WriteAllText(Entity.FullPathRighe10, righeSerializzate);
                            break;
                    }
                }               
            }                         
        }

        /// <summary>
        /// Imports chunk i. The chunk file is read, deserialized and deleted at once, so each chunk
        /// can be imported only once. A blank path leaves righe empty, and the method then ends
        /// without touching the database. Rows pass through a session temporary table and a single
        /// MERGE. If the schema forbids new articles, rows whose code is absent from
        /// MAGAnagraficaArticoli are then reported and removed.
        /// </summary>
        private void ImportaRigheXls(ResultEntity resultEntity, int i)
        {
            // Starts empty so that a slot with no saved file passes every check below as zero
            // rows.
            List<RigaArticoloImportatoListini> righe = new List<RigaArticoloImportatoListini>();
            switch (i)
            {
                case 1:
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe1))
                    {
                        // The file is deleted right after reading; if deserialization throws, the
                        // delete is not reached and the file stays.
                        righe = (List<Pellarex.Common.RigaArticoloImportatoListini>)Pellarex.EstroAF.SerializeHelper.DataContractDeserialize(System.IO.File.ReadAllText(Entity.FullPathRighe1));
                        System.IO.File.Delete(Entity.FullPathRighe1);
                    }
                    break;
                case 2:
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe2))
                    {
                        righe = (List<Pellarex.Common.RigaArticoloImportatoListini>)Pellarex.EstroAF.SerializeHelper.DataContractDeserialize(System.IO.File.ReadAllText(Entity.FullPathRighe2));
                        System.IO.File.Delete(Entity.FullPathRighe2);
                    }                    
                    break;
                case 3:
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe3))
                    {
                        righe = (List<Pellarex.Common.RigaArticoloImportatoListini>)Pellarex.EstroAF.SerializeHelper.DataContractDeserialize(System.IO.File.ReadAllText(Entity.FullPathRighe3));
                        System.IO.File.Delete(Entity.FullPathRighe3);
                    }
                    break;
                case 4:
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe4))
                    {
                        righe = (List<Pellarex.Common.RigaArticoloImportatoListini>)Pellarex.EstroAF.SerializeHelper.DataContractDeserialize(System.IO.File.ReadAllText(Entity.FullPathRighe4));
                        System.IO.File.Delete(Entity.FullPathRighe4);
                    }
                    break;
                case 5:
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe5))
                    {
                        righe = (List<Pellarex.Common.RigaArticoloImportatoListini>)Pellarex.EstroAF.SerializeHelper.DataContractDeserialize(System.IO.File.ReadAllText(Entity.FullPathRighe5));
                        System.IO.File.Delete(Entity.FullPathRighe5);
                    }
                    break;
                case 6:
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe6))
                    {
                        righe = (List<Pellarex.Common.RigaArticoloImportatoListini>)Pellarex.EstroAF.SerializeHelper.DataContractDeserialize(System.IO.File.ReadAllText(Entity.FullPathRighe6));
                        System.IO.File.Delete(Entity.FullPathRighe6);
                    }
                    break;
                case 7:
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe7))
                    {
                        righe = (List<Pellarex.Common.RigaArticoloImportatoListini>)Pellarex.EstroAF.SerializeHelper.DataContractDeserialize(System.IO.File.ReadAllText(Entity.FullPathRighe7));
                        System.IO.File.Delete(Entity.FullPathRighe7);
                    }
                    break;
                case 8:
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe8))
                    {
                        righe = (List<Pellarex.Common.RigaArticoloImportatoListini>)Pellarex.EstroAF.SerializeHelper.DataContractDeserialize(System.IO.File.ReadAllText(Entity.FullPathRighe8));                        
                        System.IO.File.Delete(Entity.FullPathRighe8);
                    }
                    break;
                case 9:
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe9))
                    {
                        righe = (List<Pellarex.Common.RigaArticoloImportatoListini>)Pellarex.EstroAF.SerializeHelper.DataContractDeserialize(System.IO.File.ReadAllText(Entity.FullPathRighe9));
                        System.IO.File.Delete(Entity.FullPathRighe9);
                    }
                    break;
                case 10:
                    if (!string.IsNullOrWhiteSpace(Entity.FullPathRighe10))
                    {
                        righe = (List<Pellarex.Common.RigaArticoloImportatoListini>)Pellarex.EstroAF.SerializeHelper.DataContractDeserialize(System.IO.File.ReadAllText(Entity.FullPathRighe10));
                        System.IO.File.Delete(Entity.FullPathRighe10);
                    }
                    break;
            }
            // Two rows with the same code and unit would hit the same target row in the MERGE
            // below, which matches on CodArt and CodUnMis. Example: two rows with Codice A1 and
            // UnitaMisura PZ both give the key A1PZ, so an error is added and nothing from this
            // chunk is imported. The check covers only this chunk, not rows in other chunks.
            if (righe.GroupBy(x => x.Codice + x.UnitaMisura).Any(g => g.Count() > 1))
            {
                resultEntity.MessageList.Add(new MessageItem("Impossibile importare: alcuni prodotti con identica unità di misura sono specificati più volte nel file", -1, EstroAF.MessageType.Error));
                return;
            }

            if (righe.Count > 0)
            {
                // The schema is reloaded whenever a code is set, because AggiungiArticoliNuovi is
                // read from it after the merge.
                if (!string.IsNullOrWhiteSpace(Entity.CodSchemaImportazione))
                {
                    Entity.SchemaImportazione = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.CodSchemaImportazione);
                }

                // A # table is local to its connection, so creating it, filling it and running the
                // MERGE must all happen on this open db before Close.
                DataDB db = DataDBFactory.DBCreate();
                db.Open();

                // Staging table shaped like the imported rows. IdRiga is the primary key with
                // default 0, so the rows written into it need distinct IdRiga values. The
                // DECIMAL(19,8) columns hold the values before the MERGE rounds them.
                const string createTableSQL = @"CREATE TABLE #RigheImportate (  
                                                        IdRiga INT NOT NULL DEFAULT 0 PRIMARY KEY,
                                                        TipoArticolo SMALLINT NULL, 
                                                        CodArt VARCHAR(50) COLLATE DATABASE_DEFAULT NULL,
                                                        Descrizione VARCHAR(1024) COLLATE DATABASE_DEFAULT NULL,
                                                        CodUnMis VARCHAR(10) COLLATE DATABASE_DEFAULT NULL,
	                                                    ValoreUnitario DECIMAL(19,8) NULL,
	                                                    PercentualeSconto1 DECIMAL(19,8) NULL,
	                                                    PercentualeSconto2 DECIMAL(19,8) NULL,
	                                                    PercentualeSconto3 DECIMAL(19,8) NULL,
	                                                    PercentualeSconto4 DECIMAL(19,8) NULL,
	                                                    ImportoSconto DECIMAL(19,8) NULL,
	                                                    Importato BIT NULL,
                                                        UltimaModifica DATETIME NULL);";
                db.ExecuteCommand(createTableSQL);

                // Writes the chunk rows into #RigheImportate through the given select.
                db.ExecuteUpdate(righe, @"SELECT * FROM #RigheImportate");

                // IdListino and IdValidita limit both the MAX query and the MERGE to the entity's
                // price list and validity.
                DataParameters parametriQuery = new DataParameters();
                parametriQuery.Add(new DataParameter("IdListino", DataType.Int, Entity.IdListino));
                parametriQuery.Add(new DataParameter("IdValidita", DataType.Int, Entity.IdValidita));

                string mess = string.Empty;

                DataTable numeri = new DataTable();
                // Finds the highest IdRiga already stored for this price list and validity. Both
                // result columns come from MAX(IdRiga), and they become the offsets added to the
                // numbers of newly inserted rows.
                string sqlRigheEsistenti = string.Format(@"SELECT IdRigaMax = MAX(IdRiga), NrRigaMax = MAX(IdRiga) FROM {0} WHERE IdListino = @IdListino AND IdValidita = @IdValidita", Entity.TemporaneoArticoli);
                db.ExecuteRead(numeri, sqlRigheEsistenti, parametriQuery);
                // Example: if the stored maximum is 40 and the chunk rows carry IdRiga 1 to 3, new
                // rows are inserted with IdRiga and NrRiga 41 to 43.
                parametriQuery.Add(new DataParameter("IdRigaMax", DataType.Int, DataTableHelper.GetField<int>(numeri.Rows[0], "IdRigaMax")));
                parametriQuery.Add(new DataParameter("NrRigaMax", DataType.Int, DataTableHelper.GetField<int>(numeri.Rows[0], "NrRigaMax")));

                // Precision and rounding mode come from the currency in Entity.Divisa and are
                // formatted directly into the four ROUND calls of the MERGE.
                Valuta valuta = AlbeTorCommon.GetValuta(AlbeTor, Entity.Divisa);
                Pellarex.Enum.TipoArrotondamento arrotondamento = valuta.ArrotondamentoTipo;
                int precisionValoreUnitario = valuta.PrecisioneValoreUnitario;
                // A rounding type other than AverageCurrency or Round keeps the value 0.
                int tipoArrotondamento = 0; // UpAndDown
                if (arrotondamento == Pellarex.Enum.TipoArrotondamento.AverageCurrency) // 2 = semi
                    tipoArrotondamento = 2;
                if (arrotondamento == Pellarex.Enum.TipoArrotondamento.Round) // 1 = per difetto
                    tipoArrotondamento = 1;
                //*oss ROUND round off, il passaggio di flag true causa troncamento 
                //L'arrotondamento viene eseguitosul tipo di dato assegnato alla colonna della tabella temporanea

                string mergeRigheSQL = "";
                // Source rows are projected onto the target column list, with RIMP.IdRiga feeding
                // both IdRiga and NrRiga and Importato fixed at 1. A row that matches on CodArt
                // and CodUnMis within this price list and validity keeps its IdRiga, NrRiga and
                // TipoArticolo, and has its other columns overwritten. An unmatched row is
                // inserted with offset numbers. Placeholder {0} is the table name, and {1} to {8}
                // alternate precision and rounding mode.
                mergeRigheSQL = string.Format(@"MERGE {0} AS target  
                                            USING (SELECT @IdListino
                                                ,@IdValidita
                                                ,RIMP.IdRiga
                                                ,RIMP.IdRiga
                                                ,RIMP.TipoArticolo
                                                ,RIMP.CodArt
                                                ,RIMP.Descrizione
                                                ,RIMP.CodUnMis
                                                ,RIMP.ValoreUnitario
                                                ,RIMP.PercentualeSconto1
                                                ,RIMP.PercentualeSconto2
                                                ,RIMP.PercentualeSconto3
                                                ,RIMP.PercentualeSconto4
                                                ,RIMP.ImportoSconto 
                                                ,1
                                                ,GETDATE()
                                                FROM #RigheImportate RIMP) AS source                                              
                                                    (IdListino
                                                    ,IdValidita
                                                    ,IdRiga
                                                    ,NrRiga
                                                    ,TipoArticolo
                                                    ,CodArt
                                                    ,Descrizione
                                                    ,CodUnMis
                                                    ,ValoreUnitario
                                                    ,PercentualeSconto1
                                                    ,PercentualeSconto2
                                                    ,PercentualeSconto3
                                                    ,PercentualeSconto4
                                                    ,ImportoSconto
                                                    ,Importato
                                                    ,UltimaModifica)
                                            ON (target.CodArt = source.CodArt AND target.CodUnMis = source.CodUnMis AND target.IdListino = @IdListino AND target.IdValidita = @IdValidita)  
                                            WHEN MATCHED THEN
                                                    UPDATE SET Descrizione = source.Descrizione,
                                                        ValoreUnitario = ROUND(source.ValoreUnitario,{1},{2}),
                                                        PercentualeSconto1 = source.PercentualeSconto1,
                                                        PercentualeSconto2 = source.PercentualeSconto2,
                                                        PercentualeSconto3 = source.PercentualeSconto3,
                                                        PercentualeSconto4 = source.PercentualeSconto4,
                                                        ImportoSconto = ROUND(source.ImportoSconto,{3},{4}),
                                                        Importato = 1,
                                                        UltimaModifica = GETDATE()
                                            WHEN NOT MATCHED THEN  
                                                    INSERT  (IdListino
                                                    ,IdValidita
                                                    ,IdRiga
                                                    ,NrRiga
                                                    ,TipoArticolo
                                                    ,CodArt
                                                    ,Descrizione
                                                    ,CodUnMis
                                                    ,ValoreUnitario
                                                    ,PercentualeSconto1
                                                    ,PercentualeSconto2
                                                    ,PercentualeSconto3
                                                    ,PercentualeSconto4
                                                    ,ImportoSconto
                                                    ,Importato
                                                    ,UltimaModifica)
                                                VALUES
		                                            (@IdListino
			                                        ,@IdValidita
			                                        ,IdRiga + @IdRigaMax
			                                        ,NrRiga + @NrRigaMax
			                                        ,TipoArticolo
			                                        ,CodArt
			                                        ,Descrizione
			                                        ,CodUnMis
			                                        ,ROUND(ValoreUnitario,{5},{6})
			                                        ,PercentualeSconto1
			                                        ,PercentualeSconto2
			                                        ,PercentualeSconto3
			                                        ,PercentualeSconto4
			                                        ,ROUND(ImportoSconto,{7},{8})
			                                        ,Importato
                                                    ,UltimaModifica);", Entity.TemporaneoArticoli, precisionValoreUnitario, tipoArrotondamento, precisionValoreUnitario, tipoArrotondamento, precisionValoreUnitario, tipoArrotondamento, precisionValoreUnitario, tipoArrotondamento);

                // Runs with IdListino, IdValidita, IdRigaMax and NrRigaMax, all four of which
                // appear in the MERGE text.
                db.ExecuteCommand(mergeRigheSQL, parametriQuery);

                // This runs after the merge, so articles unknown to the registry are first written
                // and then removed again.
                if (!Entity.SchemaImportazione.AggiungiArticoliNuovi)
                {
                    #region Se non devo aggiungere articoli nuovi devo esaminare la tabella temporanea e verificare se ci sono articoli che non sono presenti in anagrafica e che non devono essere importati nel listino
                    DataTable dtListinoTEMP = new DataTable();
                    // Selects every row of the TemporaneoArticoli table whose CodArt has no match
                    // in MAGAnagraficaArticoli; neither this query nor the delete below filters on
                    // IdListino or IdValidita.
                    mergeRigheSQL = @"SELECT TMP.CodArt  
                                 FROM " + Entity.TemporaneoArticoli + @" TMP
                                 LEFT JOIN MAGAnagraficaArticoli A
	                                ON TMP.CodArt = A.CodArt
                                 WHERE A.CodArt IS NULL";
                    db.ExecuteRead(dtListinoTEMP, mergeRigheSQL);
                    if (dtListinoTEMP.Rows.Count > 0)
                    {
                        foreach (DataRow row in dtListinoTEMP.Rows)
                        {
                            mess += DataTableHelper.GetField<string>(row, "CodArt") + ", ";
                        }
                        // Drops the trailing separator, so "A1, B2, " becomes "A1, B2". This is
                        // reached only when at least one row was found, so mess is at least three
                        // characters long here.
                        mess = mess.Substring(0, mess.Length - 2);

                        // Added as a warning rather than an error, so the import carries on and
                        // the listed codes are deleted next.
                        resultEntity.MessageList.Add(new MessageItem("Alcuni prodotti non sono presenti in anagrafica e non verranno importati: {0}", -1, EstroAF.MessageType.Warning, mess));
                    }
                    mergeRigheSQL = @"DELETE TMP FROM " + Entity.TemporaneoArticoli + @" TMP
                                 LEFT JOIN MAGAnagraficaArticoli A
	                                ON TMP.CodArt = A.CodArt
                                 WHERE A.CodArt IS NULL";
                    // Removes the same unmatched rows that were reported above.
                    db.ExecuteCommand(mergeRigheSQL);
                    #endregion
                }

                db.Close();
            }
        }
    }
}
