/*
 * Edits the report schedules stored in the SysReportSchedules table of one DB source, which is the
 * card's key. Reading resolves that source for the current tenant and loads its schedule rows into
 * the entity. Update writes the edited rows back through a separate connection inside a
 * transaction.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Configurator
{
    public class ReportSchedulerCardEngine : SDPCommonEngineBase
    {
        private ReportSchedulerCardEngine(string itemName) : base(itemName)
        {
        }

        public ReportSchedulerCardEntity Entity => (ReportSchedulerCardEntity)this.mBusinessEntity;

        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            ReportSchedulerCardEntity entity = new ReportSchedulerCardEntity();
            entity.Init("ReportScheduler", "DBSource");
            // The key is the DB source name; it is stored on the entity and also picks the
            // database to read from.
            var fValue = pkValue.ToString();
            // Se è un nuovo inserimento lo stato dell'entity deve essere Browsing e non Inserisci
            entity.EntityState = CardEntityState.None;
            entity.DBSource = fValue;

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("DBSource", DataType.String, fValue));
            dataParameters.Add(new DataParameter("IdDeployment", DataType.Int, UserContextCore.Current.IdDeployment));

            ReadSchedules(entity, dataParameters, GetDataDB(fValue, UserContextCore.Current.IdTenant));

            return entity;
        }

        protected override AbstractCardEntity Read()
        {
            ReportSchedulerCardEntity item = new ReportSchedulerCardEntity();
            item.Init("ReportScheduler", "DBSource");
            item.EntityState = CardEntityState.Added;
            return item;
        }
        /// <summary>
        /// Resolves the named source for the tenant through AppConfig and creates a new DataDB for
        /// it on each call.
        /// </summary>
        private DataDB GetDataDB(string dbSource, int idTenant)
        {
            return DataDBFactory.DBCreate(AppConfig.GetDBSource(dbSource, idTenant));
        }

        protected override void Update(DataDB db)
        {
            // Writes go to the database of the entity's own DB source, resolved for the current
            // tenant.
            DataDB dataDB = GetDataDB(Entity.DBSource, UserContextCore.Current.IdTenant);

            try
            {
                if (!dataDB.IsConnectionOpened)
                {
                    dataDB.Open();
                }

                // All schedule row changes are applied inside one transaction through
                // ExecuteUpdate.
                dataDB.BeginTransaction();
                dataDB.ExecuteUpdate(Entity.ScheduleEntities, "select * from SysReportSchedules");
            }
            catch (Exception ex)
            {
                // On failure the transaction is rolled back and the connection closed before the
                // exception is rethrown.
                if (dataDB.IsTranctionActive)
                {
                    dataDB.RollbackTransaction();
                }

                dataDB.Close();
                throw ex;
            }
            finally
            {
                // On success the commit happens here, and the connection is then closed if it is
                // still open.
                if (dataDB.IsTranctionActive)
                {
                    dataDB.CommitTransaction();
                }

                if (dataDB.IsConnectionOpened)
                {
                    dataDB.Close();
                }
            }
        }

        private static void ReadSchedules(ReportSchedulerCardEntity entity, DataParameters parameters, DataDB db)
        {
            StringBuilder selectCommand = new StringBuilder();
            // Selects every schedule row plus a Time column holding LastExecution's time of day as
            // hh:mm:ss (SQL Server style 108), e.g. 14:30:00.
            selectCommand.Append($"select  *, CONVERT(varchar(8), cast(LastExecution as time), 108) [Time] from SysReportSchedules  ");

            entity.ScheduleEntities = new ObservableList<ReportScheduleEntity>(db.ExecuteRead<List<ReportScheduleEntity>>(selectCommand.ToString(), parameters));
        }
    }
}
