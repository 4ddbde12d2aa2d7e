/*
 * Lists the current tenant's service log entries from ViewLogService, with optional filters for
 * database source, user, item name and a date-time range. Read fills in defaults covering the
 * current UTC month. The Refresh action builds a SELECT INTO a temp table, adding a parameterised
 * condition for each filter that is set, and returns the table sorted newest first.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Configurator
{
    public class LogServicesEngine : ActionViewEngineBase
    {
        protected LogServicesEngine(string itemName)
            : base(itemName)
        {
        }

        public LogServicesEntity Entity
        {
            get { return (LogServicesEntity)mEntity; }
        }

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            LogServicesEntity entity = base.Read(param) as LogServicesEntity;
            // Both month bounds come from DateTime.UtcNow, so the default range follows the UTC
            // month rather than the local one.
            entity.From = DateHelper.FirstDayOfMonth(DateTime.UtcNow);
            entity.To = DateHelper.LastDayOfTheMonth(DateTime.UtcNow);
            entity.TimeFrom = 0;
            // 1439 minutes times 60 gives 86340 seconds, so the default end time is 23:59:00 on
            // the last day.
            entity.TimeTo = 1439 * 60;
            return entity;
        }

        protected override ResultEntity Action(string actionName)
        {
            ResultEntity result = new ResultEntity();
            if (actionName == "Refresh")
            {
                DataParameters dbParams = new DataParameters();
                dbParams.Add(new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant));
                StringBuilder sb = new StringBuilder();
                // The tenant filter is always applied; every other condition is added after it
                // with AND.
                sb.Append("SELECT * INTO " + TempTablePlaceHolder + " FROM [ViewLogService] WHERE [IDTenant] = @IDTenant ");

                // Each text filter is added only when its value is not null, empty or whitespace.
                if (!string.IsNullOrWhiteSpace(Entity.DbSource) || !string.IsNullOrWhiteSpace(Entity.User) || !string.IsNullOrWhiteSpace(Entity.ItemName))
                {
                    if (!string.IsNullOrWhiteSpace(Entity.DbSource))
                    {
                        sb.Append("AND [DBSource] = @DBSource ");
                        dbParams.Add(new DataParameter("DBSource", DataType.String, Entity.DbSource));

                    }
                    if (!string.IsNullOrWhiteSpace(Entity.User))
                    {
                        sb.Append("AND [UserName] = @UserName ");
                        dbParams.Add(new DataParameter("UserName", DataType.String, Entity.User));
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.ItemName))
                    {
                        sb.Append("AND [ItemName] = @ItemName ");
                        dbParams.Add(new DataParameter("ItemName", DataType.String, Entity.ItemName));
                    }

                }
                if (!DBHelper.IsNullDate(Entity.From) || !DBHelper.IsNullDate(Entity.To))
                {
                    // Times are offsets in seconds from the chosen dates: with To on the 31st and
                    // TimeTo 86340, the upper bound is the 31st at 23:59:00.
                    DateTime from = Entity.From.AddSeconds(Entity.TimeFrom);
                    DateTime to = Entity.To.AddSeconds(Entity.TimeTo);
                    // With both dates set, BETWEEN includes both ends. With one date set, only
                    // that bound is applied. With neither date set, no date filter is added.
                    if (!DBHelper.IsNullDate(Entity.From) && !DBHelper.IsNullDate(Entity.To))
                    {
                        sb.Append("AND [LogDate] BETWEEN @From AND @To ");
                        dbParams.Add(new DataParameter("From", DataType.Date, from));
                        dbParams.Add(new DataParameter("To", DataType.Date, to));

                    }
                    else
                    {
                        if (!DBHelper.IsNullDate(Entity.From) && DBHelper.IsNullDate(Entity.To))
                        {
                            sb.Append("AND [LogDate] >= @From ");
                            dbParams.Add(new DataParameter("From", DataType.Date, from));
                        }
                        if (DBHelper.IsNullDate(Entity.From) && !DBHelper.IsNullDate(Entity.To))
                        {
                            sb.Append("AND [LogDate] <= @To ");
                            dbParams.Add(new DataParameter("To", DataType.Date, to));
                        }
                    }
                }
                sb.Append("ORDER BY [LogDate] DESC");
                TempTable logServices = CreateTempTable<RigaLogServices>("Log", sb.ToString(), dbParams);
                result.Data.Add(logServices);
            }
            else
                throw new NotImplementedException(actionName);
            return result;
        }

    }
}
