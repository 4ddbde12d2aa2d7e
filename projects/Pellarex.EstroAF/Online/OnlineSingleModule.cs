/*
 * Name-and-description pair serialized as an entry of a license's Modules; its auto-properties
 * raise no change notifications.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Online
{
    [DataContract]
    public class OnlineSingleModule : AbstractBindableEntity
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Description { get; set; }
    }
}
