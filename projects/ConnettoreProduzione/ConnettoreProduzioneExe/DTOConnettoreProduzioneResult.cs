/*
 * Carries the result of one server-side connector call for a single configuration row: the last
 * and next execution times the server reports, plus its messages split into success, error and
 * blocking-error lists. Program copies both times back onto the row and logs every list. Each list
 * starts empty, but Program still checks each one for null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.ConnettoreProduzioneExe
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class DTOConnettoreProduzioneResult
    {
        public DTOConnettoreProduzioneResult()
        {
            MessageListOk = new List<string>();
            MessageListErrori = new List<string>();
            MessageListErroriBloccanti = new List<string>();
        }

        #region Posizionamento

        [DataMember]
        public DateTime LastExecution { get; set; }


        [DataMember]
        public DateTime NextExecution { get; set; }

        #endregion


        #region Gestione messaggi restituiti

        [DataMember]
        public List<string> MessageListOk { get; set; }

        [DataMember]
        public List<string> MessageListErrori { get; set; }

        [DataMember]
        public List<string> MessageListErroriBloccanti { get; set; }

        #endregion
    }
}
