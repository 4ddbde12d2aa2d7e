/*
 * Carries the result of one remote connector call for one configuration row. Program copies
 * LastExecution and NextExecution back into the row and appends MessageListErrori and
 * MessageListErroriBloccanti to the lists it writes to the log after each pass.
 */
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.ConnettoreTilbyExe
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DTOConnettoreTilbyResult
    {
        /// <summary>
        /// Starts all three lists empty, so a result built in code never holds null lists.
        /// </summary>
        public DTOConnettoreTilbyResult()
        {
            MessageListOk = new List<string>();
            MessageListErrori = new List<string>();
            MessageListErroriBloccanti = new List<string>();
        }

        [DataMemberAttribute]
        public DateTime LastExecution { get; set; }
        [DataMemberAttribute]
        public DateTime NextExecution { get; set; }
        [DataMemberAttribute]
        public List<string> MessageListOk { get; set; }
        [DataMemberAttribute]
        public List<string> MessageListErrori { get; set; }
        [DataMemberAttribute]
        public List<string> MessageListErroriBloccanti { get; set; }
    }
}
