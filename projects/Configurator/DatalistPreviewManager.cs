/*
 * A dialog that previews a data list built from SQL text. After load, the SQL type combo is locked
 * when there is no detail SQL. Verify sends the entity to the server, and Ok clears Result.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Configurator
{
    public class DatalistPreviewManager : UIManagerBase
    {
        #region Fields
        private ModalCommand mServerCommand;
        #endregion

        #region Properties
        public ComboControlDescriptor VerififySqlType { get; protected set; }

        public DatalistPreviewEntity Entity
        {
            get
            {
                return (DatalistPreviewEntity)mEntity;
            }
        }
        #endregion

        #region Overrides
        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Together the two branches lock the combo whenever SqlDetail is blank, whatever Sql
            // holds. With both filled, the combo keeps the read-only state it already had.
            if (string.IsNullOrWhiteSpace(Entity.Sql) && string.IsNullOrWhiteSpace(Entity.SqlDetail))
            {
                VerififySqlType.IsReadOnly = true;
            }
            else if (!string.IsNullOrWhiteSpace(Entity.Sql) && string.IsNullOrWhiteSpace(Entity.SqlDetail))
            {
                VerififySqlType.IsReadOnly = true;
            }
        }

        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
        }

        protected override void OnAction(string action)
        {
            switch (action)
            {
                case "Verify":
                    // The server runs the "Verify" action on the whole entity, including Sql and
                    // SqlDetail.
                    mServerCommand.ExecuteAction("Verify", Entity);
                    break;

                case "Ok":
                    // Only Verify and Ok are handled here. Other actions are not passed on to
                    // base.OnAction.
                    Entity.Result = null;
                    break;
            }
        }
        #endregion
    }

}
