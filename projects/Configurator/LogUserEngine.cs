/*
 * Lists the current tenant's user log entries from ViewLogUser, with optional filters for database
 * source, user and a date-time range. Read fills in defaults covering the current UTC month, from
 * 00:00 on the first day to 23:59 on the last. Refresh builds a parameterised SELECT INTO a temp
 * table named "Log" and returns it ordered by LogDate, newest first.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using System;
using System.Linq;
using System.Text;

namespace Configurator
{
    public class LogUserEngine : ActionViewEngineBase
    {
        protected LogUserEngine(string itemName)
            : base(itemName)
        {
        }

        public LogUserEntity Entity
        {
            get { return (LogUserEntity)mEntity; }
        }

        protected override AbstractActionViewEntity Read(GenericParamEntity param)
        {
            LogUserEntity entity = base.Read(param) as LogUserEntity;
            entity.From = DateHelper.FirstDayOfMonth(DateTime.UtcNow);
            entity.To = DateHelper.LastDayOfTheMonth(DateTime.UtcNow);
            entity.TimeFrom = 0;
            // 1439 times 60 gives 86340 seconds, which is 23:59:00, so entries in the final minute
            // of the month fall outside the default range.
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
                // The tenant condition is always present, and each later filter is appended with
                // AND.
                sb.Append("SELECT * INTO " + TempTablePlaceHolder + " FROM [ViewLogUser] WHERE [IDTenant] = @IDTenant ");

                // A filter is used only when its value is not null, empty or whitespace. There is
                // no item-name filter here.
                if (!string.IsNullOrWhiteSpace(Entity.DbSource) || !string.IsNullOrWhiteSpace(Entity.User))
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
                }
                if (!DBHelper.IsNullDate(Entity.From) || !DBHelper.IsNullDate(Entity.To))
                {
                    // Each date is shifted by its own seconds offset: with From on the 1st and
                    // TimeFrom 0, the lower bound is midnight on the 1st.
                    DateTime from = Entity.From.AddSeconds(Entity.TimeFrom);
                    DateTime to = Entity.To.AddSeconds(Entity.TimeTo);
                    // With both dates set, BETWEEN includes both ends. With only one date set, a
                    // single >= or <= bound is used. With neither date set, the date range is not
                    // limited.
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
                TempTable logUsers = CreateTempTable<RigaLogUsers>("Log", sb.ToString(), dbParams);
                result.Data.Add(logUsers);
            }
            else
                throw new NotImplementedException(actionName);
            return result;
        }

    }
}
