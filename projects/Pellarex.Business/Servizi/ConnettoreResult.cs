/*
 * Holds two timestamps and three message lists (ok, errors, blocking errors), all serialized as
 * data members.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.Servizi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ConnettoreResult
    {
        public ConnettoreResult()
        {
            // The lists start empty so messages can be added right away. A serializer that skips
            // constructors, as DataContractSerializer does, leaves lists that are absent from the
            // payload null.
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
