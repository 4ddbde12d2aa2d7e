/*
 * Imports a price list from a text or XML file through a wizard whose states are Filtri,
 * Selezione, Simulazione and ListaControllo. The read step parses the file content with the chosen
 * import schema into a temp table of read rows and a pair of discard tables. The simulation step
 * merges those rows into a second temp table seeded for the target list and validity, and flags
 * each row's master-data and list operation. The save step creates missing products or phases,
 * updates descriptions, logs failures as discards and, outside control-list mode, runs the
 * variation stored procedure. The steps share state only through the temp tables kept on Entity,
 * so LetturaArticoli must run before Simulazione, and Simulazione before Salvataggio.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;
using System.IO;
using Pellarex.Anagrafiche;

namespace Pellarex.Listini
{
    /// <summary>
    /// Wizard engine for the price-list import. Each state transition below calls the private
    /// steps, and every step reads its inputs from Entity and publishes its output tables in the
    /// ResultEntity it is given.
    /// </summary>
    public class ImportaListinoEngine : WizardEngineBase
    {
        #region Constructors

        /// <summary>
        /// Only forwards the item name to the wizard base.
        /// </summary>
        protected ImportaListinoEngine(string itemName) : base(itemName) { }

        #endregion

        #region Properties

        /// <summary>
        /// Typed view of the base's mEntity. The as-cast yields null when the entity is of another
        /// type, so every member below would then fail on first access.
        /// </summary>
        protected ImportaListinoEntity Entity
        {
            get { return mEntity as ImportaListinoEntity; }
        }

        #endregion

        #region Public Methods

        #endregion

        #region Protected Methods

        /// <summary>
        /// Defaults applied after the base read: the current user's base currency, control-list
        /// mode on, warnings treated as blocking, discard file generation on and empty file
        /// content. Because ListaControllo starts true, a Salvataggio run without it being reset is
        /// a dry run that writes no master data.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            mEntity = base.Read();
            Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
            Entity.ListaControllo = true;
            Entity.WarningBloccanti = true;
            Entity.GeneraFileDiScarti = true;
            Entity.ContenutoFile = string.Empty;
            return mEntity;
        }

        /// <summary>
        /// After the template is restored, the file content is reloaded from disk only when the
        /// path is not blank and the file exists. Otherwise ContenutoFile keeps whatever the base
        /// template read left in it.
        /// </summary>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            if (!string.IsNullOrWhiteSpace(Entity.PercorsoNomeFile) && File.Exists(Entity.PercorsoNomeFile))
            {
                Entity.ContenutoFile = File.ReadAllText(Entity.PercorsoNomeFile);
            }

            return Entity;
        }

        /// <summary>
        /// Verifica se la selezione iniziale è corretta
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            SchemaImportazioneFile schemaImportazione;

            // Only the Filtri state is validated. The schema must be found, and its file type must
            // equal the extension type chosen for the file. Selezione and every other state add no
            // messages.
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    schemaImportazione = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.SchemaImportazione);

                    if (schemaImportazione.IsValid)
                    {
                        if (schemaImportazione.TipoFile != Entity.TipoEstensioneFile)
                        {
                            messageList.Add(new MessageItem("Lo schema {0} che è stato scelto prevede l'utilizzo di un file con estensione diversa da quella utilizzata", -1, MessageType.Error, Entity.SchemaImportazione));
                        }
                    }
                    else
                    {
                        messageList.Add(new MessageItem("Nessuno schema di importazione trovato.", -1, MessageType.Error, "SchemaImportazione"));
                    }
                    break;

                case "Selezione":

                    break;
            }
        }

        /// <summary>
        /// Runs every remaining step in one go and always ends with a real save. For example, from
        /// Filtri it reads, simulates, then saves with ListaControllo false. From Simulazione it
        /// only saves.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    SchemaImportazioneFile schemaImportazione = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.SchemaImportazione);
                    LetturaArticoli(result);
                    // Only errors from the read stop the chain. Each later step gets a fresh
                    // ResultEntity, so the messages and data of earlier steps are dropped, and the
                    // caller receives only Salvataggio's result.
                    if (result.MessageList.HasErrors)
                    {
                        break;
                    }

                    result = new ResultEntity();
                    Simulazione(result);

                    result = new ResultEntity();
                    // Clearing ListaControllo makes Salvataggio call ExecuteUpdate on new
                    // products, write descriptions, delete errored rows from the simulation and
                    // run the stored procedure.
                    Entity.ListaControllo = false;
                    Salvataggio(result);
                    break;

                case "Selezione":
                    Simulazione(result);
     
                    result = new ResultEntity();
                    Entity.ListaControllo = false;
                    Salvataggio(result);
                    break;

                case "Simulazione":
                    Entity.ListaControllo = false;
                    Salvataggio(result);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Going back does work only from Simulazione, where the price columns that Simulazione
        /// marked as not supplied are reset. From ListaControllo and any other state it returns an
        /// empty result.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            ResultEntity result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case "Simulazione":
                    SimulazioneToSelezione(result);
                    break;

                case "ListaControllo":
                    break;
            }

            return result;
        }

        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// One step per state. Leaving Simulazione saves in control-list mode, which computes
        /// discards but writes nothing permanent. Leaving ListaControllo repeats the save for real.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    SchemaImportazioneFile schemaImportazione = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.SchemaImportazione);
                    LetturaArticoli(result);
                    break;

                case "Selezione":
                    Simulazione(result);
                    break;

                case "Simulazione":
                    Entity.ListaControllo = true;
                    Salvataggio(result);
                    break;

                case "ListaControllo":
                    Entity.ListaControllo = false;
                    Salvataggio(result);
                    break;
            }
            
            return result;
        }

        #endregion

        #region Private Methods

        private void LetturaArticoli(ResultEntity result)
        {
            // The schema is looked up again by name. When it is invalid, the Entity settings below
            // keep their previous values, but the invalid schema is still passed to the data
            // layer.
            SchemaImportazioneFile schemaImportazione = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.SchemaImportazione);

            if (schemaImportazione.IsValid)
            {
                // The schema settings are published in result.Data and also copied into Entity,
                // because Simulazione and Salvataggio read them from Entity rather than from the
                // schema.
                result.Data.Add("AggiornaDescrizione", schemaImportazione.AggiornaDescrizione);
                result.Data.Add("AggiungiArticoli", schemaImportazione.AggiungiArticoliNuovi);
                result.Data.Add("CarattereSeparatore", schemaImportazione.TipoSeparatore);
                result.Data.Add("DecodificaArticoli", (int)schemaImportazione.TipoDecodificaArticoli);
                result.Data.Add("LunghezzaFissa", schemaImportazione.LunghezzaFissa);
                result.Data.Add("TipoEstensioneFile", (int)schemaImportazione.TipoFile);
                result.Data.Add("TipoFamiglia", (int)schemaImportazione.TipoFamiglia);
                result.Data.Add("AggiornaPrezziSconti", schemaImportazione.AggiornaPrezziSconti);

                Entity.AggiornaDescrizione = schemaImportazione.AggiornaDescrizione;
                Entity.AggiungiArticoli = schemaImportazione.AggiungiArticoliNuovi;
                Entity.CarattereSeparatore = schemaImportazione.TipoSeparatore;
                Entity.DecodificaArticoli = schemaImportazione.TipoDecodificaArticoli;
                Entity.LunghezzaFissa = schemaImportazione.LunghezzaFissa;
                Entity.TipoEstensioneFile = schemaImportazione.TipoFile;
                Entity.TipoFamiglia = (int)schemaImportazione.TipoFamiglia;
                Entity.AggiornaPrezziSconti = schemaImportazione.AggiornaPrezziSconti;               
            }

            // Maps the decoding type to the registry kind: ProdottiClienti gives Cliente,
            // ProdottiFornitori gives Fornitore, and anything else gives Nessuno. The registry id
            // is passed only when decoding is not AnagraficaProdotti. For example, decoding by
            // customer codes with IdAnagrafica 42 passes 42, while decoding on the product master
            // passes 0.
            TipoAnagrafica tipoAnagrafica = TipoAnagrafica.Nessuno;
            if (Entity.DecodificaArticoli == TipoDecodificaProdottiFile.ProdottiClienti)
            {
                tipoAnagrafica = TipoAnagrafica.Cliente;
            }
            if (Entity.DecodificaArticoli == TipoDecodificaProdottiFile.ProdottiFornitori)
            {
                tipoAnagrafica = TipoAnagrafica.Fornitore;
            }

            int idAnagrafica = 0;
            if (Entity.DecodificaArticoli != TipoDecodificaProdottiFile.AnagraficaProdotti)
            {
                idAnagrafica = Entity.IdAnagrafica;
            }

            // The data layer parses ContenutoFile with the schema. FillFileListino returns the
            // table of imported rows and the Scarti master/slave discard pair used below.
            ImportaFileDataLayer dlAnarticoli = CreateDataLayer<ImportaFileDataLayer>("ImportaFileDataLayer");
            dlAnarticoli.Init(mItemName, Entity.ContenutoFile, schemaImportazione, tipoAnagrafica, idAnagrafica, Pellarex.Enum.TipoImportazione.Listini, DBHelper.NullDateValue);
            FileDaImportareResult fileRead = dlAnarticoli.FillFileListino(Entity.TipoListino);

            // On a repeated read, the previous temp table is dropped before a new one with the
            // same name is created.
            if (Entity.RigheArticoliLetti != null)
                DropTempTable(Entity.RigheArticoliLetti);

            //Copio il controlli importazione in una tabella temp
            DataDB db = DataDBFactory.DBCreate();
            ListinoDataLayer dl = CreateDataLayer<ListinoDataLayer>("ListinoDataLayer");
            StringBuilder sqlSlave = new StringBuilder();
            StringBuilder sqlMaster = new StringBuilder();

            PropertyRelation relation = new PropertyRelation("IdRiga", "IdRiga", DataType.Int);

            DataParameters parameters = new DataParameters();
            // Both ids are set to 0 here. Simulazione passes the real list and validity ids to the
            // same command.
            parameters.Add(new DataParameter("@IdListino", DataType.Int, 0));
            parameters.Add(new DataParameter("@IdValidita", DataType.Int, 0));

            TempTable tableRigheArticoliLetti = CreateTempTable<RigaArticoloImportatoListini>("RigheArticoliLetti", dl.GetSqlStringCommand(SqlCommand.ReadArticoliImportazione, TempTablePlaceHolder, string.Empty, string.Empty), parameters);
            result.Data.Add(tableRigheArticoliLetti);
            
            string campoUnitaMisura = string.Empty;

            // Sets the fallback unit-of-measure column for rows whose file unit is null. Customer
            // list types take the master's sales unit, and every other type takes the purchase
            // unit. For example, a supplier list row with no unit in the file gets CodUnMisAcq.
            if (Entity.TipoListino == TipoListino.AziendaleCliente || Entity.TipoListino == TipoListino.AnagraficoCliente)
            {
                campoUnitaMisura = "CodUnMisVend";
            }
            else
            {
                campoUnitaMisura = "CodUnMisAcq";
            }

            // Copies every imported row, with IdRiga used as both IdRiga and NrRiga. The LEFT JOIN
            // keeps codes missing from the product master, whose TipoArticolo is then null. The
            // file description is cut to 1024 characters, or falls back to the master description
            // when null. StatoOperazione is set to 1.
            string sqlUpd = "INSERT INTO " + result.Data.Get<TempTable>("RigheArticoliLetti").TableName + " (IdRiga,NrRiga,TipoArticolo,CodArt,CodUnMis,ValoreUnitario,PercentualeSconto1,PercentualeSconto2,\r\n" +
                                                                                                        "PercentualeSconto3,PercentualeSconto4,ImportoSconto,UtilizzaScalaQta,Descrizione,ArticoloNonPresente, StatoOperazione)\r\n" +
                            "SELECT IdRiga, IdRiga, A.TipoArticolo,AI.CodArt, ISNULL(AI.CodUnMis," + campoUnitaMisura + "), AI.ValoreUnitario, AI.PercentualeSconto1, AI.PercentualeSconto2, AI.PercentualeSconto3, AI.PercentualeSconto4,\r\n" +
                                    "AI.ImportoSconto,AI.UtilizzaScalaQta,ISNULL(LEFT(AI.Descrizione,1024), A.Descrizione), AI.ArticoloNonPresente, 1 FROM " + fileRead.ArticoliImportatiTable.TableName + " AI \r\n" +
                                    "LEFT JOIN MAGAnagraficaArticoli A ON AI.CodArt = A.CodArt ";

            db.ExecuteCommand(sqlUpd);
            // Refresh follows each direct SQL write to a temp table, here and in the other steps.
            Refresh(tableRigheArticoliLetti);

            // ScartiDaVisualizzazione is a one-to-many copy of the parser's discard tables, linked
            // on IdRiga by the relation built above.
            sqlSlave = new StringBuilder();
            sqlSlave.Append("SELECT * ");
            sqlSlave.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlSlave.AppendFormat("FROM {0}  ", fileRead.Scarti.Master.TableName);

            sqlMaster = new StringBuilder();
            sqlMaster.Append("SELECT * ");
            sqlMaster.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlMaster.AppendFormat("FROM {0} ", fileRead.Scarti.Slave.TableName);

            TempTable1N tableScartiDaVisualizzazione = CreateTempTable1N<Scarto, ErroreScarto>("ScartiDaVisualizzazione", sqlSlave.ToString(), sqlMaster.ToString(), relation);
            result.Data.Add(tableScartiDaVisualizzazione);

            result.Data.Add(fileRead.Scarti);

            // Stored on Entity so that later states and the other steps find the same tables.
            Entity.RigheArticoliLetti = tableRigheArticoliLetti;
            Entity.Scarti = fileRead.Scarti;
            Entity.ScartiDaVisualizzazione = tableScartiDaVisualizzazione;
        }

        private void SimulazioneToSelezione(ResultEntity result)
        {
            // Runs only when prices and discounts are updated and the schema is valid. Each price
            // column that the schema does not map is set to 0 on every read row, over the -1 that
            // Simulazione wrote there. For example, a schema mapping only ValoreUnitario yields
            // "UPDATE t SET ImportoSconto = 0 , PercentualeSconto1 = 0 ..." for the five other
            // columns.
            if (Entity.AggiornaPrezziSconti)
            {
                StringBuilder sql = new StringBuilder();
                DataDB dbs = DataDBFactory.DBCreate();

                //Ripristino i valori dei prodotti con valore -1
                sql.AppendFormat("UPDATE {0} ", Entity.RigheArticoliLetti.TableName);
                SchemaImportazioneFile schemaImportazione = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.SchemaImportazione);

                if (schemaImportazione.IsValid)
                {
                    // first stays false until a column is appended, and it picks between "SET" and
                    // a leading comma. When the schema maps all six columns, first stays false and
                    // no statement runs.
                    bool first = false;

                    sql.Clear();
                    sql.AppendFormat("UPDATE {0} ", Entity.RigheArticoliLetti.TableName);
                    if (schemaImportazione.Righe.Where(a => a.Codice == "ValoreUnitario").Count() == 0)
                    {
                        sql.Append("SET ValoreUnitario = 0 ");
                        first = true;
                    }
                    if (schemaImportazione.Righe.Where(a => a.Codice == "ImportoSconto").Count() == 0)
                    {
                        if (first)
                        {
                            sql.Append(", ImportoSconto = 0 ");
                        }
                        else
                        {
                            sql.Append("SET ImportoSconto = 0 ");
                        }
                        first = true;
                    }
                    if (schemaImportazione.Righe.Where(a => a.Codice == "PercentualeSconto1").Count() == 0)
                    {
                        if (first)
                        {
                            sql.Append(", PercentualeSconto1 = 0 ");
                        }
                        else
                        {
                            sql.Append("SET PercentualeSconto1 = 0 ");
                        }
                        first = true;
                    }
                    if (schemaImportazione.Righe.Where(a => a.Codice == "PercentualeSconto2").Count() == 0)
                    {
                        if (first)
                        {
                            sql.Append(", PercentualeSconto2 = 0 ");
                        }
                        else
                        {
                            sql.Append("SET PercentualeSconto2 = 0 ");
                        }
                        first = true;
                    }
                    if (schemaImportazione.Righe.Where(a => a.Codice == "PercentualeSconto3").Count() == 0)
                    {
                        if (first)
                        {
                            sql.Append(", PercentualeSconto3 = 0 ");
                        }
                        else
                        {
                            sql.Append("SET PercentualeSconto3 = 0 ");
                        }
                        first = true;
                    }
                    if (schemaImportazione.Righe.Where(a => a.Codice == "PercentualeSconto4").Count() == 0)
                    {
                        if (first)
                        {
                            sql.Append(", PercentualeSconto4 = 0 ");
                        }
                        else
                        {
                            sql.Append("SET PercentualeSconto4 = 0 ");
                        }
                        first = true;
                    }

                    if (first)
                    {
                        dbs.ExecuteCommand(sql.ToString());
                        Refresh(Entity.RigheArticoliLetti);
                    }

                    // The read rows are returned even when no column needed resetting.
                    result.Data.Add(Entity.RigheArticoliLetti);
                }
            }
        }

        private void Simulazione(ResultEntity result)
        {
            // Rebuilds the simulation table from the read rows and the target list. Each call
            // drops the previous simulation table first.
            DataDB dbs = DataDBFactory.DBCreate();
            ListinoDataLayer dl = CreateDataLayer<ListinoDataLayer>("ListinoDataLayer");
            StringBuilder sql = new StringBuilder();

            if (Entity.RigheSimulazione != null)
                DropTempTable(Entity.RigheSimulazione);

            DataParameters parameters = new DataParameters();
            // The real list and validity ids are passed here, and the NOT IN filter below compares
            // codes with whatever rows the command places in the new table.
            parameters.Add(new DataParameter("@IdListino", DataType.Int, Entity.IdListino));
            parameters.Add(new DataParameter("@IdValidita", DataType.Int, Entity.IdValidita));

            //Copio il controlli importazione in una tabella temp
            TempTable tableRigheSimulazione = CreateTempTable<RigaSimulazioneImportazione>("RigheSimulazione", dl.GetSqlStringCommand(SqlCommand.ReadArticoliImportazione, TempTablePlaceHolder, string.Empty, string.Empty), parameters);

            sql.Clear();
            // Adds the read rows whose code is not already in the simulation table. AggiuntoNuovo
            // copies ArticoloNonPresente. "Modificato = 0" is a column alias for the value 0, and
            // the following literals give IdRiga 0, AggiuntoAListino 1, OperazioneAnagrafica 0 and
            // OperazioneListino 0.
            sql.AppendFormat("INSERT INTO {0} ", tableRigheSimulazione.TableName);
            sql.Append("(IdListino, IdValidita, CodArt, ValoreUnitario, PercentualeSconto1, ");
            sql.Append("PercentualeSconto2, PercentualeSconto3, PercentualeSconto4, ImportoSconto, ");
            sql.Append("UtilizzaScalaQta, CodUnMis, TipoArticolo, ");
            sql.Append("Descrizione, FineValidita, AggiuntoNuovo, Modificato, IdRiga, AggiuntoAListino, OperazioneAnagrafica, OperazioneListino  ) ");
            sql.Append("SELECT IdListino, IdValidita, RAL.CodArt, RAL.ValoreUnitario, RAL.PercentualeSconto1, ");
            sql.Append("RAL.PercentualeSconto2, RAL.PercentualeSconto3, RAL.PercentualeSconto4, ImportoSconto, ");
            sql.Append("UtilizzaScalaQta, CodUnMis, RAL.TipoArticolo, ");
            sql.AppendFormat("RAL.Descrizione, RAL.FineValidita , ArticoloNonPresente, Modificato = 0, 0, 1, 0, 0 ");
            sql.AppendFormat("FROM {0} RAL ", Entity.RigheArticoliLetti.TableName);

            // When new products must not be added, the inner join drops codes that are missing
            // from the product master.
            if (!Entity.AggiungiArticoli)
            {
                sql.Append("INNER JOIN MAGAnagraficaArticoli ");
                sql.Append("ON RAL.CodArt = MAGAnagraficaArticoli.CodArt ");
            }

            sql.Append("WHERE RAL.CodArt NOT IN ( ");
            sql.AppendFormat("SELECT CodArt FROM {0} ", tableRigheSimulazione.TableName);
            sql.AppendFormat(") ");

            dbs.ExecuteCommand(sql.ToString());

            // A null TipoArticolo, which comes from codes that were missing from the master at
            // read time, becomes 0. The unit updates below then treat those rows with the article
            // template (TipoArticolo = 0).
            sql.Clear();
            sql.AppendFormat("UPDATE {0} ", tableRigheSimulazione.TableName);
            sql.Append("SET TipoArticolo = 0 ");
            sql.Append("WHERE ISNULL(TipoArticolo, 0) = 0 ");

            dbs.ExecuteCommand(sql.ToString());

            Refresh(tableRigheSimulazione);

            // In the read rows, each price column the schema does not map is set to -1, which
            // marks it as not supplied by the file. The merge below then keeps the simulation's
            // own value for those columns.
            if (Entity.AggiornaPrezziSconti)
            {
                SchemaImportazioneFile schemaImportazione = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.SchemaImportazione);
                if (schemaImportazione.IsValid)
                {
                    bool first = false;

                    sql.Clear();
                    sql.AppendFormat("UPDATE {0} ", Entity.RigheArticoliLetti.TableName);
                    if (schemaImportazione.Righe.Where(a => a.Codice == "ValoreUnitario").Count() == 0)
                    {
                        sql.Append("SET ValoreUnitario = -1 ");
                        first = true;
                    }
                    if (schemaImportazione.Righe.Where(a => a.Codice == "ImportoSconto").Count() == 0)
                    {
                        if (first)
                        {
                            sql.Append(", ImportoSconto = -1 ");
                        }
                        else
                        {
                            sql.Append("SET ImportoSconto = -1 ");
                        }
                        first = true;
                    }
                    if (schemaImportazione.Righe.Where(a => a.Codice == "PercentualeSconto1").Count() == 0)
                    {
                        if (first)
                        {
                            sql.Append(", PercentualeSconto1 = -1 ");
                        }
                        else
                        {
                            sql.Append("SET PercentualeSconto1 = -1 ");
                        }
                        first = true;
                    }
                    if (schemaImportazione.Righe.Where(a => a.Codice == "PercentualeSconto2").Count() == 0)
                    {
                        if (first)
                        {
                            sql.Append(", PercentualeSconto2 = -1 ");
                        }
                        else
                        {
                            sql.Append("SET PercentualeSconto2 = -1 ");
                        }
                        first = true;
                    }
                    if (schemaImportazione.Righe.Where(a => a.Codice == "PercentualeSconto3").Count() == 0)
                    {
                        if (first)
                        {
                            sql.Append(", PercentualeSconto3 = -1 ");
                        }
                        else
                        {
                            sql.Append("SET PercentualeSconto3 = -1 ");
                        }
                        first = true;
                    }
                    if (schemaImportazione.Righe.Where(a => a.Codice == "PercentualeSconto4").Count() == 0)
                    {
                        if (first)
                        {
                            sql.Append(", PercentualeSconto4 = -1 ");
                        }
                        else
                        {
                            sql.Append("SET PercentualeSconto4 = -1 ");
                        }
                        first = true;
                    }

                    if (first)
                    {
                        dbs.ExecuteCommand(sql.ToString());
                        Refresh(Entity.RigheArticoliLetti);
                    }

                    // Merges prices into matching simulation rows, joined on code and unit. A -1
                    // keeps the simulation value, and any supplied value that differs clears
                    // AggiuntoAListino. T-SQL evaluates every SET expression on the row's values
                    // before the update, so the comparisons see the old SIM values. For example,
                    // SIM price 10 with discount 5 and RAL price 12 with discount -1 gives price
                    // 12, discount 5 and AggiuntoAListino 0.
                    sql.Clear();
                    sql.Append("UPDATE SIM ");
                    sql.Append("SET ValoreUnitario = CASE WHEN RAL.ValoreUnitario = -1 THEN SIM.ValoreUnitario ELSE RAL.ValoreUnitario END, ");
                    sql.Append("PercentualeSconto1 = CASE WHEN RAL.PercentualeSconto1 = -1 THEN SIM.PercentualeSconto1 ELSE RAL.PercentualeSconto1 END, ");
                    sql.Append("PercentualeSconto2 = CASE WHEN RAL.PercentualeSconto2 = -1 THEN SIM.PercentualeSconto2 ELSE RAL.PercentualeSconto2 END, ");
                    sql.Append("PercentualeSconto3 = CASE WHEN RAL.PercentualeSconto3 = -1 THEN SIM.PercentualeSconto3 ELSE RAL.PercentualeSconto3 END, ");
                    sql.Append("PercentualeSconto4 = CASE WHEN RAL.PercentualeSconto4 = -1 THEN SIM.PercentualeSconto4 ELSE RAL.PercentualeSconto4 END, ");
                    sql.Append("ImportoSconto = CASE WHEN RAL.ImportoSconto = -1 THEN SIM.ImportoSconto ELSE RAL.ImportoSconto END, ");
                    sql.Append("AggiuntoAListino = CASE WHEN ((SIM.ValoreUnitario <> RAL.ValoreUnitario AND RAL.ValoreUnitario <> -1) OR ");
                    sql.Append("(SIM.PercentualeSconto1 <> RAL.PercentualeSconto1 AND RAL.PercentualeSconto1 <> -1) OR ");
                    sql.Append("(SIM.PercentualeSconto2 <> RAL.PercentualeSconto2 AND RAL.PercentualeSconto2 <> -1) OR ");
                    sql.Append("(SIM.PercentualeSconto3 <> RAL.PercentualeSconto3 AND RAL.PercentualeSconto3 <> -1) OR ");
                    sql.Append("(SIM.PercentualeSconto4 <> RAL.PercentualeSconto4 AND RAL.PercentualeSconto4 <> -1) OR ");
                    sql.Append("(SIM.ImportoSconto <> RAL.ImportoSconto AND RAL.ImportoSconto <> -1)) THEN CAST(0 AS BIT) ELSE SIM.AggiuntoAListino END ");
                    sql.AppendFormat("FROM {0} RAL ", Entity.RigheArticoliLetti.TableName);
                    sql.AppendFormat("INNER JOIN {0} SIM ON RAL.CodArt = SIM.CodArt AND RAL.CodUnMis = SIM.CodUnMis ", tableRigheSimulazione.TableName);

                    dbs.ExecuteCommand(sql.ToString());
                    Refresh(tableRigheSimulazione);
                }
            }
            // Copies the read description onto simulation rows whose code exists in the product
            // master. Modificato becomes 1 when the old description differs and 0 otherwise.
            if (Entity.AggiornaDescrizione)
            {
                sql.Clear();

                sql.AppendFormat("UPDATE {0} ", tableRigheSimulazione.TableName);
                sql.Append("SET Descrizione = RA.Descrizione, Modificato = CASE WHEN RS.Descrizione <> RA.Descrizione THEN 1 ELSE 0 END ");
                sql.AppendFormat("FROM {0} RA INNER JOIN {1} RS ", Entity.RigheArticoliLetti.TableName, tableRigheSimulazione.TableName);
                sql.Append("ON RA.CodArt = RS.CodArt ");
                sql.Append("WHERE RA.CodArt IN ( ");
                sql.Append("SELECT AA.CodArt ");
                sql.AppendFormat("FROM {0} RA INNER JOIN {1} AA ", Entity.RigheArticoliLetti.TableName, "MAGAnagraficaArticoli");
                sql.Append("ON RA.CodArt = AA.CodArt ) ");

                dbs.ExecuteCommand(sql.ToString());
                Refresh(tableRigheSimulazione);
            }

            // Two data-layer commands run on the simulation table with the same list and validity
            // parameters used to create it.
            dbs.ExecuteCommand(dl.GetSqlStringCommand(SqlCommand.AGGIORNAMENTO_DESCRIZIONE_ARTICOLO_SIMULAZIONE_IMPORTAZIONE_LISTINI, tableRigheSimulazione.TableName, string.Empty, string.Empty), parameters);
            Refresh(tableRigheSimulazione);

            dbs.ExecuteCommand(dl.GetSqlStringCommand(SqlCommand.AGGIORNA_FLAG_PRODOTTO_MODIFICATO_SIMULAZIONE_IMPORZAZIONE_LISTINI, tableRigheSimulazione.TableName, string.Empty, string.Empty), parameters);

            //Sistemo la colonna UnitaMisura in RigheSimulazione
            sql.Clear();
            // The empty units are filled only when at least one of the two templates is missing.
            // When both template names are set, the whole block is skipped and empty units stay
            // empty.
            if (string.IsNullOrWhiteSpace(Entity.TemplateNameArticolo) || string.IsNullOrWhiteSpace(Entity.TemplateNameServizio))
            {
                if (string.IsNullOrWhiteSpace(Entity.TemplateNameArticolo) && string.IsNullOrWhiteSpace(Entity.TemplateNameServizio))
                {
                    // When neither template is named, the company warehouse default unit goes to
                    // every row with a null or empty unit, whatever its type.
                    ParametriAziendaMagazzino parametriMagazzino = AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);
                    DataParameter parameter = new DataParameter("UnitaMisuraDefault ", DataType.String, parametriMagazzino.UnitaMisuraDefault);
                    StringBuilder sqlcmd = new StringBuilder();
                    sqlcmd.AppendFormat("UPDATE {0} ", tableRigheSimulazione.TableName);
                    sqlcmd.Append("SET CodUnMis = @UnitaMisuraDefault ");
                    sqlcmd.Append("WHERE ISNULL(CodUnMis, '') = '' ");

                    dbs.ExecuteCommand(sqlcmd.ToString(), parameter);
                    Refresh(tableRigheSimulazione);
                }

                // The article template gives the unit for rows with TipoArticolo 0 and an empty
                // unit. Customer lists use the template's sales unit, and all other list types use
                // its purchase unit.
                if (!string.IsNullOrWhiteSpace(Entity.TemplateNameArticolo))
                {
                    AnagraficaProdottiOperativiEntity anagraficaArticolo = CreateEngine<AnagraficaProdottiOperativiEngine>("AnagraficaArticoli").ExecuteReadFromTemplate<AnagraficaProdottiOperativiEntity>(Entity.TemplateNameArticolo);
                    DataParameter parameter;
                    if (Entity.TipoListino == Pellarex.Enum.TipoListino.AnagraficoCliente || Entity.TipoListino == Pellarex.Enum.TipoListino.AziendaleCliente)
                    {
                        parameter = new DataParameter("UnitaMisuraArticolo", DataType.String, anagraficaArticolo.UnitaMisuraVendite);
                        StringBuilder sqlcmd = new StringBuilder();
                        sqlcmd.AppendFormat("UPDATE {0} ", tableRigheSimulazione.TableName);
                        sqlcmd.Append("SET CodUnMis = @UnitaMisuraArticolo ");
                        sqlcmd.Append("WHERE ISNULL(CodUnMis, '') = '' AND TipoArticolo = 0 ");

                        dbs.ExecuteCommand(sqlcmd.ToString(), parameter);
                    }
                    else
                    {
                        parameter = new DataParameter("UnitaMisuraArticolo", DataType.String, anagraficaArticolo.UnitaMisuraAcquisti);
                        StringBuilder sqlcmd = new StringBuilder();
                        sqlcmd.AppendFormat("UPDATE {0} ", tableRigheSimulazione.TableName);
                        sqlcmd.Append("SET CodUnMis = @UnitaMisuraArticolo ");
                        sqlcmd.Append("WHERE ISNULL(CodUnMis, '') = '' AND TipoArticolo = 0 ");

                        dbs.ExecuteCommand(sqlcmd.ToString(), parameter);
                    }
                }

                // The same as for articles, but using the service template and only rows with
                // TipoArticolo 1.
                if (!string.IsNullOrWhiteSpace(Entity.TemplateNameServizio))
                {
                    AnagraficaProdottiOperativiEntity anagraficaArticolo = CreateEngine<AnagraficaProdottiOperativiEngine>("AnagraficaServizi").ExecuteReadFromTemplate<AnagraficaProdottiOperativiEntity>(Entity.TemplateNameServizio);
                    DataParameter parameter;
                    if (Entity.TipoListino == Pellarex.Enum.TipoListino.AnagraficoCliente || Entity.TipoListino == Pellarex.Enum.TipoListino.AziendaleCliente)
                    {
                        parameter = new DataParameter("UnitaMisuraServizio", DataType.String, anagraficaArticolo.UnitaMisuraVendite);
                        StringBuilder sqlcmd = new StringBuilder();
                        sqlcmd.AppendFormat("UPDATE {0} ", tableRigheSimulazione.TableName);
                        sqlcmd.Append("SET CodUnMis = @UnitaMisuraServizio ");
                        sqlcmd.Append("WHERE ISNULL(CodUnMis, '') = '' AND TipoArticolo = 1 ");

                        dbs.ExecuteCommand(sqlcmd.ToString(), parameter);
                    }
                    else
                    {
                        parameter = new DataParameter("UnitaMisuraServizio", DataType.String, anagraficaArticolo.UnitaMisuraAcquisti);
                        StringBuilder sqlcmd = new StringBuilder();
                        sqlcmd.AppendFormat("UPDATE {0} ", tableRigheSimulazione.TableName);
                        sqlcmd.Append("SET CodUnMis = @UnitaMisuraServizio ");
                        sqlcmd.Append("WHERE ISNULL(CodUnMis, '') = '' AND TipoArticolo = 1 ");

                        dbs.ExecuteCommand(sqlcmd.ToString(), parameter);
                    }
                }

                // Copies the simulation units back onto the read rows by code, so that the rows
                // Salvataggio loads carry the same units.
                sql.Clear();
                sql.Append("UPDATE RAL ");
                sql.Append("SET CodUnMis = SIM.CodUnMis ");
                sql.AppendFormat("FROM {0} RAL ", Entity.RigheArticoliLetti.TableName);
                sql.AppendFormat("INNER JOIN {0} SIM ON RAL.CodArt = SIM.CodArt ", tableRigheSimulazione.TableName);

                dbs.ExecuteCommand(sql.ToString());
            }

            // Sets the operation codes. Modificato rows get 1, then AggiuntoNuovo rows get 2, so a
            // row that is both ends at 2. OperazioneListino maps AggiuntoAListino 0 to 1 and 1 to
            // 2, and has no ELSE branch, so a null flag gives null. For example, a newly inserted
            // row goes to 2, and an existing row whose price changed goes to 1.
            sql.Clear();
            sql.AppendFormat("UPDATE {0} ", tableRigheSimulazione.TableName);
            sql.AppendFormat("SET OperazioneAnagrafica = 1 ");
            sql.AppendFormat("WHERE Modificato = 1 ");

            dbs.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.AppendFormat("UPDATE {0} ", tableRigheSimulazione.TableName);
            sql.AppendFormat("SET OperazioneAnagrafica = 2 ");
            sql.AppendFormat("WHERE AggiuntoNuovo = 1 ");

            dbs.ExecuteCommand(sql.ToString());

            sql.Clear();
            sql.AppendFormat("UPDATE {0} ", tableRigheSimulazione.TableName);
            sql.AppendFormat("SET OperazioneListino = CASE AggiuntoAListino ");
            sql.AppendFormat("WHEN 0 THEN 1 ");
            sql.AppendFormat("WHEN 1 THEN 2 ");
            sql.AppendFormat("END ");

            dbs.ExecuteCommand(sql.ToString());

            Refresh(tableRigheSimulazione);
            Entity.RigheSimulazione = tableRigheSimulazione;

            result.Data.Add(tableRigheSimulazione);
        }

        /// <summary>
        /// Applies the simulation. It rebuilds the visible discards, records product check errors,
        /// creates or updates master data row by row, then runs the stored procedure, takes a
        /// snapshot of the surviving rows and optionally builds the discard file text. In
        /// control-list mode, master-data writes, simulation deletions and the stored procedure are
        /// all skipped.
        /// </summary>
        private void Salvataggio(ResultEntity result)
        {
            DataDB db = DataDBFactory.DBCreate();
            StringBuilder sql = new StringBuilder();
            StringBuilder sqlMaster = new StringBuilder();
            StringBuilder sqlSlave = new StringBuilder();
            StringBuilder sqlDelete = new StringBuilder();

            // The simulation table is added first because InserisciErroriEngineAnagrafica and the
            // EsitoPositivo copy look it up in result.Data under "RigheSimulazione".
            result.Data.Add(Entity.RigheSimulazione);

            PropertyRelation relation = new PropertyRelation("IdRiga", "IdRiga", DataType.Int);

            #region Aggiorno Errori
            // The visible discards are built again from the parser's tables in Entity.Scarti on
            // each save. Most deletions and inserts below target this new copy.
            sqlMaster.Clear();
            sqlMaster.Append("SELECT * ");
            sqlMaster.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlMaster.AppendFormat("FROM {0}  ", Entity.Scarti.Master.TableName);

            sqlSlave.Clear();
            sqlSlave.Append("SELECT * ");
            sqlSlave.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sqlSlave.AppendFormat("FROM {0} ", Entity.Scarti.Slave.TableName);

            result.Data.Add(CreateTempTable1N<Scarto, ErroreScarto>("ScartiDaVisualizzazione", sqlMaster.ToString(), sqlSlave.ToString(), relation));
            Refresh(result.Data.Get<TempTable1N>("ScartiDaVisualizzazione"));
            #endregion

            #region Ciclo Principale
            //Scorro tutte le righe della tabella in memoria
            sql.Clear();
            sql.AppendFormat("SELECT * FROM {0} ", Entity.RigheArticoliLetti.TableName);
            // The read rows are loaded into memory once, before any master data is touched.
            List<RigaArticoloImportatoListini> letturaArticoli = db.ExecuteRead<List<RigaArticoloImportatoListini>>(sql.ToString(), new DataParameters());

            ListinoDataLayer dl = CreateDataLayer<ListinoDataLayer>("ListinoDataLayer");

            List<int> elencoId = new List<int>();
            List<string> stringaLetturaFile = new List<string>();
            MessageList messageList = new MessageList();

            // CheckProdotti fills messageList, elencoId and stringaLetturaFile, and the loop
            // assumes the three lists are aligned by index. For example, message 0 is logged for
            // row elencoId[0] with text stringaLetturaFile[0]. The boolean is true only for the
            // ProjectServiceManagement and Lotto price types.
            dl.CheckProdotti(messageList, Entity.RigheSimulazione.TableName, string.Empty, true, Entity.TipoPrezzo == TipoPrezzoListino.ProjectServiceManagement || Entity.TipoPrezzo == TipoPrezzoListino.Lotto, elencoId, true, stringaLetturaFile);

            if (messageList.Count != 0)
            {
                for (int i = 0; i < messageList.Count; i++)
                {
                    MessageList messageListArticolo = new MessageList();
                    messageListArticolo.Add(messageList[i]);

                    InserisciErroriEngineAnagrafica(db, messageListArticolo, elencoId[i], stringaLetturaFile[i], result.Data.Get<TempTable1N>("ScartiDaVisualizzazione").Slave.TableName, result);
                }
            }

            Refresh(result.Data.Get<TempTable1N>("ScartiDaVisualizzazione"));

            try
            {
                // The connection is opened for the whole loop and is closed in finally.
                db.Open();
                string templateName = string.Empty;
                string nomeEngine = string.Empty;

                // templateName and nomeEngine are not reset for each row. A row whose type matches
                // none of the three checks keeps the previous row's values, and the very first row
                // starts with empty strings.
                foreach (RigaArticoloImportatoListini rigaArticolo in letturaArticoli)
                {
                    if (rigaArticolo.TipoArticolo == TipoArticolo.Articolo)
                    {
                        templateName = Entity.TemplateNameArticolo;
                        nomeEngine = "AnagraficaArticoli";
                    }

                    if (rigaArticolo.TipoArticolo == TipoArticolo.Servizio)
                    {
                        templateName = Entity.TemplateNameServizio;
                        nomeEngine = "AnagraficaServizi";
                    }

                    // Internal-process rows go through the phase registry engine. All other rows
                    // use the product engine in the else branch.
                    if (rigaArticolo.TipoArticolo == TipoArticolo.LavorazioneInterna)
                    {
                        nomeEngine = "AnagraficaFasi";
                        // A phase missing from the registry is created only when adding is
                        // allowed. Otherwise a "Lavorazione non codificata" error is logged as a
                        // discard for the row.
                        if (rigaArticolo.ArticoloNonPresente)
                        {
                            if (Entity.AggiungiArticoli)
                            {
                                MessageList messageListArticolo = new MessageList();
                                DataParameter parameterId = new DataParameter("@IdRiga", DataType.Int, rigaArticolo.IdRiga);
                                AnagraficaFasiEngine engineAnagrafica = CreateEngine<AnagraficaFasiEngine>(nomeEngine);

                                AnagraficaFasiEntity anagraficaFasi = engineAnagrafica.ExecuteRead<AnagraficaFasiEntity>();
                                anagraficaFasi.EntityState = CardEntityState.Added;
                                anagraficaFasi.Fase = rigaArticolo.Codice;
                                anagraficaFasi.TipoArticolo = rigaArticolo.TipoArticolo;
                                anagraficaFasi.Descrizione = rigaArticolo.Descrizione;
                                anagraficaFasi.UnitaMisuraBase = rigaArticolo.UnitaMisura;

                                //Lancio il check dell'engine per caricare degli id
                                engineAnagrafica.ExecuteCheckEntity(messageListArticolo);

                                // When the check passes, the phase is saved only outside
                                // control-list mode, and in both modes the row's visible discard
                                // master is deleted so the row counts as accepted. When the check
                                // fails and every message is a non-blocking warning, nothing is
                                // logged, the call returns 0 and the row is marked Unchanged.
                                if (anagraficaFasi.IsValidated)
                                {
                                    if (!Entity.ListaControllo)
                                    {
                                        engineAnagrafica.ExecuteUpdate();
                                    }

                                    sqlDelete.Clear();
                                    sqlDelete.AppendFormat("DELETE FROM {0} ", result.Data.Get<TempTable1N>("ScartiDaVisualizzazione").Master.TableName);
                                    sqlDelete.AppendFormat("WHERE IdRiga = @IdRiga ");

                                    db.ExecuteCommand(sqlDelete.ToString(), parameterId);

                                    rigaArticolo.State = EntityState.Unchanged;
                                }
                                else
                                {
                                    if (InserisciErroriEngineAnagrafica(db, messageListArticolo, rigaArticolo.IdRiga, rigaArticolo.StringaLetturaFile, result.Data.Get<TempTable1N>("ScartiDaVisualizzazione").Slave.TableName, result) == 0)
                                        rigaArticolo.State = EntityState.Unchanged;
                                }
                            }
                            else
                            {
                                MessageList messageListArticolo = new MessageList();
                                messageListArticolo.Add(new MessageItem("Lavorazione non codificata", -1, MessageType.Error));
                                InserisciErroriEngineAnagrafica(db, messageListArticolo, rigaArticolo.IdRiga, rigaArticolo.StringaLetturaFile, Entity.ScartiDaVisualizzazione.Slave.TableName, result);
                            }
                        }
                        else if (Entity.AggiornaDescrizione)
                        {
                            if (!Entity.ListaControllo)
                            {
                                DataParameters parameter = new DataParameters();
                                parameter.Add(new DataParameter("@Descrizione", DataType.String, rigaArticolo.Descrizione));
                                parameter.Add(new DataParameter("@Codice", DataType.String, rigaArticolo.Codice));
                                sqlDelete.Clear();
                                sqlDelete.AppendFormat("UPDATE MAGAnagraficaArticoli SET Descrizione = @Descrizione ");
                                sqlDelete.AppendFormat("WHERE CodArt = @Codice ");

                                db.ExecuteCommand(sqlDelete.ToString(), parameter);
                            }

                            sqlDelete.Clear();
                            DataParameter parameterId = new DataParameter("@IdRiga", DataType.Int, rigaArticolo.IdRiga);
                            sqlDelete.AppendFormat("DELETE FROM {0} ", result.Data.Get<TempTable1N>("ScartiDaVisualizzazione").Master.TableName);
                            sqlDelete.AppendFormat("WHERE IdRiga = @IdRiga ");

                            db.ExecuteCommand(sqlDelete.ToString(), parameterId);
                        }
                        // This is not an else branch. When both AggiornaDescrizione and
                        // AggiungiArticoli are off, it removes the visible discard master for
                        // every row of this type.
                        if (!Entity.AggiornaDescrizione && !Entity.AggiungiArticoli)
                        {
                            DataParameter parameterId = new DataParameter("@IdRiga", DataType.Int, rigaArticolo.IdRiga);
                            sqlDelete.Clear();
                            sqlDelete.AppendFormat("DELETE FROM {0} ", result.Data.Get<TempTable1N>("ScartiDaVisualizzazione").Master.TableName);
                            sqlDelete.AppendFormat("WHERE IdRiga = @IdRiga ");

                            db.ExecuteCommand(sqlDelete.ToString(), parameterId);
                        }
                    }
                    else
                    {
                        // Products and services follow the same pattern as phases, using the
                        // engine and template chosen above. With no template name the engine does
                        // a plain read. The new product takes the code, type, description and the
                        // row's unit as its base, inventory, purchase and sales unit.
                        if (rigaArticolo.ArticoloNonPresente)
                        {
                            if (Entity.AggiungiArticoli)
                            {
                                AnagraficaProdottiOperativiEngine engineAnagrafica = CreateEngine<AnagraficaProdottiOperativiEngine>(nomeEngine);
                                AnagraficaProdottiOperativiEntity anagraficaArticolo = null;
                                MessageList messageListArticolo = new MessageList();
                                DataParameter parameterId = new DataParameter("@IdRiga", DataType.Int, rigaArticolo.IdRiga);
                                //Tento di fare la read dell'articolo
                                //Se esiste tento di fare una read dal template
                                if (string.IsNullOrWhiteSpace(templateName))
                                {
                                    anagraficaArticolo = engineAnagrafica.ExecuteRead<AnagraficaProdottiOperativiEntity>();
                                }
                                else
                                {
                                    anagraficaArticolo = engineAnagrafica.ExecuteReadFromTemplate<AnagraficaProdottiOperativiEntity>(templateName);
                                }

                                anagraficaArticolo.EntityState = CardEntityState.Added;
                                anagraficaArticolo.Articolo = rigaArticolo.Codice;
                                anagraficaArticolo.TipoArticolo = rigaArticolo.TipoArticolo;
                                anagraficaArticolo.Descrizione = rigaArticolo.Descrizione;
                                anagraficaArticolo.UnitaMisuraBase = rigaArticolo.UnitaMisura;
                                anagraficaArticolo.UnitaMisuraInventario = rigaArticolo.UnitaMisura;
                                anagraficaArticolo.UnitaMisuraAcquisti = rigaArticolo.UnitaMisura;
                                anagraficaArticolo.UnitaMisuraVendite = rigaArticolo.UnitaMisura;

                                //Lancio il check dell'engine per caricare degli id
                                engineAnagrafica.ExecuteCheckEntity(messageListArticolo);

                                if (anagraficaArticolo.IsValidated)
                                {
                                    if (!Entity.ListaControllo)
                                    {
                                        engineAnagrafica.ExecuteUpdate();
                                    }

                                    sqlDelete.Clear();
                                    sqlDelete.AppendFormat("DELETE FROM {0} ", result.Data.Get<TempTable1N>("ScartiDaVisualizzazione").Master.TableName);
                                    sqlDelete.AppendFormat("WHERE IdRiga = @IdRiga ");

                                    db.ExecuteCommand(sqlDelete.ToString(), parameterId);

                                    rigaArticolo.State = EntityState.Unchanged;
                                }
                                else
                                {
                                    if (InserisciErroriEngineAnagrafica(db, messageListArticolo, rigaArticolo.IdRiga, rigaArticolo.StringaLetturaFile, result.Data.Get<TempTable1N>("ScartiDaVisualizzazione").Slave.TableName, result) == 0)
                                        rigaArticolo.State = EntityState.Unchanged;
                                }
                            }
                            else
                            {
                                MessageList messageListArticolo = new MessageList();
                                messageListArticolo.Add(new MessageItem("Prodotto non codificato", -1, MessageType.Error));
                                InserisciErroriEngineAnagrafica(db, messageListArticolo, rigaArticolo.IdRiga, rigaArticolo.StringaLetturaFile, Entity.ScartiDaVisualizzazione.Slave.TableName , result);
                            }
                        }
                        else if (Entity.AggiornaDescrizione)
                        {
                            if (!Entity.ListaControllo)
                            {
                                DataParameters parameter = new DataParameters();
                                parameter.Add(new DataParameter("@Descrizione", DataType.String, rigaArticolo.Descrizione));
                                parameter.Add(new DataParameter("@Codice", DataType.String, rigaArticolo.Codice));
                                sqlDelete.Clear();
                                sqlDelete.AppendFormat("UPDATE MAGAnagraficaArticoli SET Descrizione = @Descrizione ");
                                sqlDelete.AppendFormat("WHERE CodArt = @Codice ");

                                db.ExecuteCommand(sqlDelete.ToString(), parameter);
                            }

                            sqlDelete.Clear();
                            DataParameter parameterId = new DataParameter("@IdRiga", DataType.Int, rigaArticolo.IdRiga);
                            sqlDelete.AppendFormat("DELETE FROM {0} ", result.Data.Get<TempTable1N>("ScartiDaVisualizzazione").Master.TableName);
                            sqlDelete.AppendFormat("WHERE IdRiga = @IdRiga ");

                            db.ExecuteCommand(sqlDelete.ToString(), parameterId);
                        }

                        // As for phases, with both flags off the row's visible discard master is
                        // removed whatever the earlier branches did.
                        if (!Entity.AggiornaDescrizione && !Entity.AggiungiArticoli)
                        {
                            DataParameter parameterId = new DataParameter("@IdRiga", DataType.Int, rigaArticolo.IdRiga);
                            sqlDelete.Clear();
                            sqlDelete.AppendFormat("DELETE FROM {0} ", result.Data.Get<TempTable1N>("ScartiDaVisualizzazione").Master.TableName);
                            sqlDelete.AppendFormat("WHERE IdRiga = @IdRiga ");

                            db.ExecuteCommand(sqlDelete.ToString(), parameterId);
                        }
                    }
                }
                Refresh(result.Data.Get<TempTable1N>("ScartiDaVisualizzazione"));

                if (!Entity.ListaControllo)
                {
                    //Alla fine della fiera chiamo la stored del salva variazioni
                    //questo perchè altrimenti se dovessi salvare le varizioni prima del RAID
                    //mi salverebbe tutte le righe anche quelle dello scarto
                    DataParameters parameters = new DataParameters();
                    // The simulation table is passed by name as the master argument, and the slave
                    // argument is empty.
                    parameters.Add(new DataParameter("@VariazioneListiniMaster", DataType.String, Entity.RigheSimulazione.TableName));
                    parameters.Add(new DataParameter("@VariazioneListiniSlave", DataType.String, string.Empty));
                    parameters.Add(new DataParameter("@IdListino", DataType.String, Entity.IdListino));
                    parameters.Add(new DataParameter("@IdValidita", DataType.String, Entity.IdValidita));
                    db.ExecuteStoredProc("STDListini_VariazioneSave", parameters);
                }
            }
            catch
            {
                // The message is added to the result, but the exception is rethrown, so the caller
                // sees the exception. A rollback happens only when the connection reports an
                // active transaction.
                result.MessageList.Add(new Pellarex.EstroAF.MessageItem("Si è verificato un errore in fase di aggiornamento", -1, Pellarex.EstroAF.MessageType.Error));
                if (db.IsTranctionActive)
                    db.RollbackTransaction();

                //Solleva nuovamente l'eccezione può essere intercettata in base ad essa
                throw;

            }
            finally
            {
                // Runs even on failure: the parser's discard tables are published and the
                // connection is closed.
                result.Data.Add(Entity.Scarti);
                db.Close();
            }

            #endregion

            // EsitoPositivo is a copy of the simulation rows after the loop. Outside control-list
            // mode, rows removed by InserisciErroriEngineAnagrafica are missing from it. In
            // control-list mode, it keeps every simulated row.
            result.Data.Add(CreateTempTable<RigaSimulazioneImportazione>("EsitoPositivo", "SELECT * INTO " + TempTablePlaceHolder + " FROM " + ((TempTable)result.Data["RigheSimulazione"]).TableName));

            #region Pulisco dagli eventuali righe di scarti non contenute in righe simulazione
            sqlDelete.Clear();
            // Deletes Entity's visible discard master rows whose IdRiga is returned by the
            // subquery, which joins the simulation table to that master on IdRiga. The two
            // statements that follow remove rows with IdRiga 0 from both the master and the slave
            // of the new copy.
            sqlDelete.AppendFormat("DELETE FROM {0} ", Entity.ScartiDaVisualizzazione.Master.TableName);
            sqlDelete.AppendFormat("WHERE IdRiga IN ( ");
            sqlDelete.AppendFormat("SELECT {0}.IdRiga ", Entity.ScartiDaVisualizzazione.Master.TableName);
            sqlDelete.AppendFormat("FROM {0} LEFT JOIN {1} ON {0}.IdRiga = {1}.IdRiga", Entity.RigheSimulazione.TableName, Entity.ScartiDaVisualizzazione.Master.TableName);
            sqlDelete.AppendFormat(") ");

            db.ExecuteCommand(sqlDelete.ToString());

            sqlDelete.Clear();
            sqlDelete.AppendFormat("DELETE FROM {0} ", result.Data.Get<TempTable1N>("ScartiDaVisualizzazione").Master.TableName);
            sqlDelete.AppendFormat("WHERE IdRiga = 0");

            db.ExecuteCommand(sqlDelete.ToString());

            sqlDelete.Clear();
            sqlDelete.AppendFormat("DELETE FROM {0} ", result.Data.Get<TempTable1N>("ScartiDaVisualizzazione").Slave.TableName);
            sqlDelete.AppendFormat("WHERE IdRiga = 0");

            db.ExecuteCommand(sqlDelete.ToString());

            // "Scarti" resolves to the parser's discard pair added in finally.
            Refresh(result.Data.Get<TempTable1N>("Scarti"));
            Refresh(result.Data.Get<TempTable1N>("ScartiDaVisualizzazione"));
            #endregion

            //Scrivo i file di scarti se da import
            if (Entity.GeneraFileDiScarti)
            {
                // Only the Testo of the visible discard master rows is written, and blank texts
                // are skipped.
                StringBuilder stringaFile = new StringBuilder();

                sql.Clear();
                sql.AppendFormat("SELECT * FROM {0} ", result.Data.Get<TempTable1N>("ScartiDaVisualizzazione").Master.TableName);

                List<Scarto> scarti = db.ExecuteRead<List<Scarto>>(sql.ToString(), new DataParameters());

                // Txt writes one line per discard. Xml wraps the same lines in a single root
                // element. Any other extension type leaves the text empty.
                switch (Entity.TipoEstensioneFile)
                {
                    case TipoEstensioneFileImportazione.Txt:
                        foreach (Scarto scarto in scarti)
                        {
                            if (!string.IsNullOrWhiteSpace(scarto.Testo))
                            {
                                stringaFile.AppendLine(scarto.Testo);
                            }
                        }
                        break;

                    case TipoEstensioneFileImportazione.Xml:
                        stringaFile.Append("<ImportazioneListiniScarti>");

                        foreach (Scarto scarto in scarti)
                        {
                            if (!string.IsNullOrWhiteSpace(scarto.Testo))
                            {
                                stringaFile.AppendLine(scarto.Testo);
                            }
                        }

                        stringaFile.Append("</ImportazioneListiniScarti>");
                        break;
                }

                // Every newline is replaced by "@@" so the file travels as one string value. For
                // example, Txt discards "A" and "B" give "A@@B@@", and a single Xml discard "A"
                // gives "<ImportazioneListiniScarti>A@@</ImportazioneListiniScarti>".
                result.Data.Add("WriteToFileScarti", stringaFile.ToString().Replace(Environment.NewLine, "@@"));
            }

            Refresh(result.Data["EsitoPositivo"] as TempTable);
        }

        /// <summary>
        /// Logs the messages for one row and returns how many were written. A warning is written
        /// only when WarningBloccanti is on, and other message types are always written. For
        /// example, a warning and an error with WarningBloccanti off write one slave row and return
        /// 1. A return of 0 means the row is not treated as discarded, and callers then mark it
        /// Unchanged.
        /// </summary>
        private int InserisciErroriEngineAnagrafica(DataDB db, MessageList messageList, int idRiga, string codice, string slaveTableName, Pellarex.EstroAF.ResultEntity importaListiniResult)
        {
            StringBuilder s_sql = new StringBuilder();
            int index = 0;

            foreach (MessageItem errore in messageList)
            {
                if (Entity.WarningBloccanti || errore.Type != MessageType.Warning)
                {
                    s_sql.Clear();

                    DataParameters parameter = new DataParameters();
                    parameter.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));
                    parameter.Add(new DataParameter("@TipoErrore", DataType.Int, errore.Type));
                    parameter.Add(new DataParameter("@Text", DataType.String, errore.Text));

                    s_sql.AppendFormat("INSERT INTO {0} ", slaveTableName);
                    s_sql.AppendFormat("(IdRiga, TipoErrore, Descrizione,TempTableColumnState, IsSelected) VALUES  ");
                    s_sql.AppendFormat("(@IdRiga, @TipoErrore, @Text,0,0) ");


                    db.ExecuteCommand(s_sql.ToString(), parameter);
                    index++;
                }
            }

            if (index > 0)
            {
                // Outside control-list mode, simulation rows whose CodArt equals codice are
                // deleted, so the stored procedure does not apply them. Callers in the loop pass
                // the row's StringaLetturaFile as codice, and the same value becomes the discard's
                // Testo below.
                if (!Entity.ListaControllo)
                {
                    DataParameters parameter = new DataParameters();
                    parameter.Add(new DataParameter("@CodArt", DataType.String, codice));

                    s_sql.Clear();
                    s_sql.AppendFormat("DELETE FROM {0} ", importaListiniResult.Data.Get<TempTable>("RigheSimulazione").TableName);
                    s_sql.AppendFormat("WHERE CodArt = @CodArt ");

                    db.ExecuteCommand(s_sql.ToString(), parameter);
                }

                // Adds one visible discard master row for the row's IdRiga, after its error slave
                // rows. Its Testo is the text written to the discard file.
                DataParameters paramID = new DataParameters();
                paramID.Add(new DataParameter("@IdRiga", DataType.Int, idRiga));
                paramID.Add(new DataParameter("@Prodotto", DataType.String, codice));
                s_sql.Clear();
                s_sql.AppendFormat("INSERT INTO {0}", importaListiniResult.Data.Get<TempTable1N>("ScartiDaVisualizzazione").Master.TableName);
                s_sql.AppendFormat("(IdRiga, Testo, TempTableColumnState, IsSelected) VALUES");
                s_sql.AppendFormat("(@IdRiga, @Prodotto,0,0)");

                db.ExecuteCommand(s_sql.ToString(), paramID);
            }

            return index;
        }

        #endregion
    }
}
