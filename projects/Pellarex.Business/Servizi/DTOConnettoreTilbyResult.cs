/*
 * A standalone result holder with the same two timestamps and three message lists as
 * ConnettoreResult. It does not derive from that type, so the two are not interchangeable.
 */
using Pellarex.EstroAF;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DTOConnettoreTilbyResult
    {
        public DTOConnettoreTilbyResult()
        {
            // The lists start empty. DataContractSerializer skips constructors, so lists missing
            // from a payload come back null.
            MessageListOk = new List<string>();
            MessageListErrori = new List<string>();
            MessageListErroriBloccanti = new List<string>();
        }

        [DataMember]
        public DateTime LastExecution { get; set; }

        [DataMember]
        public DateTime NextExecution { get; set; }

        [DataMember]
        public List<string> MessageListOk { get; set; }

        [DataMember]
        public List<string> MessageListErrori { get; set; }

        [DataMember]
        public List<string> MessageListErroriBloccanti { get; set; }
    }
}
