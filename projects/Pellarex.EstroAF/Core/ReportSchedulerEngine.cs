using System;
using System.Linq;
using System.Data;
using System.Xml.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Gestisce l'aggiornamento e l'eliminazione delle schedulazioni dei report
    /// </summary>
    public  class ReportSchedulerEngine
    {
        /// <summary>
        /// Aggiorna la schedulazione di un report
        /// </summary>
        /// <param name="schedule">Schedulazione da aggiornare</param>
        public void Update(ReportScheduleEntity schedule)
        {
            DataDB db = DataDBFactory.DBCreate();
            // The description is refreshed from the menu configuration only for added or modified
            // schedules. Other states are passed to ExecuteUpdate as they are.
            if (schedule.State == EntityState.Added || schedule.State == EntityState.Modified)
            {
                var menuItem = AppConfig.GetMenuItem(schedule.ReportItemName);
                schedule.ReportItemNameDescription = menuItem.Description;
            }
            db.ExecuteUpdate(schedule, "select * from SysReportSchedules");
        }

        /// <summary>
        /// Rimuove dalla lista di scheduling il report specificato
        /// </summary>
        public void Delete(string reportItemname, string scheduleName)
        {
            // A schedule is identified by report item name plus schedule name. When no row
            // matches, the table is left unchanged.
            string sql = "DELETE FROM SysReportSchedules WHERE ItemName = @ReportName AND ScheduleName = @ScheduleName";
            var dp = new DataParameters();
            dp.Add(new DataParameter("ReportName", DataType.String, reportItemname));
            dp.Add(new DataParameter("ScheduleName", DataType.String, scheduleName));
            DataDBFactory.DBCreate().ExecuteCommand(sql, dp);
        }

    }
}
