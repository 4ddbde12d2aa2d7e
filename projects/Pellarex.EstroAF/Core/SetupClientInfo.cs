/*
 * Carries a client's cloud id, client type and multitenant flag as a serializable data contract.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class SetupClientInfo
    {
        [DataMember]
        public int IDCloud { get; set; }
        [DataMember]
        public ClientTypeEnum ClientType { get; set; }
        [DataMember]
        public bool IsMultitenant { get; set; }
    }
}
