/*
 * Runs the entity's SQL query against the tenant's chosen database and returns every row in a
 * DataTable under the key Tabella. No exception is caught here, so a failing query propagates to
 * the caller. Any action other than Execute yields an empty result.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;

namespace Configurator
{
    public class CloudDBQueryEngine : ActionViewEngineBase
    {
        #region Constructor

        private CloudDBQueryEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion

        #region Properties

        private CloudDBQueryEntity Entity
        {
            get { return (CloudDBQueryEntity)mEntity; }
        }

        #endregion

        #region Methods

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            base.Read(param);
            return Entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            var result = new ResultEntity();
            switch (actionName)
            {
                case "Execute":
                    var table = new DataTable();
                    var db = DataDBFactory.DBCreate(AppConfig.GetDBSource(Entity.DBSource, UserContextCore.Current.IdTenant));
                    // The table takes its columns from the query result itself, so any select
                    // shape is accepted.
                    db.ExecuteRead(table, Entity.SqlInstruction);
                    result.Data.Add("Tabella", table);
                    break;
            }

            return result;
        }


        #endregion

    }
}
