/*
 * Restores a SQL Server backup either onto a company already in the DBSources catalog or as a new
 * company that is registered in the catalog afterwards. Read fills the shared entity with the
 * tenant's server and credentials, SQL Server backup and data paths and the licence-limit flag.
 * CheckEntity validates that entity before an action runs. Action dispatches on the action name:
 * "Execute" restores, checks the result, registers new companies and raises compatibility levels,
 * while the other actions only load information. Passwords are held decoded on the entity and
 * passed through Base64Helper.Encrypt before every database call.
 */
using System;
using System.Collections.Generic;
using Pellarex.Engines;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.License;

namespace Configurator
{
    /// <summary>
    /// Action view engine whose state lives in the inherited mEntity, filled by Read, validated by
    /// CheckEntity and consumed by Action.
    /// </summary>
    public class RestoreDBSourceEngine : ActionViewEngineBase
    {

        #region Contructor
        // called via reflection!
        private RestoreDBSourceEngine(string itemName) : base(itemName)
        {
        }
        #endregion

        #region Protected properties

        /// <summary>
        /// Direct cast, so any entity other than a RestoreDBSourceEntity in mEntity throws
        /// InvalidCastException here.
        /// </summary>
        protected RestoreDBSourceEntity Entity
        {
            get
            {
                return (RestoreDBSourceEntity)mEntity;
            }
        }

        #endregion

        #region Protected Methods

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            // The base call runs first so mEntity exists before its fields are set below.
            base.Read(param);

            DatabaseInfo dbInfo = AppConfig.GetDBSource("", UserContextCore.Current.IdTenant);

            this.Entity.Server = dbInfo.Server;
            this.Entity.User = dbInfo.User;
            // A null or empty stored password stays empty instead of being decoded.
            this.Entity.Password = string.IsNullOrEmpty(dbInfo.Password) ? string.Empty : Base64Helper.Decrypt(dbInfo.Password);

            // Uses the stored password from dbInfo as is, not the decoded one on the entity;
            // querying master gives the paths without needing any target database.
            SQLServerPaths paths = DatabaseHelper.GetSQLServerPaths("master", dbInfo.Server, dbInfo.User, dbInfo.Password);

            this.Entity.BackupPath = paths.Backup;
            this.Entity.DataPath = paths.Data;

            // Sets the limit flag at load time so the view has it before any action.
            CheckDBNumber(Entity);

            return Entity;
        }

        /// <summary>
        /// Controllo Entità.
        /// Eventuali messaggi vanno aggiunti alla message list relativa
        /// </summary>
        protected override void CheckEntity(MessageList messageList, string action)
        {
            // Base checks run first, and every message goes into the same list.
            base.CheckEntity(messageList, action);

            // Naming both a new company and an existing one adds a message; either alone, or
            // neither, passes.
            if (!string.IsNullOrEmpty(this.Entity.DBSource) && !string.IsNullOrEmpty(Entity.ExistingDBSource))
            {
                messageList.Add(new MessageItem("E' possibile indicare se eseguire il restore su azienda esistente o su azienda nuova, non entrambe le possibilità", -1));
            }

            // Recounts the catalog here instead of relying on the flag set in Read.
            CheckDBNumber(Entity);
            // Only a new-company Execute is warned: restoring onto an existing company adds no
            // catalog row.
            if (Entity.DBLimitReached && (action == "Execute") && string.IsNullOrEmpty(Entity.ExistingDBSource))
            {
                messageList.Add(new MessageItem("Non è possibile salvare in quanto si supera il numero dei database indicati nella licenza", -1, MessageType.Warning));
            }
        }

        protected override ResultEntity Action(string actionName)
        {
            RestoreDBSourceEntity entity = mEntity as RestoreDBSourceEntity;
            DBSourceInfoResult result = null;
            // The data layer is created for every action, including unknown names.
            var sqlHelper = CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer");
            switch (actionName)
            {
                case "Execute":
                    try
                    {
                        // Existing-company branch: server, database and credentials come from that
                        // company's catalog entry.
                        if (!string.IsNullOrEmpty(entity.ExistingDBSource))
                        {
                            result = sqlHelper.GetDBSourceInformation(entity.ExistingDBSource);
                            bool isMultiTenant = false;
                            // Any tenant id other than 1 sets IsMultiTenant, which is the
                            // parameter used to load ParametriEstro.
                            if (UserContextCore.Current.IdTenant != 1)
                            {
                                isMultiTenant = true;
                            }
                            DataParameters param = new DataParameters();
                            param.Add(new DataParameter("IsMultiTenant", DataType.Boolean, isMultiTenant));
                            ParametriBelveNor parametriEstro = AlbeTor.GetEntityDataInfo<ParametriBelveNor>("ParametriEstro", param);
                            string password = Base64Helper.Encrypt(result.Password);
                            // The timeout is the larger of the two values, for example 600 and 30
                            // give 600.
                            DatabaseHelper.RestoreDB(result.Database, result.Server, result.User, password, entity.MdfPath, entity.LdfPath, "", "", entity.ExistingBackupFile, Math.Max(parametriEstro.ConfiguratorOperationTimeout, result.CommandTimeOut), true);
                            // Stops with BackupOk false before compatibility is touched.
                            if (result.MessageList.HasErrors)
                            {
                                result.Data.Add("BackupOk", false);
                                return result;
                            }
                            SetDatabaseCompatibility(entity.ExistingDBSource, sqlHelper);
                        }
                        else
                        {
                            result = new DBSourceInfoResult();

                            bool isMultiTenant = false;
                            if (UserContextCore.Current.IdTenant != 1)
                            {
                                isMultiTenant = true;
                            }
                            DataParameters param = new DataParameters();
                            param.Add(new DataParameter("IsMultiTenant", DataType.Boolean, isMultiTenant));
                            ParametriBelveNor parametriEstro = AlbeTor.GetEntityDataInfo<ParametriBelveNor>("ParametriEstro", param);
                            // A name already in the catalog stops before anything is restored.
                            if (sqlHelper.ExistDBSource(entity.DBSource))
                            {
                                result.MessageList.Add(new MessageItem("L'Azienda \"{0}\" è già registrata a catalogo! Inserire un'altro nominativo !", -1, "DBSource", MessageType.Warning, entity.DBSource));
                                result.Data.Add("BackupOk", false);
                                return result;
                            }
                            // Returns without restoring after a failed connection test or a
                            // database-name clash, leaving a message in result.MessageList.
                            RestoreDB(entity, result, parametriEstro);
                            if (result.MessageList.HasErrors)
                            {
                                result.Data.Add("BackupOk", false);
                                return result;
                            }
                            //Controllo la versione del database remoto
                            string currentDBVersion = Pellarex.EstroAF.Core.VersionHelper.ReadApplicationRelease();
                            // Reads the release from the restored database, using the entity's
                            // server, database and encoded password.
                            string remoteDBVersion = VersionHelper.ReadDBReleaseDatabase(DataDBFactory.DBCreate(DataDBType.SqlServer, entity.Server, entity.Database, entity.User, Base64Helper.Encrypt(entity.Password)));
                            // A release mismatch only adds an Info message; the company is still
                            // registered.
                            if (VersionHelper.CheckVersions(currentDBVersion, remoteDBVersion, false) == VersionEnum.Release)
                            {
                                result.MessageList.Add(new MessageItem("La versione del database differisce dalla versione del prodotto. Aggiornare il database per utilizzarlo", -1, MessageType.Info));
                            }


                            if (result.MessageList.HasErrors)
                            {
                                result.Data.Add("BackupOk", false);
                                return result;
                            }
                            // The catalog entry is written only after the restore and checks pass,
                            // and its messages are appended to the result.
                            result.MessageList.AddRange(sqlHelper.UpdateDBSource(entity.DBSource, entity.Description, entity.Database, entity.Server, entity.User, entity.Password));
                        }
                        //la compatibilità deve essere eseguita dopo che l'azienda è stata caricata a catalogo e non solo dopo salvataggio dell'azienda esistente

                        SetDatabaseCompatibility(entity.DBSource, sqlHelper);

                        // BackupOk is true only on this path; every other exit sets it to false.
                        result.Data.Add("BackupOk", true);
                        return result;
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are not rethrown; the text goes into Data["Error"] for the
                        // caller.
                        result.Data.Add("BackupOk", false);
                        result.Data.Add("Error", ExceptionHelper.ToString(ex));
                    }
                    return result;

                case "LoadDBSourceInfo":

                    // Read-only lookup of the existing company's catalog information.
                    return sqlHelper.GetDBSourceInformation(entity.ExistingDBSource);

                case "LoadSQLServerPaths":

                    // Paths for the new target server, using the credentials typed on the entity.
                    return sqlHelper.GetSQLServerPaths(Entity.Server, Entity.User, Base64Helper.Encrypt(Entity.Password));

                case "LoadExistingSQLServerPaths":

                    // Same lookup for the existing company's server and credentials.
                    return sqlHelper.GetSQLServerPaths(Entity.ExistingServer, Entity.ExistingUser, Base64Helper.Encrypt(Entity.ExistingPassword));


            }

            // Unrecognised action names return null.
            return null;
        }

        /// <summary>
        /// Raises the compatibility level only when the server's product version is higher: server
        /// 150 with database 130 sets 150, while equal or higher database levels are left alone.
        /// </summary>
        private void SetDatabaseCompatibility(string dbSource, DBSourceDataLayer sourceDL)
        {
            DBSourceInfoResult sourceInfo = sourceDL.GetDBSourceInformation(dbSource);
            if (sourceInfo.ServerProductVersion > sourceInfo.DatabaseCompatibilityLevel)
            {
                // Connection details come from AppConfig for the current tenant, so the source
                // must already be registered there.
                DatabaseInfo dbInfo = AppConfig.GetDBSource(dbSource, UserContextCore.Current.IdTenant);
                DataDB db = DataDBFactory.DBCreate(dbInfo);
                sourceDL.SetCompatibilityLevel(db, dbInfo.DatabaseName, sourceInfo.ServerProductVersion);
            }
        }

        private void RestoreDB(RestoreDBSourceEntity restoreEntity, DBSourceInfoResult result, ParametriBelveNor parametriEstro)
        {
            string password = Base64Helper.Encrypt(restoreEntity.Password);
            // The test targets the new database name, so it reports both whether the server is
            // reachable and whether that database already exists.
            ConnectionTest test = AlbeTorConfigurator.GetTestConnectionResult(AlbeTor, restoreEntity.Database, restoreEntity.Server, restoreEntity.User, password);
            if (test.Success == false)
            {
                result.MessageList.Add(new MessageItem("Connessione fallita. Verificare i dati di collegamento !", -1, MessageType.Warning));
                return;
            }
            // An existing database with that name is never overwritten.
            if (test.DataBaseAvailable == true)
            {
                result.MessageList.Add(new MessageItem("Esiste già una Base Dati con nome \"{0}\" su server \"{1}\" ! Impossibile effettuarne il salvataggio operazione interrotta !", -1, MessageType.Warning, restoreEntity.Database, restoreEntity.Server));
                return;
            }
            // Unlike the existing-company branch, only the configurator timeout is used, without
            // the source's command timeout.
            DatabaseHelper.RestoreDB(restoreEntity.Database, restoreEntity.Server, restoreEntity.User, password, restoreEntity.MdfPath, restoreEntity.LdfPath, "", "", restoreEntity.BackupFile, parametriEstro.ConfiguratorOperationTimeout, false);
        }

        /// <summary>
        /// The licence counts the current tenant's catalog entries, leaving out the "ZalnoLio"
        /// source. The limit is reached when the count is at least the licensed number: with a
        /// licence of 3 and 3 entries, DBLimitReached is true, so one more new company would exceed
        /// it.
        /// </summary>
        private void CheckDBNumber(RestoreDBSourceEntity entity)
        {
            // Reset first so each call reflects the current count, not an earlier result.
            entity.DBLimitReached = false;
            var db = DataDBFactory.DBCreate();
            string command = string.Format("select count(*) from DBSources where DBSource <> '{0}' AND IDTenant = {1}", "ZalnoLio", UserContextCore.Current.IdTenant);
            // The count and the licence comparison below run on every Read and CheckEntity call.
            int count = db.ExecuteScalar<int>(command);
            var license = LicenseReader.GetLicenseEntry();
            if (license.NumberOfDB <= count)
            {
                entity.DBLimitReached = true;
            }
        }


        #endregion
    }
}
