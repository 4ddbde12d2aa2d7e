/*
 * Edits an SQL query. Ok returns the text with every line feed and carriage return removed.
 * "ImportStandardSQL" runs the server action of the same name on the entity, and that action is
 * allowed only while Entity.EnableImport is true.
 */
using System;
using Pellarex.EstroAF;

namespace Configurator
{
    public class DefineSQLQueryManager : UIManagerBase
    {
        ModalCommand mServerCommand;
        public DefineSQLQueryEntity Entity => mEntity as DefineSQLQueryEntity;

        public override void OnInit()
        {
            base.OnInit();
            this.mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnAction(string action)
        {
            base.OnAction(action);
            if (action == "Ok")
            {
                string newQuery = Entity.Query;
                // Breaks are removed without inserting anything, so "SELECT a\r\n FROM T" becomes
                // "SELECT a FROM T".
                newQuery = newQuery.Replace("\n", "");
                newQuery = newQuery.Replace("\r", "");
                Entity.Result = newQuery;
            }
            else if (action == "ImportStandardSQL")
            {
                // The return value of this call is not read.
                mServerCommand.ExecuteAction("ImportStandardSQL", Entity);
            }
        }

        protected override bool OnAllowAction(string action)
        {
            if (action == "ImportStandardSQL")
            {
                return Entity.EnableImport;
            }
            return base.OnAllowAction(action);
        }
    }
}
