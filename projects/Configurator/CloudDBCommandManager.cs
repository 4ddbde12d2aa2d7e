/*
 * Runs a server-side command for the cloud database command screen and shows its text result.
 * Before Execute, OnBeforeAction clears the previous ResultText. OnAction then sends the entity
 * through the ActionViewCommand created in OnInit and copies the returned ResultText back onto the
 * entity. Template actions are limited to tenant 1.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;


namespace Configurator
{
    public class CloudDBCommandManager : UIManagerBase
    {
        #region Commands
        ActionViewCommand mServerCommand;
        

        #endregion Commands
 
        #region Properties
 
        #region Constructor 

        public CloudDBCommandManager()
        {
        }

        #endregion Constructor
        #endregion
 
        #region method

        #region Entity
        /// <summary>
        /// Uses as, so the property is null when the bound entity is some other type.
        /// </summary>
        public CloudDBCommandEntity Entity { get { return mEntity as CloudDBCommandEntity; } }
        #endregion Entity
 
        #region CreateControls

        #endregion     
   
        #region UIManagerBase overrides

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ActionViewCommand>();
        }

        protected override bool OnAllowAction(string action)
        {
            // Template select, save and delete are allowed only when the current tenant id is 1;
            // every other action falls through to the base rule.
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
            if (action == UserActionCore.Execute)
            {
                ResultEntity result = mServerCommand.ExecuteAction(UserActionCore.Execute, Entity);
                // False when ExecuteAction returns null, which leaves the ResultText cleared
                // before the action empty.
                if (result is ResultEntity)
                    Entity.ResultText = result.Data["ResultText"].ToString();
            }
            else
                base.OnAction(action);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            if (action == UserActionCore.Execute)
            {
                Entity.ResultText = string.Empty;
                // Returns an empty list, so Execute skips the base checks and is never blocked by
                // this method.
                return new MessageList();
            }
            return base.OnBeforeAction(action);
        }
        #endregion     
        #endregion
    }
}
