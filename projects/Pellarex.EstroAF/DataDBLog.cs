/*
 * Records slow database calls as rows in a SysDBLog table. The constructor builds a DataDB from
 * the default connection when a UserContext is current, or from the AppConfig connection string
 * otherwise, and disables logging on it so that writing log rows is not itself logged. Log writes
 * only when the elapsed time exceeds a threshold, first drawing a new IDLog from the
 * SYSGetNextCounter stored procedure and then inserting a DBLogEntity; ClearLog removes rows two
 * or more weeks old.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using Pellarex.EstroAF;
using System.Timers;
using Pellarex.EstroAF.Data;

namespace Pellarex.EstroAF
{
    public class DataDBLog : IDataDBLog, IDisposable
    {
        DataDB mDb = null;
        /// <summary>
        /// Threshold in milliseconds; the DataDBLogAfterMS setting can only raise it, since
        /// Math.Max keeps 50 as a floor (20 stays 50, 200 becomes 200), and unparsable values are
        /// ignored.
        /// </summary>
        private int mDelay = 50;

        public DataDBLog()
        {
            if (UserContext.Current != null)
            {
                mDb = DataDBFactory.DBCreate();
            }
            else
            {                
                mDb = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings["AppConfig"].ConnectionString);
            }
            mDb.DisableLog = true;

            string strDelay = ConfigurationManager.AppSettings["DataDBLogAfterMS"];
            if (!string.IsNullOrEmpty(strDelay))
            {
                int delay = 0;
                if (int.TryParse(strDelay, out delay))
                {
                    mDelay = Math.Max(mDelay, delay);
                }
            }
        }

        #region IDataDBLog Members

        public void Dispose()
        {
            // Only drops the reference; ClearLog does nothing once it is null.
            mDb = null;
        }

        public virtual void Log(TimeSpan timeElapsed, string className, string method, string sql, DataParameters parameters)
        {
            // Strictly greater: a call that takes exactly mDelay milliseconds is not logged.
            if (timeElapsed.TotalMilliseconds > mDelay)
            {
                DBLogEntity entity = new DBLogEntity()
                {
                    IDLog = this.GetNextCounter("SysDBLog"),
                    Milliseconds = timeElapsed.TotalMilliseconds,
                    ExecutionDate = DateTime.UtcNow.ToIt(),
                    ClassName = className,
                    Method = method,
                    Sql = sql,
                    DataParameters = (parameters == null) ? null : SerializeHelper.DataContractSerialize(parameters, false),
                    State = EntityState.Added
                };

                mDb.ExecuteUpdate(entity, "SELECT * FROM [SysDBLog]");
            }
        }
        #endregion

        public void ClearLog()
        {
            if (mDb != null)
            {
                DataParameter prm = new DataParameter("Date", DataType.Date, DateTime.UtcNow.ToIt());
                // datediff(wk, ...) counts week boundaries crossed rather than elapsed days, so
                // the cut-off follows calendar weeks.
                mDb.ExecuteCommand("DELETE FROM [SysDBLog] WHERE datediff(wk, ExecutionDate, @Date) >= 2", prm);
            }
        }

        /// <summary>
        /// Opens the connection, runs the counter procedure and reads the new value back from the
        /// InputOutput parameter at position 1 of prms, then closes the connection.
        /// </summary>
        private int GetNextCounter(string tableName)
        {
            mDb.Open();
            int retValue = 0;

            DataParameters prms = new DataParameters();
            prms.Add(new DataParameter("@TableName", DataType.String, tableName));
            prms.Add(new DataParameter("@RetValue", DataType.Int, retValue, StoredProcedureDirection.InputOutput));

            mDb.ExecuteStoredProc("SYSGetNextCounter", prms);

            retValue = (int)prms[1].Value;
            mDb.Close();
            return retValue;
        }
    }

    public class DBLogEntity : IUpdatableEntity
    {    
        [Column("IDLog")]
        public int IDLog { get; set; }

        [Column("Milliseconds")]
        public double Milliseconds { get; set; }

        [Column("ExecutionDate")]
        public DateTime ExecutionDate { get; set; }

        [Column("ClassName")]
        public string ClassName { get; set; }

        [Column("Method")]
        public string Method { get; set; }

        [Column("Sql")]
        public string Sql { get; set; }

        [Column("DataParameters")]
        public string DataParameters { get; set; }

        #region IUpdatableEntity members
        public EntityState State { get; set; }
        #endregion
      
    }
}
