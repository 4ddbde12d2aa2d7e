/*
 * Base screen for restoring a company database: it runs the server-side Execute action, reports
 * the outcome and limits which toolbar actions are allowed. OnInit must run first, because it
 * creates the server command and points the database-source code field at the DBSources view.
 */
namespace Configurator {
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Core;
    using System;
    using System.Linq;

    /// <summary>
    /// Manager che gestisce il ripristino di una Base Dati
    /// </summary>
    public class RestoreDBSourceBaseManager : CommonUIManager {
        /// <summary>
        /// Descrittore delle Basi Dati
        /// </summary>
        public CodeControlDescriptor DBSourcesDescriptor {
            get;
            protected set;
        }
        /// <summary>
        /// Protected so that the derived restore screen reuses the same command for its own server
        /// calls.
        /// </summary>
        protected ActionViewCommand mServerCommand;
        public RestoreDBSourceBaseManager() {
        }
		#region Proprietà

		public RestoreDBSourceBaseEntity Entity {
			get {
				return mEntity as RestoreDBSourceBaseEntity;
			}
		}
        #endregion
        /// <summary>
        /// OnInit - Inizializzazione descrittori
        /// </summary>
        public override void OnInit() {
            mServerCommand = this.CreateCommand<ActionViewCommand>();
            DBSourcesDescriptor.ViewName = "DBSources";
        }
        /// <summary>
        /// OnAction - Evento eseguito lanciando un'action
        /// </summary>
        /// <param name="action">Action</param>
        protected override void OnAction(string action) {
            if (action == "Execute") {
                var result = mServerCommand.ExecuteAction("Execute", Entity);
                if (result != null) {
                    // Success needs a BackupOk entry that converts to true. A missing key or a
                    // false value shows the error title with the server's message list, and a null
                    // result shows nothing.
                    if (result.Data.Contains("BackupOk") && Convert.ToBoolean(result.Data["BackupOk"]))
                        this.ClientCommand.ShowUserMessage(new TextItem("Ripristino azienda terminato correttamente"));
                    else
                        this.ClientCommand.ShowUserMessage(new TextItem("Ripristino non terminato, si sono verificati i seguenti errori"), result.MessageList);
                }
            }
            else
                base.OnAction(action);
        }
        protected override bool OnAllowAction(string action) {
            switch (action) {
                case "ConnectionTest":
                    // The connection test is enabled only when database, server and user are all
                    // filled; the password may be empty.
                    if (!string.IsNullOrEmpty(Entity.Database) && !string.IsNullOrEmpty(Entity.Server) && !string.IsNullOrEmpty(Entity.User))
                        return true;
                    else
                        return false;
                case "SelectTemplate":
                case "SaveTemplate":
                case "DeleteTemplate":
                    return false;
                default:
                    return base.OnAllowAction(action);
            }
        }
    }
}
