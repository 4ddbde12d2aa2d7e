/*
 * Carries a source user name, a database source and an online ID, plus a list of destination user
 * names, as plain serializable auto-properties.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class OnlineCopySecurityFromUserEntity
    {
        [DataMember]
        public int IDOnline { get; set; }

        [DataMember]
        public string DBSource { get; set; }

        [DataMember]
        public string UserNamefrom { get; set; }

        [DataMember]
        public List<string> UsersDestination { get; set; }
    }
}
