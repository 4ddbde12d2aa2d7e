/*
 * Lists the databases on a server and returns the chosen one. "Refresh" asks the server for the
 * list through "ReadDataBases". Ok, or a user selection, copies the chosen item's Name into
 * Entity.Database and returns the whole entity as the result. Adding and deleting rows in the list
 * are turned off.
 */
using Pellarex.EstroAF;

namespace Configurator
{
    public class ChooseDataBaseManager : UIManagerBase
    {
        ModalCommand mServerCommand;

        public ListBoxControlDescriptor DatabaseControlDescriptor { get; set; }
        public ChooseDataBaseEntity Entity => mEntity as ChooseDataBaseEntity;

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = CreateCommand<ModalCommand>();
            DatabaseControlDescriptor.UserSelect = Database_UserSelect;
            DatabaseControlDescriptor.AllowAddNew = false;
            DatabaseControlDescriptor.AllowDelete = false;
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if(action == "Ok")
            {
                // With no current row, the result is set to null.
                if (DatabaseControlDescriptor.CurrentItem != null)
                {
                    Entity.Database = (DatabaseControlDescriptor.CurrentItem as DataBaseInformation).Name;
                    Entity.Result = Entity;
                }
                else
                    Entity.Result = null;
            }            
            else if (action == "Refresh")
            {
                // Refresh does nothing until both Server and User are non-empty, so the server is
                // never called with either one missing.
                if (!string.IsNullOrEmpty(Entity.Server) && !string.IsNullOrEmpty(Entity.User))
                {
                    ResultEntity resultEntity = (ResultEntity) this.mServerCommand.ExecuteAction("ReadDataBases", Entity);
                    // The reply is cast with as to ChooseDataBaseResult, and its DataBases replace
                    // the available list.
                    Entity.AvailableDataBases = (resultEntity as ChooseDataBaseResult).DataBases;
                }
            }
        }

        private void Database_UserSelect(UserSelectArg arg)
        {
            // Only a non-null row sets Database and closes the window.
            if (arg.CurrentItem != null)
            {
                Entity.Database = (arg.CurrentItem as DataBaseInformation).Name;
                Entity.Result = Entity;
                arg.CloseWindow = true;
            }
            else
                Entity.Result = null;
        }
    }
}
