/*
 * Extends the restore screen with two alternative sources. One is a new database described by
 * DBSource, Database, Server, User and Password; the other is an existing company chosen through
 * ExistingDBSource, whose connection data and paths are loaded from the server. Editing a field on
 * one side clears the other side through EmptyExistingInfo or EmptyNewInfo, so only one set is
 * filled when Execute runs. Both backup-file pickers open the same ChooseBackup modal, each fed
 * with its own side's credentials, and the company and database names are validated before
 * Execute.
 */
namespace Configurator {
    using System;
    using System.ComponentModel;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;

    /// <summary>
    /// Manager che gestisce il ripristino di una Base Dati
    /// </summary>
    public class RestoreDBSourceManager : RestoreDBSourceBaseManager {
        /// <summary>
        /// Descrittore del backup
        /// </summary>
        public ModalControlDescriptor BackupFileDescriptor {
            get;
            protected set;
        }

        public ControlDescriptor NewDescriptor {
            get;
            protected set;
        }

        public AutoCompleteControlDescriptor ServerNewDescriptor {
            get;
            protected set;
        }

        public ModalControlDescriptor ExistingBackupFileDescriptor {
            get;
            protected set;
        }

        public ControlDescriptor ExistingDescriptor {
            get;
            protected set;
        }

        public RestoreDBSourceManager() {
        }
		#region Proprietà

		public RestoreDBSourceEntity Entity {
			get {
				return mEntity as RestoreDBSourceEntity;
			}
		}
        #endregion
        /// <summary>
        /// OnInit - Inizializzazione descrittori
        /// </summary>
        public override void OnInit() {
            // base.OnInit creates mServerCommand, which the modal handlers and info loaders below
            // need.
            base.OnInit();
            this.BackupFileDescriptor.ItemName = "ChooseBackup";
            this.BackupFileDescriptor.BeforeOpen = this.BackupFile_BeforeOpen;

            this.ExistingBackupFileDescriptor.ItemName = "ChooseBackup";
            this.ExistingBackupFileDescriptor.BeforeOpen = this.ExistingBackupFile_BeforeOpen;

            this.ServerNewDescriptor.QueryName = "DisposableServer";
        }
        /// <summary>
        /// Server and user as loaded, used to refill those fields when a DBSource is entered after
        /// they were emptied.
        /// </summary>
        private string defaultServer;
        private string defaultUser;
        /// <summary>
        /// OnDataLoaded - Evento dopo il ripristino dell'Entity
        /// </summary>
        protected override void OnDataLoaded() {
            base.OnDataLoaded();
            this.defaultServer = Entity.Server;
            this.defaultUser = Entity.User;
        }
        /// <summary>
        /// OnBeforeAction - Evento prima di eseguire un comando
        /// </summary>
        /// <param name="action">Nome Azioney</param>
        /// <returns></returns>
        protected override MessageList OnBeforeAction(string action) {
            if (action == "Execute") {

                var messageError = new MessageList();
                // An invalid company name stops Execute. A description or database name equal to
                // the rejected name is cleared too, so the next DBSource entry fills them from the
                // new value.
                if (!IsValidName(Entity.DBSource)) {
                    messageError.Add(new MessageItem("Il nome Azienda è composto da caratteri non validi !", -1, "DBSource", MessageType.Error));
                    if (Entity.Description.Equals(Entity.DBSource))
                        Entity.Description = string.Empty;
                    if (Entity.Database.Equals(Entity.DBSource))
                        Entity.Database = string.Empty;
                    return messageError;
                }
                // The database name is checked only after DBSource has passed; each failure
                // returns with its own message only.
                if (!IsValidName(Entity.Database)) {
                    messageError.Add(new MessageItem("Il nome della base dati è composto da caratteri non validi !", -1, "Database", MessageType.Error));
                    return messageError;
                }
                return base.OnBeforeAction(action);
            }
            else
                return base.OnBeforeAction(action);
        }
        protected override bool OnAllowAction(string action) {
            if (action == "SelectTemplate" || action == "SaveTemplate" || action == "DeleteTemplate")
                return false;
            return base.OnAllowAction(action);
        }
        /// <summary>
        /// OnDataChanged - Evento dopo una modifica dei dati dell'Entity
        /// </summary>
        /// <param name="e">Parametri dell'evento</param>
        protected override void OnDataChanged(DataChangedEventArgs e) {
            switch (e.Property) {
                case "Server":
                    EmptyExistingInfo();
                    // Server paths for the new database are fetched only once both server and user
                    // are filled; the password may still be empty.
                    if (!string.IsNullOrEmpty(Entity.Server) && !string.IsNullOrEmpty(Entity.User)) {
                        CompleteNewInfo();
                    }
                    // A backup file chosen earlier is cleared, because the backup picker lists
                    // files using the server entered here.
                    if (!string.IsNullOrEmpty(Entity.BackupFile))
                        Entity.BackupFile = string.Empty;
                    break;
                case "User":
                case "Password":
                    EmptyExistingInfo();
                    if (!string.IsNullOrEmpty(Entity.Server) && !string.IsNullOrEmpty(Entity.User)) {
                        CompleteNewInfo();
                    }
                    break;
                case "DBSource":
                    // Description and Database are filled from DBSource only when they are empty,
                    // so values typed by the user are kept.
                    if (string.IsNullOrEmpty(Entity.Description))
                        Entity.Description = Entity.DBSource;
                    if (string.IsNullOrEmpty(Entity.Database)) {
                        string prefix = string.Empty;
                        // In a private cloud the database name gets the tenant id as a prefix:
                        // tenant 7 and DBSource ACME give 7_ACME.
                        if (UserContextCore.Current.IsPrivateCloud) {
                            prefix = $"{UserContextCore.Current.IdTenant}_";
                        }
                        Entity.Database = prefix + Entity.DBSource;
                    }

                    // Server and user left empty, for example by EmptyNewInfo, are restored from
                    // the values captured in OnDataLoaded.
                    if (string.IsNullOrEmpty(Entity.Server))
                        Entity.Server = this.defaultServer;
                    if (string.IsNullOrEmpty(Entity.User))
                        Entity.User = this.defaultUser;
                    EmptyExistingInfo();
                    break;
                case "Description":
                case "BackupFile":
                    EmptyExistingInfo();
                    break;
                case "ExistingDBSource":
                    // The new-database fields are cleared only when there was or is an existing
                    // selection. A change from empty to empty, as when EmptyExistingInfo runs,
                    // leaves them intact.
                    if (!string.IsNullOrEmpty(Convert.ToString(e.OldValue)) || !string.IsNullOrEmpty(this.Entity.ExistingDBSource)) {
                        EmptyNewInfo();
                    }
                    if (!string.IsNullOrEmpty(this.Entity.ExistingDBSource)) {
                        // Choosing an existing company loads its connection data and its SQL
                        // Server paths.
                        CompleteExistingInfo();
                    }
                    break;
                case "ExistingBackupFile":
                    EmptyNewInfo();
                    break;
                // Only properties not listed above, such as Database or BackupPath, reach the base
                // handler.
                default:
                    base.OnDataChanged(e);
                    break;
            }
        }
        /// <summary>
        /// Gestione eventi della modale per la scelta del backup
        /// </summary>
        /// <param name="arg"></param>
        private void BackupFile_BeforeOpen(BeforeOpenArg arg) {
            // The new side's server, user and password are sent under the same Existing* parameter
            // names that ExistingBackupFile_BeforeOpen uses, so one ChooseBackup entity serves
            // both pickers.
            var paramEntity = new GenericParamEntity();
            paramEntity.Parameters.Add(new DataParameter("ExistingServer", DataType.String, this.Entity.Server));
            paramEntity.Parameters.Add(new DataParameter("ExistingUser", DataType.String, this.Entity.User));
            paramEntity.Parameters.Add(new DataParameter("ExistingPassword", DataType.String, this.Entity.Password));
            var modalEntity = mServerCommand.GetEntity<ChooseBackupEntity>("ChooseBackup", paramEntity);
            arg.InputEntity = modalEntity;
        }
        private void ExistingBackupFile_BeforeOpen(BeforeOpenArg arg) {
            var paramEntity = new GenericParamEntity();
            paramEntity.Parameters.Add(new DataParameter("ExistingServer", DataType.String, this.Entity.ExistingServer));
            paramEntity.Parameters.Add(new DataParameter("ExistingUser", DataType.String, this.Entity.ExistingUser));
            paramEntity.Parameters.Add(new DataParameter("ExistingPassword", DataType.String, this.Entity.ExistingPassword));
            var modalEntity = mServerCommand.GetEntity<ChooseBackupEntity>("ChooseBackup", paramEntity);
            arg.InputEntity = modalEntity;
        }
        /// <summary>
        /// Completa Info sul database esistente
        /// </summary>
        private void CompleteExistingInfo() {
            //carica di dati
            var res = mServerCommand.ExecuteAction("LoadDBSourceInfo", this.Entity);
            // Connection data is applied only for a non-null result without errors. The paths
            // query runs after it, once the entity carries the loaded server and credentials.
            if (res != null && !res.MessageList.HasErrors) {
                var sourceRes = res as DBSourceInfoResult;
                this.Entity.ExistingDatabase = sourceRes.Database;
                this.Entity.ExistingServer = sourceRes.Server;
                this.Entity.ExistingUser = sourceRes.User;
                this.Entity.ExistingPassword = sourceRes.Password;

                var resultPaths = mServerCommand.ExecuteAction("LoadExistingSQLServerPaths", this.Entity);
                if (resultPaths != null && !resultPaths.MessageList.HasErrors) {
                    var pathsRes = resultPaths as SQLServerPathsResult;
                    this.Entity.ExistingBackupPath = pathsRes.BackupPath;
                    this.Entity.ExistingDataPath = pathsRes.DataPath;
                }
            }
        }
        /// <summary>
        /// Completa Info sul database nuovo
        /// </summary>
        private void CompleteNewInfo() {
            // Loads the backup and data folders of the new server; on a null or failed result the
            // current paths are kept.
            var resultPaths = mServerCommand.ExecuteAction("LoadSQLServerPaths", this.Entity);
            if (resultPaths != null && !resultPaths.MessageList.HasErrors) {
                var pathsRes = resultPaths as SQLServerPathsResult;
                this.Entity.BackupPath = pathsRes.BackupPath;
                this.Entity.DataPath = pathsRes.DataPath;
            }
        }
        /// <summary>
        /// Clears every field of the existing-database side, including the chosen backup file.
        /// </summary>
        private void EmptyExistingInfo() {
            this.Entity.ExistingDBSource = string.Empty;
            this.Entity.ExistingDatabase = string.Empty;
            this.Entity.ExistingServer = string.Empty;
            this.Entity.ExistingUser = string.Empty;
            this.Entity.ExistingPassword = string.Empty;
            this.Entity.ExistingBackupPath = string.Empty;
            this.Entity.ExistingDataPath = string.Empty;
            this.Entity.ExistingBackupFile = string.Empty;
        }
        /// <summary>
        /// Clears every field of the new-database side; called when an existing company or an
        /// existing backup is chosen.
        /// </summary>
        private void EmptyNewInfo() {
            Entity.DBSource = string.Empty;
            Entity.Database = string.Empty;
            Entity.Server = string.Empty;
            Entity.User = string.Empty;
            Entity.Password = string.Empty;
            Entity.BackupPath = string.Empty;
            Entity.DataPath = string.Empty;
            Entity.BackupFile = string.Empty;
        }
    }
}
