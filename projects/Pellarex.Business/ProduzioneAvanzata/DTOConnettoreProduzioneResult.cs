/*
 * Serializable result that holds the last and next execution times and three string message lists:
 * successes, errors and blocking errors. It is exchanged through the Pellarex entity data contract
 * namespace.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.ProduzioneAvanzata
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DTOConnettoreProduzioneResult
    {
        public DTOConnettoreProduzioneResult()
        {
            // Creating the object with new gives three empty lists, so callers can add messages
            // straight away without checking for null.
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
