/*
 * Records one data source seen for an activation, with its SQL version, release, last update time
 * and a checked flag, as a data contract mapped to columns by name. All its properties are plain
 * auto-properties, so setting them raises no change events. State travels in serialization but has
 * no column mapping.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class LogHWDBSourceEntity : IUpdatableEntity
    {
        [DataMember]
        [Column( Name = "IdLogHWDBSource" )]
        public int IdLogHWDBSource { get; set; }
        [DataMember]
        [Column( Name = "IdAttivazione" )]
        public int IdAttivazione { get; set; }
        [DataMember]
        [Column( Name = "DBSource" )]
        public string DBSource { get; set; }
        [DataMember]
        [Column( Name = "SqlVersion" )]
        public string SqlVersion { get; set; }
        [DataMember]
        [Column(Name = "Release")]
        public string Release { get; set; }
        [DataMember]
        [Column( Name = "LastUpdateDate" )]
        public DateTime LastUpdateDate { get; set; }
        [DataMember]
        [Column( Name = "Checked" )]
        public bool Checked { get; set; }

        [DataMember]
        public EntityState State { get; set; }
    }
}
