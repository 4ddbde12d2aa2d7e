/*
 * Holds the settings of one database connection. Each property maps to a column name, and most
 * also map to a data-contract member with a short fixed name, so the serialized form does not
 * follow the property names. Password and Updating carry no DataMember and EmailLayout is marked
 * IgnoreDataMember, so these three are left out of contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatabaseInfo : ICloneable
    {
        [DataMember(Name = "C1"), Column(Name = "Server")]
        public string Server { get; set; }

        [DataMember(Name = "C2"), Column(Name = "Db")]
        public string DatabaseName { get; set; }

        [DataMember(Name = "C3"), Column(Name = "DBSource")]
        public string DBSource { get; set; }

        [DataMember(Name = "C4"), Column(Name = "Description")]
        public string Description { get; set; }

        [DataMember(Name = "C5"), Column(Name = "UserID")]
        public string User { get; set; }

        [Column(Name = "Password")]
        public string Password { get; set; }

        [DataMember(Name = "C6")]
        public int CommandTimeOut { get; set; }

        [Column(Name = "Updating")]
        public bool Updating { get; set; }

        [DataMember(Name = "C7"), Column(Name = "DMSType")]
        public DMSType DMSType { get; set; }

        [DataMember(Name = "C8"), Column(Name = "DMSConnectionInfo")]
        public string DMSConnectionInfo { get; set; }

        [IgnoreDataMember, Column(Name = "EmailLayout")]
        public string EmailLayout { get; set; }

        [DataMember(Name = "C10"), Column(Name = "OnlineDayInterval")]
        public int OnlineDayInterval { get; set; }

        #region "ICloneable"

        /// <summary>
        /// This is an explicit implementation, so callers must go through ICloneable. It copies
        /// member by member; strings are shared because they are immutable, and Updating is not
        /// among the members set.
        /// </summary>
        object ICloneable.Clone()
        {
            return new DatabaseInfo
            {
                Server = this.Server,
                DatabaseName = this.DatabaseName,
                DBSource = this.DBSource,
                Description = this.Description,
                User = this.User,
                Password = this.Password,
                CommandTimeOut = this.CommandTimeOut,
                DMSType = this.DMSType,
                DMSConnectionInfo = this.DMSConnectionInfo,
                EmailLayout = this.EmailLayout,
                OnlineDayInterval = this.OnlineDayInterval
            };
        }

        #endregion
    }
}
