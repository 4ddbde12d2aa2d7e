/*
 * Runs a SQL query for the cloud database query screen and shows the returned rows as a table.
 * Each time SqlInstruction changes, OnDataChanged tests it by building a SqlSelectHelper and shows
 * any parse error to the user. OnAction sends the entity through the ActionViewCommand made in
 * OnInit and stores the returned DataTable on the entity. Template actions are limited to tenant
 * 1.
 */
using System; 
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

using System.Data;

namespace Configurator
{
    public class CloudDBQueryManager : UIManagerBase
    {
        #region Commands
        ActionViewCommand mServerCommand;
        

        #endregion Commands

        #region Properties

        #region Constructor 

        public CloudDBQueryManager()
        {
        }

        #endregion Constructor
        #endregion
 
        #region method

        #region Entity
        public CloudDBQueryEntity Entity { get { return mEntity as CloudDBQueryEntity; } }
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
            // Only tenant 1 may select, save or delete templates; all other actions use the base
            // rule.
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
                // A null result skips the assignment and keeps the previous ResultTable, since
                // nothing clears it before Execute; on success the table is read from the
                // "Tabella" key.
                if (result is ResultEntity)
                    Entity.ResultTable = result.Data.Get<DataTable>("Tabella");
            }
            else
                base.OnAction(action);
        }

        protected override MessageList OnBeforeAction(string action)
        {
            if (action == UserActionCore.Execute)
            {
                // Execute always passes with an empty list, so the base validation is bypassed for
                // it.
                return new MessageList();
            }
            return base.OnBeforeAction(action);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            switch (e.Property)
            {
                case nameof(Entity.DBSource):

                    break;

                case nameof(Entity.SqlInstruction):
                    try
                    {
                        // The helper is built only to test the text; any exception it throws
                        // becomes a user message, and the instance is discarded.
                        SqlSelectHelper h = new SqlSelectHelper(Entity.SqlInstruction);
                    }
                    catch (Exception ex)
                    {
                        TextItem text = new TextItem(ex.Message);
                        ClientCommand.ShowUserMessage(text);
                    }
                    break;
            }
            // Runs after the switch for every property, including the two cases handled above.
            base.OnDataChanged(e);
        }
        #endregion     
        #endregion
    }
}
