/*
 * Describes one SQL command of a deployment: its name, description, start time, frequency, SQL
 * text and flags, plus its security entries.
 */
using System.Collections.Generic;

namespace Pellarex.EstroAF.Core
{
    public class SqlCommandConfig
    {
        #region Properties
       
        [Column("IdDeployment")]
        public int IdDeployment { get; set; }

        /// <summary>
        /// The only scalar property here without a Column attribute.
        /// </summary>
        public int IDTenant { get; set; }

        [Column("CommandName")]
        public string CommandName { get; set; }

        [Column("Description")]
        public string Description { get; set; }

        [Column("StartTime")]
        public int StartTime { get; set; }

        [Column("FrequencyHour")]
        public SqlCommandFrequency FrequencyHour { get; set; }

        [Column("Sql")]
        public string Sql { get; set; }

        [Column("Enabled")]
        public bool Enabled { get; set; }

        [Column("SDP")]
        public bool SDP { get; set; }

        #endregion

        #region Security
        /// <summary>
        /// Initialized to an empty list, so callers can add entries without a null check.
        /// </summary>
        public List<SqlCommandSecurityConfig> Security { get; set; } = new List<SqlCommandSecurityConfig>();

        #endregion
    }
}
