/*
 * One named SQL object and its definition text, as plain auto-properties without change
 * notifications.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class SQLStandard : AbstractBindableEntity
    {
        [DataMember]
        [Column(Name = "name"),ESModaBoundValue]
        public string Name { get; set; }
        [DataMember]
        [Column(Name = "Definition")]
        public string Definition { get; set; }
    }
}
