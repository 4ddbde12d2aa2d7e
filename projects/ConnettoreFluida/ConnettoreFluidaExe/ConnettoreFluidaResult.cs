/*
 * Holds the outcome that DoLogin.DoCall deserializes from the remote "ConnettoreFluida" call; its
 * two error lists decide what gets logged and whether the process exits.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.ConnettoreFluidaExe
{
    public class ConnettoreFluidaResult
    {
        /// <summary>
        /// Lists start empty rather than null, so Count can be read on a new instance.
        /// </summary>
        public ConnettoreFluidaResult()
        {
            MessageListOk = new List<string>();
            MessageListErrori = new List<string>();
            MessageListErroriBloccanti = new List<string>();
        }

        public DateTime LastExecution { get; set; }

        public DateTime NextExecution { get; set; }

        public List<string> MessageListOk { get; set; }

        public List<string> MessageListErrori { get; set; }

        public List<string> MessageListErroriBloccanti { get; set; }
    }
}
