/*
 * Backs up the SQL Server database behind a named DB source and fills the modal's backup and data
 * folders. Read passes an empty DB source name with the current tenant, then queries that server's
 * master database for its folder paths. The Execute action looks up the source's server, database
 * and credentials in the DBSources table of the AppConfig connection, then calls
 * DatabaseHelper.BackupDB. Two further actions return DB source details or server paths straight
 * from DBSourceDataLayer.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using System;
using System.Data;

namespace Configurator
{
    public class BackupDBSourceEngine : Pellarex.EstroAF.Engines.ActionViewEngineBase
    {
        #region Singleton

        BackupDBSourceEngine(string itemName) : base(itemName) { }

        #endregion Singleton

        #region Properties
        BackupDBSourceEntity Entity
        {
            get
            {
                return (BackupDBSourceEntity)mEntity;
            }
        }
        #endregion Properties

        #region Read

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);

            // The server and credentials returned for the empty name and the current tenant are
            // used to query master, and the resulting folders are copied into the entity.
            DatabaseInfo dbInfo = AppConfig.GetDBSource("", UserContextCore.Current.IdTenant);
            SQLServerPaths paths = DatabaseHelper.GetSQLServerPaths("master", dbInfo.Server, dbInfo.User, dbInfo.Password);
            Entity.BackupPath = paths.Backup;
            Entity.DataPath = paths.Data;

            return Entity;
        }
        #endregion Read

        #region Action

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();

            switch (actionName)
            {
                case "Execute":
                    try
                    {
                        bool isMultiTenant = false;
                        // Tenant 1 leaves IsMultiTenant false and any other id sets it true. The
                        // flag is passed when loading the settings whose
                        // ConfiguratorOperationTimeout bounds the backup.
                        if(UserContextCore.Current.IdTenant != 1)
                        {
                            isMultiTenant = true;
                        }
                        DataParameters parameters = new DataParameters();
                        parameters.Add(new DataParameter("IsMultiTenant", DataType.Boolean, isMultiTenant));

                        var parStudio = AlbeTor.GetEntityDataInfo<ParametriBelveNor>("ParametriEstro", parameters);


                        DataDB db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ToString());

                       


                        DataTable datatable = new DataTable();
                        DataParameters par = new DataParameters();
                        par.Add(new DataParameter("@DBSource", DataType.String, Entity.DBSource));
                        db.ExecuteRead(datatable, "SELECT * FROM DBSources WHERE DBSource = @DBSource", par);

                        // Only the first matching row is read. When no row matches, Rows[0]
                        // throws, and the catch below reports BackupOk false with the error text.
                        String dbName = DataTableHelper.GetField<String>(datatable.Rows[0], "Db");
                        String server = DataTableHelper.GetField<String>(datatable.Rows[0], "Server");
                        String user = DataTableHelper.GetField<String>(datatable.Rows[0], "UserID");
                        String password = DataTableHelper.GetField<String>(datatable.Rows[0], "Password");

                        db.Close();

                        // The empty fifth argument and Entity.FileName are passed as given, and
                        // the timeout comes from the settings loaded above.
                        DatabaseHelper.BackupDB(dbName,
                            server,
                            user,
                            password,
                            "",
                            Entity.FileName,
                            parStudio.ConfiguratorOperationTimeout
                            );

                        result.Data.Add("BackupOk", true);

                    }
                    catch (Exception ex)
                    {
                        result.Data.Add("BackupOk", false);
                        result.Data.Add("Error", ExceptionHelper.ToString(ex));
                    }
                    break;
                case "LoadDBSourceInfo":
                    return CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer").GetDBSourceInformation(Entity.DBSource);
                case "LoadSQLServerPaths":
                    return CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer").GetSQLServerPaths(Entity.ExistingServer, Entity.ExistingUser, Base64Helper.Encrypt(Entity.ExistingPassword));
            }

            // An action name matching no case falls through and returns an empty ResultEntity.
            return result;
        }

        #endregion Action

    }
}
