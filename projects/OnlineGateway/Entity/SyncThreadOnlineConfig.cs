/*
 * Online sync settings: one record per tenant with its data sources, each source carrying
 * schedule, connection and sync options.
 */
using System;
using System.Collections.Generic;
using OnlineGateway.Engine;

namespace OnlineGateway.Entity
{
        public class SyncThreadOnlineConfig
        {
        public bool IsActive { get; set; }
        public int IDTenant { get; set; }   //chiave aziendale per l'accesso al db online
        public int IDCloud { get; set; }    //Identificativo univoco dell'utente in locale
        public List<SyncDataDBSource> DBSources { get; set; }

        /// <summary>
        /// True when IDCloud is 1 or its decimal text has exactly six characters: 1 and 123456
        /// qualify, 12345 and 1234567 do not.
        /// </summary>
        public bool NeedsDatabaseSync { get { return IDCloud == 1 || IDCloud.ToString().Length == 6; } }
    }

    /// <summary>
    /// Per-data-source settings; SyncPowerBIEngine takes IDTenant and DBSource from this record to
    /// fetch and version BI scripts.
    /// </summary>
    public class SyncDataDBSource
    {
        public int IDTenant { get; set; }   //chiave aziendale per l'accesso al db online
        public string DBSource { get; set; }
        public int UpdateFrequency { get; set; }
        public int CommandTimeout { get; set; }
        public bool ForceSync { get; set; }
        public string LocalDBSource { get; set; }

        public DateTime LastSync { get; set; }
        public string SyncId { get; set; }
        public string Server { get; set; }
        public string Db { get; set; }
        public string UserID { get; set; }
        public string CryptedPwd { get; set; }
        public int SyncYears { get; set; }

        public string SyncObjectToExclude { get; set; }

        public bool ForceUpdateStructure { get; set; }

        public bool SaveLogWithNoError { get; set; }
        public bool Regenerate { get; set; }
    }

}
