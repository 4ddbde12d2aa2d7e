/*
 * Runs a wizard that imports a balance-sheet reclassification schema from an uploaded Excel file.
 * Refresh reads the workbook through a saved import schema into a temp table
 * (Entity.RigheBilancioLette). Simulazione turns those rows into preview rows in a second temp
 * table (Entity.Simulazione). Esito builds a RiclassificazioneBilancioEntity from the preview,
 * either new or loaded by IdBilancioRiclassificato, checks it with RiclassificazioneBilancioEngine
 * and records the outcome in positive or negative temp tables. Each step drops the temp table it
 * rebuilds and reads the one stored by the step before it, so the order is Refresh, then
 * Simulazione, then Esito.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Wizard engine whose states "Filtri", "Simulazione" and "ListaControllo" are driven by the
    /// ToXxxState overrides; the typed entity carries the uploaded file, the chosen options and the
    /// temp tables between steps.
    /// </summary>
    public class ImportazioneRiclassificazioneBilanciEngine : WizardEngineBase
    {
        /// <summary>
        /// Protected, so instances come through the framework's creation path; the item name is
        /// handed to the base and later passed to the file data layer as mItemName.
        /// </summary>
        protected ImportazioneRiclassificazioneBilanciEngine(string itemName)
            : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of mEntity through an as cast, so it yields null rather than throwing if the
        /// base holds a different entity type.
        /// </summary>
        protected ImportazioneRiclassificazioneBilanciEntity Entity
        {
            get { return mEntity as ImportazioneRiclassificazioneBilanciEntity; }
        }


        /// <summary>
        /// After the base read, the wizard defaults to creating a new schema and treats warnings as
        /// non-blocking, so a fresh start never points at an existing schema.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            base.Read();
            Entity.TipoImportazione = TipoImportazioneBilancio.NuovoSchema;
            Entity.WarningBloccanti = false;
            return Entity;
        }

        /// <summary>
        /// Validation runs only while leaving the "Filtri" state; the other states add no messages
        /// here.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            switch (mEntity.CurrentState)
            {
                case "Filtri":
                    // The import schema is looked up by the key the user chose in
                    // Entity.SchemaImportazione.
                    SchemaImportazioneFile schemaImportazioneFile = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.SchemaImportazione);

                    if (!schemaImportazioneFile.IsValid)
                    {
                        messageList.Add(new MessageItem("Nessuno schema di importazione trovato.", -1, MessageType.Error, new string[] { "SchemaImportazione" }));
                    }

                    // Any schema row with a blank Excel column name blocks the wizard, because the
                    // file reader would have no header to match that row against.
                    if (schemaImportazioneFile.Righe.Where(a => string.IsNullOrWhiteSpace(a.DescrizioneXls)).Count() > 0)
                    {
                        messageList.Add(new MessageItem("Schema di importazione non valido in quanto contiene alcuni nomi di campi Excel non valorizzati.", -1, MessageType.Error, new string[] { "SchemaImportazione" }));
                    }

                    // A description is required only for a new schema; when modifying, Esito never
                    // overwrites the stored description.
                    if (Entity.TipoImportazione == TipoImportazioneBilancio.NuovoSchema && string.IsNullOrWhiteSpace(Entity.Descrizione))
                    {
                        messageList.Add(new MessageItem("Indicare una Descrizione per il nuovo Schema di Bilancio", -1, MessageType.Error, new string[] { "Descrizione" }));
                    }

                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Jumping back to the start needs no work: the temp tables stay on the entity and are
        /// dropped when their step runs again.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Finish from any state: from "Filtri" it reads the file, builds the preview and saves in
        /// one go; later states reuse what is already stored.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            ResultEntity result = new ResultEntity();
            switch (mEntity.CurrentState)
            {
                case "Filtri":

                    Refresh(result);

                    // A failed Excel read ends here, so the returned result carries the reader's
                    // messages and nothing is simulated or saved.
                    if (result.MessageList.HasErrors)
                    {
                        break;
                    }

                    Simulazione(result);

                    // Swapped for a fresh result, so what comes back holds only the outcome grids
                    // from Esito; the preview stays reachable through Entity.Simulazione.
                    result = new ResultEntity();

                    Esito(result, true);
                    break;
                case "Simulazione":
                    // The preview is rebuilt only when none exists; Simulazione then reads the
                    // rows stored by an earlier Refresh.
                    if (Entity.Simulazione == null)
                    {
                        Simulazione(result);
                    }

                    Esito(result, true);
                    break;
                case "ListaControllo":
                    Esito(result, true);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Stepping forward: "Filtri" reads and previews, "Simulazione" runs a dry check with
        /// Esito(false), and "ListaControllo" runs Esito(true), which saves when the check allows
        /// it.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();
            switch (mEntity.CurrentState)
            {
                case "Filtri":
                    Refresh(result);
                    Simulazione(result);
                    break;
                case "Simulazione":
                    // With esito false, any warning counts as blocking in the check below and
                    // nothing is written to the schema tables.
                    Esito(result, false);
                    break;
                case "ListaControllo":
                    Esito(result, true);
                    break;
            }

            return result;
        }

        protected override ResultEntity ToPreviousState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Esito.
        /// </summary>
        /// <param name="result">ResultEntity.</param>
        /// <param name="esito">L'esito dal quale bisogna caricare nella grid.</param>
        private void Esito(ResultEntity result, bool esito)
        {
            // The connection is opened only for the save transaction; the other reads and inserts
            // are run through the same DataDB object outside it.
            DataDB db = DataDBFactory.DBCreate();
            // Old outcome tables are dropped first, so the outcome page shows only the tables
            // created next.
            CancellaTabelleTemporaneeEsiti();

            TempTable esitoPositivo = CreaTabellaTemporanea_EsitoPositivo();

            TempTable1N esitoNegativo = CreaTabelleTemporanee_EsitoNegativo();

            RiclassificazioneBilancioEngine engine = CreateEngine<RiclassificazioneBilancioEngine>("RiclassificazioneBilancio");

            RiclassificazioneBilancioEntity businessEntity = null;
            // New schema: a blank entity is read through the engine, then its header is fixed as
            // internal, on management accounts, not comparative, new-type schema.
            if (Entity.TipoImportazione == TipoImportazioneBilancio.NuovoSchema)
            {
                if (businessEntity == null)
                {
                    /* queste ò un giro un po' strano per permettere al framework di caricare anche
                        * tutte le travad di read */
                    businessEntity = engine.ExecuteRead<RiclassificazioneBilancioEntity>();
                }
                businessEntity.Descrizione = Entity.Descrizione;

                businessEntity.Tipo = TipoBilancioRiclassificato.Interno;
                businessEntity.TipoConti = TipoBilancioConto.ContoGestionale;
                businessEntity.Comparato = false;
                businessEntity.TipoSchema = TipoBilancioRiclassificatoSchema.Nuovo;
            }
            else
            {
                // Existing schema: the stored entity with all its rows is loaded, so the check
                // sees old and imported rows together.
                businessEntity = engine.ExecuteRead<RiclassificazioneBilancioEntity>(Entity.IdBilancioRiclassificato);
            }

            List<RigaSimulazioneImportazioneBilancio> righeDaImportareSimulazione = new List<RigaSimulazioneImportazioneBilancio>();

            // When modifying, preview rows whose CodConto already exists in the schema only update
            // description and inactive flag in place; only rows with new codes are appended below.
            if (Entity.TipoImportazione == TipoImportazioneBilancio.ModificaSchema)
            {
                DataParameters parametriBilancio = new DataParameters
                {
                    new DataParameter("@IdBilancio", DataType.Int, Entity.IdBilancioRiclassificato)
                };

                // Picks preview rows whose CodConto matches a stored row but whose
                // RigaNonPiuAttiva or Descrizione differs; unchanged rows are left alone.
                List<RigaSimulazioneImportazioneBilancio> righeDaModificareSimulazione = db.ExecuteRead<List<RigaSimulazioneImportazioneBilancio>>(GetRigheDaModificareEsito(Entity.Simulazione.TableName), parametriBilancio);

                righeDaImportareSimulazione = db.ExecuteRead<List<RigaSimulazioneImportazioneBilancio>>(GetRigheDaImportareModificare(false, Entity.Simulazione.TableName), parametriBilancio);

                foreach (RigaSimulazioneImportazioneBilancio riga in righeDaModificareSimulazione)
                {
                    // Matching is by CodConto, taking the first hit; a preview row with no stored
                    // counterpart is skipped here.
                    RigaRiclassificazioneBilancio rigaRiclassificazioneBilancio = businessEntity.RigheRiclassificazioneBilancio.Where(a => a.CodConto == riga.CodConto).FirstOrDefault();
                    if (rigaRiclassificazioneBilancio != null)
                    {
                        rigaRiclassificazioneBilancio.Descrizione = riga.Descrizione;
                        rigaRiclassificazioneBilancio.RigaNonPiuAttiva = riga.RigaNonPiuAttiva;
                    }
                }
            }
            else
            {
                // New schema: every preview row is imported, including the optional title row.
                righeDaImportareSimulazione = db.ExecuteRead<List<RigaSimulazioneImportazioneBilancio>>(string.Format("SELECT * FROM {0} ", Entity.Simulazione.TableName));
            }

            // Each row is created, added, then filled; the enum fields are cast from the numeric
            // values the preview table stores.
            foreach (RigaSimulazioneImportazioneBilancio rigaSimulazione in righeDaImportareSimulazione)
            {
                RigaRiclassificazioneBilancio rigaRiclassificazioneBilancio = businessEntity.RigheRiclassificazioneBilancio.CreateRow();

                businessEntity.RigheRiclassificazioneBilancio.Add(rigaRiclassificazioneBilancio);

                if (Entity.TipoImportazione == TipoImportazioneBilancio.ModificaSchema)
                {
                    // Only modified schemas get IdBilancio here; for a new schema the field is
                    // left as CreateRow set it.
                    rigaRiclassificazioneBilancio.IdBilancio = Entity.IdBilancioRiclassificato;
                }

                rigaRiclassificazioneBilancio.IdRiga = rigaSimulazione.IdRiga;
                rigaRiclassificazioneBilancio.Descrizione = rigaSimulazione.Descrizione;
                rigaRiclassificazioneBilancio.Sezione = (SezioneBilancio)rigaSimulazione.Sezione;
                rigaRiclassificazioneBilancio.Formato = (TipoBilancioRiclassificatoFormatoRiga)rigaSimulazione.Formato;
                rigaRiclassificazioneBilancio.Visualizza = (TipoBilancioRiclassificatoVisualizza)rigaSimulazione.Visualizza;
                rigaRiclassificazioneBilancio.SommaConti = (TipoBilancioRiclassificatoSommaConto)rigaSimulazione.SommaConti;
                rigaRiclassificazioneBilancio.Ordinamento = rigaSimulazione.Ordinamento;
                rigaRiclassificazioneBilancio.TipoOperazione = (Segno)rigaSimulazione.TipoOperazione;
                rigaRiclassificazioneBilancio.RigaNonPiuAttiva = rigaSimulazione.RigaNonPiuAttiva;

                rigaRiclassificazioneBilancio.CodConto = rigaSimulazione.CodConto;
                rigaRiclassificazioneBilancio.IdRigaPadre = rigaSimulazione.IdRigaPadre;
                rigaRiclassificazioneBilancio.IdRigaTotale = rigaSimulazione.IdRigaTotale;
            }

            // WarningOff is the inverse of the user's choice, so the business check knows whether
            // warnings may be ignored.
            businessEntity.WarningOff = !Entity.WarningBloccanti;
            engine.SetBusinessEntity(businessEntity);

            MessageList checkEntity = engine.ExecuteCheckEntity();

            // Errors always block. Warnings block on a dry run (esito false) or when the user made
            // them blocking. Example: one warning, esito true, WarningBloccanti false gives a
            // save; the same warning with esito false gives a negative outcome.
            if (checkEntity.HasErrors || (checkEntity.HasWarnings && (!esito || Entity.WarningBloccanti)))
            {
                // A negative outcome writes one master row for the schema and one slave row per
                // message, warnings included, linked by IdBilancio.
                AggiornaEsito(db, esitoNegativo.Master.TableName, businessEntity);

                foreach (MessageItem errore in checkEntity)
                {
                    AggiornaEsitoNegativoSlave(db, esitoNegativo.Slave.TableName, businessEntity.IdBilancio, errore.Text, errore.Type);
                }
            }
            else
            {
                if (esito)
                {
                    try
                    {
                        // The schema update and the positive outcome row share one transaction;
                        // any failure rolls both back and rethrows, and the connection is closed
                        // in every case.
                        db.Open();
                        db.BeginTransaction();

                        engine.ExecuteUpdate(db);

                        AggiornaEsito(db, esitoPositivo.TableName, businessEntity);

                        db.CommitTransaction();
                    }
                    catch (Exception)
                    {
                        db.RollbackTransaction();
                        throw;
                    }
                    finally
                    {
                        db.Close();
                    }
                }
                else
                {
                    // Dry run with no blocking messages: the schema is listed as positive without
                    // being saved.
                    AggiornaEsito(db, esitoPositivo.TableName, businessEntity);
                }
            }

            // Both outcome tables are reloaded and returned even when one of them is empty.
            RefreshEsito(result, esitoPositivo, esitoNegativo);
        }

        /// <summary>
        /// Cancella le eventuali tabelle temporanee esistenti per far visualizzare solo quelle nuove nella pagina di esito.
        /// </summary>
        private void CancellaTabelleTemporaneeEsiti()
        {
            if (Entity.EsitoPositivo != null)
            {
                DropTempTable(Entity.EsitoPositivo);
            }

            if (Entity.EsitoNegativo != null)
            {
                // The negative outcome is a master/slave pair, so both tables are dropped.
                DropTempTable(Entity.EsitoNegativo.Master);
                DropTempTable(Entity.EsitoNegativo.Slave);
            }
        }

        /// <summary>
        /// SELECT INTO with WHERE 0 = 1 copies the IdBilancio and Descrizione columns of
        /// COGBilanciTeste into a new empty table, giving the positive outcome and the negative
        /// master the same shape.
        /// </summary>
        private string GetSqlEsito()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT IdBilancio, Descrizione ");
            sb.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sb.Append("FROM COGBilanciTeste ");
            sb.Append("WHERE 0 = 1 ");
            return sb.ToString();
        }

        private TempTable CreaTabellaTemporanea_EsitoPositivo()
        {
            return CreateTempTable<RigaImportazioneBilancioEsitoPositivo>(
              "EsitoPositivo",
              GetSqlEsito());
        }

        /// <summary>
        /// Creates the negative pair: the master shaped like the positive table and the slave with
        /// IdBilancio, Errore and TipoErrore, related on IdBilancio.
        /// </summary>
        private TempTable1N CreaTabelleTemporanee_EsitoNegativo()
        {
            StringBuilder sql;

            sql = new StringBuilder();

            sql.Append("SELECT IdBilancio, ");
            sql.Append(" REPLICATE(100, '') AS Errore, ");
            sql.Append(" CAST(0 As Int) As TipoErrore ");
            sql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            sql.Append("FROM COGBilanciTeste ");
            sql.Append("WHERE 0 = 1 ");

            return CreateTempTable1N<RigaImportazioneBilancioEsitoPositivo, RigaImportazioneBilancioEsitoNegativo>(
                "EsitoNegativo",
                GetSqlEsito(),
                sql.ToString(),
                new PropertyRelation("IdBilancio", "IdBilancio", DataType.Int));
        }

        /// <summary>
        /// The table name is formatted into the SQL while the values go in as parameters; one row
        /// per call.
        /// </summary>
        private void AggiornaEsito(DataDB db, string tabellaEsito, RiclassificazioneBilancioEntity entity)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("INSERT INTO {0} ", tabellaEsito);
            sql.Append("(IdBilancio, Descrizione) ");
            sql.Append("VALUES (@idBilancio, @descrizione)");

            DataParameters dataParameters = new DataParameters
            {
                new DataParameter("@idBilancio", DataType.Int, entity.IdBilancio),
                new DataParameter("@descrizione", DataType.String, entity.Descrizione)
            };
            db.ExecuteCommand(sql.ToString(), dataParameters);
        }

        /// <summary>
        /// The message type is stored as its numeric enum value through Convert.ToInt16.
        /// </summary>
        private void AggiornaEsitoNegativoSlave(DataDB db, string tabellaEsitoNegativoSlave, int idBilancio, string messaggio, MessageType tipoMessaggio)
        {
            StringBuilder sql = new StringBuilder();
            sql.Clear();
            sql.AppendFormat("INSERT INTO {0} (IdBilancio, Errore, TipoErrore) ", tabellaEsitoNegativoSlave);
            sql.Append("VALUES (@idBilancio, @messaggio, @tipoErrore) ");

            DataParameters dataParameters = new DataParameters
            {
                new DataParameter("@messaggio", DataType.String, messaggio),
                new DataParameter("@idBilancio", DataType.Int,idBilancio),
                new DataParameter("@tipoErrore", DataType.Int,Convert.ToInt16(tipoMessaggio))
            };
            db.ExecuteCommand(sql.ToString(), dataParameters);
        }

        /// <summary>
        /// Reloads both outcome tables before adding them to the result, so the grids show the rows
        /// just inserted.
        /// </summary>
        private void RefreshEsito(ResultEntity result, TempTable esitoPositivo, TempTable1N esitoNegativo)
        {
            Refresh(esitoPositivo);
            Refresh(esitoNegativo);

            result.Data.Add(esitoPositivo);
            result.Data.Add(esitoNegativo);
        }

        /// <summary>
        /// Reads the uploaded bytes with the chosen schema, stores the rows in a fresh temp table
        /// and returns that table, the discarded rows and the header data.
        /// </summary>
        private void Refresh(ResultEntity result)
        {
            /* recupero il file Excel da leggere */
            MemoryStream ms = new MemoryStream(Entity.BinaryResult.Bytes);

            ImportaFileDataLayer importaFileDataLayer = CreateDataLayer<ImportaFileDataLayer>("ImportaFileDataLayer");

            SchemaImportazioneFile schemaImportazioneFile = AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.SchemaImportazione);


            // Init has to come before FillFileBilancioXLS, which reads the stream and schema it
            // was given.
            importaFileDataLayer.Init(mItemName, ms, schemaImportazioneFile);

            /* leggo il file Excel */
            FileDaImportareResult importData = importaFileDataLayer.FillFileBilancioXLS();

            // The previous read table is dropped before the outcome is known, so after a failed
            // read RigheBilancioLette is null and Simulazione finds no file rows.
            if (Entity.RigheBilancioLette != null)
            {
                DropTempTable(Entity.RigheBilancioLette);
                Entity.RigheBilancioLette = null;
            }

            // Any message at all from the reader, not only errors, counts as a failed read; the
            // messages are then copied into the result.
            if ((importData as ResultEntity).MessageList.Count == 0)
            {
                /* carico in DB le righe importate */
                DataDB db = DataDBFactory.DBCreate();

                /* e le riporto indietro in modo da potermi fidare del tipo */
                StringBuilder orderBySql = new StringBuilder();
                orderBySql.Clear();
                // Empty table with the COGBilanciRighe row columns plus text columns TipoConto,
                // Sezione, Formato and RigaExcel, which hold the raw cell text for later parsing.
                orderBySql.Append("SELECT IdRiga, CodiceTree as CodConto, Descrizione, TipoConto = CAST ('' AS TEXT), Sezione = CAST ('' AS TEXT), Formato = CAST ('' AS TEXT), RigaNonPiuAttiva, RigaExcel = CAST ('' AS TEXT)");
                orderBySql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
                orderBySql.Append("FROM COGBilanciRighe WHERE 0 = 1");

                TempTable righeBilanciLette = CreateTempTable<RigaBilancioImportatoBase>("RigheBilancioLette", orderBySql.ToString());

                List<RigaBilancioImportatoBase> righeImportateInList = importData.RigheImportate.Cast<RigaBilancioImportatoBase>().ToList();

                // The imported rows are written into the new table through ExecuteUpdate, then the
                // table is reloaded and stored on the entity for Simulazione.
                db.ExecuteUpdate(righeImportateInList, "SELECT * FROM " + righeBilanciLette.TableName);

                Refresh(righeBilanciLette);

                result.Data.Add(righeBilanciLette);

                Entity.RigheBilancioLette = righeBilanciLette;

                // Discarded rows and the Excel header go back alongside the read rows; the header
                // under the key "HeaderFileXls".
                result.Data.Add(importData.Scarti);

                result.Data.Add("HeaderFileXls", importData.HeaderFileXlsLeads);
            }
            else
            {
                foreach (MessageItem item in (importData as ResultEntity).MessageList)
                {
                    result.MessageList.Add(item);
                }
            }
        }

        private string GetRigheDaImportareModificare(bool daModificare, string nomeTabella)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT * FROM {0} ", nomeTabella);

            if (daModificare)
            {
                sql.Append("WHERE CodConto IN  ");
            }
            else
            {
                sql.Append("WHERE CodConto NOT IN  ");
            }

            sql.Append("(SELECT CodConto FROM COGBilanciRighe WHERE IdBilancio = @IdBilancio) ");

            return sql.ToString();
        }

        private string GetRigheDaModificareEsito(string nomeTabella)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT T.* FROM {0} T ", nomeTabella);
            sql.Append("INNER JOIN COGBilanciRighe R ON T.CodConto = R.CodConto ");
            sql.Append("WHERE R.IdBilancio = @IdBilancio AND (T.RigaNonPiuAttiva <> R.RigaNonPiuAttiva OR T.Descrizione <> R.Descrizione)");

            return sql.ToString();
        }

        /// <summary>
        /// Builds the preview rows from the read table, allocating IdRiga, parent, order and
        /// format, then stores them in a fresh "Simulazione" temp table on the entity.
        /// </summary>
        private void Simulazione(ResultEntity result)
        {
            if (Entity.Simulazione != null)
            {
                DropTempTable(Entity.Simulazione);
            }

            DataDB db = DataDBFactory.DBCreate();

            StringBuilder orderBySql = new StringBuilder();
            List<RigaSimulazioneImportazioneBilancio> righeImportate = new List<RigaSimulazioneImportazioneBilancio>();
            List<RigaBilancioImportatoBase> righeBilancio = new List<RigaBilancioImportatoBase>();

            // Without read rows, an overwrite preview holds no row.
            if (Entity.TipoImportazione == TipoImportazioneBilancio.ModificaSchema && Entity.RigheBilancioLette != null)
            {
                DataParameters parametriBilancio = new DataParameters
                {
                    new DataParameter("@IdBilancio", DataType.Int, Entity.IdBilancioRiclassificato)
                };

                // Rows already in the schema keep the stored layout (id, section, parent, format,
                // order, total row) and take only description and inactive flag from the file.
                List<RigaBilancioImportatoBase> righeDaModificareRigaBilancio = db.ExecuteRead<List<RigaBilancioImportatoBase>>(GetRigheDaImportareModificare(true, Entity.RigheBilancioLette.TableName), parametriBilancio);

                righeBilancio = db.ExecuteRead<List<RigaBilancioImportatoBase>>(
                    GetRigheDaImportareModificare(false, Entity.RigheBilancioLette.TableName), parametriBilancio);

                foreach (RigaBilancioImportatoBase rigaBilancio in righeDaModificareRigaBilancio)
                {
                    // The stored schema rows are fetched again for each matching file row and
                    // searched by CodConto.
                    RiclassificazioneBilancioRiga riclassificazionePresente =
                        AlbeTorCommon.GetRiclassificazioneBilancioRighe(AlbeTor, Entity.IdBilancioRiclassificato).Where(
                        a => a.CodConto == rigaBilancio.CodConto).FirstOrDefault();

                    RigaSimulazioneImportazioneBilancio rigaSimulazione = new RigaSimulazioneImportazioneBilancio();

                    rigaSimulazione.State = EntityState.Modified;

                    rigaSimulazione.IdRiga = riclassificazionePresente.IdRiga;
                    rigaSimulazione.CodConto = riclassificazionePresente.CodConto;
                    rigaSimulazione.Descrizione = rigaBilancio.Descrizione;
                    rigaSimulazione.Sezione = riclassificazionePresente.Sezione;
                    rigaSimulazione.Visualizza = riclassificazionePresente.Visualizza;
                    rigaSimulazione.SommaConti = riclassificazionePresente.SommaConti;
                    rigaSimulazione.TipoOperazione = riclassificazionePresente.TipoOperazione;
                    rigaSimulazione.IdRigaPadre = riclassificazionePresente.IdRigaPadre;
                    rigaSimulazione.Formato = riclassificazionePresente.Formato;
                    rigaSimulazione.Ordinamento = riclassificazionePresente.Ordinamento;
                    rigaSimulazione.IdRigaTotale = riclassificazionePresente.IdRigaTotale;
                    rigaSimulazione.RigaNonPiuAttiva = rigaBilancio.RigaNonPiuAttiva;

                    righeImportate.Add(rigaSimulazione);
                }
            }
            else if (Entity.TipoImportazione != TipoImportazioneBilancio.ModificaSchema)
            {
                if (Entity.RigheBilancioLette != null)
                {
                    righeBilancio = db.ExecuteRead<List<RigaBilancioImportatoBase>>(string.Format("SELECT * FROM {0} ", Entity.RigheBilancioLette.TableName));
                }

                if (!string.IsNullOrWhiteSpace(Entity.TitoloBilancio))
                {
                    InserisciRigaTitolo(righeImportate);
                }
            }
            
            // In modify mode the first new row starts right after the highest stored IdRiga; later
            // ones follow the highest id already in the preview.
            bool primaRiga = true;
            short maxIdRiga = 0;

            if (Entity.TipoImportazione == TipoImportazioneBilancio.ModificaSchema)
            {
                maxIdRiga = AlbeTorCommon.GetRiclassificazioneBilancioRighe(AlbeTor, Entity.IdBilancioRiclassificato).Max(r => r.IdRiga);
            }

            foreach (RigaBilancioImportatoBase rigaBilancio in righeBilancio)
            {
                RigaSimulazioneImportazioneBilancio rigaSimulazione = new RigaSimulazioneImportazioneBilancio();

                rigaSimulazione.State = EntityState.Modified;

                rigaSimulazione.CodConto = rigaBilancio.CodConto;
                rigaSimulazione.Descrizione = rigaBilancio.Descrizione;
                rigaSimulazione.Sezione = SetSezione(rigaBilancio.Sezione); /* PASSIVITA', ATTIVITA', COSTI, RICAVI DI ESERCIZIO */

                rigaSimulazione.Visualizza = TipoBilancioRiclassificatoVisualizza.Tutti;

                rigaSimulazione.SommaConti = TipoBilancioRiclassificatoSommaConto.Dare;
                rigaSimulazione.TipoOperazione = Segno.Positivo;

                // Parents are searched only among rows added so far, so a parent must come before
                // its children in the file; otherwise the row gets parent 0.
                rigaSimulazione.IdRigaPadre = GetRigaPadre(rigaBilancio.CodConto, righeImportate);

                if (Entity.TipoImportazione == TipoImportazioneBilancio.ModificaSchema)
                {
                    // Example: stored maximum 40 gives the first new row 41 and the next 42; rows
                    // copied from the schema keep ids up to 40, so the running maximum stays on
                    // the new ones.
                    if (primaRiga)
                    {
                        primaRiga = false;
                        rigaSimulazione.IdRiga = (short)(maxIdRiga + 1);
                    }
                    else
                    {
                        rigaSimulazione.IdRiga = (short)(righeImportate.Max(r => r.IdRiga) + 1);
                    }
                }
                else
                {
                    // New schema rows keep the IdRiga read from the file.
                    rigaSimulazione.IdRiga = (short)rigaBilancio.IdRiga;
                }

                // Ordinamento numbers siblings under the same parent: the first gets 1, each next
                // one the highest so far plus 1. Example: under parent 0 the title row holds 1, so
                // the first top-level account gets 2.
                if (righeImportate.Where(a => a.IdRigaPadre == rigaSimulazione.IdRigaPadre).Count() == 0)
                {
                    rigaSimulazione.Ordinamento = 1;
                }
                else
                {
                    rigaSimulazione.Ordinamento = (short)(righeImportate.Where(a => a.IdRigaPadre == rigaSimulazione.IdRigaPadre).Max(a => a.Ordinamento) + 1);
                }

                rigaSimulazione.RigaNonPiuAttiva = rigaBilancio.RigaNonPiuAttiva;

                // With totals on titles, the format comes from the account type (MASTRO or GRUPPO
                // become group totals, SOTTOCONTO normal) and the total row is the parent; other
                // types leave Formato unset.
                if (Entity.GestisciTotaliSuTitolo)
                {

                    switch (rigaBilancio.TipoConto.ToUpper())
                    {
                        case "MASTRO":
                        case "GRUPPO":
                            rigaSimulazione.Formato = TipoBilancioRiclassificatoFormatoRiga.TotaliIncrementaliGruppo;
                            break;
                        case "SOTTOCONTO":
                            rigaSimulazione.Formato = TipoBilancioRiclassificatoFormatoRiga.Normale;
                            break;
                        default:
                            break;
                    }

                    rigaSimulazione.IdRigaTotale = rigaSimulazione.IdRigaPadre;
                }
                else
                {
                    // Otherwise the format comes from the file's Formato text (TITOLO, NORMALE,
                    // TOTALE), compared in upper case; other text leaves Formato unset.
                    switch (rigaBilancio.Formato.ToUpper())
                    {
                        case "TITOLO":
                            rigaSimulazione.Formato = TipoBilancioRiclassificatoFormatoRiga.Titolo;
                            break;
                        case "NORMALE":
                            rigaSimulazione.Formato = TipoBilancioRiclassificatoFormatoRiga.Normale;
                            break;
                        case "TOTALE":
                            rigaSimulazione.Formato = TipoBilancioRiclassificatoFormatoRiga.TotaliIncrementaliGruppo;
                            break;
                        default:
                            break;
                    }
                }

                righeImportate.Add(rigaSimulazione);
            }

            // Empty table with the COGBilanciRighe row columns, CodiceTree renamed CodConto,
            // matching the preview row properties.
            orderBySql.Append("SELECT IdRiga, CodiceTree as CodConto, Descrizione, Sezione, Visualizza, Formato, SommaConti, TipoOperazione, ");
            orderBySql.Append("IdRigaPadre, Ordinamento, IdRigaTotale, RigaNonPiuAttiva ");
            orderBySql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
            orderBySql.Append("FROM COGBilanciRighe WHERE 0 = 1");

            TempTable righeBilanciSimulazione = CreateTempTable<RigaSimulazioneImportazioneBilancio>("Simulazione", orderBySql.ToString());

            // Writes the preview rows, reloads the table for the grid and keeps it on the entity
            // for Esito.
            db.ExecuteUpdate(righeImportate, "SELECT * FROM " + righeBilanciSimulazione.TableName);

            Refresh(righeBilanciSimulazione);

            result.Data.Add(righeBilanciSimulazione);

            Entity.Simulazione = righeBilanciSimulazione;
        }

        /// <summary>
        /// Upper-cases the text and strips everything but A to Z, so accents, apostrophes and
        /// spaces don't matter. Debit words (ATTIVITA, COSTI, DARE) give Attivo, credit words
        /// (PASSIVITA, RICAVI, AVERE) give Passivo, and both or neither give Ambo. Example: "Costi
        /// / Ricavi" becomes "COSTIRICAVI" and yields Ambo.
        /// </summary>
        private SezioneBilancio SetSezione(string stringSezione)
        {
            string sezioneUpper = Regex.Replace(stringSezione.ToUpper(), "[^A-Z]", "");

            if (Regex.IsMatch(sezioneUpper, "ATTIVITA|COSTI|DARE") && Regex.IsMatch(sezioneUpper, "PASSIVITA|RICAVI|AVERE"))
            {
                return SezioneBilancio.Ambo;
            }
            else if (Regex.IsMatch(sezioneUpper, "ATTIVITA|COSTI|DARE"))
            {
                return SezioneBilancio.Attivo;
            }
            else if (Regex.IsMatch(sezioneUpper, "PASSIVITA|RICAVI|AVERE"))
            {
                return SezioneBilancio.Passivo;
            }
            else
            {
                return SezioneBilancio.Ambo;
            }
        }

        /// <summary>
        /// Adds the title row as IdRiga 1 at top level (parent 0, order 1) with an empty account
        /// code and the Titolo format.
        /// </summary>
        private void InserisciRigaTitolo(List<RigaSimulazioneImportazioneBilancio> righeSimulazione)
        {
            RigaSimulazioneImportazioneBilancio rigaTitolo = new RigaSimulazioneImportazioneBilancio();

            rigaTitolo.State = EntityState.Modified;

            rigaTitolo.IdRiga = 1;
            rigaTitolo.CodConto = string.Empty;
            rigaTitolo.Descrizione = Entity.TitoloBilancio;
            rigaTitolo.Sezione = SezioneBilancio.Ambo;
            rigaTitolo.Visualizza = TipoBilancioRiclassificatoVisualizza.Tutti;
            rigaTitolo.SommaConti = TipoBilancioRiclassificatoSommaConto.Dare;
            rigaTitolo.TipoOperazione = Segno.Positivo;
            rigaTitolo.IdRigaPadre = 0;
            rigaTitolo.Ordinamento = 1;
            rigaTitolo.Formato = TipoBilancioRiclassificatoFormatoRiga.Titolo;
            rigaTitolo.RigaNonPiuAttiva = false;

            righeSimulazione.Add(rigaTitolo);
        }

        /// <summary>
        /// Returns the IdRiga of the preview row whose CodConto equals the code from
        /// UtilityGestionale.GetLivelloSuperioreConto, or 0 when that code is blank or no such row
        /// has been added yet.
        /// </summary>
        private short GetRigaPadre(string CodConto, List<RigaSimulazioneImportazioneBilancio> righeImportate)
        {
            string contoPadre = UtilityGestionale.GetLivelloSuperioreConto(CodConto);

            if (string.IsNullOrWhiteSpace(contoPadre))
            {
                return 0;
            }
            else
            {
                RigaSimulazioneImportazioneBilancio rigaGiaInserita = righeImportate.Where(a => a.CodConto == contoPadre).FirstOrDefault();
                if (rigaGiaInserita != null)
                {
                    return rigaGiaInserita.IdRiga;
                }

                return 0;
            }
        }
    }
}
