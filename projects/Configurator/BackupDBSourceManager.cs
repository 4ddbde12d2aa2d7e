/*
 * Drives a screen that backs up a chosen database source to a .bak file through server actions.
 * Choosing a working server clears the earlier source details. Choosing a source derives the file
 * name and asks the server for connection details and SQL Server paths. On Execute the file name
 * and extension are checked first, then the entity goes to the server's Execute action, and the
 * BackupOk flag in the reply picks a success or an error message. Template actions are turned off.
 */
using Pellarex.EstroAF;
using System;
using System.IO;

namespace Configurator
{
    public class BackupDBSourceManager : CommonUIManager
    {
        /// <summary>
        /// Server command created in OnInit and used for the Execute, LoadDBSourceInfo and
        /// LoadSQLServerPaths calls, so those calls need OnInit to have run.
        /// </summary>
        private ActionViewCommand mServerCommand;

        public CodeControlDescriptor DBSourcesDescriptor { get; protected set; }

        public BackupDBSourceManager()
        {


        }

        public BackupDBSourceEntity Entity => this.mEntity as BackupDBSourceEntity;

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
            DBSourcesDescriptor.ViewName = "DBSources";

        }

        protected override void OnAction(string action)
        {
            if (action == "Execute")
            {

                // A null reply shows nothing. Otherwise BackupOk picks the message, and when it is
                // false the reply's Error entry is listed under it.
                var result = mServerCommand.ExecuteAction("Execute", Entity);
                if (result != null)
                {
                    if (Convert.ToBoolean(result.Data["BackupOk"]))
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Salvataggio azienda terminato correttamente"));
                        return;
                    }
                    else
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Salvataggio non terminato, si sono verificati i seguenti errori"), new MessageList()
                        {
                           new MessageItem( Convert.ToString(result.Data["Error"]))
                        });
                        return;
                    }
                }
              
                
            }
            else
            {
                // Only actions other than Execute reach the base handler here.
                base.OnAction(action);
            }
        }

        protected override MessageList OnBeforeAction(string action)
        {
            if (action == "Execute")
            {
                MessageList msgs = new MessageList();
                
                // The checks return at the first failure, so at most one error is reported.
                if (!base.IsValidName(Entity.FileName))
                {
                    msgs.Add(new MessageItem("Il nome file è composto da caratteri non validi !", -1, "FileName",Pellarex.EstroAF.MessageType.Error));
                    return msgs;
                }
                // An empty extension is accepted and the comparison is case-sensitive: "copy" and
                // "copy.bak" pass, while "copy.BAK" and "copy.zip" fail.
                if(!String.IsNullOrEmpty( Path.GetExtension(Entity.FileName))  && !Path.GetExtension(Entity.FileName).Equals(".bak") )
                 {
                    msgs.Add(new MessageItem("Estensione file di backup non valida ! Utilizzare .bak !", -1, "FileName",Pellarex.EstroAF.MessageType.Error));
                    return msgs;
                }

                return msgs;
                
                
            }
            return base.OnBeforeAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case "WorkingServer":
                    // A new working server invalidates the selected source and its details, so
                    // they are cleared and the backup path is reset to a placeholder.
                    Entity.DBSource = String.Empty;
                    Entity.ExistingDatabase = String.Empty;
                    Entity.ExistingServer = String.Empty;
                    Entity.ExistingUser = String.Empty;
                    Entity.BackupPath = "...";
                    
                    break;
                case "DBSource":
                   if(!string.IsNullOrEmpty(Entity.DBSource))
                    {
                        string Prefix = string.Empty;
                        if(Pellarex.EstroAF.Core.UserContextCore.Current.IsPrivateCloud)
                        {
                            Prefix = $"{Pellarex.EstroAF.Core.UserContextCore.Current.IdTenant}_";
                        }
                        // For example, source Acme gives Acme.bak, or 7_Acme.bak for tenant 7 in a
                        // private cloud.
                        Entity.FileName = $"{Prefix}{Entity.DBSource}.bak";
                        RetrieveInfo();
                    }
                    break;
            }
          

            base.OnDataChanged(e);
        }
        protected override bool OnAllowAction(string action)
        {
            if (action == "SelectTemplate" || action == "SaveTemplate" || action == "DeleteTemplate")
                return false;

            return base.OnAllowAction(action);
        }

        private void RetrieveInfo()
        {


            var result = mServerCommand.ExecuteAction("LoadDBSourceInfo", Entity);
            // Paths are requested only when the source info call succeeds without errors. Any
            // failure leaves the earlier values in place.
            if (result != null && !result.MessageList.HasErrors)
            {
                var cfg = result as DBSourceInfoResult;
                Entity.ExistingDatabase = cfg.Database;
                Entity.ExistingServer = cfg.Server;
                Entity.ExistingUser = cfg.User;
                Entity.ExistingPassword = cfg.Password;

                var pathsResult = mServerCommand.ExecuteAction("LoadSQLServerPaths", Entity);
                if (pathsResult != null && !pathsResult.MessageList.HasErrors)
                {
                    var sqlServerPaths = pathsResult as SQLServerPathsResult;
                    Entity.BackupPath = sqlServerPaths.BackupPath;
                    Entity.DataPath = sqlServerPaths.DataPath;


                }

            }

        }
    }
}
