/*
 * Manages the service log screen. OnInit binds the data source, user and item lookups to their
 * views, and Refresh is sent to the server with the current entity through the ActionViewCommand
 * created there. Template select, save and delete are allowed only for tenant 1.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;


namespace Configurator
{
    public class LogServicesManager : UIManagerBase
    {
        #region commands
        ActionViewCommand mServerCommand;
        #endregion
 
        #region properties
        public CodeControlDescriptor DbSource { get; protected set; }
        public CodeControlDescriptor Users { get; protected set; }
        public CodeControlDescriptor Items { get; protected set; }
        /// <summary>
        /// Direct cast, so a bound entity of another type throws InvalidCastException instead of
        /// yielding null.
        /// </summary>
        public LogServicesEntity Entity { get { return (LogServicesEntity)mEntity; } }
 
        #endregion
 
        #region method
        
        #region UIManagerBase overrides

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
            DbSource.ViewName = "DBSources";
            Users.ViewName = "Users";
            Items.ViewName = "ESCodeSDPMenu";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override bool OnAllowAction(string action)
        {
            // Only tenant 1 may select, save or delete templates; other actions use the base rule.
            if (action == UserActionCore.SelectTemplate || action == UserActionCore.SaveTemplate || action == UserActionCore.DeleteTemplate)
            {
                if (UserContextCore.Current.IdTenant != 1)
                    return false;
                else
                    return base.OnAllowAction(action);
            }
            else
                return base.OnAllowAction(action);
        }

        protected override void OnAction(string action)
        {
            if (action == UserActionCore.Refresh)
            {
                // The result of the server call is not read here; other actions go to the base
                // handler.
                mServerCommand.ExecuteAction(UserActionCore.Refresh, Entity);
            }
            else
                base.OnAction(action);
        }

        #endregion  
        #endregion
    }
}
