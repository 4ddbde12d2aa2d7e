/*
 * Reads and writes dashboard, notification, scheduler-agent, service and data-layer settings in
 * the application configuration database, as one part of the AppConfigSql data-access class.
 * Methods open a DataDB through DataDBFactory, bind named DataParameters and run inline SQL or
 * stored procedures, and most of them scope the work to the user and tenant in
 * UserContextCore.Current. Area dashboards take their part order from DashboardTree, their parts
 * and per-user Enabled flags from GetAllDashboardParts, and are then padded with disabled blank
 * parts up to the slot count of their layout. Notification inserts pass through
 * CanInsertNotification, which holds back a repeat of the same title for a tenant within two
 * hours, and new ids come from the SYSGetNextCounter stored procedure. The scheduler agent counts
 * as alive while the database clock has not passed the Next time that UpdateWatchDog keeps moving
 * forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Xml.Serialization;
using System.Threading;

using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;

namespace Pellarex.EstroAF.AppConfigDAL
{
    #region Class AppConfigSql [FACADE]
    /// <summary>
    /// Classe di DBSql per il DB[AppConfig].
    /// </summary>
    /// <remarks>
    /// Classe di DBSql per il DB[AppConfig].
    /// </remarks>
    internal partial class AppConfigSql : IAppConfigDAL
    {
        // ############### PUBLIC
        #region functions

        /// <summary>
        /// Gets the dashboard config.
        /// </summary>
        /// <param name="codArea">The cod area.</param>
        /// <returns></returns>
        public List<DashboardConfig> GetDashboardConfig(string codArea)
        {
            // Stays null when ExecuteRead yields null, and in that case the method returns null
            // rather than an empty list.
            List<DashboardConfig> dashboards = null;

            // Uses the ConnectionString member; the user-dashboard methods further down call
            // DBCreate with no argument instead.
            DataDB dbConfig = DataDBFactory.DBCreate(ConnectionString);
            DataParameter p = new DataParameter("CodArea", DataType.String, codArea);

            // The derived table keeps area @CodArea only when one of the user's groups in the
            // tenant has that area visible; DISTINCT stops a user who belongs to several such
            // groups from duplicating each dashboard row.
            StringBuilder sbCodAreaValuesSQL = new StringBuilder();
            sbCodAreaValuesSQL.AppendLine("SELECT Dashboards.[IDDashboard], Dashboards.[Description], Dashboards.[CodArea], Dashboards.[Layout] ");
            sbCodAreaValuesSQL.AppendLine("FROM Dashboards INNER JOIN ( ");
            sbCodAreaValuesSQL.AppendLine("SELECT DISTINCT GA.CodArea, UserName ");
            sbCodAreaValuesSQL.AppendLine("FROM GroupsArea GA ");
            sbCodAreaValuesSQL.AppendLine("inner join UserGroups ON GA.IdTenant = UserGroups.IdTenant and GA.CodGroup = UserGroups.CodGroup ");
            sbCodAreaValuesSQL.AppendLine("WHERE UserGroups.UserName = $User AND GA.IDTenant = $IdTenant AND GA.Visible = 1 ");
            sbCodAreaValuesSQL.AppendLine(") AS MenuUserSercurity ON Dashboards.CodArea = MenuUserSercurity.CodArea AND Dashboards.CodArea = @CodArea");

            dashboards = dbConfig.ExecuteRead<List<DashboardConfig>>(sbCodAreaValuesSQL.ToString(), p);

            if (dashboards != null)
            {
                // One parameter set serves every dashboard in the loop: only "dsh" is rebound per
                // iteration, so its starting 0 is never sent.
                DataParameters pListDBPart = new DataParameters
                                             { new DataParameter("dsh", DataType.Int, 0), 
                                               new DataParameter("User", DataType.String, UserContextCore.Current.User),
                                               new DataParameter("IdTenant", DataType.Int, UserContextCore.Current.IdTenant)
                                             };

                // Loaded once before the loop, with Enabled, IsDetailEnabled and IsFilterEnabled
                // already resolved for the current user, so each dashboard only looks parts up in
                // memory.
                List<DashboardPartConfig> listDashboardParts = GetAllDashboardParts();

                foreach (DashboardConfig dashboard in dashboards)
                {
                    pListDBPart["dsh"].Value = dashboard.IDDashboard;

                    // ORDER BY Position decides the order of Parts, and so which layout slot each
                    // part fills.
                    List<DashboardPartEnabled> listDBPartId = dbConfig.ExecuteRead<List<DashboardPartEnabled>>("SELECT IDPart FROM DashboardTree WHERE [IDDashboard] = @dsh ORDER BY DashboardTree.Position", pListDBPart);

                    foreach (var item in listDBPartId)
                    {
                        // Tree ids that have no matching row in DashboardParts are skipped, so
                        // Parts can end up shorter than the tree.
                        var part = listDashboardParts.FirstOrDefault(x => x.IDPart == item.IDPart);
                        if (part != null)
                        {
                            dashboard.Parts.Add(part);
                        }                        
                    }

                    // le posizioni libere del layout vengono riempite con parti blank, aree non visualizzate
                    int blankValue = 0;

                    // Slot counts are 2 for the two-part layouts, 3 for the four three-part
                    // layouts and 4 for Four; any other layout leaves blankValue at 0 and gets no
                    // padding.
                    switch (dashboard.Layout)
                    {
                        case DashboardLayout.TowHorizontally:
                        case DashboardLayout.TwoVertically:
                            // When Parts already has more entries than slots the result is
                            // negative, so no blank is added and nothing is removed.
                            blankValue = 2 - dashboard.Parts.Count;                            
                            break;

                        case DashboardLayout.ThreeBigOnBottom:
                        case DashboardLayout.ThreeBigOnTop:
                        case DashboardLayout.ThreeBigOnRight:
                        case DashboardLayout.ThreeBigOnLeft:

                            blankValue = 3 - dashboard.Parts.Count;                            
                            break;

                        case DashboardLayout.Four:

                            blankValue = 4 - dashboard.Parts.Count;
                            break;                        

                    }

                    // Example: ThreeBigOnLeft with one real part gives blankValue 2, adding a
                    // blank named "2" and then one named "1".
                    while (blankValue > 0)
                    {
                        // Enabled false marks the slot as an area that is not shown; the Name is
                        // just the countdown value, so blank names are unique within one
                        // dashboard.
                        dashboard.Parts.Add(new DashboardPartConfig() { Name = blankValue.ToString(), Enabled = false });
                        blankValue--;
                    }
                   

                }
            }

            sbCodAreaValuesSQL.Clear();

            return dashboards;
        }

        /// <summary>
        /// Gets the dashboard part config.
        /// </summary>
        /// <param name="partName">Name of the part.</param>
        /// <returns></returns>
        public DashboardPartConfig GetDashboardPartConfig(string partName)
        {
            // A null or empty name returns null without opening the database.
            if (string.IsNullOrEmpty(partName))
                return null;

            DataDB dbConfig = DataDBFactory.DBCreate(ConnectionString);

            // -1 is kept for names that do not start with "std".
            int IdPart = -1;
            // The check ignores case and every "std" is removed before parsing, so "Std12" gives
            // 12; a remainder that is not an integer, such as "stdX", makes int.Parse throw
            // FormatException.
            if (partName.ToLower().StartsWith("std"))
                IdPart = int.Parse(partName.ToLower().Replace("std", ""));            

            // User and IdTenant are bound here for the enabled query further down; the
            // DashboardParts query uses only IdPart.
            DataParameters p = new DataParameters
                               { new DataParameter("IdPart", DataType.Int, IdPart),
                                 new DataParameter("User", DataType.String, UserContextCore.Current.User),
                                 new DataParameter("IdTenant", DataType.Int, UserContextCore.Current.IdTenant)
                               };

            // When no row matches, part is null and the method returns null without the enabled
            // query.
            DashboardPartConfig part = dbConfig.ExecuteRead<DashboardPartConfig>("SELECT * FROM DashboardParts WHERE IDPart = @IdPart", p);

            if (part != null)
            {
                // The LEFT JOIN gives a null CodGroup for each group linked to the part in which
                // the user is not a member, so MAX over the 0/1 values is 1 exactly when the user
                // belongs to at least one of them.
                string sql = @"SELECT MAX(case when ug.[CodGroup] is null then 0 else 1 end) as [Enabled]
                            FROM DashboardTenantPartGroups grp
                            LEFT JOIN UserGroups ug ON grp.[CodGroup] = ug.[CodGroup] AND ug.[IdTenant] = @IdTenant AND ug.[UserName] = @User
                            WHERE grp.[IDPart] = @IdPart and grp.[IdTenant] = @IdTenant
                            group by IDPart";

                // Only a scalar equal to 1 enables the part; any other value leaves Enabled false.
                part.Enabled = dbConfig.ExecuteScalar<int>(sql, p) == 1;

                // A detail view is offered whenever DetailSql has text.
                part.IsDetailEnabled = !string.IsNullOrEmpty(part.DetailSql);
                // The filter is offered only when DefaultFilterSql has text and FilterSql is
                // empty.
                part.IsFilterEnabled = !string.IsNullOrEmpty(part.DefaultFilterSql) && string.IsNullOrEmpty(part.FilterSql);
            }

            return part;
        }

        /// <summary>
        /// Gets all dashboard parts.
        /// </summary>
        /// <returns></returns>
        public List<DashboardPartConfig> GetAllDashboardParts()
        {
            DataDB dbConfig = DataDBFactory.DBCreate(ConnectionString);

            DataParameters p = new DataParameters
                               { new DataParameter("User", DataType.String, UserContextCore.Current.User),
                                 new DataParameter("IdTenant", DataType.String, UserContextCore.Current.IdTenant)
                               };

            // Reads every part, not only the parts of one dashboard or tenant.
            List<DashboardPartConfig> listDashboardParts = dbConfig.ExecuteRead<List<DashboardPartConfig>>("SELECT * FROM DashboardParts", p);

            // Same group-membership rule as in GetDashboardPartConfig, grouped by IDPart so one
            // query returns an IDPart and Enabled row for each part that has any group row in the
            // tenant.
            string sql = @"SELECT IDPart, MAX(case when ug.[CodGroup] is null then 0 else 1 end) as [Enabled]
                            FROM DashboardTenantPartGroups grp
                            LEFT JOIN UserGroups ug ON grp.[CodGroup] = ug.[CodGroup] AND ug.[IdTenant] = @IdTenant AND ug.[UserName] = @User
                            WHERE grp.[IdTenant] = @IdTenant
                            group by IDPart";

            List<DashboardPartEnabled> listDashboardPartEnabled = dbConfig.ExecuteRead<List<DashboardPartEnabled>>(sql, p);

            DataParameter dpIdPart = new DataParameter("IdPart", DataType.Int, 0);
            p.Add(dpIdPart);

            listDashboardParts.ForEach(dp =>
            {
                dpIdPart.Value = dp.IDPart;

                // A part with no group row for the tenant gets no entry here and is set disabled
                // in the else branch.
                var part = listDashboardPartEnabled.FirstOrDefault(x => x.IDPart == dp.IDPart);
                if (part != null)
                {
                    dp.Enabled = part.Enabled;
                }
                else
                {
                    dp.Enabled = false;
                }
                                
                // Same rule as GetDashboardPartConfig: detail needs DetailSql, filter needs
                // DefaultFilterSql with FilterSql empty.
                dp.IsDetailEnabled = !string.IsNullOrEmpty(dp.DetailSql);
                dp.IsFilterEnabled = !string.IsNullOrEmpty(dp.DefaultFilterSql) && string.IsNullOrEmpty(dp.FilterSql);
            });

            return listDashboardParts;
        }
        #endregion

        #region Dashboard users

        /// <summary>Gets the user dashboard config.</summary>		
        public List<DashboardConfig> GetUserDashboardConfig()
        {
            DataDB dbConfig = DataDBFactory.DBCreate();
            List<DashboardConfig> dashboards = new List<DashboardConfig>();

            DataTable dt = new DataTable();
            // Rows saved under the name 'SuperUser' are returned to every user beside their own,
            // all sorted by Description.
            dbConfig.ExecuteRead(dt, "SELECT * FROM [SysUserDashboard] WHERE [UserName] = @User Or [UserName] = 'SuperUser' ORDER BY [Description]",
                                     new DataParameter("User", DataType.String, UserContextCore.Current.User));

            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    // IsCustom marks dashboards loaded from SysUserDashboard; the id comes from
                    // column ID and every Parts list starts empty.
                    DashboardConfig dash = new DashboardConfig()
                    {
                        IDDashboard = row.Field<int>("ID"),
                        Description = row.GetField<string>("Description"),
                        Layout = row.GetField<DashboardLayout>("Layout"),
                        Parts = new List<DashboardPartConfig>(),
                        UserName = row.GetField<string>("UserName"),
                        IsCustom = true
                    };

                    // Compared in lower case, so any casing of "superuser" sets ChoosedBySuperUser
                    // on this row's parts.
                    bool isSuperUser = row.Field<string>("UserName").ToLower() == "superuser";

                    // Reads as many PartName columns as the layout has slots; parts carry only
                    // their Name, and a layout outside these cases leaves Parts empty.
                    switch (dash.Layout)
                    {
                        case DashboardLayout.TowHorizontally:
                        case DashboardLayout.TwoVertically:

                            dash.Parts.Add(new DashboardPartConfig() { Name = row.GetField<string>("PartName1"), Enabled = true, IncludedInPersonalArea = true, ChoosedBySuperUser = isSuperUser });
                            dash.Parts.Add(new DashboardPartConfig() { Name = row.GetField<string>("PartName2"), Enabled = true, IncludedInPersonalArea = true, ChoosedBySuperUser = isSuperUser });
                            break;

                        case DashboardLayout.ThreeBigOnBottom:
                        case DashboardLayout.ThreeBigOnTop:
                        case DashboardLayout.ThreeBigOnRight:
                        case DashboardLayout.ThreeBigOnLeft:

                            dash.Parts.Add(new DashboardPartConfig() { Name = row.GetField<string>("PartName1"), Enabled = true, IncludedInPersonalArea = true, ChoosedBySuperUser = isSuperUser });
                            dash.Parts.Add(new DashboardPartConfig() { Name = row.GetField<string>("PartName2"), Enabled = true, IncludedInPersonalArea = true, ChoosedBySuperUser = isSuperUser });
                            dash.Parts.Add(new DashboardPartConfig() { Name = row.GetField<string>("PartName3"), Enabled = true, IncludedInPersonalArea = true, ChoosedBySuperUser = isSuperUser });
                            break;

                        case DashboardLayout.Four:

                            dash.Parts.Add(new DashboardPartConfig() { Name = row.GetField<string>("PartName1"), Enabled = true, IncludedInPersonalArea = true, ChoosedBySuperUser = isSuperUser });
                            dash.Parts.Add(new DashboardPartConfig() { Name = row.GetField<string>("PartName2"), Enabled = true, IncludedInPersonalArea = true, ChoosedBySuperUser = isSuperUser });
                            dash.Parts.Add(new DashboardPartConfig() { Name = row.GetField<string>("PartName3"), Enabled = true, IncludedInPersonalArea = true, ChoosedBySuperUser = isSuperUser });
                            dash.Parts.Add(new DashboardPartConfig() { Name = row.GetField<string>("PartName4"), Enabled = true, IncludedInPersonalArea = true, ChoosedBySuperUser = isSuperUser });
                            break;
                    }

                    dashboards.Add(dash);
                }
            }

            return dashboards;
        }

        /// <summary>Saves the user dashboard configuration.</summary>		
        public ResultEntity SaveUserDashboardConfig(DashboardConfig config)
        {
            ResultEntity result = new ResultEntity();
            DataDB dbConfig = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();
            DataParameters mParam = new DataParameters();
            mParam.Add(new DataParameter("User", DataType.String, UserContextCore.Current.User));

            // An IDDashboard of zero or less means a new dashboard; only then is the user's
            // existing Description checked, and a match returns the error message without saving
            // and without an "ID" entry in Data.
            if (config.IDDashboard <= 0)
            {
                mParam.Add(new DataParameter("Descr", DataType.String, config.Description));
                if (dbConfig.ExecuteScalar<int>("SELECT Count(*) FROM [SysUserDashboard] WHERE [UserName] = @User AND [Description] = @Descr", mParam) != 0)
                {
                    result.MessageList.Add(new MessageItem("Esistè già una dashboard con nome '{0}'", -1, MessageType.Error, config.Description));
                    return result;
                }
                // Drops Descr, the last parameter added, so that before Id is added the set holds
                // only User for the SELECT below.
                mParam.Remove(mParam[mParam.Count - 1]);
            }

            mParam.Add(new DataParameter("Id", DataType.Int, config.IDDashboard));

            // Loads the user's row with this id; when none matches, a new row is created and the
            // dashboard is saved as an insert.
            dbConfig.ExecuteRead(dt, "SELECT * FROM [SysUserDashboard] WHERE [UserName] = @User AND [ID] = @Id", mParam);

            DataRow row = null;
            if (dt.Rows.Count == 0)
            {
                row = dt.NewRow();
                // The new id is the largest ID across all users' rows plus one, e.g. 41 gives 42
                // and an empty table gives 1.
                row["ID"] = dbConfig.ExecuteScalar<int>("select isnull(max(id), 0) from sysuserdashboard ", (DataParameters)null) + 1;
                row["UserName"] = UserContextCore.Current.User;
                dt.Rows.Add(row);
            }
            else
            {
                row = dt.Rows[0];
            }

            row["Description"] = config.Description;
            row["Layout"] = config.Layout;
            // All four PartName columns are written on each save, first cleared to DBNull and then
            // filled from Parts in order; with two parts PartName3 and PartName4 end up null, and
            // parts past the fourth are ignored.
            for (int i = 0; i < 4; i++)
            {
                row[string.Format("PartName{0}", i + 1)] = DBNull.Value;
                if (i < config.Parts.Count)
                {
                    row[string.Format("PartName{0}", i + 1)] = config.Parts[i].Name;
                }
            }

            // Sends the added or changed row back through the table; the SELECT gives the table's
            // shape.
            dbConfig.ExecuteUpdate(dt, "SELECT * FROM [SysUserDashboard]");
            // Hands the saved id, new or existing, to the caller under the key "ID".
            result.Data.Add("ID", row.Field<int>("ID"));

            return result;
        }

        /// <summary>Deletes the user dashboard.</summary>		
        public bool DeleteUserDashboard(int idDashboard)
        {
            DataDB dbConfig = DataDBFactory.DBCreate();
            DataParameters mParam = new DataParameters();
            mParam.Add(new DataParameter("User", DataType.String, UserContextCore.Current.User));
            mParam.Add(new DataParameter("Id", DataType.Int, idDashboard));

            // Only the current user's row is deleted, so 'SuperUser' dashboards cannot be removed
            // through another user; true is returned whether or not a row matched.
            dbConfig.ExecuteCommand("DELETE FROM [SysUserDashboard] WHERE [UserName] = @User AND [ID] = @Id", mParam);

            return true;
        }

        /// <summary>Renames the dashboard.</summary>		
        public ResultEntity RenameDashboard(DashboardConfig config)
        {
            ResultEntity result = new ResultEntity();
            DataDB dbConfig = DataDBFactory.DBCreate();

            DataParameters mParam = new DataParameters();
            mParam.Add(new DataParameter("User", DataType.String, UserContextCore.Current.User));
            mParam.Add(new DataParameter("Descr", DataType.String, config.Description));
            // The match also counts the dashboard being renamed, so giving it its current name
            // yields the error message.
            if (dbConfig.ExecuteScalar<int>("SELECT Count(*) FROM [SysUserDashboard] WHERE [UserName] = @User AND [Description] = @Descr", mParam) != 0)
            {
                result.MessageList.Add(new MessageItem("Esistè già una dashboard con nome '{0}'", -1, MessageType.Error, config.Description));
                return result;
            }
            mParam.Add(new DataParameter("Id", DataType.Int, config.IDDashboard));
            // Changes only the current user's row with this id; when none matches, nothing is
            // updated and result carries no message.
            dbConfig.ExecuteCommand("UPDATE [SysUserDashboard] SET [Description] = @Descr WHERE [UserName] = @User AND [ID] = @Id", mParam);
            return result;
        }
        #endregion


        #region agente di sistema

        /// <summary>
        /// Returns every row of SCHJOBS.
        /// </summary>
        public List<JobEntity> ReadJobs()
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            return db.ExecuteRead<List<JobEntity>>("SELECT * FROM SCHJOBS");
        }

        /// <summary>
        /// Updates the jobs.
        /// Non uso log di recovery perchè questa tabella viene costantemente toccata per tenere memoria dello stato dei job
        /// non entra in log-recovery se no si va full-log
        /// </summary>
        /// <param name="jobList">The job list.</param>
        public void UpdateJobs(List<JobEntity> jobList)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);
            //non uso log di recovery perchè altrimenti il log cresce troppo
            db.ExecuteUpdate(jobList, "SELECT * FROM SCHJOBS");
        }

        /// <summary>
        /// Updates the runtime state columns of one job found by Id; the other columns of the row
        /// are not written.
        /// </summary>
        public void UpdateJob(JobEntity job)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);

            DataParameters pList = new DataParameters { { new DataParameter("Id", DataType.Int, job.Id) },
                                                        { new DataParameter("JobState", DataType.Int, (int)job.JobState) },
                                                        { new DataParameter("LastExecution", DataType.Date, job.LastExecution) },
                                                        { new DataParameter("LastExecutionMin", DataType.Int, job.LastExecutionMin) },
                                                        { new DataParameter("NextExecution", DataType.Date, job.NextExecution) },
                                                        { new DataParameter("LastError", DataType.String, job.LastError) },
                                                        { new DataParameter("Pid", DataType.String, job.Pid) },
                                                        { new DataParameter("Timeout", DataType.String, job.Timeout) }
                                                      };

            //non uso log di recovery perchè altrimenti il log cresce troppo
            db.ExecuteCommand("UPDATE SCHJOBS SET JobState = @JobState, LastExecution = @LastExecution, LastExecutionMin=@LastExecutionMin, NextExecution=@NextExecution, LastError=@LastError, Pid = @Pid, Timeout = @Timeout  WHERE Id = @Id", pList);
        }

        /// <summary>
        /// Updates the watch dog.
        /// Non uso log di recovery perchè questa tabella viene costantemente toccata per capire che l'agente è vivo
        /// non entra in log-recovery se no si va full-log
        /// </summary>
        /// <param name="timerDelayMilliSec">The timer delay milli sec.</param>
        public void UpdateWatchDog(int timerDelayMilliSec)
        {
            // Only the watchdog row with Id 1 is updated.
            DataDB db = DataDBFactory.DBCreate(ConnectionString);

            // Next is the current time plus the timer delay, e.g. 60000 puts it one minute ahead;
            // the liveness checks compare it with the database's getdate(), not with this
            // machine's clock.
            DataParameters pList = new DataParameters { { new DataParameter("Last", DataType.Date, DateTime.Now) },
                                                        { new DataParameter("Next", DataType.Date, DateTime.Now.AddMilliseconds(timerDelayMilliSec)) }
                                                      };

            //non uso log di recovery perchè altrimenti il log cresce troppo
            db.ExecuteCommand("UPDATE SCHWatchDog SET Last = @Last, Next = @Next WHERE Id = 1", pList);
        }

        public void VerifyAgentIsAlive()
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);

            DataTable dt = new DataTable();
            // A returned row means Next is already in the past on the database clock, so the agent
            // has not checked in on time.
            db.ExecuteRead(dt, "SELECT 1 FROM [SCHWatchDog] Where  getdate() > [Next]");

            if (dt.Rows.Count > 0)
            {
                // The notification is skipped when the process runs under the Visual Studio
                // hosting process, whose name ends in ".vshost.exe".
                if (!AppDomain.CurrentDomain.FriendlyName.ToLower().EndsWith(".vshost.exe"))
                {
                    //se msg è già in coda non lo insersce
                    AppConfig.InsertNotification(NotificationType.Error, NotificationCategory.System,
                                                 new TextItem("Agente di sistema non attivo", -1),
                                                 new TextItem("Senza Agente di sistema attivo molti servizi (Mail, Schedulazioni, etc etc) non possono funzionare.", -1));
                }
            }
        }

        /// <summary>
        ///  verifico se agente di sistema è vivo e se Job mail è attivo
        /// </summary>
        public bool IsEmailServiceActive()
        {
            // The && stops the count query when the agent is down; otherwise at least one job
            // named 'EMail' with JobState other than 0 and 3 is needed.
            return IsAgentActive() && DataDBFactory.DBCreate(ConnectionString).ExecuteScalar<int>("select count(*) as cnt from SCHJobs where Name = 'EMail' and JobState <> 0 and JobState <> 3", (DataParameters)null) > 0;
        }


        public bool IsAgentActive()
        {
            bool agentIsAlive = false;

            DataDB db = DataDBFactory.DBCreate(ConnectionString);

            DataTable dt = new DataTable();
            // Same test as VerifyAgentIsAlive: no row means alive, which also holds when
            // SCHWatchDog has no rows at all.
            db.ExecuteRead(dt, "SELECT 1 FROM [SCHWatchDog] Where getdate() > [Next]");

            if (dt.Rows.Count == 0)
            {
                agentIsAlive = true;
            }

            return agentIsAlive;
        }

        public int InsertNotification(NotificationEntity entity)
        {
            DataDB dbConfig = DataDBFactory.DBCreate(ConnectionString);

            // Returns the new IdNotification, or 0 when the repeat check holds the insert back.
            if (CanInsertNotification(entity))
            {
                return InsertNotificationCore(dbConfig, entity);
            }

            return 0;
        }

        private int InsertNotificationCore(DataDB dbConfig, NotificationEntity entity)
        {
            // The id is set on the entity before the write so that ExecuteUpdate stores it and the
            // method can return it.
            entity.IdNotification = GetNewIdNotification(dbConfig);

            // prevede già il recovery log in quanto notifiche sono da fare il prima possibile e poi recuperate in coda
            dbConfig.ExecuteUpdate(entity, "SELECT * FROM Notifications ");

            return entity.IdNotification;

        }

        public void InsertNotificationUser(NotificationEntity entity, List<string> notificationReceivers)
        {
            DataDB dbConfig = DataDBFactory.DBCreate(ConnectionString);

            if (CanInsertNotification(entity))
            {
                // Receivers get rows only when the notification itself was inserted; a held-back
                // repeat adds no NotificationsUser rows.
                int idNotification = InsertNotificationCore(dbConfig, entity);


                // One parameter set is reused for all receivers with only UserName rebound, and
                // Now is computed once, so every receiver row gets the same NotificationDate.
                DataParameter pUserName = new DataParameter ("UserName", DataType.String, string.Empty);
                DataParameters pList = new DataParameters { new DataParameter("IdNotification", DataType.Int, idNotification), 
                                                            pUserName,
                                                            new DataParameter("Now",DataType.Date, DateTime.UtcNow.ToIt())
                                                          };

                foreach (var user in notificationReceivers)
                {
                    pUserName.Value = user;

                    dbConfig.ExecuteCommand(@"
                    INSERT INTO [NotificationsUser]([IdNotification], [UserName], [Dismissed], [Notified], [NotificationDate]) 
                    VALUES(@IdNotification, @UserName, 0, 0, @Now)
                     ", pList);
                }
            }

        }

        /// <summary>
        /// se l'ultima msg dello stesso titolo e tenant è recente non la insersco
        /// </summary>
        private bool CanInsertNotification(NotificationEntity entity)
        {
            DataDB dbConfig = DataDBFactory.DBCreate(ConnectionString);

            // A tenant of 0 is checked as tenant 1.
            DataParameters pList = new DataParameters { new DataParameter("@IDTenant", DataType.Int, entity.IDTenant == 0 ? 1 : entity.IDTenant),
                                                        new DataParameter("@Title", DataType.String, entity.Title)
                                                      };

            StringBuilder sql = new StringBuilder();
            // Reads the newest row's createdate together with the database's own getdate(), so the
            // age is measured on one clock.
            sql.Append("select Top 1 createdate as LastDate, getdate() as ActualDate ");
            sql.Append("from notifications ");
            sql.Append("where IDTenant = @IDTenant and title = @Title ");
            sql.Append("order by IdNotification desc ");

            DataTable dt = new DataTable();
            dbConfig.ExecuteRead(dt, sql.ToString(), pList);

            DateTime last = DBHelper.NullDateValue;
            DateTime actual = DBHelper.NullDateValue;
            if (dt.Rows.Count > 0)
            {
                last = dt.Rows[0].GetField<DateTime>("LastDate").ToUniversalTime();
                actual = dt.Rows[0].GetField<DateTime>("ActualDate").ToUniversalTime();
            }
            else
            {
                // first insert
                return true;
            }

            // Age of the newest matching notification in milliseconds, despite the variable name.
            double min = (actual - last).TotalMilliseconds;

            // se l'ultimo messaggio uguale è più recente di due ore non lo inserisco
            double timeToFilter = 7200000d;

            // Example: a 30-minute-old row gives 1800000, under 7200000, so the insert is held
            // back; an age of exactly two hours or more, or of zero or less, lets it through.
            if (min > 0 && min < timeToFilter)
            {
                return false;
            }

            return true;
        }

        public void CleanNotification(int idTenant)
        {
            DataDB dbConfig = DataDBFactory.DBCreate(ConnectionString);

            // The cutoff is midnight of the converted current day minus 14 days, so a run at any
            // hour of a given day deletes rows created before midnight fourteen days earlier.
            DateTime actualDate = DateTime.UtcNow.ToIt();
            actualDate = actualDate.Date;

            DateTime tillDateTime = actualDate.AddDays(-14);
            DataParameters pList = new DataParameters { new DataParameter("@IDTenant", DataType.Int, idTenant),
                                                        new DataParameter("TillDate", DataType.Date, tillDateTime)
                                                      };

            // Deletes only from notifications for one tenant; this statement does not touch
            // NotificationsUser.
            string sql = @"DELETE FROM [notifications] WHERE [IDTenant] = @IDTenant AND [createdate] < @TillDate";
            dbConfig.ExecuteCommand(sql, pList);
        }

        /// <summary>Get the user notifications.</summary>		
        public List<NotificationUserEntity> GetUserNotifications()
        {
            DataParameters pList = new DataParameters
                                   { new DataParameter("@UserName", DataType.String, UserContextCore.Current.User),
                                     new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant),
                                     new DataParameter("@DBSource", DataType.String, UserContextCore.Current.DatabaseInfo.DBSource),
                                     new DataParameter("@UserDate", DataType.Date, DateTime.UtcNow.ToIt())
                                   };
            // The stored procedure gets the user, tenant, DBSource and converted current date, and
            // its rows are mapped to NotificationUserEntity.
            return DataDBFactory.DBCreate(ConnectionString).ExecuteStoredProc<List<NotificationUserEntity>>("GetUserNotifications", pList);
        }

        public int GetNewIdNotification(DataDB db)
        {
            int id = 0;
            // SYSGetNextCounter returns the next counter for the named table through the
            // InputOutput parameter @RetValue, the second in the set.
            DataParameters pStd = new DataParameters { new DataParameter("@TableName", DataType.String, "Notifications"),
                                                        new DataParameter("@RetValue", DataType.Int, id, StoredProcedureDirection.InputOutput)
                                                      };

            db.ExecuteStoredProc("SYSGetNextCounter", pStd);

            // Read from the parameter after the call, where the stored procedure has written its
            // value.
            id = (int)pStd[1].Value;


            return id;
        }

        /// <summary>Dismiss the notification for the user.</summary>		
        public List<NotificationUserEntity> DismissNotification(NotificationUserEntity notification)
        {
            DataDB dbConfig = DataDBFactory.DBCreate(ConnectionString);

            DataParameters pList = new DataParameters { new DataParameter("IdNotification", DataType.Int, notification.IdNotification),
                                                        new DataParameter("UserName", DataType.String, UserContextCore.Current.User)
                                                      };

            StringBuilder sql = new StringBuilder();
            // Marks the notification dismissed for the current user only, then returns the
            // refreshed list for that user.
            sql.Append("UPDATE NotificationsUser SET Dismissed = 1 where IdNotification = @IdNotification AND UserName = @UserName ");

            dbConfig.ExecuteCommand(sql.ToString(), pList);

            return GetUserNotifications();
        }

        /// <summary>Dismiss all notifications for the user.</summary>		
        public List<NotificationUserEntity> DismissAllNotification()
        {
            DataDB dbConfig = DataDBFactory.DBCreate(ConnectionString);

            DataParameters pList = new DataParameters { new DataParameter("UserName", DataType.String, UserContextCore.Current.User) };

            StringBuilder sql = new StringBuilder();
            // Marks every NotificationsUser row of the current user dismissed, then returns the
            // refreshed list.
            sql.Append("UPDATE NotificationsUser SET Dismissed = 1 where UserName = @UserName ");

            dbConfig.ExecuteCommand(sql.ToString(), pList);

            return GetUserNotifications();
        }

        public void SetUpdatingFlag(int idTenant, string dbSource, bool updating, bool canRaiseException = true)
        {
            try
            {
                // Opens the database named by the APPCONFIG connection string in configuration,
                // not the ConnectionString member.
                DataDB dbConfig = DataDBFactory.DBCreate(ConfigurationManager.ConnectionStrings[APPCONFIG].ConnectionString);

                // This throw sits inside the try, so with canRaiseException false it is swallowed
                // like any other failure.
                if (dbSource == APPCONFIG)
                {
                    throw new Exception("Non è consentito aggiornare AppConfig");
                }

                DataParameters pList = new DataParameters { new DataParameter("Updating", DataType.Boolean, updating),
                                                            new DataParameter("DBSource", DataType.String, dbSource),
                                                            new DataParameter("IDTenant", DataType.Int, idTenant)
                                                          };

                StringBuilder sql = new StringBuilder();
                sql.Append("UPDATE DBSources SET Updating = @Updating WHERE IDTenant = @IDTenant AND DBSource = @DBSource");

                dbConfig.ExecuteCommand(sql.ToString(), pList);
            }
            catch (Exception)
            {
                // With canRaiseException false every failure, including a missing connection
                // string, ends here silently.
                if (canRaiseException)
                {                    
                    throw;
                }
            }
        }

        public WSConfig GetWSConfig(string serviceName)
        {
            DataDB db = DataDBFactory.DBCreate(ConnectionString);

            DataParameters pList = new DataParameters { { new DataParameter("@ServiceName", DataType.String, serviceName) },
                                                        { new DataParameter("@IDTenant", DataType.Int, UserContextCore.Current.IdTenant) }
                                                      };

            // Looks the service up by name within the current tenant.
            return db.ExecuteRead<WSConfig>("SELECT * FROM WSConfig WHERE Name = @ServiceName AND IDTenant = @IDTenant", pList);
        }

        /// <summary> Salva errori successi sul servier (non dovrebbero mai succedere).</summary>		
        public void SaveServerError(string service, string operationName, Exception ex)
        {
            // The whole body is wrapped in a try with an empty catch, so logging a server error
            // does not throw to the caller.
            try
            {
                string sysRelease = null;
                try
                {
                    // A failure to read the release is recorded as "non disponibile" instead of
                    // stopping the log.
                    sysRelease = VersionHelper.ReadApplicationRelease();
                }
                catch (Exception)
                {
                    sysRelease = "non disponibile";
                }

                int idTenant = 0;
                string databaseInfo = null;
                string userCode = null;

                // Without a user context, the tenant stays 0 and database and user stay null; a
                // context without DatabaseInfo records "n.d." as the source.
                if (UserContextCore.Current != null)
                {
                    idTenant = UserContextCore.Current.IdTenant;
                    if (UserContextCore.Current.DatabaseInfo != null)
                    {
                        databaseInfo = UserContextCore.Current.DatabaseInfo.DBSource;
                    }
                    else
                    {
                        databaseInfo = "n.d.";
                    }

                    userCode = UserContextCore.Current.User;
                }


                DataDB db = DataDBFactory.DBCreate(ConnectionString);

                // The connection is opened and closed explicitly around the counter call, which
                // draws from its own "ServiceError" counter.
                db.Open();
                int id = 0;
                DataParameters pStd = new DataParameters { new DataParameter("@TableName", DataType.String, "ServiceError"),
                                                          new DataParameter("@RetValue", DataType.Int, id, StoredProcedureDirection.InputOutput)
                                                        };

                db.ExecuteStoredProc("SYSGetNextCounter", pStd);

                id = (int)pStd[1].Value;
                db.Close();

                // State is set to Added for the ExecuteUpdate below, with ErrorMessage built by
                // ExceptionHelper from the exception.
                LogServerErrorEntity serverError = new LogServerErrorEntity
                {
                    ID = id,
                    IDTenant = idTenant,
                    DBSource = databaseInfo,
                    WCFOperation = operationName,
                    WCSService = service,
                    UserName = userCode,
                    ErrorMessage = ExceptionHelper.ToString(ex),
                    ErrorDate = DateTime.UtcNow.ToIt(),
                    SysRelease = sysRelease,
                    State = EntityState.Added
                };

                //non uso log di recovery perchè... tabella non recovery
                db.ExecuteUpdate(serverError, "SELECT * FROM [LogServerError]");

                // Cleanup is queued on the thread pool after each logged error, so the caller does
                // not wait; DATEDIFF in weeks counts week boundaries crossed, so it removes rows
                // three or more boundaries old, and the delegate runs outside this try.
                ThreadPoolHelper.QueueUserWorkItem(delegate()
                {
                    db.ExecuteCommand("DELETE FROM [LogServerError] WHERE DATEDIFF(ww, [ErrorDate], getutcdate()) > 2");
                });
            }
            catch (Exception)
            {
            }
        }

        #region Datalayer
        /// <summary>
        /// Gets the data layer from dal name.
        /// </summary>
        /// <param name="dalName">Name of the dal.</param>
        /// <returns></returns>
        public DataLayerConfig GetDataLayerConfig(string dalName)
        {
            DataDB dbConfig = DataDBFactory.DBCreate(ConnectionString);

            DataParameters pList = new DataParameters { new DataParameter("@DalName", DataType.String, dalName) };

            // Looks the data layer up by its DalName.
            return dbConfig.ExecuteRead<DataLayerConfig>("SELECT * FROM DataLayers WHERE DalName = @DalName ", pList);
        }

        #endregion
        #endregion
    }
    #endregion
}
