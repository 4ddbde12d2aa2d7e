/*
 * Reads the mirror-table sync configuration for one master table, maps SQL command entities to
 * config objects and orders menu items. SafeGetMirrorTableEngineConfig first queries profiles
 * joined to the tenant's master/slave source pairs, then runs a second query for each returned row
 * to load that slave's table names. Failures are logged and swallowed, so the caller gets whatever
 * config had been filled before the error. The static mappers copy entity fields one to one, and
 * MenuItemComparer sorts by tree level, then non-folders before folders, then by description.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Pellarex.EstroAF.Core;

using Pellarex.EstroAF.Engines;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Pellarex.EstroAF.AppConfigDAL;

namespace Pellarex.EstroAF.AppConfigDAL
{
    internal partial class AppConfigSql : IAppConfigDAL
    {
        #region Private Methods

        /// <summary>
        /// Does not rethrow errors. When no row matches the tenant, table and current source, the
        /// config is returned as constructed, with ConfigEnabled and IsSlave left at their
        /// defaults.
        /// </summary>
        private MirrorTableEngineConfig SafeGetMirrorTableEngineConfig(string masterTableName)
        {
            MirrorTableEngineConfig config = new MirrorTableEngineConfig();

            try
            {
                DatabaseInfo customDatabase = Core.UserContextCore.Current.DatabaseInfo;

                var db = DataDBFactory.DBCreate(ConnectionString);

                var dbp = new DataParameters();
                dbp.Add(new DataParameter("@IDTenant", DataType.String, Core.UserContextCore.Current.IdTenant));
                dbp.Add(new DataParameter("@MasterTableName", DataType.String, masterTableName));
                dbp.Add(new DataParameter("@DBSource", DataType.String, customDatabase.DBSource));

                // Each result row is one master/slave pair of a profile for this table in which
                // the current database source is either the master or the slave.
                string sql = @"select mtp.CodSyncProfile, mt.[DBSourceMaster], mt.[DBSourceSlave]
from [dbo].MirrorTableProfiles mtp
left join [dbo].[DBSourceMirrorTables] mt on mtp.CodSyncProfile = mt.CodSyncProfile
where mt.IDTenant = @IDTenant and mtp.MasterTableName = @masterTableName and (DBSourceMaster = @DBSource OR DBSourceSlave = @DBSource)";

                DataTable dt = new DataTable();
                db.ExecuteRead(dt, sql, dbp);
                if (dt.Rows.Count > 0)
                {
                    // The profile code and master source are taken from the first row only. Later
                    // rows contribute only their slave entries.
                    DataRow row = dt.Rows[0];

                    config.ConfigEnabled = true;

                    config.CodSyncProfile = row.GetField<string>("CodSyncProfile");
                    config.DBSourceMaster = row.GetField<string>("DBSourceMaster");

                    // Each row becomes one slave entry. For example, rows (A→B) and (A→C) give two
                    // entries, B and C, and each runs its own item query on the same db object.
                    foreach (DataRow slaveRow in dt.Rows)
                    {
                        MirrorTableDbSourceSlaveEngineConfig dbSourceSlaveConfig = new MirrorTableDbSourceSlaveEngineConfig() { DBSourceSlave = slaveRow.GetField<string>("DBSourceSlave"), CodSyncProfile = slaveRow.GetField<string>("CodSyncProfile") };

                        // Slave table names come back lowercased from SQL and are filtered by this
                        // row's profile and the same master table.
                        sql = "select lower(SlaveTableName) as SlaveTableName from MirrorTableProfileItems where CodSyncProfile=@CodSyncProfile and MasterTableName=@MasterTableName";
                        dbp = new DataParameters();
                        dbp.Add(new DataParameter("@CodSyncProfile", DataType.String, dbSourceSlaveConfig.CodSyncProfile));
                        dbp.Add(new DataParameter("@MasterTableName", DataType.String, masterTableName));

                        dbSourceSlaveConfig.SyncSlaveTables = db.ExecuteRead<List<MirrorTableSlaveEngineConfig>>(sql, dbp);
                        config.DBSourceSlave.Add(dbSourceSlaveConfig);
                    }

                    // Compares the lowercased forms of both sides, so "SRV1" matches "srv1".
                    // IsSlave is set only when at least one row matched.
                    config.IsSlave = config.DBSourceSlave.Any(x => x.DBSourceSlave.ToLower() == UserContext.Current.DatabaseInfo.DBSource.ToLower());


                }

                return config;

            }
            catch (Exception ex)
            {
                // Tags the exception and records it through SaveServerError. Control then falls
                // through and returns the partly filled config.
                ex.AddInfo("MirrorTable", "MirrorTable");
                SaveServerError($"{nameof(AppConfigSql)}", $"{nameof(SafeGetMirrorTableEngineConfig)}", ex);
            }
            return config;
        }
        #endregion

        #region internal Methods

        /// <summary>
        /// Fields are copied one to one. Security is mapped element by element into a new list, so
        /// a null Security collection would throw here.
        /// </summary>
        internal static SqlCommandConfig ToSqlCommandConfig(XmlSqlCommandsEntity entity)
        {
            return new SqlCommandConfig()
            {
                CommandName = entity.CommandName,
                Description = entity.Description,
                IdDeployment = entity.IdDeployment,
                Enabled = entity.Enabled,
                SDP = entity.SDP,
                FrequencyHour = entity.FrequencyHour,
                IDTenant = entity.IDTenant,
                Sql = entity.Sql,
                StartTime = entity.StartTime,
                Security = entity.Security.Select(security => ToSqlCommandSecurityConfig(security)).ToList()
            };
        }

        internal static SqlCommandSecurityConfig ToSqlCommandSecurityConfig(XmlSqlCommandsSecurityEntity security)
        {
            return new SqlCommandSecurityConfig()
            {
                CommandName = security.CommandName,
                DBSource = security.DBSource,
                IdDeployment = security.IdDeployment
            };            
        }
        #endregion
    }

    /// <summary>
    /// Orders menu items for a tree view. Shallower items come first, and within a level files
    /// precede folders.
    /// </summary>
    public class MenuItemComparer<T> : IComparer<T> where T : MenuItemConfig
    {
        public int Compare(T xItem, T yItem)
        {
            // A same-reference check that also returns 0 when both items are null.
            if (ReferenceEquals(xItem, yItem))
            {
                return 0;
            }

            // A lower TreeLevel sorts earlier regardless of folder flag or description. For
            // example, level 1 comes before level 2.
            if (xItem.TreeLevel < yItem.TreeLevel)
            {
                return -1;
            }

            if (xItem.TreeLevel > yItem.TreeLevel)
            {
                return 1;
            }

            if (xItem.TreeLevel == yItem.TreeLevel)
            {
                // Items of the same kind are ordered by string.Compare on Description, which is
                // culture-sensitive and places a null description before any non-null one.
                if (xItem.IsFolder == yItem.IsFolder)
                {
                    return string.Compare(xItem.Description, yItem.Description);
                }

                // When x is a folder and y is not, x sorts after y, so non-folder items come first
                // within a level.
                return (xItem.IsFolder ? 1 : -1);
            }

            return 0;
        }
    }
}
