/*
 * Serializable settings for the document store: whether it is enabled, a maximum file size and
 * whether the database source is enabled.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class DMSConfig
    {

        [DataMember]
        public bool Enabled { get; set; }

        [DataMember]
        public int MaxFileSize { get; set; }

        [DataMember]
        public Boolean DbSourceEnabled { get; set; }

    }
}
