/*
 * Defines two result types derived from ResultEntity: one carries database, server, user, password
 * and description strings plus three integers, and the other carries a backup path and a data
 * path.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    [KnownType(typeof(RestoreDBSourceEntity))]
    public class DBSourceInfoResult : ResultEntity
    {
        [DataMember]
        public string Database { get; set; }

        [DataMember]
        public string Server { get; set; }

        [DataMember]
        public string User { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// ServerProductVersion, DatabaseCompatibilityLevel and CommandTimeOut have no DataMember
        /// attribute, so the data contract serializer leaves them out and they come back as 0 after
        /// a serialized round trip.
        /// </summary>
        public int ServerProductVersion { get; set; }
        public int DatabaseCompatibilityLevel { get; set; }
        public int CommandTimeOut { get; set; }
    }
    [DataContract]
    [KnownType(typeof(RestoreDBSourceEntity))]
    public class SQLServerPathsResult : ResultEntity
    {
        [DataMember]
        public string BackupPath { get; set; }
        [DataMember]
        public string DataPath { get; set; }
    }


}
