/*
 * Shows and saves the current tenant's rows of the SCHAccountProc table, in the database named by
 * the AppConfig connection string. Reading and the RefreshData action load the tenant's rows into
 * the entity. The Execute action replaces the tenant's stored rows with the rows currently on
 * screen.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Configurator
{
    public class SCHAccountProcEngine : ActionViewEngineBase
    {
        SCHAccountProcEntity _entity => (SCHAccountProcEntity)mEntity;

        private SCHAccountProcEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Fills the entity from the base read with the tenant's rows.
        /// </summary>
        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            SCHAccountProcEntity entity = base.Read(param) as SCHAccountProcEntity;
            var schProcs = GetData();
            entity.SCHAccountProcRighe = new ObservableList<SCHAccountProcRigheEntity>(schProcs);
            return entity;
        }

        /// <summary>
        /// RefreshData and Execute return an empty ResultEntity; every other action name is passed
        /// to the base engine.
        /// </summary>
        protected override ResultEntity Action(string actionName)
        {
            ResultEntity res = new ResultEntity();
            switch (actionName)
            {
                case "RefreshData":
                    var schProcs = GetData();
                    _entity.SCHAccountProcRighe = new ObservableList<SCHAccountProcRigheEntity>(schProcs);
                    break;
                case "Execute":
                    UpdateSCHAccountProcess();
                    break;
                default:
                    return base.Action(actionName);
            }
            return res;
        }




        private List<SCHAccountProcRigheEntity> GetData()
        {
            DataParameters parameters = new DataParameters();
            parameters.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
            string sqlText = "SELECT * FROM SCHAccountProc WHERE IDTenant = @IDTenant";
            return DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString).ExecuteRead<List<SCHAccountProcRigheEntity>>(sqlText, parameters);

        }
        private void UpdateSCHAccountProcess()
        {
            string sqlText = "SELECT * FROM SCHAccountProc";
            DataDB db = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            // Each row is stamped with the current tenant and marked Added, so all of them are
            // written as new rows, including rows that were loaded.
            this._entity.SCHAccountProcRighe.ToList().ForEach(x => x.IdTenant = UserContextCore.Current.IdTenant);
            this._entity.SCHAccountProcRighe.ToList().ForEach(x => x.State = EntityState.Added);
            // Deleting the tenant's existing rows first keeps the reinserted rows from duplicating
            // them; an empty list leaves the tenant with no rows.
            db.ExecuteCommand("DELETE SCHAccountProc WHERE @IdTenant = IdTenant", new DataParameter("IdTenant", DataType.Int, UserContextCore.Current.IdTenant));
            db.ExecuteUpdate(_entity.SCHAccountProcRighe, sqlText);


        }
    }
}
