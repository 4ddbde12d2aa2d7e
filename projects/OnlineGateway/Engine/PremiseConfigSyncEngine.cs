/*
 * Reads tenant, data-source and user configuration from a configuration database and writes back
 * sync markers, all through one DataDB built from the connection string given to the constructor.
 * A caller can look up the active tenant for an activation id, list that tenant's data sources
 * joined with their sync info, then pull the users changed in a date window together with their
 * properties, data-source links and groups. GetUsers packs those lists into PremiseSyncUserData
 * and flags when the window was widened to full history, so the receiver can clear before
 * applying. UpdateSyncInfo stores the SyncId for one tenant and data source.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pellarex.EstroAF;

namespace OnlineGateway.Engine
{
    public class PremiseConfigSyncEngine
    {
        /// <summary>
        /// Shared by every method; assigned once in the constructor and not replaced afterwards.
        /// </summary>
        DataDB mConfigDB;

        public PremiseConfigSyncEngine(string appConfigCnn)
        {
            // Null and empty both raise ArgumentNullException, so a constructed instance always
            // has a DataDB.
            if (string.IsNullOrEmpty(appConfigCnn))
                throw new ArgumentNullException("appConfigCnn");

            mConfigDB = DataDBFactory.DBCreate(appConfigCnn);
        }

        /// <summary>
        /// Returns the tenant row whose IdRivenditore matches idAttivazione and whose IsActive is
        /// 1; the IdRivenditore column feeds the IdAttivazione property.
        /// </summary>
        public PremiseTenantDeploymentEntity GetActiveTenant(int idAttivazione)
        {
            return mConfigDB.ExecuteRead<PremiseTenantDeploymentEntity>(
                "SELECT [IDTenant], [IdRivenditore], [IsActive] " +
                "FROM [TenantDeployment] " +
                "WHERE [IdRivenditore] = @Id AND [IsActive] = 1",
                new DataParameter("Id", DataType.Int, idAttivazione)
                );
        }

        /// <summary>
        /// Inner join, so a data source without a matching DBSourcesSyncInfo row is left out; each
        /// result carries connection details, the stored password column and the current SyncId.
        /// </summary>
        public List<PremiseDBSourceSyncInfoEntity> GetDBSourceSyncInfo(int idTenant)
        {
            return mConfigDB.ExecuteRead<List<PremiseDBSourceSyncInfoEntity>>(@"
                SELECT s.[IDTenant], s.[DBSource], s.[Server], s.[Db], s.[UserID], s.[Password], i.[SyncId]
                FROM [DBsources] s inner join [DBSourcesSyncInfo] i ON s.[IDTenant] = i.[IDTenant] AND s.[DBSource] = i.[DBsource] 
                WHERE s.[IDTenant] = @IDTenant",
                new DataParameter("IDTenant", DataType.Int, idTenant));
        }

        /// <summary>
        /// Returns null when no user changed in the window; otherwise the users plus their
        /// properties and data-source links limited to the given data sources, and their groups for
        /// every data source.
        /// </summary>
        public PremiseSyncUserData GetUsers(int idTenant, List<PremiseDBSourceSyncInfoEntity> premiseDbSourceSyncInfo, DateTime from, DateTime to)
        {
            bool clearBeforeUpdate = false;

            // Only the date parts are compared: from at 23:00 and to at 01:00 the next day differ
            // by 1 day, so the window is widened to all history and ClearBeforeUpdate is set; a
            // same-day range keeps from as given.
            if ((to.Date - from.Date).TotalDays >= 1.0)
            {
                from = DBHelper.NullDateValue;
                clearBeforeUpdate = true;
            }

            var p = new DataParameters();
            
            p.Add(new DataParameter("IdTenant", DataType.Int, idTenant));
            // The NullDateValue marker is not sent as is; the lower bound becomes the constant
            // year-1900 start date instead, whether from was reset above or passed in that way by
            // the caller.
            p.Add(new DataParameter("DateFrom", DataType.Date, from == DBHelper.NullDateValue ? new DateTime(1900, 1, 1) : from));
            p.Add(new DataParameter("DateTo", DataType.Date, to));

            // Between includes both ends, and the same window is repeated in each follow-up query
            // so the child rows belong to exactly these users.
            var users = mConfigDB.ExecuteRead<List<PremiseUserEntity>>("SELECT * FROM [Users] WHERE [IdTenant] = @IdTenant AND [UltimaModifica] Between @DateFrom AND @DateTo", p);

            if (users != null && users.Count > 0)
            {
                // One named placeholder per data source: with three sources the IN list reads
                // @DBSource0, @DBSource1, @DBSource2, and the loop below adds the matching
                // parameters.
                var dbSourceString = string.Join(", ", premiseDbSourceSyncInfo.Select((a, i) => "@DBSource" + i).ToArray());
                // Added to the same parameter collection used by all three follow-up queries; the
                // groups query just does not reference them.
                for (int i = 0; i < premiseDbSourceSyncInfo.Count; i++)
                    p.Add(new DataParameter("DBSource" + i, DataType.String, premiseDbSourceSyncInfo[i].DBSource));


                string queryUserProperties = string.Format(@"
                    SELECT p.* 
                    FROM [Users] u 
	                    INNER JOIN [UserProperties] p ON u.[IDTenant] = p.[IDTenant] AND u.[UserName] = p.[UserName]
                    WHERE 
	                    u.[IdTenant] = @IdTenant 
                        AND u.[UltimaModifica] Between @DateFrom AND @DateTo  
                        AND p.[DBSource] IN ({0})
                    ", dbSourceString);

                string queryUserDBSources = string.Format(@"
                    SELECT d.* 
                    FROM [Users] u 
	                    INNER JOIN [UserDBsources] d ON u.[IDTenant] = d.[IDTenant] AND u.[UserName] = d.[UserName]
                    WHERE 
	                    u.[IdTenant] = @IdTenant 
                      AND u.[UltimaModifica] Between @DateFrom AND @DateTo
                      AND d.[DBSource] IN ({0})
                    ", dbSourceString);

                // No data-source filter here, so groups come back for every data source of the
                // changed users.
                string queryUserGroups = @"
                    SELECT g.* 
                    FROM [Users] u 
	                    INNER JOIN [UserGroups] g ON u.[IDTenant] = g.[IDTenant] AND u.[UserName] = g.[UserName]
                    WHERE 
	                    u.[IdTenant] = @IdTenant 
                      AND u.[UltimaModifica] Between @DateFrom AND @DateTo
                    ";

                // Run one after another on the shared DataDB with the one parameter set.
                var userProperties = mConfigDB.ExecuteRead<List<PremiseUserPropertyEntity>>(queryUserProperties, p);
                var userDBSources = mConfigDB.ExecuteRead<List<PremiseUserDBSourceEntity>>(queryUserDBSources, p);
                var userGroups = mConfigDB.ExecuteRead<List<PremiseUserGroupEntity>>(queryUserGroups, p);

                return new PremiseSyncUserData()
                {
                    ClearBeforeUpdate = clearBeforeUpdate,
                    Users = users,
                    UserProperties = userProperties,
                    UserDBSources = userDBSources,
                    UserGroups = userGroups
                };
            }
            return null;
        }


        /// <summary>
        /// Looks up one DBSources row by name and tenant and maps it straight into DatabaseInfo.
        /// </summary>
        public DatabaseInfo GetDBSourceInfo(int idTenant, string dbSource)
        {
            var p = new DataParameters();
            p.Add(new DataParameter("DBSource", DataType.String, dbSource));
            p.Add(new DataParameter("IDTenant", DataType.Int, idTenant));

            return mConfigDB.ExecuteRead<DatabaseInfo>("select * from DBSources where DBSource = @DBSource and IDTenant = @IDTenant", p);
        }

         /// <summary>
         /// Overwrites the stored SyncId for the tenant and data source named in the entity; no
         /// other field of the entity is written.
         /// </summary>
         public  void UpdateSyncInfo(PremiseDBSourceSyncInfoEntity premiseSyncInfo)
        {
            var p = new DataParameters();
            p.Add(new DataParameter("SyncId", DataType.String,premiseSyncInfo.SyncId));
            p.Add(new DataParameter("IDTenant", DataType.Int, premiseSyncInfo.IDTenant));
            p.Add(new DataParameter("DBSource", DataType.String, premiseSyncInfo.DBSource));

            mConfigDB.ExecuteCommand("UPDATE [DBSourcesSyncInfo] SET [SyncId] = @SyncId WHERE [IDTenant] = @IDTenant AND [DBSource] = @DBSource", p);
       }
    }
 
    /// <summary>
    /// Result bundle of GetUsers; ClearBeforeUpdate is true when the lists cover full history
    /// rather than a short window. GetUsers leaves SecureId unset.
    /// </summary>
    public class PremiseSyncUserData
    {
        public string SecureId { get; set; }
        public bool ClearBeforeUpdate { get; set; }
        public List<PremiseUserEntity> Users { get; set; }
        public List<PremiseUserPropertyEntity> UserProperties { get; set; }
        public List<PremiseUserDBSourceEntity> UserDBSources { get; set; }
        public List<PremiseUserGroupEntity> UserGroups { get; internal set; }
    }

}
