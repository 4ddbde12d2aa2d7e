/*
 * Fills the backup selection dialog: the server credentials arrive as parameters, and the backup
 * files are listed from that SQL Server's own backup folder.
 */
namespace Configurator
{
    using System.Data;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;

    public class ChooseBackupEngine : ModalEngineBase
    {
        private ChooseBackupEngine(string itemName) : base(itemName) { }
        
        protected override AbstractModalEntity Read(GenericParamEntity param)
        {
            ChooseBackupEntity entity = base.Read(param) as ChooseBackupEntity;
            // The credentials come from the caller's parameters, not from the stored entity; a
            // value that is not a string ends up null through the as cast.
            entity.User = param.Parameters["ExistingUser"].Value as string;
            entity.Server = param.Parameters["ExistingServer"].Value as string;
            entity.Password = param.Parameters["ExistingPassword"].Value as string;
            entity.AvailableFiles = this.LoadBackupNames();
            return entity;
        }

        /// <summary>
        /// Returns an empty list without connecting when the server or the user is empty. Otherwise
        /// it needs mEntity to carry the server, user and password. It connects to master, asks the
        /// server for its backup path and lists that folder with xp_dirtree.
        /// </summary>
        private ObservableList<FileInformation> LoadBackupNames()
        {
            ChooseBackupEntity entity = mEntity as ChooseBackupEntity;
            ObservableList<FileInformation> result = new ObservableList<FileInformation>();

            if (string.IsNullOrEmpty(entity.Server) || string.IsNullOrEmpty(entity.User))
                return result;

            // The password is encoded before it reaches DBCreate and GetSQLServerPaths, the same
            // form in which the database picker passes it to DBCreate.
            string password = Base64Helper.Encrypt(entity.Password);
            DataDB db = DataDBFactory.DBCreate(DataDBType.SqlServer, entity.Server, "master", entity.User, password);
            this.CreateDataLayer<DBSourceDataLayer>("DBSourceDataLayer");
            string backUpPaths = DatabaseHelper.GetSQLServerPaths("master", entity.Server, entity.User, password).Backup;
            DataTable table = new DataTable();
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@path", DataType.String, backUpPaths));
            // Depth 1 and file flag 1 make xp_dirtree return only the folder's direct entries,
            // files included; the loop below then keeps only rows marked as files, dropping
            // subfolders.
            parameters.Add(new DataParameter("@depth", DataType.Int, 1));
            parameters.Add(new DataParameter("@file", DataType.Int, 1));
            db.ExecuteStoredProc(table, "master.dbo.xp_dirtree", parameters);

            foreach (DataRow row in table.Rows)
                if (DataTableHelper.GetField<int>(row, "depth") == 1 && DataTableHelper.GetField<int>(row, "file") == 1)
                    result.Add(new FileInformation() { Name = DataTableHelper.GetField<string>(row, "subdirectory") });

            return result;
        }
    }
}
